/*
 * Drives the guard camp screen. Awake caches UI children and builds six production slots.
 * Initialize fills the hire list, the production slots and the placed-unit list from the camp's
 * employ and produce data, and must run before the first Update, which reads that data. Each frame
 * Update services an open dialog, the back key, changes in the production queue and touches. A
 * hold or release on a hire button goes through _EmploymentProcess, which spends the cost, queues
 * the unit and re-chains completion times through _CulcUnitProductTime; delete buttons undo one
 * unit and refund its cost. An owner polls IsEnd, IsInfo and IsShop to learn when to close or
 * switch screens.
 */
using UnityEngine;

public class GuardCampManager : MonoBehaviour
{
	/// <summary>
	/// Which dialog this screen has opened, if any; while it is not None, Update only handles that
	/// dialog's result and skips the back key, production and touch handling.
	/// </summary>
	enum DialogMode
	{
		None = 0,
		Confirmation,
		Error,
	}

	DialogMode				m_eDialogMode;

	private GameObject		m_pCloseBtn;          // 閉じるボタン.
	private GameObject		m_pCrystalBtn;          // クリスタル.
	/// <summary>
	/// Gold gauge, set from the current and maximum gold in Awake and refreshed with the current
	/// gold at the end of every Update.
	/// </summary>
	PlateMenuBase			m_pGoldNumUI;
	
	private FacilityBaseClass     m_pBaseClass;         // 施設駒クラス.
	private GuardCampClass         m_pCampBaseClass;     //  部屋クラス.

	private Camera			m_pNguiCamera;			// NGUIUI用のカメラ.
	private GlobalVariable  m_pGlobalMng;           // グローバル管理クラス.
    private InputManager    m_pInputMng;            //  入力管理クラス.
    private CrystalManager  m_pCrystalManager;      //  クリスタル管理クラス

	private UILabel			m_pAllEmployTime;		// 制作時間の表示.

	private TutorialManager	m_pTutorial;

	/// <summary>
	/// After Initialize it counts only the non-hero buttons, so it equals m_pItemList.Count;
	/// _ListReset uses the previous value to know how many clones to destroy.
	/// </summary>
	private int				m_iListNum;				// 生産できるキャラ一覧の数.
	private System.Collections.Generic.List<GameObject> m_pItemList;				// 生成した一覧ボタン.
	private GameObject		m_pUntiListBaseItem;	//	一覧ボタンのベースオブジェクト.
	private GameObject		m_pUnitListWindow;		//	一覧ボタンの親オブジェクト.

	/// <summary>
	/// Production entry count seen on the last Update, starting at 0; a difference makes Update
	/// clear and refill the six production slots.
	/// </summary>
	private int						m_pUnitProduceNum;
	private System.Collections.Generic.List<UnitProductionItem> m_pUnitProduceList;		// ユニットの生産リスト.
	/// <summary>
	/// Erase buttons of the production slots, filled in the same loop as m_pUnitProduceList, so
	/// delete button i always belongs to slot i.
	/// </summary>
	private System.Collections.Generic.List<GameObject> m_pUnitPushDelBtnList;

	private int				m_iSetCampUnitNum;		// 配置中のキャラ数.
	private System.Collections.Generic.List<GameObject>	m_pSetCampUnitList;					// 配置したキャラ.
	private GameObject		m_pSetCampUnitBaseItem;	// 配置したキャラのベースオブジェクト.
	private GameObject		m_pSetCampUnitListWindow;					//	配置したキャラの親オブジェクト.

	/// <summary>
	/// Employ data of this camp; the capacity count, the placed list and the knight tutorial check
	/// all read employed counts from it.
	/// </summary>
	private UnitEmployData  m_pUnitData;			// 雇っているユニット.
	private UnitProduceData m_pProduceData;			// ユニットの生産中データ.

	/// <summary>
	/// Counts Moved frames on a held hire button: it starts at 5 for the first repeat hire and is
	/// reset to 10 after each repeat.
	/// </summary>
	private int				m_iTouchTimer;			// 長押し判定用タイマー.
	private Vector3			m_vTouchPos;			// 長押し判定用座標.
	private GameObject		m_pSelectedObject;		// 選択したオブジェクト.

	private UP_IconItem		m_pSelectedCharaBtn;	// 選択した一覧ボタン.
	private UnitProductionItem m_pSelectedProductionItem;	// 選択した制作中キャラ.

	private CharacterType	m_eInfoSelectChara;		// 情報から選択したキャラの種類.
	/// <summary>
	/// Used capacity, the sum of count times recast size over employed and queued units.
	/// </summary>
	private int				m_iCapacityNum;			// 配置している数.
	private int				m_iCapacityMax;			// 最大所持数.
	private int				m_iCapacityPrev;		// 制作中を含まない数.

	/// <summary>
	/// Recomputed every frame by _DispUnitProductTime from the remaining queue time; the
	/// confirmation dialog text and the crystal purchase both use this value.
	/// </summary>
	private int				m_iCrystalNum;			// 時短に必要なクリスタル数.
	private bool			m_bClose;               // 画面は閉じたか.
	private bool			m_bGotoShop;			//  ショップ押したか
	private bool			m_bInfo;                //  情報画面押したか.

	private TapIcon2D_Manager	m_pTutorialTapIcon;
	private UILabel			m_pTutorialTapLabel;

	


	// Use this for initialization.
	private void Awake()
	{
		UILabel label;
		MessageManager pMsgMng = MessageManager.Instance;
		m_pGlobalMng = GlobalVariable.Instance;
        m_pInputMng  = InputManager.Instance;
		m_pTutorial = TutorialManager.Instance;

		// A local instance whose pricing parameters are set with SetParam in Initialize before any
		// price is asked for.
		m_pCrystalManager = new CrystalManager();

		// This camera turns touch positions into rays in Update.
		m_pNguiCamera = (Camera)GameObject.Find("UI/Camera").GetComponent("Camera");

		m_pCloseBtn = transform.FindChild("Window/CloseBtn").gameObject;
		m_pCrystalBtn = transform.FindChild("ProductionWindow/UnitList/CrystalBtn").gameObject;

		m_pGoldNumUI = transform.FindChild("Window/GoldNumUI").GetComponent<PlateMenuBase>();
		m_pGoldNumUI.InitNumber(GlobalVariable.Instance.GetGoldValue().GetValue(), GlobalVariable.Instance.GetGoldValue().GetMaxValue(), true);

		m_pAllEmployTime = transform.FindChild("UnitListWindow/DescWindow/EmployTime/Time").GetComponent<UILabel>();


		m_iListNum = 0;
		m_pItemList = new System.Collections.Generic.List<GameObject>();
		m_pUntiListBaseItem = transform.FindChild("UnitListWindow/UnitList/Grid/item").gameObject;
		m_pUnitListWindow = transform.FindChild("UnitListWindow/UnitList/Grid").gameObject;
		// The template starts hidden; Initialize shows and reuses it as item 0 and clones it for
		// every later button.
		m_pUntiListBaseItem.SetActive(false);

		m_pUnitProduceList = new System.Collections.Generic.List<UnitProductionItem>();
		m_pUnitPushDelBtnList = new System.Collections.Generic.List<GameObject>();
		m_pUnitProduceList.Clear();
		// Six fixed production slots are children named 0 to 5; each gets its index, and its erase
		// button is stored at the same index.
		for(int i = 0; i < 6; ++i)
		{
			UnitProductionItem pObj = (UnitProductionItem)transform.FindChild("ProductionWindow/UnitList/item/" + i.ToString()).GetComponent<UnitProductionItem>();
			pObj.Initialize(i);
			m_pUnitProduceList.Add(pObj);
			m_pUnitPushDelBtnList.Add(pObj.GetEraseBtn());
		}

		m_iSetCampUnitNum = 0;
		m_pSetCampUnitList = new System.Collections.Generic.List<GameObject>();
		m_pSetCampUnitBaseItem = transform.FindChild("UnitListWindow/DescWindow/CampWindow/UnitList/Grid/item").gameObject;
		m_pSetCampUnitListWindow = transform.FindChild("UnitListWindow/DescWindow/CampWindow/UnitList/Grid").gameObject;
		m_pSetCampUnitBaseItem.SetActive(false);

		label = (UILabel)transform.FindChild("Window/Title").GetComponent<UILabel>();
		label.text = pMsgMng.GetText(Msg.CMP_TITLE);
		label = (UILabel)transform.FindChild("Window/Label").GetComponent<UILabel>();
		label.text = pMsgMng.GetText(Msg.CMP_COMMENT);
		label = (UILabel)transform.FindChild("UnitListWindow/DescWindow/CapacityValue/Title").GetComponent<UILabel>();
		label.text = pMsgMng.GetText(Msg.CMP_DEFFENCE_NUM);
		label = (UILabel)transform.FindChild("UnitListWindow/DescWindow/EmployTime/Title").GetComponent<UILabel>();
		label.text = pMsgMng.GetText(Msg.LAB_TOTAL_TIME);
		label = (UILabel)transform.FindChild("UnitListWindow/DescWindow/CampWindow/Title").GetComponent<UILabel>();
		label.text = pMsgMng.GetText(Msg.CMP_DEFFENCE_LABEL);

		// The icon is placed 30 units plus half the label width to the left; e.g. a label 200 wide
		// gives half width 100 and x = -(30 + 100) = -130.
		float fTitleWidth = transform.FindChild("Window/Label").GetComponent<UILabel>().width / 2;

		Vector3 IconPos = transform.FindChild("Window/Icon").gameObject.transform.localPosition;
		IconPos.x = -( 30.0f + fTitleWidth );
		transform.FindChild("Window/Icon").gameObject.transform.localPosition = IconPos;				

		// The tutorial hint stays empty until Initialize decides whether the current tutorial step
		// needs it.
		transform.FindChild( "TutorialTapLabel" ).GetComponent<UILabel>().text = string.Empty;
	}

