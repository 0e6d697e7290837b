/*
 * Drives a facility information panel that handles three modes: plain information, an upgrade
 * preview, and an upgrade in progress. Awake caches every UI node once by child path, and
 * Initialize then runs for each facility shown. Initialize fills a current-value column and,
 * outside information mode, a next-level difference column. It also builds a preview model and
 * checks upgrade costs against the castle level. Button clicks and the back key only set flags,
 * which the owner reads through IsClose, IsUpgrade, IsUpgradeDis, IsWark and the cost getters.
 * Tank stats spread the global mana or gold total across every tank of that type and write each
 * share back to its tank.
 */
using UnityEngine;

public class FactoryInfomationMenuManager : MonoBehaviour {
	
	//攻撃施設の情報構造体
	struct AttackInfo{
		/// <summary>
		/// Each info struct groups the widgets for one facility kind. The arrays below hold two of
		/// them: index 0 is the current-level column, and index 1 is the next-level column found
		/// under that group's Upgrade child.
		/// </summary>
		public GameObject m_pObject;									//ゲームオブジェクト
		public FactoryInfomationItem m_pEndurance;						//耐久
		public FactoryInfomationItem m_pAttackPower;					//攻撃力
		public FactoryInfomationItem m_pAttackRange;					//攻撃範囲
		public FactoryInfomationItem m_pAttackSpeed;					//攻撃速度
		public FactoryInfomationItem m_pAttackTarget;					//攻撃優先度
	};
	
	//資金生産施設の情報構造体
	struct GoldInfo{
		public GameObject m_pObject;									//ゲームオブジェクト
		public FactoryInfomationItem m_pEndurance;						//耐久
		public FactoryInfomationItem m_pProductivity;					//生産力
		/// <summary>
		/// Only the index 0 entry gets a gauge and an upgrade label in Awake. The next-level column
		/// shows its increase through m_pUpgradeNum, placed beside this gauge's number.
		/// </summary>
		public PlateMenuBase m_pGuage;									//ゲージ
		public UILabel m_pUpgradeNum;									//アップグレード値
	};

	//居住地の情報構造体
	struct HomeInfo{
		public GameObject m_pObject;									//ゲームオブジェクト
		public FactoryInfomationItem m_pEndurance;						//耐久
		public PlateMenuBase m_pGuage;									//ゲージ
		public UILabel m_pUpgradeNum;									//アップグレード値
	};

	//生産施設の情報構造体
	struct ProdactInfo{
		public GameObject m_pObject;									//ゲームオブジェクト
		/// <summary>
		/// Both entries are looked up in Awake, but Initialize ends the Product case with both of
		/// them hidden.
		/// </summary>
		public GameObject m_pInfoObj;									//インフォ表示
		public FactoryInfomationItem m_pEndurance;						//耐久
		public FactoryInfomationItem m_pCapacity;						//生産キャパシティ
	};

	//魔力生成施設の情報構造体
	struct ResourceInfo{
		public GameObject m_pObject;									//ゲームオブジェクト
		public FactoryInfomationItem m_pEndurance;						//耐久
		public FactoryInfomationItem m_pProductivity;					//生産力
		public PlateMenuBase m_pGuage;									//ゲージ
		public UILabel m_pUpgradeNum;									//アップグレード値
	};

	//トラップの情報構造体
	struct TrapInfo{
		public GameObject m_pObject;									//ゲームオブジェクト
		public FactoryInfomationItem m_pAttackPower;					//攻撃力
		public FactoryInfomationItem m_pAttackRange;					//攻撃範囲
	};

	//設備の情報構造体
	struct FacilityInfo{
		public GameObject m_pObject;									//ゲームオブジェクト
		public FactoryInfomationItem m_pEndurance;						//耐久
	};
	
	//デコレーションの情報構造体
	struct DecoInfo{
		public GameObject m_pObject;									//ゲームオブジェクト
		public FactoryInfomationItem m_pEndurance;						//耐久
		/// <summary>
		/// For monuments and special decorations these hold effect, duration and range. For plain
		/// decorations the same children are reached again by the names Effect00 to Effect02, one
		/// per effect slot.
		/// </summary>
		public FactoryInfomationItem m_pEffect00;						//効果0
		public FactoryInfomationItem m_pEffect01;						//効果1
		public FactoryInfomationItem m_pEffect02;						//効果2
	};

	//メニュー状態
	private FactoryInfoMenuType m_eMenuType;
	/// <summary>
	/// Zero-based level taken from the facility. The title shows it plus one, and next-level values
	/// are read with m_iLevel + 1.
	/// </summary>
	private int m_iLevel;
	private FacilityItem m_pFacilityItem;
	private FacilityLevelInfo m_pFacilityLevelInfo;
	/// <summary>
	/// Entry for the current level. Its GetPramB supplies the cap used by the Home, Resource and
	/// Gold gauges and their "+" cap difference.
	/// </summary>
	private FacilityLevelItem m_pFacilityLevelItem;
	private FacilityType m_eFacilityType;
	private GameObject m_pModelObject;					//施設のモデルデータ
	/// <summary>
	/// Facility the panel describes. _GetTankValue always puts it first, and UseUpgradeCost reads
	/// its level at call time.
	/// </summary>
	private FacilityBaseClass m_pBaseClass;				//施設のクラス

	//フラグ
	private bool m_bClose;
	/// <summary>
	/// Marks a close caused by the close button or back key. While set, IsUpgrade, IsUpgradeCansel
	/// and IsUpgradeDis return false whatever their own flags say.
	/// </summary>
	private bool m_bCloseBtn;
	private bool m_bUpgradeFlag;
	private bool m_bCanselFlag;
	private bool m_bCrystalFlag;
	/// <summary>
	/// Set when the upgrade button is pressed while m_bUpgradeDisBtn is true, so the owner can
	/// report that the upgrade cannot go ahead.
	/// </summary>
	private bool m_bUpgradeDis;
	/// <summary>
	/// Set instead of the upgrade flags when the upgrade takes time and no worker is free.
	/// </summary>
	private bool m_bWarkFlag;
	
	//オブジェクト
	private GameObject m_pCloseBtnObj;					//閉じるボタン
	private GameObject m_pUpgradeBtnObj;				//アップグレードボタン
	private UILabel m_pTitleLabel;						//タイトルテキスト
	private UILabel m_pMessageLabel;					//施設説明テキスト
	private GameObject m_pUpgradeGroup;					//アップグレード情報オブジェクト
	private FactoryInfomationItem m_pUpgradeTime;		//アップグレード時間
	/// <summary>
	/// Three prepared button layouts, UpgradeBtn00 to UpgradeBtn02. The one at the cost count minus
	/// one becomes m_pActiveUpgradeBtn.
	/// </summary>
	private GameObject[] m_pUpgradeBtn;					//必要アイテムところ
	private GameObject m_pActiveUpgradeBtn;				//有効なアップグレードボタンのところ
	private GameObject m_pActiveUpgradeDisBtn;			//有効なアップグレードできないボタンのところ
	private GameObject m_pUpgradingMessage;				//アップグレード中の表示
	private GameObject m_pCorrectionWindow;				//修正値
	/// <summary>
	/// Number of list items built by the last _SetNextList call. The next call destroys items 1 up
	/// to this count minus 1 and reuses item 0.
	/// </summary>
	private int m_iListNum;								//リスト数
	private GameObject m_pUpgradeUnitListObj;			//アップグレード特典
	private GameObject m_pListBaseItem;					//リスト
	private Vector3 m_vListInitPos;						//リストの初期化位置

	//インスタンス
	private MessageManager m_pMessageManager;			//メッセージマネージャー
	private MapEditorProc m_pMapEditor;					//マップエディター

	//強化用の変数
	private int[] m_iUpgradeCostValue;					//コスト値
	private AssetCostKind[] m_eUpgradeCostType;			//コストのタイプ
	/// <summary>
	/// True when any cost is short or the castle level is too low. A press then reports
	/// IsUpgradeDis instead of IsUpgrade.
	/// </summary>
	private bool m_bUpgradeDisBtn;						//アップグレード使用不可ボタンモードか
	/// <summary>
	/// Build time of the next level, set only in Upgrade mode. A zero span lets an upgrade through
	/// even with no free worker.
	/// </summary>
	private System.TimeSpan m_pCreateTimeSpan;

	/// <summary>
	/// Global mana and gold totals from the last _GetTankValue run. While the current total still
	/// matches, a tank's stored share is shown without spreading again. Both start at 0.
	/// </summary>
	private int m_iManaValue;
	private int m_iGoldValue;

	//メニュー種別別情報
	private AttackInfo[] m_pAttackInfo = new AttackInfo[2];
	private GoldInfo[] m_pGoldInfo = new GoldInfo[2];
	private HomeInfo[] m_pHomeInfo = new HomeInfo[2];
	private ProdactInfo[] m_pProdactInfo = new ProdactInfo[2];
	private ResourceInfo[] m_pResourceInfo = new ResourceInfo[2];
	private TrapInfo[] m_pTrapInfo = new TrapInfo[2];
	private FacilityInfo[] m_pFacilityInfo = new FacilityInfo[2];
	private DecoInfo[] m_pDecoInfo = new DecoInfo[2];

