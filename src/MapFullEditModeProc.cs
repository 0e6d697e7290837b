/*
 * Runs a full-screen map editor scene as a state machine that Update advances once per frame. It
 * first downloads the player save through PlayerSaveDataDownloadProc. A coroutine then rebuilds
 * every facility, block and obstacle in MapManager over many frames, and after the fade the editor
 * waits for input. Tapping a facility lifts it out of the map tables into the m_pNewObject fields.
 * Dragging then snaps it to block cells, and it ends up placed again by _DecideFacilityPos, put
 * back by _ReturnFacilityPos, or parked in the storage list, from which the storage menu can
 * create it again. UI buttons report presses through InuOnButtonClick into m_eSelectButton, which
 * the current state consumes on a later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Awake wires every scene reference and UI button. All per-frame work goes through Update's switch
/// on m_eState. Every method below reads and writes the shared m_pNewObject, marker and state
/// fields, so they must keep those fields consistent when they finish.
/// </summary>
public class MapFullEditModeProc : MonoBehaviour {

	// マップエディタカメラステート
	public enum MapEditorCameraState {
		/// <summary>
		/// None is required before a released touch counts as a tap on a facility.
		/// _UpdateCameraControl sets CameraMove or CameraPinch and resets to None when the touch
		/// ends.
		/// </summary>
		None,			// なし
		CameraMove,		// カメラ移動中
		CameraPinch		// カメラピンチ中
	};

	// ステート
	private enum State {
		/// <summary>
		/// Update walks None → Download → Load → FadeIn → Standby. Load only idles until the
		/// _Initialize coroutine sets FadeIn. CreateObj and ObjMove both run
		/// _UpdateObjCreateAndMove. SelectEnd waits for the finger to lift before returning to
		/// Standby, so the release that placed a facility is not also read as a new tap.
		/// </summary>
		None,					// 無し
		Download,               // サーバダウンロード
		Load,					// ロード
		FadeIn,					// フェードイン
		Standby,				// 待機
		CreateObj,				// 新規施設生成
		ObjMove,				// 施設移動
		SelectEnd,              // 選択終了
		Dialog,					// ダイアログ中
		/// <summary>
		/// Error and ErrorFade have no case in Update's switch, so once the download sets Error the
		/// state machine in this class performs no further transitions.
		/// </summary>
		Error,					// エラー
		ErrorFade,				// エラークローズ
		Fade,					// フェード
		End						// 終了
	};

	// タッチオブジェクト
	private enum TouchObject {
		/// <summary>
		/// Each value between None and Max is an index into m_pButtonList, filled in Awake.
		/// InuOnButtonClick turns the index of the pressed GameObject back into this enum.
		/// </summary>
		None,					// なし
		StorageMenuBtn,	//ストレージ
		SaveBtn,				// 保存ボタン
		CanselBtn,				// キャンセルボタン
		InfoBtn,				// 情報ボタン
		NoBtn,					// 施設の左右判定ボタン「無い」モード
		OnBtn,					// 施設の左右判定ボタン「有り」モード
		Turn,					// 施設移動_反転ボタン
		StairsBtn,				// 施設移動_階段
		StorageBtn,				// ストレージボタン

		AllStorageBtn,
		NormalEditBtn,			// 通常配置編集
		FreeEditBtn,			// フリー配置編集

		/// <summary>
		/// Max sizes m_pButtonList. A value added before Max needs its button assigned in Awake;
		/// otherwise its slot stays null and no press can ever select it.
		/// </summary>
		Max
	};

	// 編集モード
	private enum EditMode {
		/// <summary>
		/// Normal lays rainbow bridge blocks under the map and limits dragging by
		/// IsSelectOkFacilityBlock. Free deletes those blocks and passes true as the ignore flag to
		/// MapManager's placement queries.
		/// </summary>
		Normal,			// 通常配置
		Free,			// フリー配置
		Max
	};

	// グローバル変数
	private GlobalVariable	m_pGlobalVal;
	private InputManager	m_pInputMng;
	private MapManager		m_pMapMng;
	private FadeManager		m_pFadeMng;
	private FacilityItemManager m_pFacilityItemMng;
	private EffectManager	m_pEffMng;		// エフェクトマネージャ
	private NetworkManager	m_pNetMng;		// ネットワークマネージャ
	private ConnectionInfo	m_pConnectInfo;	// 接続情報
	private MessageManager	m_pMsg;					// テキスト管理

	/// <summary>
	/// Started with argument 10 at the end of _Initialize, stopped and cleared when the exit dialog
	/// is confirmed. _CloseMenuWindow queues sync data on it when a restored facility's JSON
	/// differs from its snapshot.
	/// </summary>
	private FacilityAutoUpload	m_pAutoUploadProc;

	// ステート
	private State m_eState;
	private MapEditorCameraState m_eCameraState;
	/// <summary>
	/// Changed only through _ChangeEditMode, which also swaps the bridge blocks and button sprites,
	/// so assigning it directly would leave the map out of step with the mode.
	/// </summary>
	private EditMode			m_eEditMode;

	// 基準座標
	private GameObject m_pAnchorObj;

	// 情報メニュー
	private FullEditInfoMenuManage	m_pInfomationMenuMng;
	private GameObject				m_pInfomationUiObj;

	#region 上部メニュー
	private GameObject							m_pTopMenuObj;
	#endregion

	#region 移動メニュー
	private GameObject							m_pOparationMenuObj;
	private FullEditOperationMenuMng			m_pOparationMenuMng;
	#endregion

	#region ストレージメニュー
	private GameObject			m_pStorageMenuObj;
	private FullEditStorageMenuManager		m_pStorageMenuMng;
	#endregion

	// タッチ情報
	private GameObject[] m_pButtonList = new GameObject[(int)TouchObject.Max];
	/// <summary>
	/// Written by InuOnButtonClick from the UI callback. It is read and reset to None either by the
	/// Standby case or by _UpdateObjCreateAndMove, so a press stays pending until a state that
	/// reads it runs and is handled once.
	/// </summary>
	private TouchObject	m_eSelectButton;
	private TouchObject m_ePrevSelectBtn;

	/// <summary>
	/// Set only when a touch begins on the very object being edited. While it is non-null,
	/// _UpdateCameraControl returns at once, so a drag moves the facility instead of the camera.
	/// </summary>
	private GameObject				m_pTouchObject;
	private FacilityBaseClass		m_pTouchModelBaseClass;


	// カメラ用
	private Vector3			m_vCameraPos;
	private Vector3			m_vOldTouchPos;
	/// <summary>
	/// World point under the finger when the touch began. Panning moves the camera toward this
	/// point by a fraction of its distance from the current finger position.
	/// </summary>
	private Vector3			m_vTempCameraPos;
	/// <summary>
	/// Orthographic size captured when a pan or pinch ends. A pinch scales from this base instead
	/// of the current size, so zoom does not compound from frame to frame.
	/// </summary>
	private float			m_fOrthoSize;

	private GameObject		m_pMountainObj;	// 山
	private GameObject		m_pSkyObj;		// 空

	// プレイヤーセーブデータダウンロード
	private PlayerSaveDataDownloadProc m_pPlayerSaveDataDownloadProc;

	/// <summary>
	/// True from opening the storage menu until it is closed or emptied. While true, tapping the
	/// map does not select facilities. It also changes how placement finishes: stored data is
	/// transferred, the stored copy is destroyed, and the menu reopens.
	/// </summary>
	private bool					m_bStorageMenu;
	private int						m_iStorageIndex;
	/// <summary>
	/// The stored facility the new object was copied from. Once the copy is placed,
	/// _DecideFacilityPos removes it from the storage list and destroys its GameObject.
	/// </summary>
	private FacilityBaseClass		m_pSelectStorageFacility;
	private FacilityType			m_eStorageFctType;
	/// <summary>
	/// End effect time taken from the stored facility. It is reapplied to deco facilities and
	/// monuments when their copy is placed.
	/// </summary>
	private System.DateTime			m_tStorageFctTime;
	private MonumentType			m_eStorageMonument;


	//メッセージボックス
	private MessageBoxManager m_pMessageBoxMng;	//メッセージボックス

	// 生成オブジェクト
	private GameObject				m_pNewObjectArrow;		// OK矢印オブジェクト
	/// <summary>
	/// The arrow shows while the current cell is placeable and the cross while it is not. OnBtn
	/// confirms only while the cross is hidden.
	/// </summary>
	private GameObject				m_pNewObjectXmark;		// NG矢印オブジェクト
	/// <summary>
	/// The facility currently lifted for editing. It is out of the map tables while set. Every exit
	/// path (_DecideFacilityPos, _ReturnFacilityPos, the StorageBtn branch, _CloseMenuWindow) nulls
	/// it and detaches both markers from it.
	/// </summary>
	private GameObject				m_pNewObject;
	private FacilityBaseClass		m_pNewObjectBaseClass;
	private Vector3					m_vOldBlockWorldPos;
	/// <summary>
	/// Block cell saved at pick-up together with m_vOldBlockWorldPos. _ReturnFacilityPos restores
	/// both. _DecideFacilityPos uses the old row to rebuild the bridge blocks, side blocks, ZOC and
	/// table rows the facility left behind.
	/// </summary>
	private FacilityBlockPos		m_sOldBlockPos;
	/// <summary>
	/// When true, drag input on the lifted facility is ignored and any release off the GUI sends it
	/// back to its cell.
	/// </summary>
	private bool					m_bCanNotMove;
	/// <summary>
	/// JSON snapshot taken at pick-up. _CloseMenuWindow compares it with the restored facility's
	/// JSON to decide whether an update is queued for upload.
	/// </summary>
	private string					m_strOldFacilityJsonString;

	/// <summary>
	/// Angle in degrees for the pulsing tint. It advances by 5 per frame and wraps at 180.
	/// </summary>
	private float					m_fSelectColorVal;

	private BadgeButtonClass		m_pStorageBadgeBtn;

	//移動範囲
	private int						m_iLimit;
	/// <summary>
	/// Alongside this object, m_iLimit starts as the world row count in Awake and is replaced by
	/// SetStageLimit. _DecideFacilityPos rejects any block whose row is above that value.
	/// </summary>
	private GameObject				m_pStageLimitObj;
	private StageLimitManager		m_pStageLimitMng;

	//横幅移動制限
	private GameObject					m_pWidthLimitObj;
	private WidthLimitManager			m_pWidthLimitMng;
	/// <summary>
	/// Filled by GetSectionFacilityEdgePos from the old block cell whenever a facility is picked
	/// up.
	/// </summary>
	private int							m_iOldMinX;
	private int							m_iOldMaxX;

	//表示ゾーン
	private int						m_iDispZocTime;

	//ストレージリスト
	private List<FacilityBaseClass>	m_pFacilityStorageList;

	// Use this for initialization
	void Awake () {
		// 基準座標
		m_pAnchorObj = GameObject.Find("UI/Camera/Anchor");
		// Every menu below is found relative to this anchor path, so Awake fails if the UI
		// hierarchy differs.
		m_pAnchorObj.transform.FindChild("Editor").gameObject.SetActive (true);
		// グローバル変数をセット
		m_pGlobalVal	= GlobalVariable.Instance;
		m_pInputMng		= InputManager.Instance;
		m_pMapMng = MapManager.Instance;
		m_pFadeMng		= FadeManager.Instance;
		m_pFacilityItemMng = FacilityItemManager.Instance;
		m_pEffMng		= EffectManager.Instance;
		m_pNetMng		= NetworkManager.Instance;
		m_pMsg = MessageManager.Instance;
		// Overwritten again in _Initialize once the map is built, which is the value panning uses.
		m_vCameraPos	= Camera.main.transform.position;
		m_pMountainObj	= GameObject.Find("bg/2D/Mountain").gameObject;
		m_pSkyObj		= GameObject.Find("bg/2D/Sky").gameObject;

		m_pAutoUploadProc = FacilityAutoUpload.Instance;

		m_pInfomationUiObj = m_pAnchorObj.transform.FindChild("Editor/InfoContainer/Information").gameObject;
		m_pInfomationMenuMng = m_pInfomationUiObj.GetComponent<FullEditInfoMenuManage>();

		m_pStorageMenuObj = m_pAnchorObj.transform.FindChild("StorageMenu").gameObject;
		m_pStorageMenuMng = m_pStorageMenuObj.GetComponent< FullEditStorageMenuManager >();

		m_pTopMenuObj = m_pAnchorObj.transform.FindChild("Editor/TopMenuContainer/TopMenu").gameObject;

		m_pOparationMenuObj = m_pAnchorObj.transform.FindChild("Editor/OparationContainer/Oparation").gameObject;
		m_pOparationMenuMng = m_pOparationMenuObj.GetComponent< FullEditOperationMenuMng>();
		m_pOparationMenuMng.Initialize ();
		// The operation menu stays hidden until a facility is picked up or taken out of storage.
		m_pOparationMenuObj.SetActive (false);

		//ストレージバッジ
		m_pStorageBadgeBtn =  m_pAnchorObj.transform.FindChild("Editor/TopMenuContainer/TopMenu/StorageBtn/BadgeButton").gameObject.GetComponent<BadgeButtonClass>();

		//メッセージボックス
		m_pMessageBoxMng = m_pAnchorObj.transform.FindChild("Editor/MessageBox").gameObject.GetComponent<MessageBoxManager>();
		m_pMessageBoxMng.Initialize ();


		// ボタンリスト作成.
		m_pButtonList[(int)TouchObject.StorageMenuBtn] =	m_pTopMenuObj.transform.FindChild("StorageBtn").gameObject;
		m_pButtonList[(int)TouchObject.AllStorageBtn] =	m_pTopMenuObj.transform.FindChild("AllStorageBtn").gameObject;
		m_pButtonList[(int)TouchObject.SaveBtn] =		m_pTopMenuObj.transform.FindChild("SaveBtn").gameObject;
		m_pButtonList[(int)TouchObject.CanselBtn] =		m_pTopMenuObj.transform.FindChild("CanselBtn").gameObject;

		m_pButtonList[(int)TouchObject.InfoBtn] =			m_pOparationMenuObj.transform.FindChild("InfoBtn").gameObject;
		m_pButtonList[(int)TouchObject.NoBtn] =				m_pOparationMenuObj.transform.FindChild("NoBtn").gameObject;
		m_pButtonList[(int)TouchObject.OnBtn] =				m_pOparationMenuObj.transform.FindChild("OnBtn").gameObject;
		m_pButtonList[(int)TouchObject.Turn] =				m_pOparationMenuObj.transform.FindChild("TurnBtn").gameObject;
		m_pButtonList[(int)TouchObject.StairsBtn] =			m_pOparationMenuObj.transform.FindChild("StairsBtn").gameObject;
		m_pButtonList[(int)TouchObject.StorageBtn] =		m_pOparationMenuObj.transform.FindChild("StorageBtn").gameObject;

		m_pButtonList[(int)TouchObject.NormalEditBtn] = m_pInfomationUiObj.transform.FindChild("NormalEditBtn").gameObject;
		m_pButtonList[(int)TouchObject.FreeEditBtn] = m_pInfomationUiObj.transform.FindChild("FreeEditBtn").gameObject;


		// 移動オブジェクト作成
		m_pNewObjectArrow = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/SelectArrow"));
		m_pNewObjectXmark = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/SelectBatu"));
		m_pNewObjectArrow.SetActive(false);
		m_pNewObjectXmark.SetActive(false);

		// 移動範囲インスタンス
		m_pStageLimitObj = (GameObject) Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/StageLimitObj"));
		m_pStageLimitMng = m_pStageLimitObj.GetComponent<StageLimitManager> ();
		// The stage limit object is hidden until SetStageLimit decides whether the world exceeds
		// the allowed row count.
		m_pStageLimitObj.SetActive (false);
		//移動範囲の本来あるべき場所
		m_iLimit = (int)(m_pMapMng.GetWorldBlockHeightNum());


		// 横幅移動制限
		m_pWidthLimitObj = (GameObject) Instantiate(GlobalVariable.ResourceLoad("Prefab/UI/WidthLimitObj"));
		m_pWidthLimitMng = m_pWidthLimitObj.GetComponent<WidthLimitManager>();
		m_pWidthLimitObj.SetActive (false);


		// The first Update frame in None starts the server download.
		m_eState	= State.None;

		m_iDispZocTime	= 0;

		m_pFadeMng.Initialize();
		// The transition wait started here ends only when _Initialize calls EndTransition, which
		// covers the download and the whole staged load.
		m_pFadeMng.StartTransitionWait();

		// タイムリセット
		m_pGlobalVal.ResetTime();
	}

	private void _StartLoad() {

		// Called once from the Download case after the save downloaded. The coroutine then runs
		// across frames while Update idles in Load.
		StartCoroutine (_Initialize (null));
	}

	/// <summary>
	/// Each yield return true lets one frame pass, so the map is rebuilt without one long stall.
	/// Order matters: ground facilities load before buildings, the facility table precedes the
	/// bridge, side and obstacle blocks, and the ZOC table follows the monument data. The coroutine
	/// ends by choosing Normal mode, ending the transition and setting FadeIn.
	/// </summary>
	private IEnumerator	_Initialize( GameObject obj ) {

		DebugLog.Log ("MapEditor Initialize");

		FacilityDataManager	pDataManager	= FacilityDataManager.Instance;

		m_pMapMng.SetCameraShake (false);

		System.GC.Collect ();

		m_pGlobalVal.SetMapViewPID (string.Empty);

		// ラベルのフォントを変更.
		yield return true;
		m_pGlobalVal.ChangeUILabelFont();

		// ハートボタンとバトラーボタンの初期化.
		yield return true;
		m_pGlobalVal.ChangeUIButtonScale();
		yield return true;

		// 施設の修正アイコンをリセット.
		m_pMapMng.ResetCorrectionIcon();

		// 状態設定アイコンのロード（外壁・攻撃・第二外壁・施設・除去不可オブジェ）
		for (int i = 0; i < 5; ++i) {
			m_pMapMng.LoadCorrectionIcon(i);
			yield return true;
		}

		yield return true;

		// 施設データ
		List<FacilitySaveItem>	pFactoryDataList = m_pGlobalVal.GetFactoryList();

		// マップ状態初期化
		m_pMapMng.InitializeMapData( SceneMode.MapEditor );
		yield return true;

		// 時間取得
		System.DateTime	nowTime	= m_pGlobalVal.GetNowTime();
		
		// ロード（土台）
		for( int i = 0; i < pFactoryDataList.Count; ++i ) {
			// The same list is loaded twice: the pass with true handles the ground, the pass with
			// false the buildings, so every base exists before anything is put on it. nowTime is
			// captured once before both passes, so every facility is set up against the same
			// moment even though loading spans many frames.
			pDataManager.LoadFacility( SceneMode.MapEditor, pFactoryDataList[ i ], true, nowTime );
			m_pGlobalVal.ResetTime();	// セット
			yield return true;
		}

		// ロード（建物）
		for( int i = 0; i < pFactoryDataList.Count; ++i ) {
			pDataManager.LoadFacility( SceneMode.MapEditor, pFactoryDataList[ i ], false, nowTime );
			m_pGlobalVal.ResetTime();	// セット
			yield return true;
		}

		// テーブル作成
		m_pMapMng.CreateFaciiltyTable();

		// 虹橋ブロック生成
		m_pMapMng.CreateRainbowBridgeBlock();
		yield return true;

		// サイドブロック生成
		m_pMapMng.CreateSideBlock();
		yield return true;

		// 障害物生成
		m_pMapMng.CreateObstacle( SceneMode.MapFullEditor );
		yield return true;

		// 追加修正アイコン計算
		m_pMapMng.CulcHeightLength();
		// Yielding the AsyncOperation suspends the coroutine until unused assets have been
		// unloaded.
		yield return Resources.UnloadUnusedAssets();

		// 記念碑データの追加
		GlobalVariable.Instance.AddMonumentData();
		yield return true;
		yield return Resources.UnloadUnusedAssets();

		yield return true;

		// タイムリセット
		m_pGlobalVal.ResetTime();

		// ZOCテーブル作成
		m_pMapMng.CreateZocTable();
		// ZOC lines start hidden. They are shown only for a countdown after a placement.
		m_pMapMng.DispZoc (false);
		yield return true;

		// 除去
		m_pMapMng.ReCreateRemovalObstacle();
		yield return true;

		// ブロック上に除去障害物をのせる
		m_pMapMng.BlockOnRemovalObstacle();
		yield return true;

		m_pMapMng.SetDecoEffect();

		// カメラ初期座標セット
		m_vCameraPos = Camera.main.transform.position;
		m_fOrthoSize = Camera.main.orthographicSize;

		// BGM再生
		SoundManager.Instance.StopBGM();
		SoundManager.Instance.PlayBGM( BGM_LIST.EDIT_01, true );
		yield return true;

		// 情報メニュー
		m_pInfomationMenuMng.Initialize();
		yield return true;

		// 自動アップロード
		m_pAutoUploadProc.SetSceneMode( SceneMode.MapFullEditor );
		// From here on, edits can be synced in the background until exit is confirmed.
		m_pAutoUploadProc.StartAutoUpdate( 10 );

		// タイムリセット
		m_pGlobalVal.ResetTime();


		//ストレージリスト作成
		m_pFacilityStorageList = new List< FacilityBaseClass >();

		System.GC.Collect();

		//ストレージバッジ
		UpdateBadgeValue();

		//通常モードで開始する
		this._ChangeEditMode (EditMode.Normal);

		// The FadeIn case waits for this fade to finish before showing the top menu and entering
		// Standby.
		m_pFadeMng.EndTransition();
		m_eState = State.FadeIn;

		DebugLog.Log ("MapFullEditMode Initialize End");
	}

	// Update is called once per frame
	void Update () {

		//カメラコントロールをつねに更新
		if ((m_eState == State.Standby) ||
		    (m_eState == State.CreateObj) ||
		    (m_eState == State.ObjMove) ||
		    (m_eState == State.SelectEnd)) {
			// Camera control runs before the state switch and only in the four interactive states,
			// so panning and zoom keep working while a facility is lifted.
			this._UpdateCameraControl ();
		}


		//ZOC消去カウント
		if (0 < m_iDispZocTime) {
			// Decrements once per frame and hides the ZOC when it reaches 0. Starting from 90
			// after a placement, the lines disappear on the 90th frame.
			if( 0 >= (--m_iDispZocTime )) {
				m_pMapMng.DispZoc (false);
			}
		}

		switch( m_eState ) {
		case State.None:
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			GlobalVariable.Instance.DisplayScaling();
			
			// A fresh PlayerSaveDataDownloadProc is created per download, and
			// _ServerPlayerDataDownloadProc drops it after success.
			_ServerPlayerDataDownload();
			
			m_eState = State.Download;
			break;
			
		case State.Download:
			// Returns false both while pending and on failure. On failure it sets Error itself, so
			// this case stops running.
			if( _ServerPlayerDataDownloadProc() == true ) {
				_StartLoad();
				
				m_eState = State.Load;
			}
			break;
			
		case State.Load:
			break;
			
		case State.FadeIn:
			if( !m_pFadeMng.IsFade() ) {
				// ロード待ち
				m_pTopMenuObj.SetActive(true);
				// The top menu appears only once the fade has ended.
				m_eState = State.Standby;
			}
			break;
			
		case State.Standby:
			// ボタン処理
			if( m_eSelectButton != TouchObject.None ) {
				switch( m_eSelectButton ) {
				// Save and cancel open the same dialog. The Dialog case then treats OK as exit and
				// close as a return to Standby.
				case TouchObject.SaveBtn:
				case TouchObject.CanselBtn:
					m_pGlobalVal.ShowDialog( BtnType.SelectBtn, "エディット", "編集を終了しますか？" );
					m_eState = State.Dialog;
					break;

				case TouchObject.StorageMenuBtn:
					{
						// Opening the storage menu does nothing when the list is empty. Otherwise
						// the info panel and top menu are hidden, and m_bStorageMenu blocks tap
						// selection until the menu closes.
						int	iCnt	= m_pFacilityStorageList.Count;
						if( 0 < iCnt ) {
							// ストレージメニューを表示
							m_pInfomationUiObj.SetActive(false);
							m_pTopMenuObj.BroadcastMessage("inuOnResetMessage",SendMessageOptions.DontRequireReceiver);
							m_pTopMenuObj.SetActive(false);
							
							m_pStorageMenuObj.SetActive(true);
							m_pStorageMenuMng.Initialize(this);

							// 対象施設がストレージに存在する
							m_bStorageMenu = true;	//許可する。

						}
					}
					break;

				case TouchObject.AllStorageBtn:
					{
						int	i;
						
						//工事中ブロックなど虹橋の土台に当たる部分を削除する
						this.m_pMapMng.DeleteRainbowBridgeBlock ();
						this.m_pMapMng.DeleteSideBlock ();	//サイドブロックを削除する

						//移動範囲オブジェを非表示にする
						this.m_pStageLimitObj.SetActive (false);
						//横幅制限を非表示にする
						this.m_pWidthLimitObj.SetActive (false);
						

						FacilityBlockPos bpPos;	//ブロックのポジション
						FacilityType type;
						//ブロックを保管
						for( i = this.m_pMapMng.GetBlockDataCount() - 1 ; i >= 0; --i ) {
							this.m_pNewObjectBaseClass	= this.m_pMapMng.GetBlockData( i );
							bpPos = this.m_pNewObjectBaseClass.GetBlockPos ();

							//外壁を除外する
							if (m_pMapMng.IsFacilityObstacleType (bpPos.x, bpPos.y)) {
								continue;
							}

							// Types are normalized before storing: any block type becomes Block
							// and any wall type becomes Wall_R. For example, a BlockStaircaseL is
							// stored as a plain Block.
							type = this.m_pNewObjectBaseClass.GetFacilityType ();
							//--type、街道か平地か判定する
							if( m_pMapMng.IsBlockType( type ) ) {
								//平地だったら…
								type = FacilityType.Block;
							} else if( m_pMapMng.IsFacilityWallType( type ) ) {
								//--type、壁なら平地変換
								type = FacilityType.Wall_R;
							}
							
							this.m_pNewObjectBaseClass.SetFacilityType( type );
							this.m_pMapMng.DeleteFacility( this.m_pNewObjectBaseClass.gameObject, false );
							this.AddFacilityStorageList( this.m_pNewObjectBaseClass );
						}
						
						//施設を保管
						for( i = this.m_pMapMng.GetFacilityDataCount() - 1 ; i >= 0; --i ) {
							this.m_pNewObjectBaseClass	= this.m_pMapMng.GetFacilityData( i );
							type	= this.m_pNewObjectBaseClass.GetFacilityType();

							//---障害物だった場合は何も処理しない
							if (m_pMapMng.IsFacilityObstacleType (type)) {
								continue;
							}
							
							//--type、街道か平地か判定する
							if( m_pMapMng.IsBlockType( type ) ) {
								type	= FacilityType.Block;
							} else if( m_pMapMng.IsFacilityWallType( type ) ) {
								type	= FacilityType.Wall_R;
							}
							
							this.m_pNewObjectBaseClass.SetFacilityType( type );
							this.m_pMapMng.DeleteFacility( this.m_pNewObjectBaseClass.gameObject, false );
							this.AddFacilityStorageList( this.m_pNewObjectBaseClass );
						}
						
						//トラップを保管
						for( i = this.m_pMapMng.GetTrapDataCount() - 1 ; i >= 0; --i ) {
							// Traps are stored with their type unchanged.
							this.m_pNewObjectBaseClass	= this.m_pMapMng.GetTrapData( i );
							this.m_pMapMng.DeleteFacility( this.m_pNewObjectBaseClass.gameObject, false );
							this.AddFacilityStorageList( this.m_pNewObjectBaseClass );
						}
						
						//テーブル更新
						for( i = 0 ; i < this.m_pMapMng.GetWorldBlockHeightNum(); ++i ) {
							// Rows 0 to height minus 1 are refreshed only after all three lists
							// have been emptied, so each row is rebuilt once from its final
							// contents.
							this.m_pMapMng.UpdateTable( i );
						}
					
						//ZOCテーブル更新
						for( i = 0 ; i < this.m_pMapMng.GetWorldBlockHeightNum(); ++i ) {
							this.m_pMapMng.UpdateZocTable( i, false );
						}
					}
					break;

				case TouchObject.NormalEditBtn:
					// Each mode button only acts when it would change the mode, so pressing the
					// active mode does not rebuild the bridge blocks.
					if (this.m_eEditMode == EditMode.Free) {
						this._ChangeEditMode (EditMode.Normal);
					}
					break;
				case TouchObject.FreeEditBtn:
					if( this.m_eEditMode == EditMode.Normal ) {
						this._ChangeEditMode(EditMode.Free);
					}
					break;
				}
				
				// Handling a button press returns from Update before the storage and tap handling
				// and before the final time reset.
				m_eSelectButton = TouchObject.None;
				return;
			}

			//ストレージメニューが選択中
			if (m_bStorageMenu) {

				//閉じる
				if (m_pStorageMenuMng.IsClose()) {
					
					// ストレージメニューを閉じる
					m_bStorageMenu = false;
					this._CloseMenuWindow();
					
					// タイムリセット
					m_pGlobalVal.ResetTime();
					return;

				} else if (m_pStorageMenuMng.IsSelect ()) {	//選択

					float fDecoWallY = 0.0f;
					// Depth used for the markers of a facility taken out of storage.
					float touchZ = -5.0f;
					
					// オペレーションメニュー
					OperationMenuMode menuMode = OperationMenuMode.Create;
					// The index, type, stored facility, effect end time and, for monuments, the
					// monument type are kept so that _DecideFacilityPos can reapply them when the
					// copy is placed.
					this.m_iStorageIndex = this.m_pStorageMenuMng.GetSelectFacilityIndex ();
					this.m_eStorageFctType = this.m_pStorageMenuMng.GetSelectFacilityType ();
					this.m_pSelectStorageFacility = this.m_pStorageMenuMng.GetSelectFacility ();
					this.m_tStorageFctTime = this.m_pSelectStorageFacility.GetEndEffectTime ();
					if( this.m_pSelectStorageFacility.IsMonumentObject () ) {
						this.m_eStorageMonument = ((MonumentClass)this.m_pSelectStorageFacility).GetMonumentType ();
					}
					int iLevel = this.m_pStorageMenuMng.GetSelectFacilityLevel ();

					//移動距離オブジェクトを表示する
					this.m_pWidthLimitMng.SetDisp ();

					// The copy is created at the world point under the centre of the screen, using
					// the resting camera depth.
					Vector3 vMenuPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, this.m_vCameraPos.z );
					Vector3 vWorldPos = Camera.main.ScreenToWorldPoint ( vMenuPos );
					
					// 施設生成.
					this.m_pNewObject = this.m_pMapMng.CreateFacility(vWorldPos.x, vWorldPos.y, this.m_eStorageFctType, iLevel, true, false);
					this.m_pNewObjectBaseClass = this.m_pNewObject.GetComponent< FacilityBaseClass >();

					//補正アイコン（自然岩）の椅子対応
					if (this.m_pMapMng.IsBlockType (this.m_eStorageFctType)) {
						this.m_pNewObjectBaseClass.Initialize (this.m_eStorageFctType, iLevel);
						this.m_pNewObjectBaseClass.InitFacility ();
						this.m_pNewObjectBaseClass.InitEditMode ();
						this.m_pNewObjectBaseClass.SetBlockType (this.m_eStorageFctType);
						// fDecoWallY lowers the markers: their y offset is 10 minus fDecoWallY. If
						// GetBlockHeight() were 10, a block's offset would be 10 − 8 = 2, and a
						// trap's would be 10 − 4 = 6.
						fDecoWallY = m_pMapMng.GetBlockHeight () - 2.0f;
						this.m_pOparationMenuMng.SetStairsBtn (true);

						SetStageLimit(); //侵犯範囲を表示

					} else if ( this.m_pNewObjectBaseClass.IsTrapObject() ) {
						// Zトラップの場合は下げる.
						fDecoWallY = 4.0f;
						this.m_pNewObjectBaseClass.DispTrap();
					}

					this.m_pNewObjectBaseClass.InitFacility();
					// The copy takes over the stored facility's state, so its progress and values
					// survive the trip through storage.
					this.m_pNewObjectBaseClass.DataTransfer( this.m_pSelectStorageFacility );
					this.m_pNewObjectBaseClass.InitEditWaitingMode();
					
					// 矢印移動
					Vector3 vPos = new Vector3(0.0f, 10.0f - fDecoWallY, touchZ );
					this.m_pNewObjectArrow.transform.parent = this.m_pNewObject.transform;
					this.m_pNewObjectXmark.transform.parent = this.m_pNewObject.transform;
					this.m_pNewObjectArrow.transform.position = this.m_pNewObject.transform.position + vPos;
					this.m_pNewObjectXmark.transform.position = this.m_pNewObject.transform.position + vPos;
					this.m_pNewObjectArrow.SetActive(false);
					// Starts with the cross shown and the arrow hidden, so OnBtn cannot confirm
					// until a drag finds a valid cell.
					this.m_pNewObjectXmark.SetActive(true);

					// メニュー表示
					m_pInfomationUiObj.SetActive( true );
					m_pOparationMenuObj.SetActive( true );
					this.m_pOparationMenuMng.SetMenuMode( menuMode );
					this.m_pOparationMenuMng.SetFacilityName( this.m_pNewObjectBaseClass );
					
					this.m_pMapMng.DispAttackZoc( true );
			
					this.m_pNewObjectBaseClass.ChangeZocType(true);
						
					// ポジションの初期化.
					this.m_bCanNotMove = false;
					
					// コレクトボタン消す
					m_pMapMng.SetCollectButtonTouch( true );
					
					// ステート変更
					m_eState = State.CreateObj;

					//ストレージバッジ
					UpdateBadgeValue();
					
					// ストレージメニューを閉じる
					m_pStorageMenuObj.SetActive( false );
				} 
			}

			// Input
			if( !m_pInputMng.IsTouchGUI() && m_pInputMng.GetState() == InputManager.State.Ended ) {

				// BoxColliderが設定されているオブジェクトをタッチしているかレイで飛ばして確認する
				if( m_eCameraState == MapEditorCameraState.None && !m_bStorageMenu ) {
					// Tap selection needs the camera idle and the storage menu closed, so a
					// release that ends a pan does not also pick a facility.
					m_pTouchObject = null;
					m_pTouchModelBaseClass = null;

					Vector3	vTouchPos	= m_pInputMng.GetTouchPos();
					// The touch position is given z −10 before the ray is built.
					vTouchPos.z			= -10.0f;

					Ray	ray	= Camera.main.ScreenPointToRay( vTouchPos );
					RaycastHit	hit;

					if( Physics.Raycast(	ray.origin,		// 開始位置 
					                    ray.direction,	// 方向
					                    out hit,		// 情報格納用
					                    100.0f			// 有効距離
					                    )
					   ) {
						this.m_pNewObject = hit.collider.gameObject;
						this.m_pNewObjectBaseClass = this.m_pNewObject.GetComponent< FacilityBaseClass >();
						
						// Facilities reported by IsBlockOnRemovalObstacle cannot be selected. The
						// return leaves Update at once.
						if( (this.m_pNewObjectBaseClass == true) && (this.m_pMapMng.IsBlockOnRemovalObstacle( this.m_pNewObjectBaseClass ) == true) ) {
							this.m_pNewObject			= null;
							this.m_pNewObjectBaseClass	= null;
							return;
						}
						
						// TouchSelectObject handles colliders without a FacilityBaseClass by
						// clearing the edit fields and staying in Standby.
						TouchSelectObject( hit.collider.gameObject );
					}
				}
			}
			break;
			
		case State.CreateObj:
		case State.ObjMove:
			// 駒の移動、生成処理
			if( this._UpdateObjCreateAndMove() == true ) {
				m_pGlobalVal.ResetTime();
				return;
			}
			break;
			
		case State.SelectEnd:
			// Waits for the finger to lift after a placement or cancel.
			if( !m_pInputMng.IsTouch() ) {
				m_eState = State.Standby;
			}
			break;
			
		case State.Dialog:
			DialogBoxManager dialogBox = m_pGlobalVal.GetDialogBoxManager();
			// OK stops and clears the auto upload, then fades toward exit. Closing the dialog
			// returns to Standby without saving anything here.
			if( dialogBox.IsOk() ) {
				m_pGlobalVal.CloseDialog();
				// 自動アップロードを止める
				m_pAutoUploadProc.StopAutoUpdate();
				m_pAutoUploadProc.ClearData();

				m_eState = State.Fade;
				this._StartTransitionIn();
			} else if( dialogBox.IsClose() ) {

				m_pGlobalVal.CloseDialog();
				m_eState = State.Standby;
			}
			break;
			
		case State.Fade:
			// After the fade ends, the debug file is saved and the facility data released before
			// End loads the next scene.
			if( !m_pFadeMng.IsFade() ) {
				// デバッグログ表示用
				FacilityDataManager.Instance.DebugFileSave( GlobalVariable.Instance.GetPlayerInfo() );

				m_pMapMng.ReleaseFacilityData();
				m_eState = State.End;
			}
			break;
			
		case State.End:
			// 終了
			SoundManager.Instance.StopSE();
			GlobalVariable.Instance.LastSceneMode = SceneMode.MapFullEditor;
		    // LastSceneMode is set before the MapEditor scene loads.
		    Application.LoadLevel( "MapEditor" );
			break;
		}

		// ゲーム内時間リセット用
		m_pGlobalVal.ResetTime();
	}

	//対象のオブジェクトを選択する
	public void TouchSelectObject(GameObject selectObject)
	{

		// Lifts a facility for editing: it saves the old cell, removes the facility from the map
		// tables, attaches the markers, opens the operation menu and enters ObjMove. It is public
		// and is also reached from the Standby raycast.
		float			fDecoWallY = 0.0f;			// 施設タッチ時に施設に対する装飾ブロックは浮かせて表示する
		bool			bCanMoveOut = true;
		
		//移動距離オブジェクトを表示する
		this.m_pWidthLimitMng.SetDisp ();

		// ポジションの初期化.
		this.m_bCanNotMove = false;
		
		// In Normal mode, facilities failing IsSelectOkFacilityBlock are locked. Free mode unlocks
		// them, but the removal-obstacle branch below locks those again in either mode.
		if( this.m_pMapMng.IsSelectOkFacilityBlock( selectObject ) == false ) {
			this.m_bCanNotMove = true;
		}
		//フリー配置オプションがONの時のみ移動ができるぞ
		if (m_eEditMode == EditMode.Free) {
			this.m_bCanNotMove = false;
		}
		
		// BaseClassチェック.
		this.m_pNewObject = selectObject;
		this.m_pNewObjectBaseClass = this.m_pNewObject.GetComponent< FacilityBaseClass >();

		// A collider without a FacilityBaseClass clears the edit fields and returns without
		// changing state.
		if( this.m_pNewObjectBaseClass == null ) {
			this.m_pNewObject = null;
			this.m_pNewObjectBaseClass = null;
			this.m_pNewObjectArrow.transform.parent = null;
			this.m_pNewObjectXmark.transform.parent = null;
			this.m_strOldFacilityJsonString = null;
			return;
		}
		
		// 元の位置を保存する.
		this.m_vOldBlockWorldPos = this.m_pNewObject.transform.localPosition;
		this.m_sOldBlockPos = new FacilityBlockPos(this.m_pNewObjectBaseClass.GetBlockPos());
		this.m_pMapMng.GetSectionFacilityEdgePos (this.m_sOldBlockPos, out m_iOldMinX, out m_iOldMaxX );

		// 一時テーブルに格納.
		this.m_pMapMng.DeleteFacility( this.m_pNewObject, false );
		// 移動開始.
		this.m_pNewObject.name = "newObject";
		this.m_pNewObjectBaseClass.SetBlockPos( this.m_sOldBlockPos );
		this.m_pNewObjectBaseClass.SetOldBlockPos( m_sOldBlockPos );
		// Unparented so that drags set its position in world space.
		this.m_pNewObject.transform.parent = null;
		
		// The snapshot is taken after the block position is reset, and _CloseMenuWindow compares
		// against it.
		this.m_strOldFacilityJsonString = this.m_pNewObjectBaseClass.ToJsonString();

		//施設が「ブロック」の場合装飾ブロックを施設の上に移動させる（便宜上高さ補正ブロックと呼ぶ）
		if (this.m_pNewObjectBaseClass.IsBlockObject ()) {
			this.m_pNewObjectBaseClass.SetBlockType (this.m_pNewObjectBaseClass.GetFacilityType ());
			fDecoWallY = m_pMapMng.GetBlockHeight () - 2.0f;
			//--階段キャラクター座り対応--ここから
			if((this.m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseL) || (this.m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseR)) {
				
				FacilityBaseClass work_fc = m_pMapMng.GetFacilityData( m_sOldBlockPos.x, m_sOldBlockPos.y - 1, false );

				//--施設がNULLだった場合は階段制御処理を行わない
				if (work_fc != null) {//施設を取得できた場合
					//--備考:２重生成される為、まず施設を削除している。
					this.m_pMapMng.DeleteFacility( work_fc.gameObject, false );
					work_fc.name = "Staircase";
					work_fc.gameObject.transform.parent = this.m_pNewObject.transform;
					work_fc.SetPosition (new Vector3(0.0f, -11.0f, -1.0f));
				} else if( this.m_pNewObject.transform.FindChild( "Staircase" ) ) {
					this.m_pNewObject.transform.FindChild( "Staircase" ).gameObject.transform.localPosition = new Vector3( 0f, -11f, -1f );
				}
			}
			//--階段キャラクター座り対応--ここまで
			
			// 間口の制限をかけておく
			SetStageLimit();
			
		} else if( this.m_pNewObjectBaseClass.IsTrapObject() ) {
			// Zトラップの場合は下げる.
			fDecoWallY = 4.0f;
		} else if( this.m_pMapMng.IsRemovalObstacleType(this.m_pNewObjectBaseClass.GetFacilityType()) == true ) {
			// ベースキャンプがきめられた障害物だった場合
			int				level	= m_pNewObjectBaseClass.GetLevel();
			FacilityType	type	= m_pNewObjectBaseClass.GetFacilityType();
			
			m_bCanNotMove	= true;

			if( m_pFacilityItemMng.IsRemovalObstacle( level ) == false || m_pMapMng.IsRemovalObstacleEnd( m_pNewObjectBaseClass, false ) == false ) {
				bCanMoveOut = false;
				
				// 間口の制限をかけておく
				SetStageLimit();
			}
		}
		
		// 矢印移動
		Vector3 vPos;
		
		// 上段矢印移動(高さ 15)
		vPos = new Vector3(0.0f, 10.0f - fDecoWallY, -15.0f );
		this.m_pNewObjectArrow.transform.parent = this.m_pNewObject.transform;
		this.m_pNewObjectArrow.transform.position = this.m_pNewObject.transform.position + vPos;
		
		// ×印移動(高さ 5)
		vPos = new Vector3(0.0f, 10.0f - fDecoWallY, -5.0f );
		this.m_pNewObjectXmark.transform.parent = this.m_pNewObject.transform;
		this.m_pNewObjectXmark.transform.position = this.m_pNewObject.transform.position + vPos;
		
		// A picked-up facility starts with the arrow shown, since its own cell is valid.
		this.m_pNewObjectArrow.SetActive( true );
		this.m_pNewObjectXmark.SetActive( false );

		// Y = 5.0f
		this.m_pNewObjectBaseClass.DispPlate();
		this.m_pTopMenuObj.SetActive( false );
		
		// Y = 15.0f
		this.m_pOparationMenuObj.SetActive( bCanMoveOut );
		
		this.m_fSelectColorVal = 0.0f;
		
		// オペレーションメニュー
		this.m_pOparationMenuMng.SetMenuMode( this.m_pNewObjectBaseClass );
		this.m_pOparationMenuMng.SetFacilityName( this.m_pNewObjectBaseClass );
		
		// 音
		SoundManager.Instance.PlaySE ( SE_LIST.SYS_ENTER, false );
		
		//アタックZOCを表示する
		this.m_pMapMng.DispAttackZoc( true );
		
		this.m_pNewObjectBaseClass.ChangeZocType(true);
		// The attack zone ZOC is drawn for the lifted facility and released again when the edit
		// ends.
		this.m_pMapMng.CreateAttackZoneZoc( this.m_pNewObjectBaseClass );

		this.m_pNewObjectBaseClass.SetInitAnimation();	
		
		// From now on, Update runs _UpdateObjCreateAndMove each frame.
		m_eState = State.ObjMove;
	}

	// 駒の移動、生成処理
	private bool _UpdateObjCreateAndMove() {

		// 選択演出.
		bool			bIgnore		= (this.m_eEditMode == EditMode.Free);
		
		// The tint follows 1 − sin(angle) × 0.3. At 0° it is 1.0, at 90° it is 0.7, and it rises
		// back to 1.0 at 180°, where the angle wraps. This gives a pulse every 36 frames.
		if( this.m_pNewObjectBaseClass ) {
			this.m_pNewObjectBaseClass.SetBlackColor( 1.0f - Mathf.Sin( m_fSelectColorVal * Mathf.Deg2Rad ) * 0.3f );
			m_fSelectColorVal += 5.0f;
			if( m_fSelectColorVal >= 180.0f ) {
				//sin で返す角度 0-360の間を 0-1でしか返さないので、180度を超えたら再初期化する
				m_fSelectColorVal = 0.0f;
			}
		}
		
		// OnBtn
		if( this.m_eSelectButton == TouchObject.OnBtn ) {
			this.m_eSelectButton = TouchObject.None;

			//移動可能エリアかチェックする
			//	マップの横見切れチェックも行う
			bool bCanCreate = false;
			if (  0<= this.m_pNewObjectBaseClass.GetBlockPos().x){
				if (this.m_pNewObjectBaseClass.GetBlockPos().x < this.m_pMapMng.GetWorldBlockWidthNum ()){
					if (0<= this.m_pNewObjectBaseClass.GetBlockPos().y){
						if (this.m_pNewObjectBaseClass.GetBlockPos().y < this.m_pMapMng.GetWorldBlockHeightNum ()){
							bCanCreate = true;
						}
					}
				}
			}
			if( !this.m_pNewObjectXmark.activeSelf && bCanCreate ) {
				return this._DecideFacilityPos( bIgnore );
			}
		} 
		// NoBtn
		else if( this.m_eSelectButton == TouchObject.NoBtn ) {
			m_ePrevSelectBtn = this.m_eSelectButton;
			this.m_eSelectButton = TouchObject.None;
			
			return this._ReturnFacilityPos();
		}
			// Turn
		else if( this.m_eSelectButton == TouchObject.Turn ) {
			this.m_eSelectButton = TouchObject.None;
			this.m_pMapMng.FacilityTurnOver( this.m_pNewObjectBaseClass );
			return false;
		}
		// 階段設置_設置
		else if( this.m_eSelectButton == TouchObject.StairsBtn ) {
			
			this.m_eSelectButton = TouchObject.None;
			
			// The stairs button does nothing while the operation menu reports it unavailable.
			if( !this.m_pOparationMenuMng.IsStairsBtn() ) {
				return false;
			}
			
			// 選択しているのが土台.
			FacilityType	type	= FacilityType.Block;
			
			type	= this.m_pNewObjectBaseClass.GetFacilityType();
			if( this.m_pMapMng.IsBlockType( type ) ) {
				// An existing staircase is removed, unless the menu is in CreateStairs mode or
				// CheckToBlockStaircase passes for the block's row. If neither holds, the error
				// message is shown and the staircase stays.
				if( (type == FacilityType.BlockStaircaseL) || (type == FacilityType.BlockStaircaseR) ) {
					// 階段を外すのを確定したか見極める
					if( this.m_pOparationMenuMng.GetModeType() != OperationMenuMode.CreateStairs ) {
						if( !m_pMapMng.CheckToBlockStaircase( m_pNewObjectBaseClass.GetBlockPos().y ) ) {
							this.m_pMessageBoxMng.InitMessage( m_pMsg.GetText( Msg.DLG_CREATE_ERROR ) );

							return false;
						}
					}

					// 階段あり
					GameObject	obj	= m_pNewObjectBaseClass.transform.FindChild( "Staircase" ).gameObject;
					Destroy( obj );
					type	= FacilityType.Block;
				} else {
					// 階段なし
					FacilityItem	item;
					// A missing staircase is created as a FacilityStart child whose level is the
					// block level divided by the item's split level plus 1, using integer
					// division. For example, level 7 with split level 3 gives 7 / 3 + 1 = 3.
					item	= m_pFacilityItemMng.GetItem( FacilityType.FacilityStart );
					GameObject	obj	= m_pMapMng.CreateFacility( 0.0f, 0.0f, FacilityType.FacilityStart, m_pNewObjectBaseClass.GetLevel() / item.GetSplitLevel() + 1, true, false );
					obj.name						= "Staircase";
					obj.transform.parent			= m_pNewObjectBaseClass.transform;
					obj.transform.localPosition		= new Vector3( 0f, -11f, -1f );
					obj.transform.localScale		= new Vector3( 1f, 1f, 1f );
					obj.GetComponent< FacilityBaseClass >().InitFacility();
					obj.GetComponent< FacilityBaseClass >().InitEditMode();
					obj.GetComponent< FacilityBaseClass >().SetCollider( false );
					type						= FacilityType.BlockStaircaseL;
				}
				
				// タイプ設定.
				m_pNewObject.GetComponent< FacilityBaseClass >().SetFacilityType( type );
				m_pNewObject.GetComponent< FacilityBaseClass >().SetBlockType( type );
			}
			return false;
		}
		// 施設設置
		else if( this.m_eSelectButton == TouchObject.StorageBtn ) {
			
			// Storing requires IsStorageDisp and IsCompleteData; otherwise only the attack zone is
			// released and the edit stays open.
			if( this.m_pNewObjectBaseClass.IsStorageDisp() && this.m_pNewObjectBaseClass.IsCompleteData() ) {

				//--type、街道か平地か判定する
				FacilityType type = this.m_pNewObjectBaseClass.GetFacilityType();
				// The type is normalized exactly as in the store-all path, so a stored block is
				// always Block and a stored wall always Wall_R.
				if( m_pMapMng.IsBlockType( type ) ) {
					//--type、平地なら平地変換
					type	= FacilityType.Block;
				} else if( m_pMapMng.IsFacilityWallType( type ) ) {
					//--type、壁なら平地変換
					type	= FacilityType.Wall_R;
				}

				this.m_pNewObjectBaseClass.SetFacilityType( type );
				this.m_pMapMng.DeleteFacility( this.m_pNewObject, false );

				// For blocks, the bridge row is rebuilt in Normal mode, and the side blocks at the
				// row and the row below are recreated. The limit markers are hidden, and character
				// AI is told to renew.
				if( this.m_pMapMng.IsBlockType( type ) ) {
					int			iY	= this.m_pNewObjectBaseClass.GetBlockPos().y;

					// 通常配置モード【虹橋の土台を生成する】
					if( this.m_eEditMode == EditMode.Normal ) {
						this.m_pMapMng.DeleteRainbowBridgeBlock( iY );
						this.m_pMapMng.CreateRainbowBridgeBlock( iY );
					}

					// サイドブロック生成
					this.m_pMapMng.CreateSideBlock( iY );
					this.m_pMapMng.CreateSideBlock( iY - 1 );

					//ブロックの場合、移動範囲と横幅制限オブジェの表示を消す
					m_pStageLimitObj.SetActive( false );
					m_pWidthLimitObj.SetActive( false );
					CharacterManager.Instance.SendCharacterAiRenewal( true );
				}

				// The rows are read from GetBlockPos before AddFacilityStorageList moves the
				// facility to the parking cell, so the real rows y and y − 1 get refreshed.
				this.m_pMapMng.UpdateZocTable( this.m_pNewObjectBaseClass.GetBlockPos().y, false );
				this.m_pMapMng.UpdateZocTable( this.m_pNewObjectBaseClass.GetBlockPos().y - 1, false );
				this.m_pMapMng.UpdateTable( this.m_pNewObjectBaseClass.GetBlockPos().y );
				this.m_pMapMng.UpdateTable( this.m_pNewObjectBaseClass.GetBlockPos().y - 1 );
				this.AddFacilityStorageList( this.m_pNewObjectBaseClass );
				
				// The storing path clears the edit fields and restores the top menu and info
				// panel, then enters SelectEnd.
				this.m_pNewObjectBaseClass.DeleteZocModel();
				this.m_pNewObject = null;
				this.m_pNewObjectBaseClass = null;
				this.m_pNewObjectArrow.transform.parent = null;
				this.m_pNewObjectXmark.transform.parent = null;
				
				this.m_pOparationMenuMng.SetMenuMode( OperationMenuMode.None );
				this.m_pOparationMenuMng.SetFacilityName( null );
				this.m_pOparationMenuObj.BroadcastMessage( "inuOnResetMessage", SendMessageOptions.DontRequireReceiver );
				this.m_pOparationMenuObj.SetActive( false );
				
				this.m_pInfomationUiObj.SetActive( true );
				this.m_pTopMenuObj.SetActive( true );
				
				this.m_pNewObjectArrow.SetActive( false );
				this.m_pNewObjectXmark.SetActive( false );
				
				//バッジ値の更新
				this.UpdateBadgeValue();

				// ステート変更
				m_eState = State.SelectEnd;
			}

			// アタックZOCを解放する
			this.m_pMapMng.ReleaseAttackZoneZoc();
			
			this.m_eSelectButton = TouchObject.None;
			return false;
		}
		
		//移動 and 生成 共通処理
		if( this.m_pOparationMenuMng.GetModeType() != OperationMenuMode.CreateStairs ) {
			
			if( this.m_pNewObjectBaseClass.IsBlockObject() ) {
				int			x, y;
				int[,]		pFctTable;
				bool		bStair	= true;
				
				x		= this.m_pNewObjectBaseClass.GetBlockPos().x;
				y		= this.m_pNewObjectBaseClass.GetBlockPos().y - 1;
				if( x < 0 || x >= this.m_pMapMng.GetWorldBlockWidthNum() || y < 0 || y >= this.m_pMapMng.GetWorldBlockHeightNum() ) {
					// 範囲外
					bStair	= false;
				} else {
					if( 0 <= y ) {
						pFctTable	= this.m_pMapMng.GetFacilityTable();
						for( int i = 0 ; i < this.m_pNewObjectBaseClass.GetBlockSize() ; ++i ) {
							if( pFctTable[ y, x + i ] == 0 ) {
								continue;
							}

							bStair	= false;
						}
					} else {
						bStair = false;
					}
				}
				
				this.m_pOparationMenuMng.SetStairsBtn( bStair );
			}
		}
		
		// OnButton
		if( !this.m_pInputMng.IsTouchGUI() && !this.m_bCanNotMove && this.m_pInputMng.IsTouch() ) {
			
			// The touch grabs the facility only if the ray hits the lifted object itself. Touching
			// anywhere else leaves m_pTouchObject null, so the camera can pan.
			if( this.m_pInputMng.GetState() == InputManager.State.Begin ) {

				this.m_pTouchObject = null;
				this.m_pTouchModelBaseClass = null;

				// タッチ位置からのレイを飛ばす.
				Ray ray	= Camera.main.ScreenPointToRay( m_pInputMng.GetTouchPos() );

				// レイが届いた場合、このフラグで判定.
				RaycastHit hit;
				if( Physics.Raycast( ray, out hit, 100.0f ) && this.m_pNewObject == hit.collider.gameObject ) {
					this.m_pTouchObject = hit.collider.gameObject;
					this.m_pTouchModelBaseClass = this.m_pTouchObject.GetComponent< FacilityBaseClass >();
				}


			} else if( this.m_pInputMng.GetState() == InputManager.State.Moved ) {	//ドラッグ中

				if( !this.m_bCanNotMove && this.m_pTouchObject != null ) {
					// Obstacle facilities never follow the drag.
					if( this.m_pNewObjectBaseClass.IsObstacleObject() == false ) {
						FacilityBlockPos	buildingBlockPos;
						buildingBlockPos	= new FacilityBlockPos();

						
						Vector3 resultPos;
						Vector3 mousePos;
						Vector3 worldPos	= m_pInputMng.GetTouchPos();
						float fDecoWallY  = 0.0f;			// 施設タッチ時に施設に対する装飾ブロックは浮かせて表示する
						// The negated camera z is used as the screen-to-world depth.
						worldPos.z			= -m_vCameraPos.z;

						bool			bBuild		= false;
						
						mousePos	= Camera.main.ScreenToWorldPoint( worldPos );

						// ZOCをはずす
						this.m_pNewObjectBaseClass.ReleaseAttackZoneZoc();

						// 建物が置けるか確認と、建物を表示するポジションを求める.
						Vector3 vMenuPos = m_pInputMng.GetTouchPos();
						// Placement is tested 40 pixels below the finger, so the facility is not
						// hidden under it. The Ended branch applies the same offset.
						vMenuPos.y -= 40.0f;
						if( this.m_pNewObjectBaseClass.IsBlockObject() ) {
							//移動できるかのブロック判定.
							bool uniqueFlag = false;
							// Staircase blocks get the unique flag only in Normal mode.
							if( bIgnore == false ) {
								if( this.m_pNewObjectBaseClass.GetFacilityType () == FacilityType.BlockStaircaseL || 
								this.m_pNewObjectBaseClass.GetFacilityType () == FacilityType.BlockStaircaseR ){
									uniqueFlag = true;
								}
							}
							mousePos -= m_pTouchModelBaseClass.GetModelCenterPos();
							// ブロックは上の位置を適用しない.
							if( m_pMapMng.GetBuildingBlockPosFromMousePos( vMenuPos, m_pTouchModelBaseClass.GetBlockSize(), uniqueFlag, bIgnore, out resultPos, out buildingBlockPos ) ) {

								int		iBlockX, iBlockY;
								int[,]	pFctTable;
								bool	bStair	= true;
								
								Vector3	worldPos2	= this.m_pMapMng.GetMousePosToWorldPos( vMenuPos );
								
								mousePos	= resultPos;
								bBuild		= true;
								
								if( this.m_pMapMng.GetWorldPos2BlockPoint( worldPos2, false, new Vector3( 0.0f, 0.0f, 0.0f ), out iBlockX, out iBlockY ) ) {
									// Stairs need the row below, so the check moves down one row.
									// A negative row disables stairs.
									iBlockY	--;

									if( 0 <= iBlockY ) {
										pFctTable	= this.m_pMapMng.GetFacilityTable();
										for( int i = 0 ; i < this.m_pTouchModelBaseClass.GetBlockSize() ; ++i ) {
											if( pFctTable[ iBlockY, iBlockX + i ] == 0 ) {
												continue;
											}
											
											bStair	= false;
										}
									} else {
										bStair	= false;
									}
									
									this.m_pOparationMenuMng.SetStairsBtn( bStair );
								}
							} else {
								bBuild = false;
								this.m_pOparationMenuMng.SetStairsBtn( true );	// 無し
							}
							fDecoWallY = m_pMapMng.GetBlockHeight() - 2.0f;
						} else {
							// Non-block facilities are offset by half their model height and
							// tested with GetBuildingMapPosFromMousePos, and they snap to
							// resultPos when the cell is valid.
							mousePos.y -= m_pTouchModelBaseClass.GetModelSize().y * 0.5f;
							if( m_pMapMng.GetBuildingMapPosFromMousePos( m_pNewObjectBaseClass.GetFacilityType(), vMenuPos, m_pTouchModelBaseClass.GetBlockSize(), bIgnore, out resultPos, out buildingBlockPos ) ) {
								bBuild		= true;

								if( bBuild ) {
									mousePos	= resultPos;
									bBuild		= true;
								}
							} else {
								bBuild		= false;
							}

							if( this.m_pNewObjectBaseClass.IsTrapObject() ) {
								// Zトラップの場合は下げる.
								fDecoWallY = 4.0f;
							}
						}
						
						// The arrow follows the facility on a valid cell. On an invalid one the
						// cross is shown, which also blocks OnBtn.
						if( bBuild ) {
							// 矢印の表示切り替え
							//矢印の高さは固定
							Vector3 vPos = new Vector3(0.0f, 10.0f - fDecoWallY, -5.0f );
							this.m_pNewObjectArrow.transform.parent = this.m_pNewObject.transform;
							this.m_pNewObjectArrow.transform.position = this.m_pNewObject.transform.position + vPos;
							this.m_pNewObjectArrow.SetActive( true );
							this.m_pNewObjectXmark.SetActive( false );
							
						} else {	//ブロックを移動手配中は赤い×を表示する
							
							// 矢印の表示切り替え
							this.m_pNewObjectArrow.SetActive( false );
							this.m_pNewObjectXmark.SetActive( true );
						}
						
						// ポジション更新
						this.m_pTouchModelBaseClass.SetBlockPos( buildingBlockPos );
						mousePos	= _ObjectFitInside( mousePos );
						mousePos.z	= -2.0f;
						this.m_pTouchObject.transform.localPosition	= mousePos;
						
						// While moving an existing facility, the operation menu closes once the
						// drag starts.
						if( this.m_eState == State.ObjMove ) {
							//移動メニューを閉じる
							if( this.m_pOparationMenuObj.activeSelf == true ) {
								this.m_pOparationMenuObj.SetActive( false );
							}
						}
					}
				}
			} else if( this.m_pInputMng.GetState() == InputManager.State.Ended ) {

				// Only ObjMove places on release. Releasing on a valid cell calls
				// _DecideFacilityPos directly, while CreateObj always waits for OnBtn.
				if( this.m_eState == State.ObjMove ) {
					if( this.m_pTouchObject != null ) {
						FacilityBlockPos	buildingBlockPos;
						buildingBlockPos	= new FacilityBlockPos();
						
						Vector3 resultPos;
						Vector3 mousePos;
						Vector3 worldPos	= m_pInputMng.GetTouchPos();
						worldPos.z			= -m_vCameraPos.z;
						worldPos.y -= 40.0f;	// ドラッグ中と同じ補正をかけないと施設の移動が効かない
						mousePos	= Camera.main.ScreenToWorldPoint( worldPos );


						// 建物が置けるか確認と、建物を表示するポジションを求める.
						if( this.m_bCanNotMove == false ) {
							if( this.m_eEditMode == EditMode.Normal ) {
								if( this.m_pNewObjectBaseClass.IsBlockObject() ) {
									//移動できるかのブロック判定.
									bool uniqueFlag = false;
									if( bIgnore == false ) {
										if( this.m_pNewObjectBaseClass.GetFacilityType () == FacilityType.BlockStaircaseL || 
										    this.m_pNewObjectBaseClass.GetFacilityType () == FacilityType.BlockStaircaseR ){
											uniqueFlag = true;
										}
									}
									mousePos -= m_pTouchModelBaseClass.GetModelCenterPos();
									// Blocks take the cell found at release. For non-block
									// facilities, the cell written during the last drag frame is
									// the one placed.
									if( m_pMapMng.GetBuildingBlockPosFromMousePos( worldPos, m_pTouchModelBaseClass.GetBlockSize(), uniqueFlag, bIgnore, out resultPos, out buildingBlockPos ) ) {
										m_pTouchModelBaseClass.SetBlockPos( buildingBlockPos );
										return this._DecideFacilityPos( bIgnore );
									}

								} else {
									mousePos.y -= m_pTouchModelBaseClass.GetModelSize().y * 0.5f;
									if( m_pMapMng.GetBuildingMapPosFromMousePos( m_pNewObjectBaseClass.GetFacilityType(), worldPos, m_pTouchModelBaseClass.GetBlockSize(), bIgnore, out resultPos, out buildingBlockPos ) ) {
										return this._DecideFacilityPos( bIgnore );
									}
								}
							} else {
								if( this.m_pNewObjectBaseClass.IsBlockObject() ) {
									//移動できるかのブロック判定.
									bool uniqueFlag = false;
									if( bIgnore == false ) {
										if( this.m_pNewObjectBaseClass.GetFacilityType () == FacilityType.BlockStaircaseL || 
										    this.m_pNewObjectBaseClass.GetFacilityType () == FacilityType.BlockStaircaseR ){
											uniqueFlag = true;
										}
									}
									mousePos -= m_pTouchModelBaseClass.GetModelCenterPos();
									if( m_pMapMng.GetBuildingBlockPosFromMousePos( worldPos, m_pTouchModelBaseClass.GetBlockSize(), uniqueFlag, bIgnore, out resultPos, out buildingBlockPos ) ) {
										m_pTouchModelBaseClass.SetBlockPos( buildingBlockPos );
										return this._DecideFacilityPos( bIgnore );
									}

								} else {
									mousePos.y -= m_pTouchModelBaseClass.GetModelSize().y * 0.5f;
									if( m_pMapMng.GetBuildingMapPosFromMousePos( m_pNewObjectBaseClass.GetFacilityType(), worldPos, m_pTouchModelBaseClass.GetBlockSize(), bIgnore, out resultPos, out buildingBlockPos ) ) {
										return this._DecideFacilityPos( bIgnore );
									}
								}
							} 
						}
					}
				}

				// 施設以外をタッチした場合は元に戻す.
				if( !this.m_pInputMng.IsTouchGUI() && this.m_pTouchObject == null && this.m_eCameraState == MapEditorCameraState.None && this.m_eState == State.ObjMove ) {
					return this._ReturnFacilityPos();
				}
			}
		}
		else if( this.m_pInputMng.IsTouch() && this.m_pInputMng.GetState() == InputManager.State.Ended ) {

			// For locked facilities the Begin branch never runs, so m_pTouchObject stays null. Any
			// release off the GUI with the camera idle then puts the facility back.
			if( !m_pInputMng.IsTouchGUI() && this.m_pTouchObject == null && this.m_eCameraState == MapEditorCameraState.None ) {
				return this._ReturnFacilityPos();
			}
		}

		return false;
	}

	// 施設の配置を確定する
	private bool _DecideFacilityPos( bool bIgnore )
	{
		// 無し
		m_eSelectButton	= TouchObject.None;

		// 積段間口制限
		if( this.m_pNewObjectBaseClass.IsBlockObject() ) {
			// Each rejection below returns false with the facility still lifted and the state
			// unchanged, so the user can keep dragging. Rows above m_iLimit are refused first.
			FacilityBlockPos	blockPos	= this.m_pNewObjectBaseClass.GetBlockPos();
			
			// 制限チェック
			if( this.m_iLimit < blockPos.y ) {
				this.m_pMessageBoxMng.InitMessage( m_pMsg.GetText( Msg.DLG_CREATE_BLOCK_LIMIT ) );
				// 建物属するの待つ
				return false;
			}

			// 積段チェック
			if( m_pMapMng.IsBlockTypeBlockOnly( this.m_pNewObjectBaseClass.GetFacilityType() ) && !m_pMapMng.CheckToBlockStaircase( blockPos.y ) ) {
				// A plain block on a row where CheckToBlockStaircase fails is checked against the
				// row below. An occupied cell under its width rejects the drop. Otherwise a level
				// 0 FacilityStart child is attached as a staircase, the block becomes
				// BlockStaircaseL, the message box is shown, and placement continues.
				int[,]	pFctTable;
				bool	bStair	= false;
				
				pFctTable	= this.m_pMapMng.GetFacilityTable();

				if( this.m_pTouchModelBaseClass != null ) {
					for( int i = 0; i < this.m_pTouchModelBaseClass.GetBlockSize(); ++i )
					{
						// 範囲外
						if( m_pNewObjectBaseClass.GetBlockPos().y <= 0 ) {
							// Cells without a row below (y ≤ 0) or off the map are skipped in this
							// check.
							continue;
						}
						if( m_pNewObjectBaseClass.GetBlockPos().y >= m_pMapMng.GetWorldBlockHeightNum() ) {
							continue;
						}
						if( m_pNewObjectBaseClass.GetBlockPos().x >= m_pMapMng.GetWorldBlockWidthNum() ) {
							continue;
						}
						
						if( pFctTable[ m_pNewObjectBaseClass.GetBlockPos().y - 1, m_pNewObjectBaseClass.GetBlockPos().x + i ] == 0 ) {
							continue;
						}
						
						// 積めない
						bStair	= true;
					}

					if( bStair ) {
						// 作れない
						this.m_pMessageBoxMng.InitMessage( m_pMsg.GetText( Msg.DLG_CREATE_ERROR ) );
						// 建物属するの待つ
						return false;
					}
				}

				// 階段なら作る
				GameObject obj						= MapManager.Instance.CreateFacility( 0.0f, 0.0f, FacilityType.FacilityStart, 0, true, false );
				obj.name						= "Staircase";
				obj.transform.parent			= m_pNewObjectBaseClass.transform;
				obj.transform.localPosition		= new Vector3( 0f, -11f, -1f );
				obj.transform.localScale		= new Vector3( 1f, 1f, 1f );
				obj.GetComponent< FacilityBaseClass >().InitFacility();
				obj.GetComponent< FacilityBaseClass >().InitEditMode();
				obj.GetComponent< FacilityBaseClass >().SetCollider( false );
				m_pNewObject.GetComponent< FacilityBaseClass >().SetFacilityType( FacilityType.BlockStaircaseL );
				m_pNewObject.GetComponent< FacilityBaseClass >().SetBlockType( FacilityType.BlockStaircaseL );
				this.m_pMessageBoxMng.InitMessage( m_pMsg.GetText( Msg.DLG_CREATE_ERROR ) );

			}

			// 階段を外している状態で移動したときにBlockだと勝手に追加調整ブロックが復活するの防ぐ分
			// 例:施設[2] 調整ブロック[1] 施設[3] 調整ブロック[2] 施設[2]みたいなマップを作って
			// 階段無しの施設[3]以外を上に持ってって確定押すのを繰り返すと調整ブロックが増え、施設が重なる
			if( m_eState == State.ObjMove && blockPos.y != m_sOldBlockPos.y && m_pMapMng.IsBlockType( m_pNewObjectBaseClass.GetFacilityType() ) && 
			    (!m_pMapMng.CheckToBlockStaircase( m_sOldBlockPos.y ) && m_pMapMng.CheckToBlock( m_sOldBlockPos.y ))) {
				this.m_pMessageBoxMng.InitMessage( m_pMsg.GetText( Msg.DLG_CREATE_ERROR ) );
				// 建物属するの待つ
				return false;
			}
		}

		// 移動チェック.
		if( m_pNewObjectBaseClass != null ) {
			m_pNewObjectBaseClass.SetBlackColor( 0.0f );
		}
		
		System.DateTime	tCompleteDate	= m_pNewObjectBaseClass.GetCompleteDate();
		
		// ブロックオブジェクトなら周りのゲタを整理.
		if( this.m_pMapMng.IsBlockType( this.m_pNewObjectBaseClass.GetFacilityType() ) ) {
			if( this.m_eState == State.CreateObj ) {
				FacilityBlockPos blockPos = m_pNewObjectBaseClass.GetBlockPos();
				this.m_pMapMng.DeleteRainbowBridgeBlock( blockPos.y );
			} else {
				FacilityBlockPos blockPos = m_pNewObjectBaseClass.GetBlockPos();
				this.m_pMapMng.DeleteRainbowBridgeBlock( m_sOldBlockPos.y );
				this.m_pMapMng.DeleteRainbowBridgeBlock( blockPos.y );
			}
		}
		
		// 一時テーブルから撤去.
		this.m_pMapMng.DeleteFacility( this.m_pNewObject, false );
		
		// きれいに置いた.
		GameObject			sTemp			= this.m_pNewObject;
		// MapManager creates a fresh facility from the lifted object. sTemp keeps the old object
		// until its data has been transferred and it can be destroyed.
		FacilityBaseClass	pTempBaseClass	= this.m_pMapMng.CreateFacility( this.m_pNewObject, bIgnore );
		
		pTempBaseClass.InitFacility();
		pTempBaseClass.InitEditMode();
		pTempBaseClass.SetGroupMask( 1 );	//0→1に変更
		
		// テーブル更新.
		this.m_pMapMng.CreateFaciiltyTable();
		
		// 編集データも反映.
		if( this.m_eState == State.CreateObj ) {
			
			if( this.m_bStorageMenu ) {
				// ストレージから出した施設は、ストレージのデータを引き継ぐ
				pTempBaseClass.DataTransfer( this.m_pNewObjectBaseClass );
			}
			
		} else if( this.m_eState == State.ObjMove ) {
			
			// 施設の状態を引き継ぐ
			pTempBaseClass.DataTransfer( this.m_pNewObjectBaseClass );
		}

		pTempBaseClass.InitConstructior( SceneMode.MapFullEditor, m_pGlobalVal.GetNowTime() );
		
		//装飾効果の終了時を調整する
		if( (m_pMapMng.IsFacilityDecoType( pTempBaseClass.GetFacilityType() )) && (m_eState == State.CreateObj) && !m_bStorageMenu ) {
			pTempBaseClass.SetDecoEffectTime ();
		} else if(  (m_pMapMng.IsFacilityDecoType( pTempBaseClass.GetFacilityType() )) && m_bStorageMenu ) {
			pTempBaseClass.SetDecoEffectTime (m_tStorageFctTime);
		}
		
		//除去ブロック生成（なおせよタイプ）
		if( (m_pMapMng.IsRemovalObstacleType( pTempBaseClass.GetFacilityType() )) && (m_pMapMng.IsRemovalObstacleEnd( pTempBaseClass, false )) ) {
			m_pMapMng.CreateRemovalObstacleEnd( pTempBaseClass );
		}
		
		//記念碑の場合
		if( pTempBaseClass.IsMonumentObject () && m_bStorageMenu ) {
			MonumentClass pMonument = (MonumentClass)pTempBaseClass;
			pMonument.SetMonumentType( this.m_eStorageMonument );
			pMonument.SetMonumentBall();
			pMonument.SetEndTime( this.m_tStorageFctTime );
		}
		
		//各種初期化.
		this.m_pNewObjectBaseClass.DeleteZocModel();
		this.m_pNewObject = null;
		this.m_pNewObjectBaseClass = null;
		this.m_pNewObjectArrow.transform.parent = null;
		this.m_pNewObjectXmark.transform.parent = null;

		this.m_strOldFacilityJsonString = null;
		
		// 元のオブジェを削除
		Destroy( sTemp );
		
		//施設を再設置する前にブロック上に設置されていた除去障害物を削除しておく（Doneのメッセージは受け取らないと処理されないためここで処理）
		m_pMapMng.BlockOnRemovalObstacle();
		
		// 虹橋の土台は常に加えておく
		if( m_eState == State.CreateObj ) {
			FacilityBlockPos blockPos02 = pTempBaseClass.GetBlockPos();
			
			// 通常配置モード【虹橋の土台を生成する】
			if( this.m_eEditMode == EditMode.Normal ) {
				m_pMapMng.CreateRainbowBridgeBlock( blockPos02.y );
			}
		} else {
			FacilityBlockPos blockPos02 = pTempBaseClass.GetBlockPos();
			
			// 通常配置モード【虹橋の土台を生成する】
			if( this.m_eEditMode == EditMode.Normal ) {
				m_pMapMng.CreateRainbowBridgeBlock( m_sOldBlockPos.y );
				m_pMapMng.CreateRainbowBridgeBlock( blockPos02.y );
			}
		}
		
		m_pOparationMenuMng.SetMenuMode( OperationMenuMode.None );
		this.m_pOparationMenuMng.SetFacilityName( null );
		this.m_pOparationMenuObj.BroadcastMessage( "inuOnResetMessage", SendMessageOptions.DontRequireReceiver );
		this.m_pOparationMenuObj.SetActive( false );
		
		// ベースオブジェクトに戻す.
		if( !this.m_bStorageMenu ) {
			this.m_pInfomationUiObj.SetActive( true );
			this.m_pTopMenuObj.SetActive( true );
		} else {

			// ストレージリストから外す
			this.SubFacilityStorageList( this.m_pSelectStorageFacility );
			
			Destroy( this.m_pSelectStorageFacility.gameObject );
			this.m_pSelectStorageFacility = null;

		}

		//移動矢印と×印を非表示にする
		this.m_pNewObjectArrow.SetActive( false );
		this.m_pNewObjectXmark.SetActive( false );

		//移動侵犯オブジェクトを非表示にする
		this.m_pStageLimitObj.SetActive( false );

		//横幅制限オブジェクトを非表示にする
		this.m_pWidthLimitObj.SetActive( false );

		// 音
		SoundManager.Instance.PlaySE ( SE_LIST.SYS_EDHIT_CANCEL, false );

		//移動範囲枠を削除する
		//移動範囲、横幅制限オブジェを消す
		this.m_pMapMng.DispAttackZoc( false );
		this.m_pMapMng.ReleaseAttackZoneZoc ();
		
		// Side blocks are rebuilt at the new and old rows and at the row below each.
		if (pTempBaseClass.IsBlockObject ()) {
			//横幅制限の数値を再取得する
			this.m_pMapMng.CreateSideBlock( pTempBaseClass.GetBlockPos().y );	//サイドブロックを再生成する
			this.m_pMapMng.CreateSideBlock( pTempBaseClass.GetBlockPos().y - 1 );
			this.m_pMapMng.CreateSideBlock( this.m_sOldBlockPos.y );	//サイドブロックを再生成する
			this.m_pMapMng.CreateSideBlock( this.m_sOldBlockPos.y - 1 );
		}
		
		//ZOCを更新する（青い線）
		int iZocY01, iZocY02;
		
		// Blocks refresh the ZOC and table rows below themselves, and other facilities refresh
		// their own rows. For example, a block moved from row 4 to row 6 updates rows 3 and 5.
		if (pTempBaseClass.IsBlockObject ()) {
			iZocY01 = pTempBaseClass.GetBlockPos().y - 1;
			iZocY02 = this.m_sOldBlockPos.y - 1;
		} else {
			iZocY01 = pTempBaseClass.GetBlockPos().y;
			iZocY02 = this.m_sOldBlockPos.y;
		}
		
		//ZOC更新
		this.m_pMapMng.UpdateZocTable( iZocY02, false );
		this.m_pMapMng.UpdateZocTable( iZocY01, false );
		
		//ZOCを表示する
		this.m_iDispZocTime	= 90;
		this.m_pMapMng.DispZoc( true );
		
		//建築物の設置した後更新を行う
		this.m_pMapMng.UpdateTable( iZocY02 );
		this.m_pMapMng.UpdateTable( iZocY01 );
		
		//装飾エフェクトの表示
		this.m_pMapMng.InitDecoEffect ();
		this.m_pMapMng.SetDecoEffect ();

		//施設のアップグレードアイコン更新
		m_pMapMng.UpdateFacilityUpgradeIcon ();

		//ストレージから送り出された施設はストレージメニューを表示する
		if( this.m_bStorageMenu ) {
			if( 0 < this.m_pGlobalVal.GetStorageItemNum() ) {
				this.m_pStorageMenuObj.SetActive( true );
				this.m_pStorageMenuMng.Initialize( this );
				
			} else {
				this.m_pInfomationUiObj.SetActive( true );
				this.m_pTopMenuObj.SetActive( true );
			
				// ストレージ開いてたフラグ下ろす
				this.m_bStorageMenu = false;
			}
		}
		
		//バッジ値の更新
		this.UpdateBadgeValue();

		// ステート変更
		m_eState = State.SelectEnd;
		
		return false;
	}

	// 施設を元の位置に戻す
	private bool _ReturnFacilityPos()
	{
		// Cancels the edit. In ObjMove the facility is rebuilt at its saved position and cell with
		// its data. In CreateObj the copy from storage is simply destroyed, and the stored entry
		// stays in the list.
		FacilityBaseClass	pTempBaseClass	= null;

		// タッチしたオブジェクトを戻す.
		if( this.m_pNewObjectBaseClass ) {
			this.m_pNewObjectBaseClass.SetBlackColor( 0.0f );
		}

		// ZOCをはずす
		this.m_pNewObjectBaseClass.ReleaseAttackZoneZoc();

		// 元のオブジェを削除.
		this.m_pMapMng.DeleteFacility( this.m_pNewObject, false );

		// 影のオブジェを戻す.
		if( m_vOldBlockWorldPos.x != this.m_pNewObject.transform.localPosition.x || m_vOldBlockWorldPos.y != this.m_pNewObject.transform.localPosition.y ) {
			// 音
			SoundManager.Instance.PlaySE ( SE_LIST.SYS_EDHIT_CANCEL, false );
		} else {
			// 音
			SoundManager.Instance.PlaySE ( SE_LIST.SYS_CANCEL, false );
		}
		if( m_eState == State.ObjMove ) {


			this.m_pNewObject.transform.localPosition	= m_vOldBlockWorldPos;
			this.m_pNewObjectBaseClass.SetBlockPos( m_sOldBlockPos );

			// ベースオブジェに戻す.
			pTempBaseClass	= m_pMapMng.CreateFacility( this.m_pNewObject, m_eEditMode == EditMode.Free );
			
			pTempBaseClass.InitFacility();
			pTempBaseClass.InitEditMode();
			pTempBaseClass.SetGroupMask( 1 );	//0→1に変更
			pTempBaseClass.DataTransfer( this.m_pNewObjectBaseClass );


			pTempBaseClass.InitConstructior( SceneMode.MapFullEditor, m_pGlobalVal.GetNowTime() );
			if( (m_pMapMng.IsRemovalObstacleType( pTempBaseClass.GetFacilityType() )) && (m_pMapMng.IsRemovalObstacleEnd( pTempBaseClass, false )) ) {
				m_pMapMng.CreateRemovalObstacleEnd( pTempBaseClass );
			}
		}

		this.m_pNewObjectBaseClass.DeleteZocModel();
		Destroy( this.m_pNewObject );
		this.m_pNewObject = null;
		this.m_pNewObjectBaseClass = null;
		this.m_pNewObjectArrow.transform.parent = null;
		this.m_pNewObjectXmark.transform.parent = null;

		this.m_strOldFacilityJsonString = null;
	
		//いったん施設を待機状態に戻す前に、ブロック上に設置されているものを除去障害物にする
		m_pMapMng.BlockOnRemovalObstacle();
	
		// 編集管理もどす.
		m_pOparationMenuMng.SetMenuMode( OperationMenuMode.None );
		this.m_pOparationMenuMng.SetFacilityName( null );
		this.m_pOparationMenuObj.BroadcastMessage( "inuOnResetMessage", SendMessageOptions.DontRequireReceiver );
		this.m_pOparationMenuObj.SetActive( false );

		
	
		// If storage mode is still on, the storage menu reopens instead of the top menu.
		if( !this.m_bStorageMenu ) {
			this.m_pInfomationUiObj.SetActive( true );
			this.m_pTopMenuObj.SetActive( true );
		} else {
			this.m_pStorageMenuObj.SetActive( true );
			this.m_pStorageMenuMng.Initialize( this );
		}
	
		this.m_pNewObjectArrow.SetActive( false );
		this.m_pNewObjectXmark.SetActive( false );
	
		//移動範囲オブジェクトを非表示にする
		this.m_pStageLimitObj.SetActive( false );
	
		//横幅制限オブジェクトを非表示にする
		this.m_pWidthLimitObj.SetActive( false );
	
		//移動範囲枠を削除する
		//移動範囲、横幅制限オブジェを消す
		this.m_pMapMng.DispAttackZoc( false );
		this.m_pMapMng.ReleaseAttackZoneZoc ();
	
		// 虹橋の土台は常に加えておく
		if( this.m_eEditMode == EditMode.Normal ) {
			m_pMapMng.DeleteRainbowBridgeBlock( m_sOldBlockPos.y );
			m_pMapMng.CreateRainbowBridgeBlock( m_sOldBlockPos.y );
			
			this.m_pMapMng.CreateSideBlock( this.m_sOldBlockPos.y );
			this.m_pMapMng.CreateSideBlock( this.m_sOldBlockPos.y - 1 );
		}
		
		//装飾エフェクトの再表示
		this.m_pMapMng.InitDecoEffect();
		this.m_pMapMng.SetDecoEffect ();
		
		//バッジ値の更新
		this.UpdateBadgeValue();

		// ステート変更
		m_eState = State.SelectEnd;
		
		return false;
	}

	// カメラ操作
	private bool _UpdateCameraControl()
	{
		// 施設を掴んでいる間はカメラを動かさない
		if( this.m_pTouchObject ) {
			return false;
		}

		bool	bMove	= false;
		Vector3	vMove;
		vMove	= new Vector3();

		if( !m_pInputMng.IsTouchGUI() && m_pInputMng.IsTouch() ) {
			if( m_pInputMng.GetState() == InputManager.State.Begin ) {
				// A new touch records its screen position and the world point under it as the pan
				// origin.
				m_vOldTouchPos		= m_pInputMng.GetTouchPos();
				m_vOldTouchPos.z	= -m_vCameraPos.z;
				m_vTempCameraPos	= Camera.main.ScreenToWorldPoint( m_vOldTouchPos );
			} else if( m_pInputMng.GetState() == InputManager.State.Moved ) {
				if( m_eCameraState == MapEditorCameraState.None ) {
					Vector3	vTouchPos	= m_pInputMng.GetTouchPos();
					vTouchPos.z			= -m_vCameraPos.z;

					// 一定以上動いたらカメラ移動開始
					if( !m_pGlobalVal.CheckVector3( m_vOldTouchPos, vTouchPos, 10.0f ) ) {
						m_pTouchObject			= null;
						m_pTouchModelBaseClass	= null;
						m_eCameraState			= MapEditorCameraState.CameraMove;
					}
				}

				if( m_eCameraState == MapEditorCameraState.CameraMove ) {
					Vector3	vTouchPos	= m_pInputMng.GetTouchPos();
					vTouchPos.z			= -m_vCameraPos.z;
					Vector3	vWorldPos	= Camera.main.ScreenToWorldPoint( vTouchPos );
					// The camera moves by 0.75 of the gap between the start point and the current
					// world point. For example, a start at x = 5 and a finger at x = 1 move the
					// camera by +3 that frame.
					vMove	= (m_vTempCameraPos - vWorldPos) * 0.75f;
					vMove.z	= 0.0f;
					bMove	= true;
				}
			} else if( m_pInputMng.GetState() == InputManager.State.Ended ) {
				if( m_eCameraState == MapEditorCameraState.CameraMove || m_eCameraState == MapEditorCameraState.CameraPinch ) {
					// The rest position and size are refreshed only after a pan or pinch, and the
					// next pan and pinch use them as their base.
					m_vCameraPos	= Camera.main.transform.position;
					m_fOrthoSize	= Camera.main.orthographicSize;
				}
				m_eCameraState	= MapEditorCameraState.None;
			} else if( m_pInputMng.GetState() == InputManager.State.Pinch ) {
				m_eCameraState			= MapEditorCameraState.CameraPinch;
				m_pTouchObject			= null;
				m_pTouchModelBaseClass	= null;

				// The pinch scales the saved size. A base of 30 with a pinch value of 0.5 gives
				// 15.
				float	fSize	= m_fOrthoSize * m_pInputMng.GetPinchValue();
				if( Camera.main.orthographicSize >= fSize ) {
					vMove.y	= vMove.y * 1.5f;
				}
				Camera.main.orthographicSize	= fSize;
				bMove	= true;
			}
		}

		// ズームの下限
		if( Camera.main.orthographicSize < 15.0f ) {
			Camera.main.orthographicSize += 0.25f;
			if( Camera.main.orthographicSize < 12.0f ) {
				Camera.main.orthographicSize = 12.0f;
			}
		}

		// ズームの上限
		if( Camera.main.orthographicSize >= 50.0f ) {
			Camera.main.orthographicSize -= 0.5f;
			if( Camera.main.orthographicSize > 57.0f ) {
				Camera.main.orthographicSize = 57.0f;
			}
		}

		if( bMove ) {
			Vector3	vPos			= Camera.main.transform.position + vMove;
			float	fRateX			= 1.0f;
			float	fRateY			= 1.0f;
			float	fLimitX			= 52.0f;
			float	fLimitTop		= 110.0f;
			float	fLimitBottom	= 0.0f;
			float	fScreenRate		= 1.0f;

			// 4:3 の画面は横の移動範囲を広げる
			if( (Screen.width == 2048 && Screen.height == 1536) || (Screen.width == 1024 && Screen.height == 768) ) {
				fScreenRate	= 1.3f;
			}

			// At size 20: rateX = 1 + (1 − 20/30) ≈ 1.33, so the x limit is about 69.3, and the
			// top limit is 110 + 19 × 0.75 = 124.25. At size 40 on other screens: rateX ≈ 0.67,
			// the x limit is about 34.7, the top is 102 and the bottom is 8. Size exactly 30 keeps
			// 52, 110 and 0.
			if( Camera.main.orthographicSize < 30.0f ) {
				fRateX		= 1.0f + (1.0f - Camera.main.orthographicSize / 30.0f);
				fRateY		= 15.0f / Camera.main.orthographicSize;
				fLimitX		*= fRateX;
				fLimitTop	+= 19.0f * fRateY;
			} else if( Camera.main.orthographicSize > 30.0f ) {
				fRateX			= 1.0f + (fScreenRate - Camera.main.orthographicSize / 30.0f);
				fRateY			= (Camera.main.orthographicSize - 30.0f) / 20.0f;
				fLimitX			*= fRateX;
				fLimitTop		-= 16.0f * fRateY;
				fLimitBottom	= 16.0f * fRateY;
			}

			if( vPos.x < -fLimitX ) {
				vPos.x = -fLimitX;
			}
			if( vPos.x > fLimitX ) {
				vPos.x = fLimitX;
			}
			if( vPos.y < fLimitBottom ) {
				vPos.y = fLimitBottom;
			}
			if( vPos.y > fLimitTop ) {
				vPos.y = fLimitTop;
			}

			Camera.main.transform.position	= vPos;

			// 背景のスクロール
			m_pMountainObj.transform.localPosition	= new Vector3( Camera.main.transform.position.x * 0.2f, 0.0f, 30.0f );
			m_pSkyObj.transform.localPosition		= new Vector3( Camera.main.transform.position.x * 0.3f, 0.0f, 40.0f );
		}

		return false;
	}

	// 引数worldPosは画面座標系
	private Vector3 _ObjectFitInside( Vector3 worldPos )
	{
		// マップ内収まる処理入れたい
		FacilityBlockPos loop = new FacilityBlockPos(0, 0);	// 走査用

		// Clamps x between the world x of cells (0,0) and (width − 1, 0). The y and z values pass
		// through unchanged.
		Vector3 topLeft = m_pMapMng.GetBlockPoint2WorldPos(loop);	// マップ左上
		// スクリーン位置をワールド座標に
		if( worldPos.x < topLeft.x ) {
			worldPos.x = topLeft.x;
		}

		loop = new FacilityBlockPos(m_pMapMng.GetWorldBlockWidthNum() - 1, 0);
		Vector3 topRight = m_pMapMng.GetBlockPoint2WorldPos( loop );	// マップ右上
		if( topRight.x < worldPos.x ) {
			worldPos.x = topRight.x;
		}

		return worldPos;
	}

	// プレイヤーデータセーブ取得リクエスト
	private void _ServerPlayerDataDownload()
	{
		// Starts the request. _ServerPlayerDataDownloadProc then polls it each frame.
		this.m_pPlayerSaveDataDownloadProc	= new PlayerSaveDataDownloadProc();
		this.m_pPlayerSaveDataDownloadProc.ServerPlayerDataDownload();
	}

	// サーバーにプレイヤーデータセーブ取得処理
	private bool _ServerPlayerDataDownloadProc()
	{
		// Polled once per frame. Success requires no error flag and the error code "0000". The
		// player info is then stored and the download object dropped.
		this.m_pPlayerSaveDataDownloadProc.Proc();
		if( !this.m_pPlayerSaveDataDownloadProc.IsEnd() )
		{
			return false;
		}

		if( this.m_pPlayerSaveDataDownloadProc.IsError() || this.m_pPlayerSaveDataDownloadProc.GetErrorCode() != "0000" )
		{
			// エラーダイアログ表示
			GlobalVariable.Instance.ShowErrorDialog( this.m_pPlayerSaveDataDownloadProc.GetErrorCode() );

			m_eState = State.Error;
			return false;
		}

		GlobalVariable.Instance.SetPlayerInfo( this.m_pPlayerSaveDataDownloadProc.GetPlayerSaveData() );

		this.m_pPlayerSaveDataDownloadProc = null;

		return true;
	}



	//ストレージリストを取得する
	public List< FacilityBaseClass > GetFacilityStorageList()
	{
		// Returns the field itself, which is null until _Initialize creates it.
		return m_pFacilityStorageList;
	}
	public void AddFacilityStorageList (FacilityBaseClass pFacility)
	{
		// The entry is parked at x −8000 and block cell (65535, 65535), off the visible map and
		// outside every table range. The badge is not updated here, and adding the same facility
		// twice adds it twice.
		FacilityBlockPos remove_pos = new FacilityBlockPos( 65535, 65535 );
		m_pFacilityStorageList.Add (pFacility);
		pFacility.SetPosition (new Vector3(-8000,0,0));
		pFacility.SetBlockPos (remove_pos);
	}
	public void SubFacilityStorageList (FacilityBaseClass pFacility)
	{
		// Removes the facility from the list without touching its GameObject.
		m_pFacilityStorageList.Remove (pFacility);
	}

	//ストレージモードを終了する
	private void _CloseMenuWindow()
	{
		// Ends storage mode. A still-lifted object is re-created at its saved cell. If its JSON
		// differs from the pick-up snapshot, an UPDATE is queued for auto upload, plus player,
		// unit or magic data for the listed facility types. The menus are then reset and the state
		// returns to Standby.
		FacilityBaseClass	newFacility = null;
		
		// タッチしたオブジェクトを戻す.
		if( this.m_pNewObjectBaseClass ) {
			this.m_pNewObjectBaseClass.SetBlackColor( 0.0f );
		}

		if( this.m_pNewObject && this.m_pNewObjectBaseClass ) {
			// 元のオブジェを削除.
			this.m_pMapMng.DeleteFacility( this.m_pNewObject, false );
			
			// ベースオブジェに戻す.
			this.m_pNewObject.transform.localPosition	= m_vOldBlockWorldPos;
			this.m_pNewObjectBaseClass.SetBlockPos( m_sOldBlockPos );
			newFacility = m_pMapMng.CreateFacility( this.m_pNewObject, true );
			if( newFacility != null )
			{
				newFacility.InitFacility();
				newFacility.InitEditMode();
				newFacility.SetGroupMask( 1 );	//0→1に変更
				newFacility.DataTransfer( this.m_pNewObjectBaseClass );

				// 比較文字列が違ったら.
				string value = newFacility.ToJsonString();
				// Only facilities whose serialized state changed are queued, so an unchanged close
				// uploads nothing.
				if( m_strOldFacilityJsonString != value ) {
						m_pAutoUploadProc.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_sOldBlockPos, newFacility );

						// 関連するデータをアップロードキューに積む.
						if( newFacility.GetFacilityType() == FacilityType.GoldPomp || newFacility.GetFacilityType() == FacilityType.ManaPomp ) {
							// 採掘系をアップロードキューに積む.
							m_pAutoUploadProc.AddSyncPlayerSaveData();
						}

						if( newFacility.GetFacilityType() == FacilityType.Inn || newFacility.GetFacilityType() == FacilityType.GuardCamp || newFacility.GetFacilityType() == FacilityType.HeroBase || newFacility.GetFacilityType() == FacilityType.Training ) {
							// 宿屋をアップロードキューに積む.
							m_pAutoUploadProc.AddSyncPlayerSaveData();
							m_pAutoUploadProc.AddSyncUnitSaveData();
						}
						
						if( newFacility.GetFacilityType() == FacilityType.MagicLabo ) {
							// 魔法工房をアップロードキューに積む.
							m_pAutoUploadProc.AddSyncPlayerSaveData();
							m_pAutoUploadProc.AddSyncMagicSaveData();
						}

						// 訓練場をアップロードキューに積む.
						if( newFacility.GetFacilityType() == FacilityType.Training ) {
							m_pAutoUploadProc.AddSyncPlayerSaveData();
							m_pAutoUploadProc.AddSyncMagicSaveData();
						}
				}
				
				m_pNewObjectBaseClass.DeleteZocModel();
				
				Destroy( m_pNewObject );
			}

			// 除去タイプだったら.
			if( (m_pMapMng.IsRemovalObstacleType( newFacility.GetFacilityType() )) && (m_pMapMng.IsRemovalObstacleEnd( newFacility, false )) ) {
				m_pMapMng.CreateRemovalObstacleEnd( newFacility );
			}
		}

		m_pNewObject = null;
		m_pNewObjectBaseClass = null;
		m_pNewObjectArrow.transform.parent = null;
		m_pNewObjectXmark.transform.parent = null;

		m_strOldFacilityJsonString= null;
		
		//いったん施設を待機状態に戻す前に、ブロック上に設置されているものを除去障害物にする
		m_pMapMng.BlockOnRemovalObstacle();

		// 編集管理もどす.
		m_pOparationMenuMng.SetFacilityName( null );
		this.m_pOparationMenuObj.BroadcastMessage( "inuOnResetMessage", SendMessageOptions.DontRequireReceiver );
		
		// 全部閉じる
		this._MenuAllDispOFF();

		this.m_pInfomationUiObj.SetActive( true );
		this.m_pTopMenuObj.SetActive( true );
		
		this.m_pInfomationMenuMng.Reflesh ();
		
		//移動範囲枠を削除する
		//移動範囲、横幅制限オブジェを消す
		this.m_pMapMng.DispAttackZoc( false );
		this.m_pMapMng.ReleaseAttackZoneZoc ();

		// Restored blocks rebuild the side blocks at their row and the row below, and rebuild
		// bridge blocks in Normal mode.
		if( null != newFacility && newFacility.IsBlockObject() ) {
			// サイドブロック生成
			this.m_pMapMng.CreateSideBlock( newFacility.GetBlockPos().y );
			this.m_pMapMng.CreateSideBlock( newFacility.GetBlockPos().y - 1 );

			if( this.m_eEditMode == EditMode.Normal ) {
				FacilityBlockPos blockPos = newFacility.GetBlockPos();
				this.m_pMapMng.DeleteRainbowBridgeBlock( blockPos.y );
				this.m_pMapMng.CreateRainbowBridgeBlock( blockPos.y );
			}
		}

		//移動矢印と×印を非表示にする
		this.m_pNewObjectArrow.SetActive( false );
		this.m_pNewObjectXmark.SetActive( false );
		
		//移動侵犯オブジェクトを非表示にする
		this.m_pStageLimitObj.SetActive( false );
		
		//横幅制限オブジェクトを非表示にする
		this.m_pWidthLimitObj.SetActive( false );
		
		// ステート変更
		m_eState = State.Standby;
		return;
		
	}
	
	//メニュー情報を非表示に設定する
	private void _MenuAllDispOFF()
	{
		// Hides the top, operation and storage menus and clears the operation menu's facility
		// name.
		m_pTopMenuObj.SetActive(false);
		m_pOparationMenuObj.SetActive (false);
		m_pStorageMenuObj.SetActive(false);
		this.m_pOparationMenuMng.SetFacilityName (null);
	}
	
	// フェードイン.
	private void _StartTransitionIn()
	{
		// The Fade case waits for this transition before leaving the scene.
		m_pFadeMng.StartTransitionIn();
	}

	//バッジ値の更新
	public void UpdateBadgeValue()
	{
		// The badge shows the number of entries in the storage list, so callers refresh it after
		// the list changes.
		m_pStorageBadgeBtn.Initialize( this.m_pFacilityStorageList.Count );
	}

	// 設置範囲を示すテキストと画像を設定.
	public void SetStageLimit()
	{
		// Computes the allowed row count from the hero's maximum value. The limit panel is shown
		// only when the world has more rows than allowed, with texts for up to three rows from the
		// limit upward. For example, with 10 rows and a limit of 7, texts are set for rows 7, 8
		// and 9. The result also becomes m_iLimit for _DecideFacilityPos.
		int			iLevel;
		int			iLimit	= 0;
		int			iPoint;
		float		fHeight;
		bool		bDisp	= true;

		// 工事が終わっている施設のみで計算する.
		iLevel	= m_pGlobalVal.GetHeroValue().GetMaxValue();

		// 設置間口.
		iLimit	= this.m_pFacilityItemMng.GetStageLimit( iLevel );

		// 設置中を配慮する.
		iPoint	= this.m_pFacilityItemMng.GetStagePoint( iLevel );

		// 設置段数.
		int			iStageNum	= this.m_pMapMng.GetWorldBlockHeightNum();

		// オーバーしない場合は表示しない.
		if( iStageNum <= iLimit ) {
			bDisp	= false;
		}

		fHeight	= this.m_pMapMng.GetBlockHeight() * iLimit;
		m_pStageLimitObj.SetActive( bDisp );
		m_pStageLimitMng.Initalize( fHeight );

		if( bDisp ) {
			for( int k = 0 ; k < 3  ; ++k ) {
				if( k == 0 ) {
					fHeight = this.m_pMapMng.GetBlockHeight() * iLimit;
				}

				if( (iLimit + k) < iStageNum ) {
					m_pStageLimitMng.SetText( k, this.m_pFacilityItemMng.GetStageLimitFromHeight( iLimit + k ).ToString() );
				}
			}
		}

		// Init.
		m_iLimit	= iLimit;

		// 横幅制限オブジェクトを表示する
		this.m_pWidthLimitObj.SetActive( true );
		this.m_pWidthLimitMng.Initialize();
	}

	// ボタン押下.
	public void InuOnButtonClick( GameObject go )
	{
		// A linear search matches the pressed GameObject against m_pButtonList. An unknown object
		// sets None and plays no sound.
		int		iCnt	= (int)(TouchObject.Max);
		for( int i = 0 ; i < iCnt ; ++i ) {
			
			if( (GameObject)m_pButtonList[ i ] == go ) {
				
				m_eSelectButton	= (TouchObject)i;
				
				// 音
				SoundManager.Instance.PlaySE ( SE_LIST.SYS_ENTER, false );
				
				return;
			}
		}

		m_eSelectButton	= TouchObject.None;
	}


	#region 通常配置編集モード

	//ボタンのスプライトを変更する
	private void _ChangeEditBtnSprite(EditMode eNewMode) {
		// The two buttons always get opposite sprites, so exactly one appears selected.
		switch (eNewMode) {

		case EditMode.Normal:	//Normalが押された時
			//UIスプライトを変更する
			m_pButtonList[(int)TouchObject.NormalEditBtn].GetComponent<UISprite>().spriteName = "btn_0202";
			m_pButtonList[(int)TouchObject.FreeEditBtn].GetComponent<UISprite>().spriteName = "btn_0207";
			break;
		case EditMode.Free:	//Freeが押された時
			m_pButtonList[(int)TouchObject.NormalEditBtn].GetComponent<UISprite>().spriteName = "btn_0207";
			m_pButtonList[(int)TouchObject.FreeEditBtn].GetComponent<UISprite>().spriteName = "btn_0202";

			break;
		}
	}
	
	//フリー、通常のモードを切り替える
	private void _ChangeEditMode( EditMode eNewMode ) {
		// Normal lays bridge blocks across the whole map, and Free deletes them all. The mode
		// field changes only after the map has been updated.
		switch( eNewMode ) {
			
		case EditMode.Normal:
			//UIスプライトを変更する
			m_pButtonList[(int)TouchObject.NormalEditBtn].GetComponent<UISprite>().spriteName = "btn_0202";
			m_pButtonList[(int)TouchObject.FreeEditBtn].GetComponent<UISprite>().spriteName = "btn_0207";
			
			//平地ブロックを敷く
			m_pMapMng.CreateRainbowBridgeBlock();
			break;
		case EditMode.Free:
			//UIスプライトを変更する
			m_pButtonList[(int)TouchObject.NormalEditBtn].GetComponent<UISprite>().spriteName = "btn_0207";
			m_pButtonList[(int)TouchObject.FreeEditBtn].GetComponent<UISprite>().spriteName = "btn_0202";
			
			//敷いてある平地ブロックを全て削除する
			m_pMapMng.DeleteRainbowBridgeBlock();
			break;
		}
		this._ChangeEditBtnSprite (eNewMode);
		
		//編集モードを変更する
		m_eEditMode = eNewMode;
		
	}
	
	#endregion
}
