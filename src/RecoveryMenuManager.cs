/*
 * Runs the recovery item setup menu: the player switches between a magic tab and a hero tab, taps
 * entries to place them into a fixed number of slots, and then confirms or closes. Initialize
 * caches the UI and sends a rental hero request; Update polls it, and on success _SetData builds
 * the magic, hero and slot lists. InuOnButtonClick only records which entry was tapped, and Update
 * then places it with ProductItem and refreshes affordability with CheckItemCost. Cost is tracked
 * as a remaining amount out of the capacity, and OK hands the slots to GlobalVariable.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One entry of the server's rental hero list. Every field is a string: _SetData parses lv, unitid,
/// unitrank, borrownum and friendflg with int.Parse and decodes name from Base64.
/// </summary>
public class HeroListInfo{
    public string   pid;       // プロフィールID
    public string   lv;        // プロフィール level
    public string   name;      // プロフィールニックネーム
    public string   borrownum; // レンタル数
    public string   unitid;
    public string   unitrank;  // プロフィール撃破進行度
    public string   friendflg; // 0:非フレンド、1:フレンド
}

public class ResultRentalHeroDownload : ResultBase {
    public List<HeroListInfo> list;    // ヒーローリスト

    /// <summary>
    /// Deserializes the inherited data string into a fresh instance and copies its result, code and
    /// list onto this one.
    /// </summary>
    protected override void _LoadFromJsonString() {
        var retVal = JsonMapper.ToObject<ResultRentalHeroDownload>(data);
        this.result = retVal.result;
        this.code = retVal.code;
        this.list = retVal.list;
    }
};


public class RecoveryMenuManager : MonoBehaviour {
    
    /// <summary>
    /// Download polls the connection, Wait handles input, Error waits for the dialog's OK, and None
    /// does nothing; Update has no branch for End.
    /// </summary>
    enum State {
        None,
        Download,
        Wait,
        Error,
        End,
    }
    private State   m_eState;

    private GameObject  m_pCloseBtnObj;
    private GameObject  m_pBackBtnObj;
    private GameObject  m_pOkBtnObj;

    private GameObject  m_pMagicItem;
    private GameObject  m_pProductItem;
    
    // レイアウトオブジェクト
    private GameObject[]            m_pBaseObj;
    // タイプボタンオブジェクト
    private GameObject[]            m_pTypeBtnObj;
    // 登録オブジェクト
    private UIScrollView            m_pSetListScrollView;
    // 魔法オブジェクト
    private List<GameObject>        m_pMagicList;
    private List<GameObject>        m_pProductList;

    private List<MagicItemManager>  m_pMagicItemManager;
    private List<HeroItemManager>   m_pHeroItemManager;
    private ProductItemManager[]    m_pProductItemManager;
    // 英雄
    private UIScrollView            m_pHeroScrollBaseObj;
    private UIGrid                  m_pHeroGridBaseObj;
    private GameObject              m_pHeroItemBaseObj;

    private UILabel m_pCostNumLabel;

    /// <summary>
    /// The tab to show. Update compares it with m_ePrevType and calls DispBase whenever they
    /// differ, so a tab click only has to set this field.
    /// </summary>
    private RecoveryType    m_eType;
    private RecoveryType    m_ePrevType;
    private bool            m_bClose;
    private bool            m_bBack;

    private bool            m_bSelect;
    /// <summary>
    /// A value of -1 means there is no pending selection. Otherwise it indexes the magic lists or
    /// the hero list, and ProductItem chooses which one from m_eType.
    /// </summary>
    private int             m_iSelectIndex = -1;
    /// <summary>
    /// Set by an info button. While it is true, Update leaves m_iSelectIndex alone so
    /// GetSelectMagicType or GetSelectCharaType can read it, until Reset clears both.
    /// </summary>
    private bool            m_bInfo;

    private int             m_iMagicListNum;
    /// <summary>
    /// Number of hero entries built by _SetData; the hero loops run up to this value rather than
    /// the list count.
    /// </summary>
    private int             m_iHeroListNum;

    /// <summary>
    /// Also the number of placement slots, because _SetData creates one slot per unit of capacity.
    /// </summary>
    private int             m_iCostMax;      // コスト容量
    private int             m_iRestCost;     // 残りコスト

    private ConnectionInfo  m_pConnectInfo;

    /// <summary>
    /// Creates the arrays and lists that Initialize and _SetData fill. The arrays are sized by
    /// RecoveryType.Max, so each tab value indexes one base object and one tab button.
    /// </summary>
    void Awake() {
        m_pBaseObj = new GameObject[(int)RecoveryType.Max];
        m_pTypeBtnObj = new GameObject[(int)RecoveryType.Max];
        m_pMagicList = new List<GameObject>();
        m_pMagicItemManager = new List<MagicItemManager>();
        m_pHeroItemManager = new List<HeroItemManager>();
        m_pProductList = new List<GameObject>();

        m_eState = State.None;
    }

	/// <summary>
	/// Must run after Awake. It caches child objects, writes the message texts, shows the magic
	/// tab, clears the input flags and sends the rental hero request.
	/// </summary>
	public void Initialize () {
        MessageManager pMessMgr = MessageManager.Instance;

        // ボタン配置   
        m_pCloseBtnObj = this.transform.FindChild("Window/CloseBtn").gameObject;
        m_pBackBtnObj = this.transform.FindChild("Window/BackBtn").gameObject;
        m_pOkBtnObj = this.transform.FindChild("SetList/OkBtn").gameObject;

        // 各タイプのベースオブジェクト
        m_pBaseObj[(int)RecoveryType.Magic] = transform.FindChild("Magic").gameObject;
        m_pBaseObj[(int)RecoveryType.Hero] = transform.FindChild("Hero").gameObject;

        // タイプボタンの設定 
        m_pTypeBtnObj[(int)RecoveryType.Magic] = this.transform.FindChild("Window/Magic").gameObject;
        m_pTypeBtnObj[(int)RecoveryType.Hero] = this.transform.FindChild("Window/Hero").gameObject;
       
        // リストビューの取得
        m_pSetListScrollView = transform.FindChild("SetList/List").GetComponent<UIScrollView>();
        
        // 魔法のオブジェクトを設定
        m_pMagicItem = transform.FindChild("Magic/List/Grid/item").gameObject;
		m_pMagicItem.SetActive(false);

        //英雄
        m_pHeroScrollBaseObj = transform.FindChild("Hero/List").GetComponent<UIScrollView>();
        m_pHeroGridBaseObj = m_pHeroScrollBaseObj.transform.FindChild("Grid").GetComponent<UIGrid>();
        m_pHeroItemBaseObj = m_pHeroGridBaseObj.transform.FindChild("item").gameObject;
        m_pHeroItemBaseObj.SetActive(false);

        // 登録リストのオブジェクト設定
        m_pProductItem = transform.FindChild("SetList/List/Grid/item").gameObject;
        m_pProductItem.SetActive(false);

        //  メッセージの設定
        // リストビュー枠の名前
        transform.FindChild("SetList/Cost/Title").GetComponent<UILabel>().text = pMessMgr.GetText(Msg.RTL_COST_LABEL);

        m_pCostNumLabel = transform.FindChild("SetList/Cost/Num").GetComponent<UILabel>();
        m_pTypeBtnObj[(int)RecoveryType.Magic].transform.FindChild("Title").GetComponent<UILabel>().text = pMessMgr.GetText(Msg.RTL_MAGIC_BTN);
        m_pTypeBtnObj[(int)RecoveryType.Hero].transform.FindChild("Title").GetComponent<UILabel>().text = pMessMgr.GetText(Msg.FRD_HERO);
        transform.FindChild("Magic/Maid/Label").GetComponent<UILabel>().text = pMessMgr.GetText(Msg.RTL_MAID_MESSAGE);

        // 初期化
        m_eType = RecoveryType.Magic;
        m_ePrevType = RecoveryType.Hero;
        DispBase();
        m_ePrevType = m_eType;

        Reset();
        
        // ユーザーデータをロードする前にリクエストする
        GlobalVariable.Instance.LoadingObjDispOn();
        // The loading indicator is hidden again in Update on success, or in
        // _RentalHeroDownloadProc on failure.
        _RentalHeroDownload();

        m_eState = State.Download;
    }
    /// <summary>
    /// Rebuilds all three lists from current game data and the downloaded heroes, then resets the
    /// used cost to 0 out of the capacity; any slots filled before are discarded.
    /// </summary>
    private void _SetData(List<HeroListInfo> pHeroList) {
        // 研究所のレベルを調べる
        int     iFacilityNum;
        iFacilityNum = MapManager.Instance.GetFacilityDataCount();
        int     iLabLevel = 0;
        bool    bExist = false;              // 研究所がまだ無い場合はあらゆる魔法も選択できない
        // The lab level is the highest level among MagicLabo facilities: labs at levels 2 and 4
        // give 4. With no lab at all, every magic stays locked.
        for (int i = 0; i < iFacilityNum; i++) {
            FacilityBaseClass pFacility = MapManager.Instance.GetFacilityData(i);
            if (pFacility == null) {
                continue;
            }
            if (pFacility.GetFacilityType() != FacilityType.MagicLabo) {
                continue;
            }

            if (iLabLevel < pFacility.GetLevel()) {
                iLabLevel = pFacility.GetLevel();
            }
            bExist = true;
        }

        // 魔法の情報リストを作成  ***************
        // 前回の情報が残っているなら破棄
        for (int i = 0; i < m_pMagicList.Count; i++ ) {
            if (m_pMagicList[i]) {
                GameObject.Destroy(m_pMagicList[i]);
            }
            if (m_pMagicItemManager[i]) {
                GameObject.Destroy(m_pMagicItemManager[i]);
            }
        }
        m_pMagicList.Clear();
        m_pMagicItemManager.Clear();

        // パレットに登録する魔法の設定を作成
        m_iMagicListNum = GlobalVariable.Instance.GetMagicDataNum();
        if(0 < m_iMagicListNum) {
            for(int i = 0; i < m_iMagicListNum;i++) {
                MagicInfo pMagicInfo = GlobalVariable.Instance.GetMagicData(i);
                MagicTypeInfo pMagicTypeInfo = MagicManager.Instance.GetMagicTypeInfo(pMagicInfo.GetMagicType());

                bool bUnlock;
                if (bExist) {
                    bUnlock = FacilityItemManager.Instance.IsUnlock(iLabLevel, pMagicInfo.GetMagicType());
                }
                else {
                    bUnlock = false;
                }

                // Fever is skipped after the index has already advanced, so item names keep the
                // source index and can skip a number.
                if (pMagicInfo.GetMagicType() == MagicType.Fever) {
                    // フィーバーは除外
                    continue;
                }

                GameObject pObj = Instantiate(m_pMagicItem) as GameObject;
                pObj.SetActive(true);
                
                pObj.name = "item" + i.ToString("d3");
                // リストビューに張り付け、表示崩れが起こるため座標を調整する
                pObj.transform.parent = transform.FindChild("Magic/List/Grid").GetComponent<UIGrid>().transform;
                pObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                MagicItemManager   pMagicItemManager = pObj.GetComponent<MagicItemManager>();
                pMagicItemManager.Initilaze(pMagicInfo.GetMagicType(), pMagicTypeInfo.GetCost(),bUnlock);

                m_pMagicList.Add(pObj);
                m_pMagicItemManager.Add(pMagicItemManager);
            }

            UIGrid grid = m_pBaseObj[(int)RecoveryType.Magic].transform.FindChild("List/Grid").GetComponent<UIGrid>();
            // Flags the grid to lay out its children again instead of positioning them here.
            grid.repositionNow = true;
            // zの座標を0にする
            for (int i = 0; i < m_pMagicList.Count; i++) {
                Vector3 pos = m_pMagicList[i].transform.localPosition;
                pos.z = 0;
                m_pMagicList[i].transform.localPosition = pos;
            }
        }

        // 英雄***********
        // クリアリスト
        for( int i = 0; i < m_pHeroItemManager.Count; i++ ) {
            GameObject.Destroy(m_pHeroItemManager[i].gameObject);
        }
        m_pHeroItemManager.Clear();

        m_pHeroItemBaseObj.SetActive(false);

        int iLen = pHeroList.Count;
        m_iHeroListNum = 0;
        if (0 < iLen) {
            m_iHeroListNum = iLen;
            for (int i = 0; i < m_iHeroListNum; i++) {
                GameObject pObj = Instantiate(m_pHeroItemBaseObj) as GameObject;
                pObj.SetActive(true);

                pObj.name = "item" + i.ToString("d3");
                // リストビューに張り付け、表示崩れが起こるため座標を調整する
                pObj.transform.parent = m_pHeroGridBaseObj.transform;
                pObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                // Any unit ID that is not a hero type is replaced with HERO_MASTERKNIGHT before
                // display. A non-numeric field makes int.Parse throw here.
                int unitid = int.Parse(pHeroList[i].unitid);
                if (!CharacterManager.Instance.IsHeroType((CharacterType) unitid)) {
                    pHeroList[i].unitid = ((int)CharacterType.HERO_MASTERKNIGHT).ToString();
                }
                HeroItemManager pHeroItemManager = pObj.GetComponent<HeroItemManager>();
                // The possibly rewritten unitid is parsed again here, and the display state
                // argument is a fixed value.
                pHeroItemManager.Initilaze(
                    GlobalVariable.Instance.ConvertBase64ToString(pHeroList[i].name),      // プロフィールニックネーム
                    (CharacterType) (int.Parse(pHeroList[i].unitid)),                      // キャラクター表示ID
                    int.Parse(pHeroList[i].unitrank),                                      // プロフィール撃破進行度
                    6,                                                                     // 表示状態
                    int.Parse(pHeroList[i].lv),                                            // プロフィールlevel
                    int.Parse(pHeroList[i].borrownum),                                     // レンタル数
                    int.Parse(pHeroList[i].friendflg) == 0 ? false : true                  // 0:非フレンド、1:フレンド
                    );
                m_pHeroItemManager.Add(pHeroItemManager);
            }
            m_pHeroGridBaseObj.repositionNow = true;
        }

        // ユーザーが設定できる物のリストを作成
        for (int i = 0; i < m_iCostMax; i++) {
            GameObject.Destroy( m_pProductList[i] );
            m_pProductItemManager[i] = null;
        }
        m_pProductList.Clear();
        m_pProductItemManager = null;
        // Capacity comes from the player's storage maximum and the remaining cost starts full,
        // with 0 shown as used. A capacity of 0 creates no slots and leaves the slot array null.
        m_iCostMax = GlobalVariable.Instance.GetPlayerInfo().iStorageMax;
        m_iRestCost = m_iCostMax;
        m_pCostNumLabel.text = "0";
        transform.FindChild("SetList/Cost/Max").GetComponent<UILabel>().text = m_iCostMax.ToString();
        if (0 < m_iCostMax ) {
            m_pProductItemManager = new ProductItemManager[m_iCostMax];
            for (int i = 0; i < m_iCostMax; i++) {
                GameObject pObj = Instantiate(m_pProductItem) as GameObject;
                pObj.SetActive(true);
                pObj.name = "item" + i.ToString("d3");
                // リストビューに張り付け、表示崩れが起こるため座標を調整する
                pObj.transform.parent = transform.FindChild("SetList/List/Grid").GetComponent<UIGrid>().transform;
                pObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                m_pProductItemManager[i] = pObj.GetComponent<ProductItemManager>();
                m_pProductItemManager[i].Initilaze();
                m_pProductList.Add(pObj);
            }
        }

        UIGrid grid1 = transform.FindChild("SetList/List/Grid").GetComponent<UIGrid>();
        grid1.repositionNow = true;
        // zの座標を0にする
        for (int i = 0; i < m_iCostMax; i++) {
            Vector3 pos = m_pProductList[i].transform.localPosition;
            pos.z = 0;
            m_pProductList[i].transform.localPosition = pos;
        }

        // Marks each entry On or Off against the freshly reset remaining cost.
        CheckItemCost();
    }
    /// <summary>
    /// Shows the base of m_eType and highlights its button, then hides the base of m_ePrevType and
    /// dims its button. If both are equal, the second pair of calls wins, so it is called only when
    /// they differ.
    /// </summary>
    public void DispBase() {
        m_pBaseObj[(int)m_eType].SetActive(true);
        m_pBaseObj[(int)m_ePrevType].SetActive(false);

        m_pTypeBtnObj[(int)m_eType].transform.FindChild("BtnOn").gameObject.SetActive(true);
        m_pTypeBtnObj[(int)m_eType].transform.FindChild("BtnOff").gameObject.SetActive(false);
        m_pTypeBtnObj[(int)m_ePrevType].transform.FindChild("BtnOn").gameObject.SetActive(false);
        m_pTypeBtnObj[(int)m_ePrevType].transform.FindChild("BtnOff").gameObject.SetActive(true);
    }
    /// <summary>
    /// Advances the menu once per frame according to m_eState.
    /// </summary>
    void Update() {
        switch(m_eState) {
        case State.Download:
            // On failure the download procedure switches to Error by itself, so only success moves
            // to Wait here.
            if(_RentalHeroDownloadProc()) {
                m_eState = State.Wait;
                GlobalVariable.Instance.LoadingObjDispOff();
            }
            break;
        case State.Wait:
            // The device back key acts like the close button.
            if (GlobalVariable.Instance.IsPressBackKey()) {
                InuOnButtonClick(m_pCloseBtnObj);
                return;
            }
            // タイプ選択
            if (m_eType != m_ePrevType) {
                DispBase();
                m_ePrevType = m_eType;
            }

            // Placement happens here, a frame after the click. Info taps are excluded so the index
            // survives for the info screen, and the index is cleared even when ProductItem finds
            // no free slot.
            if (m_iSelectIndex != -1 && !m_bInfo) {
                if (ProductItem()) {
                    CheckItemCost();
                }
                m_iSelectIndex = -1;
            }
            break;
        case State.Error:
            // Once the error dialog is confirmed, the menu asks to close and stops processing by
            // moving to None.
            DialogBoxManager    pDlg = GlobalVariable.Instance.GetDialogBoxManager();
            if( pDlg.IsOk() ) {
                GlobalVariable.Instance.CloseDialog();
                m_bClose = true;
                m_eState = State.None;
            }
            break;
        }
    }

    /// <summary>
    /// Scans the slots in order and stops at the first one that already holds the selected item or
    /// is empty. A match raises that slot's count; an empty slot gets the icon, cost and level.
    /// Either way the item's cost is charged and true is returned, while false means every slot
    /// holds something else. Example: with slots [magic A x1, empty], choosing magic A gives magic
    /// A x2 in slot 0.
    /// </summary>
    public bool ProductItem() {
        for (int i = 0; i < m_iCostMax; i++) {
            if (m_eType == RecoveryType.Magic) {
                if (m_pProductItemManager[i].GetMagicType() == m_pMagicItemManager[m_iSelectIndex].GetMagicType()) {
                    m_pProductItemManager[i].AddNum();
                }
                else {
                    // 空スロットなら追加
                    if (m_pProductItemManager[i].IsSet()) {
                        continue;
                    }
                    // Magic slots take their level from MagicManager, even though SetLevel hides
                    // the badge for magic.
                    int iLevl = MagicManager.Instance.GetMagicLevel(m_pMagicItemManager[m_iSelectIndex].GetMagicType());
                    m_pProductItemManager[i].SetImage(m_pMagicItemManager[m_iSelectIndex].GetMagicType());
                    m_pProductItemManager[i].SetCost(m_pMagicItemManager[m_iSelectIndex].GetCost());
                    m_pProductItemManager[i].SetLevel(iLevl);
                }

                AddCost(m_pMagicItemManager[m_iSelectIndex].GetCost());
                return true;
            }
            else {
                // すでに配置しているか確認
                if (m_pProductItemManager[i].GetHeroType() == m_pHeroItemManager[m_iSelectIndex].GetHeroType()
                        && m_pProductItemManager[i].GetLevel() == m_pHeroItemManager[m_iSelectIndex].GetHeroLevel()) {
                    m_pProductItemManager[i].AddNum();
                }
                else {
                    // 空スロットなら追加
                    if (m_pProductItemManager[i].IsSet()) {
                        continue;
                    }
                    m_pProductItemManager[i].SetImage(m_pHeroItemManager[m_iSelectIndex].GetHeroType());
                    m_pProductItemManager[i].SetLevel(m_pHeroItemManager[m_iSelectIndex].GetHeroLevel());
                    m_pProductItemManager[i].SetCost(m_pHeroItemManager[m_iSelectIndex].GetCost());

                }
                AddCost(m_pHeroItemManager[m_iSelectIndex].GetCost());
                // Marks the hero entry as placed, and the click handler checks that mark so the
                // entry cannot be picked again.
                m_pHeroItemManager[m_iSelectIndex].DistSetWindow(true);
                return true;
            }
        }
        // 空ならfalse
        return false;
    }
    /// <summary>
    /// Empties the slot at iIndex and moves each later filled slot one place left, copying its
    /// type, count, cost and level before emptying it. SetImage adds one to the count, so SetNum
    /// must follow it to restore the real count. Example: deleting slot 1 of [A, B, C] gives [A, C,
    /// empty].
    /// </summary>
    public void DeleteProductItem( int iIndex ) {

        m_pProductItemManager[iIndex].Initilaze();

        for (int i = iIndex + 1; i < m_iCostMax; i++) {
            if (!m_pProductItemManager[i].IsSet() ) {
                continue;
            }

            if (m_pProductItemManager[i].GetMagicType() != MagicType.None) {
                m_pProductItemManager[i - 1].SetImage(m_pProductItemManager[i].GetMagicType());
            }
            else if (m_pProductItemManager[i].GetHeroType() != CharacterType.CHR_NONE) {
                m_pProductItemManager[i - 1].SetImage(m_pProductItemManager[i].GetHeroType());
            }
            m_pProductItemManager[i - 1].SetNum(m_pProductItemManager[i].GetNum());
            m_pProductItemManager[i - 1].SetCost(m_pProductItemManager[i].GetCost());
            m_pProductItemManager[i - 1].SetLevel(m_pProductItemManager[i].GetLevel());

            m_pProductItemManager[i].Initilaze();
        }
    }
    /// <summary>
    /// The used amount is capacity minus remaining cost, and a negative value is a refund. Example:
    /// with capacity 10 and 10 remaining, AddCost(3) shows 3 and leaves 7 remaining; AddCost(-3)
    /// then shows 0 and restores 10.
    /// </summary>
    public void AddCost(int ivalue) {
        int iCost = m_iCostMax - m_iRestCost;
        iCost += ivalue;
        m_pCostNumLabel.text = iCost.ToString();
        m_iRestCost -= ivalue;
    }
    /// <summary>
    /// A magic entry turns Off when it costs more than the remaining cost or is locked, and On
    /// otherwise. A hero that costs too much turns Off only if it is not placed, so a placed hero
    /// keeps its current state. Affordable heroes are set On.
    /// </summary>
    public void CheckItemCost() {
        // 魔法
        for( int i = 0; i < m_pMagicItemManager.Count; i++ ) {
            if (m_iRestCost < m_pMagicItemManager[i].GetCost() || !m_pMagicItemManager[i].IsUnlock()) {
                m_pMagicItemManager[i].SetItemType(RecoveryItemType.Off);
                m_pMagicItemManager[i].DispCost();
            }
            else {
                m_pMagicItemManager[i].SetItemType(RecoveryItemType.On);
                m_pMagicItemManager[i].DispCost();
            }
        }
        // 英雄
        for (int i = 0; i < m_iHeroListNum; i++) {
            if (m_iRestCost < m_pHeroItemManager[i].GetCost()) {
                if (!m_pHeroItemManager[i].IsSet()) {
                    m_pHeroItemManager[i].SetItemType(RecoveryItemType.Off);
                    m_pHeroItemManager[i].DispBase();
                    m_pHeroItemManager[i].DispColor();
                }
            }
            else {
                m_pHeroItemManager[i].SetItemType(RecoveryItemType.On);
                m_pHeroItemManager[i].DispBase();
                m_pHeroItemManager[i].DispColor();
            }
        }
    }

    // 状態取得
    public RecoveryType GetRecoveryType() {
        return m_eType;
    }
    public bool IsClose() {
        return m_bClose;
    }
    public bool IsBack() {
        return m_bBack;
    }
    public bool IsSelected() {
        return m_bSelect;
    }
    public bool IsInfo() {
        return m_bInfo;
    }
    /// <summary>
    /// Valid only while m_iSelectIndex points at an entry. After an info click it stays valid
    /// because the info flag keeps Update from clearing the index.
    /// </summary>
    public MagicType GetSelectMagicType() {
        return m_pMagicItemManager[m_iSelectIndex].GetMagicType();
    }
    public CharacterType GetSelectCharaType() {
        return m_pHeroItemManager[m_iSelectIndex].GetHeroType();
    }

    // リセット
    public void Reset() {
        m_bClose = false;
        m_bBack = false;
        m_bSelect = false;
        m_bInfo = false;
        m_iSelectIndex = -1;
    }

    // ボタンのイベント
    public void InuOnButtonClick(GameObject obj) {

        for (int i = 0; i < (int)RecoveryType.Max;i++)
        {
            if (obj == m_pTypeBtnObj[i])
            {
                m_eType = (RecoveryType)i;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
                return;
            }
        }
        // 魔法
        for( int i = 0; i < m_pMagicList.Count; i++ ) {
            // 説明
            if( obj == m_pMagicItemManager[i].GetInfoBtnObj()) {
                m_iSelectIndex = i;
                m_bInfo = true;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
                return;
            }
            // 選択できるか
            else if( obj == m_pMagicList[i] && m_pMagicItemManager[i].GetItemType() == RecoveryItemType.On ) {
                // 配置ステージデータに反映する
                // 次の画面で情報を持たせる必要があるからフラグがたっているクラスのSetを行う
                m_iSelectIndex = i;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
                return;
            }
        }
        // 英雄
        for( int i = 0; i < m_iHeroListNum; i++ ) {
            // 説明
            if( obj == m_pHeroItemManager[i].GetInfoBtnObj() ) {
                m_iSelectIndex = i;
                m_bInfo = true;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
                return;
            }
            // 選択できるか・既にリストに登録していないか
            else if( obj == m_pHeroItemManager[i].gameObject
                    && m_pHeroItemManager[i].GetItemType() == RecoveryItemType.On 
                    && !m_pHeroItemManager[i].IsSet() )
            { 
                // 配置ステージデータに反映する
                // 次の画面で情報を持たせる必要があるからフラグがたっているクラスのSetを行う
                m_iSelectIndex = i;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
                return;
            }
        }

        // 設定
        for( int i = 0; i < m_iCostMax; i++ ) {
            // 削除
            if( obj == m_pProductItemManager[i].GetDelBtnObj() ) {
                // Removes one unit from the slot and refunds its cost through a negative AddCost.
                m_pProductItemManager[i].SubNum();
                // コストを返す
                AddCost(-m_pProductItemManager[i].GetCost());

                // 英雄ならばすでに配置しているかフラグを解除
                if(m_pProductItemManager[i].GetHeroType() != CharacterType.CHR_NONE ) {
                    for(int j = 0; j < m_iHeroListNum; j++ ) {
                        // Clears the placed flag on the first placed hero of the same type and
                        // level.
                        if(m_pHeroItemManager[j].IsSet() 
                            && m_pHeroItemManager[j].GetHeroType() == m_pProductItemManager[i].GetHeroType()
                            && m_pHeroItemManager[j].GetHeroLevel() == m_pProductItemManager[i].GetLevel() ) {
                            m_pHeroItemManager[j].DistSetWindow(false);
                            break;
                        }
                    }
                }

                // Later slots shift left only when the count is used up; otherwise the slot just
                // shows the lower count.
                if(m_pProductItemManager[i].GetNum() <= 0 ) {
                    DeleteProductItem(i);
                }
                SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
                // Entries may have become affordable again after the refund.
                CheckItemCost();
                return;
            }
        }
        // 閉じるボタン
        if( obj == m_pCloseBtnObj) {
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        // 戻るボタン
        else if( obj == m_pBackBtnObj) {
            m_bBack = true;
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        // OKボタン
        else if( obj == m_pOkBtnObj) {
            // 魔法がセットされていないなら押せない
            if(m_iCostMax == m_iRestCost) {
                return;
            }
            // 設定が完了したら保存して待機ページに戻る
            GlobalVariable.Instance.InitializeRecoveryItem();
            // Hands over the whole slot array; the menu then reports both close and selected.
            GlobalVariable.Instance.SetRecoveryItemList(m_pProductItemManager);
            m_bClose = true;
            m_bSelect = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
        }
    }

    /// <summary>
    /// Sends the rental hero request through NetworkManager and keeps the connection so Update can
    /// poll it.
    /// </summary>
    private void _RentalHeroDownload() {
        var globalVariable = GlobalVariable.Instance;

        m_pConnectInfo = NetworkManager.Instance.Connect("hero_rental_data", globalVariable.GetPlayerUID(), globalVariable.GetServerSID(),null, false);

        m_eState = State.Download;
    }
    private bool _RentalHeroDownloadProc() {
        // Returns false while the request is still running, and also on any failure, after
        // switching to Error and hiding the loading indicator. It returns true only after _SetData
        // has rebuilt the lists.
        if (!m_pConnectInfo.IsEnd()) return false;

        DebugLog.Log( m_pConnectInfo.GetDownloadText() );

        ResultRentalHeroDownload retVal = new ResultRentalHeroDownload();
        try{
            retVal.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
        }
        catch{
            // サーバー通信に失敗しました。
            GlobalVariable.Instance.ShowErrorDialog("0523",string.Empty);
            m_eState = State.Error;
            GlobalVariable.Instance.LoadingObjDispOff();
            return false;
        }

        // A transport error, or any result code other than "0000", shows a dialog with that code.
        if (m_pConnectInfo.IsError() || retVal.code != "0000") {
            GlobalVariable.Instance.ShowErrorDialog(retVal.code,string.Empty);
            m_eState = State.Error;
            GlobalVariable.Instance.LoadingObjDispOff();
            return false;
        }

        _SetData(retVal.list);

        return true;
    }

    /// <summary>
    /// Routes the OK button into InuOnButtonClick with the matching button object.
    /// </summary>
    public void OnOkButtonClick() {
        // OKボタン
        InuOnButtonClick(m_pOkBtnObj);
    }
    
    public void OnCloseButtonClick() {
        // [x]ボタン
        InuOnButtonClick(m_pCloseBtnObj);
    }
}
