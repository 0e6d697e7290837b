/*
 * An icon button for a character, a magic or an empty slot, prepared by one of three Initialize
 * overloads. Each overload runs the base wake-up to get press messages, loads the icon texture
 * from Resources, hides an optional Belt child and caches the Label child. The character and magic
 * overloads also cache the Level label and the optional Gray object. For hero characters, SetGray
 * shows the Gray slider at zero and works out a per-frame step from the hero's active time.
 * Process, called by the owner each frame, then moves the slider toward full, or fills it at once
 * if the hero is dead.
 */
using UnityEngine;

public class CharaBtnIconBase : ButtonBaseClass
{
    private BattleManager m_pBattleMng;

    /// <summary>
    /// Slot position given to Initialize and returned unchanged by GetIndex.
    /// </summary>
    private int m_iIndex; //格納位置

    /// <summary>
    /// Passed to CharacterManager.GetChara with CharacterType.All in Process to find this hero and
    /// check whether it is dead.
    /// </summary>
    private int m_iHeroIndex; // ヒーローの場合にどのヒーローかを記録しておく

    private string m_strUserID;

    //テクスチャ情報
    private CharacterType m_eCharaType;
    private MagicType m_eMagicType;
    private int m_iLevel;
    private UISlider m_pTimeSlider; // タイムスライダー
    private GameObject m_pTimeSliderObj; // タイムスライダー
    private UITexture m_pTexture; // キャラクターを設定したテクスチャ
    private string m_strLevel; // キャラのlvステータス
    private UILabel m_pLevelLabel; // キャラのlv表記
    private UILabel m_pLabel; // キャラのラベル表記

    private GameObject m_pGrayObj;
    private bool m_bGray;

    /// <summary>
    /// Amount added to the Gray slider on each Process call; only set by SetGray for hero types.
    /// </summary>
    private float m_fVlaue; // 〇分点滅する用のバランス(/30 で秒)

    private bool m_bRental;//捕虜かどうか

    //--コンストラクタ--//
    public CharaBtnIconBase()
    {
    }

    /*------------------------------------------------
                初期化
            引数：格納位置
        
    ------------------------------------------------*/
    public void Initialize(int index)
    {
        // UiButtonClassのAwakeを呼び出す
        _Awake();
        // Resets every identity field, so a reused icon does not keep the character, magic or
        // level from an earlier setup.
        m_iIndex = index;

        m_strUserID = string.Empty;

        //type番号だけ先に記録しておく
        m_eCharaType = CharacterType.CHR_NONE;
        m_eMagicType = MagicType.None;

        m_iLevel = 0;

        m_strLevel = string.Empty;

        //UITextureに画像を設定
        Texture2D texChara = Resources.Load("design/UI/CharaIcon/icon_blankb") as Texture2D;
        m_pTexture = this.transform.FindChild("image").GetComponent<UITexture>();
        // The image child is required; without it FindChild returns null and GetComponent throws.
        m_pTexture.mainTexture = texChara;

        if (this.transform.FindChild("Belt"))
        {
            this.transform.FindChild("Belt").gameObject.SetActive(false);
        }

        // ラベルを先に設定
        if (this.transform.FindChild("Label"))
        {
            m_pLabel = this.transform.FindChild("Label").GetComponent<UILabel>();
        }
    }

