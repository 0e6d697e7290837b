/*
 * Drives one hero entry in the hero selection list. Awake caches the child widgets. Initialize
 * fills in the name, icon and rank, then puts the hero into one of four states (REST, SET, WAIT,
 * LOCK) and applies that state's sprites, label and button setup. Update keeps a resting hero's
 * countdown current and moves the hero to SET or WAIT once the wait ends. The swap hero passed to
 * Initialize is stored and read again by Update, so Initialize must run before Update depends on
 * it.
 */
using UnityEngine;
using System;

/// <summary>
/// ヒーロー選択画面のボタン.
/// </summary>
public class HeroMenuBtn : ButtonBaseClass
{
    #region メンバ変数.

    private CharacterType   m_eCharacterType;   //!< キャラタイプ.
    /// <summary>
    /// Set only by Initialize and Update; the menu manager reads it back through GetHeroStatus to
    /// filter clicks and place tutorial arrows.
    /// </summary>
    private HeroStatusType  m_eStatusType;      //!< ヒーローの稼働状態.
    private GameObject      m_pWaitTimeUI;      //!< 待機時間UIのオブジェクト.
    private GameObject      m_pRankUI;          //!< ランク表示部分のオブジェクト.
    private GameObject      m_pTextUI;          //!< テキスト部分のオブジェクト.
    private GameObject      m_pSpritUI00;       //!< スプライト部分のオブジェクト.
    private GameObject      m_pSpritUI01;       //!< スプライト部分のオブジェクト.
    private GameObject      m_pSpritUI02;       //!< スプライト部分のオブジェクト.
    private GameObject      m_pGrayObj;         //!< スプライト部分のオブジェクト.
    /// <summary>
    /// Read on every Update while resting: its boost value and flag feed the countdown and its
    /// colour, and its hero type decides between SET and WAIT when the wait ends.
    /// </summary>
    private HeroBaseClass   m_pHeroBaseClass;   //!< 挿げ替えヒーロー.
    private int             m_iLevel;           //!< ヒーローのレベル.

    #endregion

    #region メンバ関数.

