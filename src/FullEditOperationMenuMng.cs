/*
 * Builds the edit-mode operation menu for a selected facility and lays out its buttons. Initialize
 * must run first: it finds the six buttons under a fixed scene path, sets their titles from
 * MessageManager, caches the window widget and the facility-name label, and hides the storage
 * button. Both SetMenuMode overloads call _SetMenuMode. It hides every button, destroys any object
 * held in m_pYajirushiModel, then shows and places the buttons the mode needs in one row and sizes
 * the window at 140 per shown button. SetFacilityName writes the name and level label, and
 * SetStairsBtn stores the stairs toggle with its sprite for IsStairsBtn to report.
 */
using UnityEngine;

/// <summary>
/// フルエディット用施設操作メニュー管理クラス
/// </summary>
/// <remarks>
/// フルエディット専用クラス
/// </remarks> 
public class FullEditOperationMenuMng : MonoBehaviour
{
    /// <summary>
    /// ボタンの列挙体
    /// </summary>
    public enum OperationMenuButton
    {
        InfoBtn = 0, // 情報
        NoBtn,       // バツ
        OnBtn,       // 丸
        TurnBtn,     // 回転
        StairsBtn,   // 階段
        StorageBtn,   // 強制収納

        /// <summary>
        /// Max must stay last. Its value is the button count of six, which sizes m_pButtonList and
        /// bounds the hide-all loop in _SetMenuMode.
        /// </summary>
        Max,
    }

    // ウインドウサイズ用
    private UIWidget m_pWindowWidget;
    // 施設名表示ラベル
    private UILabel m_pFacilityLabel;
    // ボタンリストUI.Button
    private GameObject[] m_pButtonList = new GameObject[(int)OperationMenuButton.Max];

    // ブロックチェス施設のクラスポインタ
    private FacilityBaseClass m_pBaseClass;
    // 矢印モデル
    private GameObject m_pYajirushiModel;
    // メニュー操作状態
    private OperationMenuMode m_eType;
    // 南階段ボタン表示状態
    private bool m_bStairsBtn = true;

    /// <summary>
    /// 毎フレーム更新処理(Unity標準)
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        // メッセージマネージャーを取得
        MessageManager pMsgMng = MessageManager.Instance;
        // The buttons and the window are looked up under this absolute scene path, but the
        // facility-name label is found under this component's own transform. If the path is
        // absent, Find returns null and the .gameObject access throws.
        GameObject pObj = GameObject.Find("UI/Camera/Anchor/Editor/OparationContainer/Oparation").gameObject;

        // Each child is stored at the index of its enum value. A missing child name throws here,
        // so Initialize must finish before any other method touches the array.
        m_pButtonList[(int)OperationMenuButton.InfoBtn] = pObj.transform.FindChild("InfoBtn").gameObject;
        m_pButtonList[(int)OperationMenuButton.NoBtn] = pObj.transform.FindChild("NoBtn").gameObject;
        m_pButtonList[(int)OperationMenuButton.OnBtn] = pObj.transform.FindChild("OnBtn").gameObject;
        m_pButtonList[(int)OperationMenuButton.TurnBtn] = pObj.transform.FindChild("TurnBtn").gameObject;
        m_pButtonList[(int)OperationMenuButton.StairsBtn] = pObj.transform.FindChild("StairsBtn").gameObject;
        m_pButtonList[(int)OperationMenuButton.StorageBtn] = pObj.transform.FindChild("StorageBtn").gameObject;