	//=============================================================================
	// 関数
	//=============================================================================
	void Awake () {
		// Looks up every node once by child path, so the prefab must contain each of these
		// children. FindChild returns null for a missing one, and the chained .gameObject or
		// GetComponent call then throws.
		m_pMessageManager = MessageManager.Instance;
		
		//オブジェクト設定
		m_pCloseBtnObj = this.transform.FindChild("Window/CloseBtn").gameObject;
		m_pTitleLabel = this.transform.FindChild("Window/title").GetComponent<UILabel>();
		m_pMessageLabel = this.transform.FindChild("MessageLabel").GetComponent<UILabel>();
		m_pCorrectionWindow = this.transform.FindChild("Window/Correction").gameObject;
		m_pUpgradeUnitListObj = this.transform.FindChild("Upgrade/NextList").gameObject;
		m_pListBaseItem = m_pUpgradeUnitListObj.transform.FindChild("Grid/item").gameObject;
		// The template item stays hidden until _SetNextList reuses it as the first entry and
		// clones it for the rest.
		m_pListBaseItem.SetActive(false);
		
		//修正値の文字情報をセット
		m_pCorrectionWindow.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.ADV_HP_BONUS_LABEL);
		m_pCorrectionWindow.transform.FindChild("BlockLabel").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_BLOCK_LABEL);
		m_pCorrectionWindow.transform.FindChild("HeightLabel").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HEIGHT_LABEL);
		
		//情報オブジェクトをメニュー種別分セット
		m_pAttackInfo[0].m_pObject = this.transform.FindChild("AttackInfo").gameObject;
		m_pGoldInfo[0].m_pObject = this.transform.FindChild("GoldInfo").gameObject;
		m_pHomeInfo[0].m_pObject = this.transform.FindChild("HomeInfo").gameObject;
		m_pProdactInfo[0].m_pObject = this.transform.FindChild("ProdactInfo").gameObject;
		m_pResourceInfo[0].m_pObject = this.transform.FindChild("ResourceInfo").gameObject;
		m_pTrapInfo[0].m_pObject = this.transform.FindChild("TrapInfo").gameObject;
		m_pFacilityInfo[0].m_pObject = this.transform.FindChild("FacilityInfo").gameObject;
		m_pDecoInfo[0].m_pObject = this.transform.FindChild("DecoInfo").gameObject;
		m_pAttackInfo[1].m_pObject = m_pAttackInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pGoldInfo[1].m_pObject = m_pGoldInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pHomeInfo[1].m_pObject = m_pHomeInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pProdactInfo[1].m_pObject = m_pProdactInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pResourceInfo[1].m_pObject = m_pResourceInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pTrapInfo[1].m_pObject = m_pTrapInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pFacilityInfo[1].m_pObject = m_pFacilityInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		m_pDecoInfo[1].m_pObject = m_pDecoInfo[0].m_pObject.transform.FindChild("Upgrade").gameObject;
		
		//情報ごとにオブジェクト取得
		GameObject object_f;
		object_f = m_pAttackInfo[0].m_pObject;
		m_pAttackInfo[0].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[0].m_pAttackPower = object_f.transform.FindChild("AttackPower").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[0].m_pAttackRange = object_f.transform.FindChild("AttackRange").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[0].m_pAttackSpeed = object_f.transform.FindChild("AttackSpeed").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[0].m_pAttackTarget = object_f.transform.FindChild("AttackTarget").GetComponent<FactoryInfomationItem>();
		object_f = m_pAttackInfo[1].m_pObject;
		m_pAttackInfo[1].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[1].m_pAttackPower = object_f.transform.FindChild("AttackPower").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[1].m_pAttackRange = object_f.transform.FindChild("AttackRange").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[1].m_pAttackSpeed = object_f.transform.FindChild("AttackSpeed").GetComponent<FactoryInfomationItem>();
		m_pAttackInfo[1].m_pAttackTarget = object_f.transform.FindChild("AttackTarget").GetComponent<FactoryInfomationItem>();
		// The next-level attack column shows only endurance and power. Initialize turns range,
		// speed and target off for index 1 again on every call.
		m_pAttackInfo[1].m_pAttackSpeed.transform.gameObject.SetActive(false);
		m_pAttackInfo[1].m_pAttackRange.transform.gameObject.SetActive(false);
		m_pAttackInfo[1].m_pAttackTarget.transform.gameObject.SetActive(false);
		// Only the index 0 items get their title text here.
		m_pAttackInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		m_pAttackInfo[0].m_pAttackPower.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK);
		m_pAttackInfo[0].m_pAttackRange.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK_RANGE);
		m_pAttackInfo[0].m_pAttackSpeed.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK_SPEED);
		m_pAttackInfo[0].m_pAttackTarget.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK_PRIORITY);

		object_f = m_pGoldInfo[0].m_pObject;
		m_pGoldInfo[0].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pGoldInfo[0].m_pProductivity = object_f.transform.FindChild("Productivity").GetComponent<FactoryInfomationItem>();
		m_pGoldInfo[0].m_pGuage = object_f.transform.FindChild("GoldUI").GetComponent<PlateMenuBase>();
		m_pGoldInfo[0].m_pUpgradeNum = object_f.transform.FindChild("GoldUI/UpgradeNum").GetComponent<UILabel>();
		// Cleared so no stale "+" text shows before Initialize fills it during its second pass.
		m_pGoldInfo[0].m_pUpgradeNum.text = string.Empty;
		object_f = m_pGoldInfo[1].m_pObject;
		m_pGoldInfo[1].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pGoldInfo[1].m_pProductivity = object_f.transform.FindChild("Productivity").GetComponent<FactoryInfomationItem>();
		m_pGoldInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		m_pGoldInfo[0].m_pProductivity.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_PRODUCTION);
		
		object_f = m_pHomeInfo[0].m_pObject;
		m_pHomeInfo[0].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pHomeInfo[0].m_pGuage = object_f.transform.FindChild("ResourceNumUI").GetComponent<PlateMenuBase>();
		m_pHomeInfo[0].m_pUpgradeNum = object_f.transform.FindChild("ResourceNumUI/UpgradeNum").GetComponent<UILabel>();
		m_pHomeInfo[0].m_pUpgradeNum.text = string.Empty;
		object_f = m_pHomeInfo[1].m_pObject;
		m_pHomeInfo[1].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pHomeInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		
		object_f = m_pProdactInfo[0].m_pObject;
		m_pProdactInfo[0].m_pInfoObj = object_f.transform.FindChild("Infomation").gameObject;
		m_pProdactInfo[0].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pProdactInfo[0].m_pCapacity = object_f.transform.FindChild("Capacity").GetComponent<FactoryInfomationItem>();
		object_f = m_pProdactInfo[1].m_pObject;
		m_pProdactInfo[1].m_pInfoObj = object_f.transform.FindChild("Infomation").gameObject;
		m_pProdactInfo[1].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pProdactInfo[1].m_pCapacity = object_f.transform.FindChild("Capacity").GetComponent<FactoryInfomationItem>();
		m_vListInitPos = m_pProdactInfo[0].m_pInfoObj.transform.FindChild("List/Grid").position;
		m_pProdactInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		m_pProdactInfo[0].m_pCapacity.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_CAPACITY);
		
		object_f = m_pResourceInfo[0].m_pObject;
		m_pResourceInfo[0].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pResourceInfo[0].m_pProductivity = object_f.transform.FindChild("Productivity").GetComponent<FactoryInfomationItem>();
		m_pResourceInfo[0].m_pGuage = object_f.transform.FindChild("ManaNumUI").GetComponent<PlateMenuBase>();
		m_pResourceInfo[0].m_pUpgradeNum = object_f.transform.FindChild("ManaNumUI/UpgradeNum").GetComponent<UILabel>();
		m_pResourceInfo[0].m_pUpgradeNum.text = string.Empty;
		object_f = m_pResourceInfo[1].m_pObject;
		m_pResourceInfo[1].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pResourceInfo[1].m_pProductivity = object_f.transform.FindChild("Productivity").GetComponent<FactoryInfomationItem>();
		m_pResourceInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);
		m_pResourceInfo[0].m_pProductivity.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_PRODUCTION);
		
		object_f = m_pTrapInfo[0].m_pObject;
		m_pTrapInfo[0].m_pAttackPower = object_f.transform.FindChild("AttackPower").GetComponent<FactoryInfomationItem>();
		m_pTrapInfo[0].m_pAttackRange = object_f.transform.FindChild("AttackRange").GetComponent<FactoryInfomationItem>();
		object_f = m_pTrapInfo[1].m_pObject;
		m_pTrapInfo[1].m_pAttackPower = object_f.transform.FindChild("AttackPower").GetComponent<FactoryInfomationItem>();
		m_pTrapInfo[1].m_pAttackRange = object_f.transform.FindChild("AttackRange").GetComponent<FactoryInfomationItem>();
		m_pTrapInfo[0].m_pAttackPower.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK);
		m_pTrapInfo[0].m_pAttackRange.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_ATTACK_RANGE);
		
		object_f = m_pFacilityInfo[0].m_pObject;
		m_pFacilityInfo[0].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		object_f = m_pFacilityInfo[1].m_pObject;
		m_pFacilityInfo[1].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();

		object_f = m_pDecoInfo[0].m_pObject;
		m_pDecoInfo[0].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[0].m_pEffect00 = object_f.transform.FindChild("Effect00").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[0].m_pEffect01 = object_f.transform.FindChild("Effect01").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[0].m_pEffect02 = object_f.transform.FindChild("Effect02").GetComponent<FactoryInfomationItem>();
		object_f = m_pDecoInfo[1].m_pObject;
		m_pDecoInfo[1].m_pEndurance = object_f.transform.FindChild("Endurance").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[1].m_pEffect00 = object_f.transform.FindChild("Effect00").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[1].m_pEffect01 = object_f.transform.FindChild("Effect01").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[1].m_pEffect02 = object_f.transform.FindChild("Effect02").GetComponent<FactoryInfomationItem>();
		m_pDecoInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_HP);

		//アップグレード情報
		m_pUpgradeGroup = this.transform.FindChild("Upgrade").gameObject;
		object_f = m_pUpgradeGroup;
		m_pUpgradeTime = object_f.transform.FindChild("Time").GetComponent<FactoryInfomationItem>();
		m_pUpgradingMessage = object_f.transform.FindChild("UpgradingMessage").gameObject;
		m_pUpgradeTime.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.IFO_UPGRADE_TIME_TITLE);
		// Button names get a two-digit suffix; for example, i = 2 finds UpgradeBtn02.
		m_pUpgradeBtn = new GameObject[3];
		for(int i = 0 ; i < 3 ; i++){
			m_pUpgradeBtn[i] = object_f.transform.FindChild("UpgradeBtn" + i.ToString("d2")).gameObject;
		}
	}
	// Use this for initialization
	public void Initialize (MapEditorProc pMapEditor,FacilityBaseClass pBaseClass, FactoryInfoMenuType eMenuMode) {
		// Rebuilds the whole panel for one facility and mode. It can run again on the same object:
		// the old preview model and list items are replaced, and the flags are reset at the end.
		int i;
		int iMenuTypeNum = 2;
		int level = 0;
		float height = 0;
		// hp and rhp are only assigned and read in Infomation mode.
		int hp;
		int rhp;
		UILabel infoText;
		
		m_pMapEditor = pMapEditor;
		
		//初期化
		FacilityType eType = pBaseClass.GetFacilityType();
		// A block-type facility is described by its block type, and its model is lowered by block
		// height minus one. For example, a block height of 3 gives a y offset of 2 under the
		// preview anchor.
		if(MapManager.Instance.IsBlockType(eType)){
			eType = pBaseClass.GetBlockType();
			height = MapManager.Instance.GetBlockHeight() - 1.0f;
		}
		m_pFacilityItem = FacilityItemManager.Instance.GetItem(eType);
		// An unknown type returns before anything is changed. AllFlagOff is skipped too, so flags
		// from earlier use remain.
		if(m_pFacilityItem == null){
			return;
		}
		
		m_pBaseClass = pBaseClass;
		m_iLevel = pBaseClass.GetLevel();
		level = m_iLevel;
		m_pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(m_pFacilityItem.GetItemID());
		m_pFacilityLevelItem = m_pFacilityLevelInfo.GetItem( m_iLevel );
		m_eFacilityType = eType;
		m_eMenuType = eMenuMode;
		this.transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = string.Empty;
		this.transform.FindChild("Window/Text").GetComponent<UILabel>().text = string.Empty;

		//メニュー名設定
		string name = m_pFacilityItem.GetName();
		if(pBaseClass.IsMonumentObject()){
			//記念碑の場合は名前をかえる
			MonumentClass monumentClass = (MonumentClass)pBaseClass;
			MonumentInfo monumentInfo = MonumentManager.Instance.GetMonumentInfo(monumentClass.GetMonumentType());
			name = monumentInfo.GetName();
		}
		string levelTitle = MessageManager.Instance.GetText(Msg.IFO_LEVEL_NAME);
		// Levels are zero-based, so stored level 0 reads as 1. The closing bracket is added below
		// only outside the two upgrade modes.
		m_pTitleLabel.text = name + " (" + levelTitle + (pBaseClass.GetLevel() + 1).ToString();//道などはレベル１としてみせる。
		
		if(eMenuMode == FactoryInfoMenuType.Upgrade || eMenuMode == FactoryInfoMenuType.Upgrading){
			// Puts the arrow 5 units past the title's right edge and the next level a further 32 +
			// 5 units on. For example, a title at x 0 with width 200 has its right edge at 100, so
			// the arrow sits at 105 and the next-level text at 142.
			float titleX = this.transform.FindChild("Window/title").gameObject.transform.localPosition.x;
			float titleW_2 = m_pTitleLabel.width/2f;
			float titleRightX = titleX + titleW_2;
			
			this.transform.FindChild("Window/ArrowText").gameObject.SetActive(true);
			this.transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = "→";
			Vector3 vArrowTextPos = this.transform.FindChild("Window/ArrowText").gameObject.transform.localPosition;
			vArrowTextPos.x = titleRightX + 5.0f;//文字のスペース
			this.transform.FindChild("Window/ArrowText").gameObject.transform.localPosition = vArrowTextPos;
			// GetLevel + 2 is the next level in one-based form, and it closes the bracket the
			// title left open.
			this.transform.FindChild("Window/Text").GetComponent<UILabel>().text = (pBaseClass.GetLevel() + 2).ToString() + ")";
			Vector3 vTextPos = this.transform.FindChild("Window/Text").gameObject.transform.localPosition;
			vTextPos.x = titleRightX + 5.0f + (32) + 5.0f;//レベル値２桁を足す
			this.transform.FindChild("Window/Text").gameObject.transform.localPosition = vTextPos;
		}else{
			m_pTitleLabel.text += ")";
		}
		
		//説明文
		m_pMessageLabel.text = m_pFacilityItem.GetDesc();
		// A special decoration replaces the item description with its own text.
		if(MapManager.Instance.IsSpDeco(eType)){
			//特別デコ
			SpecialDecoInfo spDecoInfo = SpecialDecoManager.Instance.GetSpDecoInfo(eType);
			m_pMessageLabel.text = spDecoInfo.GetDesc();
		}
		
		//補正値
		m_pCorrectionWindow.SetActive(false);
		m_pUpgradeGroup.SetActive(false);
		m_pUpgradeUnitListObj.SetActive(false);
		if(eMenuMode == FactoryInfoMenuType.Upgrade){//アップグレード
			int itemIndex = 0;
			m_pUpgradeGroup.SetActive(true);
			
			// Raises the level used for the preview model below, so Upgrade mode shows the
			// upgraded model.
			level = pBaseClass.GetLevel() + 1;
		
			FacilityLevelItem levelItem = m_pFacilityLevelInfo.GetItem( m_iLevel + 1 );
			
			//アップグレード時間
			m_pCreateTimeSpan = m_pFacilityItem.CreateTimeSpan(pBaseClass.GetLevel() + 1);
			m_pUpgradeTime.SetValue(0,GlobalVariable.Instance.GetTimeStr(m_pCreateTimeSpan, true));
			//アップグレードボタン
			for(i = 0 ; i < m_pUpgradeBtn.Length ; i++){
				m_pUpgradeBtn[i].SetActive(false);
			}
			// Picks the button layout by the number of cost entries, so a cost count of 2 uses
			// UpgradeBtn01. The other layouts stay hidden.
			m_pActiveUpgradeBtn = m_pUpgradeBtn[levelItem.GetCostCount()-1];
			m_pActiveUpgradeBtn.SetActive(true);
			
			//城チェック
			FacilityBaseClass fortress = MapManager.Instance.GetFacilityData(FacilityType.Fortress);
			if(m_pBaseClass.GetFacilityType() == FacilityType.Fortress){
				fortress = m_pBaseClass;
			}
			this.transform.FindChild("Upgrade/UpgradeInfo/BarBlue").gameObject.SetActive(true);
			this.transform.FindChild("Upgrade/UpgradeInfo/BarRed").gameObject.SetActive(false);
			infoText = this.transform.FindChild("Upgrade/UpgradeInfo/Label").GetComponent<UILabel>();
			infoText.text = MessageManager.Instance.GetText(Msg.FCT_UPGRADE_INFO_00);
			
			//リソース確認用
			m_iUpgradeCostValue = new int[levelItem.GetCostKind().Length];
			m_iUpgradeCostValue[0] = 0;
			m_iUpgradeCostValue[1] = 0;
			m_iUpgradeCostValue[2] = 0;
			m_eUpgradeCostType = new AssetCostKind[levelItem.GetCostKind().Length];
			m_eUpgradeCostType[0] = AssetCostKind.None;
			m_eUpgradeCostType[1] = AssetCostKind.None;
			m_eUpgradeCostType[2] = AssetCostKind.None;
			
			//特殊モードアップグレード
			if(m_eFacilityType == FacilityType.BlockStaircaseL || m_eFacilityType == FacilityType.BlockStaircaseR){
				FacilityItem block = FacilityItemManager.Instance.GetItem(FacilityType.Block);
				FacilityLevelInfo blockLevelInfo = FacilityItemManager.Instance.GetLevelInfo(block.GetItemID());
				levelItem = blockLevelInfo.GetItem( m_iLevel + 1 );
			}
			
			//使用不可ボタンで描画するか
			if(_IsCostCheck(levelItem) && levelItem.GetNeedLevel() <= (fortress.GetLevel() + 1)){
				m_bUpgradeDisBtn = false;
			}else{
				m_bUpgradeDisBtn = true;
			}
			UIButtonMessage button = m_pActiveUpgradeBtn.GetComponent<UIButtonMessage>();
			button.enabled = true;
			//城レベルをチェック
			if((fortress.GetLevel() + 1) < levelItem.GetNeedLevel()){
				button.enabled = false;
				this.transform.FindChild("Upgrade/UpgradeInfo/BarBlue").gameObject.SetActive(false);
				this.transform.FindChild("Upgrade/UpgradeInfo/BarRed").gameObject.SetActive(true);
				infoText.text = MessageManager.Instance.GetText(Msg.FCT_UPGRADE_INFO_01,levelItem.GetNeedLevel().ToString());
			}
			
			//必要リソース
			for(i = 0 ; i < levelItem.GetCostKind().Length ; i++){
				int num = levelItem.GetCostNum()[i];
				AssetCostKind kind = levelItem.GetCostKind()[i];
				UnityEngine.Color color = new UnityEngine.Color(255,255,255);
				if(kind == AssetCostKind.None){
					continue;
				}
				if(GlobalVariable.Instance.IsSufficientAssetCost(kind, num) == false){
					m_iUpgradeCostValue[i] = num;
					m_eUpgradeCostType[i] = kind;
					color = new UnityEngine.Color(255,0,0);
				}
				//物量
				this.m_pActiveUpgradeBtn.transform.FindChild("Item" + itemIndex.ToString("d2") + "/Num").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing(num,true);
				this.m_pActiveUpgradeBtn.transform.FindChild("Item" + itemIndex.ToString("d2") + "/Num").GetComponent<UILabel>().color = color;
				//コストアイテム表示
				for(int j = 0 ; j < (int)AssetCostKind.Max ; j++){
					AssetCostKind jKind = (AssetCostKind)j;
					if(jKind == AssetCostKind.None){
						continue;
					}
					m_pActiveUpgradeBtn.transform.FindChild
						("Item" + itemIndex.ToString("d2") + "/" + jKind.ToString()).gameObject.SetActive(false);
					if(kind == (AssetCostKind)j){
						m_pActiveUpgradeBtn.transform.FindChild
							("Item" + itemIndex.ToString("d2") + "/" + kind.ToString()).gameObject.SetActive(true);
					}
				}
				itemIndex++;
			}
			// Only the Inn and the Magic Labo show the list of what the next level unlocks.
			if(m_pBaseClass.GetFacilityType() == FacilityType.Inn || m_pBaseClass.GetFacilityType() == FacilityType.MagicLabo){
				//宿屋、魔術研究所はアップグレード特典リスト表示
				m_pUpgradeUnitListObj.SetActive(true);
				this._SetNextList();
			}
			m_pUpgradingMessage.SetActive(false);
		}else if(eMenuMode == FactoryInfoMenuType.Upgrading) {//アップグレード中
			// Upgrading mode shows the upgrading message with no button at all and clears the
			// description.
			m_pUpgradeGroup.SetActive(true);
			m_pUpgradingMessage.SetActive(true);
			for(i = 0 ; i < m_pUpgradeBtn.Length ; i++){
				m_pUpgradeBtn[i].SetActive(false);
			}
			m_pMessageLabel.text = string.Empty;
		}else if(eMenuMode == FactoryInfoMenuType.Infomation){
			// For each column the block covers, this sums the HP of every block on the same row
			// that overlaps that column. It also adds a height bonus of GetMaxHitPoint() / 100 * 5
			// * (y + 1). For example, max HP 1000 on row y = 1 gives 10 * 10 = 100 per column, so
			// a two-column block shows +200. Integer division drops fractions, so a max HP under
			// 100 adds nothing.
			int blockSize = pBaseClass.GetBlockSize();
			FacilityBlockPos blockPos = pBaseClass.GetBlockPos();
			hp = 0;
			rhp = 0;
			for(int jk = 0 ; jk < blockSize ; jk++){
				int x = blockPos.x + jk;
				for(int lm = 0 ; lm < MapManager.Instance.GetBlockDataCount() ; lm++){
					FacilityBaseClass restBaseClass = MapManager.Instance.GetBlockData(lm);
					if(restBaseClass.GetBlockPos().y != blockPos.y){
						continue;
					}
					if(restBaseClass.GetBlockPos().x <= x && x < (restBaseClass.GetBlockPos().x + restBaseClass.GetBlockSize())){
						FacilityItem restFacilityItem = FacilityItemManager.Instance.GetItem(restBaseClass.GetBlockType());
						FacilityLevelInfo restFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(restFacilityItem.GetItemID());
						FacilityLevelItem restFacilityLevelItem = restFacilityLevelInfo.GetItem( restBaseClass.GetLevel());
						hp += restFacilityLevelItem.GetHP();
					}
				}
				rhp += pBaseClass.GetMaxHitPoint()/100 * (5 * (blockPos.y + 1));
			}
			m_pCorrectionWindow.SetActive(true);
			m_pCorrectionWindow.transform.FindChild("BlockNum").GetComponent<UILabel>().text = "+" + hp.ToString();
			m_pCorrectionWindow.transform.FindChild("HeightNum").GetComponent<UILabel>().text = "+" + rhp.ToString();
		}
		
		//モデル生成
		if(m_pModelObject != null){
			Destroy(m_pModelObject);
		}
		GameObject offset = this.transform.FindChild("FactoryBase/offset").gameObject;
		offset.transform.localPosition = new Vector3(0,0,-10);
		// Built at level, which is the next level in Upgrade mode.
		m_pModelObject = MapManager.Instance.CreateFacility(0,0,m_eFacilityType,level,true,false);
		m_pModelObject.name = "InfoMenu";
		m_pModelObject.transform.parent = offset.transform;
		m_pModelObject.transform.localPosition = new Vector3(0,height,0);//地下に設置するときはMinusになるよ
		m_pModelObject.transform.localScale = new Vector3(1,1,1);
		m_pModelObject.GetComponent<FacilityBaseClass>().InitInfomationMode();
		
		//特殊モード
		if(m_eFacilityType == FacilityType.BlockStaircaseL || m_eFacilityType == FacilityType.BlockStaircaseR){
			FacilityType staircase = FacilityType.FacilityStart;
			if(m_eFacilityType == FacilityType.BlockStaircaseR){
				staircase = FacilityType.StaircaseR;
			}
			GameObject prefab = MapManager.Instance.CreateFacility
				(0,0,staircase,(level / m_pFacilityItem.GetSplitLevel()) + 1,true,false);
			prefab.name = "Staircase";
			prefab.transform.parent = m_pModelObject.transform;
			prefab.transform.localPosition = new Vector3(0,-11,-1);
			prefab.transform.localScale = new Vector3(1,1,1);
			prefab.GetComponent<FacilityBaseClass>().InitFacility();
			prefab.GetComponent<FacilityBaseClass>().InitEditMode();
			prefab.GetComponent<FacilityBaseClass>().SetCollider(false);//こんなものに当たり判定は作らない
		}
		
		// The monument model needs its type set before SetMonumentBall can show the ball.
		if(MapManager.Instance.IsMonument(m_eFacilityType)){
			//記念碑の場合は種類をセットしないと玉が出てきません。
			MonumentClass monumentClass = (MonumentClass)pBaseClass;
			m_pModelObject.GetComponent<MonumentClass>().SetMonumentType(monumentClass.GetMonumentType());
			m_pModelObject.GetComponent<MonumentClass>().SetMonumentBall();
		}
		
		//全オブジェクトＯＦＦ
		for(i = 0 ; i < iMenuTypeNum ; i++){
			m_pAttackInfo[i].m_pObject.SetActive(false);
			m_pGoldInfo[i].m_pObject.SetActive(false);
			m_pProdactInfo[i].m_pObject.SetActive(false);
			m_pResourceInfo[i].m_pObject.SetActive(false);
			m_pTrapInfo[i].m_pObject.SetActive(false);
			m_pHomeInfo[i].m_pObject.SetActive(false);
			m_pFacilityInfo[i].m_pObject.SetActive(false);
			m_pDecoInfo[i].m_pObject.SetActive(false);
		}
		
		//施設タイプ別の情報表示_リストはアップグレード特典なのでこことは別
		switch(m_pFacilityItem.GetKind()){
		case FacilityAssetKind.Home://居住地
			// Each pass shows the current resource total against the current cap on the gauge,
			// which exists only in group 0; Upgrade mode fills the gauge to the cap. The second
			// pass places "+ cap difference" 4 units to the right of the gauge number. For
			// example, caps of 1000 and 1500 show "+ 500".
			for(i = 0 ; i < iMenuTypeNum ; i++){
				int nextValue = GlobalVariable.Instance.GetResourceInfoValue().GetValue();
				if(m_eMenuType == FactoryInfoMenuType.Upgrade){
					nextValue = m_pFacilityLevelItem.GetPramB();
				}
				m_pHomeInfo[0].m_pGuage.InitNumber(nextValue,m_pFacilityLevelItem.GetPramB(),true);
				if(m_eMenuType == FactoryInfoMenuType.Infomation){
					m_pHomeInfo[0].m_pGuage.UpdateSliderText(
						GlobalVariable.Instance.NumberSpacing(GlobalVariable.Instance.GetResourceInfoValue().GetValue(),true) + 
						" / " + 
						GlobalVariable.Instance.NumberSpacing(m_pFacilityLevelItem.GetPramB(),true));
				}
				if(i == 1){
					float gugeX = m_pHomeInfo[0].m_pGuage.GetNumberPosX() + m_pHomeInfo[0].m_pGuage.GetNumberWidth() + 4;
					m_pHomeInfo[0].m_pUpgradeNum.transform.localPosition = new Vector3(gugeX,0,0);
					m_pHomeInfo[0].m_pUpgradeNum.text = "+ " + GlobalVariable.Instance.NumberSpacing(this._GetSubValue
						(i,m_pFacilityLevelItem.GetPramB(),m_pFacilityLevelInfo.GetItem(m_iLevel + 1).GetPramB()),true);
				}
				
				// Infomation mode has no next-level column, so it clears the "+" label instead of
				// showing the second group.
				if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
					m_pHomeInfo[0].m_pUpgradeNum.text = string.Empty;
				}else{
					m_pHomeInfo[i].m_pObject.SetActive(true);
					// Column 0 gets the current HP and column 1 the HP gain, both through
					// _GetSubValue.
					m_pHomeInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
				}
			}
			break;
		case FacilityAssetKind.Resource://マナ施設
			for(i = 0 ; i < iMenuTypeNum ; i++){
				// Productivity is the level's PramA times param. For example, PramA 5 shows 300,
				// or 600 while a boost value of 2 applies; a boost also draws it red instead of
				// orange.
				int param = 60;//基本６０F
				UnityEngine.Color color = new UnityEngine.Color(1.0f,0.5254902f,0.2901961f);
				NumberInfo numInfo = new NumberInfo();
				FacilityType type = pBaseClass.GetFacilityType();
				// This check runs first, so in Infomation mode the second pass only clears the "+"
				// label.
				if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
					m_pResourceInfo[0].m_pUpgradeNum.text = string.Empty;
					continue;
				}
				// A pump's gauge shows its own stored value and maximum.
				if(type == FacilityType.ManaPomp){
					ManaPompClass manaPomp = (ManaPompClass)pBaseClass;
					numInfo = manaPomp.GetManaValue();
					m_pResourceInfo[i].m_pProductivity.SetActive(true);
					if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
						m_pResourceInfo[i].m_pProductivity.SetActive(false);
					}
					
					if(manaPomp.IsBoost()){//特典付き
						param = param * manaPomp.GetBoostValue();
						color = new UnityEngine.Color(255,0,0);
					}
				}else if(type == FacilityType.ManaTank){
					int calcValue;
					FacilityItem item = FacilityItemManager.Instance.GetItem(FacilityType.ManaTank);
					FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
					FacilityLevelItem levelItem = levelInfo.GetItem(pBaseClass.GetLevel());
					
					int num = MapManager.Instance.GetFacilityDataNum(FacilityType.ManaTank, true) + 1;
					int value = GlobalVariable.Instance.GetManaValue().GetValue();
					// Spreads the total again only when the global mana total has changed since
					// the last _GetTankValue run; otherwise the tank's stored share is shown. The
					// share is then capped at this level's PramB, so a share of 620 with a cap of
					// 500 shows 500 / 500.
					if(m_iManaValue != value){
						//値が変わっていたらTankで再計算・・・・
						calcValue = this._GetTankValue(FacilityType.ManaTank,value);
					}else{
						ManaTankClass manaTank = (ManaTankClass)m_pBaseClass;
						calcValue = manaTank.GetResourceValue();
					}
					if(levelItem.GetPramB() < calcValue){
						calcValue = levelItem.GetPramB();
					}
					numInfo = new NumberInfo(calcValue,levelItem.GetPramB());
					// Tanks show no productivity row.
					m_pResourceInfo[i].m_pProductivity.SetActive(false);
				}
				
				m_pResourceInfo[i].m_pObject.SetActive(true);
				m_pResourceInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
				m_pResourceInfo[i].m_pProductivity.SetValue(i,this._GetSubValue(i,m_pFacilityLevelInfo.GetItem( m_iLevel ).GetPramA() * param,m_pFacilityLevelInfo.GetItem( m_iLevel + 1 ).GetPramA()  * param));
				m_pResourceInfo[i].m_pProductivity.SetColor(color);
				// The gauge lives only in group 0, so each pass redraws that one gauge.
				m_pResourceInfo[0].m_pGuage.InitNumber(numInfo.GetValue(),numInfo.GetMaxValue(),true);
				if(m_eMenuType == FactoryInfoMenuType.Infomation){
					m_pResourceInfo[0].m_pGuage.UpdateSliderText(GlobalVariable.Instance.NumberSpacing(numInfo.GetValue(),true) + " / " + GlobalVariable.Instance.NumberSpacing(numInfo.GetMaxValue(),true));
				}
				if(i == 1){
					// In Upgrade mode the gauge is redrawn full at its maximum before the "+" cap
					// difference is placed beside its number.
					if(eMenuMode == FactoryInfoMenuType.Upgrade){
						m_pResourceInfo[0].m_pGuage.InitNumber(numInfo.GetMaxValue(),numInfo.GetMaxValue(),true);
					}
					float gugeX = m_pResourceInfo[0].m_pGuage.GetNumberPosX() + m_pResourceInfo[0].m_pGuage.GetNumberWidth() + 4;
					m_pResourceInfo[0].m_pUpgradeNum.transform.localPosition = new Vector3(gugeX,0,0);
					m_pResourceInfo[0].m_pUpgradeNum.text = "+ " + GlobalVariable.Instance.NumberSpacing(this._GetSubValue(i,m_pFacilityLevelItem.GetPramB(),
						m_pFacilityLevelInfo.GetItem(m_iLevel + 1).GetPramB()),true);
				}
			}
			break;
		case FacilityAssetKind.Gold://資金施設
			// Follows the same flow as the Resource case, but with the gold pump, the gold tank
			// and the global gold total.
			for(i = 0 ; i < iMenuTypeNum ; i++){
				int param = 60;//基本６０F
				UnityEngine.Color color = new UnityEngine.Color(1.0f,0.5254902f,0.2901961f);
				NumberInfo numInfo = new NumberInfo();
				FacilityType type = pBaseClass.GetFacilityType();
				if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
					m_pGoldInfo[0].m_pUpgradeNum.text = string.Empty;
					continue;
				}
				if(type == FacilityType.GoldPomp){
					GoldPompClass manaPomp = (GoldPompClass)pBaseClass;
					numInfo = manaPomp.GetGoldValue();
					m_pGoldInfo[i].m_pProductivity.SetActive(true);
					if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
						m_pGoldInfo[i].m_pProductivity.SetActive(false);
					}
					if(manaPomp.IsBoost()){//特典付き
						param = param * manaPomp.GetBoostValue();
						color = new UnityEngine.Color(255,0,0);
					}
				}else if(type == FacilityType.GoldTank){
					int calcValue;
					FacilityItem item = FacilityItemManager.Instance.GetItem(FacilityType.GoldTank);
					FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
					FacilityLevelItem levelItem = levelInfo.GetItem(pBaseClass.GetLevel());
					
					int num = MapManager.Instance.GetFacilityDataNum(FacilityType.GoldTank, true) + 1;
					int value = GlobalVariable.Instance.GetGoldValue().GetValue();
					// Redistribution runs only when the global gold total differs from the one
					// stored by the last _GetTankValue run for gold.
					if(m_iGoldValue != value){
						//値が変わっていたらTankで再計算・・・・
						calcValue = this._GetTankValue(FacilityType.GoldTank,value);
					}else{
						GoldTankClass manaTank = (GoldTankClass)m_pBaseClass;
						calcValue = manaTank.GetResourceValue();
					}
					if(levelItem.GetPramB() < calcValue){
						calcValue = levelItem.GetPramB();
					}
					numInfo = new NumberInfo(calcValue,levelItem.GetPramB());
					m_pGoldInfo[i].m_pProductivity.SetActive(false);
				}
				
				m_pGoldInfo[i].m_pObject.SetActive(true);
				m_pGoldInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
				m_pGoldInfo[i].m_pProductivity.SetValue(i,this._GetSubValue(i,m_pFacilityLevelInfo.GetItem( m_iLevel ).GetPramA() * param,m_pFacilityLevelInfo.GetItem( m_iLevel + 1 ).GetPramA()  * param));
				m_pGoldInfo[i].m_pProductivity.SetColor(color);
				m_pGoldInfo[0].m_pGuage.InitNumber(numInfo.GetValue(),numInfo.GetMaxValue(),true);
				if(m_eMenuType == FactoryInfoMenuType.Infomation){
					m_pGoldInfo[0].m_pGuage.UpdateSliderText(GlobalVariable.Instance.NumberSpacing(numInfo.GetValue(),true) + " / " + GlobalVariable.Instance.NumberSpacing(numInfo.GetMaxValue(),true));	
				}
				if(i == 1){
					if(eMenuMode == FactoryInfoMenuType.Upgrade){
						m_pGoldInfo[0].m_pGuage.InitNumber(numInfo.GetMaxValue(),numInfo.GetMaxValue(),true);
					}
					float gugeX = m_pGoldInfo[0].m_pGuage.GetNumberPosX() + m_pGoldInfo[0].m_pGuage.GetNumberWidth() + 4;
					m_pGoldInfo[0].m_pUpgradeNum.transform.localPosition = new Vector3(gugeX,0,0);
					m_pGoldInfo[0].m_pUpgradeNum.text = "+ " + GlobalVariable.Instance.NumberSpacing(this._GetSubValue(i,m_pFacilityLevelItem.GetPramB(),
						m_pFacilityLevelInfo.GetItem(m_iLevel + 1).GetPramB()),true);
				}
			}
			break;
		case FacilityAssetKind.Attack://攻撃能力施設
			for(i = 0 ; i < iMenuTypeNum ; i++){
				bool attackFlag = true;
				if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
					continue;
				}
				MessageManager mm = MessageManager.Instance;
				Msg msgEnumPower = mm.GetTextID(m_pFacilityItem.GetParam5());
				// Computed as 60 divided by GetParam2 / 30, then truncated. For example, 45 gives
				// 60 / 1.5 = 40, shown as "40/m", and 70 gives 25.
				int speed = (int)(60.0f / (m_pFacilityItem.GetParam2() / 30.0f));
				m_pAttackInfo[i].m_pObject.SetActive(true);
				m_pAttackInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
				m_pAttackInfo[i].m_pAttackPower.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetAttackPoint(m_iLevel),m_pFacilityItem.GetAttackPoint(m_iLevel + 1)));
				m_pAttackInfo[i].m_pAttackRange.SetValue(i,mm.GetText(msgEnumPower));
				m_pAttackInfo[i].m_pAttackSpeed.SetValue(i,speed.ToString() + "/m");
				m_pAttackInfo[i].m_pAttackTarget.SetValue(i,mm.GetText(Msg.ADV_ATTACK_PRIORITY_NONE));
				// Power shows in both columns. attackFlag turns false only for column 1, so range,
				// speed and priority appear only in the current column.
				m_pAttackInfo[i].m_pAttackPower.SetActive(attackFlag);
				if(i == 1){
					attackFlag = false;
				}
				m_pAttackInfo[i].m_pAttackRange.SetActive(attackFlag);
				m_pAttackInfo[i].m_pAttackSpeed.SetActive(attackFlag);
				m_pAttackInfo[i].m_pAttackTarget.SetActive(attackFlag);
			}
			break;
		case FacilityAssetKind.Trap://トラップ施設
			for(i = 0 ; i < iMenuTypeNum ; i++){
				if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
					continue;
				}
				MessageManager mm = MessageManager.Instance;
				Msg msgEnumPower = mm.GetTextID(m_pFacilityItem.GetParam5());
				// Both columns show the current level's attack text. TrapBom shows it as a share
				// of max HP, so 30 becomes "MAX HP30%".
				string atkStr = m_pFacilityItem.GetAttackPoint(m_iLevel).ToString();
				if(m_pBaseClass.GetFacilityType() == FacilityType.TrapBom){
					atkStr = "MAX HP" + m_pFacilityItem.GetAttackPoint(m_iLevel).ToString() + "%";
				}
				m_pTrapInfo[i].m_pObject.SetActive(true);
				m_pTrapInfo[i].m_pAttackPower.SetValue(i,atkStr);
				m_pTrapInfo[i].m_pAttackRange.SetValue(i,mm.GetText(msgEnumPower));
			}
			break;
		case FacilityAssetKind.Facility://兵器など
			for(i = 0 ; i < iMenuTypeNum ; i++){
				if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
					continue;
				}
				MessageManager mm = MessageManager.Instance;
				Msg msgEnumPower = mm.GetTextID(m_pFacilityItem.GetParam5());
				int speed = (int)(pBaseClass.GetAttackSpeed()*30.0f);
				m_pFacilityInfo[i].m_pObject.SetActive(true);
				m_pFacilityInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
				// Only column 0's title is reset to the plain HP label, because the Obstacle/Other
				// case rewrites that same title on block facilities.
				if(i == 0){
					string str = m_pMessageManager.GetText(Msg.ADV_HP);
					m_pFacilityInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = str;
				}
			}
			break;
		case FacilityAssetKind.Product://生産施設
			// Column 0's info panel shows its label and hides its image.
			m_pProdactInfo[0].m_pInfoObj.transform.FindChild("Image").gameObject.SetActive(false);
			m_pProdactInfo[0].m_pInfoObj.transform.FindChild("Label").gameObject.SetActive(true);
			for(i = 0 ; i < iMenuTypeNum ; i++){
				bool productFlag = true;
				// In the upgrade modes the second pass hides column 0's info panel; Information
				// mode skips the second pass entirely.
				if(i == 1){
					if(m_eMenuType == FactoryInfoMenuType.Infomation){
						continue;
					}else{
						m_pProdactInfo[0].m_pInfoObj.SetActive(false);
					}
				}
				m_pProdactInfo[i].m_pObject.SetActive(true);
				m_pProdactInfo[i].m_pInfoObj.SetActive(true);
				m_pProdactInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
				m_pProdactInfo[i].m_pEndurance.SetActive(productFlag);
				// Training facilities hide the capacity row. Endurance is set before the flag
				// changes, so it stays visible.
				if(m_eFacilityType == FacilityType.Training){
					productFlag = false;
				}
				m_pProdactInfo[i].m_pCapacity.SetValue(i,this._GetSubValue(i,m_pFacilityLevelInfo.GetItem( m_iLevel ).GetPramA(),
					m_pFacilityLevelInfo.GetItem( m_iLevel + 1 ).GetPramA()));
				m_pProdactInfo[i].m_pCapacity.SetActive(productFlag);
			}
			// Both info panels end up hidden, whatever the passes above set.
			m_pProdactInfo[0].m_pInfoObj.SetActive(false);
			m_pProdactInfo[1].m_pInfoObj.SetActive(false);
			break;
		case FacilityAssetKind.Decoration://デコレーション
			// Monuments show their magic effect and duration from MonumentInfo. Range is filled in
			// but kept hidden.
			if(m_pBaseClass.IsMonumentObject()){
				MonumentClass monumentClass = (MonumentClass)m_pBaseClass;
				MonumentInfo monumentInfo = MonumentManager.Instance.GetMonumentInfo(monumentClass.GetMonumentType());
				for(i = 0 ; i < iMenuTypeNum ; i++){
					if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
						continue;
					}
					m_pDecoInfo[i].m_pObject.SetActive(true);
					m_pDecoInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
					m_pDecoInfo[i].m_pEffect00.SetActive(true);
					m_pDecoInfo[i].m_pEffect00.SetValue(i,monumentInfo.GetEffect());
					m_pDecoInfo[i].m_pEffect00.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_MAGIC_EFFECT);
					m_pDecoInfo[i].m_pEffect01.SetActive(true);
					m_pDecoInfo[i].m_pEffect01.SetValue(i,GlobalVariable.Instance.GetTimeStr(monumentInfo.GetTime(),true));
					m_pDecoInfo[i].m_pEffect01.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_DURATION_TIME);
					m_pDecoInfo[i].m_pEffect02.SetActive(false);
					m_pDecoInfo[i].m_pEffect02.SetValue(i,monumentInfo.GetRange());
					m_pDecoInfo[i].m_pEffect02.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_RANGE);
				}
			}else if(m_pBaseClass.IsSpDecoObject()){
				SpecialDecoInfo spDecoInfo = SpecialDecoManager.Instance.GetSpDecoInfo(m_pBaseClass.GetFacilityType());
				for(i = 0 ; i < iMenuTypeNum ; i++){
					if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
						continue;
					}
					m_pDecoInfo[i].m_pObject.SetActive(true);
					m_pDecoInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
					m_pDecoInfo[i].m_pEffect00.SetActive(true);
					m_pDecoInfo[i].m_pEffect00.SetValue(i,spDecoInfo.GetEffect());
					m_pDecoInfo[i].m_pEffect00.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_MAGIC_EFFECT);
					m_pDecoInfo[i].m_pEffect01.SetActive(true);
					m_pDecoInfo[i].m_pEffect01.SetValue(i,m_pMessageManager.GetText(Msg.FCT_SP_DECO_EFFECT));
					m_pDecoInfo[i].m_pEffect01.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_MAGIC_EFFECT);
					m_pDecoInfo[i].m_pEffect02.SetActive(false);
					m_pDecoInfo[i].m_pEffect02.SetValue(i,spDecoInfo.GetRange());
					m_pDecoInfo[i].m_pEffect02.transform.FindChild("Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.ADV_RANGE);
				}
			}else{
				// Effect slots follow the level's effect types by index, so slot j uses the child
				// Effect0j. A None type leaves its slot hidden; any other type shows a label
				// chosen by type and "+value%", so a value of 10 reads "+10%".
				DecoEffectInfo decoEffectInfo = FacilityItemManager.Instance.GetDecoEffectInfo(m_pBaseClass.GetFacilityType());
				DecoEffectItem decoEffectItem = decoEffectInfo.GetLevelItem(m_pBaseClass.GetLevel());
				string effectStr = string.Empty;
				for(i = 0 ; i < iMenuTypeNum ; i++){
					if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
						continue;
					}
					m_pDecoInfo[i].m_pObject.SetActive(true);
					m_pDecoInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
					for(int j = 0 ; j < decoEffectItem.GetEffectType().Length ; j++){
						DecoEffectType type = decoEffectItem.GetEffectType()[j];
						UnityEngine.GameObject effectObj = m_pDecoInfo[i].m_pObject.transform.FindChild("Effect" + j.ToString("d2")).gameObject;
						effectObj.SetActive(false);
						if(type == DecoEffectType.None){
							continue;
						}
						if(type == DecoEffectType.HitPoint){
							effectStr = m_pMessageManager.GetText(Msg.FCT_DECO_HP_UP_LABEL);
						}else if(type == DecoEffectType.AttackPoint){
							effectStr = m_pMessageManager.GetText(Msg.FCT_DECO_ATTACK_UP_LABEL);
						}else if(type == DecoEffectType.ManaProduct){
							effectStr = m_pMessageManager.GetText(Msg.FCT_DECO_MANA_UP_LABEL);
						}else if(type == DecoEffectType.GoldProduct){
							effectStr = m_pMessageManager.GetText(Msg.FCT_DECO_GOLD_UP_LABEL);
						}
						effectObj.SetActive(true);
						UILabel text = effectObj.transform.FindChild("Title").GetComponent<UILabel>();
						text.text = effectStr;
						text = effectObj.transform.FindChild("Num").GetComponent<UILabel>();
						text.text = "+" + decoEffectItem.GetValue()[j].ToString() + "%";
					}
					// Effect02 is hidden after the slot loop, so at most two effect rows show.
					m_pDecoInfo[i].m_pEffect02.SetActive(false);
				}
			}
			break;
		case FacilityAssetKind.Obstacle:
		case FacilityAssetKind.Other:
			for(i = 0 ; i < iMenuTypeNum ; i++){
				m_pAttackInfo[i].m_pObject.SetActive(false);
				m_pGoldInfo[i].m_pObject.SetActive(false);
				m_pHomeInfo[i].m_pObject.SetActive(false);
				m_pProdactInfo[i].m_pObject.SetActive(false);
				m_pResourceInfo[i].m_pObject.SetActive(false);
				m_pTrapInfo[i].m_pObject.SetActive(false);
				// Non-block obstacles show no stats at all. Block types show a single HP bonus row
				// in column 0, with a title font size of 24.
				if(!MapManager.Instance.IsBlockType(m_eFacilityType)){
					m_pFacilityInfo[i].m_pObject.SetActive(false);//ブロック系は↓で
					continue;
				}
				if(m_eMenuType == FactoryInfoMenuType.Infomation && i == 1){
					continue;
				}
				m_pFacilityInfo[i].m_pObject.SetActive(true);
				m_pFacilityInfo[i].m_pEndurance.SetValue(i,this._GetSubValue(i,m_pFacilityItem.GetHP(m_iLevel),m_pFacilityItem.GetHP(m_iLevel + 1)));
				if(i == 0){
					string str = m_pMessageManager.GetText(Msg.ADV_HP_BONUS);
					m_pFacilityInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().text = str;
					m_pFacilityInfo[0].m_pEndurance.transform.FindChild("Title").GetComponent<UILabel>().fontSize = 24;
				}
			}
			break;
		}
		
		// Clears click flags from any earlier use of the panel so the owner does not act on a
		// stale result.
		AllFlagOff();
	}
	public void AllFlagOff () {
		m_bClose = false;
		m_bCloseBtn = false;
		m_bUpgradeFlag = false;
		m_bCanselFlag = false;
		m_bCrystalFlag = false;
		m_bUpgradeDis = false;
		m_bWarkFlag = false;
	}
	
	/// <summary>
	/// Returns true when every non-None cost is affordable right now. An empty cost list also
	/// passes.
	/// </summary>
	private	bool _IsCostCheck(FacilityLevelItem pItem){
		int[] costNum = pItem.GetCostNum();
		AssetCostKind[] costKind = pItem.GetCostKind();
		for(int i = 0 ; i < costKind.Length ; i++){
			if(costKind[i] != AssetCostKind.None){
				if(GlobalVariable.Instance.IsSufficientAssetCost(costKind[i], costNum[i]) == false){
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Lists only the unlock entries that are still locked at the current level and become unlocked
	/// at the next one, each with its icon and a NEXT label. The icon comes from the character
	/// icons for the Inn and from the magic icons for the Magic Labo.
	/// </summary>
	private void _SetNextList(){
		int listNum;
		int level = m_pBaseClass.GetLevel();
		int nextLevel = level + 1;
		FacilityType type = m_pBaseClass.GetFacilityType();
		UnlockInfo unlockInfo = FacilityItemManager.Instance.GetUnloCkInfo(type);
		
		listNum = unlockInfo.GetItemNum();

		//既存リストを消す
		for(int i = 1 ; i < m_iListNum  ; i++){
			UnityEngine.GameObject listObj = m_pUpgradeUnitListObj.transform.FindChild("Grid/item" + i.ToString("d3")).gameObject;
			Destroy(listObj);
		}
		m_iListNum = 0;
		m_pListBaseItem.SetActive(false);
		
		//リストセット
		UIGrid uiGrid = m_pUpgradeUnitListObj.transform.FindChild("Grid").GetComponent<UIGrid>();
		for(int i = 0 ; i < listNum ; i++){
			InnUnlockItem innItem = null;
			MagicLaboUnlockItem magicLaboItem = null;
			CharacterType chara = (CharacterType)0;
			MagicType magicType = MagicType.None;
			UnityEngine.GameObject listObj;
			UnityEngine.Texture2D image = null;
			string fileName;
			if(type == FacilityType.Inn){
				innItem = unlockInfo.GetInnUnlockItem(i);
				if(innItem == null){
					continue;
				}
				if(innItem.IsUnlock(level)){
					//現在開放されている項目ならばそれをいれない
					continue;
				}
				if(innItem.IsUnlock(nextLevel) == false){
					//次のレベルで開放されていないならリストから外す
					continue;
				}
				chara = innItem.GetCharacterType();
				fileName = CharacterManager.Instance.CreateIconFileName(chara,0);
				image = (Texture2D)Resources.Load("design/UI/CharaIcon/" + fileName);
			}else if(type == FacilityType.MagicLabo){
				magicLaboItem = unlockInfo.GetMagicLaboUnlockItem(i);
				if(magicLaboItem == null){
					continue;
				}
				if(magicLaboItem.IsUnlock(level)){
					//現在開放されている項目ならばそれをいれない
					continue;
				}
				if(magicLaboItem.IsUnlock(nextLevel) == false){
					//次のレベルで開放されていないならリストから外す
					continue;
				}
				magicType = magicLaboItem.GetMagicType();
				fileName = MagicManager.Instance.CreateIconFileName(magicType,0);
				image = (Texture2D)Resources.Load("design/UI/MagicIcon/" + fileName);
			}
			// The first shown entry reuses the template and later ones are clones. They are
			// renamed item000, item001 and onward in display order, which is what the next call
			// uses to find them.
			if(m_iListNum == 0){
				listObj = m_pListBaseItem;
			}else{
				listObj = (GameObject)Instantiate(m_pListBaseItem);
			}
			listObj.SetActive(true);
			listObj.name = "item" + m_iListNum.ToString("d3");
			listObj.transform.parent = uiGrid.transform;
			listObj.transform.localScale = new Vector3(1,1,1);
			listObj.transform.localPosition = new Vector3(0,0,0);
			listObj.transform.FindChild("image").GetComponent<UITexture>().mainTexture = image;
			listObj.transform.FindChild("Label").GetComponent<UILabel>().text = "NEXT";
			m_iListNum++;
		}

		//リストの数が３以下ならスクロール不要
		UIScrollView scroll = m_pUpgradeUnitListObj.GetComponent<UIScrollView>();
		if(m_iListNum < 3){
			scroll.enabled = false;
		}else{
			scroll.enabled = true;
		}
		uiGrid.pivot = UIWidget.Pivot.Center;
		if(3 <= m_iListNum){
			uiGrid.pivot = UIWidget.Pivot.TopLeft;
		}
		uiGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Spreads the global total iValue over this tank and every map tank of the same type, filling
	/// each up to its level cap (PramB). It writes each share back to its tank and returns this
	/// tank's share. It also stores iValue as the last seen total that Initialize compares against.
	/// </summary>
	private int _GetTankValue(FacilityType eType,int iValue){
		// The tank count is one more than the map count. The even share is iValue / tankNum, and
		// the remainder num is held back. For example, 10 over 3 tanks gives shares of 3 and a
		// remainder of 1.
		int tankNum = MapManager.Instance.GetFacilityCount(eType) + 1;
		int num;
		int add;
		int[] manaGet = new int[tankNum];
		int[] setData;
		for(int i = 0 ; i < tankNum ; i++){
			manaGet[i] = iValue / tankNum;
		}
		num = iValue - (manaGet[0] * tankNum);
		setData = new int[tankNum];
		for(int i = 0 ; i < tankNum ; i++){
			setData[i] = 0;
		}
		if(eType == FacilityType.ManaTank){
			m_iManaValue = iValue;
		}else if(eType == FacilityType.GoldTank){
			m_iGoldValue = iValue;
		}
		
		FacilityItem item = FacilityItemManager.Instance.GetItem(eType);
		FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
		FacilityLevelItem levelItem;
		
		// This tank is added first, so its share ends up in setData[0], which is the return value.
		System.Collections.Generic.List <FacilityBaseClass> calcData = new System.Collections.Generic.List <FacilityBaseClass>();
		calcData.Add(m_pBaseClass);
		for(int i = 0 ; i < MapManager.Instance.GetFacilityDataCount() ; i++){
			FacilityBaseClass pData = MapManager.Instance.GetFacilityData(i);
			if(pData == null){
				continue;
			}
			if(pData.GetFacilityType() != eType){
				continue;
			}
			calcData.Add(pData);
		}
		
		// Each round gives every tank below its cap its pending share. If a share would pass the
		// cap, only the room left is added, and the excess sa is added to every tank's pending
		// share. With caps of 100, spreading 10 over 3 tanks fills 3, 3 and 3 in the first round,
		// leaving 1.
		while(0 < iValue){
			for(int i = 0 ; i < calcData.Count ; i++){
				FacilityBaseClass pData = calcData[i];
				levelItem = levelInfo.GetItem( pData.GetLevel() );
				if(setData[i] < levelItem.GetPramB()){
					add = manaGet[i];
					// For example, a tank at 0 with a cap of 2 and a share of 3 takes 2, and the 1
					// left over raises every pending share by 1.
					if(levelItem.GetPramB() < (setData[i] + add)){
						add = manaGet[i] - (setData[i] + manaGet[i] - levelItem.GetPramB());
						int sa = manaGet[i] - add;
						for(int j = 0 ; j < tankNum ; j++){
							manaGet[j] += sa;
						}
					}
					// A tank never takes more than what remains of the total.
					if(iValue < add){
						add = iValue;
					}
					setData[i] += add;
					iValue -= add;
					manaGet[i] -= add;
				}
			}
			//最後は余り
			if(iValue == num){
				for(int i = 0 ; i < calcData.Count ; i++){
					FacilityBaseClass pData = calcData[i];
					levelItem = levelInfo.GetItem( pData.GetLevel() );
					if((setData[i] + num) <= levelItem.GetPramB()){
						setData[i] += num;
						iValue -= num;
						break;
					}
				}
			}
		}
		
		//値を設定
		for(int i = 0 ; i < calcData.Count ; i++){
			FacilityBaseClass pData = calcData[i];
			if(eType == FacilityType.ManaTank){
				ManaTankClass manaTank = (ManaTankClass)pData;
				manaTank.SetRespurceValue(setData[i]);
			}else if(eType == FacilityType.GoldTank){
				GoldTankClass goldTank = (GoldTankClass)pData;
				goldTank.SetRespurceValue(setData[i]);
			}
		}
		return setData[0];
	}
	
	//lop=0は現在のレベル、１は次のレベルの値
	private int _GetSubValue(int lop , int iValue0 , int iValue1){
		int sVal = iValue0;
		if(lop == 1){
			sVal = iValue1 - iValue0;
		}
		return sVal;
	}
	
	public void Release () {
		// Destroys only the preview model; the panel object stays for reuse.
		Destroy(m_pModelObject);
	}
	
	//=============================================================================
	// Open/Closeの関数
	//=============================================================================
	public bool IsClose(){
		// Turns true after a close, an upgrade button press, a worker shortage, or a set cancel or
		// crystal flag seen by Update.
		return m_bClose;
	}
	public bool IsUpgrade(){
		// Returns false whenever the close button caused the close, even if the upgrade flag is
		// set.
		return !m_bCloseBtn && m_bUpgradeFlag;
	}
	public void SetUpGrade(bool bFlag)
	{
		// Sets the flag directly. The next InuOnButtonClick call that gets past the tutorial check
		// then runs the close, worker check and cost deduction.
		m_bUpgradeFlag = bFlag;
	}
	public bool IsUpgradeCansel(){
		return !m_bCloseBtn && m_bCanselFlag;
	}
	public bool IsUseCrystal(){
		return m_bCrystalFlag;
	}
	public bool IsUpgradeDis(){
		// True when the upgrade button was pressed while the disabled style was in effect, unless
		// the close button then caused the close.
		return !m_bCloseBtn && m_bUpgradeDis;
	}
	public bool IsWark(){
		// True when an upgrade was refused because it takes time and no worker is free. Both
		// upgrade flags are cleared in that case.
		return m_bWarkFlag;
	}
	
	public int[] GetUpgradeCostValue(){
		// Shortfall amounts from the last Upgrade-mode Initialize, indexed like the level's cost
		// entries.
		return m_iUpgradeCostValue;
	}
	public AssetCostKind[] GetUpGradeCostType(){
		return m_eUpgradeCostType;
	}
	public int GetEnoughCostCount(){
		// Counts the cost slots recorded as short, not those that are covered; being short only on
		// gold gives 1.
		int setCount = 0;
		for(int i = 0 ; i < m_eUpgradeCostType.Length ; i++){
			if(m_eUpgradeCostType[i] != AssetCostKind.None){
				setCount++;
			}
		}
		return setCount;
	}
	
	//=============================================================================
	// アップグレードの関数
	//=============================================================================
	public void UseUpgradeCost(){
		// Deducts every non-None cost of the next level from the player's assets. It reads the
		// facility's level at call time, so running it after the level has already risen charges
		// the following level.
		int[] costNum;
		AssetCostKind[] costKind;
		FacilityLevelItem levelItem = m_pFacilityLevelInfo.GetItem(m_pBaseClass.GetLevel() + 1);
		costNum = levelItem.GetCostNum();
		costKind = levelItem.GetCostKind();
		for(int i = 0 ; i < costKind.Length ; i++){
			if(costKind[i] != AssetCostKind.None){
				GlobalVariable.Instance.UseAssetCost(costKind[i],costNum[i],true);
			}
		}
	}
	
	//=============================================================================
	// Unity関数
	//=============================================================================
	void Update(){
		//アンドロイドキー対応
		if(GlobalVariable.Instance.IsPressBackKey() == true){
			// The back key acts as the close button and takes precedence. Otherwise a set cancel
			// flag resets the facility's upgrade time to the current time and closes, and a set
			// crystal flag just closes.
			this.InuOnButtonClick(m_pCloseBtnObj);
		}else if(m_bCanselFlag == true){
			m_pBaseClass.SetUpgradeTime(GlobalVariable.Instance.GetNowTime(),false);
			m_bClose = true;
		}else if(m_bCrystalFlag == true){
			m_bClose = true;
		}
	}
	
	public void InuOnButtonClick(GameObject obj){
		// During the upgrade-button tutorial step, any object other than the active upgrade button
		// is ignored, including the close button and the back key.
		if(TutorialManager.Instance.GetNowParam() == TutorialParam.INFO_UPGRADE_BTN){
			if(obj != m_pActiveUpgradeBtn){
				return;
			}
		}
		if(obj == m_pCloseBtnObj){//閉じるボタン
			// Setting m_bCloseBtn as well makes the upgrade queries return false for this close.
			m_bClose = true;
			m_bCloseBtn = true;
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);
		}else if(obj == m_pActiveUpgradeBtn){//アップグレードボタン
			// A press always closes the panel. m_bUpgradeDisBtn decides whether it counts as an
			// upgrade or as a refused one.
			if(m_bUpgradeDisBtn == false){
				m_bUpgradeFlag = true;
				m_bUpgradeDis = false;
			}else{
				m_bUpgradeFlag = false;
				m_bUpgradeDis = true;
			}
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
		}
		// Runs whenever either upgrade flag is set, including one set earlier through SetUpGrade.
		// If the upgrade takes time and no worker is free, both flags are cleared and IsWark
		// reports it. Otherwise an accepted upgrade has its cost deducted here, before the owner
		// acts on IsUpgrade.
		if(m_bUpgradeFlag == true || m_bUpgradeDis == true){
			m_bClose = true;
			
			//工数クリア優先・・・
			if(0 < m_pCreateTimeSpan.TotalSeconds && m_pMapEditor.GetFreeWorkerNum(false) <= 0){
				m_bUpgradeFlag = false;
				m_bUpgradeDis = false;
				m_bWarkFlag = true;
				return;
			}
			if(m_bUpgradeFlag == true){
				//アップグレードコスト分を消しておく
				this.UseUpgradeCost();
			}
		}
	}
	
	public void OnCloseButtonClick(){
		// Takes the same path as the back key, so it also obeys the tutorial check.
		this.InuOnButtonClick(m_pCloseBtnObj);
	}
}