	// 初期化処理
	public void Initialize(FacilityBaseClass pBaseClass)
	{
		// pBaseClass must really be a GuardCampClass; otherwise the cast throws
		// InvalidCastException.
		m_pBaseClass = pBaseClass;
		m_pCampBaseClass = (GuardCampClass)pBaseClass;
		m_pUnitData = m_pCampBaseClass.GetUnitData();
		m_pProduceData = m_pCampBaseClass.GetUnitProduceData();

		/* 宿屋のレベルを調査 */
		int i;
		// Highest Inn level among placed facilities and stored items, 0 when there is none; it
		// decides below which units are unlocked.
		int iHotelLevel = 0;
		int iMax = MapManager.Instance.GetFacilityDataCount();
		UnitInfo pInfo;
		GameObject pItemObj;
		ProductionUnitInfo pProductionUnit;
		for(i = 0; i < iMax; ++i)
		{
			FacilityBaseClass pClass = MapManager.Instance.GetFacilityData(i);
			if (pClass == null){
				continue;
			}
			if(pClass.GetFacilityType() != FacilityType.Inn){
				continue;
			}
			if(iHotelLevel < pClass.GetLevel()){
				iHotelLevel = pClass.GetLevel();
			}
		}
		// Stored Inns count as well, so an Inn kept in storage still raises the level.
		iMax = m_pGlobalMng.GetStorageItemNum();
		for(i = 0; i < iMax;++i)
		{
			StorageSaveItem pStorageItem = m_pGlobalMng.GetStorageItem(i);
			if( pStorageItem == null){
				continue;
			}
			if(pStorageItem.GetFacilityType() != FacilityType.Inn){
				continue;
			}
			if(iHotelLevel < pStorageItem.GetLevel()){
				iHotelLevel = pStorageItem.GetLevel();
			}
		}
		// This must run before m_iListNum is overwritten below, because it destroys clones by the
		// count from the previous Initialize.
		_ListReset();
		// An arrow left by an earlier Initialize is destroyed so that at most one exists.
		if(m_pTutorialTapIcon != null){
			Destroy(m_pTutorialTapIcon.gameObject);
		}
		m_pTutorialTapIcon = null;

		m_iListNum = GlobalVariable.Instance.GetUnitDataNum();
		if(0 < m_iListNum)
		{
			int iLevel;
			bool bLock;

			int iHeroNum = 0;
			// _SortUnitList replaces m_iListNum with the length of its fixed order; heroes are
			// subtracted once the loop ends.
			UnitInfo[] ppInfoList = _SortUnitList(out m_iListNum);
			for(i = 0; i < m_iListNum; ++i)
			{
				pInfo = ppInfoList[i];
				iLevel = CharacterManager.Instance.GetUnitLevel(pInfo.GetCharacterType());
				if(CharacterManager.Instance.IsHeroType(pInfo.GetCharacterType()))
				{
					// 勇者の場合は作成しない.
					++iHeroNum;
					continue;
				}

				int iIndex;
				// Heroes are skipped without taking a button, so iIndex is the position among
				// non-heroes; e.g. with a hero at i = 1, the unit at i = 2 gets iIndex 1. iIndex 0
				// reuses the template, and later ones are clones that _ListReset destroys.
				iIndex = i - iHeroNum;
				//データグラムに沿って子(アイテム)を管理しているオブジェクト化する
				if(iIndex == 0)
				{
					// 最初の項目はベースアイテムを見せて割り当て.
					pItemObj = m_pUntiListBaseItem;
				}else
				{
					// 2つ目以降はベースアイテムを作成.
					pItemObj = (GameObject)Object.Instantiate(m_pUntiListBaseItem);
				}
				// Clones copy the hidden template, so every item, the reused one included, must be
				// activated.
				pItemObj.SetActive( true );
				// 名前を付け直す.
				pItemObj.name = "item" + iIndex.ToString("d3");
				// 再配置.
				pItemObj.transform.parent = m_pUnitListWindow.transform;
				pItemObj.transform.localPosition = new Vector3 (0, 0, 0);
				pItemObj.transform.localScale = new Vector3 (1, 1, 1);

				// A button is locked unless FacilityItemManager unlocks its type for the highest
				// Inn level and the unit's level.
				if(FacilityItemManager.Instance.IsUnlock(iHotelLevel, FacilityType.Inn,iLevel,pInfo.GetCharacterType() ))
				{
					bLock = false;
				}else{
					bLock = true;
				}
				UP_IconItem pBtn = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
				pBtn.Initialize(iIndex,pInfo.GetCharacterType(),iLevel,bLock);
				m_pItemList.Add(pItemObj);
			}
			// Leaves the count equal to m_pItemList.Count, which the click loop in
			// InuOnButtonClick relies on.
			m_iListNum = m_iListNum - iHeroNum;
			// ボタンを配置.
			UIGrid pGrid;

			pGrid = (UIGrid)m_pUnitListWindow.GetComponent("UIGrid");
			// Asks UIGrid to lay out the newly parented buttons.
			pGrid.repositionNow = true;
		}

		/* 生産中の情報を設定 */
		int iProductionUnitNum=0;
		if(m_pProduceData != null)
		{
			iProductionUnitNum = m_pProduceData.GetProductionUnitNum();
		}
		// Entries map one-to-one by index onto the six slots from Awake, so the queue must not
		// hold more than six entries.
		for(i = 0; i < iProductionUnitNum; ++i )
		{
			pProductionUnit = m_pProduceData.GetProductionUnit(i);
			pProductionUnit.SetIndex(i);
			UnitProductionItem pProduceItem = m_pUnitProduceList[i];
			pProduceItem.SetCharacter(pProductionUnit,CharacterManager.Instance.GetUnitLevel(pProductionUnit.GetCharacterType()));
		}

		// 配置中のキャラの一覧を作る.
		_CreateCampUnitList();

		// フラグのリセット
		_FlagReset();

		/* 駐屯地に配置可能の人数 / 空きスペースを設定 */
		m_iCapacityNum = 0;
		m_iCapacityMax = 0;
		m_iCapacityPrev = 0;
		UILabel label;
		CharaInfo pCharaData;
		FacilityItem pTownHallItem;
		FacilityLevelInfo pLevelList;
		FacilityLevelItem pLevelItem;
		pTownHallItem = FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
		pLevelList = FacilityItemManager.Instance.GetLevelInfo(pTownHallItem.GetItemID());
		// Row for this camp's current level; its GetPramA value becomes the capacity maximum.
		pLevelItem = pLevelList.GetItem(m_pCampBaseClass.GetLevel());

		// 駐屯地のレベルで配置可能最大数が変わる
		m_iCapacityMax = pLevelItem.GetPramA();

		// 雇用中のキャラクターの状態を参照して、配置中をカウント.
		iMax = m_pUnitData.GetEmployUnitNum();
		// Each unit type weighs its count times its recast size; e.g. 3 units of size 1 and 2
		// units of size 2 make 7.
		for(i = 0; i < iMax; ++i)
		{
			pInfo = m_pUnitData.GetEmployUnit(i);
			pCharaData = CharacterManager.Instance.GetCharaInfo(pInfo.GetCharacterType());
			m_iCapacityNum += pInfo.GetCapacityNum() * pCharaData.GetRecastSize();
		}
		// 生産している分を参照して、配置中をカウント.
		iProductionUnitNum=0;
		if(m_pProduceData != null)
		{
			iProductionUnitNum = m_pProduceData.GetProductionUnitNum();
		}
		for(i = 0; i < iProductionUnitNum; ++i)
		{
			pProductionUnit = m_pProduceData.GetProductionUnit(i);
			pCharaData = CharacterManager.Instance.GetCharaInfo(pProductionUnit.GetCharacterType());
			m_iCapacityNum += pProductionUnit.GetCapacityNum() * pCharaData.GetRecastSize();
		}

		// キャラを配置していない場合を除外するため生産中のキャラ数を保存.
		m_iCapacityPrev = m_iCapacityNum;

		label = (UILabel)transform.FindChild("UnitListWindow/DescWindow/CapacityValue/Max").GetComponent<UILabel>();
		label.text = m_iCapacityMax.ToString();
		label = (UILabel)transform.FindChild("UnitListWindow/DescWindow/CapacityValue/Min").GetComponent<UILabel>();
		label.text = m_iCapacityNum.ToString();

		// 生産待ちを合計のクリスタル数を算出する.
		m_iCrystalNum=0;
		iProductionUnitNum = 0;
		// Pricing parameters for GetCrystalToCompTime and for GetCrystal in _DispUnitProductTime;
		// they are set before either is used.
		m_pCrystalManager.SetParam(5,1);

		if(m_pProduceData != null)
		{
			iProductionUnitNum = m_pProduceData.GetProductionUnitNum();
		}
		// The price is taken from the last entry's stored completion time; an empty queue leaves
		// it at 0, and _DispUnitProductTime recomputes it every frame.
		if(0 < iProductionUnitNum)
		{
			// 最後のキャラの完成時間までのクリスタル数。
			pProductionUnit = m_pProduceData.GetProductionUnit( iProductionUnitNum - 1 );
			m_iCrystalNum = m_pCrystalManager.GetCrystalToCompTime(pProductionUnit.GetCompleteTime());
		}
		m_pCrystalBtn.transform.FindChild("Num").GetComponent<UILabel>().text = m_iCrystalNum.ToString();

		// 配置可能人数/空きスペース状態の更新
		UP_IconItem pIconItem;
		// Every hire button receives the free space, max minus used; e.g. max 20 and used 7 give
		// 13.
		for(i = 0; i < m_pItemList.Count; ++i)
		{
			pItemObj = m_pItemList[i];
			pIconItem = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
			pIconItem._Update(m_iCapacityMax - m_iCapacityNum,m_iCapacityMax - m_iCapacityNum);
		}

		// チュートリアル矢印表示.
		m_pTutorialTapLabel = transform.FindChild( "TutorialTapLabel" ).GetComponent<UILabel>();
		m_pTutorialTapLabel.text = string.Empty;
		// In the hire-the-knight step an arrow goes onto the first hire button, the knight's slot
		// in _SortUnitList's order, and the label asks for two hires, which _EmploymentProcess
		// counts down.
		if(m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN ){
			GameObject obj = (GameObject)Object.Instantiate( Resources.Load("Prefab/UI/TapIcon2D") );
			obj.name = ("TapIcon");
			obj.transform.parent = m_pItemList[0].transform;		//  Parentを指定してやる
			obj.transform.localScale = new UnityEngine.Vector3( 1.0f, 1.0f, 1.0f );			//  拡大率を等倍に
			obj.transform.localPosition = new UnityEngine.Vector3( 48, -48, 0.0f );			//  戦士の一覧中心位置からにする
			m_pTutorialTapIcon = obj.GetComponent<TapIcon2D_Manager>();
			m_pTutorialTapLabel.transform.localPosition = new Vector3( -404.0f, 44.0f, 0.0f );;
			m_pTutorialTapLabel.text = MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL,"2");
		}
	}


	// 一覧を初期化.
	void _ListReset()
	{
		int i;
		// ボタンを初期化.
		for(i = 1; i < m_iListNum; ++i)
		{
			// Index 0 is the template itself and is kept for reuse; only clones are destroyed.
			Object.Destroy(m_pItemList[i]);
		}
		m_pItemList.Clear();

		// 生産中の項目から初期化.
		for(i = 0; i < m_pUnitProduceList.Count; ++i)
		{
			// Every production slot is emptied; Initialize refills them from the produce data
			// right after.
			UnitProductionItem pItem = m_pUnitProduceList[i];
			pItem.DeleteChara();
		}
	}

	// 配置キャラ一覧を初期化.
	void _CreateCampUnitList()
	{
		int i;
		int j;
		int k;
		int iProductionUnitNum;
		bool bNew;
		UIGrid pGrid;
		UnitInfo pInfo;
		ProductionUnitInfo pProductionUnit;
		GameObject pItemObj;
		UP_IconItem pIconItem;
		UIScrollView pScroll;

		// 配置中のキャラ情報をクリアしてリスト初期化
		for(i = 0; i < m_iSetCampUnitNum; ++i)
		{
			// The first row is the template and is only hidden; later rows are clones and are
			// destroyed.
			pItemObj = m_pSetCampUnitList[i];
			if(0 < i){
				//子オブジェクォを削除.
				Object.Destroy(pItemObj);
			}else{
				// 最初の1つはベースとなるアイテムを非表示に.
				pItemObj.SetActive( false );
			}
		}
		m_pSetCampUnitList.Clear();

		// 雇用しているキャラが先.
		int iIndex;
		iIndex = 0;
		// Employed units come first, one row each, named from item000 up.
		m_iSetCampUnitNum = m_pUnitData.GetEmployUnitNum();
		for(i = 0; i < m_iSetCampUnitNum; ++i)
		{
			pInfo = m_pUnitData.GetEmployUnit(i);

			//データグラムに沿って子(アイテム)を管理しているオブジェクト化する
			if(i == 0)
			{
				// 最初の項目はベースアイテムを見せて割り当て.
				pItemObj = m_pSetCampUnitBaseItem;
			}else
			{
				// 2つ目以降はベースアイテムを作成.
				pItemObj = (GameObject)Object.Instantiate(m_pSetCampUnitBaseItem);
			}
			pItemObj.SetActive( true );
			// 名前を付け直す.
			pItemObj.name = "item" + i.ToString("d3");
			// 再配置.
			pItemObj.transform.parent = m_pSetCampUnitListWindow.transform;
			pItemObj.transform.localPosition = new Vector3 (0, 0, 0);
			pItemObj.transform.localScale = new Vector3 (1, 1, 1);

			pIconItem = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
			pIconItem.Initialize(pInfo.GetCapacityNum(),CharacterManager.Instance.GetUnitLevel(pInfo.GetCharacterType()),pInfo.GetCharacterType());
			m_pSetCampUnitList.Add(pItemObj);
			++iIndex;

		}




		// かつ生産中のキャラ情報を元にリストに追加
		iProductionUnitNum=0;
		if(m_pProduceData != null)
		{
			iProductionUnitNum = m_pProduceData.GetProductionUnitNum();
		}		for(i = 0; i < iProductionUnitNum; ++i)
		{
			// Queued entries continue the numbering after the employed rows, so j is the name
			// index and decides whether the template can be reused.
			pProductionUnit = m_pProduceData.GetProductionUnit(i);

			//データグラムに沿って子(アイテム)を管理しているオブジェクト化する
			j = i + iIndex;

			// 生産中のキャラが今表示中のキャラかチェック.
			bNew = true;
			// A queued type that already has a row adds its count to that row through AddLabel
			// instead of making a new row; e.g. employed knights and queued knights share one
			// knight row.
			for(k = 0; k < m_pSetCampUnitList.Count; ++k)
			{
				pItemObj = m_pSetCampUnitList[k];
				pIconItem = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
				if(pIconItem.GetCharacterType() == pProductionUnit.GetCharacterType())
				{
					// キャラがすでに登録されていれば、人数を増やすだけ、新規フラグを下ろす.
					bNew = false;
					pIconItem.AddLabel(pProductionUnit.GetCapacityNum());
					break;
				}
			}

			if(bNew)
			{
				// j is 0 only when nothing is employed and this is the first queued entry, so the
				// hidden template is reused.
				if(j == 0)
				{
					// 最初の項目はベースアイテムを見せて割り当て.
					pItemObj = m_pSetCampUnitBaseItem;
				}else
				{
					// 2つ目以降はベースアイテムを作成.
					pItemObj = (GameObject)Object.Instantiate(m_pSetCampUnitBaseItem);
				}
				pItemObj.SetActive( true );
				// 名前を付け直す.
				pItemObj.name = "item" + j.ToString("d3");
				// 再配置.
				pItemObj.transform.parent = m_pSetCampUnitListWindow.transform;
				pItemObj.transform.localPosition = new Vector3 (0, 0, 0);
				pItemObj.transform.localScale = new Vector3 (1, 1, 1);

				pIconItem = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
				pIconItem.Initialize(pProductionUnit.GetCapacityNum(),CharacterManager.Instance.GetUnitLevel(pProductionUnit.GetCharacterType()),pProductionUnit.GetCharacterType());
				m_pSetCampUnitList.Add(pItemObj);
				++m_iSetCampUnitNum;
			}
		}

		pScroll = transform.FindChild("UnitListWindow/DescWindow/CampWindow/UnitList").GetComponent<UIScrollView>();
		// Scrolling is enabled only with five or more rows.
		if(m_iSetCampUnitNum < 5){
			pScroll.enabled = false;
		}else{
			pScroll.enabled = true;
		}
		// ボタンを配置.
		pGrid = (UIGrid)m_pSetCampUnitListWindow.GetComponent("UIGrid");
		pGrid.repositionNow = true;
	}

	// フラグの初期化.
	public void _FlagReset()
	{
		// Clears the three flags an owner polls; Initialize calls it so a reopened screen starts
		// fresh.
		m_bClose = false;
		m_bGotoShop = false;
		m_bInfo = false;
	}

	// 決まった順に並べる.
	private UnitInfo[] _SortUnitList(out int iButtonNum)
	{
		UnitInfo pInfo;

		// Fixed display order of eight unit types; the returned array has one slot per type in
		// this order.
		CharacterType[] pUnitList =
		{
			CharacterType.PC_KNIGHT,
			CharacterType.PC_ARCHER,
			
			CharacterType.PC_GOLEM,
			CharacterType.PC_DRAGONAR,
			
			CharacterType.PC_WIZARD,
			
			CharacterType.PC_SUCCUBUS,
			
			CharacterType.PC_CARBUNCLE,
			
			CharacterType.PC_FAIRY,

		};
		// 並べ替え用インスタンス生成.
		UnitInfo[] ppBattleUnit = new UnitInfo[pUnitList.Length];
		// Each slot starts as a fresh UnitInfo, so a type absent from the global data still yields
		// an entry.
		for(int i = 0; i < ppBattleUnit.Length; ++i)
		{
			ppBattleUnit[i] = new UnitInfo();
		}
		// すべて代入していく.
		for(int i = 0; i < ppBattleUnit.Length; ++i)
		{
			// Global unit data 0 to 7 is read, and each entry goes into the slot of its type; an
			// entry whose type is not in the order is dropped.
			pInfo = GlobalVariable.Instance.GetUnitData(i);
			for(int j = 0;j < pUnitList.Length;++j)
			{
				if( pUnitList[j] == pInfo.GetCharacterType() )
				{
					ppBattleUnit[j] = pInfo;
					break;
				}
			}
		}
		
		// The reported button count is the order length, 8, whatever the global data holds.
		iButtonNum = pUnitList.Length;
		return ppBattleUnit;
	}



	// Update is called once per frame
	void Update()
	{
		// In the three knight tutorial steps, once two or more knights are employed the screen
		// syncs and sends its data, closes any dialog and itself, and sets the tutorial step to 57
		// before advancing.
		if(	   m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN 
				|| m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN
				 || m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN){
				UnitInfo info = m_pUnitData.GetEmployUnit( CharacterType.PC_KNIGHT );
				if( info != null){
					//  2つ以上雇われている場合
					if(  info.GetCapacityNum() >= 2){
						//  これ以上ボタン押されたくないので
						FacilityAutoUpload.Instance.AddSyncUnitSaveData();
						FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pBaseClass.GetBlockPos(), m_pBaseClass );
						FacilityAutoUpload.Instance.SendAllData();

						m_bClose = true;
						m_eDialogMode = DialogMode.None;
						GlobalVariable.Instance.CloseDialog();
						m_pTutorial.YajirushiOff();
						//  直接次のステップへ
						m_pTutorial.SetStep(57);
						m_pTutorial.NextStep();
					}
				}
		}


		// With a dialog open only its result is handled, and the frame ends here.
		if( m_eDialogMode != DialogMode.None )
		{
			DialogBoxManager pDialogMng = GlobalVariable.Instance.GetDialogBoxManager();

		    switch( m_eDialogMode )
			{
				case DialogMode.Confirmation:	//「確認」から物を選択したとき
				{
					// In the two tutorial yes-button steps, a close without OK has its flags
					// cleared with AllFlagOff before the checks below.
					if(m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN 
						|| m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN){
						if( pDialogMng.IsClose() && pDialogMng.IsOk() == false ){
							pDialogMng.AllFlagOff();
						}
					}
					// On OK with enough crystals the whole queue completes at once: crystals are
					// spent, the complete date is set to now, SetEmployUnit runs, everything is
					// synced and the produce list is cleared, so the next Update sees the count
					// change and rebuilds the slots.
					if( pDialogMng.IsOk() )
					{
						// 確認
						if( GlobalVariable.Instance.IsSufficientAssetCost( AssetCostKind.Crystal, m_iCrystalNum ) )
						{
							// 購入.
							
							// 足りているのでクリスタル変動.
							GlobalVariable.Instance.UseAssetCost( AssetCostKind.Crystal, m_iCrystalNum, false );
							
							// 即完了のため建物の最終操作時間をさかのぼらせる.
							m_pBaseClass.SetCompleteDate( GlobalVariable.Instance.GetNowTime() );
							//  建物に人を入れる
							m_pCampBaseClass.SetEmployUnit();
							
							FacilityAutoUpload.Instance.AddSyncUseCrystal( m_iCrystalNum );
							FacilityAutoUpload.Instance.AddSyncUnitSaveData();
							FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pBaseClass.GetBlockPos(), m_pBaseClass );
							FacilityAutoUpload.Instance.SendAllData();
							
							// 生産キャラ情報をクリア
							m_pProduceData.ClearProductionUnitList();
							
							// 情報をクリア
							m_eDialogMode = DialogMode.None;
							GlobalVariable.Instance.CloseDialog();
							m_iCrystalNum = 0;
							m_pCrystalBtn.transform.FindChild("Num").GetComponent<UILabel>().text = "0";

						}else{
							// Not enough crystals: the same dialog manager is reused for a shop
							// prompt, and the mode switches to Error.
							pDialogMng.Initialize( BtnType.ShopBtn, MessageManager.Instance.GetText( Msg.DLG_GOTO_SHOP_TITLE ), MessageManager.Instance.GetText( Msg.DLG_GOTO_SHOP_MSG ), false, 0, BtnItemType.Crystal, string.Empty );
							m_eDialogMode = DialogMode.Error;
						}
					}else if( pDialogMng.IsClose() )
					{
						//  キャンセル.
						GlobalVariable.Instance.CloseDialog();
						m_eDialogMode = DialogMode.None;
					}
					break;
				}
				case DialogMode.Error:	//  ショップボタン
				// Choosing the shop sets both m_bGotoShop and m_bClose, so the owner sees IsEnd
				// and IsShop together.
				if( pDialogMng.IsShop() ){
					m_bGotoShop = true;
					m_bClose = true;
					GlobalVariable.Instance.CloseDialog();
					m_eDialogMode = DialogMode.None;
				}else if( pDialogMng.IsClose() ){
					GlobalVariable.Instance.CloseDialog();
					m_eDialogMode = DialogMode.None;
				}
				break;
			}
			return;
		}
		//  Android専用の戻るボタン用
		if(m_pGlobalMng.IsPressBackKey() == true){
			// The back key takes the close button path, including its tutorial block.
			InuOnButtonClick(m_pCloseBtn);
			return;
		}
		//  生産してる中身があるなら
		if(m_pProduceData != null)
		{
			// 現在の状態を確認
			int iNum;
			bool bUpdate = false;
			CharaInfo cInfo;
			// Entry 0 and slot 0 are fetched first so that pItem has a value even when the rebuild
			// loop below does not run.
			ProductionUnitInfo pInfo = m_pProduceData.GetProductionUnit(0);
			UnitProductionItem pItem = (UnitProductionItem)m_pUnitProduceList[0];

			//  生産している中身の数が違う場合はその旨のフラグを立てる
			if(m_pUnitProduceNum != m_pProduceData.GetProductionUnitNum())
			{
				// A changed entry count (a unit finished, was queued or was deleted) clears all
				// slots and refills them in queue order.
				bUpdate = true;
				m_pUnitProduceNum = m_pProduceData.GetProductionUnitNum();
			}

			// キャラの数に変化があったか、生産状況に変化があるとredraw.
			if(bUpdate == true)
			{
				// 増えた（減った）ので初期化して作りなおす.
				for(int i = 0; i < m_pUnitProduceList.Count; ++i)
				{
					UnitProductionItem pListItem = (UnitProductionItem)m_pUnitProduceList[i];
					pListItem.DeleteChara();
				}
				for(int i = 0; i < m_pProduceData.GetProductionUnitNum(); ++i)
				{
					// 作りなおし
					pInfo = m_pProduceData.GetProductionUnit(i);
					pInfo.SetIndex(i);
					// After this loop pItem is the last slot filled, or slot 0 when the queue is
					// empty, and only that slot gets ResetCompleteFlag.
					pItem = (UnitProductionItem)m_pUnitProduceList[i];
					// IDとレベルを指定して初期化.
					pItem.SetCharacter(pInfo,CharacterManager.Instance.GetUnitLevel(pInfo.GetCharacterType()));
				}
				// 新しいキャラがくる可能性があるので、完了フラグを下ろす.
				pItem.ResetCompleteFlag();
				// 完成予定時刻を再計算.
				_CulcUnitProductTime();
				// 時短に必要なクリスタルの数を計算.
				_CulcUseCrystalNum();
			}

			// 配置中の数を確認.
			iNum=0;
			// Used capacity is recounted from scratch every frame with the same weighting as
			// Initialize, over queued and then employed units.
			for(int i=0;i < m_pProduceData.GetProductionUnitNum();++i)
			{
				pInfo = m_pProduceData.GetProductionUnit(i);
				cInfo = CharacterManager.Instance.GetCharaInfo(pInfo.GetCharacterType());
				iNum += pInfo.GetCapacityNum() * cInfo.GetRecastSize();
			}
			// 雇用中の数を確認.
			for(int j=0;j<m_pUnitData.GetEmployUnitNum();++j)
			{
				UnitInfo info = (UnitInfo)m_pUnitData.GetEmployUnit(j);
				cInfo = CharacterManager.Instance.GetCharaInfo(info.GetCharacterType());
				iNum += info.GetCapacityNum() * cInfo.GetRecastSize();
			}

			// 前回スキャン時と数字が違うならUpdate予約.
			if(iNum != m_iCapacityNum)
			{
				// 空きスペースと最大値を送信.
				for(int i = 0; i < m_pItemList.Count; ++i)
				{
					// Only when the count changed does each hire button get the new free space,
					// max minus iNum, and the used label get rewritten.
					GameObject pItemObj = (GameObject)m_pItemList[i];
					UP_IconItem pIconItem = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
					pIconItem._Update(m_iCapacityMax - iNum,m_iCapacityMax - iNum);
				}

				// 現在の使用状況を表示.
				UILabel label;
				label = (UILabel)transform.FindChild("UnitListWindow/DescWindow/CapacityValue/Min").GetComponent<UILabel>();
				label.text = iNum.ToString();

				// 数を更新.
				m_iCapacityNum = iNum;
				m_iCapacityPrev = m_iCapacityNum;
			}
		}

		// 時間更新.
		_DispUnitProductTime();

		// Touches are ignored while the info screen is flagged or a dialog is open.
		if(m_pInputMng.IsTouch() && m_bInfo == false && m_eDialogMode == DialogMode.None)
		{
			int i;
			RaycastHit hit;
			Ray ray;

			// A new touch clears the selection; a hire button is remembered only if the ray, cast
			// up to 100 units, hits it and its IsPush is true.
			if(m_pInputMng.GetState() == InputManager.State.Begin){
				m_pSelectedObject = null;
				m_pSelectedCharaBtn = null;
				m_pSelectedProductionItem = null;

				m_iTouchTimer = 0;
				m_vTouchPos = new Vector3 (0,0,0);

				ray = m_pNguiCamera.ScreenPointToRay(m_pInputMng.GetTouchPos());
				if(Physics.Raycast(ray, out hit, 100)){
					
					// 一覧ボタンを確認.
					for(i=0;i < m_pItemList.Count;++i)
					{
						GameObject pItemObj = (GameObject)m_pItemList[i];
						UP_IconItem pIconItem = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
						
						if(pItemObj == hit.collider.gameObject){
							if(pIconItem.IsPush() == true)
							{
								m_pSelectedObject = pItemObj;
								m_iTouchTimer = 5;
								m_pSelectedCharaBtn = m_pSelectedObject.GetComponent<UP_IconItem>();
								m_vTouchPos = m_pInputMng.GetTouchPos();
								return;
							}
						}
					}
				}

			}else if(m_pInputMng.GetState() == InputManager.State.Moved){
				ray = m_pNguiCamera.ScreenPointToRay(m_pInputMng.GetTouchPos());
				if(Physics.Raycast(ray, out hit, 100))
				{
					// Each Moved frame with the finger still within the CheckVector3 tolerance of
					// 10.0f of the start and over the same button counts down; the first repeat
					// hire fires on the 5th such frame and later ones every 10th.
					if( GlobalVariable.Instance.CheckVector3( m_vTouchPos, m_pInputMng.GetTouchPos(), 10.0f ) &&
						m_pSelectedObject == hit.collider.gameObject)
					{
						// 長押し判定(Timerが0でpush更新+Timerリセット、1以上は押しっぱなしの場合のみカウント減算)
						--m_iTouchTimer;
						if(m_iTouchTimer <= 0 && m_pSelectedCharaBtn.IsPush())
						{
							_EmploymentProcess();
							m_iTouchTimer = 10;
						}else{
							// 更新無し.
						}
					}
				}
			}else if(m_pInputMng.GetState() == InputManager.State.Ended)
			{
				// 同じボタンが押されていたら購入処理.
				if(GlobalVariable.Instance.CheckVector3( m_vTouchPos, m_pInputMng.GetTouchPos(), 10.0f ) &&
					 m_pSelectedCharaBtn != null && m_pSelectedCharaBtn.IsPush())
				{
					// Releasing near the start on a still-pushable button hires once more, so a
					// tap hires one and a hold adds one on release after its repeats.
					_EmploymentProcess();
				}else{
					// 違うボタンが押されたか指がずれた時は何もしない.
				}
			}
		}

		// 更新.
		m_pGoldNumUI.UpdateSlider( GlobalVariable.Instance.GetGoldValue().GetValue() );
	}

	// 作成時間表示.
	private void _DispUnitProductTime()
	{
		ProductionUnitInfo pItem;

		// 完了時刻を検索 => 一番後ろ -> 先頭の時間 と順番に 一人目の部隊の完成時間 を計算する -> 足し合わせる と全体の完成時間を出す
		System.DateTime tmNow  = GlobalVariable.Instance.GetNowTime();	//  現在時間
		System.DateTime tmComp = GlobalVariable.Instance.GetNowTime();	//  完成時間

		string szTime = "00:00";
		Color color = new Color( 255,255,255 );
		if(m_pProduceData != null)
		{
			int iNum = m_pProduceData.GetProductionUnitNum();
			if( iNum > 0 )
			{
				//  ここからは順番に時間を足していく=>全体が終わる時間を出す
				pItem    = m_pProduceData.GetProductionUnit( 0 );
				tmNow    = pItem.GetLastUpdateTime();
				tmComp   = pItem.GetCompleteTime() ;
				
				CharaInfo CharInfo;	//  キャラクター情報
				int iLevel;		//  キャラクターレベル.
				long iSec;		//  キャラクター当たりの作成時間

				System.TimeSpan total = new System.TimeSpan( 0 );
				for(int j = 0; j < iNum; j++)
				{
					pItem = m_pProduceData.GetProductionUnit( j );

					CharInfo = CharacterManager.Instance.GetCharaInfo( pItem.GetCharacterType() );
					iLevel = CharacterManager.Instance.GetUnitLevel( pItem.GetCharacterType() );
					iSec = (long)CharInfo.GetLevelItem( iLevel ).GetCreateTime().TotalSeconds; //  キャラごとにかかる時間

					//  製作数分のキャラの時間を計算する
					for(int jCount=0;jCount<pItem.GetCapacityNum();jCount++){
						total = total.Add( new System.TimeSpan( 0, 0, (int)iSec ) );
					}
				}
				//  全キャラの時間を保存する
				tmComp = tmNow.Add( total );

				/* 残り時間を表示 */
				System.TimeSpan tmDiff = tmComp.Subtract( GlobalVariable.Instance.GetNowTime() );
				// The remaining time shows only while it is positive; otherwise "00:00" stays.
				if( tmDiff.Ticks > 0 )
				{
					
					// The span is shown through a DateTime built from its ticks: 1 h 5 min 30 s
					// prints "01:05:30", and 4 min 10 s prints "04:10" because the hour is 0;
					// whole days are not shown.
					System.DateTime dt = new System.DateTime( tmDiff.Ticks );
					
					string szFormat = "HH:mm:ss";
					if( dt.Hour == 0 ){
						szFormat = "mm:ss";
					}
					szTime = dt.ToString(szFormat);
				}

				// 時短に必要なクリスタル数を計算.
				m_iCrystalNum=m_pCrystalManager.GetCrystal( tmDiff );

			}
			// An empty queue forces the price to 0; otherwise it was just derived from tmDiff, and
			// the crystal label below is rewritten every frame.
			if(m_pProduceData.GetProductionUnitNum() <= 0)
			{
				// 生産中の物が無いなら時短のクリスタル0を表示.
				m_iCrystalNum = 0;
			}
		}

		if(m_pAllEmployTime != null)
		{
			m_pAllEmployTime.text = szTime;
			m_pAllEmployTime.color = color;
		
		}
		if(m_pCrystalBtn != null)
		{
			m_pCrystalBtn.transform.FindChild("Num").GetComponent<UILabel>().text = m_iCrystalNum.ToString();
		}

	}

	// キャラ生産処理.
	private void _EmploymentProcess()
	{
		// m_pSelectedCharaBtn must be set; its index picks the hire button out of m_pItemList.
		if(!m_pSelectedCharaBtn.IsPush()) return;

		GameObject pItemObj = (GameObject)m_pItemList[m_pSelectedCharaBtn.GetIndex()];
		UP_IconItem pIconItem = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
		if( pIconItem != null)
		{
			// 条件チェック部屋.
			
			bool bCost = false;
			bool bRoom = false;

			bool bNew = true;

			// コスト確認/上限チェック
			CharacterType eCharaType;
			CharaInfo ccInfo;
			int iLevel;
			int iCost;
			int iNum;
			eCharaType = pIconItem.GetCharacterType();
			ccInfo = CharacterManager.Instance.GetCharaInfo(eCharaType);
			iLevel = CharacterManager.Instance.GetUnitLevel(eCharaType);
			// Both the cost kind and the amount depend on the unit's current level.
			AssetCostKind eCostType = ccInfo.GetCostKind(iLevel);
			iCost = ccInfo.GetCostNum(iLevel);

			//  チュートリアルで時短ボタン待ちの間は無効化する
			if(m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN )
			{
				// 無効.
				return;
			}
			//  戦士以外がクリックするのを無効化する
			if(m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN && eCharaType != CharacterType.PC_KNIGHT)
			{
				// 無効.
				return;
			}		

			// コスト余裕ありチェック.
			if( GlobalVariable.Instance.IsSufficientAssetCost(eCostType, iCost ) )
			{
				bCost = true;
			}
			// bRoom is set true unconditionally, so in this method only the cost decides whether
			// the hire happens.
			bRoom = true;
			// 判定.
			if(bCost == true && bRoom == true)
			{
				// 生産リストにあるか確認.
				UnitProductionItem pItem = _GetProductionItem(eCharaType);
				// A type already queued adds to its slot; otherwise the first free slot is taken,
				// and with all six busy nothing is queued or charged.
				if(pItem == null)
				{
					// 生産リストになければ新規に追加
					pItem = _GetFreeProductionItem();
					if(pItem == null){
						return;
					}
					pItem.SetCharacter(eCharaType,0);
					// A new entry is appended to the produce data, given its slot index and
					// stamped with the current time as its start.
					ProductionUnitInfo pProductionUnit = m_pProduceData.AddEmployUnit(pItem.GetUnitInfo());
					pProductionUnit.SetIndex(_GetProductionItemIndex(pItem));
					pProductionUnit.SetLastUpdateTime( GlobalVariable.Instance.GetNowTime() );
				}
				pItem.AddCharaNum();
				// 配置中のキャラが居れば配置中のキャラに数を反映する.
				for(int i=0;i < m_pSetCampUnitList.Count;++i)
				{
					pItemObj = m_pSetCampUnitList[i];
					pIconItem = (UP_IconItem)pItemObj.GetComponent("UP_IconItem");
					if(pIconItem.GetCharacterType() == eCharaType)
					{
						// 新規フラグを下ろす.
						pIconItem.AddLabel(1);
						bNew = false;
						break;
					}
				}
				// 無ければ新規に作る.
				if(bNew == true)
				{
					// The placed-list row of this type gets one more through AddLabel; a type
					// without a row makes the whole list rebuild from the data.
					_CreateCampUnitList();
				}
				// 条件をクリアした場合は購入処理.
				GlobalVariable.Instance.UseAssetCost(eCostType, iCost, false);
				// The cost is spent after the queue change; player data and the facility are
				// marked for sync, but SendAllData is not called here.
				FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
				FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pBaseClass.GetBlockPos(), m_pBaseClass );
				// 完成予定時刻を再計算.
				_CulcUnitProductTime();
				//  チュートリアル
				{
					iNum = 0;
					// The tutorial counts queued plus employed knights; the label shows how many
					// of two remain, e.g. 1 after the first hire, and at two the step advances and
					// the arrow is destroyed.
					if(m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN)
					{
						pItem = _GetProductionItem(CharacterType.PC_KNIGHT);
						if(pItem != null){
							iNum += pItem.GetCharaNum();
						}
						UnitInfo info;
						info = m_pUnitData.GetEmployUnit( CharacterType.PC_KNIGHT );
						if( info != null){
							iNum += info.GetCapacityNum();
						}
						m_pTutorialTapLabel.text = MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL,(2-iNum).ToString());

						//  個数が制限を超えていた場合は次のステップへ.
						if(iNum >= 2){
							m_pTutorial.NextStep();
							m_pTutorialTapLabel.text = string.Empty;
							Destroy(m_pTutorialTapIcon.gameObject);
							m_pTutorialTapIcon = null;
						}
					}					
				}

				// 音声.
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );

			}
			// 条件未クリア時は何もしない(リソース不足等)
		}
	}
	// 生産中管理クラスを取得する.
	private UnitProductionItem _GetProductionItem(CharacterType eType)
	{
		// Linear search of the six slots; it returns null when no slot holds this type.
		for(int i = 0; i < m_pUnitProduceList.Count; ++i){
			UnitProductionItem pItem = m_pUnitProduceList[i];
			// リストから該当IDのオブジェクトを検索
			if(eType == pItem.GetCharaType()){
				return pItem;
			}

		}
		// 無い時はNULLを返す.
		return null;
	}

	// 生産中管理クラスの空きを取得する.
	private UnitProductionItem _GetFreeProductionItem()
	{
		// A slot whose type is CHR_NONE counts as free; null is returned when all are busy.
		for(int i = 0; i < m_pUnitProduceList.Count; ++i){
			UnitProductionItem pItem = m_pUnitProduceList[i];
			// 空いているものを探す
			if(CharacterType.CHR_NONE == pItem.GetCharaType()){
				return pItem;
			}
		}
		// 無い時はNULLを返す.
		return null;
	}

	// 生産中管理クラスの配列位置を取得する.
	private int _GetProductionItemIndex(UnitProductionItem pObj)
	{
		// A slot not in the list gives 0, the same as the first slot.
		for(int i = 0; i < m_pUnitProduceList.Count; ++i){
			UnitProductionItem pItem = m_pUnitProduceList[i];
			// 指定したものに一致したら返す.
			if(pObj == pItem){
				return i;
			}
		}
		// 無い時は0を返す.
		return 0;
	}

	// 生産中管理クラスを取得する.
	private UnitProductionItem _GetProductionItemFromEraseBtnObj(GameObject pEraseObj)
	{
		// Maps a delete button back to the slot that owns it, or null.
		for(int i = 0; i < m_pUnitProduceList.Count; ++i){
			UnitProductionItem pItem = m_pUnitProduceList[i];
			// リストから該当IDのオブジェクトを検索
			if(pEraseObj == pItem.GetEraseBtn()){
				return pItem;
			}
			
		}
		// 無い時はNULLを返す.
		return null;
	}

	// キャラの生産時間を再計算.
	private void _CulcUnitProductTime()
	{
		// 制作している中身を設定 並び順関係無しに時間計算
		int iNum,i,j;
		CharaInfo cInfo;
		int iLevel;
		ProductionUnitInfo pProductionUnit;
		System.TimeSpan tmSelect;
		
		System.DateTime tmLast = GlobalVariable.Instance.GetNowTime();
		System.DateTime tmComp = GlobalVariable.Instance.GetNowTime();

		iNum=0;
		if(m_pProduceData != null)
		{
			iNum = m_pProduceData.GetProductionUnitNum();
		}
		// Entries are chained: the first keeps its start, each later one starts when the previous
		// batch ends, and each stores the completion of its first unit. E.g. 2 knights at 60 s
		// from 10:00 complete at 10:01 and the chain reaches 10:02; 3 archers at 30 s then start
		// at 10:02, complete at 10:02:30 and end at 10:03:30.
		for(j=0;j<iNum;++j)
		{
			pProductionUnit = m_pProduceData.GetProductionUnit( j );
			cInfo = CharacterManager.Instance.GetCharaInfo( pProductionUnit.GetCharacterType() );
			iLevel= CharacterManager.Instance.GetUnitLevel( pProductionUnit.GetCharacterType() );
			// 先頭はそのままの開始時間を使う.
			// 2つ目以降は前のキャラの完成時間から開始する
			if( j >= 1 )
			{
				pProductionUnit.SetLastUpdateTime( tmComp );						// 次のキャラのために, 生産リストに最後に突っ込んだ時間をいれる
			}
			
			// 人数分の時間を算出する.(1時間*3ならば3時間.)
			tmSelect = new System.TimeSpan( 0 );
			tmLast = pProductionUnit.GetLastUpdateTime();					// リストの最後の時間
			// With a count of 0 this loop does not run, so the entry's completion time is left as
			// it was and the chain does not advance.
			for(i = 0; i < pProductionUnit.GetCapacityNum();++i)			// キャラの数(=兵舎で編成した値)
			{
				long iSec = (long)cInfo.GetLevelItem( iLevel ).GetCreateTime().TotalSeconds;  //  キャラごとにかかる時間
				//  1人目だったら完了時刻を保存
				tmSelect = tmSelect.Add( new System.TimeSpan( 0, 0, (int)iSec ) );
				if(i == 0){
					tmComp = tmLast.Add( tmSelect );
					pProductionUnit.SetCompleteTime( tmComp );
				}
			}
			// 1つあたりの制作時間を計算
			tmComp = tmLast.Add( tmSelect );// リストの最後 => 制作時間を足して => Comp/リストで上書き
			
		}
		
	}

	// クリスタルの数を再計算.
	private void _CulcUseCrystalNum()
	{
		// クリスタルの数は生産中のキャラクター分を見ているので特に初期化はしない.

	}
	// ボタンコールバック
	public void InuOnButtonClick(GameObject obj)
	{
		// All buttons are ignored while a dialog is open.
		if( m_eDialogMode != DialogMode.None )
		{
			return;
		}
		
		if(obj == m_pCloseBtn)
		{
			// The close button does nothing during the two knight tutorial steps.
			if(m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN)
			{
				return;
			}
			// クローズボタンが押された.
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );
		}
		else
		{
			GameObject temp_btn;
			UP_IconItem pIconItem;
			if( obj == m_pCrystalBtn )
			{
				//  生産している中身が0なら反応しない
				if(m_pProduceData.GetProductionUnitNum() <= 0)
				{
					return;
				}
				// 生産中の時短ボタンが押された.
				MessageManager pMsgMng = MessageManager.Instance;
				// During a tutorial only the crystal step accepts this button.
				if( m_pTutorial.IsProcess() && m_pTutorial.GetNowParam() != TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN)
				{
					return;	//  チュートリアルの時はそれ以外のボタンを無効
				}
				
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
				// The message carries the current m_iCrystalNum, and Update polls the dialog's
				// answer from the next frame on.
				m_eDialogMode = DialogMode.Confirmation;
				GlobalVariable.Instance.ShowDialog( BtnType.PurchaseBtn, pMsgMng.GetText( Msg.DLG_FACILITY_SHOTEN_TITLE ), pMsgMng.GetText( Msg.DLG_FACILITY_SHOTEN_MSG , m_iCrystalNum.ToString() ), false ,string.Empty );
				
				
			}else{
				if( m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN)
				{
					return;	//  チュートリアルの時はそれ以外のボタンを無効
				}
				// 一覧ボタン
				for(int i = 0; i < m_iListNum; ++i)
				{
					// Pressing a hire button itself ends the search, since hiring runs through the
					// touch handling in Update; its InfoBtn child flags the info screen for that
					// unit instead, except in the knight step.
					temp_btn = (GameObject)m_pItemList[i];
					pIconItem = (UP_IconItem)temp_btn.GetComponent("UP_IconItem");
					
					if(temp_btn == obj)
					{
						return;
					}
					// 情報.
					if(m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN)
					{
						//  戦士の場合は情報をいじれない
						continue;
					}
					
					temp_btn = temp_btn.transform.FindChild("InfoBtn").gameObject;
					if(temp_btn == obj)
					{
						m_bInfo = true;
						m_eInfoSelectChara = pIconItem.GetCharacterType();
						
						SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
						return;
					}
				}
				// 生産中の削除ボタンがヒットしたかチェック.
				for(int i = 0; i < m_pUnitPushDelBtnList.Count; ++i)
				{
					// Delete button i belongs to slot i, because both lists were filled together
					// in Awake.
					temp_btn = (GameObject)m_pUnitPushDelBtnList[i];
					if(temp_btn == obj)
					{
						if(m_pSelectedProductionItem != null)
						{
							m_pSelectedProductionItem.ResetPos();	// 選択したスロットの座標を戻す
						}
						
						// 削除ボタンが押された.
						UnitProductionItem pItem = _GetProductionItemFromEraseBtnObj(obj);	// 削除ボタンに対応する製造中キャラ情報
						// Empty slots are ignored; each press refunds one unit's cost at the
						// current level and lowers the slot count by one.
						if(pItem != null && pItem.GetCharaType() != CharacterType.CHR_NONE)
						{
							ProductionUnitInfo pProductionUnit;
							// 生産キューを削除して.
							CharacterType eType = pItem.GetCharaType();
							
							// 消費したお金を返却.
							CharaInfo cInfo = CharacterManager.Instance.GetCharaInfo( eType );
							int iLevel = CharacterManager.Instance.GetUnitLevel(eType);
							AssetCostKind eTypeRecast = CharacterManager.Instance.GetCharaInfo(eType).GetCostKind( iLevel );
							int iNum = CharacterManager.Instance.GetCharaInfo(eType).GetCostNum( iLevel );
							GlobalVariable.Instance.AddAssetCost( eTypeRecast, iNum );
							FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
							FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pBaseClass.GetBlockPos(), m_pBaseClass );
							
							// 生産数を減らして.
							pItem.SubCharaNum();
							
							// 0になった場合は削除する.
							if(pItem.GetCharaNum() <= 0)
							{
								pProductionUnit = m_pProduceData.GetProductionUnit(pItem.GetCharaType());
								System.TimeSpan tmDiff;
								System.DateTime tmSelect;
								// Entries from i onward are re-timed relative to the deleted
								// entry's completion and restarted now; e.g. deleted at 10:05 and
								// next at 10:08 with now 10:03 moves the next to 10:06.
								System.DateTime tmPrev	= pProductionUnit.GetCompleteTime();	//  削除する対象の時刻
								for(int j = i; j < m_pProduceData.GetProductionUnitNum();++j)
								{
									//  後ろにあるキャラを前に並び直していく
									pProductionUnit = m_pProduceData.GetProductionUnit( j );
									
									tmSelect = pProductionUnit.GetCompleteTime();		//  現在参照しているキャラの時刻
									tmDiff = tmSelect.Subtract( tmPrev );	//  差分をとる
									pProductionUnit.SetCompleteTime( GlobalVariable.Instance.GetNowTime().Add( tmDiff ) );
									pProductionUnit.SetLastUpdateTime( GlobalVariable.Instance.GetNowTime() );
								}
								
								// 生産キューを前に移動.
								for(int j = 0; j < m_pUnitProduceList.Count - 1;++j)
								{
									// Once a slot reporting CHR_NONE is found, each slot from i
									// onward is swapped with its successor and the last slot is
									// cleared, closing the gap.
									pItem = (UnitProductionItem)m_pUnitProduceList[j];
									if(pItem.GetCharaType() == CharacterType.CHR_NONE)
									{
										// 空の物が見つかれば、以降全部をコピーし.
										for(j = i;j < m_pUnitProduceList.Count-1;++j)
										{
											pItem = (UnitProductionItem)m_pUnitProduceList[j];
											UnitProductionItem pNextItem = (UnitProductionItem)m_pUnitProduceList[j+1];
											pItem.SwapItem(pNextItem);
										}
										// 一番後ろを削除しておく(上に詰めてる)
										pItem = (UnitProductionItem)m_pUnitProduceList[m_pUnitProduceList.Count-1];
										pItem.DeleteChara();
									}
								}
								// データを削除.
								pProductionUnit = m_pProduceData.GetProductionUnit(eType);
								// The data entry is erased only if one still exists for the type.
								if(pProductionUnit != null)
								{
									m_pProduceData.EraseProductionUnit(pProductionUnit);
								}
								SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );
							}
							// 配置していたキャラの数を減らして.
							for(int j=0;j < m_pSetCampUnitList.Count;++j)
							{
								// The placed row of this type loses one, and at zero the placed
								// list is rebuilt from the employ and produce data.
								GameObject pObj = (GameObject)m_pSetCampUnitList[j];
								pIconItem = (UP_IconItem)pObj.GetComponent("UP_IconItem");
								if(pIconItem.GetCharacterType() == eType)
								{
									// 0になったら配置中のキャラ一覧を更新.
									pIconItem.AddLabel(-1);
									if(pIconItem.GetUnitNum() <= 0)
									{
										_CreateCampUnitList();
									}
									break;
								}
							}
							// 完成予定時刻を再計算.
							_CulcUnitProductTime();
						}
						// The click ends here whether or not the slot held a unit.
						return;
					}
				}
			}
		}
	}

	public void OnCloseButtonClick()
	{
		// Takes the same path as the close button, including the dialog and tutorial blocks.
		InuOnButtonClick(m_pCloseBtn);
	}

	// クローズ案内.
	// 引数 : なし.
	// 返値 : クローズしたかを返す(TRUE:クローズ)
	public bool IsEnd()
	{
		// Set by the close button, the shop choice and the finished knight tutorial; cleared by
		// Initialize.
		return m_bClose;
	}

	// キャラクターで選択したタイプを取得.
	// 引数 : なし.
	// 返値 : キャラクターの種類.
	public CharacterType GetSelectCharaType()
	{
		return m_eInfoSelectChara;
	}

	// キャラクターの詳細を押したかを調べる.
	// 引数 : なし.
	// 返値 : TRUE:押した.
	public bool IsInfo()
	{
		// Set by an info button and kept until SelectReset; while it is set, Update ignores
		// touches.
		return m_bInfo;
	}

	// 情報のクローズ.
	// 引数 : なし.
	// 返値 : なし.
	public void SelectReset()
	{
		m_bInfo = false;
		// Also clears the chosen type, so GetSelectCharaType returns CHR_NONE until the next info
		// press.
		m_eInfoSelectChara = CharacterType.CHR_NONE;
	}

	//　店に飛ぶ判定
	// 引数 : なし.
	// 返値 : TRUE:押した.
	public bool IsShop()
	{
		// Set only together with m_bClose, when the shop is chosen from the not-enough-crystals
		// dialog.
		return m_bGotoShop;
	}
}
