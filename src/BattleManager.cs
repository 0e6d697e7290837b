/*
 * Runs one battle scene as a state machine stepped in LateUpdate: the first frame picks a route by
 * play type, a coroutine builds the enemy map over many frames, and a countdown waits for a tap
 * before the battle loop starts. Each simulated frame advances m_iNowFrame, and live unit and
 * spell drops are logged against it so replays can re-drop them from the log instead of reading
 * touches. When the battle ends, a JSON result for the play type is posted and its reply polled
 * before the result screen. All requests share m_pConnectInfo, so each new Connect replaces the
 * one previously polled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// バトル管理クラス.
/// </summary>
public class BattleManager : MonoBehaviour
{
	/// <summary>
	/// Cached by the Instance getter on first use. Nothing in this class assigns it otherwise, so
	/// it stays set for as long as the found object does.
	/// </summary>
	protected static BattleManager instance = null;

	private NetworkManager			m_pNetMng = null;
	private ConnectionInfo			m_pConnectInfo = null;		//! 通信情報
	/// <summary>
	/// Parsed matching reply. Its rankerflg is echoed back in the multiplayer result, and its
	/// platformtype is read by GetEnemyPlatformType. It is assigned only in _EnemyDownloadProc, so
	/// both uses need a finished matching download first.
	/// </summary>
	private ResultEnemyDownload		m_pResultEnemyDownload = null;
	private ResultReplayDownload	m_pResultReplayDownload = null;
	private ResultRematchDownload	m_pResultRematchDownload = null;

	/// <summary>
	/// Selects the LateUpdate branch. The initial None makes the first LateUpdate call
	/// _SwitchBattleMode, and setting it back to None later is how next-match and restart rounds
	/// begin again.
	/// </summary>
	private State			m_eState = State.None;
	private ResultState		m_eResultState = ResultState.None;
	/// <summary>
	/// Written by _UpdateCameraControl. Facility taps, the countdown placement and unit or recovery
	/// drops are all ignored while it is not None, so a drag or pinch never places a unit when
	/// released.
	/// </summary>
	public enum BattleMngCameraState
	{
		None,
		CameraMove,
		CameraPinch,
	};
	private BattleMngCameraState m_eCameraState = BattleMngCameraState.None;

	/// <summary>
	/// Sub-state used only while m_eState is Result. TutorialEndWait moves to Connecting once the
	/// tutorial stops. Connecting moves to None once the uploader reports waiting mode, and only
	/// then does the result screen get its exit button.
	/// </summary>
	public enum ResultState
	{
		None,
		TutorialEndWait,
		Connecting,
		End,
	};

	/// <summary>
	/// Set only by _ReplayDownloadProc, which also serves Recovery. It switches unit placement from
	/// touches to log playback, disables log writing, and makes outcomes come from the stored
	/// replay result.
	/// </summary>
	private bool			m_bReplayMode = false;
	private ResultMode		m_eResultType;
	/// <summary>
	/// True between _SendBattleStart issuing a request and _BattleStartConnectProc reading its
	/// reply. LateUpdate polls the reply whenever this is set, whatever the current state.
	/// </summary>
	private bool			m_bBattleStartConnect			= false;
	/// <summary>
	/// Set when the next-match button passes its gold check. After the cancel reply it makes
	/// MachingCansel charge the matching cost and fade out, and makes FadeOut restart at None
	/// instead of leaving the scene.
	/// </summary>
	private bool			m_bMatchingFlag					= false;
	/// <summary>
	/// Set only after a second empty matching reply. ErrorFade then loads MapEditor instead of
	/// Title.
	/// </summary>
	private bool			m_bNotFoundError				= false;
	/// <summary>
	/// Blocks repeated cancel taps. When the exit dialog is confirmed, it tells _UpdateExitGame
	/// that the dialog was a rematch cancel, so a cancel request is sent instead of ending the
	/// battle.
	/// </summary>
	private bool			m_bBattleCancel					= false;
	/// <summary>
	/// True while an exit or cancel confirmation dialog is open. TouchWait stops placing units, and
	/// _UpdateExitGame polls the dialog each frame until it closes.
	/// </summary>
	private bool			m_bExitDialog					= false;
	/// <summary>
	/// Once true, the next _UpdateExitGame call ends the battle. _Initialize clears it for each
	/// round.
	/// </summary>
	private bool			m_bExitGame;
	/// <summary>
	/// Marks an exit chosen by the player through the dialog. _GoToResult forwards it to the result
	/// UI.
	/// </summary>
	private bool			m_bEscape						= false;
	/// <summary>
	/// Sent as reset in matching_search. It goes from 0 to 1 after one matching reply with no
	/// fielddata, so the next search retries once with reset 1. A second empty reply is then an
	/// error. _Initialize sets it back to 0.
	/// </summary>
	private int				m_iResetFlag					= 0;
	/// <summary>
	/// Copied from the global rematch flag on each None frame. It selects rematch_start over
	/// matching_search and the rematch result payload.
	/// </summary>
	private bool			m_bRematchFlag					= false;

	private GlobalVariable				m_pGlobalValMng;
	private InputManager				m_pInputMng;
	private MapManager					m_pMapMng;
	private CharacterManager			m_pCharaMng;
	private FadeManager					m_pFadeMng;
	private UnitManager					m_pUnitMng;
	private BattleLogManager			m_pBtlLogMng;
	private CollisionManager			m_pCollMng;
	private EffectManager				m_pEffMng;
	private SkillManager				m_pSkillMng;
	private MagicManager				m_pMagicMng;
	private MessageManager				m_pMsgMng;
	private TutorialManager				m_pTutorialMng;

	/// <summary>
	/// JSON of the player's save data, taken in _Initialize before the map is built. It is sent as
	/// offpredata in the multiplayer result.
	/// </summary>
	private string						m_strBeforePlayerData;
	private string						m_strEnemyPlayerID;
	private PlayerSaveData				m_pEnemySaveData;
	/// <summary>
	/// JSON of the enemy save data taken at the same point, before facilities change during battle.
	/// It is sent as deffpredata in the multiplayer and recovery results.
	/// </summary>
	private string						m_strEnemyBeforePlayerData;

	private GameObject					m_pBattleEndBtn;
	private GameObject					m_pBattleCanselBtn;
	private GameObject					m_pBattleNextMatchingBtn;
	private GameObject					m_pReplayEndBtn;
	private GameObject					m_pReplaySpeedBtn;
	private UILabel						m_pReplaySpeedLabel;
	private BattleMenuManager			m_pBattleMenuUI;
	private BattleRecoveryItemManager	m_pBattleRecoveryItemUI;
	private BattleInfomationMenuManager	m_pBattleInfoMenuUI;
	private GameObject					m_pBattleResultObj;
	private BattleResultManager			m_pBattleResultUI;
	private TutorialUiManager			m_pTutorialUI;

	private GameObject					m_pMountainObj;
	private GameObject					m_pSkyObj;

	private GameObject					m_pZocObject = null;
	private Vector3						m_vCameraPos;
	private Vector3						m_vOldTouchPos;
	private Vector3						m_vTempCameraPos;
	private float						m_fOrthoSize;

	private int							m_iCharaNum;
	private bool						m_bMagic;

	private int							m_iFacilityMaxNum;
	private int							m_iFacilityNum;

	/// <summary>
	/// Pre-battle countdown length: 60 seconds at FPS_VALUE.Value frames per second, the same
	/// seconds-to-frames conversion that OnApplicationPause uses. It is decremented once per
	/// LateUpdate in TouchWait.
	/// </summary>
	private int							m_iDefaultBattleStartTimer = 60 * (int)FPS_VALUE.Value;
	private int							m_iBattleStartTimer = 60 * (int)FPS_VALUE.Value;
	private int							m_iDefaultBattleTimer = 60 * 60;
	/// <summary>
	/// Remaining battle frames. _StartBattleMessage sets it, and each _UpdateBattle call takes one
	/// off. _GoToResult(ResultMode) reuses it as a 5-frame delay counter for WaitAllEnd.
	/// </summary>
	private int							m_iBattleTimer = 60 * 60;
	/// <summary>
	/// The timer turns red only when m_iBattleTimer equals this value exactly (900). That works
	/// because every _UpdateBattle step subtracts exactly one. A battle time set below 900 never
	/// turns red.
	/// </summary>
	private int							m_iDefaultColorChangeTime = 60 * 15;
	/// <summary>
	/// For live battles this is the millisecond part of the current time (0 to 999). Replays parse
	/// it from the downloaded record. It is passed to SetSeedValue before the battle and sent back
	/// in results so the record carries it.
	/// </summary>
	private int							m_iRandomSeedValue;

	/// <summary>
	/// 0, 1 or 2, meaning 1, 2 or 4 battle frames per LateUpdate and the matching animation speed.
	/// Only the replay speed button changes it, and _Initialize resets it to 0.
	/// </summary>
	private int							m_iPlaySpeedIndex;

	private CharaBtnIconBase			m_pFallIcon;
	private Vector3						m_vFallPos;
	private FacilityBlockPos			m_sFallBlockPos;
	private UnitInfo					m_pEmployUnitInfo;

	private FacilityAutoUpload			m_pAutoUploadProc			= null;
	/// <summary>
	/// Frame counter of the running battle. It keys every battle log entry, both when writing and
	/// when reading in replays. It is reset to 0 when the countdown ends and is advanced at the
	/// start of each _UpdateBattle.
	/// </summary>
	private int							m_iNowFrame;

	private TapIconManager				m_pPressStartMng;
	private float						m_fDisplayRatio;
	private RecoveryItemManager			m_pRecoveryItemMng;
	private DialogBoxManager			m_pDialogMng;
	private GameObject					m_pTouchFacilityObj;
	/// <summary>
	/// The facility whose plate is shown, so the plate can be cleared when another facility is
	/// tapped.
	/// </summary>
	private GameObject					m_pPrevTouchFacilityObj;
	private GameObject					m_pTutorialArrow;
	private int							m_iTutorialWaitCount;
	private GameObject					m_pTutorialExitBtnArrow;
	private GameObject					m_pTutorialNextMatchingArrow;
	private GameObject					m_pAnchorObj;
	/// <summary>
	/// Battle start time passed to facility loading, and sent as a ToBinary string in results.
	/// Replays use the recorded start date instead of the current time.
	/// </summary>
	private DateTime					m_tBattleStartTime;
	/// <summary>
	/// Per-type count of units used this battle. It is rebuilt by each multiplayer _SendResultData
	/// call.
	/// </summary>
	private List<SendUnitInfo>			m_pSendUnitList;
	/// <summary>
	/// Set when the app pauses during countdown or play. On resume it gives the elapsed time that
	/// is converted into catch-up frames.
	/// </summary>
	private DateTime					m_tWaitStartTime;
	/// <summary>
	/// -1 or 0 means idle. A rejected drop sets it to 60 and shows the zone overlay, and LateUpdate
	/// counts it down and hides the overlay when it reaches 0.
	/// </summary>
	private int							m_iZocDispCount = -1;

	/// <summary>
	/// Lazily finds the scene's BattleManager with FindObjectOfType and caches it. If none exists,
	/// it logs an error and returns null, so callers must be able to handle null.
	/// </summary>
	public static BattleManager Instance {
		get {
			if(instance == null) {
				instance = (BattleManager) FindObjectOfType(typeof(BattleManager));
				if (instance == null) {
					DebugLog.LogError("CharacterManager Instance Error");
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// Request bodies serialised with JsonMapper.ToJson, which writes public fields under their own
	/// names. The field names are therefore the JSON keys the server receives, and renaming one
	/// changes the request.
	/// </summary>
	private struct _matching_search_send_info {
		public int	rank;
		public int	cost;
		public int	reset;
		public string rentalpid;
	};
	private struct _matching_debug_search_send_info {
		public int	rank;
		public int	cost;
		public int	reset;
		public string rentalpid;
		public string fixpid;
	};
	private struct _map_result_reflection_send_info {
		public string	eventid;
		public string	mapid;
		public int		percent;
		public int		basebreak;
		public int		mana;
		public int		gold;
		public int		resource;
		public int		garnestone;
		public string	mapdata;
		public int itemid;
	};
	private struct _battle_result_reflection_send_info {
		public string	deffpid;
		public int		rank;
		public int		rankerflg;
		public int		result;
		public int		percent;
		public int		basebreak;
		public int		herolv;
		public int		heropoint;
		public int		mana;
		public int		gold;
		public int		resource;
		public int		maxmana;
		public int		maxgold;
		public int		maxresource;
		public int		garnestone;
		public int		bonusmana;
		public int		bonusgold;
		public int		bonusresource;
		public int		bonusgarnestone;
		public string	historydata;
		public int		randomvariable;
		public string	offpredata;
		public string	deffpredata;
		public string	deffaftdata;
		public string	rentalherodata;
		public string	unitdata;
		public string	battlestartdate;
	};
	private struct _battle_start_send_info {
		public string	deffpid;
	};
	private struct _battle_playh_send_info {
		public string	replayseq;
	};
	private struct _recovery_start_send_info {
		public string	replayseq;
	};
	private struct _recovery_result_reflection_send_info {
		public string	replayseq;
		public int		result;
		public int		percent;
		public int		heropoint;
		public int		mana;
		public int		gold;
		public int		resource;
		public int		garnestone;
		public string	historydata;
		public string	deffpredata;
		public string	herodata;
		public string	magicdata;
	};
	private struct _matching_cancel_send_info {
		public string	cancelpid;
	};
	private struct _rematch_result_reflection_send_info {
		public string	deffpid;
		public int		result;
		public int		percent;
		public int		herolv;
		public int		heropoint;
		public int		mana;
		public int		gold;
		public int		resource;
		public int		garnestone;
		public int		bonusmana;
		public int		bonusgold;
		public int		bonusresource;
		public string	historydata;
		public int		randomvariable;
		public string	deffaftdata;
		public string	rentalherodata;
		public string	unitdata;
		public string	battlestartdate;
	};

	/// <summary>
	/// Parses the matching_search reply. JsonMapper builds a fresh instance and the needed fields
	/// are copied onto this one, so a reply without platformtype leaves the default "0". A null
	/// fielddata means no opponent was returned.
	/// </summary>
	private class ResultEnemyDownload : ResultBase
	{
		public string pid;
		public int rankerflg;
		public string platformtype = "0";
		public PlayerSaveData fielddata;

		protected override void _LoadFromJsonString() {
			ResultEnemyDownload jsonClass = JsonMapper.ToObject<ResultEnemyDownload>(data);
			this.result = jsonClass.result;
			this.code = jsonClass.code;
			this.pid = jsonClass.pid;
			this.rankerflg = jsonClass.rankerflg;
			this.fielddata = jsonClass.fielddata;
			this.platformtype = jsonClass.platformtype;
		}
	};
	/// <summary>
	/// Parses the battle_play reply used by Replay and Recovery. Only the fields copied below are
	/// filled. mana, gold, resource and recoveryflg keep their initial values after loading.
	/// </summary>
	private class ResultReplayDownload : ResultBase
	{
		public string	offpredata;
		public string	deffpredata;
		public string	mana = "0";
		public string	gold = "0";
		public string	resource = "0";
		public string	historydata;
		public string	randomvariable;
		public string	herodata;
		public string	magicdata;
		public int		recoveryflg;

		protected override void _LoadFromJsonString() {
			ResultReplayDownload jsonClass = JsonMapper.ToObject<ResultReplayDownload>(data);
			this.result			= jsonClass.result;
			this.code			= jsonClass.code;
			this.magicdata		= jsonClass.magicdata;
			this.herodata		= jsonClass.herodata;
			this.offpredata		= jsonClass.offpredata;
			this.deffpredata	= jsonClass.deffpredata;
			this.historydata	= jsonClass.historydata;
			this.randomvariable	= jsonClass.randomvariable;
		}
	};
	/// <summary>
	/// Parses the rematch_start reply: both sides' saved data before the original battle, plus the
	/// defender id.
	/// </summary>
	private class ResultRematchDownload : ResultBase
	{
		public string offpredata;
		public string deffpredata;
		public string deffpid;

		protected override void _LoadFromJsonString() {
			ResultRematchDownload jsonClass = JsonMapper.ToObject<ResultRematchDownload>(data);
			this.result = jsonClass.result;
			this.code = jsonClass.code;
			this.offpredata = jsonClass.offpredata;
			this.deffpredata = jsonClass.deffpredata;
			this.deffpid = jsonClass.deffpid;
		}
	};

	/// <summary>
	/// 状態.
	/// </summary>
	private enum State
	{
		/// <summary>
		/// Starting state. LateUpdate treats None as the start of a round and calls
		/// _SwitchBattleMode, so returning here restarts matching or loading.
		/// </summary>
		None,

		Loading,
		/// <summary>
		/// The three download states are polled every frame until their connection reports the
		/// request has ended.
		/// </summary>
		EnemyDownload,
		ReplayDownload,
		RematchDownload,
		FadeIn,
		MachingCansel,
		MachingRetry,

		/// <summary>
		/// Pre-battle countdown. Facility plates and the first tap are handled here, and a valid
		/// tap ends the countdown at once.
		/// </summary>
		TouchWait,

		/// <summary>
		/// Set by _FallCharacter on the frame a unit is dropped. LateUpdate returns it to Playing
		/// after that frame's update loop, and _UpdateBattle creates no further units while it is
		/// set.
		/// </summary>
		AddChara,
		Playing,
		/// <summary>
		/// Short delay before the result screen, timed by m_iBattleTimer.
		/// </summary>
		WaitAllEnd,
		/// <summary>
		/// Waits for the map's break event to finish before showing the result.
		/// </summary>
		WaitBreakDown,
		SendResultData,
		Result,

		FadeOutInit,
		FadeOut,

		/// <summary>
		/// Shown when the player lacks gold for the next match. It returns to TouchWait when the
		/// dialog closes or the countdown runs out.
		/// </summary>
		MatchingError,
		Error,
		ErrorFade,
		End,
		MAX,
	}

	/// <summary>
	/// Every character placed this battle, dead or alive. It is only added to, and is used to count
	/// living units.
	/// </summary>
	private List<CharaBaseClass> m_pCharaList = new List<CharaBaseClass>();

	// =============================================
	// 初期化.
	// =============================================
	private void Awake() {
		// Caches the manager singletons. FadeManager is initialised here because Start, which runs
		// after Awake, immediately starts a transition wait on it.
		m_pGlobalValMng			= GlobalVariable.Instance;
		m_pInputMng				= InputManager.Instance;
		m_pMapMng				= MapManager.Instance;
		m_pCharaMng				= CharacterManager.Instance;
		m_pUnitMng				= UnitManager.Instance;
		m_pBtlLogMng			= BattleLogManager.Instance;
		m_pCollMng				= CollisionManager.Instance;
		m_pEffMng				= EffectManager.Instance;
		m_pFadeMng				= FadeManager.Instance;
		m_pSkillMng				= SkillManager.Instance;
		m_pMagicMng				= MagicManager.Instance;
		m_pAutoUploadProc		= FacilityAutoUpload.Instance;
		m_pNetMng				= NetworkManager.Instance;
		m_pMsgMng				= MessageManager.Instance;
		m_pTutorialMng			= TutorialManager.Instance;
		m_pFadeMng.Initialize();

		// The scene must contain these named objects when Awake runs. GameObject.Find returns null
		// when nothing matches, and the chained member access then throws.
		m_pMountainObj = GameObject.Find("bg/2D/Mountain").gameObject;
		m_pSkyObj = GameObject.Find("bg/2D/Sky").gameObject;

		m_pPressStartMng = GameObject.Find("TapIcon").GetComponent<TapIconManager>();

		m_pAnchorObj = GameObject.Find("UI/Camera/Anchor");
		// The four UI containers are activated before their components are fetched. The result
		// panel is hidden again at the end of _Initialize.
		m_pAnchorObj.transform.FindChild("InformationContainer").gameObject.SetActive(true);
		m_pAnchorObj.transform.FindChild("UnitMenu").gameObject.SetActive(true);
		m_pAnchorObj.transform.FindChild("RecoveryItem").gameObject.SetActive(true);
		m_pAnchorObj.transform.FindChild("Result").gameObject.SetActive(true);
		m_pBattleMenuUI = m_pAnchorObj.transform.FindChild("UnitMenu").gameObject.GetComponent<BattleMenuManager>();
		m_pBattleRecoveryItemUI = m_pAnchorObj.transform.FindChild("RecoveryItem").gameObject.GetComponent<BattleRecoveryItemManager>();
		m_pBattleInfoMenuUI = m_pAnchorObj.transform.FindChild("InformationContainer/Information").gameObject.GetComponent<BattleInfomationMenuManager>();
		m_pBattleResultObj = m_pAnchorObj.transform.FindChild("Result").gameObject;
		m_pBattleResultUI = m_pBattleResultObj.GetComponent<BattleResultManager>();
		m_pBattleEndBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Battle/ExitGameBtn").gameObject;
		m_pBattleCanselBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Battle/CanselMatchingBtn").gameObject;
		m_pBattleNextMatchingBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Battle/NextMatchingBtn").gameObject;
		// The next-match button shows the matching cost. That cost is charged in gold only after
		// the cancel reply confirms a next match.
		m_pBattleNextMatchingBtn.transform.FindChild("Label").GetComponent<UILabel>().text = m_pGlobalValMng.GetMatchingCost().ToString();
		m_pReplayEndBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Replay/EndBtn").gameObject;
		m_pReplaySpeedBtn = m_pAnchorObj.transform.FindChild("InformationContainer/Information/Replay/SpeedBtn").gameObject;
		m_pReplaySpeedLabel = m_pReplaySpeedBtn.transform.FindChild("Label").GetComponent<UILabel>();

		// All battle buttons start hidden. FadeIn shows the cancel and next-match buttons,
		// _StartBattleMessage shows the end button, and _Initialize shows the replay buttons.
		m_pBattleEndBtn.SetActive(false);
		m_pBattleCanselBtn.SetActive(false);
		m_pBattleNextMatchingBtn.SetActive(false);
		m_pReplayEndBtn.SetActive(false);
		m_pReplaySpeedBtn.SetActive(false);

		m_pRecoveryItemMng = m_pGlobalValMng.GetRecoveryItemManager();

		m_pTutorialUI = m_pAnchorObj.transform.FindChild("TutorialSet").gameObject.GetComponent<TutorialUiManager>();
		m_pTutorialUI.Initialize();
		m_pTutorialUI.SetBattleManager( this );

		// One arrow instance is reused by InitTutorialArrow and hidden by ReleaseTutorialArrow.
		m_pTutorialArrow = GameObject.Instantiate(Resources.Load("Prefab/UI/TutorialArrow")) as GameObject;
		m_pTutorialArrow.SetActive(false);

		// Pairs with the CheckTimeOut test at the top of LateUpdate. Most per-frame paths call
		// ResetTime again before returning.
		GlobalVariable.Instance.ResetTime();

		(m_pReplayEndBtn.transform.FindChild("Label").GetComponent<UILabel>()).text = MessageManager.Instance.GetText(Msg.DLG_BTN_BACK);

		m_pBattleMenuUI.ResetCharaNum();

		GlobalVariable.Instance.InitBattleGetResource();
	}

	/// <summary>
	/// バトルモード移行.
	/// </summary>
	private void _SwitchBattleMode() {

		// _LoadSingleMode replaces this seed for single battles, and _ReplayDownloadProc replaces
		// it with the recorded seed.
		m_iRandomSeedValue = GlobalVariable.Instance.GetNowTime().Millisecond;

		// Releases the previous map so that a next-match or restart round, which re-enters here
		// from None, builds the map anew.
		m_pMapMng.ReleaseMapData();

		m_iBattleStartTimer = m_iDefaultBattleStartTimer;
		m_pBattleInfoMenuUI.UpdateTimerPos(280f);
		m_pBattleInfoMenuUI.UpdateTimer(m_iBattleStartTimer);
		m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1f, 1f, 0f));

		// Play type selects the route. Singleplay and MyMap load at once. Multiplaye asks the
		// server for an opponent, or for the stored rematch pair when m_bRematchFlag is set. Every
		// other type, such as Replay and Recovery, downloads a replay record.
		if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay || m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap) {
			_LoadSingleMode();
		}
		else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Multiplaye) {
			if (!m_bRematchFlag) {
				_MatchingStart();
			}
			else {
				_RematchDownload();
			}
		}
		else {
			_DownloadReplayData();
		}
	}

	/// <summary>
	/// シングルプレイ向けごとの初期化.
	/// </summary>
	private void _LoadSingleMode() {
		// Single battles need no download, so loading starts in the same frame. The coroutine
		// moves the state from Loading to FadeIn.
		m_iRandomSeedValue = m_pGlobalValMng.GetNowTime().Millisecond;

		m_pGlobalValMng.DebugOutput("Battle Start");

		_StartLoad();
		m_eState = State.Loading;
	}

	/// <summary>
	/// マルチプレイ位置の初期化.
	/// </summary>
	private void _MatchingStart() {
		// During the multiplayer tutorial, the opponent comes from bundled NPC save data and no
		// request is made. m_strEnemyPlayerID is left unchanged, and the later tutorial checks in
		// _SendBattleStart and _SendResultData also skip the server.
		if(m_pTutorialMng.IsProcess() && m_pTutorialMng.IsTutorialProgress(Tutorial.Multi))
		{
			//チュートリアルなら保存データ(敵)を使う
			TextAsset npcFile = Instantiate(Resources.Load("data/NPC/SaveData")) as TextAsset;
			
			PlayerSaveData dummyData = JsonMapper.ToObject<PlayerSaveData>(npcFile.text);
			GlobalVariable.Instance.SetEnemyInfo(dummyData);
			
			_StartLoad();
			m_eState = State.Loading;
			
			return;
		}

		//通信開始
		int			iLevel					= (int)m_pGlobalValMng.GetBattleLevel();
		int			iCost					= m_pGlobalValMng.GetMatchingCost();
		// 0 on a normal search and 1 on the single retry after an empty reply.
		int			iReset					= m_iResetFlag;

		_matching_search_send_info	sendInfo = new _matching_search_send_info();
		sendInfo.rank	= iLevel;
		sendInfo.cost	= iCost;
		sendInfo.reset	= iReset;
		// Only rental hero slot 0 is sent. Without one, rentalpid stays null in the JSON.
		if(m_pGlobalValMng.GetRentalHeroInfo(0) != null) {
			sendInfo.rentalpid = m_pGlobalValMng.GetRentalHeroInfo(0).GetUserID();
		}
		string strJson	= JsonMapper.ToJson(sendInfo);

		// The reply is read by _EnemyDownloadProc in the EnemyDownload state.
		m_pConnectInfo	= m_pNetMng.Connect("matching_search", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), strJson);

		m_eState = State.EnemyDownload;
	}

	/// <summary>
	/// リプレイ用データダウンロード.
	/// </summary>
	private void _DownloadReplayData() {
		// The replay sequence ID chosen earlier decides which record battle_play returns.
		// _ReplayDownloadProc turns that record into player data, enemy data and the battle log.
		string			strReplayID		= m_pGlobalValMng.GetReplaySeqID();
		_battle_playh_send_info	sendInfo;
		sendInfo.replayseq			= strReplayID;
		string			strSendText		= JsonMapper.ToJson(sendInfo);

		m_pConnectInfo = m_pNetMng.Connect("battle_play", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), strSendText);

		m_eState = State.ReplayDownload;
	}

	private void _RematchDownload() {
		//通信開始
		m_pConnectInfo = m_pNetMng.Connect("rematch_start", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), null);
		m_eState = State.RematchDownload;
	}

	/// <summary>
	/// マッチングをキャンセルする.
	/// </summary>
	private void _SendMatchingCanselMessage() {
		// Cancels the current opponent, m_strEnemyPlayerID. The cancel button and the next-match
		// button both use this path. MachingCansel then reads m_bMatchingFlag to choose between
		// leaving the battle and starting a new search.
		_matching_cancel_send_info	sendInfo;
		sendInfo.cancelpid			= m_strEnemyPlayerID;
		string			strSendText	= JsonMapper.ToJson(sendInfo);

		m_pConnectInfo = m_pNetMng.Connect("matching_cancel", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), strSendText);

		m_eState = State.MachingCansel;
	}

	/// <summary>
	/// バトル開始通信.
	/// </summary>
	private void _SendBattleStart() {
		string strAxis = string.Empty;
		string strSendText = string.Empty;

		// Only a non-tutorial multiplayer battle and a recovery battle report their start. Other
		// play types return without setting m_bBattleStartConnect, so no reply is polled for them.
		if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Multiplaye) {
			if(m_pTutorialMng.IsTutorialProgress(Tutorial.Multi)) {
				return;
			}

			strAxis = "battle_start";
			_battle_start_send_info sendInfo = new _battle_start_send_info();
			sendInfo.deffpid = m_strEnemyPlayerID;
			strSendText = JsonMapper.ToJson(sendInfo);
		}
		else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery) {
			strAxis = "recovery_start";
			_recovery_start_send_info sendInfo = new _recovery_start_send_info();
			sendInfo.replayseq = m_pGlobalValMng.GetReplaySeqID();
			strSendText = JsonMapper.ToJson(sendInfo);
		}
		else {
			return;
		}

		m_pConnectInfo	= m_pNetMng.Connect(strAxis, m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), strSendText);

		// LateUpdate sees this flag and polls the reply through _BattleStartConnectProc whatever
		// state the battle is in.
		m_bBattleStartConnect = true;
	}

	/// <summary>
	/// 結果送信 → ダウンロード.
	/// </summary>
	private void _SendResultData() {
		// Builds the result payload for the play type. Normal multiplayer and rematch payloads
		// share the same derivations, and recovery sends a smaller set. Each branch replaces
		// m_pConnectInfo, and the state becomes SendResultData, where _SendResultProc waits for
		// the reply.
		BattleResultDataClass pResultData = m_pBattleResultUI.GetBattleResultData();

		if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Multiplaye && !m_bRematchFlag) {
			string			strSendText;
			int				iSendResult			= 0;
			int				iSendBasebreak		= 0;
			int i, max, sendnum;
			bool bHeroSend = false;

			UnitManager pUnitMng = UnitManager.Instance;

			// マルチプレイ向けのチュートリアルが行われていたら通信が行われることはない
			if(m_pTutorialMng.IsTutorialProgress(Tutorial.Multi)) {
				m_eState = State.Result;

				FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
				FacilityAutoUpload.Instance.AddSyncUnitSaveData();

				m_eResultState = ResultState.TutorialEndWait;

				return;
			}

			// 勝敗.
			if(m_eResultType == ResultMode.Lose) {
				iSendResult = 2;
			} else if(m_eResultType == ResultMode.Win) {
				iSendResult = 1;
			}

			// 要塞崩壊.
			FacilityBaseClass pFortress = m_pMapMng.GetFacilityItem(FacilityTypeForCheck.Fortress, 0);
			if(pFortress.IsDead()) {
				iSendBasebreak = 1;
			}

			// 敵データ.
			PlayerSaveData pSaveData = GlobalVariable.Instance.GetEnemyInfo();
			FacilityDataManager.Instance.CreateSaveData(ref pSaveData.pFactoryData);
			strSendText = JsonMapper.ToJson(pSaveData);

			// 兵士.
			m_pSendUnitList = new List<SendUnitInfo>();
			max = pUnitMng.GetEmployUnitNum();
			for (i = 0; i < max; i++) {
				UnitInfo unitInfo = pUnitMng.GetEmployUnit(i);
				sendnum = unitInfo.GetMaxCapacityNum() - unitInfo.GetCapacityNum();
				if (sendnum <= 0) {
					continue;
				}

				SendUnitInfo sendUnitInfo = new SendUnitInfo();
				sendUnitInfo.type = (int)unitInfo.GetCharacterType();
				sendUnitInfo.num = sendnum;
				sendUnitInfo.rental = unitInfo.IsRental();
				m_pSendUnitList.Add(sendUnitInfo);
			}

			// ヒーローがいるか.
			for (i = 0; i < max; i++) {
				UnitInfo unitInfo = pUnitMng.GetEmployUnit(i);
				if(unitInfo.IsRental() && CharacterManager.Instance.IsHeroType(unitInfo.GetCharacterType())) {
					sendnum = unitInfo.GetMaxCapacityNum() - unitInfo.GetCapacityNum();
					if(sendnum <= 0) {
						continue;
					}
					bHeroSend = true;
				}
			}

			// A player at tutorial index 6 never sends rental hero data, whatever was used.
			if(GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() == 6) {
				bHeroSend = false;
			}

			_battle_result_reflection_send_info sendInfo = new _battle_result_reflection_send_info();
			sendInfo.deffpid		= m_strEnemyPlayerID;
			sendInfo.rank			= (int)m_pGlobalValMng.GetBattleLevel();
			sendInfo.rankerflg		= m_pResultEnemyDownload.rankerflg;
			sendInfo.result			= iSendResult;
			sendInfo.percent		= m_pBattleInfoMenuUI.GetConpletePercent();
			sendInfo.basebreak		= iSendBasebreak;
			sendInfo.herolv			= pResultData.GetHeroLevel();
			sendInfo.heropoint		= pResultData.GetEXP();
			sendInfo.mana			= pResultData.GetMana();
			sendInfo.gold			= pResultData.GetGold();
			sendInfo.resource		= pResultData.GetResource();
			sendInfo.maxmana		= m_pBattleInfoMenuUI.GetEnemyManaMax;
			sendInfo.maxgold		= m_pBattleInfoMenuUI.GetEnemyGoldMax;
			sendInfo.maxresource	= m_pBattleInfoMenuUI.GetEnemyResourceMax;
			sendInfo.garnestone		= pResultData.GetCrystal();
			sendInfo.bonusmana		= pResultData.GetManaBonus();
			sendInfo.bonusgold		= pResultData.GetGoldBonus();
			sendInfo.bonusresource	= pResultData.GetResourceBonus();
			sendInfo.bonusgarnestone = 0;
			sendInfo.historydata	= m_pBtlLogMng.GetBattleLogJsonString();
			sendInfo.randomvariable = m_iRandomSeedValue;
			sendInfo.offpredata		= m_strBeforePlayerData;
			sendInfo.deffpredata	= m_strEnemyBeforePlayerData;
			sendInfo.deffaftdata	= strSendText;
			// An empty string is sent unless a rental hero was used. The rematch payload instead
			// leaves this field at its default null.
			sendInfo.rentalherodata = string.Empty;
			if(bHeroSend) {
				 sendInfo.rentalherodata = JsonMapper.ToJson(m_pGlobalValMng.GetRentalHeroList());
			}
			sendInfo.unitdata = JsonMapper.ToJson(m_pSendUnitList);
			// The start time goes as DateTime.ToBinary in decimal text, the same encoding used for
			// the shield end time.
			sendInfo.battlestartdate = m_tBattleStartTime.ToBinary().ToString();

			m_pConnectInfo = m_pNetMng.Connect("battle_result_reflection", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), JsonMapper.ToJson(sendInfo));
		}
		// This is a separate if, not an else if. A non-rematch multiplayer battle runs the block
		// above and then matches neither branch here. The rematch payload has no rank, rankerflg,
		// maxima or pre-battle data.
		if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Multiplaye && m_bRematchFlag) {
			string		strSendText;
			int			iSendResult			= 0;
			int			iSendBasebreak		= 0;
			int i, max, sendnum;
			bool bHeroSend = false;
			UnitManager pUnitMng = UnitManager.Instance;

			// 勝敗.
			if (m_eResultType == ResultMode.Lose) {
				iSendResult = 2;
			}
			else if (m_eResultType == ResultMode.Win) {
				iSendResult = 1;
			}

			// 要塞崩壊.
			FacilityBaseClass pFortress = m_pMapMng.GetFacilityItem(FacilityTypeForCheck.Fortress, 0);
			if (pFortress.IsDead()) {
				iSendBasebreak = 1;
			}

			// 敵データ.
			PlayerSaveData pSaveData = GlobalVariable.Instance.GetEnemyInfo();
			FacilityDataManager.Instance.CreateSaveData(ref pSaveData.pFactoryData);
			strSendText = JsonMapper.ToJson(pSaveData);

			// 兵士.
			m_pSendUnitList = new List<SendUnitInfo>();
			max = pUnitMng.GetEmployUnitNum();
			for (i = 0; i < max; i++) {
				UnitInfo unitInfo = pUnitMng.GetEmployUnit(i);
				sendnum = unitInfo.GetMaxCapacityNum() - unitInfo.GetCapacityNum();
				if (sendnum <= 0) {
					continue;
				}

				SendUnitInfo sendUnitInfo = new SendUnitInfo();
				sendUnitInfo.type = (int)unitInfo.GetCharacterType();
				sendUnitInfo.num = sendnum;
				sendUnitInfo.rental = unitInfo.IsRental();
				m_pSendUnitList.Add(sendUnitInfo);
			}
			// ヒーローがいるか.
			for (i = 0; i < max; i++) {
				UnitInfo unitInfo = pUnitMng.GetEmployUnit(i);
				if (unitInfo.IsRental() && CharacterManager.Instance.IsHeroType(unitInfo.GetCharacterType())) {
					sendnum = unitInfo.GetMaxCapacityNum() - unitInfo.GetCapacityNum();
					if (sendnum <= 0) {
						continue;
					}
					bHeroSend = true;
				}
			}

			if (GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() == 6) {
				bHeroSend = false;
			}

			_rematch_result_reflection_send_info sendInfo = new _rematch_result_reflection_send_info();
			sendInfo.deffpid = m_strEnemyPlayerID;
			sendInfo.result = iSendResult;
			sendInfo.percent = m_pBattleInfoMenuUI.GetConpletePercent();
			sendInfo.herolv = pResultData.GetHeroLevel();
			sendInfo.heropoint = pResultData.GetEXP();
			sendInfo.mana = pResultData.GetMana();
			sendInfo.gold = pResultData.GetGold();
			sendInfo.resource = pResultData.GetResource();
			sendInfo.garnestone = pResultData.GetCrystal();
			sendInfo.bonusmana		= pResultData.GetManaBonus();
			sendInfo.bonusgold		= pResultData.GetGoldBonus();
			sendInfo.bonusresource	= pResultData.GetResourceBonus();
			sendInfo.historydata		= m_pBtlLogMng.GetBattleLogJsonString();
			sendInfo.randomvariable	= m_iRandomSeedValue;
			sendInfo.deffaftdata	= strSendText;
			if (bHeroSend) {
				sendInfo.rentalherodata = JsonMapper.ToJson(m_pGlobalValMng.GetRentalHeroList());
			}
			sendInfo.unitdata = JsonMapper.ToJson(m_pSendUnitList);
			sendInfo.battlestartdate = m_tBattleStartTime.ToBinary().ToString();

			m_pConnectInfo = m_pNetMng.Connect("rematch_result_reflection", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), JsonMapper.ToJson(sendInfo));
		}
		else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery) {
			int				iSendResult			= 0;
			// 勝敗.
			if(m_eResultType == ResultMode.Lose) {
				iSendResult = 2;
			} else if(m_eResultType == ResultMode.Win) {
				iSendResult = 1;
			}

			List<ServerMagicData> magicdata = new List<ServerMagicData>();

			RecoveryItemManager pRecManager = m_pGlobalValMng.GetRecoveryItemManager();
			for (int i = 0; i < pRecManager.GetRecoveryItemNum(); i++) {
				RecoveryItemInfo magic = pRecManager.GetRecoveryItem(i);
				if ((int)magic.GetMagicType() != 0) {
					// 魔法.
					ServerMagicData smd = new ServerMagicData();
					smd.id = ((int)magic.GetMagicType()).ToString();
					smd.lv = (magic.GetLevel()).ToString();
					magicdata.Add(smd);
				}
			}

			_recovery_result_reflection_send_info sendInfo = new _recovery_result_reflection_send_info();
			sendInfo.replayseq = m_pGlobalValMng.GetReplaySeqID();
			sendInfo.result = iSendResult;
			sendInfo.percent = m_pBattleInfoMenuUI.GetConpletePercent();
			sendInfo.heropoint = pResultData.GetEXP();
			sendInfo.mana = pResultData.GetMana();
			sendInfo.gold = pResultData.GetGold();
			sendInfo.resource = pResultData.GetResource();
			sendInfo.historydata = string.Empty;
			sendInfo.deffpredata = m_strEnemyBeforePlayerData;
			sendInfo.herodata = JsonMapper.ToJson(m_pGlobalValMng.GetRentalHeroList());
			sendInfo.magicdata = JsonMapper.ToJson(magicdata);

			m_pConnectInfo = m_pNetMng.Connect("recovery_result_reflection", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), JsonMapper.ToJson(sendInfo));
		}

		// Set for every branch that reaches here, so _SendResultProc polls whichever connection
		// was started last.
		m_eState = State.SendResultData;
	}

	/// <summary>
	/// シングルマップの結果の際の送信
	/// </summary>
	private void _SendSingleMapResultData()
	{
		// Posts a single-map result: event and map IDs, percent, fortress break, resources, the
		// post-battle map, and the facility type of the special decoration won.
		BattleResultDataClass pResultData = m_pBattleResultUI.GetBattleResultData();
		string strSendText;
		int iSendBasebreak = 0;

		// 要塞崩壊.
		FacilityBaseClass pFortress = m_pMapMng.GetFacilityItem(FacilityTypeForCheck.Fortress, 0);
		if (pFortress.IsDead()) {
			iSendBasebreak = 1;
		}

		// 敵データ.
		PlayerSaveData pSaveData = GlobalVariable.Instance.GetEnemyInfo();
		// As in multiplayer, the enemy save data is refreshed from the live facilities before
		// being sent as mapdata.
		FacilityDataManager.Instance.CreateSaveData(ref pSaveData.pFactoryData);
		strSendText = JsonMapper.ToJson(pSaveData);

		NpcMapData pNpcData = m_pGlobalValMng.GetBattleNpcMapData();

		_map_result_reflection_send_info sendInfo;
		sendInfo.eventid = pNpcData.GetEventID();
		sendInfo.mapid = pNpcData.GetMapID();
		sendInfo.percent = m_pBattleInfoMenuUI.GetConpletePercent();
		sendInfo.basebreak = iSendBasebreak;
		sendInfo.mana = pResultData.GetMana();
		sendInfo.gold = pResultData.GetGold();
		sendInfo.resource = pResultData.GetResource();
		sendInfo.garnestone = pResultData.GetCrystal();
		sendInfo.mapdata = strSendText;

		sendInfo.itemid = (int)SpecialDecoManager.Instance.GetFacilityType(pResultData.GetSpDecoType());

		DebugLog.Log("sendInfo.itemid->" + sendInfo.itemid.ToString()); 

		m_pConnectInfo = m_pNetMng.Connect("map_result_reflection", m_pGlobalValMng.GetPlayerUID(), m_pGlobalValMng.GetServerSID(), JsonMapper.ToJson(sendInfo));

		m_eState = State.SendResultData;
	}
	
	/// <summary>
	/// マッチングキャンセル.
	/// </summary>
	private bool _SendMatchingCanselProc() {
		// Returns false while the request is pending. It also returns false after a parse or
		// server error, having already set Error. It returns true only when the reply code is
		// "0000".
		if(!m_pConnectInfo.IsEnd()) {
			return false;
		}

		ResultBase		pResult = new ResultBase();
		try {
			pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		} catch {
			GlobalVariable.Instance.ShowErrorDialog("0506", string.Empty);
			m_eState = State.Error;
			return false;
		}

		if(m_pConnectInfo.IsError() || pResult.code != "0000") {
			GlobalVariable.Instance.ShowErrorDialog(pResult.code, string.Empty);
			m_eState = State.Error;
			return false;
		}

		return true;
	}

	// =============================================
	// 更新.
	// =============================================
	public void LateUpdate() {
		// The timeout and upload-error checks are skipped once an error dialog is being handled.
		if (m_eState != State.Error && m_eState != State.ErrorFade) {
			// タイムアウトを判定.
			if (m_pGlobalValMng.CheckTimeOut() == true) {
				// A timeout dialog is shown only when no other dialog is open. If a battle is
				// running, the result is stored, the log end marker is written and the result is
				// sent, so the battle counts before the Error state.
				if (m_pGlobalValMng.GetDialogBoxManager() == null) {
					// タイムアウトダイアログ表示.
					m_pGlobalValMng.ShowErrorDialog("0530", string.Empty);

					if(m_eState == State.AddChara || m_eState == State.Playing) {
						m_pBattleResultUI.SetResultData(true, m_eResultType);

						if (!m_bReplayMode) {
							// Index 0xffff in a log entry marks the end of the battle.
							// _UpdateExitGame ends a replay when it reads that entry.
							m_pBtlLogMng.AddFrame(m_iNowFrame, -1, -1, 0xffff, false);
						}

						// MyMap and Replay battles send nothing on timeout.
						if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap || m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay) {
						}
						else if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay) {
							_SendSingleMapResultData();
							_ReleaseSingleMap();
							_SetAchievementProgress();
						}
						else {
							_SendResultData();
							_SetAchievementProgress();
						}

						m_eState = State.Error;
					}
				}

				m_eState = State.Error;
			}

			// 送信処理中にエラーが起こったらシーン遷移.
			if (m_pAutoUploadProc.IsError() == true) {
				// エラーダイアログ表示.
				if (m_pGlobalValMng.GetDialogBoxManager() == null) {
					m_pGlobalValMng.ShowErrorDialog("0504", string.Empty);
				}
				// チュートリアルを終了状態にしておく.
				if (m_pTutorialMng.IsProcess() == true) {
					m_pTutorialMng.SetUiManager(null);
					m_pTutorialMng.InitMode(Tutorial.None, MaidColor.Yellow, 0, 0);
				}

				m_eState = State.Error;
			}
		}

		// The start-battle reply is polled here; _BattleStartConnectProc clears the flag once it
		// has been read.
		if (m_bBattleStartConnect == true) {
			_BattleStartConnectProc();
		}

		// ゾーン更新.
		if (m_iZocDispCount > 0) {
			m_iZocDispCount--;
			if (m_iZocDispCount == 0)
			{
				m_iZocDispCount = 0;
				m_pMapMng.DispZoc(false);
			}
		}

		// ステート別処理.
		switch (m_eState)
		{
		// First frame of a round. Screen sleep is disabled, the rematch flag is refreshed, and the
		// mode's load or download starts. Returning early skips camera control this frame.
		case State.None:
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			GlobalVariable.Instance.DisplayScaling();
			m_bRematchFlag = m_pGlobalValMng.IsRematchFlag();
			_SwitchBattleMode();
			return;

		case State.EnemyDownload:
			_EnemyDownloadProc();
			return;

		case State.ReplayDownload:
			_ReplayDownloadProc();
			return;

		case State.RematchDownload:
			_RematchDownloadProc();
			return;

		// The loading coroutine itself moves the state to FadeIn when it finishes.
		case State.Loading:
			return;

		// Once the fade ends, single battles show the cancel button except in replays and
		// tutorials. Multiplayer shows cancel and next match, but hides next match for a rematch.
		// The countdown is then reset to full.
		case State.FadeIn:
			{
				if(!m_pFadeMng.IsFade()) {
					if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay || m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap) {
						// シングル.
						if (!m_bReplayMode && !m_pTutorialMng.IsProcess()) {
							m_pBattleCanselBtn.SetActive(true);
						}
					}
					else {
						// マルチ.
						m_pBattleCanselBtn.SetActive(true);
						m_pBattleNextMatchingBtn.SetActive(true);
						if(m_bRematchFlag) {
							m_pBattleNextMatchingBtn.SetActive(false);
						}
					}
					m_iBattleStartTimer = m_iDefaultBattleStartTimer;
					m_pBattleInfoMenuUI.UpdateTimerPos(280f);	
					m_pBattleInfoMenuUI.UpdateTimer(m_iBattleStartTimer);
					m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1f, 1f, 0f));

					if(m_bReplayMode) {
						m_pPressStartMng.Disp(false);
					}

					m_pTouchFacilityObj = null;
					m_pPrevTouchFacilityObj = null;

					if (m_pTutorialMng.IsProcess() == true && m_pTutorialMng.GetTutorialType() == Tutorial.Multi && m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START) {
						m_pTutorialMng.NextStep();
					}

					m_eState = State.TouchWait;
				}

				// Runs on every FadeIn frame, including frames where the fade is still running.
				GlobalVariable.Instance.ResetTime();
			}
			return;

		// Waits for the cancel reply. For a next match it charges the matching cost in gold and
		// fades out, and FadeOut then restarts at None because m_bMatchingFlag is set. Otherwise
		// the battle exits through _UpdateExitGame.
		case State.MachingCansel:
			if(_SendMatchingCanselProc()) {
				if(m_bMatchingFlag) {
					m_eState = State.FadeOut;
					_StartTransitionIn();

					m_pBattleCanselBtn.SetActive(false);
					m_pBattleNextMatchingBtn.SetActive(false);
					m_pBattleEndBtn.SetActive(false);
					m_pGlobalValMng.UseAssetCost(AssetCostKind.Gold, m_pGlobalValMng.GetMatchingCost(), false);
					GlobalVariable.Instance.ResetTime();
				}
				else {
					m_bExitGame = true;
					_UpdateExitGame();
					GlobalVariable.Instance.ResetTime();
				}
			}
			else {
				GlobalVariable.Instance.ResetTime();
			}
			return;

		case State.MachingRetry:
			if (m_pFadeMng.IsFade() == false) {
				m_eState = State.None;
			}
			GlobalVariable.Instance.ResetTime();
			return;

		case State.TouchWait:
			{
				bool bCreateChara = false;

				// The multiplayer tutorial holds the countdown. At RENTAL_HERO_ICON, touching a
				// rental icon zeroes the countdown and advances the tutorial. Within the listed
				// step ranges the frame simply returns, and other steps fall through to normal
				// handling.
				if(m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
				{
					if(m_pTutorialMng.GetNowParam() == TutorialParam.RENTAL_HERO_ICON) {
						if(m_pBattleMenuUI.GetTouchIcon().IsRental()) {
							m_iBattleStartTimer = 0;
							m_pPressStartMng.SetText(string.Empty);
							m_pPressStartMng.Disp(false);
							m_pTutorialMng.NextStep();
							m_pTutorialMng.YajirushiOff();
						}
						
						GlobalVariable.Instance.ResetTime();

						return;
					}
					else if(m_pTutorialMng.GetStep() < 90 ||
						(92 <= m_pTutorialMng.GetStep() && m_pTutorialMng.GetStep() < 110))
					{
						//balance調整チュートリアル時は、ここの判定に引っかからないようにしておく。
						GlobalVariable.Instance.ResetTime();
						
						return;
					}
				}
				

				// Checked during the countdown too, so the back key and the cancel confirmation
				// dialog work before the battle starts.
				_UpdateExitGame();

				// Tapping a facility shows its info plate and clears the plate of the one tapped
				// before. The archer tower tutorial step advances when that tower is tapped.
				if(_IsTouchFacility()) {
					// 施設選択.
					if((m_pTouchFacilityObj != m_pPrevTouchFacilityObj)) {
						FacilityBaseClass pFacility;
						if(m_pPrevTouchFacilityObj != null) {
							pFacility = m_pPrevTouchFacilityObj.GetComponent<FacilityBaseClass>();
							pFacility.ClearPlate();
						}

						pFacility = m_pTouchFacilityObj.GetComponent<FacilityBaseClass>();
						pFacility.DispPlate();

						if(m_pTutorialMng.IsProcess() == true && m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL) {
							if(pFacility.GetFacilityType() == FacilityType.ArrowTower) {
								m_pTutorialMng.YajirushiOff();
								m_pTutorialMng.NextStep();
							}
						}

						m_pPrevTouchFacilityObj = m_pTouchFacilityObj;
					}
				}
				else if(m_pBattleMenuUI.IsIconTouch()) {
					// ここは何もしない
				}
				else {
					// ユニット配置.
					if(!m_bExitDialog) {
						bool bPosErr = false;
						if(!m_bReplayMode) {
							Vector3		vWorldPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
							vWorldPos.x	= Mathf.Round(vWorldPos.x);
							vWorldPos.y	= Mathf.Round(vWorldPos.y);

							FacilityBlockPos block;
							if (!m_pMapMng.GetCharacterFallPos(vWorldPos, out block, false)) {
								bPosErr = true;
							}
						}

						if((m_pInputMng.GetState() == InputManager.State.Ended && m_eCameraState == BattleMngCameraState.None && !bPosErr) || m_bReplayMode) {
							if(m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
							{
								if(m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL) {
									GlobalVariable.Instance.ResetTime();
									return;
								}
							}

							m_iBattleStartTimer = 0;

							if (!m_bReplayMode) {
								bCreateChara = true;
							}
						}
					}
				}

				// The archer tower tutorial step freezes the countdown and the manager updates.
				if(m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL) {
					// ここはなにもしない
				}
				else {

					if(m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START) {
						m_iBattleStartTimer = 0;
					}

					m_pBattleInfoMenuUI.UpdateTimerPos(280f);
					m_pBattleInfoMenuUI.UpdateTimer(m_iBattleStartTimer);
					// The timer is shown before the decrement, so a display of 1 starts the battle
					// on that frame. With the full countdown, the battle starts after
					// m_iDefaultBattleStartTimer frames with no tap.
					if(--m_iBattleStartTimer <= 0) {
						_StartBattleMessage();
						m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1f, 1f, 1f));
						SoundManager.Instance.StopBGM();
						SoundManager.Instance.PlayBGM(BGM_LIST.BATTLE_02, true);
						m_pBattleMenuUI.ResetCharaNum();
						m_pBattleMenuUI.UpdateCharaNum(-1);
						// Frame 0 is the start frame. The first _UpdateBattle then runs frame 1,
						// so a tap that ended the countdown is logged at frame 0.
						m_iNowFrame = 0;
						m_eState = State.Playing;

						if(m_pTouchFacilityObj != null) {
							FacilityBaseClass pFacility = m_pTouchFacilityObj.GetComponent<FacilityBaseClass>();
							pFacility.ClearPlate();
						}

						// On tutorial start steps the tap that ended the countdown does not create
						// a unit. At BATTLE_START one battle frame runs at once.
						if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START || m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_PRE_START) {
							m_pTutorialMng.NextStep();

							if(m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_START)
							{
								_UpdateBattle();
							}
							if(m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_PRE_START)
							{
								// pressstart非表示
								m_pPressStartMng.Disp(false);
							}

							// チュートリアル用にカメラ移動
							if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1 || m_pTutorialMng.GetTutorialType() == Tutorial.Single2) {
								Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(10, 1);
								vPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
								vPos.z = -10;
								Camera.main.transform.position = vPos;
								_UpdateCameraControl(true);
							}

							GlobalVariable.Instance.ResetTime();
							return;
						}

						// The tap that ended the countdown becomes the first unit, so no second
						// tap is needed.
						if (bCreateChara || m_bReplayMode) {
							_UpdateCreateCharacter();
						}
					}

					_UpdateAll();
				}
			} break;

		case State.AddChara:
		case State.Playing:
			{
				// Tutorials gate the battle step. Each return below skips _UpdateBattle, which
				// freezes the battle until the expected icon or tap happens. Steps not listed fall
				// through to the normal loop.
				if (m_pTutorialMng.IsProcess())
				{
					// プレイチュートリアル途中
					if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
					{
						if (m_pTutorialMng.GetStep() < 54)
						{
							GlobalVariable.Instance.ResetTime();
							return;
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START)
						{
							bool bTap = false;
							if (m_pInputMng.GetState() == InputManager.State.Ended) {
								m_eCameraState = BattleMngCameraState.None;
								int iMapX = 0;
								int iMapY = 0;
								Vector3 vGridPos = new Vector3(0, 0, 0);
								Vector3 vWorldPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
								vWorldPos.x = Mathf.Round(vWorldPos.x);
								vWorldPos.y = Mathf.Round(vWorldPos.y);
								// Grid coordinates come from GetWorldPos2BlockPoint. Only taps in
								// row 1, columns 10 to 13, can place the first tutorial knight.
								if (m_pMapMng.GetWorldPos2BlockPoint(vWorldPos, false, vGridPos, out iMapX, out iMapY)) {
									if (iMapY == 1 && 10 <= iMapX && iMapX <= 13) {
										if (_UpdateCreateCharacter()) {
											//touch後の文言書き換え
											int iNumber = m_pUnitMng.GetEmployUnit(CharacterType.PC_KNIGHT).GetCapacityNum();
											m_pPressStartMng.SetText(MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, iNumber.ToString()));
											m_pTutorialMng.NextStep();
											m_pTutorialMng.YajirushiOff();
											m_pPressStartMng.Disp(false);
											m_iTutorialWaitCount = 0;
											bTap = true;
										}
									}
								}
							}
							if (!bTap) {
								GlobalVariable.Instance.ResetTime();
								return;
							}
						}
						else if (m_pTutorialMng.GetNowParam() != TutorialParam.BATTLE_END)
						{
							GlobalVariable.Instance.ResetTime();
							return;
						}
					}
					else if (m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
					{
						if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ICON)
						{
							if (CharacterManager.Instance.IsHeroType(m_pBattleMenuUI.GetTouchIcon().GetCharacterType())) {
								m_pTutorialMng.NextStep();
								m_pTutorialMng.YajirushiOff();
								m_pPressStartMng.SetText(string.Empty);
								m_pPressStartMng.Disp(true);
							}

							GlobalVariable.Instance.ResetTime();
							return;
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START)
						{
							bool bTap = false;
							if (m_pInputMng.GetState() == InputManager.State.Ended) {
								m_eCameraState = BattleMngCameraState.None;
								int iMapX = 0;
								int iMapY = 0;
								Vector3 vGridPos = new Vector3(0, 0, 0);
								Vector3 vWorldPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
								vWorldPos.x = Mathf.Round(vWorldPos.x);
								vWorldPos.y = Mathf.Round(vWorldPos.y);
								if (m_pMapMng.GetWorldPos2BlockPoint(vWorldPos, false, vGridPos, out iMapX, out iMapY)) {
									if (iMapY == 1 && 10 <= iMapX && iMapX <= 12) {
										if (_UpdateCreateCharacter()) {
											m_pTutorialMng.NextStep();
											m_pTutorialMng.YajirushiOff();
											m_pPressStartMng.Disp(false);
											m_iTutorialWaitCount = 0;
										}
									}
								}
							}
							if (!bTap) {
								GlobalVariable.Instance.ResetTime();
								return;
							}
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_FALL_WAIT)
						{
							// but値だけ移動させる処理
							if ((++m_iTutorialWaitCount) >= 15) {
								m_pTutorialMng.NextStep();
							}
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHER_ICON) {
							// icon選択までまち.
							if (m_pBattleMenuUI.GetTouchIcon().GetCharacterType() == CharacterType.PC_ARCHER)
							{
								m_pTutorialMng.NextStep();
								m_pTutorialMng.YajirushiOff();
								Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(9, 1);
								vPos.y -= 6.0f;

								int iNumber = m_pUnitMng.GetEmployUnit(CharacterType.PC_ARCHER).GetCapacityNum();
								m_pPressStartMng.SetText(MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, iNumber.ToString()));
								m_pPressStartMng.transform.localPosition = vPos;
								m_pPressStartMng.Disp(true);
							}

							GlobalVariable.Instance.ResetTime();
							return;
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_5)
						{
							bool bTap = false;
							if (m_pInputMng.GetState() == InputManager.State.Ended) {
								m_eCameraState = BattleMngCameraState.None;
								int iMapX = 0;
								int iMapY = 0;
								Vector3 vGridPos = new Vector3(0, 0, 0);
								Vector3 vWorldPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
								vWorldPos.x = Mathf.Round(vWorldPos.x);
								vWorldPos.y = Mathf.Round(vWorldPos.y);
								if (m_pMapMng.GetWorldPos2BlockPoint(vWorldPos, false, vGridPos, out iMapX, out iMapY)) {
									if (iMapY == 1 && 8 <= iMapX && iMapX <= 10) {
										if (_UpdateCreateCharacter()) {
											//touch後の文言書き換え
											int iNumber = m_pUnitMng.GetEmployUnit(CharacterType.PC_ARCHER).GetCapacityNum();
											m_pPressStartMng.SetText(MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, iNumber.ToString()));
											m_pTutorialMng.NextStep();
											m_pTutorialMng.YajirushiOff();
											m_pPressStartMng.Disp(false);
										}
									}
								}
							}
							if (!bTap) {
								GlobalVariable.Instance.ResetTime();
								return;
							}
						}
						else if (m_pTutorialMng.GetNowParam() != TutorialParam.BATTLE_END)
						{
							GlobalVariable.Instance.ResetTime();
							return;
						}
					}
					else if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
					{
						if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START)
						{
							bool bTap = false;
							if (m_pInputMng.GetState() == InputManager.State.Ended) {
								m_eCameraState = BattleMngCameraState.None;
								int iMapX = 0;
								int iMapY = 0;
								Vector3 vGridPos = new Vector3(0, 0, 0);
								Vector3 vWorldPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
								vWorldPos.x = Mathf.Round(vWorldPos.x);
								vWorldPos.y = Mathf.Round(vWorldPos.y);
								if (m_pMapMng.GetWorldPos2BlockPoint(vWorldPos, false, vGridPos, out iMapX, out iMapY)) {
									if (iMapY == 1 && 12 <= iMapX && iMapX <= 14) {
										if (_UpdateCreateCharacter()) {
											m_pTutorialMng.NextStep();
											m_pTutorialMng.YajirushiOff();
											m_pPressStartMng.Disp(false);
											m_iTutorialWaitCount = 0;
										}
									}
								}
							}
							if (!bTap) {
								GlobalVariable.Instance.ResetTime();
								return;
							}
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_FALL_WAIT)
						{
							// but値だけ移動させる処理
							if ((++m_iTutorialWaitCount) >= 15) {
								m_pTutorialMng.NextStep();
							}
						}
						else if(115 <= m_pTutorialMng.GetStep() && m_pTutorialMng.GetStep() < 125) {
							//balance調整チュートリアル時は、ここの判定に引っかからないようにしておく。
							GlobalVariable.Instance.ResetTime();
							return;
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ICON) {
							// icon選択までまち.
							if (!m_pBattleMenuUI.GetTouchIcon().IsRental())
							{
								m_pTutorialMng.YajirushiOff();
								Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(12, 1);
								vPos.y -= 6.0f;
								m_pPressStartMng.transform.localPosition = vPos;
								m_pPressStartMng.Disp(true);
								m_pTutorialMng.NextStep();
								m_iTutorialWaitCount = 0;
							}

							GlobalVariable.Instance.ResetTime();
							return;
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START_2)
						{
							bool bTap = false;
							if (m_pInputMng.GetState() == InputManager.State.Ended) {
								m_eCameraState = BattleMngCameraState.None;
								int iMapX = 0;
								int iMapY = 0;
								Vector3 vGridPos = new Vector3(0, 0, 0);
								Vector3 vWorldPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
								vWorldPos.x = Mathf.Round(vWorldPos.x);
								vWorldPos.y = Mathf.Round(vWorldPos.y);
								if (m_pMapMng.GetWorldPos2BlockPoint(vWorldPos, false, vGridPos, out iMapX, out iMapY)) {
									// The range 29 to 29 accepts column 29 only. This step
									// advances without placing a unit.
									if (iMapY == 1 && 29 <= iMapX && iMapX <= 29) {
										m_pTutorialMng.NextStep();
										m_pTutorialMng.YajirushiOff();
										m_pPressStartMng.Disp(false);
										m_iTutorialWaitCount = 0;
										bTap = true;
									}
								}
							}
							if (!bTap) {
								GlobalVariable.Instance.ResetTime();
								return;
							}
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_FALL_WAIT_2)
						{
							// but値だけ移動させる処理
							if ((++m_iTutorialWaitCount) >= 32) {
								m_pTutorialMng.NextStep();
							}
						}
						else if(129 <= m_pTutorialMng.GetStep() && m_pTutorialMng.GetStep() < 138) {
							//balance調整チュートリアル時は、ここの判定に引っかからないようにしておく。
							GlobalVariable.Instance.ResetTime();
							return;
						}
						else if (m_pTutorialMng.GetNowParam() == TutorialParam.ENEMY_UNIT)
						{
							// 敵が出るのを待機.
							if (m_pCharaMng.GetEnemyCharaCount(true) <= 0) {
								m_pTutorialMng.NextStep();
								m_pTutorialMng.YajirushiOff();
							}
						}
						else if(140 <= m_pTutorialMng.GetStep() && m_pTutorialMng.GetStep() < 147) {
							//balance調整チュートリアル時は、ここの判定に引っかからないようにしておく。
							GlobalVariable.Instance.ResetTime();
							return;
						}
					}
				}

				// Replay speed runs several battle frames per LateUpdate. Index 1 runs 2 and index
				// 2 runs 4, so m_iNowFrame advances by that many per LateUpdate. The loop stops
				// early when _UpdateBattle reports the battle ended. Facility animations get the
				// same multiplier.
				int i;
				float fAnimationSpeed = 1.0f;
				if (m_iPlaySpeedIndex == 1) {
					fAnimationSpeed = 2;
				}
				else if (m_iPlaySpeedIndex == 2) {
					fAnimationSpeed = 4;
				}
				m_pMapMng.SetFacilityAnimSpeed((int)fAnimationSpeed);
				for (i = 0; i < fAnimationSpeed; i++) {
					if (true == _UpdateBattle()) {
						break;
					}
				}
				
				// AddChara lasts only for the LateUpdate in which the drop happened.
				if (m_eState == State.AddChara) {
					m_eState = State.Playing;
				}
			}
			break;

		case State.WaitAllEnd:
			{
				// Counts down the 5 frames set by _GoToResult(ResultMode) while managers keep
				// updating, then builds the result.
				if(--m_iBattleTimer <= 0) {
					_GoToResult();
				}

				_UpdateAll();

			} break;

		case State.WaitBreakDown:
			{
				// Waits for the break event that _GoToResult started to finish, then calls
				// _GoToResult again for the result screen.
				if (!m_pMapMng.IsBreakEvent()) {
					_GoToResult();
				}

				_UpdateAll();

			} break;
			
		case State.SendResultData:
			{
				_SendResultProc();
			} break;

		case State.Result:
			{
				// TutorialEndWait and Connecting hold the result screen without updating managers.
				// Only after both does the result UI's IsEnd lead to FadeOutInit.
				if(m_eResultState == ResultState.TutorialEndWait)
				{
					if(!m_pTutorialMng.IsProcess())
					{
						m_eResultState = ResultState.Connecting;
					}
				}
				else if(m_eResultState == ResultState.Connecting)
				{
					if(FacilityAutoUpload.Instance.IsWaitingMode())
					{
						m_pBattleResultUI.SetExitBtn();
						
						m_eResultState = ResultState.None;
					}
				}
				else
				{
					if(m_pBattleResultUI.IsEnd()) {
						m_eState = State.FadeOutInit;
					}
					
					_UpdateAll();
				}
			} break;

		case State.MatchingError:
			{
				// The dialog closing and the countdown running out both return to TouchWait.
				// Because the countdown counter is shared, time spent here comes off the remaining
				// pre-battle time.
				if(m_pGlobalValMng.GetDialogBoxManager().IsOk() || m_pGlobalValMng.GetDialogBoxManager().IsClose()) {
					m_pGlobalValMng.CloseDialog();
					m_eState = State.TouchWait;
				}

				if (--m_iBattleStartTimer <= 0) {
					m_pGlobalValMng.CloseDialog();
					m_eState = State.TouchWait;
				}

				break;
			}
		case State.Error:
			{
				if(m_pGlobalValMng == null) {
					break;
				}
				// エラーダイアログ操作.
				if (m_pGlobalValMng.GetDialogBoxManager().IsOk()) {
					m_pAutoUploadProc.SetSendBeforeCallback(null);
					m_pAutoUploadProc.StopAutoUpdate();
					m_pAutoUploadProc.ClearData();
					m_eState = State.ErrorFade;
					m_pFadeMng.StartBlackFadeOut(1.0f);
					m_pBattleCanselBtn.SetActive(false);
					m_pBattleNextMatchingBtn.SetActive(false);
					m_pBattleEndBtn.SetActive(false);
					m_pReplayEndBtn.SetActive(false);
					m_pReplaySpeedBtn.SetActive(false);
					m_pTutorialMng.SetUiManager(null);
					m_pCharaMng.DestroyCharaResource();
					m_pEffMng.ReleaseEffect();
					CollisionManager.Instance.RemoveCollision();

					GlobalVariable.Instance.ReleaseRentalHeroInfo();
				}
			} return;

		case State.ErrorFade:
			{
				// After the fade, resources are released again and the scene changes. A second
				// empty matching reply goes to MapEditor, and every other error goes to Title.
				if(!m_pFadeMng.IsFade()) {
					GlobalVariable.Instance.CloseDialog();
					m_pCharaMng.DestroyCharaResource();
					m_pEffMng.ReleaseEffect();
					CollisionManager.Instance.RemoveCollision();

					GlobalVariable.Instance.ReleaseRentalHeroInfo();

					GlobalVariable.Instance.LastSceneMode = SceneMode.Battle;

					Screen.sleepTimeout = SleepTimeout.SystemSetting;

					m_pFadeMng.StartBlackFadeIn(1.0f);
					if(!m_bNotFoundError)
						Application.LoadLevel("Title");
					else
						Application.LoadLevel("MapEditor");
				}
			} return;

		// Runs for one frame. It starts the transition, removes rental units from the employ list,
		// and stops auto upload before FadeOut waits.
		case State.FadeOutInit:
			{
				m_eState = State.FadeOut;
				_StartTransitionIn();
				m_pBattleEndBtn.SetActive(false);
				m_pReplayEndBtn.SetActive(false);
				m_pReplaySpeedBtn.SetActive(false);

				GlobalVariable.Instance.EraseRentalEmployUnit();
				m_pAutoUploadProc.StopAutoUpdate();

				_UpdateAll();
			} break;

		case State.FadeOut:
			{
				if(!m_pFadeMng.IsFade()) {
					m_eState = State.End;

					// Rematch, restart and next match start another round in the same manager
					// instead of ending. Only a rematch reloads the Battle scene, with the rematch
					// flag set.
					if (m_pBattleResultUI.IsRematch() || m_pBattleResultUI.IsRestart() || m_bMatchingFlag) {
						m_eState								= State.None;
						if(m_pBattleResultUI.IsRematch() || m_pBattleResultUI.IsRestart()) {
							m_pCharaMng.DestroyCharaResource();
						}

						m_pEffMng.ReleaseEffect();

						// Rental hero info is kept for a next match and for a rematch, and
						// released for a restart.
						if(!m_bMatchingFlag && !m_pBattleResultUI.IsRematch()) {
							GlobalVariable.Instance.ReleaseRentalHeroInfo();
						}

						// シェイク削除.
						m_pMapMng.SetCameraShake(false);

						// サウンドストップ.
						SoundManager.Instance.StopBGM();
						SoundManager.Instance.StopSE();
						SoundManager.Instance.StopVoice();

						// UI非表示.
						m_pBattleResultObj.SetActive(false);
						m_pBattleEndBtn.SetActive(false);
						m_pReplayEndBtn.SetActive(false);
						m_pReplaySpeedBtn.SetActive(false);
						//※情報UI.
						m_pBattleInfoMenuUI.gameObject.SetActive(true);
						// The global rematch flag is cleared, then set again only when a rematch
						// was chosen, so a restart or next match runs as a normal battle.
						m_pGlobalValMng.SetRematchFlag(false);

						if(m_pBattleResultUI.IsRematch()) {
							m_pEffMng.ReleaseEffect();
							m_pCharaMng.DestroyCharaResource();
							m_bRematchFlag = true;
							m_pGlobalValMng.SetRematchFlag(true);
							Application.LoadLevel("Battle");
							break;
						}

						// バトルを再開する.
						m_pFadeMng.StartTransitionWait();
					}
				}
				GlobalVariable.Instance.ResetTime();

			} return;
			
		case State.End:
		{
			// Live battles at the Normal level write the facility states into the player's factory
			// list before leaving. Replays and other levels do not.
			if(!m_bReplayMode && GlobalVariable.Instance.GetBattleLevel() == BattleLevel.Normal) {
				List<FacilitySaveItem> pSaveFacilityList = m_pGlobalValMng.GetFactoryList();
				FacilityDataManager.Instance.CreateSaveData(ref pSaveFacilityList);
			}

			m_pAutoUploadProc.SetSendBeforeCallback(null);
			m_pTutorialMng.SetUiManager(null);
			m_pGlobalValMng.ReleaseDebugOutput();
			m_pCharaMng.DestroyCharaResource();
			GlobalVariable.Instance.LastSceneMode = SceneMode.Battle;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			m_pGlobalValMng.SetRematchFlag(false);
			
			// Application.LoadLevel changes scene at the end of the frame, so the releases below
			// it still run first.
			Application.LoadLevel("MapEditor");
			m_pEffMng.ReleaseEffect();

			// シェイク削除.
			m_pMapMng.SetCameraShake(false);

			// サウンドストップ.
			SoundManager.Instance.StopBGM();
			SoundManager.Instance.StopSE();
			SoundManager.Instance.StopVoice();
			break;
		}
		}

		// Camera dragging and pinching run only in the countdown and battle states.
		if(m_eState == State.TouchWait || m_eState == State.Playing || m_eState == State.AddChara) {
			_UpdateCameraControl();
		}
		GlobalVariable.Instance.ResetTime();
	}

	// ============================================
	// ゲーム内処理一本化.
	// ============================================
	/// <summary>
	/// タッチウェイト更新.
	/// </summary>
	private bool _UpdateBattle() {
		// Advances one battle frame: frame counter, timer, manager updates, end checks, exit
		// checks, then unit creation. It returns true when the battle ended this frame by timer or
		// full conquest, which stops the speed and catch-up loops.
		int iNowFaNum;
		float fPer;

		m_iNowFrame++;

		m_iBattleTimer--;
		m_pBattleInfoMenuUI.UpdateTimer(m_iBattleTimer);

		m_pGlobalValMng.DebugOutput("-----------------------------------");
		m_pGlobalValMng.DebugOutput(m_iNowFrame.ToString());

		_UpdateAll();

		// タイマー終了.
		if (m_iBattleTimer <= 0) {
			m_iBattleTimer = 0;
			if (!m_bReplayMode) {
				iNowFaNum = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All, true);
				// Ratio of facilities left. For example, 5 of 20 left gives 0.25.
				// m_iFacilityMaxNum is set in _Initialize.
				fPer = (float)iNowFaNum / (float)m_iFacilityMaxNum;
				m_pBattleInfoMenuUI.UpdateConquestUI(fPer);
				m_iFacilityNum = iNowFaNum;

				if (m_pBattleInfoMenuUI.IsVictory()) {
					_GoToResult(ResultMode.Win);
				}
				else {
					_GoToResult(ResultMode.Lose);
				}
			}
			else {
				_GoToResult(m_pGlobalValMng.GetReplayResultData().GetResultMode());
			}
			return true;
		}

		// タイマー半分くらいになったら色変える
		if (m_iBattleTimer == m_iDefaultColorChangeTime) {
			m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1f, 0f, 0f));
		}

		bool bCompleteFlag = false;
		iNowFaNum	= m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All, true);
		// The conquest display is refreshed only when the facility count changes. When none are
		// left the battle ends as Prefect.
		if (iNowFaNum != m_iFacilityNum) {
			fPer = (float)iNowFaNum / (float)m_iFacilityMaxNum;
			m_pBattleInfoMenuUI.UpdateConquestUI(fPer);
			m_iFacilityNum = iNowFaNum;
			if (fPer <= 0.0f) {
				// バトル終了.
				_GoToResult(ResultMode.Prefect);
				bCompleteFlag = true;
			}
		}

		_UpdateExitGame();

		// Units are created only while Playing. A drop switches the state to AddChara, and
		// _GoToResult switches it to WaitAllEnd, so later frames in the same 2x or 4x loop create
		// no further units. At most one unit is dropped per LateUpdate.
		if (m_eState == State.Playing) {
			_UpdateCreateCharacter();
		}

		if (bCompleteFlag) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// 各マネージャー更新.
	/// </summary>
	private void _UpdateAll() {
		// Steps every subsystem once, in this order: menus, collisions, effects, skills, magic,
		// map, characters. The countdown, wait and result states also call it, so the scene keeps
		// animating outside battle frames.
		m_pBattleMenuUI.Process();
		m_pBattleRecoveryItemUI.Process();
		m_pCollMng.Process();
		m_pEffMng.UpdateEffect();
		m_pSkillMng.UpdateSkill();
		m_pMagicMng.Process();
		m_pMapMng.UpdateAll();
		m_pCharaMng.UpdateCharacter();
	}

	/// <summary>
	/// キャラクター配置更新.
	/// </summary>
	private bool _UpdateCreateCharacter() {
		bool bCreateChara = false;

		// Replays look up the log entry for this exact frame. Unit entries drop the logged icon at
		// the logged coordinates, and skill entries select the item instead. In Recovery, the
		// player's own recovery-item drops are handled after that. This path never reports a
		// created character.
		if (m_bReplayMode) {
			// リプレイ.
			BattleLogInfo pLog;
			if (m_pBtlLogMng.GetBattleLog(m_iNowFrame, out pLog)) {
				if (!pLog.IsSkill()) {
					Vector3 vTouchPos = new Vector3((float)pLog.GetX(), (float)pLog.GetY());
					CharaBtnIconBase pIcon = m_pBattleMenuUI.GetIcon( pLog.GetIndex() );
					if(pIcon == null)
						return false;

					_FallCharacter(vTouchPos, pIcon );
					m_pGlobalValMng.DebugOutput("CreateCharacter [" + m_iNowFrame.ToString("d5") + "] "
												+ pLog.GetX().ToString() + "/" + pLog.GetY().ToString()
												+ "/" + pLog.GetIndex().ToString() );
				}
				else {
					m_pBattleMenuUI._SetSelectItem(pLog.GetIndex());
					m_pBattleMenuUI._SelectItem(pLog.GetIndex());
				}
			}

			_FallRecovery();

			return false;
		}
		// Touches on GUI never place units.
		if (m_pInputMng.IsTouchGUI() == true)
		{
			return false;
		}

		// 何かセレクトされていたら何もしない
		if (m_eCameraState != BattleMngCameraState.None)
		{
			if (!m_pMapMng.IsBreakEvent()) {
				return false;
			}
		}

		// A unit is placed only when a touch ends, using the icon currently selected in the unit
		// menu.
		if(m_pInputMng.GetState() == InputManager.State.Ended) {
			CharaBtnIconBase pIcon = m_pBattleMenuUI.GetTouchIcon();
			if(pIcon == null)
				return false;

			Vector3		vWorldPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
			vWorldPos.x	= Mathf.Round(vWorldPos.x);
			vWorldPos.y	= Mathf.Round(vWorldPos.y);

			bCreateChara = _FallCharacter(vWorldPos, pIcon);

			// Updates the tutorial tap hint after a drop. In Single1 it shows the knights left and
			// hides once none remain. Outside tutorials the hint simply hides.
			if (m_pPressStartMng.IsDisp()) {
				if (m_pTutorialMng.IsProcess()) {
					int iCapacityNum = 0;

					if(m_pTutorialMng.GetTutorialType() == Tutorial.Single1) {
						iCapacityNum = m_pGlobalValMng.GetUnitData(CharacterType.PC_KNIGHT).GetCapacityNum();
						m_pPressStartMng.SetText(MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, iCapacityNum.ToString()));
						// 残数が無くなったら表示を消す.
						if(iCapacityNum <= 0) {
							m_pPressStartMng.Disp(false);
						}
					}
					else if(m_pTutorialMng.GetTutorialType() == Tutorial.Single3) {
						m_pPressStartMng.Disp(false);
					}
				}
				else {
					m_pPressStartMng.Disp(false);
				}
			}
		}

		return bCreateChara;
	}

	/// <summary>
	/// キャラクターを出現させる.
	/// </summary>
	private bool _FallCharacter(Vector3 vPos, CharaBtnIconBase pIcon) {
		bool bRetFlag = false;

		// An icon with CHR_NONE is a spell, which _FallMagic handles.
		if (pIcon.GetCharacterType() != CharacterType.CHR_NONE) {
			// ユニット.
			m_pEmployUnitInfo = m_pUnitMng.GetEmployUnit(pIcon.GetIndex());
			if (m_pEmployUnitInfo != null) {
				// An empty stack plays the cancel sound and creates nothing.
				if (m_pEmployUnitInfo.GetCapacityNum() > 0) {
					CharacterType eCharaType;
					FacilityBlockPos block;
					bool bFlyTypeFlag = false;
					eCharaType = pIcon.GetCharacterType();
					bFlyTypeFlag = m_pCharaMng.IsFlyType(eCharaType);
					// Flying types pass a flag to the drop check, so their valid cells can differ
					// from ground units.
					if (m_pMapMng.GetCharacterFallPos(vPos, out block, false, bFlyTypeFlag)) {
						// In the multiplayer tutorial, RENTAL_HERO_ICON accepts only a rental
						// hero, and HERO_MODEL accepts only a non-rental hero.
						if(m_pTutorialMng.GetTutorialType() == Tutorial.Multi) {
							if(m_pTutorialMng.GetNowParam() == TutorialParam.RENTAL_HERO_ICON) {
								if(!m_pCharaMng.IsHeroType(pIcon.GetCharacterType()) || !pIcon.IsRental()) {
									return false;
								}
							}
							else if(m_pTutorialMng.GetNowParam() == TutorialParam.HERO_MODEL) {
								if(!m_pCharaMng.IsHeroType(pIcon.GetCharacterType()) || pIcon.IsRental()) {
									return false;
								}
							}
						}

						m_pFallIcon = pIcon;
						m_vFallPos = vPos;
						m_sFallBlockPos = block;

						// Names follow m_iCharaNum, for example Chara0 and Chara1. The counter is
						// reset only in _Initialize.
						string strObjectName = "Chara" + m_iCharaNum;

						GameObject pCharaObj = m_pCharaMng.Create(eCharaType, strObjectName);
						CharaBaseClass pCharaClass = pCharaObj.GetComponent<CharaBaseClass>();
						pCharaClass.Initialize(eCharaType);
						pCharaClass.ChangeModelColor( m_pCharaMng.GetUnitLevel(eCharaType) );
						pCharaClass.InitBattleMode();

						// フォールポジションを渡す.
						pCharaClass.InitFallState(m_vFallPos, m_sFallBlockPos);

						// ステートを変えるのはInitFallPosだけ中でやる

						// アビリティースキル設定.
						pCharaClass.SetAbilitySkill();

						// リストに追加.
						m_pCharaList.Add(pCharaClass);

						// キャラクター数をインクリメント.
						m_iCharaNum++;

						// ユニットを減らす.
						m_pEmployUnitInfo.SubCapacityNum(1);
						// インベントリアイテムの数を減らす.
						m_pGlobalValMng.GetUnitData(eCharaType).SubCapacityNum(1);

						// 表示反映
						m_pBattleMenuUI.UpdateCharaNum(m_pFallIcon.GetIndex());

						// ヒーローはエフェクト出す.
						if (m_pCharaMng.IsHeroType(eCharaType)) {
							// アイコンと紐付け.
							pIcon.SetHeroIndex(m_pCharaMng.GetCharaCount(CharacterType.All) - 1);
							// The icon has just been linked to index count - 1, on the basis that
							// the new hero is the last character. For example, 4 characters give
							// index 3.
							m_pEffMng.CreateEffect(EffectType.HeroAura, m_vFallPos, true);
							SoundManager.Instance.PlaySE(SE_LIST.EFFECT_HERO_CALL, false);
						}

						if(!m_pCharaMng.IsHeroType(eCharaType)) {
							// Non-hero drops also consume a matching employment entry when one
							// exists. An index of -1 means there is none.
							int index = m_pGlobalValMng.GetEmploymentUnitIndex(eCharaType, false);
							if(index != -1) {
								m_pGlobalValMng.SubEmploymentUnit(index);
							}
						}

						// バトルモードにステートを変える
						m_eState = State.AddChara;

						// A successful drop hides the zone overlay.
						m_pMapMng.DispZoc(false);

						if (!m_bReplayMode) {
							// ログに追加.
							int iX = (int)vPos.x;
							int iY = (int)vPos.y;

							m_pBtlLogMng.AddFrame(m_iNowFrame, iX, iY, pIcon.GetIndex(), false);
							m_pGlobalValMng.DebugOutput("CreateCharacter [" + m_iNowFrame.ToString("d5") + "] " + iX.ToString() + "/" + iY.ToString() + "/" + pIcon.GetIndex().ToString());
						}

						SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

						if(m_pTutorialMng.GetNowParam() == TutorialParam.HERO_MODEL)
						{
							m_pTutorialMng.YajirushiOff();
							m_pTutorialMng.NextStep();

							m_pPressStartMng.Disp(false);
						}

						bRetFlag = true;
					}
					else {
						// A rejected drop shows the zone overlay for 60 frames. Replays skip this.
						if(!m_bReplayMode) {
							m_pMapMng.DispZoc(true);
							m_iZocDispCount	= 60;
						}
					}
				}
				else {
					// 選択できないサウンド
					SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
				}
			}
		}
		else {
			// 魔法.
			_FallMagic(vPos, pIcon);
		}

		return bRetFlag;
	}

	/// <summary>
	/// Casts the selected spell if any remain and the drop check passes with the spell flag. It
	/// passes level -1, places the spell at z 1, reduces both stacks, and logs the cast like a
	/// unit. m_bMagic counts a cast as the player acting when deciding whether to show a result.
	/// </summary>
	private void _FallMagic(Vector3 vPos, CharaBtnIconBase pIcon) {
		MagicInfo pMagicInfo;
		pMagicInfo = m_pMagicMng.GetEmployMagic(pIcon.GetMagicType());
		if(pMagicInfo == null || pMagicInfo.GetCapacityNum() <= 0) {
			return;
		}
		FacilityBlockPos block;
		if (m_pMapMng.GetCharacterFallPos(vPos, out block, true)) {
			vPos.z = 1.0f;
			MagicBaseClass pMagicClass = m_pMagicMng.CreateMagic(pMagicInfo.GetMagicType(), vPos, -1);
			pMagicClass.InitAttack(null);

			// ユニットを減らす.
			pMagicInfo.SubCapacityNum(1);
			m_pGlobalValMng.GetMagicData(pMagicInfo.GetMagicType()).SubCapacityNum(1);

			// 表示反映
			m_pBattleMenuUI.UpdateCharaNum(pIcon.GetIndex());

			m_pMapMng.DispZoc(false);

			if (!m_bReplayMode) {
				// ログに追加.
				int iX = (int)vPos.x;
				int iY = (int)vPos.y;

				m_pBtlLogMng.AddFrame(m_iNowFrame, iX, iY, pIcon.GetIndex(), false);
			}
			m_bMagic = true;
		}
	}

	/// <summary>
	/// Recovery only. The player drops recovery items from their own menu. Units spawn in enemy
	/// mode with group mask 2 and the icon's level, and spells use the item's level. Each use
	/// reduces the item and counts one more use. These drops are not written to the battle log.
	/// </summary>
	private void _FallRecovery() {
		if (m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Recovery) {
			return;
		}

		if (m_pInputMng.IsTouchGUI() == true) {
			return;
		}

		// 何かセレクトされていたら何もしない
		if (m_eCameraState != BattleMngCameraState.None)
		{
			if (!m_pMapMng.IsBreakEvent()) {
				return;
			}
		}

		if (m_pInputMng.GetState() == InputManager.State.Ended) {
			RecoveryItemInfo pItem;
			CharaBtnIconBase pIcon = m_pBattleRecoveryItemUI.GetTouchIcon();
			if (pIcon == null) {
				return;
			}

			Vector3		vWorldPos = m_pMapMng.GetMousePosToWorldPos(m_pInputMng.GetTouchPos());
			vWorldPos.x	= Mathf.Round(vWorldPos.x);
			vWorldPos.y	= Mathf.Round(vWorldPos.y);

			if (pIcon.GetCharacterType() != CharacterType.CHR_NONE) {
				// ユニット.
				pItem = m_pRecoveryItemMng.GetRecoveryItem(pIcon.GetIndex());
				if (pItem != null && pItem.GetCapacityNum() > 0) {
					CharacterType eCharaType;
					FacilityBlockPos block;
					bool bFlyTypeFlag = false;
					eCharaType = pIcon.GetCharacterType();
					bFlyTypeFlag = m_pCharaMng.IsFlyType(eCharaType);
					if (m_pMapMng.GetCharacterFallPos(vWorldPos,out block, false, bFlyTypeFlag)) {
						string strObjectName = "Chara" + m_iCharaNum;
						
						GameObject pCharaObj = m_pCharaMng.Create(eCharaType, strObjectName);
						CharaBaseClass pCharaClass = pCharaObj.GetComponent<CharaBaseClass>();
						pCharaClass.Initialize(eCharaType);
						pCharaClass.ChangeModelColor(pIcon.GetLevel());
						pCharaClass.InitBattleMode();
						
						// フォールポジションを渡す.
						pCharaClass.InitFallState(vWorldPos, block);

						// ステートを変えるのはInitFallPosだけ中でやる

						// アビリティースキル設定.
						pCharaClass.SetAbilitySkill();
						pCharaClass.SetGroupMask(2);
						pCharaClass.SetCharacterMode(CharacterMode.Enemy);
						pCharaClass.CheckActiveTime();

						// リストに追加.
						m_pCharaList.Add(pCharaClass);

						// キャラクター数をインクリメント.
						m_iCharaNum++;

						// ユニットを減らす.
						pItem.UseItem();

						// 表示反映
						m_pBattleRecoveryItemUI.UpdateCharaNum(pIcon.GetIndex());

						// 使用回数.
						pItem.SetUseNum(pItem.GetUseNum() + 1);

						// ヒーローはエフェクト出す.
						if (m_pCharaMng.IsHeroType(eCharaType)) {
							// アイコンと紐付け.
							pIcon.SetHeroIndex(m_pCharaMng.GetCharaCount(CharacterType.All) - 1);
							m_pEffMng.CreateEffect(EffectType.HeroAura, vWorldPos, true);
							SoundManager.Instance.PlaySE(SE_LIST.EFFECT_HERO_CALL, false);
						}

						m_pMapMng.DispZoc(false);
					}
					else {
						m_pMapMng.DispZoc(true);
						m_iZocDispCount	= 60;
					}
				}
			}
			else {
				pItem = m_pRecoveryItemMng.GetRecoveryItem(pIcon.GetMagicType());
				if (pItem != null && pItem.GetCapacityNum() > 0) {
					FacilityBlockPos block;
					if (m_pMapMng.GetCharacterFallPos(vWorldPos, out block, true)) {
						vWorldPos.z = 1.0f;
						MagicBaseClass pMagicClass = m_pMagicMng.CreateMagic(pItem.GetMagicType(), vWorldPos, pItem.GetLevel());
						pMagicClass.SetCharacterMode(CharacterMode.Enemy);
						pMagicClass.InitAttack(null);

						// ユニットを減らす.
						pItem.UseItem();

						// 表示反映
						m_pBattleRecoveryItemUI.UpdateCharaNum(pIcon.GetIndex());

						// 使用回数.
						pItem.SetUseNum(pItem.GetUseNum() + 1);

						m_pMapMng.DispZoc(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// 配置出来る残機があるかチェック.
	/// </summary>
	private bool _IsRestUnitMagic() {

		// 残機の判定.
		{
			// 兵士.
			int iMax = m_pUnitMng.GetEmployUnitNum();
			// Returns true if any employed unit or spell remains, any placed character is alive,
			// or any spell or skill is still running. False means nothing more can happen, and
			// _UpdateExitGame then ends the battle.
			for (int i = 0; i < iMax; i++) {
				UnitInfo pUnit = m_pUnitMng.GetEmployUnit(i);
				if(0 < pUnit.GetCapacityNum()) {
					return true;
				}
			}

			// 魔法.
			iMax = m_pMagicMng.GetEmployMagicNum();
			for (int i = 0; i < iMax; i++) {
				MagicInfo pMagic = m_pMagicMng.GetEmployMagic(i);
				if(0 < pMagic.GetCapacityNum()) {
					return true;
				}
			}

			// 動いてるユニットがいるかのチェック.
			int iNowNum = 0;
			iMax = m_pCharaList.Count;
			for (int i = 0; i < iMax; i++) {
				CharaBaseClass pChara = m_pCharaList[i];
				if(!pChara.IsDead()) {
					iNowNum++;
				}
			}
			if (0 < iNowNum) {
				return true;
			}

			// 動いてる魔法.
			if (0 < m_pMagicMng.GetMagicExecDataNum()) {
				return true;
			}

			// スキル.
			if (0 < m_pSkillMng.GetExecSkillNum()) {
				return true;
			}
		}
		return false;
	}

	// ==================================
	// カメラ操作.
	// ==================================
	/// <summary>
	/// カメラ操作更新.
	/// </summary>
	private bool _UpdateCameraControl(bool bMove = false) {
		// Handles drag and pinch input, keeps the zoom in range, and clamps the position when the
		// camera moved. It also sets background parallax. Callers pass true after moving the
		// camera directly so the clamp and parallax are applied. It returns false in every case.
		Vector3 moveval;
		moveval = new Vector3(0, 0, 0);
		Vector3 vPos = Camera.main.transform.position + moveval;
		if (m_pInputMng.IsTouch()) {
			// On touch begin, stores the screen point with z set to the camera distance and its
			// world position. Each drag frame measures from this point.
			if(m_pInputMng.GetState() == InputManager.State.Begin) {
				m_vOldTouchPos = m_pInputMng.GetTouchPos();
				m_vOldTouchPos.z = -m_vCameraPos.z;
				m_vTempCameraPos = Camera.main.ScreenToWorldPoint(m_vOldTouchPos);
			}else if(m_pInputMng.GetState() == InputManager.State.Moved) {
				if(m_eCameraState == BattleMngCameraState.None) {
					// 移動開始.
					Vector3 vTouchPos = m_pInputMng.GetTouchPos();
					vTouchPos.z = -m_vCameraPos.z;
					Vector3 vNewTouchPos = Camera.main.ScreenToWorldPoint(vTouchPos);
					float border = 0.2f * Screen.height;
					// 移動判定.
					if(!m_pGlobalValMng.CheckVector3(m_vOldTouchPos, vTouchPos, 10.0f) && !m_pInputMng.IsTouchGUI())
					{
						m_eCameraState = BattleMngCameraState.CameraMove;
					}
				}

				if(m_eCameraState == BattleMngCameraState.CameraMove) {
					Vector3 vTouchPos = m_pInputMng.GetTouchPos();
					vTouchPos.z = -m_vCameraPos.z;
					Vector3 vNewTouchPos = Camera.main.ScreenToWorldPoint(vTouchPos);
					// Moves the camera by 0.75 of the gap between the start world point and the
					// current one. For example, start x 10 and current x 6 moves x by +3. Depth is
					// fixed at -10.
					moveval = m_vTempCameraPos - vNewTouchPos;
					moveval *= 0.75f;

					// zはいらない.
					moveval.z = 0.0f;

					vPos = Camera.main.transform.position;
					vPos += moveval;
					vPos.z = -10;
					Camera.main.transform.position = vPos;
					bMove = true;
				}
			}else if(m_pInputMng.GetState() == InputManager.State.Ended) {
				// The drag or pinch result becomes the new base. The next pinch scales from this
				// saved size.
				if(m_eCameraState == BattleMngCameraState.CameraMove || m_eCameraState == BattleMngCameraState.CameraPinch) {
					// 移動開始位置を保存.
					m_vCameraPos = Camera.main.transform.position;
					m_fOrthoSize = Camera.main.orthographicSize;
				}

				m_eCameraState = BattleMngCameraState.None;
			}
			else if(m_pInputMng.GetState() == InputManager.State.Pinch) {
				// ピンチイン、ピンチアウト処理.
				m_eCameraState = BattleMngCameraState.CameraPinch;
				// Pinch zoom is relative to the size saved at the last touch end. For example, 30
				// × 1.2 gives 36.
				float after = m_fOrthoSize * m_pInputMng.GetPinchValue();
				Camera.main.orthographicSize = after;
				bMove = true;
			}
		}

		// max拡大.
		if(Camera.main.orthographicSize < 15) {
			Camera.main.orthographicSize += 0.25f;
			if(Camera.main.orthographicSize < 12) {
				Camera.main.orthographicSize = 12;
			}
		}
		// max縮小.
		if(Camera.main.orthographicSize >= 50) {
			Camera.main.orthographicSize -= 0.5f;
			if(Camera.main.orthographicSize > 57) {
				Camera.main.orthographicSize = 57;
			}
		}

		if(bMove) {

			float fRate = 1.0f;
			float fXOffset = 0;
			float fYOffset = 52;
			float fDir = 110;
			float fMoveUp = 0;
			float aspRate = 1.0f;
			// 2048×1536 and 1024×768 screens use an aspect rate of 1.3, which widens the bounds
			// below.
			if (Screen.width == 2048 && Screen.height == 1536 ||
				Screen.width == 1024 && Screen.height == 768) {
				aspRate = 1.3f;
			}

			// Bounds depend on zoom. Size 20 at rate 1: fRate 1.333, x limit 52 × 1.333 = 69.3, y
			// limit 110 + 19 × 0.75 = 124.25. Size 40: fRate 0.667, x limit 34.7, y limit 110 - 16
			// × 0.5 = 102. Exactly 30 keeps 52 and 110.
			if (Camera.main.orthographicSize < 30) {
				float fTutorialDefaultCameraRate = 1f;
				float fTutorialPlusRate = 19;

				fRate = fTutorialDefaultCameraRate + (aspRate - Camera.main.orthographicSize / 30.0f);
				fXOffset = 15 / Camera.main.orthographicSize;
				fYOffset *= fRate;
				fDir += (fTutorialPlusRate * fXOffset);
			}
			else if (Camera.main.orthographicSize > 30) {
				float fTutorialDefaultCameraRate = 1;
				float fTutorialMinusRate = 16;

				fRate = fTutorialDefaultCameraRate + (aspRate - Camera.main.orthographicSize / 30.0f);
				fXOffset = (Camera.main.orthographicSize - 30) / 20.0f;
				fYOffset *= fRate;
				fDir -= (fTutorialMinusRate * fXOffset);
				fMoveUp = fTutorialMinusRate * fXOffset;
			}

			if (vPos.x < -fYOffset) {
				vPos.x = -fYOffset;
			}
			if (vPos.x > fYOffset) {
				vPos.x = fYOffset;
			}

			if (vPos.y < 0) {
				vPos.y = 0;
			}

			if (vPos.y > fDir) {
				vPos.y = fDir;
			}

			vPos.z = -10;

			Camera.main.transform.position = vPos;
			m_pMapMng.UpdateCameraPos(vPos);

			float fMove = 0.2f;
			// Parallax: the mountains follow 0.2 and the sky 0.3 of the camera's x position.
			m_pMountainObj.transform.localPosition = new Vector3(Camera.main.transform.position.x * fMove, 0.0f, 30);
			fMove = 0.3f;
			m_pSkyObj.transform.localPosition = new Vector3(Camera.main.transform.position.x * fMove, 0.0f, 40);
		}

		return false;
	}

	/// <summary>
	/// ボタン入力.
	/// </summary>
	void InuOnButtonClick(GameObject obj) {
		// The end buttons act only during play and outside tutorials. They open a confirmation
		// dialog whose text depends on replay, recovery or rematch. _UpdateExitGame reads the
		// answer while m_bExitDialog is set.
		if(obj == m_pBattleEndBtn || obj == m_pReplayEndBtn) {
			MessageManager msgMng = MessageManager.Instance;

			if (m_pTutorialMng.IsProcess())
			{
				return;
			}

			// 戦闘中のみ.
			if(m_eState != State.Playing && m_eState != State.AddChara) {
				return;
			}

			if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay) {
				m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msgMng.GetText(Msg.DLG_REPLAY_EXIT_TITLE), msgMng.GetText(Msg.DLG_REPLAY_EXIT_MSG), false, string.Empty);
			}
			else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery) {
				m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msgMng.GetText(Msg.DLG_REPLAY_EXIT_TITLE), msgMng.GetText(Msg.DLG_RECOVERY_EXIT_GAME_MSG), false, string.Empty);
			}
			else if(m_pGlobalValMng.IsRematchFlag()) {
				m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msgMng.GetText(Msg.DLG_BATTLE_EXIT_GAME_TITLE), msgMng.GetText(Msg.DLG_BATTLE_EXIT_GAME_MSG), false, msgMng.GetText(Msg.DLG_REMATCH_BATTLE_EXIT_MEG));
			}
			else {
				m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msgMng.GetText(Msg.DLG_BATTLE_EXIT_GAME_TITLE), msgMng.GetText(Msg.DLG_BATTLE_EXIT_GAME_MSG), false, string.Empty);
			}
			m_bExitDialog = true;

			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		}
		// マッチングルーム.
		else if(obj == m_pBattleCanselBtn) {
			MessageManager msgMng = MessageManager.Instance;
			if (m_pTutorialMng.IsProcess())
			{
				return;
			}
			if(m_bBattleCancel) {
				return;
			}

			m_bBattleCancel = true;
			m_bMatchingFlag = false;
			if(m_pGlobalValMng.IsRematchFlag()) {
				m_bExitDialog = true;
				m_pGlobalValMng.ShowDialog(BtnType.SelectBtn, msgMng.GetText(Msg.DLG_BATTLE_CANSEL_TITLE), msgMng.GetText(Msg.DLG_BATTLE_CANSEL_MSG), false, msgMng.GetText(Msg.DLG_REMATCH_BATTLE_EXIT_MEG));
			}
			else {
				_SendMatchingCanselMessage();
			}

			GlobalVariable.Instance.EraseRentalEmployUnit();

			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		}
		// 次の相手と戦う.
		else if(obj == m_pBattleNextMatchingBtn) {
			if (m_pTutorialMng.IsProcess())
			{
				return;
			}

			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
			if(!m_pGlobalValMng.IsSufficientAssetCost(AssetCostKind.Gold, m_pGlobalValMng.GetMatchingCost())) {
				m_pGlobalValMng.ShowDialog(BtnType.OkBtn, MessageManager.Instance.GetText(Msg.DLG_MALTIPLAY_TITLE), MessageManager.Instance.GetText(Msg.DLG_MATCHING_ERROR_MSG), false, string.Empty);
				m_eState = State.MatchingError;
				return;
			}

			m_bMatchingFlag	= true;
			_SendMatchingCanselMessage();
		}
		// 倍速再生.
		else if(obj == m_pReplaySpeedBtn) {
			_ChangePlaySpeed();
		}
	}

	/// <summary>
	/// 再生倍速切り替え.
	/// </summary>
	private void _ChangePlaySpeed() {
		// Cycles the speed index 0 → 1 → 2 → 0, updates the label, and sets character animation
		// speed to 1, 2 or 4. LateUpdate reads the same index to run that many frames.
		float fSpeed = 1.0f;
		Msg msg = Msg.IFO_REPLAY_SPEED_1X;
		m_iPlaySpeedIndex++;
		if(m_iPlaySpeedIndex >= 3) {
			m_iPlaySpeedIndex = 0;
		}
		if(m_iPlaySpeedIndex == 1) {
			msg = Msg.IFO_REPLAY_SPEED_2X;
			fSpeed = 2;
		}
		else if(m_iPlaySpeedIndex == 2) {
			msg = Msg.IFO_REPLAY_SPEED_4X;
			fSpeed = 4;
		}
		m_pReplaySpeedLabel.text = MessageManager.Instance.GetText(msg);

		m_pCharaMng.SetAnimationSpeed(fSpeed);
	}

	/// <summary>
	/// バトル開始時のコールバック.
	/// </summary>
	private void _StartBattleMessage() {
		// Sets the battle length. Replay and Recovery use the logged end time, so playback lasts
		// as long as the recording. Single1 and Single2 tutorials use a fixed 29970 frames.
		m_iBattleTimer = m_pGlobalValMng.GetBattleTime();
		if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay || m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery) {
			m_iBattleTimer = m_pBtlLogMng.GetEndTime();
		}

		if(m_pTutorialMng.IsProcess())
		{
			if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1 || m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
			{
				m_iBattleTimer = 29970;
			}
		}


		GameObject pFacilityListObj = GameObject.Find("FacilityObject").gameObject;
		// Every component under FacilityObject receives InuOnBattleStartMessage.
		pFacilityListObj.BroadcastMessage("InuOnBattleStartMessage");

		m_pBattleCanselBtn.SetActive(false);
		m_pBattleNextMatchingBtn.SetActive(false);
		// The end button stays hidden in replays and at tutorial indices 2 and 4.
		if(m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Replay && m_pGlobalValMng.GetPlayerInfo().GetTutorialIndex() != 2 && m_pGlobalValMng.GetPlayerInfo().GetTutorialIndex() != 4) {
			m_pBattleEndBtn.SetActive(true);
		}

		// バトル開始フラグ.
		_SendBattleStart();
	}

	/// <summary>
	/// 施設選択処理.
	/// </summary>
	private bool _IsTouchFacility() {
		// Detects a released tap, with no drag, on a facility through a 100-unit raycast. Walls
		// and traps do not count.
		if(m_pInputMng.IsTouchGUI()) {
			return false;
		}

		if(m_pInputMng.GetState() == InputManager.State.Ended && m_eCameraState == BattleMngCameraState.None) {
			RaycastHit hit;
			FacilityBaseClass pFacility;
			Vector3 vPos = m_pInputMng.GetTouchPos();
			vPos.z = -10;
			Ray ray = Camera.main.ScreenPointToRay(vPos);
			if (Physics.Raycast(ray, out hit, 100)) {
				// 施設かも知れないのでチェック
				m_pTouchFacilityObj = hit.collider.gameObject;
				// 施設クラスがあるかチェック
				pFacility = m_pTouchFacilityObj.GetComponent<FacilityBaseClass>();
				if (pFacility == null)
				{
					return false;
				}
				// 壁を見つけたら無視する
				if (pFacility.IsBlockObject())
				{
					return false;
				}
				// 落とし穴を見つけたら無視する
				if (pFacility.IsTrapObject())
				{
					return false;
				}
				return true;
			}
		}
		return false;
	}

	// ==================================
	// 外部公開.
	// ==================================
	public int GetBattleTimer() {
		// Remaining battle frames.
		return m_iBattleTimer;
	}

	public PlatformType GetEnemyPlatformType()
	{
		// Reads the matching reply. m_pResultEnemyDownload is assigned only by _EnemyDownloadProc,
		// so this requires a completed server matching.
		return m_pGlobalValMng.GetPlatformType(m_pResultEnemyDownload.platformtype);
	}

	public int GetBattleFrame() {
		return m_iNowFrame;
	}

	/// <summary>
	/// Polls the matching reply. Parse failures and non-"0000" codes show an error and fade the
	/// screen back in if it is dark. A reply without fielddata retries once with reset 1. A second
	/// one raises the NOT FOUND error.
	/// </summary>
	private void _EnemyDownloadProc() {
		if(m_pConnectInfo.IsEnd() == false) {
			GlobalVariable.Instance.ResetTime();
			return;
		}
		DebugLog.Log(m_pConnectInfo.GetDownloadText());

		m_pResultEnemyDownload = new ResultEnemyDownload();
		try {
			m_pResultEnemyDownload.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		} catch {
			DebugLog.Log("Matching Error...");
			DebugLog.Log(m_pConnectInfo.GetDownloadText());
			GlobalVariable.Instance.ShowErrorDialog("0501", string.Empty);
			m_eState = State.Error;
			if(m_pFadeMng.GetAlphaValue() > 0.0f) {
				m_pFadeMng.StartBlackFadeIn(1.0f);
			}
			return;
		}

		if(m_pConnectInfo.IsError() || m_pResultEnemyDownload.code != "0000") {
			GlobalVariable.Instance.ShowErrorDialog(m_pResultEnemyDownload.code, string.Empty);
			m_eState = State.Error;
			if(m_pFadeMng.GetAlphaValue() > 0.0f) {
				m_pFadeMng.StartBlackFadeIn(1.0f);
			}
			return;
		}
		if(m_pResultEnemyDownload.fielddata == null) {
			// リセットフラグチェック.
			if(m_iResetFlag == 1) {
				GlobalVariable.Instance.ShowErrorDialog("NOT FOUND", string.Empty);
				m_eState = State.Error;
				m_bNotFoundError = true;
				if(m_pFadeMng.GetAlphaValue() > 0.0f) {
					m_pFadeMng.StartBlackFadeIn(1.0f);
				}
				return;
			}

			m_iResetFlag = 1;

			// Setting None re-runs _SwitchBattleMode on the next frame, which sends the second
			// search with reset 1.
			m_eState = State.None;

			return;
		}

		// 敵情報保存.
		PlayerSaveData		pEnemyData = m_pResultEnemyDownload.fielddata;
		GlobalVariable.Instance.SetEnemyInfo(pEnemyData);
		// This id is used by battle_start, matching_cancel and the result payloads.
		m_strEnemyPlayerID = m_pResultEnemyDownload.pid;

		// バトルロード.
		_StartLoad();

		// ロード待ち.
		m_eState = State.Loading;
	}

	/// <summary>
	/// Turns a replay record into game state. The attacker's pre-battle data becomes the player,
	/// and the defender's becomes the enemy. The recorded seed and history initialise the log, and
	/// the employ lists and menu are rebuilt from that data. Replay mode is then switched on.
	/// </summary>
	private void _ReplayDownloadProc() {
		if(m_pConnectInfo.IsEnd() == false) {
			GlobalVariable.Instance.ResetTime();
			return;
		}
		DebugLog.Log(m_pConnectInfo.GetDownloadText());

		m_pResultReplayDownload = new ResultReplayDownload();
		try {
			m_pResultReplayDownload.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		} catch {
			GlobalVariable.Instance.ShowErrorDialog("0502", string.Empty);
			m_eState = State.Error;
			if(m_pFadeMng.GetAlphaValue() > 0.0f) {
				m_pFadeMng.StartBlackFadeIn(1.0f);
			}
			return;
		}

		if(m_pConnectInfo.IsError() || m_pResultReplayDownload.code != "0000") {
			GlobalVariable.Instance.ShowErrorDialog(m_pResultReplayDownload.code, string.Empty);
			m_eState = State.Error;
			if(m_pFadeMng.GetAlphaValue() > 0.0f) {
				m_pFadeMng.StartBlackFadeIn(1.0f);
			}
			return;
		}

		// 守り情報保存.
		PlayerSaveData pPlayerSaveData = JsonMapper.ToObject<PlayerSaveData>(m_pResultReplayDownload.offpredata);
		GlobalVariable.Instance.SetPlayerInfo(pPlayerSaveData);

		// 敵情報保存.
		PlayerSaveData		pEnemySaveData = JsonMapper.ToObject<PlayerSaveData>(m_pResultReplayDownload.deffpredata);
		GlobalVariable.Instance.SetEnemyInfo(pEnemySaveData);

		// ログをロード.
		m_iRandomSeedValue = int.Parse(m_pResultReplayDownload.randomvariable);
		m_pBtlLogMng.Initialize(m_iRandomSeedValue, m_pResultReplayDownload.historydata);

		// 配置リスト.
		m_pGlobalValMng.FacilityDataOffenceCapacity();
		m_pUnitMng.CreateEmployUnitList();
		m_pMagicMng.CreateEmployMagicList();
		m_pBattleMenuUI.ResetCharaNum();
		m_pBattleMenuUI.ResetIcon();

		m_pBattleMenuUI.SetIcon();

		m_pPressStartMng.Disp(false);

		m_bReplayMode = true;

		// バトルロード.
		_StartLoad();

		// ロード待ち.
		m_eState = State.Loading;
	}

	/// <summary>
	/// Unpacks the stored rematch pair into enemy and player data, keeps the defender id for the
	/// result, and rebuilds the employ lists and menu before loading. Replay mode stays off, so the
	/// rematch is played live.
	/// </summary>
	private void _RematchDownloadProc() {
		if(m_pConnectInfo.IsEnd() == false) {
			GlobalVariable.Instance.ResetTime();
			return;
		}
		DebugLog.Log(m_pConnectInfo.GetDownloadText());

		m_pResultRematchDownload = new ResultRematchDownload();
		try {
			m_pResultRematchDownload.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		} catch {
			DebugLog.Log("_RematchDownload Error...");
			DebugLog.Log(m_pConnectInfo.GetDownloadText());
			GlobalVariable.Instance.ShowErrorDialog("0536", string.Empty);
			m_eState = State.Error;
			if(m_pFadeMng.GetAlphaValue() > 0.0f) {
				m_pFadeMng.StartBlackFadeIn(1.0f);
			}
			return;
		}

		if(m_pConnectInfo.IsError() || m_pResultRematchDownload.code != "0000") {
			GlobalVariable.Instance.ShowErrorDialog(m_pResultRematchDownload.code, string.Empty);
			m_eState = State.Error;
			if(m_pFadeMng.GetAlphaValue() > 0.0f) {
				m_pFadeMng.StartBlackFadeIn(1.0f);
			}
			return;
		}

		// 敵情報保存.
		PlayerSaveData		pEnemyData = JsonMapper.ToObject<PlayerSaveData>(m_pResultRematchDownload.deffpredata);
		GlobalVariable.Instance.SetEnemyInfo(pEnemyData);

		// 守り情報保存.
		PlayerSaveData pPlayerSaveData = JsonMapper.ToObject<PlayerSaveData>(m_pResultRematchDownload.offpredata);
		GlobalVariable.Instance.SetPlayerInfo(pPlayerSaveData);

		m_strEnemyPlayerID = m_pResultRematchDownload.deffpid;

		// 配置リスト.
		UnitManager.Instance.CreateEmployUnitList();
		MagicManager.Instance.CreateEmployMagicList();
		m_pBattleMenuUI.ResetCharaNum();
		m_pBattleMenuUI.ResetIcon();
		m_pBattleMenuUI.SetIcon();

		// バトルロード.
		_StartLoad();

		// ロード待ち.
		m_eState = State.Loading;
	}

	/// <summary>
	/// バトルスタート通信プロクシ.
	/// </summary>
	private void _BattleStartConnectProc() {
		// Clears the flag only once the reply is complete, so the reply is read exactly once. When
		// shield time is active, the shield end time is set to the current time.
		if(m_pConnectInfo.IsEnd() == false) {
			return;
		}
		m_bBattleStartConnect = false;

		ResultBase		pResult = new ResultBase();
		try {
			pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		} catch {
			GlobalVariable.Instance.ShowErrorDialog("0503", string.Empty);
			m_eState = State.Error;
			if(m_pFadeMng.GetAlphaValue() > 0.0f) {
				m_pFadeMng.StartBlackFadeIn(1.0f);
			}
			return;
		}

		if(m_pConnectInfo.IsError() || pResult.code != "0000") {
			GlobalVariable.Instance.ShowErrorDialog(pResult.code, string.Empty);
			m_eState = State.Error;
			return;
		}

		// シールドを撃ったらシールド時間を計算し直す処理を追加.
		if(m_pGlobalValMng.IsShieldTime()) {
			m_pGlobalValMng.SetShieldEndTime(m_pGlobalValMng.GetNowTime().ToBinary().ToString());
		}
	}

	/// <summary>
	/// リザルト送信通信プロクシ.
	/// </summary>
	private void _SendResultProc() {
		// On a "0000" reply the state becomes Result. Errors go to Error without fading the screen
		// back in.
		if(m_pConnectInfo.IsEnd() == false) {
			return;
		}

		ResultBase		pResult = new ResultBase();
		try {
			pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		} catch {
			GlobalVariable.Instance.ShowErrorDialog("0505", string.Empty);
			m_eState = State.Error;
			return;
		}

		if(m_pConnectInfo.IsError() || pResult.code != "0000") {
			GlobalVariable.Instance.ShowErrorDialog(pResult.code, string.Empty);
			m_eState = State.Error;
			return;
		}

		m_eState = State.Result;
	}

	/// <summary>
	/// Runs once per battle frame and countdown frame. It routes the back key to the matching end
	/// button and resolves the confirmation dialog. It sets m_bExitGame when the replay log ends or
	/// no units remain, and turns an exit into an outcome.
	/// </summary>
	private void _UpdateExitGame() {
		if(m_pGlobalValMng.IsPressBackKey()) {
			if(!m_bReplayMode) {
				InuOnButtonClick(m_pBattleEndBtn);
			}
			else {
				InuOnButtonClick(m_pReplayEndBtn);
			}
			return;
		}

		if(m_bExitDialog) {
			m_pDialogMng = m_pGlobalValMng.GetDialogBoxManager();
			if(m_pDialogMng.IsClose()) {
				// Confirming a rematch cancel sends the cancel request. Confirming a battle exit
				// ends the battle as an escape. Either way the dialog is closed.
				if(m_pDialogMng.IsOk()) {
					if(m_bBattleCancel) {
						_SendMatchingCanselMessage();
					}
					else {
						m_bExitGame = true;
						m_bEscape = true;
						m_pBattleResultUI.SetEscape(true);
					}
				}
				m_bExitDialog = false;
				m_bBattleCancel = false;

				// ダイアログ終了.
				m_pGlobalValMng.CloseDialog();
			}
			return;
		}

		if(m_bReplayMode) {
			// リプレイモードの場合はログが終了したらキルする.
			BattleLogInfo pLog;
			if(m_pBtlLogMng.GetBattleLog(m_iNowFrame, out pLog)){
				// The 0xffff end marker written by _GoToResult ends the replay on the frame it was
				// recorded.
				if(pLog.GetIndex() == 0xffff) {
					m_bExitGame = true;
				}
			}
			// A recovery battle ends when no employed units remain and no player-mode character is
			// alive.
			if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Recovery) {
				int			lop;
				int			iNowNum = 0, iMax;
				int iAllCapacity = 0;
				UnitInfo	pUnitInfo;
				CharaBaseClass	pCharClass;
				iMax = m_pUnitMng.GetEmployUnitNum();
				for(lop = 0; lop < iMax; lop++) {
					pUnitInfo = m_pUnitMng.GetEmployUnit(lop);
					iAllCapacity += pUnitInfo.GetCapacityNum();
				}

				// 動いてるユニットがいるかのチェック.
				iMax = m_pCharaMng.GetCharaCount(CharacterType.All);
				for(lop = 0; lop < iMax; lop++) {
					pCharClass = m_pCharaMng.GetChara(CharacterType.All, lop);
					// Only the player's characters count as active recovery units.
					if(pCharClass.GetCharacterMode() != CharacterMode.Player) {
						continue;
					}
					if(!pCharClass.IsDead()) {
						iNowNum++;
					}
				}

				if(iAllCapacity == 0 && iNowNum == 0) {
					m_bExitGame = true;
				}
			}
		}
		// モード別処理.
		else if(!_IsRestUnitMagic()) {
			// 終了.
			m_bExitGame = true;
		}

		// Exiting before any unit or spell was used skips the result and fades straight out.
		// Otherwise the outcome is Lose unless the info UI reports victory, Prefect when no
		// facility remains, and Win in other cases.
		if(m_bExitGame) {
			int		iNowFaNum = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All, true);
			float	fPer = (float)iNowFaNum / (float)m_iFacilityMaxNum;
			m_pEffMng.ReleaseEffect();
			m_pGlobalValMng.CloseDialog();

			if(!m_bReplayMode) {
				//いずれかしらのキャラクターが出現してからじゃないとリザルト行かないようにする
				
				if(m_iCharaNum == 0 && m_bMagic == false)
				{
					m_eState = State.FadeOut;
					_StartTransitionIn();
					m_pBattleEndBtn.SetActive(false);
					m_pReplayEndBtn.SetActive(false);
					m_pReplaySpeedBtn.SetActive(false);
				}
				// 勝敗フラグ.
				// 勝利者判定.
				else if (!m_pBattleInfoMenuUI.IsVictory()) {
					_GoToResult(ResultMode.Lose);
				}
				else if (fPer <= 0.0f) {
					_GoToResult(ResultMode.Prefect);
				}
				else {
					_GoToResult(ResultMode.Win);
				}
			}
			else {
				_GoToResult(m_pGlobalValMng.GetReplayResultData().GetResultMode());
			}
		}
	}

	/// <summary>
	/// Records the outcome and closes any open exit dialog. It then waits 5 frames in WaitAllEnd
	/// before the result screen is built by the overload without a parameter.
	/// </summary>
	private void _GoToResult(ResultMode eType) {
		m_eResultType = eType;

		if(m_pTutorialMng.GetNowParam() == TutorialParam.SHAKE_END) {
			m_pTutorialMng.YajirushiOff();
			m_pTutorialMng.NextStep();
		}

		if(m_bExitDialog) {
			m_pDialogMng = m_pGlobalValMng.GetDialogBoxManager();
			if(m_pDialogMng != null) {
				m_bExitDialog = false;

				// ダイアログ終了.
				m_pGlobalValMng.CloseDialog();
			}
		}

		m_iBattleTimer = 5;	// 5f待ってから終了処理にする.
		m_eState = State.WaitAllEnd;
	}

	/// <summary>
	/// 戦闘終了→リザルト.
	/// </summary>
	private void _GoToResult() {
		// Stops every character and facility. If a break event is running, it is finished
		// immediately and WaitBreakDown defers the result. Otherwise it shows the result UI,
		// writes the log end marker, then saves or sends by play type and sets the result
		// sub-state.
		if(m_pTutorialMng.IsTutorialProgress(Tutorial.Multi)) {
			if(m_pTutorialMng.GetNowParam() != TutorialParam.BATTLE_END) {
				// ptessstart,矢印表示を非表示
				m_pPressStartMng.Disp(false);
				m_pTutorialMng.YajirushiOff();

				// 強制終了
				m_pTutorialMng.SetStep(157);
				m_pTutorialMng.NextStep();
			}
		}
		else if(m_pTutorialMng.IsTutorialProgress(Tutorial.Single3)) {
		}

		m_pCharaMng.SendCharacterAllStop(true);
		m_pMapMng.SendFacilityAllStop(true);

		if (m_pMapMng.IsBreakEvent()) {
			m_eState = State.WaitBreakDown;
			//繰り上がる処理をここで
			m_pMapMng.ImmediatelyBreakEvent();
		}
		else {
			m_pBattleResultObj.SetActive(true);
			m_pBattleResultUI.Initialize(m_eResultType, m_bRematchFlag);

			m_pBattleEndBtn.SetActive(false);
			m_pReplayEndBtn.SetActive(false);
			m_pReplaySpeedBtn.SetActive(false);
			//※情報UI.
			m_pBattleInfoMenuUI.gameObject.SetActive(false);
			m_pBattleMenuUI.Disp(false);
			m_pBattleRecoveryItemUI.Disp(false);
			m_pBattleResultUI.SetResultData(m_bEscape, m_eResultType);

			if (!m_bReplayMode) {
				// ログに追加.
				m_pBtlLogMng.AddFrame(m_iNowFrame, -1, -1, 0xffff, false);
			}

			// MyMap and Replay send nothing and go straight to Result. Outside tutorials the exit
			// button appears at once.
			if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap || m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay) {
				m_eState = State.Result;
				if(!m_pTutorialMng.IsProcess()) {
					m_pBattleResultUI.SetExitBtn();
				}
			}
			else if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay) {
				// シングルはオーナー自身がデータを保持してるので必要な時のみ送信する
				_SendSingleMapResultData();
				_ReleaseSingleMap();

				//シングルプレイのチュートリアルなので暫定的に情報をセットしておく
				if(m_pTutorialMng.IsProcess())
				{
					if(m_pTutorialMng.GetTutorialType() == Tutorial.Single1 || m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
					{
						// The tutorial progress array is cloned so the stored player info is not
						// changed directly. Its first entry is set and queued for sync.
						int[] tutorial = (int[])m_pGlobalValMng.GetPlayerInfo().sTutorial.Clone();
						if(m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
						{
							tutorial[0] = 3;
						}
						else if(m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
						{
							tutorial[0] = 5;
						}
						m_pAutoUploadProc.AddSyncTutorial(tutorial, 0);
					}
				}
				_SetAchievementProgress();

				m_eState = State.Result;

				m_eResultState = ResultState.Connecting;

				if(m_pTutorialMng.IsProcess())
				{
					if(m_pTutorialMng.GetTutorialType() == Tutorial.Single1 || m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
					{
						int[] tutorial = (int[])m_pGlobalValMng.GetPlayerInfo().sTutorial.Clone();
						if(m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
						{
							tutorial[0] = 3;
						}
						else if(m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
						{
							tutorial[0] = 5;
						}
						m_pAutoUploadProc.AddSyncTutorial(tutorial, 0);
					}
					m_eResultState = ResultState.TutorialEndWait;
				}
			}
			else {
				// マルチプレイ.
				_SendResultData();

				//マルチプレイ向けチュートリアルなので暫定的に情報をセットしておく
				if(m_pTutorialMng.IsProcess() && m_pTutorialMng.GetTutorialType() == Tutorial.Multi) {
					int[] tutorial = (int[])m_pGlobalValMng.GetPlayerInfo().sTutorial.Clone();
					tutorial[0] = 7;
					m_pAutoUploadProc.AddSyncTutorial(tutorial, 0);
				}
				_SetAchievementProgress();

				if(m_pTutorialMng.IsProcess()) {
					m_eResultState = ResultState.TutorialEndWait;
				}
				else {
					m_eResultState = ResultState.Connecting;
				}
			}

			m_pGlobalValMng.DebugOutput("================ Battle End ================");
		}
	}

	private void _ReleaseSingleMap() {
		// Stores this NPC stage's completion percent and fortress state. On victory it unlocks the
		// next stage only if that stage's table value is 0. For the last special stage, the
		// event-end flag is set only when it is still 0, and an update is queued.
		int iPer = m_pBattleInfoMenuUI.GetConpletePercent();
		int index = m_pGlobalValMng.GetBattleNpcIndex();
		m_pGlobalValMng.SetNpcTable(index, iPer, MapManager.Instance.GetFacilityItem(FacilityTypeForCheck.Fortress, 0).IsDead());

		// 解放チェック.
		if(m_pBattleInfoMenuUI.IsVictory()) {
			if (m_pGlobalValMng.GetNpcTable(index + 1) == 0) {
				m_pGlobalValMng.SetNpcTable(index + 1, NpcReleaseStatus.NewStage);
			}

			if(((m_pGlobalValMng.GetBattleNpcMapData().IsSpecialMapLastStage())) &&
				(m_pGlobalValMng.GetPlayerInfo().GetEventFlag(int.Parse(m_pGlobalValMng.GetBattleNpcMapData().GetEventID()), TutorialManager.SpEventEndID)) == 0) {
				m_pGlobalValMng.GetPlayerInfo().SetEventFlag(int.Parse(m_pGlobalValMng.GetBattleNpcMapData().GetEventID()), TutorialManager.SpEventEndID, TutorialManager.SpEventEndStartFlag);
				m_pAutoUploadProc.AddSpecialEventFlagUpdate();
			}
		}
	}

	/// <summary>
	/// 残っているユニット数を取得.
	/// </summary>
	private int _GetUseEmployUnitNum() {
		// Sums the remaining employed unit capacity. Only when that sum is 0 does it count placed
		// characters still alive.
		int iNum = 0;
		int iMax = m_pUnitMng.GetEmployUnitNum();
		for (int i = 0; i < iMax; i++) {
			UnitInfo pUnit = m_pUnitMng.GetEmployUnit(i);
			if (pUnit != null) {
				iNum += pUnit.GetCapacityNum();
			}
		}
		if (iNum > 0) {
			return iNum;
		}

		// 動いてるユニット数.
		iNum = 0;
		iMax = m_pCharaList.Count;
		for (int i = 0; i < iMax; i++) {
			CharaBaseClass pChara = m_pCharaList[i];
			if (!pChara.IsDead()) {
				iNum++;
			}
		}
		return iNum;
	}

	// ==================================
	// ロード関連.
	// ==================================
	/// <summary>
	/// ロード処理.
	/// </summary>
	private void _StartLoad() {
		StartCoroutine(_Initialize());
	}

	/// <summary>
	/// Builds the battle map over many frames, yielding between heavy steps so no single frame
	/// stalls. It snapshots both sides' data, loads and builds the facilities, prepares the seed,
	/// log, UI, camera and uploader, and resets per-round flags. It ends by moving to FadeIn.
	/// </summary>
	private IEnumerator _Initialize(GameObject obj = null) {
		Vector3 vPos = new Vector3();
		FacilityDataManager pDataManager = FacilityDataManager.Instance;

		System.GC.Collect();
		yield return true;

		m_pGlobalValMng.ChangeUILabelFont();
		yield return true;
		m_pGlobalValMng.ChangeUIButtonScale();
		yield return true;
		
		//配置物補正用オブジェクトをあらかじめ消しておく
		m_pMapMng.ResetCorrectionIcon();
		for(int i=0; i<5; i++)
		{
			m_pMapMng.LoadCorrectionIcon(i);
			yield return true;
		}
		
		//城コライダーが置かれていたら、ここで消さないと城を置けない
		yield return true;

		// Collisions are removed before the map is built, so colliders left from the previous
		// round do not block placing the castle.
		CollisionManager.Instance.RemoveCollision();
		
		//ここでマップデータを初期化する
		PlayerSaveData pPlayerInfo = m_pGlobalValMng.GetPlayerInfo();
		// Snapshots are taken before facilities load, so they hold the pre-battle state that
		// results send as offpredata and deffpredata.
		m_strBeforePlayerData = JsonMapper.ToJson(pPlayerInfo);

		m_pEnemySaveData =  m_pGlobalValMng.GetEnemyInfo();
		m_strEnemyBeforePlayerData = JsonMapper.ToJson(m_pEnemySaveData);
		m_pMapMng.InitializeMapData(SceneMode.Battle);
		//ブロック情報読み込み時にフレームが発生しないように、毎回停止を行う。
		yield return true;

		// 施設データ反映.
		//施設を最終同期時間に合わせて増減させる処理
		m_tBattleStartTime = GlobalVariable.Instance.GetNowTime();
		// Replays use the recorded start date, so facilities are loaded against the same time as
		// the original battle.
		if(m_bReplayMode) {
			ReplayPlayerData replaySaveData = m_pGlobalValMng.GetReplayPlayerData();
			m_tBattleStartTime = replaySaveData.tStartDate;
		}
		int iNext = 0;
		// The defender's facilities are loaded in two passes over the same list, differing only in
		// the third argument. ResetTime and a yield run after each facility.
		while(iNext < m_pEnemySaveData.pFactoryData.Count) {
			pDataManager.LoadFacility(SceneMode.Battle, m_pEnemySaveData.pFactoryData[iNext], true, m_tBattleStartTime);
			m_pGlobalValMng.ResetTime();
			yield return true;

			iNext++;
		}

		iNext = 0;
		while(iNext < m_pEnemySaveData.pFactoryData.Count) {
			pDataManager.LoadFacility(SceneMode.Battle, m_pEnemySaveData.pFactoryData[iNext], false, m_tBattleStartTime);
			m_pGlobalValMng.ResetTime();
			yield return true;

			iNext++;
		}


		//ロード完了したのでフレームにかぶさらないように調整
		m_pMapMng.CreateFaciiltyTable();
		m_pMapMng.CreateRainbowBridgeBlock();
		yield return true;
		m_pMapMng.CreateSideBlock();
		yield return true;

		m_pMapMng.CreateObstacle(SceneMode.MapEditor);
		yield return true;

		m_pMapMng.CulcHeightLength();
		m_pMapMng.ChangeHP();
		m_pMapMng.CreateStacdBlock();

		//未使用の解放
		yield return Resources.UnloadUnusedAssets();
		m_pGlobalValMng.ResetTime();
		yield return true;

		// Single battles with an event ID other than -1 replace the background with the volcano
		// prefab. The parallax objects are looked up again in the new background.
		if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Singleplay && m_pGlobalValMng.GetEventID() != -1) {
			//背景変更.
			GameObject bg;
			bg = GameObject.Find("bg");
			Destroy(bg);
			yield return true;

			bg = Instantiate(Resources.Load("Prefab/BG/bg_Volcano")) as GameObject;
			bg.name = "bg_Volcano";
			yield return true;

			m_pMountainObj = bg.transform.FindChild("2D/Mountain").gameObject;
			m_pSkyObj = bg.transform.FindChild("2D/Sky").gameObject;

			Camera.main.backgroundColor = new Color32(37, 17, 17, 255);
			yield return true;
		}

		// マップのある固定シードをセットしておく
		m_pGlobalValMng.SetSeedValue(m_iRandomSeedValue);

		// 残存率を算出してブロックの崩れ挙動を設定しておく
		m_iFacilityMaxNum = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All);
		m_iFacilityNum = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.All);

		yield return true;
		// 生成
		m_pMapMng.ReCreateRemovalObstacle();
		// 撤去したブロックを障害物にする
		m_pMapMng.BlockOnRemovalObstacle();
		// ゾーンテーブル作成.
		m_pMapMng.CreateZocTable();

		// ゾーン表示.
		m_pMapMng.DispZoc(true);

		m_pMapMng.SetDecoEffect();

		m_pGlobalValMng.InitializeBattleMaterial();

		// カメラ更新.
		m_vCameraPos = Camera.main.transform.position;
		m_fOrthoSize = Camera.main.orthographicSize;

		yield return true;
		m_pMapMng.SetFirstBreakRush(true);

		m_pMapMng.InitBreakLineCount();

		//CharaManagerのユニットデータのログセット
		if(m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.MyMap) {
			//ログ開示データの時だけ敵データを持つ
			m_pCharaMng.SetEnemyUnitLevelInfo(m_pGlobalValMng.GetPlayerInfo().pUnitLevel);
		} else {
			//リプレイだったらダミーデータを作成
			if(m_pCharaMng.GetEnemyUnitLevel() == null) {
				UnitLevelInfo[] dummyUnitLevel = new UnitLevelInfo[(int)CharacterType.Max];
				for(int d=0; d<(int)CharacterType.Max; d++) {
					dummyUnitLevel[d] = new UnitLevelInfo();
					dummyUnitLevel[d].Initialize((CharacterType)d, 0);
				}
				m_pCharaMng.SetEnemyUnitLevelInfo(dummyUnitLevel);
			}
		}

		// バトルメニュー初期化(FacilityFortressのセットにブロック生成が必要).
		m_pBattleInfoMenuUI.Initialize(m_pEnemySaveData);
		m_pBattleInfoMenuUI.UpdateConquestUI(1.0f);
		m_pBattleInfoMenuUI.AllUpdate();
		m_pBattleResultUI.SetEnemyInfo(m_pEnemySaveData);

		m_pBattleResultObj.SetActive(false);

		// Outside single play, mana and gold tanks show the defender's stored fill, value against
		// maximum.
		if (m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Singleplay) {
			int iNum = m_pMapMng.GetFacilityDataCount();
			for (int index = 0; index < iNum; index++) {
				FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(index);
				if (pFacility.GetFacilityType() == FacilityType.ManaTank) {
					ManaTankClass pManaTankClass = (ManaTankClass) pFacility;
					pManaTankClass.ChengeWaitAnime((float)m_pEnemySaveData.sMana.GetValue(), (float)m_pEnemySaveData.sMana.GetMaxValue());
				}
				else if (pFacility.GetFacilityType() == FacilityType.GoldTank) {
					GoldTankClass pGoldTankClass = (GoldTankClass)pFacility;
					pGoldTankClass.ChengeWaitAnime((float)m_pEnemySaveData.sGold.GetValue(), (float)m_pEnemySaveData.sGold.GetMaxValue());
				}
			}
		}

		// Live battles start a new log with the seed, block table and facility snapshot, and hide
		// the recovery menu. Replay hides both menus and shows the replay buttons. Recovery hides
		// only the unit menu.
		if (!m_bReplayMode) {
			List<FacilitySaveItem> saveFacilityList = new List<FacilitySaveItem>();
			FacilityDataManager.Instance.CreateSaveData(ref saveFacilityList);
			m_pBtlLogMng.Initialize( m_pGlobalValMng.GetSeedValue(), m_pMapMng.GetBlockTable(), saveFacilityList);
			m_pBattleRecoveryItemUI.gameObject.SetActive(false);
		}
		else if (m_pGlobalValMng.GetBattlePlayType() == BattlePlayType.Replay){
			m_pBattleMenuUI.gameObject.SetActive(false);
			m_pBattleRecoveryItemUI.gameObject.SetActive(false);
			m_pReplayEndBtn.SetActive(true);
			m_pReplaySpeedBtn.SetActive(true);
		}
		else {
			m_pBattleMenuUI.gameObject.SetActive(false);
		}

		m_pGlobalValMng.ResetTime();
		yield return true;
		SoundManager.Instance.StopBGM();
		if (!m_bReplayMode) {
			SoundManager.Instance.PlayBGM(BGM_LIST.BATTLE_01, true);
		}
		else {
			SoundManager.Instance.PlayBGM(BGM_LIST.BATTLE_02, true);
		}

		m_iNowFrame = 0;

		//＊マップ開始視点生成.
		FacilityBlockPos vBlockPos;
		// The start view centres on the rightmost zone block, at half the block height. Without
		// one, x and y stay at 0.
		if(m_pMapMng.GetMostRightZocPos(out vBlockPos)) {
			vPos = m_pMapMng.GetBlockPoint2WorldPos(vBlockPos);
			vPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
		}
		vPos.z = -10;

		Camera.main.transform.position = vPos;
		_UpdateCameraControl(true);

		m_pPressStartMng.Initialize(vPos);
		m_pPressStartMng.Disp(true);

		// Resetting the per-round flags here means each next-match or restart round begins with a
		// clean state.
		m_bBattleStartConnect		= false;
		m_iResetFlag				= 0;
		m_bMatchingFlag				= false;
		m_bBattleCancel				= false;
		m_iCharaNum					= 0;
		m_bMagic					= false;
		m_bExitGame					= false;
		m_iPlaySpeedIndex			= 0;
		m_pReplaySpeedLabel.text	= MessageManager.Instance.GetText(Msg.IFO_REPLAY_SPEED_1X);
		m_pBattleMenuUI.Disp(true);
		m_pBattleMenuUI.UpdateFont();
		m_pBattleMenuUI.ResetCharaNum();
		m_pBattleMenuUI.UpdateCharaNum(-1);

		// Only live battles add unit and spell data before each auto upload.
		if(!m_bReplayMode) {
			m_pAutoUploadProc.SetSendBeforeCallback(new FacilityAutoUpload.OnSendBeforeProc(AutoUploadSendBeforeCallback));
		}
		m_pAutoUploadProc.StartAutoUpdate( 10 );
		m_pAutoUploadProc.SetSceneMode(SceneMode.Battle);

		m_pTutorialUI.SetMapEditor(null);
		m_pTutorialMng.SetUiManager(m_pTutorialUI);
		if(m_pTutorialMng.IsProcess())
		{
			m_pTutorialMng.Active();
		}
		
		//ブレイブポイントの高さを補正
		m_pMapMng.SetBravePoint(m_pBattleInfoMenuUI.GetResourceValue());

		//複数ブロック配置時にブロックの高さの差の平均を取るのに使用
		m_pMapMng.InitBlockLevelAvarage();

		
		// ガベコレ.
		m_pGlobalValMng.ResetTime();
		System.GC.Collect();

		// 仮セット
		if(m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
		{
			m_pPressStartMng.Disp(false);
		}
		else if(m_pTutorialMng.GetTutorialType() == Tutorial.Single2)
		{
			m_pPressStartMng.Disp(false);
		}
		else if(m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
		{
			m_pPressStartMng.Disp(false);
		}

		// Loading is complete. The FadeIn state waits for the fade, then starts the countdown.
		m_eState = State.FadeIn;
		m_pFadeMng.EndTransition();
		m_pGlobalValMng.ResetTime();
	}
	
	/// <summary>
	/// 自動アップロード用データ生成処理.
	/// </summary>
	private void AutoUploadSendBeforeCallback() {
		// Registered by _Initialize for live battles. End and Error clear it again.
		m_pAutoUploadProc.AddSyncUnitSaveData();
		m_pAutoUploadProc.AddSyncMagicSaveData();
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	private void Start() {
		m_pFadeMng.StartTransitionWait();
	}

	/// <summary>
	/// 戦闘中一時停止フラグの変更監視イベント
	/// </summary>
	private void OnApplicationPause(bool isPause) {
		// Every pause or resume flushes uploads. In countdown or battle, a pause records the time.
		// A resume outside tutorials converts the elapsed seconds into frames and runs them, using
		// the countdown first and then battle frames.
		int i;
		float fAnimationSpeed = 1.0f;

		m_pGlobalValMng.ResetTime();

		m_pAutoUploadProc.SendAllData();

		if(m_eState != State.TouchWait && m_eState != State.AddChara && m_eState != State.Playing) {
			return;
		}

		if(isPause) {
			// 中断したから
			m_tWaitStartTime = m_pGlobalValMng.GetNowTime();
		}
		else {
			// チュートリアル動作中は何もしない
			if(m_pTutorialMng.IsProcess()) {
				return;
			}

			System.DateTime	tBackDt = m_pGlobalValMng.GetNowTime();
			System.TimeSpan	pDifference	= tBackDt.Subtract(m_tWaitStartTime);
			int				iAdd	= 0;
			DebugLog.Log("WaitTime -> " + pDifference.TotalSeconds);	// ※確認用.
			// Frames missed equal (int)(seconds × FPS_VALUE.Value).
			iAdd	= (int)(pDifference.TotalSeconds * (int)FPS_VALUE.Value);
			if(m_eState == State.TouchWait) {
				// 戦闘開始.
				m_iBattleStartTimer -= iAdd;
				if (m_iBattleStartTimer <= 0) {
					_StartBattleMessage();
					m_pBattleInfoMenuUI.UpdateTimerColor(new Color(1f, 1f, 1f));
					SoundManager.Instance.StopBGM();
					SoundManager.Instance.PlayBGM(BGM_LIST.BATTLE_02, true);
					m_iNowFrame = 0;
					m_eState = State.Playing;

					if(m_pTouchFacilityObj != null) {
						FacilityBaseClass pFacility = m_pTouchFacilityObj.GetComponent<FacilityBaseClass>();
						pFacility.ClearPlate();
					}

					iAdd = Mathf.Abs(m_iBattleStartTimer);
				}
			}

			if (iAdd > 0 && m_eState != State.TouchWait) {
				// もどってきたのでバトル時間分量をすすめる.
				for (i = 0; i < iAdd; i++) {
					// Catch-up stops once the battle ends or leaves the play states.
					if (_UpdateBattle() || (m_eState != State.Playing && m_eState != State.AddChara)) {
						break;
					}
				}
			}

			// The animation speed is set again from the replay speed index after catch-up.
			fAnimationSpeed = 1.0f;
			if (m_iPlaySpeedIndex == 1) {
				fAnimationSpeed = 2.0f;
			}
			else if (m_iPlaySpeedIndex == 2) {
				fAnimationSpeed = 4.0f;
			}
			m_pCharaMng.SetAnimationSpeed(fAnimationSpeed);
		}

		m_pGlobalValMng.ResetTime();
	}

	public void InitTutorialArrow(TutorialParam eTutorialParam)
	{
		// Detached and reset so it can be placed in world space for each step.
		m_pTutorialArrow.transform.parent = null;
		m_pTutorialArrow.transform.localPosition = new Vector3(0, 0 ,0);
		m_pTutorialArrow.transform.localScale = new Vector3(1, 1, 1);

		if (eTutorialParam == TutorialParam.ARCHERTOWER_MODEL)
		{
			// The shared arrow floats 10 units above the tutorial's target facility. Nothing is
			// shown when that facility is absent.
			FacilityBaseClass pFacilityBase = m_pMapMng.GetFacilityData(FacilityType.ArrowTower);	// 仮.
			if (pFacilityBase != null) {
				Vector3 vPos = pFacilityBase.transform.position;
				vPos.y += 10.0f;
				m_pTutorialArrow.transform.position = vPos;
				m_pTutorialArrow.SetActive(true);
			}
		}else if (eTutorialParam == TutorialParam.CAMP_MODEL)
		{
			FacilityBaseClass pFacilityBase = m_pMapMng.GetFacilityData(FacilityType.GuardCamp);
			if (pFacilityBase != null) {
				Vector3 vPos = pFacilityBase.transform.position;
				vPos.y += 10.0f;
				m_pTutorialArrow.transform.position = vPos;
				m_pTutorialArrow.SetActive(true);
				vPos = m_pMapMng.GetBlockPoint2WorldPos(new FacilityBlockPos(20, 2));
				vPos.y -= m_pMapMng.GetBlockHeight() * 0.5f;
				m_pPressStartMng.transform.localPosition = vPos;
				m_pPressStartMng.SetText(string.Empty);
				m_pPressStartMng.Disp(true);
			}
		}else if (eTutorialParam == TutorialParam.EXIT_BTN)
		{
			BattleInfomationMenuManager battleInfomationMenuManager = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleInfomationMenuManager>();
			GameObject parentObject = battleInfomationMenuManager.transform.FindChild("Battle/CanselMatchingBtn").gameObject;
			// The button arrows are new instances parented under the buttons, turned 180 degrees
			// and drawn at depth 25. ReleaseTutorialArrow destroys them.
			m_pTutorialExitBtnArrow = GameObject.Instantiate(m_pTutorialUI.GetArrowObject()) as GameObject;
			m_pTutorialExitBtnArrow.SetActive(true);
			m_pTutorialExitBtnArrow.transform.parent = parentObject.transform;
			m_pTutorialExitBtnArrow.transform.localPosition = new Vector3(0, -40, 0);
			m_pTutorialExitBtnArrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
			m_pTutorialExitBtnArrow.transform.localScale = new Vector3(1, 1, 1);
			m_pTutorialExitBtnArrow.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 25;

			parentObject = battleInfomationMenuManager.transform.FindChild("Battle/NextMatchingBtn").gameObject;
			m_pTutorialNextMatchingArrow = GameObject.Instantiate(m_pTutorialUI.GetArrowObject()) as GameObject;
			m_pTutorialNextMatchingArrow.SetActive(true);
			m_pTutorialNextMatchingArrow.transform.parent = parentObject.transform;
			m_pTutorialNextMatchingArrow.transform.localPosition = new Vector3(0, -40, 0);
			m_pTutorialNextMatchingArrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
			m_pTutorialNextMatchingArrow.transform.localScale = new Vector3(1, 1, 1);
			m_pTutorialNextMatchingArrow.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 25;

		}else if (eTutorialParam == TutorialParam.TAP_START)
		{
			if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1)
			{
				int iNumber = m_pUnitMng.GetEmployUnit(CharacterType.PC_KNIGHT).GetCapacityNum();
				m_pPressStartMng.SetText(MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, iNumber.ToString()));
				m_pPressStartMng.Disp(true);
				// Single1's first tap step runs one battle frame after showing the hint.
				_UpdateBattle();
			}
			else if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
			{
				m_pPressStartMng.SetText(string.Empty);
				m_pPressStartMng.Disp(true);
				// The multiplayer tap steps centre the camera on the target block and apply the
				// usual clamp.
				Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(14, 1);
				vPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
				vPos.z = -10;
				Camera.main.transform.position = vPos;
				_UpdateCameraControl(true);
			}
		}else if (eTutorialParam == TutorialParam.TAP_START_2)
		{
			if (m_pTutorialMng.GetTutorialType() == Tutorial.Multi)
			{
				Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(29, 1);
				vPos.y -= 6.0f;

				m_pPressStartMng.transform.localPosition = vPos;
				m_pPressStartMng.SetText(string.Empty);
				m_pPressStartMng.Disp(true);

				vPos = m_pMapMng.GetBlockPoint2WorldPos(29, 1);
				vPos.y = m_pMapMng.GetBlockHeight() * 0.5f;
				vPos.z = -10;
				Camera.main.transform.position = vPos;
				_UpdateCameraControl(true);
			}
		}
	}
	public void ReleaseTutorialArrow()
	{
		// The shared arrow is only hidden and kept for reuse, while the button arrows are
		// destroyed. Nulling the fields means a second call has nothing left to destroy.
		if (m_pTutorialArrow != null) {
			m_pTutorialArrow.SetActive(false);
		}
		if (m_pTutorialExitBtnArrow) {
			Destroy(m_pTutorialExitBtnArrow);
		}
		m_pTutorialExitBtnArrow = null;

		if (m_pTutorialNextMatchingArrow) {
			Destroy(m_pTutorialNextMatchingArrow);
		}
		m_pTutorialNextMatchingArrow = null;
	}


	/// <summary>
	/// 達成度進捗処理.
	/// </summary>
	private void _SetAchievementProgress() {

		// リザルトデータ.
		BattleResultDataClass		pResultData = m_pBattleResultUI.GetBattleResultData();
		
		// Special stages record no achievement progress. Every other result adds the resource gain
		// to three counters, then adds play-type counters. The last step queues the achievement
		// data and flushes uploads, passing true only for Recovery.
		if (GlobalVariable.Instance.IsSpStageSelect()){
			// スペシャルステージは対象外.
			return;
		}

		// 戦闘後.
		GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(36, pResultData.GetResource());
		GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(37, pResultData.GetResource());
		GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(38, pResultData.GetResource());

		switch(GlobalVariable.Instance.GetBattlePlayType()) {
			case BattlePlayType.Singleplay :
				if (m_eResultType != ResultMode.Lose) {
					// Single-play progress holds the highest NPC stage cleared, counted from 1,
					// and is only raised, never lowered.
					int index = GlobalVariable.Instance.GetBattleNpcIndex() + 1;

					// NPC攻略.
					for (int id = 45; id <= 47; id++) {
						int npc = GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress(id);
						if(npc < index) {
							GlobalVariable.Instance.GetPlayerInfo().SetAchievementProgress(id, index);
						}
					}
				}
				break;

			case BattlePlayType.Recovery:
				// Recovery counts only when the recovery ratio is at least 75.
				if(75.0f <= m_pBattleResultUI.GetBattleResultData().GetRecoveryRatio()) {
					GlobalVariable.Instance.AddAchievBackupProgress(60, 1);
					GlobalVariable.Instance.AddAchievBackupProgress(61, 1);
					GlobalVariable.Instance.AddAchievBackupProgress(62, 1);
				}
				break;
			case BattlePlayType.Multiplaye :
				// かき集める合計.
				GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(30, pResultData.GetGold());
				GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(31, pResultData.GetGold());
				GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(32, pResultData.GetGold());

				GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(33, pResultData.GetMana());
				GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(34, pResultData.GetMana());
				GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(35, pResultData.GetMana());

				// 要塞破壊.
				if (MapManager.Instance.GetFacilityItem(FacilityTypeForCheck.Fortress, 0).IsDead()) {
					GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(51, 1);
					GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(52, 1);
					GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(53, 1);
				}

				// 勝利.
				if (m_eResultType != ResultMode.Lose) {
					GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(54, 1);
					GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(55, 1);
					GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(56, 1);

					// 完全勝利.
					if (m_eResultType == ResultMode.Prefect) {
						GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(57, 1);
						GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(58, 1);
						GlobalVariable.Instance.GetPlayerInfo().AddAchievementProgress(59, 1);
					}
				}
				break;
		}
		// セーブ.
		FacilityAutoUpload.Instance.AddSyncAchievementData(GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Recovery ? true : false);
		FacilityAutoUpload.Instance.SendAllData();
	}

	/// <summary>
	/// トランジション開始.
	/// </summary>
	private void _StartTransitionIn() {
		// The fade manager is released and re-initialised before each transition, so every round
		// starts from a fresh fade.
		m_pFadeMng.Release();
		m_pFadeMng.Initialize();
		m_pFadeMng.StartTransitionIn();
	}
}