    //引数：格納する場所
    //    キャラの種類
    //    キャラのレベル
    public void Initialize(int index, CharacterType eCharaType, int iLevel,bool bRental = false)
    {
        string strIcon = string.Empty;
        string tex_hosei = string.Empty;
        CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(eCharaType);

        // 引数指定
        _Awake();
        m_iIndex = index;
        m_eCharaType = eCharaType;
        m_eMagicType = MagicType.None;
        m_iLevel = iLevel;
        m_bRental = bRental;
        m_strLevel = string.Empty;
        // Rental units and all icons in Recovery battles load a texture whose name has the "_f"
        // suffix, which the inline note calls a faded icon.
        if (bRental || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Recovery)
        {
            tex_hosei = "_f";//キャラのアイコンを薄くする
        }
        // 指定キャラクターの画像を設定
        strIcon = CharacterManager.Instance.CreateIconFileName(m_eCharaType, m_iLevel);
        // For example, if the manager returns "abc", a rental loads "design/UI/CharaIcon/abc_f".
        Texture2D texChara = Resources.Load("design/UI/CharaIcon/" + strIcon + tex_hosei) as Texture2D;
        m_pTexture = this.transform.FindChild("image").GetComponent<UITexture>();
        m_pTexture.mainTexture = texChara;

        if (this.transform.FindChild("Belt"))
        {
            this.transform.FindChild("Belt").gameObject.SetActive(false);
        }
        // ラベルを先に設定
        if (this.transform.FindChild("Label"))
        {
            m_pLabel = this.transform.FindChild("Label").GetComponent<UILabel>();
        }

        // ヒーローであるならば+１した値を設定を加味する
        if (CharacterManager.Instance.IsHeroType(m_eCharaType))
        {
            // Heroes show their stored level plus one, so a stored 0 displays as "1"; other
            // characters keep an empty level text.
            m_strLevel = (m_iLevel + 1).ToString();
        }

        // Unlike Label, Gray and Belt, the Level child is looked up without a null check, so
        // prefabs used here must have it.
        m_pLevelLabel = this.transform.FindChild("Level").GetComponent<UILabel>();
        m_pLevelLabel.text = m_strLevel;

        // グレー状態関係も初期化しておく
        m_bGray = false;
        if (this.transform.FindChild("Gray") != null)
        {
            m_pGrayObj = this.transform.FindChild("Gray").gameObject;
            m_pGrayObj.SetActive(false);

        }

    }

    public void Initialize(int index, MagicType eMagicType, int iLevel)
    {
        string strIcon = string.Empty;

        //必要な情報を設定
        _Awake();
        m_iIndex = index;
        m_eCharaType = CharacterType.CHR_NONE;
        m_eMagicType = eMagicType;
        m_iLevel = iLevel;
        m_strLevel = string.Empty;

        //UITextureに魔法の画像を設定
        strIcon = MagicManager.Instance.CreateIconFileName(m_eMagicType, m_iLevel);
        // Magic icons come from a separate resource folder, and the name is built by MagicManager
        // instead of CharacterManager.
        Texture2D texChara = Resources.Load("design/UI/MagicIcon/" + strIcon) as Texture2D;
        m_pTexture = this.transform.FindChild("image").GetComponent<UITexture>();
        m_pTexture.mainTexture = texChara;

        //ベルトを消し、ラベルを
        if (this.transform.FindChild("Belt"))
        {
            this.transform.FindChild("Belt").gameObject.SetActive(false);
        }
        if (this.transform.FindChild("Label"))
        {
            m_pLabel = this.transform.FindChild("Label").GetComponent<UILabel>();
        }

        // ボタンクリックを使用しないように設定
        UIButtonScale button = (UIButtonScale)this.GetComponent("UIButtonScale");
        // Only the press-scale effect is turned off here; the press message added by _Awake stays
        // attached. This line throws if the prefab has no UIButtonScale.
        button.enabled = false;

        // The magic path never fills m_strLevel, so the level text is always empty for magic
        // icons.
        m_pLevelLabel = this.transform.FindChild("Level").GetComponent<UILabel>();
        m_pLevelLabel.text = m_strLevel;

        // グレー状態関係も初期化しておく
        m_bGray = false;
        if (this.transform.FindChild("Gray") != null)
        {
            m_pGrayObj = this.transform.FindChild("Gray").gameObject;
            m_pGrayObj.SetActive(false);

        }
    }

    /*------------------------------------------------
            インデックス取得
        戻値　インデックス
    ------------------------------------------------*/
    public int GetIndex()
    {
        return m_iIndex;
    }

    /*------------------------------------------------
            ヒーローインデックス設定・取得
        
        HPへの描画、また、復活クリックなどにて使用。
        引数　ヒーローインデックス
        渡り値　ヒーローインデックス
    ------------------------------------------------*/
    public void SetHeroIndex(int iIndex)
    {
        m_iHeroIndex = iIndex;
    }

    public int GetHeroIndex()
    {
        return m_iHeroIndex;
    }

    /*------------------------------------------------
        キャラクター番号取得
    戻値　キャラクター番号
    ------------------------------------------------*/
    public CharacterType GetCharacterType()
    {
        return m_eCharaType;
    }

