/*
 * Holds the map editor screen's state and, in Awake, binds it to the scene. Awake caches the
 * global manager singletons and finds each menu GameObject by path under "UI/Camera/Anchor",
 * taking its manager component. It also fills a button table indexed by TouchObject and sets the
 * visible button labels. It instantiates and hides the placement arrow and X-mark, the tutorial
 * arrow, the stage and width limit markers and the upgrade icon. It then resets the editor state
 * to None. Many fields are not touched by Awake and keep their default values until assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MapEditorProc : MonoBehaviour
{
	/// <summary>
	/// Cached singleton references. Awake assigns each from its type's Instance property, except
	/// m_pConnectInfo, which Awake never assigns and so starts as null.
	/// </summary>
	private GlobalVariable			m_pGlobalVal;
	private InputManager  			m_pInputMng;
	private MapManager				m_pMapMng;
	private FadeManager				m_pFadeMng;
	private FacilityItemManager		m_pFacilityItemMng;
	private EffectManager			m_pEffMng;
	private NetworkManager			m_pNetMng;
	private ConnectionInfo			m_pConnectInfo;
	private TutorialManager			m_pTutorialMng;
	/// <summary>
	/// Unlike the managers above, this is a component on the TutorialSet child of the anchor, and
	/// Awake calls its Initialize as soon as it is found.
	/// </summary>
	private TutorialUiManager		m_pTutorialUI;
	private MessageManager			m_pMsg;

	////////////////////////////////////////////////
	private MapEditorState			m_eState;

	/// <summary>
	/// Awake does not set this, so it starts at the enum member whose underlying value is zero.
	/// </summary>
	private MapEditorCameraState	m_eCameraState;

	/// <summary>
	/// These flags start false; Awake does not change them.
	/// </summary>
	private bool					m_bAppliQuit;
	private bool					m_bFullEditMode;

	private bool					m_bShowMapViewer;

	/// <summary>
	/// A struct, so it holds a zeroed hit with a null collider until a raycast writes into it.
	/// </summary>
	private RaycastHit				m_Hit;
	////////////////////////////////////////////////
	//	チュートリアル.
	private TutorialParam			m_pMapArrowTutorial;
	/// <summary>
	/// Awake instantiates only m_pTutorialArrow. m_pTutorialArrow2D stays null, and
	/// m_pSakabaTutorialArrow gets a two-slot array whose entries stay null.
	/// </summary>
	private GameObject				m_pTutorialArrow2D;
	private GameObject				m_pTutorialArrow;
	/// <summary>
	/// Awake points this at the same GameObject as m_pTutorialArrow, because transform.gameObject
	/// returns the arrow itself.
	/// </summary>
	private GameObject				m_pTutorialArrowParentObj;
	private GameObject[]			m_pSakabaTutorialArrow;

	////////////////////////////////////////////////
	//	新規設置.
	private GameObject				m_pNewObjectArrow;
	/// <summary>
	/// Awake instantiates and hides the arrow and X-mark prefabs. The other placement fields below
	/// keep their defaults: null references, zero vector and false.
	/// </summary>
	private GameObject				m_pNewObjectXmark;
	private FacilityItem			m_eNewItemID;

	private GameObject				m_pNewObject;
	private FacilityBaseClass		m_pNewObjectBaseClass;
	private Vector3					m_vOldBlockWorldPos;
	private FacilityBlockPos		m_sOldBlockPos;
	private bool					m_bCanNotMove;
	
	//	削除、移動の際に使用.
	private int						m_iOldMinX;						//	今まで呼ばれたminX	自身とぶつかった値を渡された時に更新.
	private int						m_iOldMaxX;						//	今まで呼ばれたmaxX	自身とぶつかった値を渡された時に更新.
	
	////////////////////////////////////////////////
	//	削除、移動の際に使用.
	private GameObject				m_pTouchObject;					//	編集で既存の施設にタッチした際に使用.	
	private FacilityBaseClass		m_pTouchModelBaseClass;
	/// <summary>
	/// Snapshot of the main camera position taken once in Awake.
	/// </summary>
	private Vector3					m_vCameraPos;
	////////////////////////////////////////////////
	//	移動の際に使用.
	private Vector3					m_vOldTouchPos;

	//	カメラ移動の際に使用.
	private Vector3					m_vTempCameraPos;

	//	マップのサイズ変更の際に使用.
	private float					m_fOrthoSize;

	//	bg.
	private GameObject				m_pMountainObj;
	/// <summary>
	/// Both are found by absolute path with GameObject.Find, which returns only active objects, so
	/// the bg objects must be active when Awake runs.
	/// </summary>
	private GameObject				m_pSkyObj;

	//	マイドラのマップ移動用.
	private List<maid>				m_pWorkerList;
	/// <summary>
	/// Awake does not create these lists, so each holds null until assigned.
	/// </summary>
	private List<slime>				m_pSlimeList;
	private List<slime>				m_pRedSlimeList;
	private List<slime>				m_pGoldSlimeList;

	//	施設自動アップロード.
	private List< FacilityBaseClass > m_pRemakeFacilityList;
	/// <summary>
	/// Taken from FacilityAutoUpload.Instance in Awake. m_pRemakeFacilityList above is created
	/// empty there, so it is non-null once Awake has run.
	/// </summary>
	private FacilityAutoUpload		m_pAutoUploadProc;

	//	UI制御系.
	////////////////////////////////////////////////
	//	インフォメーションメニュー.
	private InfomationMenuManager	m_pInfomationMenuMng;
	/// <summary>
	/// m_pInfomationUiObj is found under Editor/InfoContainer and is the parent of the name plate,
	/// crystal, gold, mana, resource and stamina entries of m_pButtonList. m_pTopMenuObj is the
	/// parent of the top-row buttons. Awake does not assign m_pDetailWindowObj.
	/// </summary>
	private GameObject				m_pInfomationUiObj;
	private GameObject				m_pTopMenuObj;
	private GameObject				m_pDetailWindowObj;
	////////////////////////////////////////////////
	//	オペレーションメニュー.
	private GameObject				m_pOparationMenuObj;
	/// <summary>
	/// The operation menu object is the parent of most entries in m_pButtonList. Awake calls this
	/// manager's Initialize right after taking it.
	/// </summary>
	private OperationMenuManager	m_pOparationMenuMng;
	private TouchObject				m_eSelectButton;	//	現在ボタンを押しています状態にしているボタンのキーを保持.
	private TouchObject				m_ePrevSelectBtn;	//	最後に押しましたが離されて元に戻っているボタンのキーを保持.
	private float					m_fSelectColorVal;

	/// <summary>
	/// The maid touch fields start at their defaults: zero vector, null references and false.
	/// </summary>
	private Vector3					m_vTouchMaidPos;
	private GameObject				m_pTouchMaidObject;
	private maid					m_pTouchMaidClass;
	private bool					m_bMaidMoveMode;

	////////////////////////////////////////////////
	//	ショップメニュー.
	private GameObject				m_pShopMenuObj;
	/// <summary>
	/// Each menu below is stored as a pair: the GameObject found by path under the anchor in Awake,
	/// and the manager read from it with GetComponent. GetComponent yields null rather than
	/// throwing if the component is absent.
	/// </summary>
	private ShopMenuManager			m_pShopMenuMng;
	////////////////////////////////////////////////
	//	施設詳細メニュー.
	private GameObject				m_pFacilityMenuObj;
	private FacilityMenuManager		m_pFacilityMenuMng;
	////////////////////////////////////////////////
	//	傭兵選択画面.
	private GameObject				m_pRentalHeroSelMenuObj;
	private RentalHeroSelectMenuManager	m_pRentalHeroSelMenuMng;
	////////////////////////////////////////////////
	//	バトルレベル選択画面.
	private GameObject				m_pBattleLevelSelMenuObj;
	private BattleLevelSelectMenuManager	m_pBattleLevelSelMenuMng;
	////////////////////////////////////////////////
	//	ユニット製造画面.
	private GameObject				m_pUnitProductionMenuObj;
	private UnitProductionMenuManager	m_pUnitProductionMenuMng;
	////////////////////////////////////////////////
	//	衛兵詰所画面.
	private GameObject				m_pGuardCampMenuObj;
	private GuardCampManager		m_pGuardCampMenuMng;
	////////////////////////////////////////////////
	//	魔法生成画面.
	private GameObject				m_pMagicProductionObj;
	private MagicProductionMenuManager	m_pMagicProductionMng;
	////////////////////////////////////////////////
	//	研究室画面.
	private GameObject				m_pLaboMenuObj;
	private LaboMenuManager			m_pLaboMenuMng;
	////////////////////////////////////////////////
	//	研究室アドバンス画面.
	private GameObject				m_pLaboAdvancedMenuObj;
	private LaboAdvanceMenuManager	m_pLaboAdvancedMenuMng;
	////////////////////////////////////////////////
	//	戦闘ログ.
	private GameObject				m_pBattleLogMenuObj;
	private BattleLogMenuManager	m_pBattleLogMenuMng;
	////////////////////////////////////////////////
	//	施設スオ負ーメッセージ.
	private GameObject				m_pFactoryInfoMenuObj;
	private FactoryInfomationMenuManager m_pFactoryInfoMenuMng;
	////////////////////////////////////////////////
	//	スペシャルメニュー.
	////////////////////////////////////////////////
	//	勇者限界突破メニュー.
	private GameObject				m_pHeroMenuObj;
	private HeroMenuManager			m_pHeroMenuMng;
	////////////////////////////////////////////////
	//	英雄かいこーメニュー.
	private GameObject				m_pHeroInfoMenuObj;
	private HeroInfoMenuManager		m_pHeroInfoMenuMng;
	////////////////////////////////////////////////
	//	英雄基本情報.
	private GameObject				m_pHeroBaseInfoMenuObj;
	private HeroBaseInfoMenuManager	m_pHeroBaseInfoMenuMng;
	////////////////////////////////////////////////
	//	ねーむらんきんぐ.
	private GameObject				m_pFriendRankingMenuObj;
	private FriendRankingManager	m_pFriendRankingMenuMng;

	////////////////////////////////////////////////
	//	チュートリアル画面.
	private GameObject				m_pDialogBoxObj;
	private DialogBoxManager		m_pDialogBoxMng;

	//	プロフィールメニュー.
	////////////////////////////////////////////////
	private GameObject				m_pProfileMenuObj;
	private ProfileMenuManager		m_pProfileMenuMng;

	//	記録メニュー.
	////////////////////////////////////////////////
	private GameObject				m_pRecordMenuObj;
	private RecordMenuManager		m_pRecordMenuMng;

	//	オプションメニュー.
	////////////////////////////////////////////////
	private GameObject				m_pOptionMenuObj;
	private OptionMenuManager		m_pOptionMenuMng;

	////////////////////////////////////////////////
	//	マップ設定メニュー.
	private GameObject				m_pSubEditorMenuObj;
	private SubEditorMenuManager	m_pSubEditorMenuMng;

	////////////////////////////////////////////////
	//	回復メニュー.
	private GameObject				m_pRecoveryMenuObj;
	private RecoveryMenuManager		m_pRecoveryMenuMng;

	////////////////////////////////////////////////
	//	挑戦状を叩きつけるメニュー.
	private GameObject				m_pSingleMapMenuObj;
	private SingleMapManager		m_pSingleMapMenuMng;

	////////////////////////////////////////////////
	//	インフォメーション画面(WebView)メニュー.
	private GameObject				m_pNewsMenuObj;
	private InfoWebViewManager		m_pNewsMenuMng;

	////////////////////////////////////////////////
	//	プレゼンメニュー.
	private GameObject				m_pPresentMenuObj;
	/// <summary>
	/// Awake reads this pair from the InfomationMenu child, and its component type is
	/// NoticeManager.
	/// </summary>
	private NoticeManager			m_pPresentMenuMng;
	
	////////////////////////////////////////////////
	//	募集メニュー.
	private GameObject				m_pEmployItemListObj;
	/// <summary>
	/// Found under Editor/UnitListContainer/UnitList rather than directly under the anchor.
	/// </summary>
	private EmployItemListManager   m_pEmployItemListMng;

	////////////////////////////////////////////////
	//	在庫数表示メニュー.
	private GameObject				m_pStorageMenuObj;
	private StorageMenuManager		m_pStorageMenuMng;

	////////////////////////////////////////////////
	//	スタミナが足りないダイアログ.
	private GameObject				m_pStaminaDlgObj;
	/// <summary>
	/// Awake sets both to null instead of looking them up, so any use of the stamina dialog has to
	/// handle null until they are assigned.
	/// </summary>
	private StaminaDialogBoxManager	m_pStaminaDlgMng;

	////////////////////////////////////////////////
	//	バッジ.
	private BadgeButtonClass		m_pShopBadgeBtn;
	private BadgeButtonClass		m_pReplayBadgeBtn;
	private BadgeButtonClass		m_pStorageBadgeBtn;

	////////////////////////////////////////////////
	//	マルチ金貨表示.
	private GameObject				m_pMultiGoldWindow;
	/// <summary>
	/// m_pMultiGoldWindow is the multi-play button itself, and m_pMultiGoldLabel is its
	/// Window/Label child.
	/// </summary>
	private UILabel					m_pMultiGoldLabel;

	/// <summary>
	/// These have no access modifier, so they are private like the fields above. Awake leaves both
	/// at their zero-valued enum member.
	/// </summary>
	ShopMenuDisp					m_eDispShopType;
	FacilityAssetMenuKind			m_eShopMenuKind;

	////////////////////////////////////////////////
	//	メッセージ.
	private MessageBoxManager		m_pMessageBoxMng;

	//	施設を資産に送り返してキャンセルしたか.
	bool							m_bIsRecoveryFacility		= false;
	/// <summary>
	/// Holds the default DateTime, which is DateTime.MinValue, until set.
	/// </summary>
	DateTime						m_tRecoveryFacilityTime;
	int								m_iDispZocTime				= 0;		/// ZOCアップした施設を回収、キャンセルした際の、施設リキャストの表示.

	//	NGにした際の再アップロード用json文字列.
	string							m_strOldFacilityJsonString;

	//	MultiPlayで使用.
	////////////////////////////////////////////////
	private GameObject				m_pPrevObj;
	/// <summary>
	/// Awake does not set these, so they start as null and the zero enum member.
	/// </summary>
	private MapEditorState			m_ePrevState;

	//	限界値.
	////////////////////////////////////////////////
	private int						m_iLimit;
	//////
	private GameObject				m_pStageLimitObj;
	/// <summary>
	/// Instantiated from a prefab and hidden in Awake. Awake also sets m_iLimit from the map's
	/// world block height count.
	/// </summary>
	private StageLimitManager		m_pStageLimitMng;

	////
	private GameObject				m_pWidthLimitObj;
	/// <summary>
	/// Width limit marker, instantiated and hidden in Awake in the same way.
	/// </summary>
	private WidthLimitManager		m_pWidthLimitMng;

	//	施設毎の編集条件、制限.
	////////////////////////////////////////////////
	//	施設毎のレベルの最高到達値.
	private GameObject				m_pFctUpgradeIconObj;

	//	サーバーからのお知らせ情報の参照を行う.
	////////////////////////////////////////////////
	private ServerNoticeValue		m_pServerNoticeValue;

	//	IOSの審査TimeOverを押したら、強制的にロード画面へ戻す為のワーク.
	////////////////////////////////////////////////
	private DateTime				m_tWaitStartTime;

	//	ドワーフ館のマネージャー参照. 台帳を参照する為に使用する.
	////////////////////////////////////////////////
	private DdmrManager				m_pDdmrManager;

	//	在庫数メニュー販売とは.
	////////////////////////////////////////////////
	//	商品の購入メニューから倉庫メニューに移行した際に使用.
	private bool					m_bStorageMenu		= false;
	/// <summary>
	/// Defaults: storage flag false, index 0, and m_tStorageFctTime a default DateTime equal to
	/// DateTime.MinValue.
	/// </summary>
	private int						m_iStorageIndex		= 0;
	private FacilityType			m_eStorageFctType;
	private DateTime				m_tStorageFctTime	= new DateTime();
	private MonumentType			m_eStorageMonument;
	
	/// <summary>
	/// Starts null; Awake does not create it.
	/// </summary>
	private PlayerSaveDataDownloadProc	m_pPlayerSaveDataDownloadProc = null;
	private bool					m_bTimeUpMessage	= false;

	//	イベント.
	////////////////////////////////////////////////
	//	イベントモード.
	private GameObject				m_pAnchorObj		= null;
	/// <summary>
	/// m_pAnchorObj is found first in Awake because every menu lookup goes through it.
	/// m_pEventRibon is the Ribon child of the single-play button and is hidden in Awake.
	/// </summary>
	private bool					m_bSpEvent			= false;
	private GameObject				m_pEventRibon;

	/// <summary>
	/// Stamina recovery display: found under the information UI, with its label cleared and the
	/// object hidden in Awake.
	/// </summary>
	private	GameObject				m_pStaminaTimeObj;
	private UILabel					m_pStaminaTimeLabel;

	/// <summary>
	/// Starts true; Awake does not change it.
	/// </summary>
	private bool					m_bFirstFlag = true;

	/// <summary>
	/// Fixed 36-slot table indexed by casting a TouchObject value to int. Any TouchObject used as
	/// an index must be below 36, or the assignment throws IndexOutOfRangeException. Slots Awake
	/// does not fill stay null.
	/// </summary>
	private GameObject[]			m_pButtonList = new GameObject[36];

	/// <summary>
	/// Constructed by the field initializer before Awake runs; Awake then calls its Initalize.
	/// </summary>
	private CrystalManager			m_pCrystalManager = new CrystalManager();

	//	初期化.
	////////////////////////////////////////////////////////////

	//	初期化.
	//	備考：オブジェクトの生成、配置の処理を記述しています.
	void Awake() 
	{
		// GameObject.Find returns only active objects, so the anchor must be active in the scene.
		// If it is not found, the next line throws and Awake stops.
		m_pAnchorObj = GameObject.Find( "UI/Camera/Anchor" );
		// Activates the Editor child, which holds the information UI, top menu, operation menu,
		// message box, sub menu and unit list looked up below.
		m_pAnchorObj.transform.FindChild( "Editor" ).gameObject.SetActive( true );
		
		m_pGlobalVal				= GlobalVariable.Instance;
		m_pInputMng					= InputManager.Instance;
		m_pMapMng					= MapManager.Instance;
		m_pFadeMng					= FadeManager.Instance;
		m_pFacilityItemMng			= FacilityItemManager.Instance;
		m_pEffMng					= EffectManager.Instance;
		m_pNetMng					= NetworkManager.Instance;
		m_pTutorialMng				= TutorialManager.Instance;
		m_pTutorialUI				= m_pAnchorObj.transform.FindChild( "TutorialSet" ).gameObject.GetComponent< TutorialUiManager >();
		m_pTutorialUI.Initialize();
		m_pMsg						= MessageManager.Instance;
		m_pCrystalManager.Initalize();
		// Camera.main returns null when no camera is tagged MainCamera, and reading transform on
		// it then throws.
		m_vCameraPos = Camera.main.transform.position;
		
		//	bg.
		m_pMountainObj	= GameObject.Find( "bg/2D/Mountain" ).gameObject;
		m_pSkyObj		= GameObject.Find( "bg/2D/Sky" ).gameObject;

		//	施設データの自動更新処理.
		m_pAutoUploadProc			= FacilityAutoUpload.Instance;
		
		//	インフォメーションメニュー.
		m_pInfomationUiObj			= m_pAnchorObj.transform.FindChild( "Editor/InfoContainer/Information" ).gameObject;
		// Every FindChild path below is relative to the anchor. FindChild returns null for a
		// missing child, and reading gameObject on that null throws, stopping Awake before the
		// remaining lookups run.
		m_pInfomationMenuMng		= m_pInfomationUiObj.GetComponent< InfomationMenuManager >();

		//	ショップメニュー.
		m_pShopMenuObj				= m_pAnchorObj.transform.FindChild( "ShopMenu" ).gameObject;
		m_pShopMenuMng				= m_pShopMenuObj.GetComponent<ShopMenuManager>();

		//	施設詳細メニュー.
		m_pFacilityMenuObj			= m_pAnchorObj.transform.FindChild( "FacilityMenu" ).gameObject;
		m_pFacilityMenuMng			= m_pFacilityMenuObj.GetComponent< FacilityMenuManager >();

		//	傭兵選択画面.
		m_pRentalHeroSelMenuObj		= m_pAnchorObj.transform.FindChild( "RentalMenu" ).gameObject;
		m_pRentalHeroSelMenuMng		= m_pRentalHeroSelMenuObj.GetComponent< RentalHeroSelectMenuManager >();

		//	バトルレベル選択画面.
		m_pBattleLevelSelMenuObj	= m_pAnchorObj.transform.FindChild( "BattleLevelSelectMenu" ).gameObject;
		m_pBattleLevelSelMenuMng	= m_pBattleLevelSelMenuObj.GetComponent< BattleLevelSelectMenuManager >();

		//	ユニット製造メニュー.
		m_pUnitProductionMenuObj	= m_pAnchorObj.transform.FindChild( "UnitProductionMenu" ).gameObject;
		m_pUnitProductionMenuMng	= m_pUnitProductionMenuObj.GetComponent< UnitProductionMenuManager >();

		//	衛兵詰所メニュー.
		m_pGuardCampMenuObj			= m_pAnchorObj.transform.FindChild( "GuardCampMenu" ).gameObject;
		m_pGuardCampMenuMng			= m_pGuardCampMenuObj.GetComponent< GuardCampManager >();

		//	魔法生成メニュー.
		m_pMagicProductionObj		= m_pAnchorObj.transform.FindChild( "MagicProductionMenu" ).gameObject;
		m_pMagicProductionMng		= m_pMagicProductionObj.GetComponent< MagicProductionMenuManager >();

		//	研究室画面.
		m_pLaboMenuObj				= m_pAnchorObj.transform.FindChild( "LaboMenu" ).gameObject;
		m_pLaboMenuMng				= m_pLaboMenuObj.GetComponent< LaboMenuManager >();

		//	研究室アドバンス画面.
		m_pLaboAdvancedMenuObj		= m_pAnchorObj.transform.FindChild( "LaboAdvancedMenu" ).gameObject;
		m_pLaboAdvancedMenuMng		= m_pLaboAdvancedMenuObj.GetComponent< LaboAdvanceMenuManager >();

		//	戦闘ログメニュー.
		m_pBattleLogMenuObj			= m_pAnchorObj.transform.FindChild( "BattleLogSelectMenu" ).gameObject;
		m_pBattleLogMenuMng			= m_pBattleLogMenuObj.GetComponent< BattleLogMenuManager >();

		//	施設スオ負ーメッセージ.
		m_pFactoryInfoMenuObj		= m_pAnchorObj.transform.FindChild( "FactoryInfomationMenu" ).gameObject;
		m_pFactoryInfoMenuMng		= m_pFactoryInfoMenuObj.GetComponent< FactoryInfomationMenuManager >();

		//	メッセージ.
		m_pMessageBoxMng	= m_pAnchorObj.transform.FindChild( "Editor/MessageBox" ).gameObject.GetComponent< MessageBoxManager >();
		// The message box is initialized as soon as it is found, as the tutorial UI and operation
		// menu are.
		m_pMessageBoxMng.Initialize();
		//	スペシャルメニュー.
		////////////////////////////////////////////////
		//	勇者限界突破メニュー.
		m_pHeroMenuObj				= m_pAnchorObj.transform.FindChild( "HeroMenu" ).gameObject;
		m_pHeroMenuMng				= m_pHeroMenuObj.GetComponent<HeroMenuManager>();

		//	英雄かいこーメニュー.
		m_pHeroInfoMenuObj			= m_pAnchorObj.transform.FindChild( "HeroInfoMenu" ).gameObject;
		m_pHeroInfoMenuMng			= m_pHeroInfoMenuObj.GetComponent<HeroInfoMenuManager>();

		//	英雄基本情報.
		m_pHeroBaseInfoMenuObj		= m_pAnchorObj.transform.FindChild( "HeroBaseInfoMenu" ).gameObject;
		m_pHeroBaseInfoMenuMng		= m_pHeroBaseInfoMenuObj.GetComponent<HeroBaseInfoMenuManager>();

		//	ねーむらんきんぐ.
		m_pFriendRankingMenuObj		= m_pAnchorObj.transform.FindChild( "FriendRankingMenu" ).gameObject;
		m_pFriendRankingMenuMng		= m_pFriendRankingMenuObj.GetComponent<FriendRankingManager>();
		
		//	ダイアログボックス.
		////////////////////////////////////////////////
		m_pDialogBoxObj				= m_pAnchorObj.transform.FindChild( "DialogBox" ).gameObject;
		m_pDialogBoxMng				= m_pDialogBoxObj.GetComponent<DialogBoxManager>();

		//	プロフィールメニュー.
		////////////////////////////////////////////////
		m_pProfileMenuObj			= m_pAnchorObj.transform.FindChild( "ProfileMenu" ).gameObject;
		m_pProfileMenuMng			= m_pProfileMenuObj.GetComponent<ProfileMenuManager>();

		//	記録メニュー.
		////////////////////////////////////////////////
		m_pRecordMenuObj			= m_pAnchorObj.transform.FindChild( "RecordMenu" ).gameObject;
		m_pRecordMenuMng			= m_pRecordMenuObj.GetComponent<RecordMenuManager>();

		//	オプションメニュー.
		////////////////////////////////////////////////
		m_pOptionMenuObj			= m_pAnchorObj.transform.FindChild( "OptionMenu" ).gameObject;
		m_pOptionMenuMng			= m_pOptionMenuObj.GetComponent< OptionMenuManager >();

		////////////////////////////////////////////////
		//	マップ設定メニュー.
		m_pSubEditorMenuObj			= m_pAnchorObj.transform.FindChild( "Editor/SubMenu" ).gameObject;
		m_pSubEditorMenuMng			= m_pSubEditorMenuObj.GetComponent< SubEditorMenuManager >();

		////////////////////////////////////////////////
		//	回復メニュー.
		m_pRecoveryMenuObj			= m_pAnchorObj.transform.FindChild( "RecoveryMenu" ).gameObject;
		m_pRecoveryMenuMng			= m_pRecoveryMenuObj.GetComponent< RecoveryMenuManager >();
		
		////////////////////////////////////////////////
		//	挑戦状を叩きつけるメニュー.
		m_pSingleMapMenuObj			= m_pAnchorObj.transform.FindChild( "SingleMapMenu" ).gameObject;
		m_pSingleMapMenuMng			= m_pSingleMapMenuObj.GetComponent< SingleMapManager >();

		////////////////////////////////////////////////
		//	インフォメーション画面(WebView)メニュー.
		m_pNewsMenuObj				= m_pAnchorObj.transform.FindChild( "InfoWebViewMenu" ).gameObject;
		m_pNewsMenuMng				= m_pNewsMenuObj.GetComponent< InfoWebViewManager >();

		////////////////////////////////////////////////
		//	プレゼンメニュー.
		m_pPresentMenuObj			= m_pAnchorObj.transform.FindChild( "InfomationMenu" ).gameObject;
		m_pPresentMenuMng			= m_pPresentMenuObj.GetComponent< NoticeManager >();

		////////////////////////////////////////////////
		//	募集メニュー.
		m_pEmployItemListObj = m_pAnchorObj.transform.FindChild("Editor/UnitListContainer/UnitList").gameObject;
		m_pEmployItemListMng = m_pEmployItemListObj.GetComponent< EmployItemListManager >();

		////////////////////////////////////////////////
		//	在庫数表示メニュー.
		m_pStorageMenuObj			= m_pAnchorObj.transform.FindChild( "StorageMenu" ).gameObject;
		m_pStorageMenuMng			= m_pStorageMenuObj.GetComponent<StorageMenuManager>();

		////////////////////////////////////////////////
		//	スタミナが足りないダイアログ.
		m_pStaminaDlgObj			= null;
		m_pStaminaDlgMng			= null;

		//	メニュー.
		////////////////////////////////////////////////
		//	上部のボタンメニュー.
		m_pTopMenuObj				= m_pAnchorObj.transform.FindChild( "Editor/TopMenuContainer/TopMenu" ).gameObject;

		//	オペレーションメニュー.
		m_pOparationMenuObj			= m_pAnchorObj.transform.FindChild( "Editor/OparationContainer/Oparation" ).gameObject;
		m_pOparationMenuMng			= m_pOparationMenuObj.GetComponent<OperationMenuManager>();
		m_pOparationMenuMng.Initialize();

		//	商品購入ボタンのバッジ.
		m_pShopBadgeBtn		= m_pAnchorObj.transform.FindChild( "Editor/TopMenuContainer/TopMenu/ShopBtn/BadgeButton" ).gameObject.GetComponent< BadgeButtonClass >();
		m_pReplayBadgeBtn	= m_pAnchorObj.transform.FindChild( "Editor/TopMenuContainer/TopMenu/ReplayBtn/BadgeButton" ).gameObject.GetComponent< BadgeButtonClass >();
		m_pStorageBadgeBtn	= m_pAnchorObj.transform.FindChild( "Editor/TopMenuContainer/TopMenu/StorageBtn/BadgeButton" ).gameObject.GetComponent< BadgeButtonClass >();

		//	ボタンを配列に格納.
		m_pButtonList[ (int)TouchObject.BattleBtn ]		= m_pTopMenuObj.transform.FindChild( "BattleBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.ReplayBtn ]		= m_pTopMenuObj.transform.FindChild( "ReplayBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.ShopBtn ]		= m_pTopMenuObj.transform.FindChild( "ShopBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.SinglePlayBtn ]		= m_pTopMenuObj.transform.FindChild( "SinglePlayBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.MultiPlayBtn ]		= m_pTopMenuObj.transform.FindChild( "MultiPlayBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.RankingBtn ]		= m_pTopMenuObj.transform.FindChild( "RankingBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.FriendBtn ]		= m_pTopMenuObj.transform.FindChild( "FriendBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.StorageMenuBtn ]		= m_pTopMenuObj.transform.FindChild( "StorageBtn" ).gameObject;

		// The name plate on the information UI fills the profile slot.
		m_pButtonList[ (int)TouchObject.ProfileBtn ]		= m_pInfomationUiObj.transform.FindChild( "NamePlateUI" ).gameObject;
		// The slots from here through RemovalBtn are children of the operation menu.
		m_pButtonList[ (int)TouchObject.CrystalBtn ]			= m_pOparationMenuObj.transform.FindChild( "CrystalBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.InfoBtn ]		= m_pOparationMenuObj.transform.FindChild( "InfoBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.NoBtn ]				= m_pOparationMenuObj.transform.FindChild( "NoBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.OnBtn ]				= m_pOparationMenuObj.transform.FindChild( "OnBtn" ).gameObject;

		m_pButtonList[ (int)TouchObject.UpgradeBtn ]			= m_pOparationMenuObj.transform.FindChild( "UpgradeBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.ManaCollection ]		= m_pOparationMenuObj.transform.FindChild( "ManaCollectionBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.GoldCollection ]		= m_pOparationMenuObj.transform.FindChild( "GoldCollectionBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.Labo ]			= m_pOparationMenuObj.transform.FindChild( "LaboBtn" ).gameObject;	
		m_pButtonList[ (int)TouchObject.Employ ]			= m_pOparationMenuObj.transform.FindChild( "EmployBtn" ).gameObject;

		m_pButtonList[ (int)TouchObject.Magic ] = m_pOparationMenuObj.transform.FindChild( "MagicBtn" ).gameObject;
		// This fills the NoBtn slot again with the same "NoBtn" object.
		m_pButtonList[ (int)TouchObject.NoBtn ]			= m_pOparationMenuObj.transform.FindChild( "NoBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.Turn ]		= m_pOparationMenuObj.transform.FindChild( "TurnBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.Hero ]			= m_pOparationMenuObj.transform.FindChild( "HeroBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.HeroUp ]			= m_pOparationMenuObj.transform.FindChild( "HeroUpBtn" ).gameObject;

		m_pButtonList[ (int)TouchObject.Erase ]			= m_pOparationMenuObj.transform.FindChild( "EraseBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.BoostBtn ]			= m_pOparationMenuObj.transform.FindChild( "BoostBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.StairsBtn ]			= m_pOparationMenuObj.transform.FindChild( "StairsBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.TrapBtn ]			= m_pOparationMenuObj.transform.FindChild( "TrapBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.TrapAllBtn ]	= m_pOparationMenuObj.transform.FindChild( "TrapAllBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.StorageBtn ]			= m_pOparationMenuObj.transform.FindChild( "StorageBtn" ).gameObject;
		m_pButtonList[ (int)TouchObject.RemovalBtn ]			= m_pOparationMenuObj.transform.FindChild( "RemovalBtn" ).gameObject;

		// The crystal add button and the gold, mana, resource and stamina entries come from
		// children of the information UI.
		m_pButtonList[ (int)TouchObject.AddCrystalBtn ]			= m_pInfomationUiObj.transform.FindChild( "CrystalNumUI/Button" ).gameObject;
		m_pButtonList[ (int)TouchObject.GoldDetail ]			= m_pInfomationUiObj.transform.FindChild( "GoldUI" ).gameObject;
		m_pButtonList[ (int)TouchObject.ManaDetail ]			= m_pInfomationUiObj.transform.FindChild( "ManaNumUI" ).gameObject;

		m_pButtonList[ (int)TouchObject.ResourceDetail ]		= m_pInfomationUiObj.transform.FindChild( "ResourceNumUI" ).gameObject;

		m_pButtonList[ (int)TouchObject.AddStamina ]			= m_pInfomationUiObj.transform.FindChild( "StaminaUI" ).gameObject;

		// Sets the label texts from MessageManager. Each of these buttons must have a child named
		// Label carrying a UILabel; otherwise setting text throws.
		m_pButtonList[ (int)TouchObject.BattleBtn ].transform.FindChild( "Label" ).GetComponent< UILabel >().text	= m_pMsg.GetText( Msg.IFO_BATTLE_NAME );

		//	ボタンの名称書き換え
		m_pButtonList[ (int)TouchObject.ShopBtn ].transform.FindChild( "Label" ).GetComponent< UILabel >().text		= m_pMsg.GetText( Msg.IFO_SHOP_NAME );
		m_pButtonList[ (int)TouchObject.SinglePlayBtn ].transform.FindChild( "Label" ).GetComponent< UILabel >().text	= m_pMsg.GetText( Msg.IFO_SINGLE_NAME );
		m_pButtonList[ (int)TouchObject.MultiPlayBtn ].transform.FindChild( "Label" ).GetComponent< UILabel >().text 	= m_pMsg.GetText( Msg.IFO_MULTI_NAME );
		m_pButtonList[ (int)TouchObject.StorageMenuBtn ].transform.FindChild( "Label" ).GetComponent< UILabel >().text 	= m_pMsg.GetText( Msg.IFO_STORAGE_NAME );
		m_pButtonList[ (int)TouchObject.RankingBtn ].transform.FindChild( "Label" ).GetComponent< UILabel >().text	= m_pMsg.GetText( Msg.IFO_RANKING_NAME );
		m_pButtonList[ (int)TouchObject.ReplayBtn ].transform.FindChild( "Label" ).GetComponent< UILabel >().text	= m_pMsg.GetText( Msg.IFO_REPLAY_LABLE );

		//	イベント.
		m_pEventRibon		= m_pButtonList[ (int)TouchObject.SinglePlayBtn ].transform.FindChild( "Ribon" ).gameObject;
		m_pEventRibon.SetActive( false );

		//	スタミナが時間で回復するという表示.
		m_pStaminaTimeObj	= m_pInfomationUiObj.transform.FindChild( "StaminaTime" ).gameObject;
		m_pStaminaTimeLabel	= m_pStaminaTimeObj.transform.FindChild( "Label" ).GetComponent< UILabel >();
		m_pStaminaTimeLabel.text = "";
		m_pStaminaTimeObj.SetActive( false );

		//	マルチ金貨表示.
		//	仮置きからの呼び出し.
		m_pMultiGoldWindow	= m_pButtonList[ (int)TouchObject.MultiPlayBtn ];
		m_pMultiGoldLabel	= m_pMultiGoldWindow.transform.FindChild( "Window/Label" ).GetComponent< UILabel >();
		m_pMultiGoldWindow.SetActive( false );
		m_pMultiGoldLabel.text = "";

		//	施設選択矢印.
		m_pNewObjectArrow			= (GameObject)Instantiate( GlobalVariable.ResourceLoad( "Prefab/UI/SelectArrow" ) );
		m_pNewObjectXmark			= (GameObject)Instantiate( GlobalVariable.ResourceLoad( "Prefab/UI/SelectBatu" ) );
		
		//	チュートリアル矢印.
		m_pTutorialArrow			= (GameObject)Instantiate( GlobalVariable.ResourceLoad( "Prefab/UI/TutorialArrow" ) );
		m_pTutorialArrowParentObj	= m_pTutorialArrow.transform.gameObject;

		m_pNewObjectArrow.SetActive( false );
		m_pNewObjectXmark.SetActive( false );
		m_pTutorialArrow.SetActive( false );

		//	酒場チュートリアル矢印.
		m_pSakabaTutorialArrow = new GameObject[ 2 ];

		//	ステージ上限場.
		m_pStageLimitObj = (GameObject)Instantiate( GlobalVariable.ResourceLoad( "Prefab/UI/StageLimitObj" ) );
		m_pStageLimitMng = m_pStageLimitObj.GetComponent<StageLimitManager>();
		m_pStageLimitObj.SetActive( false );
		// m_iLimit holds MapManager's world block height count, read once here.
		m_iLimit = m_pMapMng.GetWorldBlockHeightNum();

		//	縦横幅限界場.
		m_pWidthLimitObj = (GameObject)Instantiate( GlobalVariable.ResourceLoad( "Prefab/UI/WidthLimitObj" ) );
		m_pWidthLimitMng = m_pWidthLimitObj.GetComponent<WidthLimitManager>();
		m_pWidthLimitObj.SetActive( false );

		// The upgrade icon instance starts hidden.
		m_pFctUpgradeIconObj = (GameObject)Instantiate( GlobalVariable.ResourceLoad( "Prefab/UI/UpgradeIcon" ) );
		m_pFctUpgradeIconObj.SetActive( false );

		//	次にページ遷移時に自動で施設データのアップロードを行うリスト.
		m_pRemakeFacilityList		= new List< FacilityBaseClass >();

		//	サーバーからのお知らせ情報の取得.
		m_pServerNoticeValue	= m_pGlobalVal.GetNoticeValue();

		// The editor starts in MapEditorState.None with no ZOC recast time shown.
		m_eState					= MapEditorState.None;
		m_iDispZocTime				= 0;

		// FadeManager is initialized near the end of Awake, after all the UI lookups above have
		// succeeded.
		m_pFadeMng.Initialize();
		
		//	TimeOut時の比較に使う.
		m_pGlobalVal.ResetTime();
	}

	/// <summary>
	/// Starts _Initialize as a Unity coroutine with a null argument. StartCoroutine needs this
	/// component's GameObject to be active, and the coroutine stops if that object is destroyed or
	/// deactivated.
	/// </summary>
	private void _StartLoad()
	{
		StartCoroutine( _Initialize( null ) );
	}
}