        // ボタン名設定
        m_pButtonList[(int)OperationMenuButton.InfoBtn].transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_GUIDE_INFO_TITLE);
        m_pButtonList[(int)OperationMenuButton.NoBtn].transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_GUIDE_NO_TITLE);
        m_pButtonList[(int)OperationMenuButton.OnBtn].transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_GUIDE_OK_TITLE);
        m_pButtonList[(int)OperationMenuButton.TurnBtn].transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_GUIDE_TURN_TITLE);
        m_pButtonList[(int)OperationMenuButton.StairsBtn].transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_GUIDE_STAIRS_TITLE);
        m_pButtonList[(int)OperationMenuButton.StorageBtn].transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_STORAGE_NAME);

        // ウインドウサイズコンポーネント取得
        m_pWindowWidget = pObj.transform.FindChild("Window").GetComponent<UIWidget>();

        // 施設名表示ラベル取得
        m_pFacilityLabel = transform.FindChild("FacilityName").GetComponent<UILabel>();
        // The label stays blank until SetFacilityName is called with a facility.
        m_pFacilityLabel.text = string.Empty;

		// 強制収納はフルだけにするので非表示
		m_pButtonList[(int)OperationMenuButton.StorageBtn].SetActive(false);
    }

    /// <summary>
    /// 施設名設定処理
    /// </summary>
    /// <param name="pBaseClass">施設のベースクラス</param>
    /// <remarks>
    /// 操作する施設名をここで設定する。
    /// </remarks> 
    public void SetFacilityName(FacilityBaseClass pBaseClass)
    {
        // ベースクラスの値をチェック
        if (pBaseClass == null)
        {
            // エラーなら無名の空白設定する
            m_pFacilityLabel.text = string.Empty;
            // A null facility only clears the label, and m_pBaseClass and the menu mode are left
            // unchanged.
            return;
        }

        // 施設のタイプ取得
        FacilityType eType = pBaseClass.GetFacilityType();

        // 階段ブロックは施設アイテムデータにはないので変換する
        if (eType == FacilityType.BlockStaircaseL || eType == FacilityType.BlockStaircaseR)
        {
            // Both staircase variants are looked up under the plain block's item entry, so they
            // show the block's name.
            eType = FacilityType.Block;
        }
		// Wall_R is looked up as Wall_L, so both wall types show the same item name.
		if (eType == FacilityType.Wall_R)
		{
			// After these remaps, the label is the item name plus the level text and GetLevel()+1
			// inside full-width parentheses. For example, GetLevel() returning 2 shows the name
			// with the level text and 3.
			eType = FacilityType.Wall_L;
		}
        
        // 施設アイテムデータ取得
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(eType);
		
		// レベル表示を取得
		string szLevel = MessageManager.Instance.GetText(Msg.IFO_LEVEL_NAME);

		// 施設名を表示
		// Lv表示にベースクラスが返す建設時のレベルにも対応する為pBaseClass.GetLevelに+1した数値にしました
		m_pFacilityLabel.text = pItem.GetName() + "（" + szLevel + (pBaseClass.GetLevel()+1) + "）";
    }


    /// <summary>
    /// 階段ボタンの表示切替処理
    /// </summary>
    /// <param name="bFlag">階段の種類</param>
    /// <remarks>
    /// 北向き階段表示ボタン切り替え。
    /// </remarks> 
    public void SetStairsBtn(bool bFlag)
    {
        // 切り替える画像の名前
        string szButtonSpriteName = "btn_0218";

        // 南階段?
        UISprite pSprite = m_pButtonList[(int)OperationMenuButton.StairsBtn].GetComponent<UISprite>();

        // A true flag keeps sprite btn_0218 and a false flag switches to btn_0219. The flag is
        // stored so IsStairsBtn can report which sprite is showing.
        if (!bFlag)
        {
            szButtonSpriteName = "btn_0219";
        }

        // 状態を復帰して保存する
        m_bStairsBtn = bFlag;

        // Only the sprite changes here; _SetMenuMode controls whether the button is visible, and
        // it never resets m_bStairsBtn, so the toggle survives mode changes.
        pSprite.spriteName = szButtonSpriteName;
    }

    /// <summary>
    /// 現在の階段ボタン状態取得処理
    /// </summary>
    /// <returns>現在の階段状態</returns>
    /// <remarks>
    /// 現在の階段ボタンの切り替え状態取得。
    /// trueなら南階段。
    /// falseなら北階段。
    /// </remarks> 
    public bool IsStairsBtn()
    {
        // This reports true until SetStairsBtn is first called, because the field starts as true.
        return m_bStairsBtn;
    }

    /// <summary>
    /// 現在のメニュー状態取得処理
    /// </summary>
    /// <returns>現在のメニュー状態</returns>
    /// <remarks>
    /// 今のメニューの操作状態を取得する。
    /// </remarks> 
    public OperationMenuMode GetModeType()
    {
        // 現在の状態を返す
        return m_eType;
    }

   
    /// <summary>
    /// メニュー状態設定処理
    /// </summary>
    /// <param name="pBaseClass">施設のベースクラス</param>
    /// <remarks>
    /// 施設の種類から操作メニューを設定する
    /// </remarks> 
    public void SetMenuMode(FacilityBaseClass pBaseClass)
    {
        // ベースクラスのメニュー状態を取得
        OperationMenuMode eMode = pBaseClass.GetOperationMenuMode();

        // 取得した状態を適応する
        _SetMenuMode(eMode);

        // ベースクラスポインタを取っておく
        m_pBaseClass = pBaseClass;

        // 強制収納ボタンの画像を設定する
        UISprite pSprite = m_pButtonList[(int)OperationMenuButton.StorageBtn].GetComponent<UISprite>();
        // The storage sprite is reset to btn_0238 every time a facility is set, after _SetMenuMode
        // has already decided whether that button is visible.
        pSprite.spriteName = "btn_0238";
    }

    /// <summary>
    /// メニュー状態設定処理
    /// </summary>
    /// <param name="eType">設定したいメニュー状態</param>
    /// <remarks>
    /// 操作メニューの状態を設定する
    /// </remarks> 
    public void SetMenuMode(OperationMenuMode eType)
    {
        // 取得した状態を適応する
        _SetMenuMode(eType);
    }

    /// <summary>
    /// メニュー状態設定処理
    /// </summary>
    /// <param name="eType">設定したいメニュー状態</param>
    /// <remarks>
    /// 操作メニューの状態を設定する
    /// </remarks> 
    private void _SetMenuMode(OperationMenuMode eType)
    {
        int i, nMax;
        GameObject pObj;
        // Every shown button sits on this one row at y -242, and only the x position varies by
        // mode.
        float fTop = -242f;

        // 状態を保存しておく
        m_eType = eType;

        // まずは全てを非表示にしておく
        nMax = (int)OperationMenuButton.Max;
        // Hiding every button first means each mode shows only the buttons its case turns on,
        // whatever the previous mode left active.
        for (i = 0; i < nMax; i++)
        {
            pObj = m_pButtonList[i];
            pObj.SetActive(false);
        }

        // 矢印モデルあるなら削除
        if (m_pYajirushiModel != null)
        {
            // Destroy removes the object at the end of the frame. The field is cleared right
            // after, so a later call does not try to destroy it again.
            Destroy(m_pYajirushiModel);
        }

        m_pYajirushiModel = null;

        // 表示数
        int nActiveNum = 0;
        // Each case turns on its buttons from left to right and counts them in nActiveNum. Two
        // buttons sit at ±70.5, three at -143, -3 and 137, and four at -283, -143, -3 and 137, so
        // neighbours are about 140 apart. One button alone sits at -3.
        switch (eType)
        {
            // 通常
            case OperationMenuMode.Default:
            // These modes share one layout, with storage on the left and info on the right.
            case OperationMenuMode.ManaCollection:
            case OperationMenuMode.GoldCollection:
            case OperationMenuMode.Labo:
            case OperationMenuMode.LaboCansel:
            case OperationMenuMode.Employ:
            case OperationMenuMode.Magic:
            case OperationMenuMode.Hero:
            case OperationMenuMode.Trap:
            case OperationMenuMode.RecyclingTrap:
            case OperationMenuMode.RecyclingTrapAll:
            case OperationMenuMode.RecyclingTrapSelectBtn:
            case OperationMenuMode.BoostMana:
            case OperationMenuMode.BoostGold:
            case OperationMenuMode.BoostInn:
            case OperationMenuMode.BoostHero:

                pObj = m_pButtonList[(int)OperationMenuButton.StorageBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-70.5f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.InfoBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(70.5f, fTop, 0f);
                nActiveNum++;

                break;

            // 通路作成
            case OperationMenuMode.Create:

                // Create shows only the cancel and confirm buttons.
                pObj = m_pButtonList[(int)OperationMenuButton.NoBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-70.5f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.OnBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(70.5f, fTop, 0f);
                nActiveNum++;
                break;

            // 通路作成（階段）
            case OperationMenuMode.CreateStairs:

                // CreateStairs adds the stairs toggle as a third column to the right of cancel and
                // confirm.
                pObj = m_pButtonList[(int)OperationMenuButton.NoBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-143f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.OnBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-3f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.StairsBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(137f, fTop, 0f);
                nActiveNum++;
                break;

            // インフォのみ表示
            case OperationMenuMode.InfoOnly:

                // A single info button takes the middle column, the same -3 used in three-button
                // layouts.
                pObj = m_pButtonList[(int)OperationMenuButton.InfoBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-3f, fTop, 0f);
                nActiveNum++;
                break;

            // 回転＆インフォ表示
            case OperationMenuMode.Turn:

                // Turn shows storage, info and turn, in that order from left to right.
                pObj = m_pButtonList[(int)OperationMenuButton.StorageBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-143f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.InfoBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-3f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.TurnBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(137f, fTop, 0f);
                nActiveNum++;
                break;

            // 回転のみ表示
            case OperationMenuMode.TurnOnly:

                pObj = m_pButtonList[(int)OperationMenuButton.TurnBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-3f, fTop, 0f);
                nActiveNum++;
                break;

            // 階段ブロックのコピー状態
            case OperationMenuMode.BlockStairs:

                // BlockStairs shows storage, info and the stairs toggle.
                pObj = m_pButtonList[(int)OperationMenuButton.StorageBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-143f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.InfoBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-3f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.StairsBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(137f, fTop, 0f);
                nActiveNum++;
                break;

            // 階段ブロックのコピー状態でかつ回転可能
            case OperationMenuMode.BlockStairsTurn:

                // BlockStairsTurn is the only four-button layout, and it shifts every column one
                // step left to make room for turn.
                pObj = m_pButtonList[(int)OperationMenuButton.StorageBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-283f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.InfoBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-143f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.StairsBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(-3f, fTop, 0f);
                nActiveNum++;

                pObj = m_pButtonList[(int)OperationMenuButton.TurnBtn];
                pObj.SetActive(true);
                pObj.transform.localPosition = new Vector3(137f, fTop, 0f);
                nActiveNum++;
                break;

            // None leaves every button hidden, so nActiveNum stays 0 and the window width becomes
            // 0. Any mode with no case here behaves the same way. In the four-button mode the
            // width is 4 × 140 = 560.
            case OperationMenuMode.None:
                break;
        }

        // ウインドウのサイズを設定
        m_pWindowWidget.width = (int)(nActiveNum * 140f);
    }

    /// <summary>
    /// ボタンポジション取得処理
    /// </summary>
    /// <returns>ボタンポジション</returns>
    /// <remarks>
    /// 指定したボタンの位置を返します
    /// </remarks> 
    public Vector3 GetButtonPosition(OperationMenuButton eButton)
    {
        // ゲームオブジェクトから座標を取得
        return m_pButtonList[(int)eButton].transform.position;
    }
}