    /*------------------------------------------------
        魔法番号取得
    戻値　魔法番号
    ------------------------------------------------*/
    public MagicType GetMagicType()
    {
        return m_eMagicType;
    }
    /*------------------------------------------------
        キャラクターレベル取得
    戻値　レベル
    ------------------------------------------------*/
    public int GetLevel()
    {
        return m_iLevel;
    }
    public bool IsRental()
    {
        return m_bRental;
    }

    /*------------------------------------------------
       テクスチャカラー設定
       引数　カラー
    ------------------------------------------------*/
    public void SetTexColor(Color color)
    {
    }


    /// <summary>
    /// The base class's Update is private, so this class calls _Update itself to clear the touch
    /// state each frame.
    /// </summary>
    private void Update()
    {
        _Update();
    }


    // ラベルの表示を行うか
    public void SetLabelActive(bool bFlag)
    {
        if (this.transform.FindChild("Label"))
        {
            this.transform.FindChild("Label").gameObject.SetActive(bFlag);
        }
    }
    /// <summary>
    /// SetLabel needs both Label and Level cached; the index-only Initialize caches no Level label.
    /// The level text is rewritten from m_strLevel, so a hero keeps its plus-one level.
    /// </summary>
    public void SetLabel(string text)
    {
        m_pLabel.text = string.Empty;
        m_pLabel.text = text;

        m_pLevelLabel.text = string.Empty;
        m_pLevelLabel.text = m_strLevel;

    }
    public void SetUserID(string userID)
    {
        m_strUserID = userID;
    }

    public string GetUserID()
    {
        return m_strUserID;
    }


    /// <summary>
    /// Meant to be called once per frame. It does nothing unless a Gray object exists, SetGray has
    /// run and the icon is a hero.
    /// </summary>
    public void Process()
    {
        // ヒーロー復活ダウンバーを更新する
        if (m_pGrayObj == null)
        {
            return;
        }

        if (!m_bGray)// 灰色状態でなければ、終了
        {
            return;
        }

        if (!CharacterManager.Instance.IsHeroType(m_eCharaType))
        {
            return;
        }

        UISlider sHandle = m_pGrayObj.GetComponent<UISlider>();

        // Once the slider reaches 1 it is no longer advanced, so the bar stays full.
        if (sHandle.value < 1.0f)
        {
            float fTemp = 0;
            CharaBaseClass pHeroChara = CharacterManager.Instance.GetChara(CharacterType.All, m_iHeroIndex);
            // If GetChara finds no hero, the slider still advances normally; only a found, dead
            // hero fills it at once.
            if (pHeroChara != null && pHeroChara.IsDead())// ヒーローが死んでしまった時は最大値にする
            {
                fTemp = 1;
            }
            else
            {
                // This adds the step worked out in SetGray; the slider's own limit applies to any
                // overshoot past 1.
                fTemp = sHandle.value + m_fVlaue;
            }

            sHandle.value = fTemp;
        }

    }
    // 灰色状態を設定するフラグ
    public void SetGray()
    {
        // Without a Gray child the call has no effect and m_bGray stays false.
        if (m_pGrayObj != null)
        {
            CharacterManager Chara = CharacterManager.Instance;

            m_bGray = true;
            m_pGrayObj.SetActive(true);
            if (Chara.IsHeroType(m_eCharaType))
            {
                // Non-hero icons are greyed too, but their slider is neither reset nor advanced.
                m_pGrayObj.GetComponent<UISlider>().value = 0.0f;

                int lv = CharacterManager.Instance.GetUnitLevel(m_eCharaType);
                HeroLevelDataInfo Info = CharacterManager.Instance.GetHeroLevelInfo(m_eCharaType);
                HeroLevelDataItem Item = Info.GetHeroLevelItem(lv);
                // The field note says values are divided by 30 to get seconds. With an active time
                // of 300, the slider gains 1/(300/30) = 0.1 per second and 0.1/30 ≈ 0.0033 per
                // frame, so it is full after about 300 Process calls.
                float fTime = 1.0f / (Item.GetActiveTime() / 30);
                m_fVlaue = fTime / 30.0f;//1フレーム分の値を記憶しておく
            }
        }
    }
}