    /// <summary>
    /// モノビヘイビア初期化時関数.
    /// </summary>
    void Awake()
    {
        // 各リソースの取得.
        m_pWaitTimeUI   = transform.FindChild( "WaitTimeUI" ).gameObject;
        // Each named child must exist under this object, because FindChild returns null for a
        // missing name and reading gameObject from null throws.
        m_pRankUI       = transform.FindChild( "RankUI" ).gameObject;
        m_pTextUI       = transform.FindChild( "Text"   ).gameObject;
        m_pSpritUI00    = transform.FindChild( "Sprite00" ).gameObject;
        m_pSpritUI01    = transform.FindChild( "Sprite01" ).gameObject;
        m_pSpritUI02    = transform.FindChild( "Sprite02" ).gameObject;
        m_pGrayObj      = transform.FindChild( "Gray" ).gameObject;
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="eCharaType">キャラのタイプ.</param>
    /// <param name="pHeroBaseClass">挿げ替えヒーロー.</param>
    public void Initialize( CharacterType eCharaType, HeroBaseClass pHeroBaseClass )
    {
        GlobalVariable pGlobalVariable = GlobalVariable.Instance;

        CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo( eCharaType );
        HeroLevelDataInfo dataInfo = CharacterManager.Instance.GetHeroLevelInfo(eCharaType);

        GameObject lbl = transform.FindChild("Label").gameObject;
        UILabel lblObj = transform.FindChild("Rank").GetComponent<UILabel>();

        m_pHeroBaseClass = pHeroBaseClass;

        // Every widget is first reset to a default look so a re-initialised button does not keep
        // the previous state; each branch below then hides or shows only what differs.
        m_pTextUI.SetActive( false );
        m_pWaitTimeUI.SetActive( false );
        m_pSpritUI00.SetActive( true );
        m_pSpritUI01.SetActive( true );
        m_pSpritUI02.SetActive( true );
        m_pGrayObj.SetActive(false);
        lbl.SetActive(false);
        lblObj.text = string.Empty;

        UIButtonMessage pButton = (UIButtonMessage)GetComponent( "UIButtonMessage" );
        pButton.enabled = true;

        // キャラのタイプ.
        m_eCharacterType = eCharaType;

        {
            // レベルの取得.
            m_iLevel = CharacterManager.Instance.GetUnitLevel( m_eCharacterType );

            // キャラ名の取得.
            UILabel pLabel = transform.FindChild( "Title" ).GetComponent<UILabel>();
            pLabel.text = pInfo.GetName();

            // アイコンテクスチャの取得.
            string strFileName = CharacterManager.Instance.CreateIconFileName( m_eCharacterType, m_iLevel );
            Texture2D pIcon = (Texture2D)Resources.Load( "design/UI/CharaIcon/" + strFileName );

            // アイコンテクスチャの反映.
            UITexture pTexture = transform.FindChild( "Icon" ).GetComponent<UITexture>();
            pTexture.mainTexture = pIcon;
            // m_iLevel is zero-based, so a stored level 0 is shown as rank 1.
            m_pRankUI.transform.FindChild( "Num" ).GetComponent<UILabel>().text = ( m_iLevel + 1 ).ToString();
        }

        // Null when the player does not possess this hero, which rules out the REST and SET
        // branches and leaves only WAIT or LOCK.
        HeroInfo pHeroInfo = pGlobalVariable.GetPossessHeroData( m_eCharacterType );

        // 稼働中のヒーローだたら.
        if ( CharacterManager.Instance.IsHeroWaitTime( m_eCharacterType ) && pHeroInfo != null )
        {
            // The branches are tried in order, so a possessed hero that is still on wait time is
            // REST even if it also matches the swap hero's type.
            m_eStatusType = HeroStatusType.REST;
            m_pSpritUI00.SetActive( false );
            m_pSpritUI02.SetActive( false );
            m_pWaitTimeUI.SetActive( true );

            // 残り時間の取得.
            TimeSpan pTimeSpan  = CharacterManager.Instance.GetWaitTimeDate( pHeroInfo.GetCharacterType(), m_pHeroBaseClass.GetBoostValue() );

            UILabel pLabel      = m_pWaitTimeUI.transform.FindChild( "Num" ).GetComponent<UILabel>();
            pLabel.text         = GlobalVariable.Instance.GetTimeStr( pTimeSpan, true, false, false, false, false );
            // A boosted wait is shown in red, any other in white.
            if ( m_pHeroBaseClass.IsBoost() ) pLabel.color = new Color( 255, 0, 0 );
            else                              pLabel.color = new Color( 255, 255, 255 );
        }
        // 挿げ替えヒーローだったら.
        else if ( m_pHeroBaseClass.GetHeroType() == m_eCharacterType && pHeroInfo != null )
        {
            // SET keeps only Sprite00 visible and shows the set-now text in blue with a white
            // effect.
            m_eStatusType = HeroStatusType.SET;
            m_pSpritUI01.SetActive( false );
            m_pSpritUI02.SetActive( false );
            m_pTextUI.SetActive( true );

            UILabel pLabel = m_pTextUI.GetComponent<UILabel>();
            pLabel.text = MessageManager.Instance.GetText( Msg.ADV_SET_NOW );
            pLabel.color = new Color( 4f / 255f, 30f / 255f, 189f / 255f );
            pLabel.effectColor = new Color( 1, 1, 1 );
            pLabel.effectDistance = new Vector2( 2, 2 );
        }
        // 待機可能ヒーローだったら.
        else if(dataInfo.GetBaseRank() <= pHeroBaseClass.GetLevel() + 1)
        {
            // Reached when the hero's base rank is at most the swap hero's level plus one: base
            // rank 3 with level 2 gives 3 ≤ 3 and WAIT, while level 1 gives 3 ≤ 2 and falls
            // through to LOCK.
            m_eStatusType = HeroStatusType.WAIT;
            m_pSpritUI00.SetActive( false );
            m_pSpritUI02.SetActive( false );
            m_pTextUI.SetActive( true );

            UILabel pLabel = m_pTextUI.GetComponent<UILabel>();
            pLabel.text = MessageManager.Instance.GetText( Msg.ADV_WAIT_NOW );
            pLabel.color = new Color( 1, 1, 1 );
            pLabel.effectColor = new Color( 0, 0, 0);
            pLabel.effectDistance = new Vector2( 1, 1);
        }
        else
        {
            // ロックヒーローだったら.
            m_eStatusType = HeroStatusType.LOCK;
            // A locked hero keeps only Sprite02, gets the gray overlay, shows the required base
            // rank, and has its UIButtonMessage disabled, reversing the enable done at the top of
            // this method.
            m_pSpritUI00.SetActive( false );
            m_pSpritUI01.SetActive( false );
            m_pGrayObj.SetActive(true);
            lbl.SetActive(true);

            lbl.GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.FCT_HERO_BASE ) + "\n " +MessageManager.Instance.GetText( Msg.ADV_RANK ) + ":";
            lblObj.text = dataInfo.GetBaseRank().ToString();

            pButton = (UIButtonMessage)GetComponent( "UIButtonMessage" );
            pButton.enabled = false;
        }
    }

