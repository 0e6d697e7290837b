/*
 * Holds the game's shared state in one persistent scene object reached through Instance. That
 * state covers the local player's and the enemy's save data, battle and replay settings, slime
 * timing values, special events, dialog and menu objects, and a seeded random source. Awake keeps
 * the object alive across scene loads and builds empty containers. Initialize then fills default
 * save data and starts the other managers, and SetPlayerInfo later replaces that data and merges
 * in entries it lacks. Time checks use GetNowTime, which depends on SetServerTime having been
 * called. Most helpers read and change the lists inside the current PlayerSaveData directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Facebook;

public class GlobalVariable : MonoBehaviour {

	/// <summary>
	/// Static image version numbers, readable through the class without an instance.
	/// </summary>
	public static int TitleImageVersion = 2;
	public static int TutorialImageVersion = 7; //! チュートリアル画像のバージョン (サーバ側の定期メンテナンスでも使用)
	public static int CharaImageVersion = 2;
	public static int SingleMapBannaerImageVersion = 1;

	#region release
	/// <summary>
	/// Compile-time switches that are both false here, so IsServerNotConnect and IsDebugMode always
	/// return false.
	/// </summary>
	private const bool m_bServerNotConnect = false;
	private const bool m_bDebugMode = false;
	#endregion
	/// <summary>
	/// Set by InitDebugOutput and cleared by ReleaseDebugOutput. SetSeedValue and the text overload
	/// of GetRandom write trace lines only while it is true.
	/// </summary>
	private bool m_bUseDebugOutput;

	#region 共用データ

	/// <summary>
	/// Cached singleton, filled lazily by the Instance getter through a scene search. It stays null
	/// until something reads Instance while a GlobalVariable exists in the scene.
	/// </summary>
	protected static GlobalVariable instance;
	private bool m_bActiveMonument = false;
	private bool m_bNoteScreen = false;

	/// <summary>
	/// Save data of the local player. _SetDefaultSaveData and SetPlayerInfo replace it wholesale.
	/// Most accessors below dereference it without a null check, so one of those two must have run
	/// first.
	/// </summary>
	private PlayerSaveData m_pPlayerSaveData;
	private PlayerSaveData m_pEnemySaveData;

	/// <summary>
	/// Both end times are set to GetNowTime in Awake. SetShieldEndTime and SetBattleEndTime later
	/// overwrite them from DateTime.ToBinary text.
	/// </summary>
	private System.DateTime m_tShieldDateTime;
	private System.DateTime m_tBattleDateTime;
	private ServerDefenseInfo m_pServerDefenseInfo;

	//! 3Dで使用するプレハブ
	private GameObject  m_pHpBarObj;
	/// <summary>
	/// Children of this object found in Awake and switched off there; GetHpBarObject, GetZocObject
	/// and GetTypeIconObject hand them out.
	/// </summary>
	private GameObject  m_pZocObject;
	private GameObject m_pTypeIconObj;

	/// <summary>
	/// Current battle mode. Replay and Recovery make SetPlayerInfo keep rented units and make
	/// _AddUnitData return before its employment steps.
	/// </summary>
	private BattlePlayType m_eBattlePlayType = BattlePlayType.None;
	private ReplayType m_eReplayType = ReplayType.None;
	public	string			m_strReplaySeqID;
	private BattleLevel m_eBattleLevel = BattleLevel.Easy;
	private int m_iMatchingCost;

	/// <summary>
	/// Loot records for one battle. The first is replaced by InitializeBattleMaterial, and the
	/// second by InitializeBattleMaterialMax, which seeds it with the given maxima.
	/// </summary>
	private BattleGetMaterial	m_pBattleGetMaterial;
	private BattleGetMaterial	m_pBattleGetMaterialMax;
	private RecoveryItemManager m_pRecoveryItemManager;
	private ReplayResultMaxData m_pReplayResultData;

	//! サーバから取得したシステム情報
	private PlayerSystemData m_pPlayerSystemData;

	//! 対戦準備で選択したレンタルヒーロー情報
	private List<RentalHeroInfo> m_pRentalHeroList;

	//! サーバ送受信用
	private List<ServerHeroData> m_pServerRentalHeroList;

	//! GuardCampのヒーロー経験値加算倍率。
	private int m_iHeroBaseBoostValue = 1;

	//! リプレイ時に変わる相手のプレイヤーデータ
	private ReplayPlayerData m_pReplayPlayerData;

	//! データボックス
	private GameObject m_pDialogBoxObj;
	/// <summary>
	/// Dialog object and its manager. IsShowDialog tests only the object, so CloseDialog nulls both
	/// to mark that no dialog is open.
	/// </summary>
	private DialogBoxManager m_pDialogBoxMng;

	// 錬金術ではアドバンスメニューだけバラにする。
	private GameObject m_pLaboAdvanceMenuObj;
	private LaboAdvanceMenuManager m_pLaboAdvanceMenuMng;

	// 防衛レポート
	private GameObject m_pDefenseMenuObj;
	private DefenseMenuManager m_pDefenseMenuMng;

	// ロード中画面
	private GameObject m_pLoadingObj;

	//! Guardcampの強化度(Beseを+isBoost, 建物値*BoostValue)
	private bool m_bheroBaseBoostFlag = false;

	//! 対戦相手のNPCのインデックス
	private int m_iNpcIndex;
	private NpcMapData	m_pNpcMapData;

	// ステージ選択画面移行時に切り替える必要のあるものはこっち
	private bool m_bSpStageSelect;
	private int m_iSpecialMapEventID;	//!< 特殊ステージのモンストEventID
	private bool m_bDispInfomation = false;


	//! 疑似乱数クラス
	private InuRandom m_pRandomClass;

	//! サーバから取得したお知らせ情報
	private ServerNoticeValue m_pServerNoticeValue;

	//! 各ヒーローのレンタル人数
	private List<ServerRentalCount> m_pServerRentalCount;

	//! 現在の攻枠稼働数
	private int m_iOffenceCapacity;

	//! データのサーバと経過時間を登録した値
	private DateTime m_tServerTime;

	//! アプリケーション起動時間
	private System.DateTime m_tAppStartTime;

	/// <summary>
	/// Exposed through the ForceNoticeFlag property and cleared by SetDispInfomationFlag.
	/// </summary>
	private bool m_bForceNoticeFlag = false;

	#endregion

	#region スライム共通処理
	//! スライムを決められた時間毎に生成するための係数
	private float m_fSlimeEmergenceCoefficient;
	/// <summary>
	/// Red and gold copies of the blue value above. Each Set/Get pair below switches on SlimeType
	/// and picks Blue, Red or Gold; any other type is ignored by setters and read as zero by
	/// getters.
	/// </summary>
	private float m_fRedSlimeEmergenceCoefficient;
	private float m_fGoldSlimeEmergenceCoefficient;

	//! スライム最大保存数
	private int m_iSlimeMax = 6;
	/// <summary>
	/// Each colour defaults to a maximum of six until SetSlimeMaxNum overrides it.
	/// </summary>
	private int m_iRedSlimeMax = 6;
	private int m_iGoldSlimeMax = 6;

	//! スライムホイホイで獲得する係数
	private float m_fSlimeGetCoefficient = 5.0f;
	private float m_fRedSlimeGetCoefficient = 5.0f;
	private float m_fGoldSlimeGetCoefficient = 5.0f;

	//! スライムを生成するのに必要な時間(時)
	private TimeSpan m_tSlimeInterval = new TimeSpan(3, 0, 0);
	/// <summary>
	/// Intervals default to three hours. When a last-time string is empty, GetSlimeLastDate
	/// backdates it by one interval of the matching colour.
	/// </summary>
	private TimeSpan m_tRedSlimeInterval = new TimeSpan(3, 0, 0);
	private TimeSpan m_tGoldSlimeInterval = new TimeSpan(3, 0, 0);
	#endregion

	private float m_fBreakRushGarnestone;

	//! 攻枠のブーストが可能かどうか
	private bool m_bBoostMenuFlag = true;

	//! 現在の拠点レベル
	private int m_iFortressLevel;
	#region シーン切り替え
	/// <summary>
	/// Created by CreateCursor. DestoryCursor destroys the object but leaves both references set.
	/// </summary>
	private GameObject m_pCursorObj;
	private ControlIconManager m_pControlIconMng;
	#endregion

	#region 時間切れ判定
	//! 通信情報を更新した時間
	private DateTime m_tUpdateLastDate;

	/// <summary>
	/// Set by SetStartUpTime from GetNowTime and compared by CheckGameTimeLimit against later
	/// server-based time.
	/// </summary>
	private DateTime m_tStartUpDate;
	#endregion

	//! AchieveのCHecker用データバック
	public	int[]		m_sAchieveBackup;
	/// <summary>
	/// Copies of the player's achievement arrays taken by SaveAchieveBackup; both stay null until
	/// that call.
	/// </summary>
	public	int[]		m_sAchieveOpenBackup;

	//! 戦闘で取得した資源
	private BattleGetMaterial	m_pBatlleGetResource;
	/// <summary>
	/// Battle length computed by InitBattleTime and returned unchanged by GetBattleTime.
	/// </summary>
	private int						m_iBattleTime;

	/// <summary>
	/// Notice page address, assigned again in Awake and replaceable through the NoticeURL property.
	/// </summary>
	private string m_strNoticeURL = "http://notice-storage.example/notice-stg/index.html";
	/// <summary>
	/// Events that were active when added. AddSpecialEventData fills the list, and
	/// RenewSpecialEvent drops entries whose end time has passed.
	/// </summary>
	private List<SpecialEventItem> m_pSpecialEventList;

	// ランキング結果
	private RankingAnnounceItem m_pRankingAnnounceItem;
	private GameObject m_pRankingAnnounceObj;
	private RankingAnnounceManager m_pRankingAnnounceMng;

	/// <summary>
	/// While true, SetPlayerInfo keeps rented units and _AddUnitData returns before its employment
	/// checks.
	/// </summary>
	private bool m_bRematchFlag = false;

	SceneMode m_eLastSceneMode = SceneMode.Title;

	public SceneMode LastSceneMode
	{
		get { return m_eLastSceneMode; }
		set { m_eLastSceneMode = value; }
	}

	/// <summary>
	/// Returns the cached instance, or searches the loaded scenes with FindObjectOfType. When none
	/// is found it logs an error and returns null, so callers that run before any GlobalVariable
	/// exists get null.
	/// </summary>
	public static GlobalVariable Instance
	{
		get
		{
			if(instance == null)
			{
				instance = (GlobalVariable)FindObjectOfType(typeof(GlobalVariable));
				if(instance == null)
				{
					DebugLog.Log("GlobalVariable Instance Error");
				}
			}
			return instance;
		}
	}

	//! 子オブジェクトを名前で取得
	public static GameObject GetGameObject(GameObject pParent, string name)
	{
		// Looks the name up under pParent's transform and returns null instead of throwing when
		// nothing matches; pParent itself must not be null.
		Transform child = pParent.transform.FindChild(name);
		if(child != null)
		{
			return child.gameObject;
		}
		return null;
	}

	//! 通信の時間切れ判定
	public bool CheckTimeOut()
	{
		// Uses the local clock since the last ResetTime; 20 seconds or more counts as timed out.
		// For example, ResetTime at 12:00:00 makes this true from 12:00:20. Before any ResetTime
		// the field is DateTime.MinValue, so the check is true.
		if(DateTime.Now.Subtract(m_tUpdateLastDate).TotalSeconds >= 20.0)
		{
			return true;
		}
		return false;
	}

	//! 起動からのプレイ時間の制限判定
	public bool CheckGameTimeLimit()
	{
		// Uses server-based time from GetNowTime rather than DateTime.Now. It is true once three
		// hours have passed since SetStartUpTime; without that call the start is DateTime.MinValue
		// and the check is true.
		if(GetNowTime().Subtract(m_tStartUpDate).TotalHours >= 3.0)
		{
			return true;
		}
		return false;
	}

	//! 通信情報を更新した時間をリセット
	public void ResetTime()
	{
		m_tUpdateLastDate = DateTime.Now;
	}

	//! 起動時間を設定
	public void SetStartUpTime()
	{
		m_tStartUpDate = GetNowTime();
	}

	//! 通信情報を更新した時間を取得
	public DateTime GetUpdateLastTime()
	{
		return m_tUpdateLastDate;
	}

	public void OutputLog(string log)
	{
	}

	public bool IsServerNotConnect()
	{
		return m_bServerNotConnect;
	}

	public bool IsDebugMode()
	{
		return m_bDebugMode;
	}

	public bool IsBoostMenu()
	{
		return m_bBoostMenuFlag;
	}

	public bool IsActiveMonument()
	{
		return m_bActiveMonument;
	}

	public bool IsRematchFlag()
	{
		return m_bRematchFlag;
	}

	public void SetRematchFlag(bool bFlag)
	{
		m_bRematchFlag = bFlag;
	}

	public bool IsNoteScreen()
	{
		return m_bNoteScreen;
	}

	public void SetNoteScreen(bool bFlag)
	{
		m_bNoteScreen = bFlag;
	}

	/// <summary>
	/// Unity calls this once when the object loads. If more than one object carries the tag, this
	/// copy schedules its own GameObject for destruction; otherwise the object survives scene
	/// loads. The rest of the method then sets the frame rate, hides the three child templates,
	/// creates the empty lists, the random source and the system data, and sets both end times to
	/// now.
	/// </summary>
	private void Awake()
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag("GlovalVariable");

		if(objects.Length > 1)	// すでにインスタンスが存在する場合
		{
			// それ以上GlobalVariableを作らない
			Destroy(this.gameObject);
		}
		else	// 初めてインスタンスが生成された場合
		{
			// 破壊されないように
			DontDestroyOnLoad(this.gameObject);
		}

		// クライアントのフレームレートを下げる。
		// 解像度もアスペクト比を守るようにしているので、そんなに綺麗になるわけでもないし。

		Application.targetFrameRate = (int)FPS_VALUE.Value;

		// Starts empty. Initialize later reads language and volumes from whatever PlayerSystemData
		// is current, including one set through SetSystemData.
		m_pPlayerSystemData = new PlayerSystemData();
		//3Dで使用するため、オブジェクトのみ作成
		m_pHpBarObj = transform.FindChild("HpBar2").gameObject;
		// FindChild returns null for a missing child, and .gameObject then throws. The object must
		// therefore carry children named HpBar2, ZocBlock and TypeIcon.
		m_pHpBarObj.SetActive(false);
		m_pZocObject = transform.FindChild("ZocBlock").gameObject;
		m_pZocObject.SetActive(false);
		m_pTypeIconObj = transform.FindChild("TypeIcon").gameObject;
		m_pTypeIconObj.SetActive(false);

		// UI関連初期化
		m_pDialogBoxObj = null;
		m_pDialogBoxMng = null;
		m_pLaboAdvanceMenuObj = null;
		m_pLaboAdvanceMenuMng = null;
		m_pDefenseMenuObj = null;
		m_pDefenseMenuMng = null;
		m_pCursorObj = null;
		m_pControlIconMng = null;
		m_pLoadingObj = null;

		// Only an exact 960x640 screen changes the UI root's manual size here; DisplayScaling sets
		// its own values whenever it is called.
		if(Screen.width == 960 && Screen.height == 640)
		{
			UIRootScale uiRootScale = GameObject.Find("UI").GetComponent<UIRootScale>();
			uiRootScale.manualWidth = 960;
			uiRootScale.manualHeight = 640;
		}

		// シールドタイムの初期化
		m_tShieldDateTime = GetNowTime();
		// バトル制限時間の初期化
		m_tBattleDateTime = GetNowTime();

		// The rental, event and rental-count lists are created only here. AddRentalHeroInfo,
		// ReleaseRentalHeroInfo, AddSpecialEventData and ResetSpecialEventData call Add or Clear
		// on them, so they depend on Awake having run.
		m_pRentalHeroList = new List<RentalHeroInfo>();
		m_pServerRentalHeroList = new List<ServerHeroData>();

		m_pRandomClass = new InuRandom();
		m_pServerNoticeValue = new ServerNoticeValue();
		m_pServerRentalCount = new List<ServerRentalCount>();

		// Assigns the same notice address as the field initialiser, so the value is the same after
		// Awake even if serialized data changed the field.
		m_strNoticeURL = "http://notice-storage.example/notice-stg/index.html";

		m_pSpecialEventList = new List<SpecialEventItem>();
		m_pRankingAnnounceItem = null;
	}

	/// <summary>
	/// Builds default save data first, then initialises the other managers in a fixed order. The
	/// message manager gets the language from system data. Volumes are scaled by 0.01, so a stored
	/// 80 becomes 0.8. The call to DebugFileLoad runs before the managers that follow.
	/// </summary>
	public void Initialize()
	{
		_SetDefaultSaveData();

		if(FacilityDataManager.Instance.DebugFileLoad() == false)
		{
		}
		MessageManager.Instance.Initialize(GetSystemData().GetLanguage());
		SoundManager.Instance.SetVolumeBGM(GetSystemData().bgmVolume * 0.01f);
		SoundManager.Instance.SetVolumeSE(GetSystemData().seVolume * 0.01f);
		CharacterManager.Instance.Initialize();
		SkillManager.Instance.Initialize();
		MonumentManager.Instance.Initialize();
		SpecialDecoManager.Instance.Initialize();
		MagicManager.Instance.Initialize();
		AchievementManager.Instance.Initialize();
		TutorialManager.Instance.Initialize();
		FacilityAutoUpload.Instance.Initialize();
	}

	//! ローカルデータに戻す
	public void SetDefaultSaveData()
	{
		_SetDefaultSaveData();
	}

	/// <summary>
	/// Replaces the player's save data with a fresh local profile: counters, fixed-size achievement
	/// and NPC tables, 350 free crystals, eight starting units, ten heroes, six magics and default
	/// facilities. Level arrays are handed to CharacterManager and MagicManager as they are built,
	/// so those singletons must be reachable. Monument data is added later by AddMonumentData.
	/// </summary>
	private void _SetDefaultSaveData()
	{
		m_pPlayerSaveData = new PlayerSaveData();
		m_pPlayerSaveData.SetPlayerName();
		m_pPlayerSaveData.sLevel		= new NumberInfo(1, 999);
		m_pPlayerSaveData.sHero			= new NumberInfo(100, 100);
		m_pPlayerSaveData.sGold			= new NumberInfo(0, 500);
		m_pPlayerSaveData.sMana			= new NumberInfo(500, 500);
		m_pPlayerSaveData.sResource		= new NumberInfo(69, 1000);
		// Arrays sized 100, 100 and 150. GetNpcTable and SetNpcTable index the last one directly,
		// so valid NPC indexes run from 0 to 149.
		m_pPlayerSaveData.sAchieveOpen	= new int[100];
		m_pPlayerSaveData.sAchieve		= new int[100];
		m_pPlayerSaveData.sNpcTable		= new int[150];
		m_pPlayerSaveData.iFreeCrystal	= 350;
		m_pPlayerSaveData.iCrystal		= 0;

		// チュートリアルを敵ベースから再開するようにした場合はフォートレスのみ所持
		m_pPlayerSaveData.sTutorial[0] = (int)FacilityType.Fortress;

		m_pPlayerSaveData.iTutorialStep = 0;
	// ユニットレベル情報の設定
		m_pPlayerSaveData.pUnitLevel = new UnitLevelInfo[(int)CharacterType.Max];
		// One UnitLevelInfo per CharacterType value below Max, stored at the enum's integer value
		// and initialised at level 0.
		for(int i = 0; i < (int)CharacterType.Max; ++i)
		{
			m_pPlayerSaveData.pUnitLevel[i] = new UnitLevelInfo();
			m_pPlayerSaveData.pUnitLevel[i].Initialize((CharacterType)i, 0);
		}
		CharacterManager.Instance.SetUnitLevelInfo(m_pPlayerSaveData.pUnitLevel);

	// ユニット情報の設定
		m_pPlayerSaveData.pUnit = new List<UnitInfo>();
		m_pPlayerSaveData.pEmployUnit = new List<EmploymentUnitInfo>();
		// Eight starting units, each with zero count, level 0 and not rented. _AddUnitData
		// restores any of the same eight types that loaded data lacks.
		UnitInfo unitInfo = new UnitInfo();
		unitInfo.Initialize(CharacterType.PC_KNIGHT, 0, 0, false);
		m_pPlayerSaveData.pUnit.Add(unitInfo);

		unitInfo = new UnitInfo();
		unitInfo.Initialize(CharacterType.PC_ARCHER, 0, 0, false);
		m_pPlayerSaveData.pUnit.Add(unitInfo);

		unitInfo = new UnitInfo();
		unitInfo.Initialize(CharacterType.PC_SUCCUBUS, 0, 0, false);
		m_pPlayerSaveData.pUnit.Add(unitInfo);

		unitInfo = new UnitInfo();
		unitInfo.Initialize(CharacterType.PC_GOLEM, 0, 0, false);
		m_pPlayerSaveData.pUnit.Add(unitInfo);

		unitInfo = new UnitInfo();
		unitInfo.Initialize(CharacterType.PC_WIZARD, 0, 0, false);
		m_pPlayerSaveData.pUnit.Add(unitInfo);

		unitInfo = new UnitInfo();
		unitInfo.Initialize(CharacterType.PC_DRAGONAR, 0, 0, false);
		m_pPlayerSaveData.pUnit.Add(unitInfo);

		unitInfo = new UnitInfo();
		unitInfo.Initialize(CharacterType.PC_FAIRY, 0, 0, false);
		m_pPlayerSaveData.pUnit.Add(unitInfo);

		unitInfo = new UnitInfo();
		unitInfo.Initialize(CharacterType.PC_CARBUNCLE, 0, 0, false);
		m_pPlayerSaveData.pUnit.Add(unitInfo);

	// ヒーロー情報の設定
		m_pPlayerSaveData.pHero = new List<HeroInfo>();
		m_pPlayerSaveData.pPossessHero = new List<HeroInfo>();
		// Heroes get ids 0 to 9 in the order listed. The purchased-hero list pPossessHero starts
		// empty.
		HeroInfo heroInfo = new HeroInfo();
		heroInfo.Initialize(0, CharacterType.HERO_MASTERKNIGHT);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(1, CharacterType.HERO_BARUKYURIA);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(2, CharacterType.HERO_MASTERMAHO);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(3, CharacterType.HERO_MASTERMICHAEL);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(4, CharacterType.HERO_NIGUGURATOFU_1);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(5, CharacterType.HERO_REDDRAGON);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(6, CharacterType.HERO_LEVIATHAN);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(7, CharacterType.HERO_ECHIDNA);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(8, CharacterType.HERO_VALKYRIE);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		heroInfo = new HeroInfo();
		heroInfo.Initialize(9, CharacterType.HERO_NIGUGURATOFU_2);
		m_pPlayerSaveData.pHero.Add(heroInfo);

		// One MagicLevelInfo per MagicType value below Max, stored at the enum's integer value and
		// initialised at 0.
		m_pPlayerSaveData.pMagicLevel = new MagicLevelInfo[(int)MagicType.Max];
		for(int i = 0; i < (int)MagicType.Max; ++i)
		{
			m_pPlayerSaveData.pMagicLevel[i] = new MagicLevelInfo();
			m_pPlayerSaveData.pMagicLevel[i].Initialize((MagicType)i, 0);
		}
		MagicManager.Instance.SetMagicLevelInfo(m_pPlayerSaveData.pMagicLevel);

	// マジック情報の設定
		m_pPlayerSaveData.pMagic = new List<MagicInfo>();
		// Six starting magics with zero count. When data is loaded, _AddMagicData appends every
		// other non-None type that is missing.
		MagicInfo magicInfo = new MagicInfo();
		magicInfo.Initialize(MagicType.Explosion, 0);
		m_pPlayerSaveData.pMagic.Add(magicInfo);

		magicInfo = new MagicInfo();
		magicInfo.Initialize(MagicType.Rolling, 0);
		m_pPlayerSaveData.pMagic.Add(magicInfo);

		magicInfo = new MagicInfo();
		magicInfo.Initialize(MagicType.ClockUp, 0);
		m_pPlayerSaveData.pMagic.Add(magicInfo);

		magicInfo = new MagicInfo();
		magicInfo.Initialize(MagicType.Typhoon, 0);
		m_pPlayerSaveData.pMagic.Add(magicInfo);

		magicInfo = new MagicInfo();
		magicInfo.Initialize(MagicType.Fever, 0);
		m_pPlayerSaveData.pMagic.Add(magicInfo);

		magicInfo = new MagicInfo();
		magicInfo.Initialize(MagicType.FreshFlash, 0);
		m_pPlayerSaveData.pMagic.Add(magicInfo);

		// 施設情報の設定
		FacilityDataManager.Instance.CreateDefaultSaveData(ref m_pPlayerSaveData.pFactoryData);

		// 記念碑の情報はフォートレスの値に依存しているので
		// スルー（ロードした後に行う）
	}

	//! 敵情報を作成
	public void SetDummyEnemyInfo()
	{
		// Builds an enemy record with a fixed name and fixed counter values. Every other field is
		// left as the PlayerSaveData constructor makes it.
		m_pEnemySaveData = new PlayerSaveData();
		m_pEnemySaveData.SetPlayerName("敵");

		// テスト用敵ステータス
		m_pEnemySaveData.sLevel		= new NumberInfo(2, 2);
		m_pEnemySaveData.sHero		= new NumberInfo(100, 100);
		m_pEnemySaveData.sGold		= new NumberInfo(1000, 1000);
		m_pEnemySaveData.sMana		= new NumberInfo(1000, 1000);
		m_pEnemySaveData.sResource	= new NumberInfo(1000, 1000);
	}

	//! プレイヤー情報を取得
	public PlayerSaveData GetPlayerInfo()
	{
		return m_pPlayerSaveData;
	}

	//! プレイヤー情報の更新
	public void SetPlayerInfo(PlayerSaveData pData)
	{
		// Stores a new PlayerSaveData built from pData. It then merges in missing units and magics
		// and hands the level tables to the managers. Hero timers are brought up from the saved
		// data, rented units are handled, and special decoration entries are merged.
		m_pPlayerSaveData = new PlayerSaveData(pData);
		pData.SetPlayerNameFromBase64(pData.sNameArray);

		_AddUnitData();
		CharacterManager.Instance.SetUnitLevelInfo(m_pPlayerSaveData.pUnitLevel);

		_AddMagicData();
		MagicManager.Instance.SetMagicLevelInfo(m_pPlayerSaveData.pMagicLevel);

		//! 最終ログインからの差分を加算
		if(m_pPlayerSaveData.pHero != null)
		{
			// Null hero lists in the incoming data are skipped rather than created.
			for(int i = 0; i < m_pPlayerSaveData.pHero.Count; i++)
			{
				m_pPlayerSaveData.pHero[i].InitTimeFromData();
			}
		}
		if(m_pPlayerSaveData.pPossessHero != null)
		{
			for(int i = 0; i < m_pPlayerSaveData.pPossessHero.Count; i++)
			{
				m_pPlayerSaveData.pPossessHero[i].InitTimeFromData();
			}
		}

		//レンタル中のものは消す。
		if(m_eBattlePlayType != BattlePlayType.Replay && m_eBattlePlayType != BattlePlayType.Recovery && IsRematchFlag() == false)
		{
			// Rented units are removed only in normal play; replay, recovery and rematch keep
			// them. The backward loop stops RemoveAt from shifting unvisited entries. For example,
			// with units [A, R1, R2], index 2 is removed and then index 1, leaving [A].
			int num = (int)m_pPlayerSaveData.pUnit.Count;

			for(int i = num - 1; i >= 0; --i)
			{
				if(m_pPlayerSaveData.pUnit[i].IsRental())
				{
					m_pPlayerSaveData.pUnit.RemoveAt(i);
				}
			}
		}

		// Special decoration entries are merged after units and magics.
		_AddSpDecoData();
	}

	//! 敵情報を取得
	public PlayerSaveData GetEnemyInfo()
	{
		return m_pEnemySaveData;
	}

	//! 敵プレイヤー情報を設定（リプレイ用）
	public void SetEnemyInfo(PlayerSaveData pData)
	{
		// Enemy data only gets the enemy level table handed to CharacterManager and its hero
		// timers refreshed. No unit, magic, rental or decoration merge happens here.
		m_pEnemySaveData = new PlayerSaveData(pData);
		pData.SetPlayerNameFromBase64(pData.sNameArray);

		CharacterManager.Instance.SetEnemyUnitLevelInfo(m_pEnemySaveData.pUnitLevel);

		//! 最終ログインからの差分を加算
		if(m_pEnemySaveData.pHero != null)
		{
			for(int i = 0; i < m_pEnemySaveData.pHero.Count; i++)
			{
				m_pEnemySaveData.pHero[i].InitTimeFromData();
			}
		}
		if(m_pEnemySaveData.pPossessHero != null)
		{
			for(int i = 0; i < m_pEnemySaveData.pPossessHero.Count; i++)
			{
				m_pEnemySaveData.pPossessHero[i].InitTimeFromData();
			}
		}
	}

	//! 最新データとマージ
	private void _AddUnitData()
	{
		// Each of these eight base unit types must end up with an entry in pUnit; the order here
		// only drives the lookup.
		CharacterType[] checkCharaData = {
			CharacterType.PC_KNIGHT,		CharacterType.PC_ARCHER,		CharacterType.PC_GOLEM,
			CharacterType.PC_DRAGONAR,		CharacterType.PC_WIZARD,		CharacterType.PC_SUCCUBUS,	CharacterType.PC_CARBUNCLE, CharacterType.PC_FAIRY
		};

		int num;
		bool bCheck;
		UnitInfo unitInfo;

		for(int i = 0; i < checkCharaData.Length; i++)
		{
			bCheck = true;
			// The first entry of the type decides. A negative count is reset to 0. When any
			// employment record exists, the count is replaced by that type's number of non-camp
			// records. For example, three non-camp archer records set the archer count to 3.
			for(int k = 0; k < m_pPlayerSaveData.pUnit.Count; k++)
			{
				unitInfo = m_pPlayerSaveData.pUnit[k];
				if(unitInfo.GetCharacterType() == checkCharaData[i])
				{
					bCheck = false;
					if(unitInfo.GetCapacityNum() < 0)
					{
						DebugLog.Log("CharaID:"+(int)unitInfo.GetCharacterType() + "  CapacityNum:"+unitInfo.GetCapacityNum());
						m_pPlayerSaveData.pUnit[k].SetCapacityNum(0);
					}
					if(0 < GetEmploymentUnitCount())
					{
						num = GetEmploymentUnitCount(checkCharaData[i], false);
						if(num != unitInfo.GetCapacityNum())
						{
							DebugLog.Log("CharaID:"+(int)unitInfo.GetCharacterType() + "  SetCapacityNum:"+num);
							m_pPlayerSaveData.pUnit[k].SetCapacityNum(num);
						}
					}
					break;
				}
			}

			// No entry of this type was found, so one is appended with zero count, level 0 and not
			// rented.
			if(bCheck)
			{
				unitInfo = new UnitInfo();
				unitInfo.Initialize(checkCharaData[i], 0, 0, false);
				m_pPlayerSaveData.pUnit.Add(unitInfo);
			}
		}

		// Replay, recovery and rematch return here, keeping the counts merged above.
		if(m_eBattlePlayType == BattlePlayType.Replay || m_eBattlePlayType == BattlePlayType.Recovery)
		{
			return;
		}

		if(m_bRematchFlag) { return; }

		// レンタル情報が無いなら①未セットか②ゲストアカウント引き継ぎ無し
		// その為、ゲストアカウント引き継ぎ無し用にレンタル情報の無いユニットは0をセットしておく。
		if(m_pPlayerSaveData.pEmployUnit == null || m_pPlayerSaveData.pEmployUnit.Count <= 0)
		{
			// With no employment records, every positive count drops to 0 so counts match the
			// empty employment list.
			for(int i = 0; i < m_pPlayerSaveData.pUnit.Count; i++)
			{
				unitInfo = m_pPlayerSaveData.pUnit[i];
				if(unitInfo.GetCapacityNum() > 0)
				{
					unitInfo.SetCapacityNum(0);
					DebugLog.Log("CharaID:"+(int)unitInfo.GetCharacterType() + "  Reset CapacityNum:");
				}
			}
		}

		// レンタル情報が既にある場合に差分情報のチェックをする。
		if(m_pPlayerSaveData.pEmployUnit != null && m_pPlayerSaveData.pEmployUnit.Count > 0)
		{
			EmploymentUnitInfo employmentInfo;
			// Each camp record is switched to non-camp and adds one unit of its type to the owned,
			// non-rented entry; null records are skipped. For example, two camp knight records
			// raise the knight count by 2 and are no longer camp records.
			for(int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
			{
				employmentInfo = m_pPlayerSaveData.pEmployUnit[i];
				if(employmentInfo == null)
				{
					continue;
				}
				if(employmentInfo.IsCamp() == true)
				{
					employmentInfo.SetCamp(false);
					AddEmployUnit(employmentInfo.GetCharacterType(), 1, 0, false);
				}
			}
		}
	}

	//! 最新データとマージ
	private void _AddMagicData()
	{
		bool bCheck;
		MagicInfo magicInfo;
		MagicType eMagicDate;
		// Walks every MagicType below Max except None and appends a zero-count MagicInfo for each
		// type absent from pMagic. Existing entries are left untouched, and pMagic must already be
		// non-null.
		for (int i = 0; i < (int)MagicType.Max; ++i)
		{
			// ナッシングは処理しない
			eMagicDate = (MagicType)i;
			if ((int)eMagicDate == (int)MagicType.None) { continue; }	// continue

			bCheck = true;
			for (int k = 0; k < m_pPlayerSaveData.pMagic.Count; k++)
			{
				magicInfo = m_pPlayerSaveData.pMagic[k];
				if (magicInfo.GetMagicType() == eMagicDate)
				{
					bCheck = false;
					break;
				}
			}

			if (bCheck)
			{
				magicInfo = new MagicInfo();
				magicInfo.Initialize(eMagicDate, 0);
				m_pPlayerSaveData.pMagic.Add(magicInfo);
			}
		}
	}

	//! 最新データとマージ
	public void AddMonumentData()
	{
		// bAdd is set when the monument list starts empty, which forces one new entry per monument
		// type.
		bool bAdd = false;
		bool bUpdate = false;
		if (m_pPlayerSaveData.pMonument.Count == 0)
		{
			bAdd = true;
		}

		MonumentType eType;
		int iFortressLevel = 0;
		// The fortress level comes from the map. The last Fortress found wins, and 0 is used when
		// the map holds none.
		int iFactoryNum = MapManager.Instance.GetFacilityDataCount();
		FacilityItem facilityItem = FacilityItemManager.Instance.GetItem(FacilityType.Fortress);
		FacilityLevelInfo facilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(facilityItem.GetItemID());

		for (int j = 0; j < iFactoryNum; ++j)
		{
			FacilityBaseClass facilityData = MapManager.Instance.GetFacilityData(j);
			if (facilityData.GetFacilityType() != FacilityType.Fortress) { continue; }

			iFortressLevel = facilityData.GetLevel();
		}

		bool bCheck;
		for (int i = 0; i < (int)MonumentType.Max; ++i)
		{
			eType = (MonumentType)i;
			bCheck = true;
			if (eType == MonumentType.None) { continue; }

			int iNum = 0;
			// Each new entry starts at count 0 with a maximum taken from the fortress level.
			// Existing entries keep their maxima here; MonumentInfoMaxUpdate refreshes those.
			int iMaxValue = FacilityItemManager.Instance.GetMonumentMax(iFortressLevel, eType);

			MonumentSaveInfo monumentInfo = new MonumentSaveInfo();
			for (int k = 0; k < m_pPlayerSaveData.pMonument.Count; k++)
			{
				MonumentSaveInfo pInfo = m_pPlayerSaveData.pMonument[k];
				if (pInfo == null) { continue; }
				if (pInfo.GetMonumentType() != eType) { continue; }
				bCheck = false;
			}

			if (bAdd || bCheck)
			{
				monumentInfo.Initialize(eType, iNum, iMaxValue);
				m_pPlayerSaveData.pMonument.Add(monumentInfo);
				bUpdate = true;
			}
		}

		// FacilityAutoUpload is notified only when at least one entry was added.
		if (bUpdate) { FacilityAutoUpload.Instance.AddMonumentData(); }
	}

	//! 最新データとマージ
	private void _AddSpDecoData()
	{
		// Follows the same merge pattern as AddMonumentData, over the facility types that
		// MapManager reports as special decorations. An empty list gets one zero entry per such
		// type, and a non-empty list gets entries only for missing types.
		bool bAdd = false;
		if (m_pPlayerSaveData.pSpDecoData.Count == 0)
		{
			bAdd = true;
		}

		SpDecoSaveInfo saveInfo;
		FacilityType eType;
		bool bCheck;
		for (int i = 0; i < (int)FacilityType.Max; ++i)
		{
			bCheck = true;
			eType = (FacilityType)i;

			// 特殊設置ではなければ処理しない
			if (!(MapManager.Instance.IsSpDeco(eType))) { continue; }	// continue

			for (int k = 0; k < m_pPlayerSaveData.pSpDecoData.Count; k++)
			{
				saveInfo = m_pPlayerSaveData.pSpDecoData[k];
				if (saveInfo == null) { continue; }
				if (saveInfo.GetFacilityType() != eType) { continue; }
				bCheck = false;
			}

			if (bAdd || bCheck)
			{
				saveInfo = new SpDecoSaveInfo();
				saveInfo.Initialize(eType, 0);
				m_pPlayerSaveData.pSpDecoData.Add(saveInfo);
			}
		}
	}

	//! 特殊イベントデータを初期化
	public void ResetSpecialEventData()
	{
		m_pSpecialEventList.Clear();
	}

	//! 特殊イベントデータを追加
	public void AddSpecialEventData(SpecialEventItem pItem)
	{
		// An item is kept only when GetNowTime lies between its start and end, both inclusive. For
		// an item running 10:00 to 12:00, a call at 10:00 or 12:00 adds it, and a call at 9:59 or
		// 12:01 drops it.
		if(GetNowTime() < pItem.GetStartTime())
		{
			return;
		}
		if(pItem.GetEndTime() < GetNowTime())
		{
			return;
		}
		m_pSpecialEventList.Add(pItem);
	}

	//! 特殊イベントデータの数を取得
	public int GetSpecialEventNum()
	{
		return m_pSpecialEventList.Count;
	}

	//! 特殊イベントデータを取得
	public SpecialEventItem GetSpecialEvent(int index)
	{
		// An index outside the list throws ArgumentOutOfRangeException, unlike the monument and
		// decoration getters, which return null.
		return m_pSpecialEventList[index];
	}

	//! Index以外の特殊イベントデータを取得
	public SpecialEventItem GetSpecialEventFromEventID(int eventID)
	{
		// Compares eventID with each item's GetEventVer. The first match is returned, or null when
		// none matches.
		for(int i = 0; i < m_pSpecialEventList.Count; i++)
		{
			if(m_pSpecialEventList[i].GetEventVer() == eventID)
			{
				return m_pSpecialEventList[i];
			}
		}

		return null;
	}

	//! 終了した特殊イベントデータを削除
	public void RenewSpecialEvent()
	{
		// Walks backwards so RemoveAt is safe. Items not yet started or not yet ended are kept,
		// and items whose end time is at or before now are removed.
		for(int i = m_pSpecialEventList.Count - 1; i >= 0; --i)
		{
			if(GetNowTime() < m_pSpecialEventList[i].GetStartTime())
			{
				continue;
			}
			if(GetNowTime() < m_pSpecialEventList[i].GetEndTime())
			{
				continue;
			}
			m_pSpecialEventList.RemoveAt(i);
		}
	}

	//! ランキング発表されているか判定
	public bool IsRankingAnnounce()
	{
		if(m_pRankingAnnounceItem == null)
		{
			return false;
		}
		return true;
	}

	//! ランキング発表情報の設定
	public void SetRankingAnnounceItem(RankingAnnounceItem pItem)
	{
		m_pRankingAnnounceItem = pItem;
	}

	//! ランキング発表情報の取得
	public RankingAnnounceItem GetRankingAnnounceItem()
	{
		return m_pRankingAnnounceItem;
	}

	//! ランキング結果画面の表示
	public void ShowRankingAnnounceMenu()
	{
		// Instantiates the prefab under UI/Camera/Anchor and resets local position and scale to
		// the anchor's origin and unit size. It keeps the manager so IsCloseRankingAnnounceMenu
		// can poll it.
		m_pRankingAnnounceObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/RankingAnnounce"));
		m_pRankingAnnounceObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pRankingAnnounceObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pRankingAnnounceObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pRankingAnnounceMng = m_pRankingAnnounceObj.GetComponent<RankingAnnounceManager>();
		m_pRankingAnnounceMng.Initialize();
	}

	//! ランキング結果画面が終了されたかのチェック
	public bool IsCloseRankingAnnounceMenu()
	{
		// Requires ShowRankingAnnounceMenu to have run; after ReleaseRankingAnnounceMenu the
		// manager reference is null.
		return m_pRankingAnnounceMng.IsClose();
	}

	//! ランキング結果画面の終了
	public void ReleaseRankingAnnounceMenu()
	{
		if(m_pRankingAnnounceObj != null)
		{
			Destroy(m_pRankingAnnounceObj);
		}
		m_pRankingAnnounceObj = null;
		m_pRankingAnnounceMng = null;
	}

	//! 現在の雇用ユニットリストを取得
	public List<EmploymentUnitInfo> GetEmploymentUnitList()
	{
		return m_pPlayerSaveData.pEmployUnit;
	}

	//! 雇用ユニットを取得
	public int GetEmploymentUnitCount()
	{
		// A null employment list counts as zero. The counting overloads below rely on this to loop
		// zero times.
		if(m_pPlayerSaveData.pEmployUnit == null)
		{
			return 0;
		}
		return m_pPlayerSaveData.pEmployUnit.Count;
	}
	//! 雇用ユニットを取得
	//! 0:陣地へ派遣、１：陣地から帰還
	public int GetEmploymentUnitCount(bool bCamp)
	{
		// Counts records whose IsCamp equals bCamp, reading each one through GetEmploymentUnit by
		// index.
		int iNumber = 0;
		for(int i = 0; i < GetEmploymentUnitCount(); i++)
		{
			EmploymentUnitInfo pInfo = GetEmploymentUnit(i);
			if(pInfo.IsCamp() == bCamp)
			{
				iNumber++;
			}
		}
		return iNumber;
	}

	//! 指定ユニットの雇用ユニットを取得
	//! 0:陣地へ派遣、１：陣地から帰還
	public int GetEmploymentUnitCount(CharacterType eType, bool bCamp)
	{
		// Counts records matching both the character type and the camp flag. _AddUnitData uses it
		// with false to size each unit entry.
		int iNumber = 0;
		for(int i = 0; i < GetEmploymentUnitCount(); i++)
		{
			EmploymentUnitInfo pInfo = GetEmploymentUnit(i);
			if(pInfo.GetCharacterType() == eType && pInfo.IsCamp() == bCamp)
			{
				iNumber++;
			}
		}
		return iNumber;
	}
	//! 雇用ユニットを追加
	public void AddEmploymentUnit(CharacterType eType)
	{
		// Appends a new record for the type; the employment list must already exist.
		EmploymentUnitInfo pInfo = new EmploymentUnitInfo();
		pInfo.Initalize(eType);
		m_pPlayerSaveData.pEmployUnit.Add(pInfo);
	}

	//! 指定した雇用ユニットを取得する
	public EmploymentUnitInfo GetEmploymentUnit(int index)
	{
		// An index at or past the end gives null; a negative index reaches the list indexer and
		// throws.
		if(m_pPlayerSaveData.pEmployUnit.Count <= index)
		{
			return null;
		}
		return m_pPlayerSaveData.pEmployUnit[index];
	}

	//! 指定したキャラクターの雇用ユニットを取得
	//! 検証用			兵舎にの雇用ユニットと同じようにする
	public EmploymentUnitInfo GetEmploymentUnit(CharacterType eType)
	{
		for(int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
		{
			EmploymentUnitInfo pInfo = m_pPlayerSaveData.pEmployUnit[i];
			if(pInfo.GetCharacterType() == eType)
			{
				return pInfo;
			}
		}
		return null;
	}

	//! 指定したキャラクターの雇用ユニットを取得
	//! ※bReverseがfalseなら前方検索、indexを取る
	public	EmploymentUnitInfo	GetEmploymentUnit(CharacterType eType, bool bCamp, bool bReverse = false)
	{
		// With bReverse false, the first match scanning from index 0 is returned; with true, the
		// last match scanning from the end. Null is returned when nothing matches.
		if (false == bReverse)
		{
			for(int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
			{
				EmploymentUnitInfo pInfo = m_pPlayerSaveData.pEmployUnit[i];
				if(pInfo.GetCharacterType() == eType && pInfo.IsCamp() == bCamp)
				{
					return pInfo;
				}
			}
		}
		else
		{
			for(int i = m_pPlayerSaveData.pEmployUnit.Count - 1; 0 <= i; --i)
			{
				EmploymentUnitInfo pInfo = m_pPlayerSaveData.pEmployUnit[i];
				if(pInfo.GetCharacterType() == eType && pInfo.IsCamp() == bCamp)
				{
					return pInfo;
				}
			}
		}
		return null;
	}

	//! 指定した雇用ユニットを取得
	//! 0:陣地へ派遣、１：陣地から帰還
	//! consider 陣地の雇用ユニットと同じようにしている
	public EmploymentUnitInfo GetEmploymentUnit(int iIndex, bool bCamp)
	{
		// iIndex counts only records with the given camp flag. For example, in [camp, field, camp]
		// with bCamp true, iIndex 1 returns the third record.
		int iNumber = 0;
		for(int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
		{
			EmploymentUnitInfo pInfo = GetEmploymentUnit(i);
			if(pInfo.IsCamp() == bCamp)
			{
				if(iNumber == iIndex)
				{
					return pInfo;
				}
				iNumber++;
			}
		}
		return null;
	}

	public int GetEmploymentUnitIndex(CharacterType eType, bool bCamp)
	{
		// Returns the position in the full list, not among filtered records, or -1 when nothing
		// matches.
		for(int i = 0; i < m_pPlayerSaveData.pEmployUnit.Count; i++)
		{
			EmploymentUnitInfo pInfo = m_pPlayerSaveData.pEmployUnit[i];
			if(pInfo.GetCharacterType() == eType && pInfo.IsCamp() == bCamp)
			{
				return i;
			}
		}
		return -1;
	}

	//! 雇用ユニットを減らす
	public void SubEmploymentUnit(int index)
	{
		m_pPlayerSaveData.pEmployUnit.RemoveAt(index);
	}

	public int GetAttackUpValue()
	{
		return m_pPlayerSaveData.iAttackUp;
	}

	public void SetAttackUpValue(int iValue)
	{
		m_pPlayerSaveData.iAttackUp = iValue;
	}

	//! 記念碑データを取得
	//! ※ブレイブコイン専用
	public	List<MonumentSaveInfo>	GetMonumentSaveData()
	{
		return m_pPlayerSaveData.pMonument;
	}

	public int GetMonumentSaveInfoCount()
	{
		return m_pPlayerSaveData.pMonument.Count;
	}

	public MonumentSaveInfo GetMonumentSaveInfo(int index)
	{
		// A negative or too-large index gives null, so callers can loop without their own bounds
		// checks.
		if(index < 0 || m_pPlayerSaveData.pMonument.Count <= index)
		{
			return null;
		}
		return m_pPlayerSaveData.pMonument[index];
	}

	public MonumentSaveInfo GetMonumentSaveInfo(MonumentType eType)
	{
		int iNum = GetMonumentSaveInfoCount();
		for(int i = 0; i < iNum; i++)
		{
			MonumentSaveInfo pInfo = GetMonumentSaveInfo(i);
			if(pInfo == null) { continue; }
			if(pInfo.GetMonumentType() != eType) { continue; }
			return pInfo;
		}
		return null;
	}

	public	void	AddMonumentNum(MonumentSaveInfo pInfo)
	{
		if(pInfo == null) { return; }
		// Adds exactly one; a null info is ignored.
		pInfo.AddNum(1);
	}

	public	void	AddMonumentNum(MonumentType eType)
	{
		// Only the first monument entry of the type is increased.
		int iNum = GetMonumentSaveInfoCount();
		for(int i = 0; i < iNum; i++)
		{
			MonumentSaveInfo pInfo = GetMonumentSaveInfo(i);
			if(pInfo == null) { continue; }
			if(pInfo.GetMonumentType() != eType) { continue; }
			AddMonumentNum(pInfo);
			return;
		}
	}

	public void MonumentInfoMaxUpdate()
	{
		// 拠点データから拠点レベルを取得
		FacilityBaseClass pFactoryData = MapManager.Instance.GetFacilityData(FacilityType.Fortress);
		// Without a fortress on the map, every maximum stays as it is.
		if(pFactoryData == null) { return; }
	    int fortressLevel = pFactoryData.GetLevel();

		// データは自由用
		int num = GetMonumentSaveInfoCount();
		for(int i = 0; i < num; i++)
		{
			MonumentSaveInfo pInfo = GetMonumentSaveInfo(i);
			if(pInfo == null) { continue; }
			// Each entry's maximum is recomputed from the current fortress level, so monuments
			// added earlier pick up new limits.
			int iMaxValue = FacilityItemManager.Instance.GetMonumentMax(fortressLevel, pInfo.GetMonumentType());
			pInfo.SetMax(iMaxValue);
		}
	}

	//! SpDecoのデータを取得
	public List<SpDecoSaveInfo> GetSpDecoSaveInfoList()
	{
		return m_pPlayerSaveData.pSpDecoData;
	}

	public int GetSpDecoSaveInfoNum()
	{
		return m_pPlayerSaveData.pSpDecoData.Count;
	}

	public SpDecoSaveInfo GetSpDecoSaveInfo(int index)
	{
		if(index < 0 || m_pPlayerSaveData.pSpDecoData.Count <= index)
		{
			return null;
		}
		return m_pPlayerSaveData.pSpDecoData[index];
	}

	public SpDecoSaveInfo GetSpDecoSaveInfo(FacilityType eType)
	{
		for(int i = 0; i < m_pPlayerSaveData.pSpDecoData.Count; i++)
		{
			SpDecoSaveInfo pInfo = m_pPlayerSaveData.pSpDecoData[i];
			if(pInfo.GetFacilityType() == eType)
			{
			   return pInfo;
			}
		}
		return null;
	}

	//! SpDecoの配置(解除)用のデータを取得
	public List<SpDecoSaveInfo> GetSpDecoPutData()
	{
		return m_pPlayerSaveData.pSpDecoPutData;
	}

	//! SpDecoの配置(解除)用のデータ登録用処理
	public void InitSpDecoNumList()
	{
		// Replaces the placement list with one zero entry per special decoration type, so
		// SetSpDecoNumList and GetSpDecoNumList find an entry for each such type.
		m_pPlayerSaveData.pSpDecoPutData = new List<SpDecoSaveInfo>();
		for (int i = 0; i < (int)FacilityType.Max; ++i)
		{
			FacilityType eType = (FacilityType)i;
			if (false == MapManager.Instance.IsSpDeco(eType)) { continue; }

			SpDecoSaveInfo pInfo = new SpDecoSaveInfo();
			pInfo.Initialize(eType, 0);
			m_pPlayerSaveData.pSpDecoPutData.Add(pInfo);
		}
	}

	//! SpDecoの配置(解除)数設定処理
	public	void	SetSpDecoNumList(FacilityType eType, int iNum)
	{
		// Sets only the first entry of the type; a type with no entry is ignored.
		for (int i = 0; i < m_pPlayerSaveData.pSpDecoPutData.Count; ++i)
		{
			SpDecoSaveInfo saveInfo = m_pPlayerSaveData.pSpDecoPutData[i];
			if (null == saveInfo) { continue; }

			if (saveInfo.GetFacilityType() != eType) { continue; }
			saveInfo.SetNum(iNum);
			return;
		}
	}

	//! SpDecoの配置(解除)数取得処理
	public	int	GetSpDecoNumList(FacilityType eType)
	{
		// Returns 0 when no entry of the type exists.
		for (int i = 0; i < m_pPlayerSaveData.pSpDecoPutData.Count; ++i)
		{
			SpDecoSaveInfo saveInfo = m_pPlayerSaveData.pSpDecoPutData[i];
			if (null == saveInfo) { continue; }

			if (saveInfo.GetFacilityType() != eType) { continue; }
			return saveInfo.GetNum();
		}
		return 0;
	}

	//! 攻枠稼働数を設定する。
	public void SetOffenceCapacity(int iVal)
	{
		m_iOffenceCapacity = iVal;
	}

	//! 攻枠稼働数を再チェックする。
	public void UpdateOffenceCapacity()
	{
		// Sums the level table's PramB value over every GuardCamp on the map and skips null
		// facilities. For example, two camps whose levels give 3 and 5 yield 8.
		int iFacilityLength = MapManager.Instance.GetFacilityDataCount();
		int iVal = 0;

		for(int i = 0; i < iFacilityLength; i++)
		{
			FacilityBaseClass pFactoryData = MapManager.Instance.GetFacilityData(i);
			if(pFactoryData == null)
			{
				continue;
			}

			if(pFactoryData.GetFacilityType() != FacilityType.GuardCamp)
			{
				continue;
			}

			FacilityItem facilityItem = FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
			FacilityLevelInfo facilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(facilityItem.GetItemID());
			FacilityLevelItem facilityLevelItem = facilityLevelInfo.GetItem(pFactoryData.GetLevel());
			iVal += facilityLevelItem.GetPramB();
		}
		m_iOffenceCapacity = iVal;
	}

	//! 拠点データから攻枠稼働数を取得する
	public void FacilityDataOffenceCapacity()
	{
		// Computes the same sum as UpdateOffenceCapacity, but reads the saved facility items
		// instead of MapManager's live facilities.
		int  iCapacity = 0;
		m_iOffenceCapacity = 0;

		FacilitySaveItem saveItem;
		FacilityBaseSaveData saveData;
	    FacilityItem facilityItem = FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
	    FacilityLevelInfo facilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(facilityItem.GetItemID());

	    List<FacilitySaveItem> saveItemList = GetFactoryList();

		for(int i = 0; i < saveItemList.Count; i++)
		{
			saveItem = saveItemList[i];
			saveData = new FacilityBaseSaveData(saveItem.GetData());
			if(saveData.GetFacilityType() != FacilityType.GuardCamp)
			{
				continue;
			}
			FacilityLevelItem facilityLevelItem = facilityLevelInfo.GetItem(saveData.GetLevel());
			iCapacity += facilityLevelItem.GetPramB();
		}
		m_iOffenceCapacity = iCapacity;
	}

	//! 攻枠稼働数を取得する
	//! ※サーバのやり取りや表示だけに使用する。
	public int GetOffenceCapacity()
	{
		return m_iOffenceCapacity;
	}
	//! 渡したVector3の値を四捨五入した値を返す
	public Vector3 RoundVecotr3(Vector3 inVec)
	{
		// Mathf.Round sends halves to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
		Vector3 outVec = new Vector3(Mathf.Round(inVec.x), Mathf.Round(inVec.y), Mathf.Round(inVec.z));
		return outVec;
	}

	///************************
	/// プレイヤー情報の受け渡し

	//! プレイヤー名を取得
	public string GetUserName()
	{
		return m_pPlayerSaveData.GetPlayerName();
	}

	//! お金の情報を取得
	public NumberInfo GetGoldValue()
	{
		return m_pPlayerSaveData.sGold;
	}

	//! マナの情報を取得
	public NumberInfo GetManaValue()
	{
		return m_pPlayerSaveData.sMana;
	}

	//! リソースの情報を取得
	public NumberInfo GetResourceInfoValue()
	{
		return m_pPlayerSaveData.sResource;
	}

	//! 資源情報のゲージ比を取得
	// 資金、マナ、雇用兵にしか使用しないと思うが、全資源/資源の最大値の合計で比率を取得
	public	float	GetAllResourceRatio()
	{
		// Pools gold, mana and resource. For example, values 100, 200 and 300 against maxima 500,
		// 500 and 1000 give 600/2000 = 0.3. Float division means all-zero maxima give NaN or
		// Infinity rather than an exception.
		float fTotalMaxValue = 0.0f;
		float fTotalValue = 0.0f;
		fTotalMaxValue += GetGoldValue().GetMaxValue();
		fTotalValue += GetGoldValue().GetValue();

		fTotalMaxValue += GetManaValue().GetMaxValue();
		fTotalValue += GetManaValue().GetValue();

		fTotalMaxValue += GetResourceInfoValue().GetMaxValue();
		fTotalValue += GetResourceInfoValue().GetValue();

		return fTotalValue / fTotalMaxValue;
	}

	//! プレイヤー（拠点）レベルを取得
	public NumberInfo GetLevelValue()
	{
		return m_pPlayerSaveData.sLevel;
	}

	//! ヒーローの情報を取得
	public NumberInfo GetHeroValue()
	{
		return m_pPlayerSaveData.sHero;
	}

	//! クリスタルの情報を取得
	public int GetCrystalValue()
	{
		// The total counts paid and free crystals together; IsSufficientAssetCost checks crystal
		// costs against this sum.
		return m_pPlayerSaveData.iCrystal + m_pPlayerSaveData.iFreeCrystal;
	}

	//! 無料クリスタルの値を取得
	public int GetFreeCrystalValue()
	{
		return m_pPlayerSaveData.iFreeCrystal;
	}

	//! ワーカーの情報を取得
	public NumberInfo GetWorkerValue()
	{
		return m_pPlayerSaveData.sWorker;
	}

	//! スライムの最終所持取得日時を保存
	public void SetSlimeLastDate(SlimeType eSlimeType, DateTime date)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			// Stored as DateTime.ToBinary text, which GetSlimeLastDate parses back with
			// FromBinary. Other slime types are ignored.
			m_pPlayerSaveData.sSlimeLastTime = date.ToBinary().ToString();
			break;
		case SlimeType.Red:
			m_pPlayerSaveData.sRedSlimeLastTime = date.ToBinary().ToString();
			break;
		case SlimeType.Gold:
			m_pPlayerSaveData.sGoldSlimeLastTime = date.ToBinary().ToString();
			break;
		}
	}

	//! スライムの最終所持取得日時を取得
	public DateTime GetSlimeLastDate(SlimeType eSlimeType)
	{
		DateTime date;
		// Unknown slime types return this default value, DateTime.MinValue.
		date = new DateTime();

		switch(eSlimeType)
		{
		case SlimeType.Blue:
			// An empty string is first replaced by now minus one interval, so with the default
			// three hours a fresh record reads as three hours ago. The value is then parsed from
			// the stored text; text that is not an integer throws FormatException.
			if(m_pPlayerSaveData.sSlimeLastTime == String.Empty)
			{
				date = GetNowTime().Subtract(m_tSlimeInterval);
				m_pPlayerSaveData.sSlimeLastTime = date.ToBinary().ToString();
			}
			date = DateTime.FromBinary(Int64.Parse(m_pPlayerSaveData.sSlimeLastTime));
			break;
		case SlimeType.Red:
			if(m_pPlayerSaveData.sRedSlimeLastTime == String.Empty)
			{
				date = GetNowTime().Subtract(m_tRedSlimeInterval);
				m_pPlayerSaveData.sRedSlimeLastTime = date.ToBinary().ToString();
			}
			date = DateTime.FromBinary(Int64.Parse(m_pPlayerSaveData.sRedSlimeLastTime));
			break;
		case SlimeType.Gold:
			if(m_pPlayerSaveData.sGoldSlimeLastTime == String.Empty)
			{
				date = GetNowTime().Subtract(m_tGoldSlimeInterval);
				m_pPlayerSaveData.sGoldSlimeLastTime = date.ToBinary().ToString();
			}
			date = DateTime.FromBinary(Int64.Parse(m_pPlayerSaveData.sGoldSlimeLastTime));
			break;
		}

		return date;
	}
	//! 所持スライム数を取得
	public int GetSlimeNum(SlimeType eSlimeType)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			return m_pPlayerSaveData.pSlimeList.Count;
		case SlimeType.Red:
			return m_pPlayerSaveData.pRedSlimeList.Count;
		case SlimeType.Gold:
			return m_pPlayerSaveData.pGoldSlimeList.Count;
		default:
			return 0;
		}
	}

	//! スライムデータを取得
	public SlimeRetentionInfo GetSlimeInfo(SlimeType eSlimeType, int index)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			// Unknown types give null; an index outside the chosen list throws.
			return m_pPlayerSaveData.pSlimeList[index];
		case SlimeType.Red:
			return m_pPlayerSaveData.pRedSlimeList[index];
		case SlimeType.Gold:
			return m_pPlayerSaveData.pGoldSlimeList[index];
		default:
			return null;
		}
	}

	//! スライムデータを追加
	public void AddSlimeInfo(SlimeType eSlimeType, SlimeRetentionInfo pVal)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			m_pPlayerSaveData.pSlimeList.Add(pVal);
			break;
		case SlimeType.Red:
			m_pPlayerSaveData.pRedSlimeList.Add(pVal);
			break;
		case SlimeType.Gold:
			m_pPlayerSaveData.pGoldSlimeList.Add(pVal);
			break;
		}
	}

	//! スライムデータを削除
	public void RemoveSlimeInfo(SlimeType eSlimeType, SlimeRetentionInfo pVal)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			// List.Remove drops the first equal item and does nothing when the item is absent.
			m_pPlayerSaveData.pSlimeList.Remove(pVal);
			break;
		case SlimeType.Red:
			m_pPlayerSaveData.pRedSlimeList.Remove(pVal);
			break;
		case SlimeType.Gold:
			m_pPlayerSaveData.pGoldSlimeList.Remove(pVal);
			break;
		}
	}

	//! スライム所持最大数
	public void SetSlimeMaxNum(SlimeType eSlimeType, int iValue)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			m_iSlimeMax = iValue;
			break;
		case SlimeType.Red:
			m_iRedSlimeMax = iValue;
			break;
		case SlimeType.Gold:
			m_iGoldSlimeMax = iValue;
			break;
		}
	}
	//! スライム所持最大数
	public int GetSlimeMaxNum(SlimeType eSlimeType)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			return m_iSlimeMax;
		case SlimeType.Red:
			return m_iRedSlimeMax;
		case SlimeType.Gold:
			return m_iGoldSlimeMax;
		default:
			return 0;
		}
	}

	//!　スライム生成設定
	public void SetSlimeEmergenceCoefficient(SlimeType eSlimeType, float fValue)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			m_fSlimeEmergenceCoefficient = fValue;
			break;
		case SlimeType.Red:
			m_fRedSlimeEmergenceCoefficient = fValue;
			break;
		case SlimeType.Gold:
			m_fGoldSlimeEmergenceCoefficient = fValue;
			break;
		}
	}

	//! スライム生成設定
	public float GetSlimeEmergenceCoefficient(SlimeType eSlimeType)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			return m_fSlimeEmergenceCoefficient;
		case SlimeType.Red:
			return m_fRedSlimeEmergenceCoefficient;
		case SlimeType.Gold:
			return m_fGoldSlimeEmergenceCoefficient;
		default:
			return 0.0f;
		}
	}

	//! スライム取得割合（%）
	//! 掛けるだけ
	public void SetSlimeGetCoefficient(SlimeType eSlimeType, float fValue)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			m_fSlimeGetCoefficient = fValue;
			break;
		case SlimeType.Red:
			m_fRedSlimeGetCoefficient = fValue;
			break;
		case SlimeType.Gold:
			m_fGoldSlimeGetCoefficient = fValue;
			break;
		}
	}

	//! スライム取得割合（%）
	public float GetSlimeGetCoefficient(SlimeType eSlimeType)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			return m_fSlimeGetCoefficient;
		case SlimeType.Red:
			return m_fRedSlimeGetCoefficient;
		case SlimeType.Gold:
			return m_fGoldSlimeGetCoefficient;
		default:
			return 0.0f;
		}
	}

	//! スライムの生成間隔
	public void SetSlimeInterval(SlimeType eSlimeType, int iValue)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			// iValue is a number of hours; for example, 6 gives a six-hour TimeSpan.
			m_tSlimeInterval = new System.TimeSpan(iValue, 0, 0);
			break;
		case SlimeType.Red:
			m_tRedSlimeInterval = new System.TimeSpan(iValue, 0, 0);
			break;
		case SlimeType.Gold:
			m_tGoldSlimeInterval = new System.TimeSpan(iValue, 0, 0);
			break;
		}
	}

	//! スライム生成時間取得
	public System.TimeSpan GetSlimeInterval(SlimeType eSlimeType)
	{
		switch(eSlimeType)
		{
		case SlimeType.Blue:
			return m_tSlimeInterval;
		case SlimeType.Red:
			return m_tRedSlimeInterval;
		case SlimeType.Gold:
			return m_tGoldSlimeInterval;
		default:
			// Unknown types get three hours, the same as the field defaults.
			return new System.TimeSpan(3, 0, 0);
		}
	}

	//! 強制お知らせ通知設定
	public bool ForceNoticeFlag
	{
		get{ return m_bForceNoticeFlag; }
		set{ m_bForceNoticeFlag = value; }
	}

	//! お知らせURL設定
	public string NoticeURL
	{
		get{ return m_strNoticeURL; }
		set{ m_strNoticeURL = value; }
	}

	//! 施設データを取得
	public List<FacilitySaveItem> GetFactoryList()
	{
		return m_pPlayerSaveData.pFactoryData;
	}

	//--------------------------------------------------------------
	// ストレージ
	//! ストレージアイテム取得
	public	List<StorageSaveItem>	GetStorageList()
	{
		return m_pPlayerSaveData.pStorageData;
	}

	//! ストレージアイテム取得
	public int GetStorageItemNum()
	{
		return m_pPlayerSaveData.pStorageData.Count;
	}

	//! ストレージアイテム取得
	public StorageSaveItem GetStorageItem(int index)
	{
		int iMax = GetStorageItemNum();
		if(iMax <= index) { return null; }
		return m_pPlayerSaveData.pStorageData[index];
	}

	//! ストレージアイテム登録処理
	public void AddStorageItem(FacilityBaseClass pBase)
	{
		// Looks for a stack with the same facility type, level and trap-use flag, plus the
		// decoration and monument rules below. A match is raised by one. Otherwise a new item is
		// appended with the object's type, level, effect end time, trap flag and monument type.
		int iMax = GetStorageItemNum();
		bool bCheck = false;
		StorageSaveItem pItemData = null;

		// 記念碑の場合に、種類が必要になるので、退避
		MonumentType eMonumentType = MonumentType.None;
		// The monument type is read up front because the new-item constructor needs it;
		// non-monuments pass None.
		if (pBase.IsMonumentObject())
		{
		    MonumentClass pMonument = (MonumentClass)pBase;
			eMonumentType = pMonument.GetMonumentType();
		}

		for(int i = 0; i < iMax; ++i)
		{
			pItemData = GetStorageItem(i);
			if(pItemData.GetFacilityType() != pBase.GetFacilityType())
			{
				continue;
			}
			if(pItemData.GetLevel() != pBase.GetLevel())
			{
				continue;
			}
			if(pItemData.IsUse() != pBase.IsTrapUse())
			{
				continue;
			}
			//! trueの場合は効果時間中
			if(MapManager.Instance.IsFacilityDecoType(pBase.GetFacilityType()))
			{
				// For decoration types, special decorations never join an existing stack. Ordinary
				// decorations join one only after their effect end time, because while GetNowTime
				// is earlier the candidate is skipped.
				if (pBase.IsSpDecoObject() == false)
				{
				    DecoEffectInfo decoEfectInfo = FacilityItemManager.Instance.GetDecoEffectInfo(pBase.GetFacilityType());
				    DecoEffectItem decoEfectItem = decoEfectInfo.GetLevelItem(pBase.GetLevel());
					if(instance.GetNowTime() < pBase.GetEndEffectTime())
					{
						continue;
					}
				}
				else
				{
					continue;
				}
			}

			// Monuments join a stack only with the same monument type and only once their time has
			// ended.
			if(pBase.IsMonumentObject())
			{
		        MonumentClass monumentData = (MonumentClass)pBase;
				if(pItemData.GetMonumentType() != monumentData.GetMonumentType())
				{
					continue;
				}
				if(monumentData.IsEndTime() == false)
				{
					continue;
				}
			}

			bCheck = true;
			break;
		}

		if(bCheck)
		{
			pItemData.AddNum();
		}
		else
		{
			pItemData = new StorageSaveItem(pBase.GetFacilityType(), pBase.GetLevel(), pBase.GetEndEffectTime(), pBase.IsTrapUse(), eMonumentType);
			m_pPlayerSaveData.pStorageData.Add(pItemData);
		}
	}

	//! ストレージアイテム削除処理
	public void SubStorageItem(int index)
	{
		// Lowers one stack by one and removes it when its count reaches 0 or less. An index equal
		// to the count passes this check, but GetStorageItem then returns null and the method
		// exits.
		if(GetStorageItemNum() < index) { return; }
		StorageSaveItem pItem = GetStorageItem(index);
		if(pItem == null) { return; }
		pItem.SubNum();
		if(pItem.GetNum() <= 0)
		{
			// 一括管理は避けたいので、GetStorageListを使っているが
			// clientがデータを変更するようになったら、メソッドを作る
			m_pPlayerSaveData.pStorageData.Remove(pItem);
		}
	}

	public void SubStorageItem(FacilityType eType, int iLevel)
	{
		int iMax = GetStorageItemNum();
		StorageSaveItem pItemData = null;
		// Only the first stack whose type and level both match is lowered, and the loop stops
		// there.
		for(int i = 0; i < iMax; ++i)
		{
			pItemData = GetStorageItem(i);
			if(pItemData.GetFacilityType() != eType)
			{
				continue;
			}
			if(pItemData.GetLevel() != iLevel)
			{
				continue;
			}
			pItemData.SubNum();
			break;
		}

		if(pItemData != null && pItemData.GetNum() <= 0)
		{
			// 一括管理は避けたいので、GetStorageListを使っているが
			// clientがデータを変更するようになったら、メソッドを作る
			m_pPlayerSaveData.pStorageData.Remove(pItemData);
		}
	}

	//! NPCのIDテーブルを取得
	public int[] GetNpcTable()
	{
		return m_pPlayerSaveData.sNpcTable;
	}

	//! NPCのIDテーブルを取得
	//! ステージ一覧専用
	public int GetNpcTable(int index)
	{
		return m_pPlayerSaveData.sNpcTable[index];
	}

	//! NPCのIDテーブルを設定
	public void SetNpcTable(int index, int iSuppressionValue, bool bFortressBreak)
	{
		// A stage already marked complete never changes. Otherwise the status depends on
		// suppression and fortress break: 100 or more is CompleteStage; 50 or more with a break is
		// ReleaseStage2; either one alone is ReleaseStage; else NewStage. For example, 60 without
		// a break gives ReleaseStage. A status is written only when its integer value exceeds the
		// stored one.
		NpcReleaseStatus eStatus = NpcReleaseStatus.NewStage;
		if(m_pPlayerSaveData.sNpcTable[index] == (int)NpcReleaseStatus.CompleteStage)
		{
			return;
		}

		if(iSuppressionValue >= 100)
		{
			eStatus = NpcReleaseStatus.CompleteStage;
		}
		else if(iSuppressionValue >= 50 && bFortressBreak == true)
		{
			eStatus = NpcReleaseStatus.ReleaseStage2;
		}
		else if(iSuppressionValue >= 50 || bFortressBreak == true)
		{
			eStatus = NpcReleaseStatus.ReleaseStage;
		}

		//! 一番進行度が進んでいるものにする。(戦滅＞拠点破壊＞50%を超えた)
		if(m_pPlayerSaveData.sNpcTable[index] < (int)eStatus)
		{
			m_pPlayerSaveData.sNpcTable[index] = (int)eStatus;
		}

		//! 既に完了なら救う敬語
		if(eStatus == NpcReleaseStatus.CompleteStage)
		{
			m_pPlayerSaveData.sNpcTable[index] = (int)NpcReleaseStatus.CompleteStage;
		}
	}

	//! NPCのIDテーブルを設定
	public void SetNpcTable(int index, NpcReleaseStatus eType)
	{
		// Writes directly, with no comparison to the stored stage, so it can also set a lower
		// status.
		m_pPlayerSaveData.sNpcTable[index] = (int)eType;
	}

	//! NPCの残り戦滅ステージ情報を取得
	public int GetRemainingCompleteNpcState()
	{
		int value = 0;

		// Counts CompleteStage among the first 29 entries and returns how many of those 29 are not
		// complete; for example, 20 complete gives 9.
		for(int i = 0; i < 29; ++i)
		{
			if(GetNpcTable(i) == (int)NpcReleaseStatus.CompleteStage)
			{
				++value;
			}
		}

		return 29 - value;
	}

	//! 加算処理を行う
	//! 資源の場合は溢れる分のを返す
	public int AddAssetCost(AssetCostKind eCostKind, int iValue)
	{
		// Gold, mana and resource return whatever NumberInfo.AddValue returns. Crystals add to
		// free crystals, and the assignment's value, the new free total, is returned. Other kinds
		// return 0. Every call refreshes the facility upgrade icons.
		int iOver = 0;
		if(eCostKind == AssetCostKind.Gold)
		{
			iOver = GetGoldValue().AddValue(iValue);
		}
		else if(eCostKind == AssetCostKind.Mana)
		{
			iOver = GetManaValue().AddValue(iValue);
		}
		else if(eCostKind == AssetCostKind.Crystal)
		{
			iOver = m_pPlayerSaveData.iFreeCrystal += iValue;

		}
		else if(eCostKind == AssetCostKind.Resource)
		{
			iOver = GetResourceInfoValue().AddValue(iValue);
		}

		MapManager.Instance.UpdateFacilityUpgradeIcon();
		return iOver;
	}

	//! クリスタルの加算処理
	public void AddPaymentCrystal(int iValue)
	{
		m_pPlayerSaveData.iCrystal += iValue;
		MapManager.Instance.UpdateFacilityUpgradeIcon();
	}

	//! 加算処理が可能か確認する(資源)
	public bool FullCheckAssetCost(AssetCostKind eCostKind, int iValue)
	{
		// Returns true when adding iValue would push the amount past its maximum. For example,
		// gold 450 of 500 plus 60 gives 510, so true; exactly reaching 500 gives false. Crystals
		// always return false.
		bool bCheck = false;

		int iValue1 = 0;
		int iValue2 = 0;
		if(eCostKind == AssetCostKind.Gold)
		{
			iValue1 = GetGoldValue().GetValue();
			iValue2 = GetGoldValue().GetMaxValue();
		}
		else if(eCostKind == AssetCostKind.Mana)
		{
			iValue1 = GetManaValue().GetValue();
			iValue2 = GetManaValue().GetMaxValue();
		}
		else if(eCostKind == AssetCostKind.Resource)
		{
			iValue1 = GetResourceInfoValue().GetValue();
			iValue2 = GetResourceInfoValue().GetMaxValue();
		}
		else if(eCostKind == AssetCostKind.Crystal)
		{
			return false;
		}

		if(( iValue + iValue1 ) > iValue2)
		{
			bCheck = true;
		}

		return bCheck;
	}

	//! 減算処理を行う
	public bool UseAssetCost(AssetCostKind eCostKind, int iValue, bool bNotCheck = false)
	{
		// With bNotCheck false, the call returns false without changes when IsSufficientAssetCost
		// refuses. With it true, gold, mana and resource are clamped at 0 after subtraction.
		if(bNotCheck == false && IsSufficientAssetCost(eCostKind, iValue) == false)
		{
			return false;
		}

		if(eCostKind == AssetCostKind.Gold)
		{
			GetGoldValue().SubValue(iValue);
			if(GetGoldValue().GetValue() < 0)
			{
				GetGoldValue().SetValue(0);
			}
		}
		else if(eCostKind == AssetCostKind.Mana)
		{
			GetManaValue().SubValue(iValue);
			if(GetManaValue().GetValue() < 0)
			{
				GetManaValue().SetValue(0);
			}
		}
		else if(eCostKind == AssetCostKind.Crystal)
		{
			// Free crystals are spent first, and any shortfall is taken from paid ones. For
			// example, free 30, paid 100 and cost 50 leave free 0 and paid 80. When free is
			// already 0, the whole cost comes from paid crystals.
			if(m_pPlayerSaveData.iFreeCrystal > 0)
			{
				m_pPlayerSaveData.iFreeCrystal -= iValue;
				if(m_pPlayerSaveData.iFreeCrystal < 0)
				{
					m_pPlayerSaveData.iCrystal += m_pPlayerSaveData.iFreeCrystal;
					m_pPlayerSaveData.iFreeCrystal = 0;
				}
			}
			else
			{
				m_pPlayerSaveData.iCrystal -= iValue;
			}

		}
		else if(eCostKind == AssetCostKind.Resource)
		{
			GetResourceInfoValue().SubValue(iValue);
			if(GetResourceInfoValue().GetValue() < 0)
			{
				GetResourceInfoValue().SetValue(0);
			}
		}
		MapManager.Instance.UpdateFacilityUpgradeIcon();
		return true;
	}

	//! 減算処理が可能か確認する
	public bool IsSufficientAssetCost(AssetCostKind eCostKind, int iValue)
	{
		// Crystal costs are checked against the free-plus-paid total, and an unknown kind returns
		// false.
		if(eCostKind == AssetCostKind.Gold)
		{
			if(iValue <= GetGoldValue().GetValue())
			{
				return true;
			}
		}
		else if(eCostKind == AssetCostKind.Mana)
		{
			if(iValue <= GetManaValue().GetValue())
			{
				return true;
			}
		}
		else if(eCostKind == AssetCostKind.Crystal)
		{
			if(iValue <= GetCrystalValue())
			{
				return true;
			}
		}
		else if(eCostKind == AssetCostKind.Resource)
		{
			if(iValue <= GetResourceInfoValue().GetValue())
			{
				return true;
			}
		}
		return false;
	}

	//! 経験値を取得する
	public int GetPlayerExp()
	{
		return GetPlayerInfo().iExp;
	}

	//! 経験値を加算する
	public void AddPlayerExp(int iValue)
	{
		GetPlayerInfo().iExp += iValue;
	}


	//! マナの容量を再計算（前回の状態と比較する）
	//! 拠点レベルが上がったときにだけ行う
	public void UpdateMaxManaValue()
	{
		// The new mana maximum is the sum of PramB for each ManaTank's level, and each tank also
		// gets ChengeWaitAnime. Without an Information object only the data changes; otherwise the
		// ManaNumUI plate shows the new maximum.
		MapManager pMapManager = MapManager.Instance;

		// ステータス更新
		int iValue = 0;
		int iCount = pMapManager.GetFacilityDataCount();
		FacilityItem facilityItem = FacilityItemManager.Instance.GetItem(FacilityType.ManaTank);
		FacilityLevelInfo facilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(facilityItem.GetItemID());

		for(int i = 0; i < iCount; ++i)
		{
			FacilityBaseClass factoryData = pMapManager.GetFacilityData(i);
			if(factoryData.GetFacilityType() == FacilityType.ManaTank)
			{
		        ManaTankClass manaTankData = (ManaTankClass)factoryData;
		        manaTankData.ChengeWaitAnime();
			    FacilityLevelItem facilityLevelItem = facilityLevelInfo.GetItem(manaTankData.GetLevel());
				iValue += facilityLevelItem.GetPramB();
			}
		}
		m_pPlayerSaveData.sMana.SetMaxValue(iValue);

		// インフォメーション画面の更新
		GameObject info = GameObject.Find("Information");
		if(info == null) { return; }

		PlateMenuBase manaPlate = (PlateMenuBase)info.transform.FindChild("ManaNumUI").GetComponent("PlateMenuBase");
		manaPlate.SetMaxNumber(iValue);
	}

	//! お金の容量を再計算（前回の状態と比較する）
	//! 拠点レベルが上がったときにだけ行う
	public void UpdateMaxGoldValue()
	{
		// Follows the same steps as UpdateMaxManaValue for GoldTank facilities and the GoldUI
		// plate.
		MapManager pMapManager = MapManager.Instance;

		// ステータス更新
		int iValue = 0;
		int iCount = pMapManager.GetFacilityDataCount();
    	FacilityItem facilityItem = FacilityItemManager.Instance.GetItem(FacilityType.GoldTank);
    	FacilityLevelInfo facilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(facilityItem.GetItemID());

		for(int i = 0; i < iCount; ++i)
		{
			FacilityBaseClass factoryData = pMapManager.GetFacilityData(i);
			if(factoryData.GetFacilityType() == FacilityType.GoldTank)
			{
		        GoldTankClass goldTankData = (GoldTankClass)factoryData;
		        goldTankData.ChengeWaitAnime();
		   		FacilityLevelItem facilityLevelItem = facilityLevelInfo.GetItem(goldTankData.GetLevel());
				iValue += facilityLevelItem.GetPramB();
			}
		}
		m_pPlayerSaveData.sGold.SetMaxValue(iValue);

		// インフォメーション画面の更新
		GameObject info = GameObject.Find("Information");
		if(info == null) { return; }

		PlateMenuBase goldPlate = (PlateMenuBase)info.transform.FindChild("GoldUI").GetComponent("PlateMenuBase");
		goldPlate.SetMaxNumber(iValue);
	}

	//! 資源の容量を再計算（前回の状態と比較する）
	//! 拠点レベルが上がったときにだけ行う
	public void UpdateMaxResourceValue()
	{
		MapManager pMapManager = MapManager.Instance;

		// ステータス更新
		int iValue = 0;
		// The resource maximum comes from the first Fortress only, not a sum, and becomes 0 when
		// the map holds none. The ResourceNumUI plate is then reinitialised with the current value
		// and the new maximum.
		FacilityItem facilityItem = FacilityItemManager.Instance.GetItem(FacilityType.Fortress);
		FacilityLevelInfo facilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(facilityItem.GetItemID());
		for(int i = 0; i < pMapManager.GetFacilityDataCount(); ++i)
		{
			FacilityBaseClass factoryData = pMapManager.GetFacilityData(i);
			if(factoryData.GetFacilityType() == FacilityType.Fortress)
			{
				FacilityLevelItem facilityLevelItem = facilityLevelInfo.GetItem(factoryData.GetLevel());
				iValue = facilityLevelItem.GetPramB();
				break;
			}
		}
		m_pPlayerSaveData.sResource.SetMaxValue(iValue);

		// インフォメーション画面の更新
		GameObject info = GameObject.Find("Information");
		if(info == null) { return; }

		PlateMenuBase resourcePlate = info.transform.FindChild("ResourceNumUI").GetComponent<PlateMenuBase>();
		resourcePlate.InitNumber(m_pPlayerSaveData.sResource.GetValue(), iValue, true);
		resourcePlate.UpdateSlider(m_pPlayerSaveData.sResource.GetValue());
	}

	//! プレイヤーの拠点レベルを更新（前回の状態と比較する）
	public void UpdatePlayerLevelValue()
	{
		// 拠点レベルの更新
		int diff = FacilityItemManager.Instance.GetPlayerLevel(GetPlayerExp());
		// The level is recomputed from experience, and only a change triggers the sync, the
		// level-up sound and tracking. The plate shows the stored value plus 1. Tracking fires
		// when diff+1 is 5 or more, and outside the Japanese language setting two more event
		// senders are called.
		if(GetLevelValue().GetValue() != diff)
		{
			GetLevelValue().SetValue(diff);
			FacilityAutoUpload.Instance.AddSyncLevel();
			SoundManager.Instance.PlaySE(SE_LIST.EFFECT_LEVELUP, false);

			// EVENT_TRACKING:REACH_LV5
			if(diff+1 >= 5)
			{
				MyFox.sendLtv(MyFox.LTV.REACH_LV5);

				if(Instance.GetSystemData().GetLanguage() != LanguageType.Japan)
				{
					FacebookManager.Instance.LogEvent("ReachLv5");
					MatManager.Instance.Send("ReachLv5");
				}
			}
		}

		// インフォメーション画面の更新
		GameObject info = GameObject.Find("Information");
		if(info == null) { return; }

		PlateMenuBase namePlate = info.transform.FindChild("NamePlateUI").GetComponent<PlateMenuBase>();
		namePlate.UpdateSliderText((GetLevelValue().GetValue() + 1).ToString());
	}

	//! ワーカーを追加する（前回の状態と比較する）
	public void AddWorker()
	{
		// Raises the maximum and current worker counts together, so 2 of 2 becomes 3 of 3.
		int iValue = m_pPlayerSaveData.sWorker.GetValue();

		m_pPlayerSaveData.sWorker.SetMaxValue(iValue + 1);
		m_pPlayerSaveData.sWorker.SetValue(iValue + 1);
	}

	public void UseWorker()
	{
		int iValue = m_pPlayerSaveData.sWorker.GetValue();

		// Lowers only the current value by one and leaves the maximum unchanged.
		m_pPlayerSaveData.sWorker.SetValue(iValue - 1);
	}

	//! ワーカーの総数を取得
	public int GetWorkerNum()
	{
		return m_pPlayerSaveData.sWorker.GetValue();
	}

	//! ストレージの総数
	public int GetStorageNum()
	{
		return m_pPlayerSaveData.iStorageMax;
	}

	//! ストレージの総数を設定する(施設管理者のファイルから呼んで下さい)
	public void SetStorageNum(int iNum)
	{
		m_pPlayerSaveData.iStorageMax = iNum;
	}

	//! 3D関連デバッグ中
	public GameObject GetHpBarObject()
	{
		return m_pHpBarObj;
	}
	public GameObject GetZocObject()
	{
		return m_pZocObject;
	}
	public GameObject GetTypeIconObject()
	{
		return m_pTypeIconObj;
	}

	//! 現在の再生状態を取得する
	public BattlePlayType GetBattlePlayType()
	{
		return m_eBattlePlayType;
	}

	//! 現在の再生状態を設定する
	public void SetBattlePlayType(BattlePlayType eType)
	{
		m_eBattlePlayType = eType;
	}

	//! Replay種別を取得する
	public ReplayType GetReplayType()
	{
		return m_eReplayType;
	}

	//! ★Replay種別を設定する
	public void SetReplayType(ReplayType eType)
	{
		m_eReplayType = eType;
	}

	//! 難易度を取得する
	public BattleLevel GetBattleLevel()
	{
		return m_eBattleLevel;
	}

	//! 難易度を設定する
	public void SetBattleLevel(BattleLevel eType)
	{
		m_eBattleLevel = eType;
	}

	//! マッチングコストを取得
	public int GetMatchingCost()
	{
		return m_iMatchingCost;
	}

	//! マッチングコストを設定
	public void SetMatchingCost(int iVal)
	{
		m_iMatchingCost = iVal;
	}

	//! バトル対象のNPCのIndexを取得
	public int GetBattleNpcIndex()
	{
		return m_iNpcIndex;
	}

	//! バトル対象のNPCのIndexを取得
	public void SetBattleNpcIndex(int index)
	{
		m_iNpcIndex = index;
	}

	//! バトル対象のNPCのマップデータを取得
	public NpcMapData GetBattleNpcMapData()
	{
		return m_pNpcMapData;
	}

	//! バトル対象のNPCのマップデータを設定
	public void SetBattleNpcMapData(NpcMapData pResult)
	{
		m_pNpcMapData = pResult;
	}

	public void SetSpStage( bool bFlag ) {m_bSpStageSelect = bFlag;}
	public bool IsSpStageSelect() {return m_bSpStageSelect;}

	public void SetEventID( int iEventID ) {m_iSpecialMapEventID = iEventID;}
	public int GetEventID() {return m_iSpecialMapEventID;}

	//! 戦利品データを設定
	public void InitializeBattleMaterial()
	{
		m_pBattleGetMaterial = new BattleGetMaterial();
		m_pBattleGetMaterial.Initialize();
	}

	//! 戦利品データ取得
	public BattleGetMaterial GetBattleMaterial()
	{
		return m_pBattleGetMaterial;
	}

	//! 戦利品の取得上限値設定
	public void SetBattleMaterialMaxLimit(float fMana, float fGold, float fResource)
	{
		// Parameters arrive as mana, gold and resource, but SetLimitValue receives gold first,
		// then mana, then resource.
		m_pBattleGetMaterial.SetLimitValue(fGold, fMana, fResource);
	}

	//! 戦利品データを設定
	public void InitializeBattleMaterialMax(int iMana, int iGold, int iResource)
	{
		// Each call replaces the maxima record and seeds it with the three given amounts.
		m_pBattleGetMaterialMax = new BattleGetMaterial();
		m_pBattleGetMaterialMax.Initialize();
		m_pBattleGetMaterialMax.AddMana(iMana);
		m_pBattleGetMaterialMax.AddGold(iGold);
		m_pBattleGetMaterialMax.AddResource(iResource);
	}

	//! 戦利品データ取得
	public BattleGetMaterial GetBattleMaterialMax()
	{
		return m_pBattleGetMaterialMax;
	}

	//! リプレイ用データを設定
	public void InitializeReplayResultData(int iHeroLevel, ResultMode eMode)
	{
		m_pReplayResultData = new ReplayResultMaxData();
		m_pReplayResultData.Initialize(iHeroLevel, eMode);
	}

	//! リプレイ用データ取得
	public ReplayResultMaxData GetReplayResultData()
	{
		return m_pReplayResultData;
	}

	//! 復旧用アイテム情報を設定
	public void InitializeRecoveryItem()
	{
		m_pRecoveryItemManager = new RecoveryItemManager();
		m_pRecoveryItemManager.Initialize();
	}

	//! 復旧用アイテム情報を更新
	public void SetRecoveryItemList(ProductItemManager[] pItemList)
	{
		// InitializeRecoveryItem must have run first. Hero items are expanded into one
		// RecoveryItemInfo per unit, so a count of 3 adds three items of 1. Magic items are added
		// once, carrying the full count. Entries with neither a hero nor a magic type are skipped.
		int iMax = pItemList.Length;
		for(int i = 0; i < iMax; ++i)
		{
			string userID = pItemList[i].GetUserID();
			CharacterType charaType = pItemList[i].GetHeroType();
			MagicType magicType = pItemList[i].GetMagicType();
			int iValue = pItemList[i].GetNum();
			int iLevel = pItemList[i].GetLevel();
			RecoveryItemInfo pRecoveryItem;

			// それでもアイテムなしならひっこむ
			if(charaType == CharacterType.CHR_NONE && magicType == MagicType.None)
			{
				continue;
			}

			if(charaType != CharacterType.CHR_NONE)
			{
				for(int k = 0; k < iValue; ++k)
				{
					pRecoveryItem = new RecoveryItemInfo();
					pRecoveryItem.Initialize(userID, charaType, magicType, iLevel, 1);
					m_pRecoveryItemManager.AddItem(pRecoveryItem);
				}
			}
			else
			{
				// 魔法1ロットに付き、個数情報がくっつくので、
				// そのまま入れちゃった方がいいかな
				pRecoveryItem = new RecoveryItemInfo();
				pRecoveryItem.Initialize(userID, charaType, magicType, iLevel, iValue);
				m_pRecoveryItemManager.AddItem(pRecoveryItem);
			}
		}
	}

	//! 復旧用アイテム情報を取得
	public	RecoveryItemManager	GetRecoveryItemManager()
	{
		return m_pRecoveryItemManager;
	}

	//! ReplayのシーケンスID(セーブデータ名)を取得する
	public	string	GetReplaySeqID()
	{
		return m_strReplaySeqID;
	}

	//! ReplayのシーケンスID(セーブデータ名)を設定する
	public	void	SetReplaySeqID(string value)
	{
		m_strReplaySeqID = value;
	}

	//! シード値を取得する
	public int GetSeedValue()
	{
		return m_pRandomClass.GetSeed();
	}

	//! シード値を設定する
	public	void	SetSeedValue(int iVal)
	{
		// A seed of 0 is replaced by 123 before seeding. The draw counter restarts at 0, so traced
		// counts start fresh with each seed.
		if (0 == iVal) { iVal = 123; }
		m_pRandomClass.SetSeed(iVal);
		m_ulRandomCount = 0;

		if (m_bUseDebugOutput)
		{
			DebugOutput("SeedValue [" + iVal.ToString("d5") + "]");
		}
	}

	//! ランダム値を取得する(int)
	public int GetRandom(int min, int max)
	{
		// Every draw increments m_ulRandomCount, which only the trace output reads.
		int iValue = m_pRandomClass.GetRandomRange(min, max);
		++m_ulRandomCount;
		return iValue;
	}

	//! ランダム値を取得する(int)
	public int GetRandom(int min, int max, string text)
	{
		int value = GetRandom(min,max);
		value = m_pRandomClass.GetRandomRange(min, max);

		if (m_bUseDebugOutput)
		{
			DebugOutput("seed:" + GetSeedValue().ToString());
			DebugOutput("min:" + min.ToString() + "  max:" + max.ToString());
			DebugOutput("Random" + text + " [" + m_ulRandomCount.ToString("d5") + "] " + value.ToString());
		}

		return value;
	}

	public	int		GetUnitDataNum()
	{
		return m_pPlayerSaveData.pUnit.Count;
	}

	public	UnitInfo	GetUnitData(int index)
	{
		if(index < 0) { return null; }
		if(index >= GetUnitDataNum()) { return null; }
		return m_pPlayerSaveData.pUnit[index];
	}

	public	UnitInfo	GetUnitData(CharacterType eType)
	{
		if(eType == CharacterType.CHR_NONE) { return null; }

		for(int i = 0; i < m_pPlayerSaveData.pUnit.Count; i++)
		{
			if(eType == m_pPlayerSaveData.pUnit[i].GetCharacterType())
			{
				return m_pPlayerSaveData.pUnit[i];
			}
		}
		return null;
	}

	//! 雇用兵の総数を取得
	public	int GetEmployUnitDataNum()
	{
		// Returns the same count as GetUnitDataNum, since both read pUnit.
		return m_pPlayerSaveData.pUnit.Count;
	}

	public List<UnitInfo> GetUnitInfoList()
	{
		return m_pPlayerSaveData.pUnit;
	}
	public List<EmploymentUnitInfo> GetEmployUnitList()
	{
		return m_pPlayerSaveData.pEmployUnit;
	}

	//! 雇用兵のデータを取得
	public	UnitInfo	GetEmployUnitData(int index)
	{
		if(index < 0) { return null; }
		if(index >= GetUnitDataNum()) { return null; }
		return m_pPlayerSaveData.pUnit[index];
	}

	//! 雇用兵のデータを取得
	public	UnitInfo	GetEmployUnitData(CharacterType eCharaType, bool bRental = false)
	{
		if(eCharaType == CharacterType.CHR_NONE) { return null; }

		for(int i = 0; i < m_pPlayerSaveData.pUnit.Count; i++)
		{
			// Matches both the type and the rental flag, so a rented entry and an owned entry of
			// the same type are separate.
			if(bRental != m_pPlayerSaveData.pUnit[i].IsRental()) { continue; }
			if(eCharaType == m_pPlayerSaveData.pUnit[i].GetCharacterType()) { return m_pPlayerSaveData.pUnit[i]; }
		}
		return null;
	}


	//! 雇用ユニットを追加する
	public	void	AddEmployUnit(CharacterType eCharaType, int iNum, int iLevel = 0, bool bRental = false)
	{
		// Finds or creates the entry with the same rental flag, then adds iNum. iLevel is used
		// only when the entry is created.
		UnitInfo unitInfo = GetEmployUnitData(eCharaType, bRental);
		if(unitInfo == null)
		{
			unitInfo = new UnitInfo();
			unitInfo.Initialize(eCharaType, 0, iLevel, bRental);
			m_pPlayerSaveData.pUnit.Add(unitInfo);
		}
		unitInfo.AddCapacityNum(iNum);
	}

	//! 雇用ユニットを削除する
	public	void	SubEmployUnit(CharacterType eCharaType)
	{
		// Removes the whole owned entry of the type, not one unit; rented entries are untouched.
		UnitInfo unitInfo = GetEmployUnitData(eCharaType, false);
		if(unitInfo != null)
		{
			m_pPlayerSaveData.pUnit.Remove(unitInfo);
		}
	}

	//! レンタル雇用ユニットを削除する
	public	void	EraseRentalEmployUnit()
	{
		// The backward loop keeps RemoveAt from skipping the entry that follows a removed one.
		for(int i = (int)m_pPlayerSaveData.pUnit.Count-1; i >= 0; --i)
		{
			if(m_pPlayerSaveData.pUnit[i].IsRental())
			{
				m_pPlayerSaveData.pUnit.RemoveAt(i);
			}
		}
	}

	//! 保存済みのヒーローデータを変更する
	public bool ChangeHeroData(CharacterType eHeroType)
	{
		// Re-initialises the first pUnit entry that CharacterManager reports as a hero, giving it
		// eHeroType and count 1. Returns false when no such entry exists.
		for(int i = 0;i < GetEmployUnitDataNum();i++)
		{
			UnitInfo data;
			data = GetEmployUnitData(i);
			if (CharacterManager.Instance.IsHeroType(data.GetCharacterType()))
			{
				data.Initialize(eHeroType, 1, 0, false);
				return true;
			}
		}
		return false;
	}

	//! HeroBaseClassの情報を登録する
	public	void	SetHeroBeseInfo(HeroBaseClass pBaseClass)
	{
		m_iHeroBaseBoostValue = pBaseClass.GetBoostValue();
		m_bheroBaseBoostFlag = pBaseClass.IsBoost();
	}

	//! HeroBaseClassのBoostフラグを取る
	public	bool	IsHeroBaseBoost(out int iBoostValue)
	{
		// iBoostValue is 1 unless the last SetHeroBeseInfo reported a boost, in which case it
		// carries the stored boost value.
		iBoostValue = 1;
		if(m_bheroBaseBoostFlag)
		{
			iBoostValue = m_iHeroBaseBoostValue;
			return true;
		}
		return false;
	}

	public	int		GetHeroDataNum()
	{
		return m_pPlayerSaveData.pHero.Count;
	}

	public List<HeroInfo> GetHeroInfoList()
	{
		return m_pPlayerSaveData.pHero;
	}

	//! 所有ヒーローのデータを取得します。
	public	HeroInfo	GetHeroData(int iIndex)
	{
		if(iIndex < 0) { return null; }
		if(iIndex >= GetHeroDataNum()) { return null; }
		return m_pPlayerSaveData.pHero[iIndex];
	}

	//! プレイヤーの全ヒーローデータから探す
	public	HeroInfo	GetHeroData(CharacterType eType)
	{
		for(int i = 0; i < GetHeroDataNum(); ++i)
		{
			HeroInfo heroInfo = m_pPlayerSaveData.pHero[i];
			if(eType == heroInfo.GetCharacterType()) { return heroInfo; }
		}
		return null;
	}

	//! 購入ヒーローデータをの総数を取得
	public	int		GetPossessHeroDataNum()
	{
		return m_pPlayerSaveData.pPossessHero.Count;
	}

	//! 購入ヒーローデータのリストを取得
	public	List<HeroInfo>	GetPossessHeroList()
	{
		return m_pPlayerSaveData.pPossessHero;
	}

	//! 購入ヒーローデータを取得
	public	HeroInfo		GetPossessHeroData(int index)
	{
		// An out-of-range index throws from the list; a stored null comes back as null.
		HeroInfo heroInfo = m_pPlayerSaveData.pPossessHero[index];
		if(heroInfo != null) { return heroInfo; }
		return null;
	}

	//! 購入ヒーローデータをキャラクターから取得
	public	HeroInfo		GetPossessHeroData(CharacterType eType)
	{
		for(int i = 0; i < GetPossessHeroDataNum(); ++i)
		{
			HeroInfo heroInfo = m_pPlayerSaveData.pPossessHero[i];
			if(eType == heroInfo.GetCharacterType()) { return heroInfo; }
		}
		return null;
	}

	//! ヒーローデータを購入ヒーローデータに追加
	public	HeroInfo	AddPossessHeroData(HeroInfo heroInfo)
	{
		// Keeps one entry per character type: when one already exists it is returned and heroInfo
		// is not added.
		for(int i = 0; i < GetPossessHeroDataNum(); ++i)
		{
			HeroInfo possessHero = m_pPlayerSaveData.pPossessHero[i];
			if(possessHero.GetCharacterType() == heroInfo.GetCharacterType())
			{
				return possessHero;
			}
		}

		m_pPlayerSaveData.pPossessHero.Add(heroInfo);
		return heroInfo;
	}

	public	int		GetMagicDataNum()
	{
		return m_pPlayerSaveData.pMagic.Count;
	}

	public List<MagicInfo> GetMagicInfoList()
	{
		return m_pPlayerSaveData.pMagic;
	}

	public	MagicInfo	GetMagicData(int index)
	{
		if(index < 0) { return null; }
		if(index >= GetMagicDataNum()) { return null; }
		return m_pPlayerSaveData.pMagic[index];
	}

	public	MagicInfo	GetMagicData(MagicType eMagicType)
	{
		if(eMagicType == MagicType.None) { return null; }

		for(int i = 0; i < m_pPlayerSaveData.pMagic.Count; i++)
		{
			if(eMagicType == m_pPlayerSaveData.pMagic[i].GetMagicType())
			{
				return m_pPlayerSaveData.pMagic[i];
			}
		}
		return null;
	}

	public	void	AddMagicNum(MagicType eMagicType, int iNum)
	{
		// A missing type gets a zero-count entry before the amount is added.
		MagicInfo magicInfo = GetMagicData(eMagicType);
		if(magicInfo == null)
		{
			magicInfo = new MagicInfo();
			magicInfo.Initialize(eMagicType, 0);
			m_pPlayerSaveData.pMagic.Add(magicInfo);
		}
		magicInfo.AddCapacityNum(iNum);
	}

	//! 雇用魔法を削除する
	public	void	SubEmployMagic(MagicType eMagicType)
	{
		// Removes the whole entry for the type rather than lowering its count.
		MagicInfo magicInfo = GetMagicData(eMagicType);
		if(magicInfo != null)
		{
			m_pPlayerSaveData.pMagic.Remove(magicInfo);
		}
	}

	// システムデータの受け渡し※カメラ等

	//! プレイヤーのシステム情報を取得
	public	PlayerSystemData	GetSystemData()
	{
		return m_pPlayerSystemData;
	}

	//! プレイヤーのシステム情報を取得
	public	void	SetSystemData(PlayerSystemData pData)
	{
		m_pPlayerSystemData = pData;
	}

	//! GUIDを取得
	public	string	GetPlayerGUID()
	{
		return m_pPlayerSystemData.GetGUID();
	}
	public	void	SetPlayerGUID(string val)
	{
		m_pPlayerSystemData.SetGUID(val);
	}

	//! UIDを取得
	public	string	GetPlayerUID()
	{
		return m_pPlayerSystemData.GetUserID();
	}

	public	void	SetPlayerUID(string val)
	{
		m_pPlayerSystemData.SetUserID(val);
	}

	//! SIDを取得
	public	string	GetServerSID()
	{
		// The SID value lives in a field of this object, while GUID, UID and PID are kept in
		// PlayerSystemData.
		return m_pServerSID;
	}

	//! SIDを設定
	public	void	SetServerSID(string val)
	{
		m_pServerSID = val;
	}

	//! PIDを取得
	public	string	GetServerPID()
	{
		return m_pPlayerSystemData.GetPlayerID();
	}

	//! PIDを設定
	public	void	SetServerPID(string val)
	{
		m_pPlayerSystemData.SetPlayerID(val);
	}

	//! 閲覧中のマップのPIDを取得
	public	string	GetMapViewPID()
	{
		return m_pMapViewPID;
	}

	//! 閲覧中のマップのPIDを設定
	public	void	SetMapViewPID(string val)
	{
		m_pMapViewPID = val;
	}

	public bool IsShowDialog()
	{
		// Checks only the dialog object; the Show methods close an open dialog before making a new
		// one.
		if(m_pDialogBoxObj != null) return true;
		return false;
	}

	//! 領地シールドの確認
	public bool IsShieldTime()
	{
		// The shield counts as active while its end time is at or after server-based now.
		DateTime end = GlobalVariable.Instance.GetShieldEndTime();	//! 終了時間
		DateTime now = GetNowTime();								//! 現在の時間

		if(end >= now) return true;

		return false;
	}

	//! 領地シールドのリミット取得
	public DateTime GetShieldEndTime()
	{
		return m_tShieldDateTime;
	}

	//! 領地シールドのリミット設定
	public void SetShieldEndTime(String timeBinary)
	{
		// Expects DateTime.ToBinary text; non-numeric text makes Int64.Parse throw
		// FormatException.
		m_tShieldDateTime = DateTime.FromBinary(Int64.Parse(timeBinary));
	}

	//! 戦闘制限時間のリミット取得
	public DateTime GetBattleEndTime()
	{
		return m_tBattleDateTime;
	}

	//! 戦闘制限時間のリミット設定
	public void SetBattleEndTime(String timeBinary)
	{
		m_tBattleDateTime = DateTime.FromBinary(Int64.Parse(timeBinary));
	}

	public	ServerDefenseInfo	GetDefenseInfo()
	{
		return m_pServerDefenseInfo;
	}

	public	void	SetDefenseInfo(ServerDefenseInfo info)
	{
		m_pServerDefenseInfo = info;
	}

	public	bool	IsDefenseInfo()
	{
		// True only when the info exists and its list holds at least one entry.
		if(m_pServerDefenseInfo == null) { return false; }
		if(m_pServerDefenseInfo.list == null) { return false; }
		if(m_pServerDefenseInfo.list.Count <= 0) { return false; }
		return true;
	}

	//! レンタルデータの数を取得
	public int GetRentalHeroCount()
	{
		if(m_pRentalHeroList == null)
		{
			return 0;
		}
		return m_pRentalHeroList.Count;
	}

	//! レンタルデータを設定
	public void AddRentalHeroInfo(RentalHeroInfo pData)
	{
		m_pRentalHeroList.Add(pData);
	}

	//! レンタルデータを取得
	public RentalHeroInfo GetRentalHeroInfo(int index)
	{
		// An empty list gives null; any other index is passed to the list indexer and throws when
		// out of range.
		if(GetRentalHeroCount() <= 0) { return null; }
		return m_pRentalHeroList[index];
	}

	//! レンタル情報の初期化
	//! ※データはメモリ上にある為、
	public void ReleaseRentalHeroInfo()
	{
		// Clears both rental lists and removes rented pUnit entries, so all three are emptied
		// together.
		m_pRentalHeroList.Clear();
		m_pServerRentalHeroList.Clear();

		// レンタルで雇用したデータを消す
		EraseRentalEmployUnit();
	}

	//! レンタルデータを渡す
	public List<ServerHeroData> GetRentalHeroList()
	{
		// Converts each rental hero with CreateServerHeroData and appends it to
		// m_pServerRentalHeroList, which only ReleaseRentalHeroInfo empties.
		for(int i = 0; i < m_pRentalHeroList.Count; i++)
		{
			m_pServerRentalHeroList.Add(m_pRentalHeroList[i].CreateServerHeroData());
		}

		return m_pServerRentalHeroList;
	}

	///*  ↑↑↑ 以下、リプレイ系 ↑↑↑  */

	//! リプレイ時に変わる相手のプレイヤーデータを初期化
	public void InitReplayPlayerData()
	{
		// Creates a new empty record on each call; GetReplayPlayerData returns null before the
		// first call.
		m_pReplayPlayerData = new ReplayPlayerData();
	}
	//! リプレイ側のプレイヤーデータを取得
	public ReplayPlayerData GetReplayPlayerData()
	{
		return m_pReplayPlayerData;
	}

	//! ダイアログボックス表示
	public void ShowDialog(BtnType eBtnType, string strTitle, string text, int num, BtnItemType eItemType)
	{
		// Any open dialog is destroyed first, so only one exists. The new one is parented to the
		// UI anchor at its origin, given panel depth 50 and initialised with a count and item
		// type.
		if(IsShowDialog())
		{
			CloseDialog();
		}

		m_pDialogBoxObj		= (GameObject)Instantiate(Resources.Load("Prefab/UI/DialogBox"));
		m_pDialogBoxObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pDialogBoxObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pDialogBoxObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pDialogBoxObj.GetComponent<UIPanel>().depth = 50;
		m_pDialogBoxMng		= m_pDialogBoxObj.GetComponent<DialogBoxManager>();
		m_pDialogBoxMng.Initialize(eBtnType, strTitle, text, false, num, eItemType, "");
	}

	/// <summary>
	/// Returns the manager so the caller can act on it. The count is fixed at 0 and the item type
	/// at Crystal.
	/// </summary>
	public DialogBoxManager ShowDialog( BtnType eBtnType, string strTitle,string text, bool bDirectFont = false, string sWarningText = "" )
	{
		if(IsShowDialog())
		{
			CloseDialog();
		}

		m_pDialogBoxObj		= (GameObject)Instantiate(Resources.Load("Prefab/UI/DialogBox"));
		m_pDialogBoxObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pDialogBoxObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pDialogBoxObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pDialogBoxMng		= m_pDialogBoxObj.GetComponent<DialogBoxManager>();
		m_pDialogBoxMng.Initialize( eBtnType, strTitle, text, bDirectFont, 0, BtnItemType.Crystal, sWarningText );

		return m_pDialogBoxMng;
	}

	//! フレンド申請ダイアログ表示
	public void ShowFriendRequestDialog(string pid, string userName, Msg eType = Msg.DLG_FRIEND_REQUEST_MSG)
	{
		// Uses the same close-then-create pattern, with the dialog set up as a friend request for
		// pid and userName.
		if(IsShowDialog())
		{
			CloseDialog();
		}

		m_pDialogBoxObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/DialogBox"));
		m_pDialogBoxObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pDialogBoxObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pDialogBoxObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pDialogBoxMng = m_pDialogBoxObj.GetComponent<DialogBoxManager>();
		m_pDialogBoxMng.InitFriendRequestDialog(pid, userName, eType);
	}

	//! エラー出力用ダイアログ表示
	public void ShowErrorDialog(string code, string text = "")
	{
		if(IsShowDialog())
		{
			CloseDialog();
		}

		m_pDialogBoxObj		= (GameObject)Instantiate(Resources.Load("Prefab/UI/DialogBox"));
		m_pDialogBoxObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pDialogBoxObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pDialogBoxObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pDialogBoxMng		= m_pDialogBoxObj.GetComponent<DialogBoxManager>();
		m_pDialogBoxMng.InitErrorDialog(code, text);
	}

	//! ダイアログボックス情報取得
	public DialogBoxManager GetDialogBoxManager()
	{
		return m_pDialogBoxMng;
	}

	//! ダイアログボックス削除
	public void CloseDialog()
	{
		// The bool cast uses Unity's object check, so an object already destroyed elsewhere is not
		// passed to Destroy again. Both references are cleared in every case.
		if((bool)m_pDialogBoxObj)
		{
			Destroy(m_pDialogBoxObj);
		}
		m_pDialogBoxObj = null;	// m_pDialogBoxObjが非nullであることが条件なので、忘れず参照を無くす
		m_pDialogBoxMng = null;
	}

	//! 錬金術の詳細メニュー画面の表示
	public void ShowAdvancedMenu(CharacterType eCharaType, MagicType eMagicType, int iLevel)
	{
		// Creates the menu under the UI anchor at its origin; CloseLaboAdvanceMenu destroys it and
		// clears both references.
		m_pLaboAdvanceMenuObj		= (GameObject)Instantiate(Resources.Load("Prefab/UI/LaboAdvancedMenu"));
		m_pLaboAdvanceMenuObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pLaboAdvanceMenuObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pLaboAdvanceMenuObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pLaboAdvanceMenuMng		= m_pLaboAdvanceMenuObj.GetComponent<LaboAdvanceMenuManager>();
		m_pLaboAdvanceMenuMng.Initialize(eCharaType, eMagicType, iLevel);
	}

	//! 錬金術の詳細メニュー情報取得
	public LaboAdvanceMenuManager GetLaboAdvanceMenuManager()
	{
		return m_pLaboAdvanceMenuMng;
	}

	//! 錬金術の詳細メニュー削除
	public void CloseLaboAdvanceMenu()
	{
		Destroy(m_pLaboAdvanceMenuObj);
		m_pLaboAdvanceMenuObj = null;	// m_pLaboAdvanceMenuObjが非nullであることが条件なので、忘れず参照を無くす
		m_pLaboAdvanceMenuMng = null;
	}

	//! 防衛レポートの表示
	public void ShowDefenseResultMenu()
	{
		// ShowDefenseResultMenu and ShowDefenseNowMenu share m_pDefenseMenuObj and differ only in
		// the manager setup call; CloseDefenseMenu destroys whichever one is stored.
		m_pDefenseMenuObj		= (GameObject)Instantiate(Resources.Load("Prefab/UI/Defense"));
		m_pDefenseMenuObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pDefenseMenuObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pDefenseMenuObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pDefenseMenuMng		= m_pDefenseMenuObj.GetComponent<DefenseMenuManager>();
		m_pDefenseMenuMng.InitDefenseResult();
	}

	//! 防衛レポートの表示
	public void ShowDefenseNowMenu(DateTime tEndTime)
	{
		m_pDefenseMenuObj		= (GameObject)Instantiate(Resources.Load("Prefab/UI/Defense"));
		m_pDefenseMenuObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pDefenseMenuObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pDefenseMenuObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pDefenseMenuMng		= m_pDefenseMenuObj.GetComponent<DefenseMenuManager>();
		m_pDefenseMenuMng.InitDefense(tEndTime);
	}

	//! 防衛レポート情報取得
	public DefenseMenuManager GetDefenseMenuManager()
	{
		return m_pDefenseMenuMng;
	}

	//! 拠点の画面の表示
	public void LoadingObjDispOn()
	{
		// The loading screen is created once and reused. Every call recentres it, reinitialises
		// its LoadingItemManager and activates it.
		if(m_pLoadingObj == null)
		{
			m_pLoadingObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/Loading"));
			m_pLoadingObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
			m_pLoadingObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}

		// これを初期化時だけやるってんじゃ色々難しいと思うけど。
		m_pLoadingObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		LoadingItemManager manager = m_pLoadingObj.GetComponent<LoadingItemManager>();
		manager.Initailize();
		m_pLoadingObj.SetActive(true);
	}

	//! 拠点画面情報取得
	public void LoadingObjDispOff()
	{
		if(m_pLoadingObj == null)
		{
			return;
		}
		// Hides the object rather than destroying it, so the next LoadingObjDispOn reuses it.
		m_pLoadingObj.SetActive(false);
	}

	//! ロード画面の表示位置を設定
	public void SetLoadingObjPosition(Vector3 pos)
	{
		if(m_pLoadingObj != null)
		{
			m_pLoadingObj.transform.localPosition = pos;
		}
	}

	//! シーン切り替え用オブジェクト
	public void CreateCursor()
	{
		m_pCursorObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/ControlIcon"));
		m_pCursorObj.transform.parent = GameObject.Find("UI/Camera/Anchor").gameObject.transform;
		m_pCursorObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pCursorObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_pControlIconMng	= m_pCursorObj.GetComponent<ControlIconManager>();
	}

	//! シーン切り替え用オブジェクト
	public void DestoryCursor()
	{
		Destroy(m_pCursorObj);
	}

	//! シーン切り替え用オブジェクト情報取得
	public ControlIconManager GetControlIconManager()
	{
		return m_pControlIconMng;
	}

	//! 防衛レポートの表示
	public void CloseDefenseMenu()
	{
		Destroy(m_pDefenseMenuObj);
		m_pDefenseMenuObj = null;	// m_pDefenseMenuObjが非nullであることが条件なので、忘れず参照を無くす
		m_pDefenseMenuMng = null;
	}

	public void ShowBrowser(string url)
	{
		// Hands the address to the platform through Application.OpenURL.
		Application.OpenURL(url);
	}

	//! 結果と比較をしたい場合はこれを出力しておく。
	public void InitDebugOutput(string fileName)
	{
		// Creates or overwrites a text file under Application.dataPath and turns tracing on.
		// DebugOutput flushes after every line, so the file holds each line as soon as it is
		// written.
		m_pFileInfo = new FileInfo(Application.dataPath + "/" + fileName);
		m_pStreamWriter = m_pFileInfo.CreateText();

		m_bUseDebugOutput = true;
	}

	//! 結果と比較をしたい場合はこれを出力しておく。
	public void DebugOutput(string text)
	{
		if (true == m_bUseDebugOutput)
		{
			if (null != m_pStreamWriter)
			{
				m_pStreamWriter.WriteLine(text);
				m_pStreamWriter.Flush();
			}
		}
	}

	//! 結果と比較をしたい場合はこれを出力しておく。
	public void ReleaseDebugOutput()
	{
		// Flushes and closes the writer but keeps the reference; tracing stops because the flag is
		// cleared.
		if (null != m_pStreamWriter)
		{
			m_pStreamWriter.Flush();
			m_pStreamWriter.Close();
		}
		m_bUseDebugOutput = false;
	}

	//! Base64から通常の文字列へ変換する。
	public string ConvertBase64ToString(string base64)
	{
		// Null gives an empty string, and invalid Base64 throws FormatException. Bytes are decoded
		// as UTF-8, so "aGk=" becomes "hi".
		if (null == base64) { return String.Empty; }

		byte[] buff = System.Convert.FromBase64String(base64);
		return System.Text.Encoding.UTF8.GetString(buff);
	}

	//! 文字列からBase64へ変換する。
	public	string	ConvertStringToBase64(string text)
	{
		if (null == text) { return String.Empty; }

		// Does the reverse: "hi" becomes UTF-8 bytes and then "aGk=". Null gives an empty string.
		byte[] buff = System.Text.Encoding.UTF8.GetBytes(text);
		return System.Convert.ToBase64String(buff);
	}

	//! サーバからの戻り時間を登録する
	public void SetServerTime(string strTime)
	{
		// サーバの返した時間を登録
		m_tServerTime		= DateTime.FromBinary(Int64.Parse(strTime));

		// アプリを起動した時間を登録
		m_tAppStartTime		= DateTime.UtcNow;
	}

	//! 現在の時間を取得する。
	// ※サーバの時間に、登録時からの経過時間を加算する。
	public DateTime GetNowTime()
	{
		// 現在のアプリが起動した時間からの経過時間
		TimeSpan tLocalTime = DateTime.UtcNow.Subtract(m_tAppStartTime);

		// Returns the server time plus the UTC time elapsed since SetServerTime; for example, a
		// server time of 10:00 registered 90 seconds ago reads 10:01:30. The device clock adds
		// only elapsed time, not its own date or time zone. Before SetServerTime both fields are
		// DateTime.MinValue, so the result is roughly the current UTC.
		return m_tServerTime.Add(tLocalTime);
	}

	//! 現在の時間を取得する。
	public DateTime GetNowUtcTime()
	{
		// Returns plain device UTC, not corrected by server time.
		return DateTime.UtcNow;
	}
	//! 秒数を表示するかどうかの判定
	public bool IsDispTimeSecond(TimeSpan tTime)
	{
		// Seconds are shown only for spans under one hour: 59:59 gives true and 1:00:00 gives
		// false.
		if(0 < tTime.Days) { return false; }
		if(0 < tTime.Hours) { return false; }

		return true;
	}

	/// <summary>
	/// Builds a space-separated string of day, hour, minute and second parts from message
	/// templates, leaving out zero days, hours and minutes. With bOneLabel only the first part
	/// added is kept, so 1 day 3 hours gives the day part alone. Seconds always appear when
	/// bSeconds is set, unless bDefence requires at least one second. bNotSeconds drops the seconds
	/// part, and bBefore appends the 'before' text.
	/// </summary>
	public string GetTimeStr(TimeSpan tTime, bool bSeconds = true, bool bBefore = false, bool bDefence = false, bool bOneLabel = false, bool bNotSeconds = false)
	{
		string str = string.Empty;
		bool bCheck = false;

		MessageManager pMessageManager = MessageManager.Instance;

		if(1 <= tTime.Days)
		{
			str += (bCheck ? " " : string.Empty) + pMessageManager.GetText(Msg.IFO_TIME_STRING_00, tTime.Days.ToString());
			bCheck = true;
		}
		if(!bCheck || (bCheck && !bOneLabel))
		{
			if(1 <= tTime.Hours)
			{
				str += (bCheck ? " " : string.Empty) + pMessageManager.GetText(Msg.IFO_TIME_STRING_01, tTime.Hours.ToString());
				bCheck = true;
			}
		}

		if(!bCheck || (bCheck && !bOneLabel))
		{
			if(1 <= tTime.Minutes)
			{
				str += ( bCheck ? " " : string.Empty ) + pMessageManager.GetText( Msg.IFO_TIME_STRING_02, tTime.Minutes.ToString() );
				bCheck = true;
			}
		}
		if(!bNotSeconds)
		{
			if(!bCheck || (bCheck && !bOneLabel))
			{
				if (false == bDefence)
				{
					if (true == bSeconds)
					{
						str += (bCheck ? " " : string.Empty) + pMessageManager.GetText(Msg.IFO_TIME_STRING_03, tTime.Seconds.ToString());
						bCheck = true;
					}
				}
				else
				{
					if (1 <= tTime.Seconds)
					{
						str += (bCheck ? " " : string.Empty) + pMessageManager.GetText(Msg.IFO_TIME_STRING_03, tTime.Seconds.ToString());
						bCheck = true;
					}
				}
			}
		}
		if (bBefore)
		{
			str += (bCheck ? " " : string.Empty) + pMessageManager.GetText(Msg.IFO_TIME_BEFORE);
		}

		return str;
	}

	public bool IsPressBackKey()
	{
		// On Android the back button arrives as KeyCode.Escape. GetKeyDown is true only in the
		// frame of the press, and other platforms always get false.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape) == true)
			{
				return true;
			}
		}

		return false;
	}

	public bool GetDispInfomationFlag()
	{
		return m_bDispInfomation;
	}

	//! お知らせが出ているなら消す。
	//! ※タイトルだけ
	public void SetDispInfomationFlag()
	{
		// Marks the notice as shown and clears the forced-notice flag at the same time.
		m_bDispInfomation = true;
		m_bForceNoticeFlag = false;
	}

	// 自分の持っている座標と相手から来た座標が、近くの場所と判定できる値を返す
	public bool CheckVector3(Vector3 vOrig, Vector3 vCheck, float fRange = 10.0f)
	{
		// Tests only x and y against a square of side fRange centred on vOrig; each lower edge is
		// inclusive and each upper edge exclusive. With the default 10, a point 5 units left
		// counts as near and a point 5 units right does not. z is ignored.
		float fValue = fRange * 0.5f;

		if((vOrig.x - fValue) <= vCheck.x && vCheck.x < (vOrig.x + fValue) &&
			(vOrig.y - fValue) <= vCheck.y && vCheck.y < (vOrig.y + fValue))
		{
			return true;
		}

		return false;
	}

	public int FortressLevel
	{
		set { m_iFortressLevel = value; }
		get { return m_iFortressLevel; }
	}

	public	float	GetBreakRushGarnestone()
	{
		return	m_fBreakRushGarnestone;
	}

	public	void	SetBreakRushGarnestone(float fVal)
	{
		m_fBreakRushGarnestone = fVal;
	}

	public	void	DisplayScaling()
	{
		// Sets a manual size of 1136x640 for every screen size; the 1024x768 and 2048x1536
		// branches assign the same values.
		UIRootScale uiRootScale = GameObject.Find("UI").GetComponent<UIRootScale>();

		uiRootScale.manualWidth = 1136;
		uiRootScale.manualHeight = 640;

		if(Screen.width == 1024 && Screen.height == 768)
		{
			uiRootScale.manualWidth = 1136;
			uiRootScale.manualHeight = 640;
		}

		if(Screen.width == 2048 && Screen.height == 1536)
		{
			uiRootScale.manualWidth = 1136;
			uiRootScale.manualHeight = 640;
		}
	}

	public	void	SetAndroidNavigationBar(bool bHide)
	{
		// Runs only on Android. It walks from UnityPlayer.currentActivity to the window's decor
		// view through JNI and calls setSystemUiVisibility, passing 0 or, when bHide is true, a
		// fixed flag value. Each wrapper is disposed by its using block, and a null at any step
		// returns early. Any exception is caught and dropped, so the method does not throw.
		if(Application.platform == RuntimePlatform.Android)
		{
			try
			{
				using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
				{
					if(activityClass == null) { return; }
					using( AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity") )
					{
						if(activity == null) { return; }
						using(AndroidJavaObject Window = activity.Call<AndroidJavaObject>("getWindow") )
						{
							if(Window == null) { return; }
							using( AndroidJavaObject View = Window.Call<AndroidJavaObject>("getDecorView") )
							{
								if(View == null) { return; }
								int flag = 0;
								if(bHide == true)
								{
									flag = 6918;
								}
								View.Call("setSystemUiVisibility", flag);
							}
						}
					}
				}
			}
			catch
			{
			}
		}
	}

	//! 全てのUILabelのフォント(AmbigiousFont)を変更
	public void ChangeUILabelFont()
	{
		//! アンカーの取得
		GameObject uiRoot = GameObject.Find("UI/Camera/Anchor");
		ChangeUILabelFont(uiRoot);
	}

	//! 指定したオブジェクトの配下にある全てのUILabelのフォント(AmbigiousFont)を変更
	public void ChangeUILabelFont(GameObject baseObject)
	{
		// Picks one of three atlas fonts by language, with letter spacing 2 for English and 0
		// otherwise, and loads it from Resources under AtlasFont. Labels under baseObject get it,
		// inactive ones included. Labels with no font, or whose font has one of the two names
		// checked below, are skipped.
		GameObject font;
		string fontName;
		UIFont ufont;
		int number = 0;

		//! フォントの選択
		fontName = "KUROKANE";
		if(GetSystemData().GetLanguage() == LanguageType.English)
		{
			fontName = "Ranchers";
			number = 2;
		}
		else if(GetSystemData().GetLanguage() == LanguageType.TraditionalChinese)
		{
			fontName = "NotoSansJP_36";
			number = 0;
		}

		font = (GameObject)Resources.Load("AtlasFont/" + fontName);
		ufont = font.GetComponent<UIFont>();

		// true=>非アクティブも更新する。
		UILabel[] uilabel = baseObject.GetComponentsInChildren<UILabel>(true);
		for(int i = 0; i < uilabel.Length; i++)
		{
			if(uilabel[i] != null)
			{
				if(uilabel[i].ambigiousFont == null)
				{
					continue;
				}

				//! 名前にNotoSansJP_36が入っていない場合は更新
				if(uilabel[i].ambigiousFont.name == "NotoSansJP_36")
				{
					continue;
				}

				if(uilabel[i].ambigiousFont.name == "NotoSansCJKjp-Black")
				{
					continue;
				}

				uilabel[i].ambigiousFont = ufont;
				uilabel[i].spacingX = number;
			}
		}
	}

	public	void ChangeUIButtonScale()
	{
		//! アンカーの取得
		GameObject baseObject = GameObject.Find("UI/Camera/Anchor");
		// Sets hover scale to 1.3, pressed scale to 0.9 and duration to 0.1 on every UIButtonScale
		// under the anchor, inactive ones included.
		UIButtonScale[] uiButtonScale = baseObject.GetComponentsInChildren<UIButtonScale>(true);
		for(int i = 0; i < uiButtonScale.Length; i++)
		{
			uiButtonScale[i].hover = new Vector3(1.3f, 1.3f, 1.3f);
			uiButtonScale[i].pressed = new Vector3(0.9f, 0.9f, 0.9f);
			uiButtonScale[i].duration = 0.1f;
		}
	}

	//! アプリバージョン設定※テスト
	public string GetAppVersion()
	{
		// base + minor + decimal
		string str = "Ver :" + GetMajorVersion().ToString() + "." + GetMinorVersion().ToString() + "." + GetMinearDecimalVersion();
		// With the fixed parts below, the text reads "Ver :1.0.8".
		return str;
	}

	public int GetMajorVersion()
	{
		int iVerMajor = 1;
		return iVerMajor;
	}
	public int GetMinorVersion()
	{
		int iVerMinor = 0;
		return iVerMinor;
	}
	public int GetMinearDecimalVersion()
	{
		int iVerDecimal = 8;
		return iVerDecimal;
	}

	//! サーバからの一度だけ取得するお知らせ「情報」を取得
	public ServerNoticeValue GetNoticeValue()
	{
		return m_pServerNoticeValue;
	}

	public List<ServerRentalCount> GetServerRentalCount()
	{
		return m_pServerRentalCount;
	}

	public void SetServerRentalCount(List<ServerRentalCount> pList)
	{
		m_pServerRentalCount = pList;
	}

	public int GetHeroRentalCount(CharacterType eHeroType)
	{
		// The first entry for the hero type wins; 0 is returned when the server list has no entry.
		for(int i = 0; i < m_pServerRentalCount.Count; i++)
		{
			if(eHeroType == m_pServerRentalCount[i].GetCharaType())
			{
				return m_pServerRentalCount[i].GetRentalCount();
			}
		}

		return 0;
	}

	public string NumberSpacing(int val, bool bSpacing = true)
	{
		if(!bSpacing)
		{
			return val.ToString();
		}

		// Formats with group separators and turns commas into spaces, so 1234567 becomes "1 234
		// 567". Formatting follows the current culture, so a culture whose separator is not a
		// comma keeps its own.
		string str = string.Format("{0:#,0}", val);
		str = str.Replace(',', ' ');

		return str;
	}

	//! プッシュ通知の設定を取得する。
	public	int GetPushConfig(int index)
	{
		return m_pPlayerSaveData.sPushList[index];
	}

	//! プッシュ通知の設定を設定する。
	public	void	SetPushConfig(int index, int value)
	{
		m_pPlayerSaveData.sPushList[index] = value;
	}

	//! データロード
	public static UnityEngine.Object ResourceLoad(string path)
	{
		// Thin static wrapper over Resources.Load, which returns null when nothing exists at the
		// path.
		UnityEngine.Object data = Resources.Load(path);
		return data;
	}

	//! プライベート変数
	private string				m_pServerSID		= string.Empty;
	private string				m_pMapViewPID		= string.Empty;

	//! 乱数の取得回数
	private ulong				m_ulRandomCount;

	//! デバッグ出力用
	private FileInfo			m_pFileInfo;
	/// <summary>
	/// Writer opened by InitDebugOutput and used by DebugOutput; ReleaseDebugOutput flushes and
	/// closes it.
	/// </summary>
	private StreamWriter		m_pStreamWriter;

	private	void	OnApplicationPause(bool isPause)
	{
		// Unity calls this on both pause and resume, and the badge reset runs for either value of
		// isPause.
		SocialManager.Instance.ResetBadge();
	}

	public	int[]	GetAchieveBackup()
	{
		return m_sAchieveBackup;
	}

	public	int[]	GetAchieveOpenBackup()
	{
		return m_sAchieveOpenBackup;
	}

	public	void	SaveAchieveBackup()
	{
		// Clone makes shallow copies of the int arrays, so later progress in the save data leaves
		// the backups unchanged.
		m_sAchieveBackup = (int[])GetPlayerInfo().sAchieve.Clone();
		m_sAchieveOpenBackup = (int[])GetPlayerInfo().sAchieveOpen.Clone();
	}

	public	void	AddAchievBackupProgress(int index, int iCount)
	{
		// Indexes 69 and above are ignored. SaveAchieveBackup must have run first, or the array is
		// null.
		if(index >= 69) { return; }
		m_sAchieveBackup[index] += iCount;
	}

	//! 戦闘で獲得した資源
	public void InitBattleGetResource()
	{
		// Must run before the add, subtract and get methods below, which dereference this record.
		m_pBatlleGetResource = new BattleGetMaterial();
	}

	//! 戦闘で獲得した資源
	public void AddBattleGetResource(float fValue, AssetCostKind eType)
	{
		// Only mana, gold and resource are recorded; crystals and other kinds are ignored.
		switch(eType)
		{
		case AssetCostKind.Mana:
			m_pBatlleGetResource.AddMana(fValue);
			break;
		case AssetCostKind.Gold:
			m_pBatlleGetResource.AddGold(fValue);
			break;
		case AssetCostKind.Resource:
			m_pBatlleGetResource.AddResource(fValue);
			break;
		}
	}

	//! 戦闘で減らす資源
	public void SubBattleGetResource(float fValue, AssetCostKind eType)
	{
		switch(eType)
		{
		case AssetCostKind.Mana:
			m_pBatlleGetResource.SubMana(fValue);
			break;
		case AssetCostKind.Gold:
			m_pBatlleGetResource.SubGold(fValue);
			break;
		case AssetCostKind.Resource:
			m_pBatlleGetResource.SubResource(fValue);
			break;
		}
	}

	//! 戦闘で獲得した資源
	public float GetBattleGetResource(AssetCostKind eType)
	{
		// Unlisted kinds read as 0.
		float fValue = 0.0f;
		switch(eType)
		{
		case AssetCostKind.Mana:
			 fValue = m_pBatlleGetResource.GetMana();
			break;
		case AssetCostKind.Gold:
			 fValue = m_pBatlleGetResource.GetGold();
			break;
		case AssetCostKind.Resource:
			 fValue = m_pBatlleGetResource.GetResource();
			break;
		}
		return fValue;
	}

	//! 戦闘で獲得した資源
	public bool IsAddResource(AssetCostKind eType, out int iValue)
	{
		// Moves the whole part of the accumulated value out. For example, 2.7 mana gives iValue 2
		// and leaves 0.7 for later; below 1 nothing is taken and false is returned.
		iValue = 0;
		float fValue = GetBattleGetResource(eType);
		iValue = (int)Mathf.Floor(fValue);
		if(0 < iValue)
		{
			SubBattleGetResource(iValue, eType);
			return true;
		}
		return false;
	}

	// バトル時間の初期化
	public void InitBattleTime()
	{
		// The base time comes from the fortress level. Each BattleTime monument whose time has not
		// ended adds its power times 30; for example, a base of 180 with two active monuments of
		// power 2 gives 300. GetLevel throws when the map has no fortress.
		int iFortressLevel = MapManager.Instance.GetFacilityData(FacilityType.Fortress).GetLevel();
		m_iBattleTime = FacilityItemManager.Instance.GetBattleTime(iFortressLevel);

		int iFactoryNum = MapManager.Instance.GetFacilityDataCount();
		for(int j = 0; j < iFactoryNum; ++j)
		{
			FacilityBaseClass pFactoryData = MapManager.Instance.GetFacilityData(j);
			if(pFactoryData == null) { continue; }
			if(pFactoryData.IsMonumentObject() == false){ continue; }

			MonumentClass pMonument = (MonumentClass)pFactoryData;
			if(pMonument.GetMonumentType() != MonumentType.BattleTime) { continue; }
			if(pMonument.IsEndTime()) { continue; }

			// アクティブな時間だけ加算する。
			m_iBattleTime += MonumentManager.Instance.GetMonumentInfo(MonumentType.BattleTime).GetPower() * 30;
		}
	}

	//! バトル時間の取得
	public int GetBattleTime()
	{
		return m_iBattleTime;
	}

	//! 渡された値からPlatformTypeを返す
	public	PlatformType GetPlatformType(string type)
	{
		PlatformType eType = PlatformType.None;

		// プラットフォームコードで判定(ここは固定)
		switch(type)
		{
		// Codes "4", "5" and "6" map to Android, Iphone and Vita; any other string, including
		// null, gives None.
		case "4":
			 eType = PlatformType.Android;
			 break;
		case "5":
			eType = PlatformType.Iphone;
			break;
		case "6":
			eType = PlatformType.Vita;
			 break;
		}

		return eType;
	}

	//! スタミナの全回復時に送る「最終更新時間」=「現在の時間」の設定処理
	public string GetStaminaMaxTime()
	{
		// Returns an empty string at 3 or more stamina. Otherwise the last stamina time is parsed
		// from ToBinary text, or set to now when parsing fails. The result is (3 - stamina) x 4
		// hours plus the signed gap from now to that time. For example, stamina 1 updated 2 hours
		// ago gives 8 - 2 = 6 hours, formatted without seconds.
		StaminaClass sInfo = GetPlayerInfo().GetStamina();

		if(sInfo.staminaNum < 3)
		{
			DateTime date;

			long iValue = 0;
			if(long.TryParse(GetPlayerInfo().GetStaminaLastTime(), out iValue) == true)
			{
				date = DateTime.FromBinary(iValue);
			}
			else
			{
				date = GetNowTime();
				GetPlayerInfo().UpdateStaminaLastTime(date);
			}

			// スタミナ計算のため、差を取る
			TimeSpan tSpan = date.Subtract(GetNowTime());
			// スタミナ値+時間で受けたスタミナ回復分
			TimeSpan time = new TimeSpan((3 - sInfo.staminaNum) * 4, 0, 0) + tSpan;

			return GetTimeStr(time, false, false, false, false, true);
		}
		else
		{
			return string.Empty;
		}
	}

}
