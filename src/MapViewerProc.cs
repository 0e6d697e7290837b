/*
 * Shows another player's map: it downloads that player's save data from the server, rebuilds the
 * map in viewer mode, and then lets the user pan and zoom the camera and tap facilities to open
 * their information menus. Update runs a state machine held in m_eState. None sends the
 * "profile_map" request and Download polls it. Load waits while the _Initialize coroutine builds
 * the map, and that coroutine alone moves the state on to FadeIn. Standby handles taps and camera
 * control, the menu states wait for their managers to close, and the exit and error paths release
 * resources before loading another scene. LateUpdate ticks effects, the map, the selected facility
 * and characters after every Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LitJson;

public class MapViewerProc : MonoBehaviour
{
	/// <summary>
	/// Each value is one case of Update's switch; Update advances at most one step per frame.
	/// </summary>
	public enum MapEditorState
	{
		None = 0,
		Download,
		Load,
		FadeIn,

		StandbyInit,
		StandbyWait,
		Standby,
		CameraMove,
		CameraPinch,
		FactoryInfomationMenuInit,
		FactoryInfomationMenu,
		HeroBaseInfoMenu,
        
		EndMessageInit,
		EndMessage,

		Error,
		ErrorFade,
		Fade,
		End,
	}

	/// <summary>
	/// Tracks whether the current touch has turned into a pan or a pinch. Standby's tap check runs
	/// before _UpdateCameraControl resets this to None on release, so lifting a finger after a pan
	/// or pinch never opens a menu.
	/// </summary>
	public enum MapEditorCameraState
	{
		None = 0,
		CameraMove,
		CameraPinch,
	}

	GlobalVariable m_pGlobalVal;		// グローバル
	InputManager m_pInputMng;           // インプットマネージャ
	MapManager m_pMapMng;               // マップマネージャ
	FadeManager m_pFadeMng;             // フェードマネージャ
	FacilityItemManager m_pFacilityItemMng;	// 施設アイテムマネージャ

	EffectManager m_pEffMng;            // エフェクトマネージャ
	NetworkManager m_pNetMng;           // ネットワークマネージャ
	ConnectionInfo m_pConnectInfo;		// サーバとの通信情報
	MessageManager m_pMsg;				// メッセージ管理

	FacilityAutoUpload m_pAutoUploadProc;	// 施設の自動アップロード処理

	MapEditorState m_eState;
	MapEditorCameraState m_eCameraState;
	/// <summary>
	/// Facility chosen by the last accepted tap; while it is set, LateUpdate calls Process on its
	/// base class every frame.
	/// </summary>
	GameObject m_pNewObject;				// 手に持った施設情報
	FacilityBaseClass m_pNewObjectBaseClass;

	/// <summary>
	/// While this is non-null, _UpdateCameraControl does no camera handling at all.
	/// </summary>
	GameObject m_pTouchObject;
	FacilityBaseClass m_pTouchModelBaseClass;


	RaycastHit m_Hit;
	/// <summary>
	/// Camera position at rest; its z also gives the depth used when converting touch points to
	/// world space.
	/// </summary>
	Vector3 m_vCameraPos;
	Vector3 m_vOldTouchPos;
	/// <summary>
	/// World point that was under the finger when the touch began; pan offsets are measured from
	/// it.
	/// </summary>
	Vector3 m_vTempCameraPos;
	/// <summary>
	/// Orthographic size at rest; a pinch scales this baseline, not the current size.
	/// </summary>
	float m_fOrthoSize;

	GameObject m_pMountainObj;			// 山
	GameObject m_pSkyObj;				// 空

	GameObject m_pInfomationUiObj;
	GameObject m_pDialogBoxObj;
	DialogBoxManager m_pDialogBoxMng;
	GameObject m_pHeroBaseInfoMenuObj;
	HeroBaseInfoMenuManager m_pHeroBaseInfoMenuMng;
	GameObject m_pFactoryInfoMenuObj;
	FactoryInfomationMenuManager m_pFactoryInfoMenuMng;
    
	bool		m_bAppliQuit;					// アプリ終了？
    
	GameObject m_pCloseBtn = null;

	// サーバデータ情報取得
	PlayerSaveDataDownloadProc	m_pPlayerSaveDataDownloadProc;

	GameObject m_pAnchorObj;

	// 通信結果
	class ResultPlayerDataDownload : ResultBase
	{
		public PlayerSaveData fielddata;

		public ResultPlayerDataDownload() : base()
		{

		}
		/// <summary>
		/// 結果
		/// </summary>
		protected override void _LoadFromJsonString()
		{
			// Deserializes the whole response into a fresh instance, then copies result, code and
			// fielddata onto this object, because the base class parses into the existing
			// instance.
			ResultPlayerDataDownload result = JsonMapper.ToObject<ResultPlayerDataDownload>(data);
			this.result = result.result;
			this.code = result.code;
			this.fielddata = result.fielddata;
		}
	}

	/// <summary>
	/// マップデータ情報
	/// </summary>
	private struct _profile_map_send_info
	{
		/// <summary>
		/// JsonMapper serializes this struct as the request body, giving a JSON object whose only
		/// field is otherpid.
		/// </summary>
		public string otherpid;		// プレイヤーIＤ
	};


	// 最初に呼ばれる関数
	void Awake()
	{
		// UI objects are found by hierarchy path; if a path is missing, the .gameObject access
		// after FindChild fails with a null reference.
		m_pAnchorObj = GameObject.Find("UI/Camera/Anchor");
		GameObject obj = m_pAnchorObj.transform.FindChild("Editor").gameObject;
		obj.SetActive(true);

		m_pGlobalVal	= GlobalVariable.Instance;
		m_pInputMng		= InputManager.Instance;
		m_pMapMng		= MapManager.Instance;
		m_pFadeMng		= FadeManager.Instance;
		m_pFacilityItemMng	= FacilityItemManager.Instance;
		m_pEffMng		= EffectManager.Instance;
		m_pNetMng		= NetworkManager.Instance;
		m_pMsg			= MessageManager.Instance;

		m_pAutoUploadProc	= FacilityAutoUpload.Instance;

		// Temporary value; _Initialize records the camera position again once the map is built.
		m_vCameraPos = Camera.main.transform.position;

		m_pMountainObj		= GameObject.Find("bg/2D/Mountain").gameObject;
		m_pSkyObj			= GameObject.Find("bg/2D/Sky").gameObject;

		m_pDialogBoxObj		= m_pAnchorObj.transform.FindChild("DialogBox").gameObject;
		m_pDialogBoxMng		= m_pDialogBoxObj.GetComponent<DialogBoxManager>();
		m_pInfomationUiObj	= m_pAnchorObj.transform.FindChild("Editor/InfoContainer/Information").gameObject;
		m_pFactoryInfoMenuObj	= m_pAnchorObj.transform.FindChild("FactoryInfomationMenu").gameObject;
		m_pFactoryInfoMenuMng	= m_pFactoryInfoMenuObj.GetComponent<FactoryInfomationMenuManager>();
		m_pHeroBaseInfoMenuObj	= m_pAnchorObj.transform.FindChild("HeroBaseInfoMenu").gameObject;
		m_pHeroBaseInfoMenuMng	= m_pHeroBaseInfoMenuObj.GetComponent<HeroBaseInfoMenuManager>();

		m_pCloseBtn = m_pAnchorObj.transform.FindChild("Editor/BtnContainer/Button/BackBtn").gameObject;
		m_pCloseBtn.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.DLG_BTN_BACK );

		// None makes the first Update send the download request.
		m_eState= MapEditorState.None;

		m_pFadeMng.Initialize();

		m_pGlobalVal.ResetTime();
	}

	// ロードから開始
	private void _StartLoad()
	{
		// Only starts the coroutine; Update stays in Load until the coroutine sets FadeIn.
		StartCoroutine( _Initialize( null ) );
	}
	// Initializeを分散して処理する
	private IEnumerator _Initialize(GameObject obj)
	{
		FacilityDataManager pDataManager = FacilityDataManager.Instance;

		System.GC.Collect();
		yield return true;
		GlobalVariable.Instance.ChangeUILabelFont();
		yield return true;
		GlobalVariable.Instance.ChangeUIButtonScale();

		yield return true;      // 正解マーカー読み込み
		m_pMapMng.LoadCorrectionIcon();
 
		yield return true;      // アイテム・施設
		m_pFacilityItemMng.LoadFromFile();

		// The list comes from GlobalVariable, which was given the downloaded player data before
		// this coroutine was started.
		List<FacilitySaveItem> pFactoryDataList = GlobalVariable.Instance.GetFactoryList();// マップデータ読み込み
		m_pMapMng.InitializeMapData(SceneMode.MapViewer);
		yield return true;

		System.DateTime nowTime = m_pGlobalVal.GetNowTime();
		// Two full passes over the same list, the first with true and the second with false; the
		// second pass starts only after every facility has had the first. Each facility takes one
		// frame per pass, so 30 facilities take 60 frames.
		for (int lop = 0; lop < pFactoryDataList.Count; lop++)
        {
			pDataManager.LoadFacility(SceneMode.MapViewer, pFactoryDataList[lop], true, nowTime);
			m_pGlobalVal.ResetTime();
			yield return true;
        }

		for (int lop = 0; lop < pFactoryDataList.Count; lop++)
		{
			pDataManager.LoadFacility(SceneMode.MapViewer, pFactoryDataList[lop], false, nowTime);
			m_pGlobalVal.ResetTime();
			yield return true;
        }

		m_pMapMng.CreateFaciiltyTable();
		m_pMapMng.CreateRainbowBridgeBlock();
		m_pMapMng.CreateSideBlock();

		m_pMapMng.CreateObstacle(SceneMode.MapEditor);
		m_pMapMng.CulcHeightLength();

		// Yielding the AsyncOperation suspends the coroutine until unused assets have been
		// unloaded.
		yield return Resources.UnloadUnusedAssets();
        
		m_pGlobalVal.ResetTime();

		m_pMapMng.ReCreateRemovalObstacle();
		m_pMapMng.BlockOnRemovalObstacle();

		// カメラの初期位置は、すでに決められているので初期位置を記録するだけ。
		m_vCameraPos = Camera.main.transform.position;
		// Baseline for pinch zoom and for the later camera state, taken after the map is built.
		m_fOrthoSize = Camera.main.orthographicSize;

		m_pMapMng.InitBlockLevelAvarage();

		m_pAutoUploadProc.SetSceneMode(SceneMode.MapViewer);
		m_pAutoUploadProc.StartAutoUpdate(10);

		// BGM
		SoundManager.Instance.StopBGM();
		SoundManager.Instance.PlayBGM(BGM_LIST.EDIT_01, true);

        
		// 最大量ゲット
		GlobalVariable.Instance.UpdateMaxManaValue();
		GlobalVariable.Instance.UpdateMaxGoldValue();
		GlobalVariable.Instance.UpdateMaxResourceValue();
        
		m_pInfomationUiObj.GetComponent<InfomationMenuManager>().SetMapEditor(null);
		m_pInfomationUiObj.GetComponent<InfomationMenuManager>().Initialize();

		// メニュー全OFF
		_MenuAllDispOFF();

		System.GC.Collect();

		m_pFadeMng.EndTransition();
		// Only this line moves the state out of Load.
		m_eState= MapEditorState.FadeIn;
		m_pGlobalVal.ResetTime();
	}

	// サーバからのプレイヤー情報を取得する
	private void _ServerPlayerDataDownload()
	{
		// Asks for the map of the player whose ID GetMapViewPID returns; the reply is polled
		// through m_pConnectInfo.
		_profile_map_send_info sendInfo;
		sendInfo = new _profile_map_send_info();

		sendInfo.otherpid = m_pGlobalVal.GetMapViewPID();

		m_pConnectInfo = m_pNetMng.Connect("profile_map" , m_pGlobalVal.GetPlayerUID() , m_pGlobalVal.GetServerSID() , JsonMapper.ToJson(sendInfo), false);
	}
	/// <summary>
	/// Returns false both while the request is still running and when it fails; on failure it also
	/// sets m_eState to Error, which Update uses to tell the two apart. The reply is parsed before
	/// the network error flag is checked, so a failed request whose text cannot be parsed reports
	/// "0508", not the server code.
	/// </summary>
	private bool _ServerPlayerDataDownloadProc()
	{
		if (m_pConnectInfo.IsEnd() == false)
		{
			return false;
		}
		DebugLog.Log(m_pConnectInfo.GetDownloadText());

		ResultPlayerDataDownload result = new ResultPlayerDataDownload();
		try
		{
			result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		catch
		{
			GlobalVariable.Instance.ShowErrorDialog("0508", string.Empty);
			m_eState = MapEditorState.Error;
			return false;
		}

		if (m_pConnectInfo.IsError() || result.code != "0000")
		{
			GlobalVariable.Instance.ShowErrorDialog(result.code, string.Empty);
			m_eState= MapEditorState.Error;
			return false;
		}

		// Only a successful parse with code "0000" stores the player data.
		GlobalVariable.Instance.SetPlayerInfo(result.fielddata);

		return true;
	}


	// 設置メニューOff
	private void _MenuAllDispOFF()
	{
		m_pDialogBoxObj.SetActive(false);
		m_pFactoryInfoMenuObj.SetActive(false);
		m_pHeroBaseInfoMenuObj.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		m_pFadeMng.StartTransitionWait();
	}

	// Update is called once per frame
	void Update()
	{
		// 常に時間切れチェック
		if (m_eState != MapEditorState.Error && m_eState != MapEditorState.ErrorFade)
		{
			if (m_pGlobalVal.CheckTimeOut() == true)
			{
				m_eState = MapEditorState.Error;
				// An error dialog is shown only when none is already open, so an open dialog is
				// kept.
				if (GlobalVariable.Instance.GetDialogBoxManager() == null)
				{
					m_pGlobalVal.ShowErrorDialog("0529", string.Empty);
				}
			}

			// ゲーム開始から180分経過したらロック
			if (m_pGlobalVal.CheckGameTimeLimit() == true)
			{
				m_pAutoUploadProc.StopAutoUpdate();
				m_pAutoUploadProc.ClearData();
				m_pGlobalVal.ShowErrorDialog("0599", string.Empty);
				m_eState = MapEditorState.Error;
				// Returning here skips the switch and the ResetTime at the end of Update for this
				// frame.
				return;
			}
		}

		switch (m_eState)
		{
			case MapEditorState.None:
				{
					GlobalVariable.Instance.DisplayScaling();

					_ServerPlayerDataDownload();    // サーバからプレイヤーデータを取得
					m_eState = MapEditorState.Download;
				}
				break;

			// Stays here while the request runs; on failure _ServerPlayerDataDownloadProc has
			// already switched to Error.
			case MapEditorState.Download:
				{
					if (_ServerPlayerDataDownloadProc() == true)
					{
						_StartLoad();           // ロードへ移行
						m_eState = MapEditorState.Load;
					}
				}
				break;

			case MapEditorState.Load:
				{
					// _Initializeの初期化が終わるとFadeInへ移行する
				}
				break;

			case MapEditorState.StandbyInit:
				{
					m_eState = MapEditorState.StandbyWait;

					// BGM
					SoundManager.Instance.StopBGM();
					SoundManager.Instance.PlayBGM(BGM_LIST.EDIT_01, true);
				}
				break;

			case MapEditorState.StandbyWait:
				{
					m_pInfomationUiObj.SetActive(true);
					m_pFadeMng.EndTransition();
					m_eState = MapEditorState.FadeIn;
				}
				break;

			// Moves to Standby on the next frame without waiting for the fade to finish.
			case MapEditorState.FadeIn:
				{
					m_eState = MapEditorState.Standby;
				}
				break;

			case MapEditorState.Standby:
				{
					// Androidの戻るキーが押された
					if (m_pGlobalVal.IsPressBackKey() == true)
					{
						// The back key goes through the same handler as the on-screen button, so
						// the same Standby check applies.
						InuOnButtonClick( m_pCloseBtn );
						return;
					}

					// 施設メニュー
					if (m_pInputMng.IsTouchGUI() == false)
					{
						// A tap acts on release and only if the touch never became a pan or pinch.
						if (m_pInputMng.GetState() == InputManager.State.Ended)
						{
							if (m_eCameraState == MapEditorCameraState.None)
							{
								m_pTouchObject = null;
								m_pTouchModelBaseClass = null;
								Vector3 pos = m_pInputMng.GetTouchPos();

								pos.z = -10.0f;
								Ray ray = Camera.main.ScreenPointToRay(pos);
								// Casts at most 100 units from the main camera through the
								// released touch point.
								if (Physics.Raycast(ray, out m_Hit, 100))
								{
									m_pNewObject = m_Hit.collider.gameObject;
									m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();

									// Hits without a FacilityBaseClass, obstacles, and facilities
									// whose block is marked for removal are ignored, and the state
									// stays Standby.
									if (m_pNewObjectBaseClass == null)  // 障害物のリストを作ったので施設じゃないパターンはほとんどない
									{
										return;
									}
									else
								   {
										// 障害物はIDメニューを表示させない
										if (m_pMapMng.IsFacilityObstacleType(m_pNewObjectBaseClass.GetFacilityType()) == true)
										{
												return;	// 上記以外の処理終了
										}
										// 撤去予約中はIDメニューを表示させない
										if (m_pMapMng.IsBlockOnRemovalObstacle(m_pNewObjectBaseClass))
										{
											return;
										}
									}

									SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
									m_pNewObjectBaseClass.SetInitAnimation();
									m_eState = MapEditorState.FactoryInfomationMenuInit;
								}
							}
						}
					}
				}
				break;

			// 施設情報メニュー
			case MapEditorState.FactoryInfomationMenuInit:
				{
					// Hero bases open their own menu, which needs the facility cast to
					// HeroBaseClass; every other facility type gets the factory menu in
					// information mode.
					if (m_pNewObjectBaseClass.GetFacilityType() != FacilityType.HeroBase)
					{
						FactoryInfoMenuType mode = FactoryInfoMenuType.Infomation;

						if (m_eState == MapEditorState.FactoryInfomationMenuInit)
						{
							mode = FactoryInfoMenuType.Infomation;
						}
						m_pFactoryInfoMenuObj.SetActive(true);
						m_pFactoryInfoMenuMng.Initialize(null, m_pNewObjectBaseClass, mode);

						if (m_eState == MapEditorState.FactoryInfomationMenuInit)
						{
							m_eState = MapEditorState.FactoryInfomationMenu;
						}
					}
					else
					{
						HeroInfoMenuType mode = HeroInfoMenuType.INFOMATION;

						m_pHeroBaseInfoMenuObj.SetActive(true);
						HeroBaseClass pHero = (HeroBaseClass)m_pNewObjectBaseClass;
						m_pHeroBaseInfoMenuMng.Initialize(pHero, mode, null);
						m_eState = MapEditorState.HeroBaseInfoMenu;
					}
					// Hiding the close button keeps the end dialog from opening while a menu is
					// up.
					m_pCloseBtn.SetActive(false);
				}
				break;
			case MapEditorState.FactoryInfomationMenu:
				{
					// Polled every frame; on close the selection is cleared so LateUpdate stops
					// calling Process, and the info UI and the close button come back.
					if (m_pFactoryInfoMenuMng.IsClose() == true)
					{
						m_pNewObject = null;
						m_pNewObjectBaseClass = null;

						// メニューを全て閉じる
						_MenuAllDispOFF();

						m_pInfomationUiObj.SetActive(true);
						m_pCloseBtn.SetActive(true);

						//	値更新
						m_pGlobalVal.UpdateMaxManaValue();
						m_pGlobalVal.UpdateMaxGoldValue();
						m_pGlobalVal.UpdateMaxResourceValue();

						m_eState = MapEditorState.Standby;
					}
				}
				break;

			// 勇者基地出撃メニュー
			case MapEditorState.HeroBaseInfoMenu:
				{
					if (m_pHeroBaseInfoMenuMng.IsClose() == true)
					{
						m_pNewObject = null;
						m_pNewObjectBaseClass = null;

						// メニューを全て閉じる
						_MenuAllDispOFF();

						m_pInfomationUiObj.SetActive(true);
						m_pCloseBtn.SetActive(true);


						// 値更新
						m_pGlobalVal.UpdateMaxManaValue();
						m_pGlobalVal.UpdateMaxGoldValue();
						m_pGlobalVal.UpdateMaxResourceValue();

						m_eState = MapEditorState.Standby;
					}
				}
				break;

			// 終了確認
			case MapEditorState.EndMessageInit:
				{
					m_pDialogBoxObj.SetActive(true);
					string title = MessageManager.Instance.GetText(Msg.DLG_MAP_VIEWER_END_TITLE);
					string body = MessageManager.Instance.GetText(Msg.DLG_MAP_VIEWER_END_MSG);

					// A two-button dialog; EndMessage then waits for either choice.
					m_pDialogBoxMng.Initialize(BtnType.SelectBtn, title, body, false , 0 , BtnItemType.Crystal , string.Empty );

					m_eState = MapEditorState.EndMessage;
				}
				break;
			case MapEditorState.EndMessage:
				{
					// OK is checked before close. OK stops uploads and fades out, and close
					// returns to Standby without other changes.
					if (m_pDialogBoxMng.IsOk() == true)
					{
						m_pDialogBoxObj.SetActive(false);

						// 自動アップロードを停止
						m_pAutoUploadProc.StopAutoUpdate();
						m_pAutoUploadProc.ClearData();

						m_pFadeMng.StartTransitionIn();
						m_eState = MapEditorState.Fade;
					}
					else if (m_pDialogBoxMng.IsClose() == true)
					{
						m_pDialogBoxObj.SetActive(false);

						m_eState = MapEditorState.Standby;
					}
				}
				break;

			case MapEditorState.Fade:
				{
					// Resources are released only after the fade has finished, so the fade covers
					// the teardown; End loads the next scene on the following frame.
					if (m_pFadeMng.IsFade() == false)
					{
						m_pEffMng.ReleaseEffect();
						CharacterManager.Instance.DestroyCharaResource();
						m_pMapMng.ReleaseFacilityData();
						m_eState = MapEditorState.End;
					}
				}
				break;

			case MapEditorState.Error:
				{
					DialogBoxManager pDlgMgr;
					// Waits for the user to confirm the global error dialog opened when Error was
					// entered.
					pDlgMgr = GlobalVariable.Instance.GetDialogBoxManager();

					if (pDlgMgr.IsOk() == true)
					{
						// 自動アップロードを停止
						m_pAutoUploadProc.StopAutoUpdate();
						m_pAutoUploadProc.ClearData();

						m_pFadeMng.StartBlackFadeOut(1.0f);
						m_eState = MapEditorState.ErrorFade;
					}
				}
				break;

			case MapEditorState.ErrorFade:
				{
					// After the black fade-out ends, everything is released and the title scene is
					// loaded, with LastSceneMode recording where the player came from.
					if (m_pFadeMng.IsFade() == false)
					{
						GlobalVariable.Instance.CloseDialog();
						// 自動アップロードを停止
						m_pAutoUploadProc.StopAutoUpdate();
						m_pAutoUploadProc.ClearData();
						m_pEffMng.ReleaseEffect();
						CharacterManager.Instance.DestroyCharaResource();
						m_pMapMng.ReleaseFacilityData();

						GlobalVariable.Instance.LastSceneMode = SceneMode.MapViewer;

						m_pFadeMng.StartBlackFadeIn(1.0f);
						Application.LoadLevel("Title");
					}
				}
				break;

			case MapEditorState.End:
				{
					GlobalVariable.Instance.LastSceneMode = SceneMode.MapViewer;
					// Leaving the viewer always goes to the MapEditor scene.
					Application.LoadLevel("MapEditor");	// マップエディターなので
				}
				break;
			default:
				break;
		}

		// 待機中はカメラ動かせるようにする
		if (m_eState == MapEditorState.Standby)
		{
			_UpdateCameraControl();
		}

		m_pGlobalVal.ResetTime();
	}

	//------------------------------------------------
	// エフェクト処理
	public void LateUpdate()
	{
		// Runs after every Update, so effects, map and characters see the state changes made this
		// frame.
		m_pEffMng.UpdateEffect();

		m_pMapMng.UpdateAll();

		// Unity's bool conversion, which also treats a destroyed component as null.
		if (m_pNewObjectBaseClass)
		{
			m_pNewObjectBaseClass.Process();
		}

		CharacterManager.Instance.UpdateCharacter();
	}

	//------------------------------------------------
	// カメラ操作
	private bool _UpdateCameraControl()
	{
		// Always returns false.
		if (m_pTouchObject != null)
		{
			return false;
		}

		bool bMove = false;
		Vector3 vMoveVec = new Vector3();
		if (m_pInputMng.IsTouchGUI() == false)
		{
			if (m_pInputMng.IsTouch() == true)
			{
				InputManager.State eState;
				eState = m_pInputMng.GetState();

				if (eState == InputManager.State.Begin)
				{
					// Screen depth is set to the negated camera z before ScreenToWorldPoint.
					m_vOldTouchPos = m_pInputMng.GetTouchPos();
					m_vOldTouchPos.z = -m_vCameraPos.z;
					m_vTempCameraPos = Camera.main.ScreenToWorldPoint(m_vOldTouchPos);
				}
				else if (eState == InputManager.State.Moved)
				{
					if (m_eCameraState == MapEditorCameraState.None)
					{
						Vector3 vNewTouchPos = m_pInputMng.GetTouchPos();
						vNewTouchPos.z = -m_vCameraPos.z;
						Vector3 vNewWorldPos = Camera.main.ScreenToWorldPoint(vNewTouchPos);

						// When CheckVector3 with 10.0f returns false for the start and current
						// screen points, the touch is promoted to a pan for the rest of the drag.
						if (m_pGlobalVal.CheckVector3(m_vOldTouchPos, vNewTouchPos, 10.0f) == false)
						{
							m_pTouchObject = null;
							m_pTouchModelBaseClass = null;
							m_eCameraState = MapEditorCameraState.CameraMove;
						}
					}

					// カメラ移動
					if (m_eCameraState == MapEditorCameraState.CameraMove)
					{
						Vector3 vNewTouchPos = m_pInputMng.GetTouchPos();
						vNewTouchPos.z = -m_vCameraPos.z;
						Vector3 vNewWorldPos = Camera.main.ScreenToWorldPoint(vNewTouchPos);

						// Offset from the start point to the current world point, scaled by 0.75.
						// Example: start x = 5 and current x = 3 give a move of 1.5 in x, added to
						// the camera's current position.
						vMoveVec = (m_vTempCameraPos - vNewWorldPos) * 0.75f;
						vMoveVec.z = 0;

						bMove= true;
					}
                    
				}
				else if (eState == InputManager.State.Ended)
				{
					// Only after a pan or pinch is the new position and size recorded as the
					// baseline for the next gesture.
					if (m_eCameraState == MapEditorCameraState.CameraMove || m_eCameraState == MapEditorCameraState.CameraPinch)
					{
						m_vCameraPos = Camera.main.transform.position;
						m_fOrthoSize = Camera.main.orthographicSize;
					}
					m_eCameraState = MapEditorCameraState.None;
				}
				else if (eState == InputManager.State.Pinch)
                {
					m_eCameraState = MapEditorCameraState.CameraPinch;
					m_pTouchObject = null;
					m_pTouchModelBaseClass = null;

					// Scales the baseline size, not the current one. Example: baseline 20 and
					// pinch value 0.8 give 16.
					float fOrthoSize = m_fOrthoSize * m_pInputMng.GetPinchValue();

					if (Camera.main.orthographicSize >= fOrthoSize)
					{
						vMoveVec.y = vMoveVec.y * 1.5f;
					}


					Camera.main.orthographicSize = fOrthoSize;
					
					// ピンチ操作
					bMove = true;
				}
            }
		}

		#region 自動補正用
		{
			// Pulls the size back into range every frame. Below 15 it grows by 0.25 per frame,
			// with a floor of 12 (10 becomes 12). At 50 or more it shrinks by 0.5, with a cap of
			// 57 (60 gives 59.5, then 57). Sizes from 15 up to 50 are left alone.
			if (Camera.main.orthographicSize < 15.0f)
			{
				Camera.main.orthographicSize += 0.25f;
				if (Camera.main.orthographicSize < 12.0f)
				{
					Camera.main.orthographicSize = 12.0f;
				}
			}
			else
			{
				if (Camera.main.orthographicSize >= 50.0f)
				{
				 	Camera.main.orthographicSize -= 0.5f;
					if (Camera.main.orthographicSize > 57.0f)
					{
						Camera.main.orthographicSize = 57.0f;
					}
				}
                
			}

                
		}
		#endregion

		// The new position is clamped to limits that depend on the zoom; an exact size of 30 keeps
		// the defaults of x ±52 and y from 0 to 110.
		if (bMove == true)
		{
			Vector3 vNewPos = Camera.main.transform.position + vMoveVec;
			float fNarrowingOffset = 1.0f;		// 狭めのオフセット
            float fBrightnessOffset = 1.0f;		// 明るさのオフセット

			float fOutGateLimitPosX = 52.0f;		//・設定可能な座標Ｘ値
			float fOutGateLimitPosY = 110.0f;		//・設定可能な座標Ｙ値（最大）
			float fInGateLimitPosY = 0.0f;		//・設定可能な座標Ｙ値（最小）

			// 2048x1536と1024x768の画面では範囲を広げる
			float fLimitOffset = 1.0f;
			if ( ( Screen.width == 2048 && Screen.height == 1536 ) ||  
				 ( Screen.width == 1024 && Screen.height == 768 ) )
			{
				// Only these two exact resolutions get the wider 1.3 offset; every other screen
				// uses 1.0.
				fLimitOffset = 1.3f;
			}
			if ( Camera.main.orthographicSize < 30.0f )
			{
				float fValue01 = 1.0f;
				float fValue02 = 19.0f;
				//          カメラが遠くにいくほど世界が広がる。
				fNarrowingOffset = fValue01 + ( fLimitOffset - Camera.main.orthographicSize / 30.0f );
				fBrightnessOffset = 15.0f / Camera.main.orthographicSize;
				fOutGateLimitPosX = fOutGateLimitPosX * fNarrowingOffset;
                fOutGateLimitPosY = fOutGateLimitPosY + ( fValue02 * fBrightnessOffset );
			}
			else
			{
				if ( Camera.main.orthographicSize > 30.0f )
				{
					float fValue01 = 1.0f;
					float fValue02 = 16.0f;
                
					// Example with offset 1.0 and size 50: the narrowing factor is about 0.333,
					// giving x about ±17.3, and the second factor is 1, giving y from 16 to 94.
					fNarrowingOffset = fValue01 + ( fLimitOffset - Camera.main.orthographicSize / 30.0f );
					fBrightnessOffset = ( Camera.main.orthographicSize - 30.0f ) / 20.0f;
					fOutGateLimitPosX = fOutGateLimitPosX * fNarrowingOffset;
					fOutGateLimitPosY = fOutGateLimitPosY - ( fValue02 * fBrightnessOffset );
                    fInGateLimitPosY = fValue02 * fBrightnessOffset;
				}
			}
			if (vNewPos.x < -fOutGateLimitPosX)
			{
				vNewPos.x = -fOutGateLimitPosX;
			}
			if (vNewPos.x > fOutGateLimitPosX)
			{
				vNewPos.x = fOutGateLimitPosX;
			}

			if (vNewPos.y < fInGateLimitPosY)
			{
				vNewPos.y = fInGateLimitPosY;
			}
			if (vNewPos.y > fOutGateLimitPosY)
			{
				vNewPos.y = fOutGateLimitPosY;
			}

			Camera.main.transform.position = vNewPos;

			// 背景オブジェクトの設置処理
			// 山
			m_pMountainObj.transform.localPosition = new Vector3(Camera.main.transform.position.x * 0.2f, 0.0f,30.0f);

			// 空
			m_pSkyObj.transform.localPosition = new Vector3(Camera.main.transform.position.x * 0.3f, 0.0f,40.0f);
		}

		return false;
	}

	// ボタンが押された
	public void InuOnButtonClick( GameObject go )
	{
		// 終了
		if( go == m_pCloseBtn )
		{
			// The button is ignored outside Standby, so the end dialog cannot open during loading,
			// over a menu, or during an error.
			if( m_eState != MapEditorState.Standby )		return ;
			m_eState = MapEditorState.EndMessageInit;
		}
	}

	/// <summary>
	/// アプリケーションの中断
	/// </summary>
	/// <param name="isPause">中断中か</param>
	private void OnApplicationPause(bool isPause)
	{
		// ポーズ中はアップロードだけ
		m_pAutoUploadProc.SendAllData();

		// 放置処理防止
		m_pGlobalVal.ResetTime();
	}
}