    /// <summary>
    /// キャラのタイプの取得.
    /// </summary>
    public CharacterType GetCharacterType()
    {
        return m_eCharacterType;
    }

    /// <summary>
    /// 現在のヒーロー稼働状態の取得.
    /// </summary>
    public HeroStatusType GetHeroStatus()
    {
        return m_eStatusType;
    }

    /// <summary>
    /// リリース処理.
    /// </summary>
    public void Release()
    {
    }

    /// <summary>
    /// 起動後1回だけのコール関数.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 更新.
    /// </summary>
    void Update()
    {
        // 自陣所持のヒーローデータ.
        HeroInfo pHeroInfo = GlobalVariable.Instance.GetPossessHeroData( m_eCharacterType );
   
        // 自陣ヒーローデータがあり、稼働状態が待機中だったら.
        if ( pHeroInfo != null && m_eStatusType == HeroStatusType.REST )
        {
            // Runs each frame only for a possessed hero in REST, re-reading the remaining time so
            // the label counts down live.
            m_pWaitTimeUI.SetActive( true );

            // 現在の待機時間を取得.
            TimeSpan pTimeSpan = CharacterManager.Instance.GetWaitTimeDate( pHeroInfo.GetCharacterType(), m_pHeroBaseClass.GetBoostValue() );

            UILabel pLabel      = m_pWaitTimeUI.transform.FindChild( "Num" ).GetComponent<UILabel>();
            pLabel.text         = GlobalVariable.Instance.GetTimeStr( pTimeSpan, true, false, false, false, false );
            if ( m_pHeroBaseClass.IsBoost() ) pLabel.color = new Color( 255, 0, 0 );
            else                              pLabel.color = new Color( 255, 255, 255 );

            // 稼動状態を変更するか.
            if ( pTimeSpan.Seconds < 0 )
            {
                // The switch happens once the seconds component of the remaining span is negative;
                // all three sprites are hidden first and then exactly one is shown again for the
                // new state.
                m_pSpritUI00.SetActive( false );
                m_pSpritUI01.SetActive( false );
                m_pSpritUI02.SetActive( false );
                m_pRankUI.SetActive( true );
                m_pWaitTimeUI.SetActive( false );
                m_pTextUI.SetActive( true );

                // あるプレイヤーと同じタイプの職業であるか.
                if ( m_pHeroBaseClass.GetHeroType() == m_eCharacterType )
                {
                    // A match with the swap hero's type makes the hero SET with Sprite00;
                    // otherwise it becomes WAIT with Sprite01, so this path leads only to SET or
                    // WAIT.
                    m_pSpritUI00.SetActive( true );
                    m_pTextUI.GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.ADV_SET_NOW );
                    m_eStatusType = HeroStatusType.SET;
                }
                else
                {
                    m_pSpritUI01.SetActive( true );
                    m_pTextUI.GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.ADV_WAIT_NOW );
                    m_eStatusType = HeroStatusType.WAIT;
                }
            }
        }
    }

    #endregion
}
