/*
 * Collects game-state changes in a list and posts them to the server as one "status_cycle"
 * request, driven by a frame-counting state machine in Update. Each public Add method serializes a
 * payload object to JSON and queues it through _AddUploadData, tagged with a numeric
 * SERVER_SYNC_DATA_TYPE value. Once StartAutoUpdate enables processing, _WaitingProc counts frames
 * and calls _SendData. _SendData serializes the whole list, starts the connection, clears the list
 * and switches to Connecting. _ConnectingProc then polls the reply, resends on a parse failure,
 * enters Error on a bad code, or returns to Waiting. Initialize must run before any Add call or
 * send, because it creates the list and caches the managers.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 建造物自動更新クラス
/// Server<->Game間のデータ通信を行う
/// </summary>
public class FacilityAutoUpload : MonoBehaviour
{
    /// <summary>
    /// 通信に設定データ型
    /// </summary>
	private enum SERVER_SYNC_DATA_TYPE
	{
		/// <summary>
		/// These values go to the server as ints in each entry's dataType, so their order sets the
		/// numbers sent: FACILITY_CREATE is 0 and each member after it counts up by one, so
		/// inserting or reordering a member changes what the server receives.
		/// </summary>
		FACILITY_CREATE = 0,	// 建造物生成
		FACILITY_MOVE,			// 建造物移動
		FACILITY_UPDATE,		// 建造物アップデート
		BLOCK_CREATE,			// ブロック生成
		BLOCK_MOVE,				// ブロック移動
		PLAYER_DATA,			// プレイヤーデータ
		PLAYER_CREATE,			// プレイヤーデータ生成
		ACHIEVEMENT_UPDATE,		// 実績アップデート
		CRYSTAL_USE,			// クリスタル使用
		FREE_CRYSTAL_GET,		// フリークリスタル獲得
		PLAYER_UNIT_DATA,		// ユニットセーブデータ
		PLAYER_MAGIC_DATA,		// 魔法セーブデータ
		NPC_LIST_UPDATE,		// NPCリストアップデート
		ADD_SHIELD_TIME,		// シールド延長
		FACILITY_REMOVE,		// 建造物削除
		SLIME_INFO,				// スライム情報アップデート
		PUSH_CONFIG_UPDATE,		// プッシュ通知設定アップデート
		STORAGE_PUSH,			// 資源備蓄庫にプッシュ
		STORAGE_POP,			// 資源備蓄庫からパス
		TUTORIAL_UPDATE,		// チュートリアル情報更新
		OBSTACLE_UPDATE,		// 障害物処理
		STORAGE_LIST_PUSH,		// 備蓄庫からのプッシュ
		STORAGE_LIST_POP,		// 備蓄庫からのポップ
		MONUMENT_UPDATE,        // モニュメント情報更新
        REMEDIES_VALUE,         // 天龍触媒更新
        SPEVENT_FLAG_UPDATE,    // SPイベント達成情報更新
        STAMINA_UPDATE,         // スタミナ情報更新
		SPDECO_UPDATE,			// SP装飾更新
		/// <summary>
		/// AddSyncData starts from this value, so an eType that matches none of its four branches
		/// is queued with MAX as its type.
		/// </summary>
		MAX,
	}

	/// <summary>
	/// 通信状態
	/// </summary>
	private enum State
	{
		/// <summary>
		/// Update acts only on Waiting and Connecting, so every other state leaves the component
		/// idle until Initialize or a successful reply sets Waiting again.
		/// </summary>
		None,
		Waiting,		// 待機
		Connecting,		// 通信中
		Error,			// エラー処理中
		ErrorWait,
		Max,
	}

    /// <summary>
    /// レスポンス解析用
    /// </summary>
	private class ResumeNotice
	{
		/// <summary>
		/// Read after a successful reply and handed to the notice value holder.
		/// </summary>
		public int friend;
	}

    /// <summary>
    /// レスポンス解析用
    /// </summary>
	private class ResultConnect : ResultBase
	{
        public int cnt;
        public ResumeNotice notice = null;
        public int addpaycrystal;


        /// <summary>
        /// JSON解析
        /// </summary>
		protected override void _LoadFromJsonString()
		{
			// Parses the raw reply text into a second instance and copies its fields, so a key
			// missing from the JSON leaves its field at the default; malformed text makes
			// JsonMapper throw.
			ResultConnect root = JsonMapper.ToObject<ResultConnect>(data);

			result = root.result;
			code = root.code;
            cnt = root.cnt;
			notice = root.notice;
            addpaycrystal = root.addpaycrystal;
		}
	}

    /// <summary>
    /// 送信時（正確にはプロトコル送信前）に呼ばれるデリゲート
    /// </summary>
	public delegate void OnSendBeforeProc();

	// シングルトンインスタンス
	protected static FacilityAutoUpload instance;

    // 更新実施フラグ
    private bool m_bProc = false;

	// 更新タイミングを決めるカウンタ
	private int m_iFrame = 0;

    // 通信時間
	private int m_iUploadFrame = 300;

	// 通信状態
	private State m_eState = State.Waiting;

	// セッションタイムアウトフラグ
	private bool m_bSessionTimeOut = false;

	// アップロードデータBOX
	private int m_iUploadDataIndex = 0;
	/// <summary>
	/// Pending entries in the order they were added; emptied after each send, when the server can't
	/// be reached, before sending in MapViewer or MapFullEditor mode, and by ClearData.
	/// </summary>
	private List<ServerUploadData> m_pUploadDataList = null;

	// キャッシュ
	private GlobalVariable	m_pGlobalMng = null;
	private NetworkManager	m_pNetMng = null;

	/// <summary>
	/// Handle of the request in flight; _ConnectingProc polls it every frame, and a resend replaces
	/// it.
	/// </summary>
	private ConnectionInfo	m_pConnectInfo = null;


	// 通知用
	private ServerNoticeValue m_pServerNoticeValue = null;


	// 送信直前に通知が来るデリゲート
	private OnSendBeforeProc pBeforeCallback = null;


	// send_cycleに送信する構造体
	private struct _status_cycle_send_info
	{
		/// <summary>
		/// Holds the whole upload list serialized as a JSON array; the request body is this struct
		/// serialized again, so the list travels as a string field.
		/// </summary>
		public string CycleLog;
	};

	/// <summary>
	/// Kept after the send so a resend in _ConnectingProc carries exactly the same batch, even
	/// though the list has already been cleared.
	/// </summary>
	private _status_cycle_send_info m_pSendInfo;


    // エラーカウント
	private int m_iErrorCount = 0;


	// シームレス戦闘用
	private bool m_bSendWait = false;

	// 動作シーンモード
	private SceneMode m_eSceneMode;


    // プロパティ
    public static FacilityAutoUpload Instance
    {
        get {
            if (instance == null)
            {
                // Looks up an active object of this type; if there is none it logs an error and
                // returns null, and the lookup is tried again on the next access.
                instance = (FacilityAutoUpload)FindObjectOfType(typeof(FacilityAutoUpload));
                if (instance == null)
                {
                    DebugLog.LogError("FacilityAutoUpload Instance Error");
                }
            }
            return instance;
        }
    }

	/// <summary>
	/// 送信直前に通知が来るデリゲートを登録
	/// </summary>
	public void SetSendBeforeCallback(OnSendBeforeProc pCallback)
	{
		// Only one callback is kept: a later call replaces the earlier one, and null turns it off.
		pBeforeCallback = pCallback;
	}


    // 初期化（Awake -> Initialize -> Update）
    void Awake()
	{
		// coexistence check
		GameObject[] pMngObjList = GameObject.FindGameObjectsWithTag("FacilityAutoUpload");
		// When more than one object with this tag exists at Awake, this object is destroyed;
		// otherwise it survives scene loads.
		if (1 < pMngObjList.Length) {
			Destroy(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
		}
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
	{
		// These cached managers are used by every send, so this must run before StartAutoUpdate
		// lets Update reach _SendData.
		m_pGlobalMng				= GlobalVariable.Instance;
		m_pNetMng					= NetworkManager.Instance;

		m_iFrame					= 0;
		m_bProc						= false;
		m_eState					= State.Waiting;
		m_bSessionTimeOut			= false;

		m_iUploadDataIndex			= 0;
		// A new list drops anything queued earlier, and the id counter restarts at 0 along with
		// it.
		m_pUploadDataList			= new List<ServerUploadData>();

		m_pServerNoticeValue		= m_pGlobalMng.GetNoticeValue();
	}


    /// <summary>
    /// 更新
    /// </summary>
    void Update()
	{
		// Once in Error, no further sends or resends happen until Initialize resets the state.
		switch (m_eState) {
		case State.Waiting:
			_WaitingProc();
			break;
		case State.Connecting:
			_ConnectingProc();
			break;
		case State.Error:
		default:
			break;
		}
    }

    /// <summary>
    /// 待機処理
    /// </summary>
	void _WaitingProc()
	{
        // 通知を行わないモード
		if (!m_bProc) {
			return;
		}

		// m_iUploadFrame starts at 300 frames; StartAutoUpdate sets it to seconds times
		// FPS_VALUE.Value, so 10 seconds with a value of 30 gives 300.
		++m_iFrame;

        // 指定時間経過で通信処理
		if (m_iFrame >= m_iUploadFrame) {
			// The callback runs on each timer expiry before _SendData, even if the send then bails
			// out for lack of a server, so entries it adds still land in this batch.
			if (pBeforeCallback != null) {
				pBeforeCallback();
			}
			_SendData();
		}
	}

    /// <summary>
    /// データ送信処理
    /// </summary>
	void _SendData()
	{
        // エラーなら終了
		if (m_eState == State.Error) {
			// Error blocks sends, including SendAllData, and leaves the queued entries in place.
			return;
		}

        // 通信中なので通信要求だけ行っておく
		if (m_eState == State.Connecting) {
			// A request is already in flight, so this one is deferred: on success _ConnectingProc
			// sees m_bSendWait and sends again at once, carrying everything queued in the
			// meantime.
			m_iFrame     = 0;
			m_bSendWait  = true;
			return;
		}

        // サーバーに接続できないなら終了
		if (m_pGlobalMng.IsServerNotConnect()) {
			// ゲームプレイ中ならローカルにセーブ情報を送信しておく
			if (m_eSceneMode == SceneMode.MapEditor) {
				// ローカルにセーブ情報を作成
				PlayerSaveData pPlayerData = new PlayerSaveData(GlobalVariable.Instance.GetPlayerInfo());
				// Fills the facility part of the new snapshot in place through ref before the
				// snapshot is written out.
				FacilityDataManager.Instance.CreateSaveData(ref pPlayerData.pFactoryData);

				// 生成ローカルファイルチェック用
				FacilityDataManager.Instance.DebugFileSave(pPlayerData);
			}

			// リセット
			m_iUploadDataIndex = 0;
			// Without a server the queued entries are dropped rather than kept, and the timer
			// restarts, so the next attempt comes one full interval later.
			m_pUploadDataList.Clear();
			m_iFrame = 0;

			return;
		}

        // プレイヤと装飾の処理
		if (m_eSceneMode == SceneMode.MapViewer) {
			// In MapViewer and MapFullEditor modes the queue is emptied but the request still goes
			// out, carrying an empty list.
			m_pUploadDataList.Clear();
		}

        // プレイヤと装飾の処理
		if (m_eSceneMode == SceneMode.MapFullEditor) {
			m_pUploadDataList.Clear();
		}

		DebugLog.Log("Server - UploadDataList " + m_pUploadDataList.Count);

		// Resetting the count here gives each new batch three parse attempts in _ConnectingProc.
		m_iErrorCount = 0;

        // アップロードデータのjson作成
		m_pSendInfo = new _status_cycle_send_info();
		m_pSendInfo.CycleLog = JsonMapper.ToJson( m_pUploadDataList );
		// The player UID and server SID are read at send time; resends in _ConnectingProc repeat
		// this call with the stored m_pSendInfo.
		m_pConnectInfo = m_pNetMng.Connect(
			"status_cycle",
			m_pGlobalMng.GetPlayerUID(),
			m_pGlobalMng.GetServerSID(),
			JsonMapper.ToJson(m_pSendInfo));

		// The list is cleared as soon as the request starts, so entries added while Connecting go
		// into the next batch, and a batch that later fails is not queued again.
		m_iUploadDataIndex = 0;
		m_pUploadDataList.Clear();

		// Clearing the pending flag here means any deferred request is satisfied by this send.
		m_bSendWait = false;
		m_eState = State.Connecting;
		m_iFrame = 0;
    }

	/// <summary>
	/// データ送信処理完了待ち
	/// </summary>
	private void _ConnectingProc()
	{
        // 通信未完了なので待つ
		if (!m_pConnectInfo.IsEnd()) return;

		// デバッグJSON表示
        DebugLog.Log("Download [" + m_pConnectInfo.GetDownloadText() + "]");

		// 伝送文字列を解析
        ResultConnect pResult = new ResultConnect();
		// Parse failures are counted. The first two resend the stored body; the third shows error
		// 0504 and stops in Error. For example, fail, fail, success gives two resends followed by
		// normal handling.
		try {
			pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		} catch {
			// エラー処理
			++m_iErrorCount;
			if (m_iErrorCount >= 3) {
				// エラーダイアログ
				GlobalVariable.Instance.ShowErrorDialog( "0504", string.Empty );

				// エラーへ
				m_eState = State.Error;
			} else {
				// 通信のし直し
				m_pConnectInfo = m_pNetMng.Connect(
					"status_cycle",
					m_pGlobalMng.GetPlayerUID(),
					m_pGlobalMng.GetServerSID(),
					JsonMapper.ToJson(m_pSendInfo));
			}
			return;
		}

		// エラーコードチェック
		if (m_pConnectInfo.IsError() || pResult.code != "0000") {
			// セッションタイムアウトならタイトルへ
			if (pResult.code == "0013") {
				// Sets the flag that IsErrorSkip reports and enters Error without showing a
				// dialog.
				m_bSessionTimeOut = true;
				m_eState = State.Error;
				return;
			}

			// エラーダイアログ
			GlobalVariable.Instance.ShowErrorDialog( pResult.code, string.Empty );

			// エラーへ
			m_eState = State.Error;
		} else {
			// principleエラー防止
			m_pServerNoticeValue.SetValue( pResult.notice.friend );	

			// The timer restarts, so the next scheduled send comes a full interval after this
			// reply.
			m_iFrame = 0;
			m_eState = State.Waiting;

			// シームレス戦闘用
			if (m_bSendWait) {
				// A send requested while this one was in flight goes out now, in the same frame.
				_SendData();
			}
		}
	}

	/// <summary>
	/// 更新開始
	/// </summary>
	public void StartAutoUpdate(int iTime = 10)
	{
		m_bProc = true;
		// iTime is in seconds and the product is the frame count _WaitingProc waits for; m_iFrame
		// is not reset, so if the count already exceeds the new value, the send fires on the next
		// frame.
		m_iUploadFrame = iTime * (int)FPS_VALUE.Value;
	}

    /// <summary>
    /// 更新停止
    /// </summary>
    public void StopAutoUpdate()
	{
		// Only stops the timer: a request in flight still completes, and SendAllData still sends.
		m_bProc = false;
    }

	/// <summary>
	/// アップロードデータを追加する
	/// </summary>
	private void _AddUploadData( int dataType, string jsonData )
	{
		ServerUploadData pData = new ServerUploadData();
		// Ids run 0, 1, 2 and so on in order of adding, and restart at 0 after each send, offline
		// discard or Initialize.
		pData.id = m_iUploadDataIndex++;
		pData.dataType = dataType;
		pData.data = (string)jsonData.Clone();

		m_pUploadDataList.Add(pData);
	}

    /// <summary>
    /// FacilityManagerシンクロデータを作成
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="oldPos"></param>
    /// <param name="baseClass"></param>
	public void AddSyncData( SYNC_DATA_TYPE eType, FacilityBlockPos oldPos, FacilityBaseClass baseClass)
	{
		// レインボーブリッジはクラスのみで管理
		if (baseClass.GetFacilityType() == FacilityType.RainbowBridgeBlock) return;

		SERVER_SYNC_DATA_TYPE dataType = SERVER_SYNC_DATA_TYPE.MAX;
		FacilityBlockPos newPos;
		GlobalVariable pGlobal = GlobalVariable.Instance;

		ServerUploadFacilityData pData = new ServerUploadFacilityData();

		// 移動前の座標
		newPos = baseClass.GetBlockPos();
		// Positions are encoded as y, a slash, then x padded to two digits, so y=5, x=3 gives
		// "5/03".
		pData.oldName = oldPos.y + "/" + oldPos.x.ToString("d2");
		pData.newName = newPos.y + "/" + newPos.x.ToString("d2");

		// 送信データ
		pData.data = baseClass.ToJsonString();

		// typeに合わせて種類別型に変換
		if (eType == SYNC_DATA_TYPE.CREATE) {
			dataType = SERVER_SYNC_DATA_TYPE.FACILITY_CREATE;
			// Block objects map to the BLOCK_ variants only for CREATE and MOVE; UPDATE and REMOVE
			// use the facility types for blocks as well.
			if (baseClass.IsBlockObject()) {
				dataType = SERVER_SYNC_DATA_TYPE.BLOCK_CREATE;
			} 
		} else if (eType == SYNC_DATA_TYPE.MOVE) {
			dataType = SERVER_SYNC_DATA_TYPE.FACILITY_MOVE;
			if (baseClass.IsBlockObject()) {
				dataType = SERVER_SYNC_DATA_TYPE.BLOCK_MOVE;
			} 
		} else if (eType == SYNC_DATA_TYPE.UPDATE) {
			dataType = SERVER_SYNC_DATA_TYPE.FACILITY_UPDATE;
		} else if (eType == SYNC_DATA_TYPE.REMOVE) {
			dataType = SERVER_SYNC_DATA_TYPE.FACILITY_REMOVE;
		}
		_AddUploadData((int)dataType, JsonMapper.ToJson(pData));
	}

	/// <summary>
	/// Sends gold, mana, resources, experience, account id and worker data together as one
	/// PLAYER_DATA entry.
	/// </summary>
	public void AddSyncPlayerSaveData()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadPlayerData pData = new ServerUploadPlayerData();

		pData.sGold = new NumberInfo(pGlobal.GetGoldValue());
		pData.sMana = new NumberInfo(pGlobal.GetManaValue());
		pData.sResource = new NumberInfo(pGlobal.GetResourceInfoValue());

		pData.iExp = pGlobal.GetPlayerExp();

		pData.sSocialID = pGlobal.GetSystemData().accountID;

		pData.sWorker = GlobalVariable.Instance.GetPlayerInfo().sWorker;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.PLAYER_DATA, JsonMapper.ToJson(pData));
	}
	
	public void AddSyncLevel()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadLevelData pData = new ServerUploadLevelData();

		pData.sLevel = pGlobal.GetLevelValue();

		// This method, AddSyncPlayerSaveData, AddSyncHeroLevel, AddSyncFriendMax and
		// AddSyncStorageMax all queue PLAYER_DATA, so within a batch only the payload's fields
		// tell them apart.
		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.PLAYER_DATA, JsonMapper.ToJson(pData));
	}

	public void AddSyncHeroLevel()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadHeroData pData = new ServerUploadHeroData();

		pData.sHero = pGlobal.GetPlayerInfo().sHero;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.PLAYER_DATA, JsonMapper.ToJson(pData));
	}

	public void AddSyncTutorial()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadNewTutorialData pData = new ServerUploadNewTutorialData();

		pData.sTutorial = pGlobal.GetPlayerInfo().sTutorial;
		pData.iTutorialStep = pGlobal.GetPlayerInfo().GetTutorialStep();
		
		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.TUTORIAL_UPDATE, JsonMapper.ToJson(pData));
	}

	/// <summary>
	/// Unlike the overload above, this sends the values passed in rather than the current player
	/// info, under the same TUTORIAL_UPDATE type.
	/// </summary>
	public void AddSyncTutorial(int[] sTutorial, int iTutorialStep)
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadNewTutorialData pData = new ServerUploadNewTutorialData();

		pData.sTutorial = sTutorial;
		pData.iTutorialStep = iTutorialStep;
		
		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.TUTORIAL_UPDATE, JsonMapper.ToJson(pData));
	}

	public void AddSyncFriendMax()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadFriendMaxData pData = new ServerUploadFriendMaxData();

		pData.iFriendMax = pGlobal.GetPlayerInfo().iFriendMax;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.PLAYER_DATA, JsonMapper.ToJson(pData));
	}

	public void AddSyncStorageMax()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadStorageMaxData pData = new ServerUploadStorageMaxData();

		pData.iStorageMax = pGlobal.GetPlayerInfo().iStorageMax;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.PLAYER_DATA, JsonMapper.ToJson(pData));
	}

	public void AddSyncUnitSaveData()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadUnitData pData = new ServerUploadUnitData();

		pData.pUnit = pGlobal.GetUnitInfoList();
		pData.pEmployUnit = pGlobal.GetEmployUnitList();
		pData.pHero = pGlobal.GetHeroInfoList();
		pData.pPossessHero = pGlobal.GetPossessHeroList();

		pData.pUnitLevel = pGlobal.GetPlayerInfo().pUnitLevel;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.PLAYER_UNIT_DATA, JsonMapper.ToJson(pData));
	}

	public void AddSyncMagicSaveData()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadMagicData pData = new ServerUploadMagicData();

		pData.pMagic = pGlobal.GetMagicInfoList();

		pData.pMagicLevel = pGlobal.GetPlayerInfo().pMagicLevel;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.PLAYER_MAGIC_DATA, JsonMapper.ToJson(pData));
	}

	public void AddSyncAchievementData(bool bFromBackup = false)
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadAchievementList pData = new ServerUploadAchievementList();

		// bFromBackup selects the backup copies held by GlobalVariable instead of the live player
		// info.
		if (!bFromBackup) {
			pData.sAchieve = pGlobal.GetPlayerInfo().sAchieve;
			pData.sAchieveOpen = pGlobal.GetPlayerInfo().sAchieveOpen;
		} else {
			pData.sAchieve = pGlobal.GetAchieveBackup();
			pData.sAchieveOpen = pGlobal.GetAchieveOpenBackup();
		}
		

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.ACHIEVEMENT_UPDATE, JsonMapper.ToJson(pData));
	}

	public void AddSyncUseCrystal(int iUseNum)
	{
		ServerUploadUseCrystalData pData = new ServerUploadUseCrystalData ();

		pData.iUseCrystal = iUseNum;

		Debug.Log ("--------------------------------");
		Debug.Log ("Use Crystal Num: " + iUseNum);

		_AddUploadData ((int)SERVER_SYNC_DATA_TYPE.CRYSTAL_USE, JsonMapper.ToJson(pData));
	}
	
	public void AddSyncGetCrystal(int iGetNum)
	{
		ServerUploadGetCrystalData pData = new ServerUploadGetCrystalData();

		pData.iGetCrystal = iGetNum;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.FREE_CRYSTAL_GET, JsonMapper.ToJson(pData));
	}

	public void AddSyncShieldTime(System.DateTime endTime)
	{
		ServerUploadAddShieldTime pData = new ServerUploadAddShieldTime ();

		// The end time is sent as the decimal string of DateTime.ToBinary;
		// FacilityDecoSaveData.GetEffectTime reads that same format back with FromBinary.
		pData.tShieldEnd = endTime.ToBinary ().ToString ();

		_AddUploadData ((int)SERVER_SYNC_DATA_TYPE.ADD_SHIELD_TIME, JsonMapper.ToJson(pData));
	}

	// 訪問情報アップデート
	public void AddNpcListUpdate()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadAddNpcListUpdate pData = new ServerUploadAddNpcListUpdate ();

		pData.sNpcTable = pGlobal.GetNpcTable ();

		_AddUploadData ((int)SERVER_SYNC_DATA_TYPE.NPC_LIST_UPDATE, JsonMapper.ToJson(pData));
	}

	// スライム情報アップデート
	public void AddSlimeUpdate(int iResource, int iCrystal, int iGold)
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadSlimeInfo pData = new ServerUploadSlimeInfo ();

		// プレイヤー情報
		pData.sSlimeLastTime = pGlobal.GetPlayerInfo ().sSlimeLastTime;
		pData.pSlimeList = pGlobal.GetPlayerInfo ().pSlimeList;

		pData.sRedSlimeLastTime = pGlobal.GetPlayerInfo ().sRedSlimeLastTime;
		pData.pRedSlimeList = pGlobal.GetPlayerInfo ().pRedSlimeList;

		pData.sGoldSlimeLastTime = pGlobal.GetPlayerInfo ().sGoldSlimeLastTime;
		pData.pGoldSlimeList = pGlobal.GetPlayerInfo ().pGoldSlimeList;

		// スライム情報
		pData.iResource = iResource;
		pData.iFreeCrystal = iCrystal;
		pData.iGold = iGold;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.SLIME_INFO, JsonMapper.ToJson(pData));
	}

	// プッシュ通知設定アップデート
	public void AddPushConfig()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadPushConfig pData = new ServerUploadPushConfig ();

		// プッシュ通知設定
		pData.sPushList = pGlobal.GetPlayerInfo ().sPushList;

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.PUSH_CONFIG_UPDATE, JsonMapper.ToJson(pData));
	}

	public void AddStoragePush(FacilityBlockPos oldPos, FacilityBaseClass baseClass)
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
        ServerUploadStoragePush pData = new ServerUploadStoragePush();

		// Same y/x encoding as AddSyncData; the whole current storage list is sent, not only the
		// changed item.
		pData.oldName = oldPos.y + "/" + oldPos.x.ToString("d2");
		pData.facilityType = (int)baseClass.GetFacilityType ();
		pData.level        = baseClass.GetLevel ();

		pData.storageList = pGlobal.GetPlayerInfo ().pStorageData;

        _AddUploadData((int)SERVER_SYNC_DATA_TYPE.STORAGE_LIST_PUSH, JsonMapper.ToJson(pData));
	}

	public void AddStoragePop(FacilityBaseClass baseClass)
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
        ServerUploadStoragePop pData = new ServerUploadStoragePop();

		// Only the current storage list is sent under STORAGE_LIST_POP.
		pData.storageList = pGlobal.GetPlayerInfo().pStorageData;

        _AddUploadData((int)SERVER_SYNC_DATA_TYPE.STORAGE_LIST_POP, JsonMapper.ToJson(pData));
	}

	public void AddRemovalObstacleData(FacilityBaseClass baseClass)
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadRemovalObstacle pData = new ServerUploadRemovalObstacle();

		FacilityBlockPos newPos;

		// 移動前の座標
		newPos = baseClass.GetBlockPos();
		// Encodes the object's current position in the same y/x form.
		pData.oldName = newPos.y + "/" + newPos.x.ToString("d2");

		pData.facilityType = (int)baseClass.GetFacilityType();

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.OBSTACLE_UPDATE, JsonMapper.ToJson(pData));
	}

	public void AddAttackUpData()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadAttackUpData pData = new ServerUploadAttackUpData();

		pData.iAttackUp = pGlobal.GetAttackUpValue();

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.REMEDIES_VALUE, JsonMapper.ToJson(pData));
	}

	public void AddMonumentData()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadMonumentData pData = new ServerUploadMonumentData();

		pData.pMonument = pGlobal.GetMonumentSaveData();

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.MONUMENT_UPDATE, JsonMapper.ToJson(pData));

	}

	public void AddSpDecoData()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadSpDecoData pData = new ServerUploadSpDecoData();

		pData.pSpDecoData = pGlobal.GetSpDecoSaveInfoList();

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.SPDECO_UPDATE, JsonMapper.ToJson(pData));
	}

	public void AddSpDecoPutData()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadSpDecoPutData pData = new ServerUploadSpDecoPutData();

		pData.pSpDecoPutData = pGlobal.GetSpDecoPutData();

		// AddSpDecoData and this method both queue SPDECO_UPDATE; only their payload fields tell
		// them apart.
		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.SPDECO_UPDATE, JsonMapper.ToJson(pData));
	}

	public void AddSpecialEventFlagUpdate()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadSpEventFlag pData = new ServerUploadSpEventFlag();

		pData.sSpEventFlag = pGlobal.GetPlayerInfo().GetSpEventFlag();

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.SPEVENT_FLAG_UPDATE, JsonMapper.ToJson(pData));

	}

	public void AddStaminaUpdate()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		ServerUploadStamina pData = new ServerUploadStamina();

		pData.sStamina = pGlobal.GetPlayerInfo().GetStamina();

		_AddUploadData((int)SERVER_SYNC_DATA_TYPE.STAMINA_UPDATE, JsonMapper.ToJson(pData));

	}

    /// <summary>
    /// 外部から強制的に送信を行うならこれを使う
    /// （出来るだけ使わない方が良い）
    /// </summary>
	public void SendAllData()
	{
		// Skips the frame timer and the before-send callback; while a request is in flight it only
		// marks a deferred send.
		_SendData();
	}

    /// <summary>
    /// これまで貯めたデータをクリア
    /// （だが表示されているUIは更新させない）
    /// </summary>
	public void ClearData()
	{
		// The id counter is not reset, so the next entry continues numbering from where it
		// stopped.
		m_pUploadDataList.Clear();
	}

    /// <summary>
    /// エラーかチェック
    /// </summary>
    /// <returns></returns>
	public bool IsError()
	{
		return (m_eState == State.Error);
	}

    /// <summary>
    /// エラーのスキップが必要か
    /// </summary>
    /// <returns></returns>
	public bool IsErrorSkip()
	{
		// Stays true once set; only Initialize clears it.
		return m_bSessionTimeOut;
	}

    /// <summary>
    /// 待機中かチェック
    /// </summary>
    /// <returns></returns>
	public bool IsWaitingMode()
	{
		return (m_eState == State.Waiting);
	}

    /// <summary>
    /// 強制でエラーへ変更
    /// </summary>
	public void SetErrorState()
	{
		// Halts all further sends and resends until Initialize returns the state to Waiting.
		m_eState = State.Error;
	}

    /// <summary>
    /// セッションタイムアウト
    /// </summary>
	public void SetSessionTimeout()
	{
		m_bSessionTimeOut = true;
		m_eState = State.Error;
	}

    /// <summary>
    /// シームレス戦闘用の動作モード指定
    /// </summary>
    /// <param name="eMode"></param>
	public void SetSceneMode(SceneMode eMode)
	{
		// Read by _SendData on every send: MapEditor saves locally when offline, and MapViewer and
		// MapFullEditor empty the queue before sending.
		m_eSceneMode = eMode;
	}

}
