/*
 * Runs a single-player map selection screen that the caller opens with Initialize and then polls
 * through IsEnd, IsSelected, IsShop and IsSpStage. Awake builds three scrolling background pages
 * once and fills them with NPC buttons read from a text resource. Update drives a state machine:
 * it may first fetch a special event map list and its banner. It then waits for clicks, which
 * InuOnButtonClick routes. Choosing an NPC fetches that map's data and opens an information
 * window, and confirming it writes the battle setup into GlobalVariable. Tutorial steps gate which
 * clicks are accepted, and they can keep the screen open after a selection.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SingleMapManager : MonoBehaviour
{
	/// <summary>
	/// Update advances these one frame at a time; InuOnButtonClick only acts in Waiting, and the
	/// scroll view is disabled in every other state.
	/// </summary>
	private enum State
	{
		None = 0,
		SpDownloadInit,
		SpDownload,
		SpDownloadImage,
		StartTutorial,
		SpEndTutorial,
		Waiting,
		InfoDownload,
		Infomation,
		Tutorial,
		Error,
	};

	private enum WipeIcon
	{
		Left		= 0,
		Right,

		Max
	};

	private TutorialManager m_pTutorial;
	private GlobalVariable m_pGlobalMng;
	private ResultSpecialMapList m_pResultSpecialMapList;
	private ResultNpcMapData m_pResultNpcMapData;
	private ConnectionInfo m_pConnectInfo;
	/// <summary>
	/// Shared by Update, InuOnButtonClick and both download-check methods, which all move the
	/// screen between states.
	/// </summary>
	private State	m_eState = State.None;
	/// <summary>
	/// m_bClose and m_bSelect are the results the caller reads. Close without select means the
	/// screen was left with no map chosen, as after Error.
	/// </summary>
	private bool m_bClose;
	private bool m_bSelect;
	private bool m_bShop;
	private GameObject m_pCloseButton;
	private GameObject m_pReleaseButton;
	private GameObject m_pMyMapButton;

	private NpcInfoButton m_pSelectButton;
	private UIScrollView m_pScrollBaseObj;
	private UIGrid m_pGridBaseObj;
	private GameObject m_pBgBaseObj;
	private GameObject m_pButtonBaseObj;
	private Vector3 m_vInitPos;
	private List<GameObject>	m_pBgList = null;
	private List<NpcInfoButton>	m_pNpcInfoButtonList = null;
	private List<GameObject> m_pTutorialArrowList = null;
	private GameObject m_pNpcInfoWindowObj = null;
	private NpcInfoWindow m_pNpcInfoWindow = null;

	private GameObject[] m_pWipeIconObj;
	private SpringPanel m_pScrollSpring;
	/// <summary>
	/// Spring target X for each of the three pages, derived in Initialize from m_fScrollValue.
	/// </summary>
	private float[] m_fPageTargetX;
	/// <summary>
	/// Spring target X captured at Initialize. _GetPage measures the current target relative to
	/// this value.
	/// </summary>
	private float m_fScrollValue;

	private GameObject			m_pSpMapObject;
	private SpecialMapManager	m_pSpMapManager;

	/// <summary>
	/// Index into GlobalVariable's special events. Initialize sets it to 0 and nothing shown
	/// changes it.
	/// </summary>
	private int m_iSpEventDownloadIndex = 0;
	/// <summary>
	/// Set by TextureLoadCallback; SpDownloadImage waits on it.
	/// </summary>
	private bool	m_bDownloadSpImage = false;
	/// <summary>
	/// Event end ID passed to Initialize. It stays -1 when a Single1/Single2 tutorial is active,
	/// and otherwise triggers the Sp1_end tutorial once the special map is ready.
	/// </summary>
	private int		m_iEventEndID = -1;

	/// <summary>
	/// Serialized by JsonMapper as the body of the map_data request, so the field names become the
	/// JSON keys.
	/// </summary>
	private struct _map_data_data_send_info{
		public string	eventflg;
		public string	mapid;
	};
	
	/// <summary>
	/// Serialized as the body of the map_special_list request.
	/// </summary>
	private struct _special_map_list_send_info{
		public int	eventid;
	};
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		m_pGlobalMng = GlobalVariable.Instance;
		m_pTutorial = TutorialManager.Instance;

		// Child paths are fixed. If one is missing, FindChild returns null and the .gameObject
		// access throws during Awake.
		m_pCloseButton = transform.FindChild("Window/CloseBtn").gameObject;
		m_pReleaseButton = transform.FindChild("Window/ReleaseBtn").gameObject;
		m_pMyMapButton = transform.FindChild("Window/MyMapBtn").gameObject;

		m_pScrollBaseObj = transform.FindChild("BG_Offset/Scroll").GetComponent<UIScrollView>();
		m_pGridBaseObj = m_pScrollBaseObj.transform.FindChild("Grid").GetComponent<UIGrid>();
		m_pBgBaseObj = m_pGridBaseObj.transform.FindChild("item").gameObject;
		m_pButtonBaseObj = m_pBgBaseObj.transform.FindChild("Button").gameObject;
		// The button template is hidden here and only reactivated when the loop below uses it as
		// the first button.
		m_pButtonBaseObj.SetActive( false );
		m_vInitPos = m_pGridBaseObj.transform.position;

		m_pNpcInfoWindowObj = transform.FindChild("Infomation").gameObject;
		m_pNpcInfoWindow = m_pNpcInfoWindowObj.GetComponent<NpcInfoWindow>();
		m_pNpcInfoWindowObj.SetActive(false);
		
		m_pBgList = new List<GameObject>();
		m_pNpcInfoButtonList = new List<NpcInfoButton>();
		m_pTutorialArrowList = new List<GameObject>();

		m_pWipeIconObj = new GameObject[(int)WipeIcon.Max];
		m_pWipeIconObj[(int)WipeIcon.Left] = transform.FindChild("Window/WipeIcon/Left").gameObject;
		m_pWipeIconObj[(int)WipeIcon.Right] = transform.FindChild("Window/WipeIcon/Right").gameObject;

		m_pSpMapObject = transform.FindChild("SpMapInfo").gameObject;
		m_pSpMapManager = m_pSpMapObject.GetComponent<SpecialMapManager>();

		int iMax;
		// The first pass reuses the template item itself as page BG000, and later passes clone it.
		// The result is exactly three pages, whose order is the page order used by GetPageIndex
		// and the scroll targets.
		string[] strBgList = { "bg_0010", "bg_0012", "bg_0013" };
		iMax = strBgList.Length;
		for( int i=0;i<iMax;i++ )
		{
			GameObject pNewObj;
			if( i == 0 )
			{
				pNewObj = m_pBgBaseObj;
			}
			else
			{
				pNewObj = (GameObject)GameObject.Instantiate( m_pBgBaseObj );
			}
			pNewObj.SetActive(true);
			pNewObj.name = "BG" + i.ToString("d3");
			pNewObj.transform.parent = m_pGridBaseObj.transform;
			pNewObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			pNewObj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			UIDragScrollView pDragScrollView = pNewObj.GetComponent<UIDragScrollView>();
			// Each page forwards drags to the shared scroll view, so dragging anywhere on a page
			// scrolls the whole grid.
			pDragScrollView.scrollView = m_pScrollBaseObj;
			UITexture pTexture = pNewObj.GetComponent<UITexture>();
			pTexture.mainTexture = (Texture)Resources.Load("design/UI/SingleMap/" + strBgList[i] );
			m_pBgList.Add(pNewObj);
		}

		TextAsset npcData = (TextAsset)Resources.Load("data/NpcDataList");
		// The count is Length-1 because splitting on CRLF gives one more piece than there are line
		// breaks. The last piece, which is empty when the file ends with CRLF, is skipped.
		string[] npcDataList = npcData.text.Split(new string[]{"\r\n"}, System.StringSplitOptions.None);
		iMax = npcDataList.Length-1;
		for( int i=0;i<iMax;i++ )
		{
			GameObject pNewObj;
			if( i == 0 )
			{
				pNewObj = m_pButtonBaseObj;
			}
			else
			{
				pNewObj = (GameObject)GameObject.Instantiate( m_pButtonBaseObj );
			}
			// Each line is comma-separated. NpcInfoButton.Initialize decides from these fields
			// whether the line yields a usable button.
			string[] strNpcData = npcDataList[i].Split(new string[]{","}, System.StringSplitOptions.None);
			pNewObj.SetActive(true);
			pNewObj.name = i.ToString("d3");
			NpcInfoButton pNpcInfoButton = pNewObj.GetComponent<NpcInfoButton>();
			if( pNpcInfoButton.Initialize( i, strNpcData ) == true )
			{
				// GetPageIndex is used 1-based here: page 1 parents the button to m_pBgList[0],
				// and page 3 to m_pBgList[2].
				pNpcInfoButton.transform.parent = m_pBgList[pNpcInfoButton.GetPageIndex()-1].transform;
				pNpcInfoButton.SetPosition();
				m_pNpcInfoButtonList.Add(pNpcInfoButton);
			}
			else
			{
				// Lines that Initialize rejects lose their object, so m_pNpcInfoButtonList holds
				// only accepted buttons, in file order.
				GameObject.Destroy( pNewObj );
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( int eventEndID = -1 )
	{
		GlobalVariable globalVariable = GlobalVariable.Instance;
		m_bClose = false;
		m_bSelect = false;
		m_bShop = false;
		// The end ID is cleared first, so a value from an earlier opening does not carry over when
		// a tutorial path ignores the argument.
		m_iEventEndID = -1;
		m_eState = State.Waiting;
		_SetBoxCollider( true );

		UILabel labelText = transform.FindChild("Window/Ribon/Label").GetComponent<UILabel>();
		labelText.text = MessageManager.Instance.GetText(Msg.IFO_SINGLE_MAP_TITLE);

		m_pNpcInfoWindowObj.SetActive(false);

		// Arrows from a previous tutorial pass are destroyed so that reopening does not stack
		// duplicates.
		for( int i=0;i<m_pTutorialArrowList.Count;i++ )
		{
			Destroy( m_pTutorialArrowList[i].gameObject );
		}
		m_pTutorialArrowList.Clear();

		// Returning the grid to its Awake position and repositioning it makes every opening start
		// on the first page.
		m_pGridBaseObj.transform.position = m_vInitPos;
		m_pGridBaseObj.repositionNow = true;

		bool bFlag = false;
		Tutorial eTutorial = (Tutorial)globalVariable.GetPlayerInfo().GetTutorialIndex();
		if( eTutorial == Tutorial.Single1 )	bFlag = true;
		if( eTutorial == Tutorial.Single2 )	bFlag = true;
		if( bFlag )
		{
			m_eState = State.StartTutorial;
		}else
		if( eventEndID != -1 )
		{
			m_iEventEndID = eventEndID;
		}

		m_pScrollSpring = transform.FindChild("BG_Offset/Scroll").GetComponent<SpringPanel>();
		m_fScrollValue = m_pScrollSpring.target.x;
		// Pages are spaced 1136 units apart leftward. With a spring target of 0, the targets are
		// 0, -1136 and -2272.
		int iMax = 3;
		m_fPageTargetX = new float[iMax];
		for( int i=0;i<iMax;i++ )
		{
			m_fPageTargetX[i] = (m_fScrollValue + (-1136 * i));
		}

		// Release and MyMap are debug-only controls. They stay hidden unless debug mode is on.
		if( !m_pGlobalMng.IsDebugMode() )
		{
			m_pReleaseButton.SetActive(false);
			m_pMyMapButton.SetActive(false);
		}

		_DistWipeIconObj();
		
		//チュートリアル中はスペシャルイベント進行しない
		if( m_pTutorial.IsProcess() || (m_pGlobalMng.GetPlayerInfo().GetTutorialIndex() < 7) || (m_pGlobalMng.GetSpecialEventNum() <= 0) )
		{
			//スペシャルイベントオブジェクトを非表示にする
			m_pSpMapObject.SetActive(false);
		}
		else
		if( m_pGlobalMng.GetSpecialEventNum() > 0 )
		{
			// On this path m_eState is overwritten with SpDownloadInit, which replaces Waiting or
			// StartTutorial set above. NPC buttons stay hidden until the special list arrives and
			// the SpDownload case reshows them.
			for( int i=0;i<m_pNpcInfoButtonList.Count;i++ )
			{
				m_pNpcInfoButtonList[i].gameObject.SetActive(false);
			}
			//スペシャルイベントオブジェクトを非表示にする
			m_pSpMapObject.SetActive(false);
			m_iSpEventDownloadIndex = 0;
			m_eState = State.SpDownloadInit;
		}
	}

	/// <summary>
	/// ボタン押下
	/// </summary>
	/// <param name="obj">Object.</param>
	private void InuOnButtonClick(GameObject obj)
	{
		// Clicks are ignored while downloading, in an info window, in tutorial states or after
		// closing.
		if( m_eState != State.Waiting ) return;

		// 終了
		if( obj == m_pCloseButton )
		{
			// Close is refused while the tutorial maid is talking or animating, or while the
			// tutorial waits for an OK, NPC or info-confirm press. It is also refused while the
			// special map shows information or is downloading.
			if( m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_IN || m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_OUT || m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_IN || m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_OUT || m_pTutorial.GetNowAction() == TutorialAction.TALK || m_pTutorial.GetNowAction() == TutorialAction.DISP_OK_BTN || m_pTutorial.GetNowParam() == TutorialParam.OK_BUTTON )
			{
				return;
			}else
			if( m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN || m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN || m_pTutorial.GetNowParam() == TutorialParam.INFO_OK_BTN )
			{
				return;
			}
			if( m_pSpMapManager.IsInfomationDisp() )	return;
			if( m_pSpMapManager.IsDownloading() )	return;

			//テクスチャが切れないように最終位置へ
			Vector3 vLocalPos = transform.Find("BG_Offset/Scroll").gameObject.transform.localPosition;
			Vector2 vClipOffset = transform.Find("BG_Offset/Scroll").GetComponent<UIPanel>().clipOffset;
			vLocalPos.x = m_pScrollSpring.target.x;
			vClipOffset.x = -m_pScrollSpring.target.x;
			transform.Find("BG_Offset/Scroll").gameObject.transform.localPosition = vLocalPos;
			transform.Find("BG_Offset/Scroll").GetComponent<UIPanel>().clipOffset = vClipOffset;
			m_pSpMapManager.SetForceOpen(false);
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}else
		if( obj == m_pReleaseButton )
		{
			for( int i=0;i<m_pNpcInfoButtonList.Count;i++ )
			{
				m_pNpcInfoButtonList[i].DebugRelease();
			}
		}else
		if( obj == m_pMyMapButton )
		{
			// The player's own facilities, mana, gold and resources are copied into the enemy slot
			// so that a MyMap battle is fought against the player's own map. Setting both close
			// and select tells the caller a battle was chosen.
			GlobalVariable.Instance.SetDummyEnemyInfo();
			PlayerSaveData pPlayerInfo = GlobalVariable.Instance.GetEnemyInfo();
			FacilityDataManager.Instance.CreateSaveData( ref pPlayerInfo.pFactoryData );
			pPlayerInfo.sMana = m_pGlobalMng.GetManaValue();
			pPlayerInfo.sGold = m_pGlobalMng.GetGoldValue();
			pPlayerInfo.sResource = m_pGlobalMng.GetResourceInfoValue();
			GlobalVariable.Instance.SetBattlePlayType(BattlePlayType.MyMap);
			GlobalVariable.Instance.SetBattleLevel(BattleLevel.Normal);
			GlobalVariable.Instance.SetMatchingCost(0);
			m_bClose = true;
			m_bSelect = true;
		}else
		if( obj == m_pWipeIconObj[(int)WipeIcon.Left] )
		{
			if( m_pSpMapManager.IsOpen() == true ) return;
			m_pScrollSpring.target.x = m_fPageTargetX[(_GetPage()-1)];
			m_pScrollSpring.enabled = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}else
		if( obj == m_pWipeIconObj[(int)WipeIcon.Right] )
		{
			if( m_pSpMapManager.IsOpen() == true ) return;
			m_pScrollSpring.target.x = m_fPageTargetX[(_GetPage()+1)];
			m_pScrollSpring.enabled = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}else
		{
			// Any other sender is matched against the NPC buttons. The loop breaks at the first
			// match, whether or not the click is accepted.
			if( m_pSpMapManager.IsOpen() == true ) return;

			for( int i=0;i<m_pNpcInfoButtonList.Count;i++ )
			{
				if( obj == m_pNpcInfoButtonList[i].gameObject )
				{
					// During a tutorial, an NPC click only counts when the current step is
					// NPC001_BTN or NPC002_BTN and the maid is not talking or animating.
					if( m_pTutorial.IsProcess() )
					{
						if( m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_IN || m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_OUT || m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_IN || m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_OUT || m_pTutorial.GetNowAction() == TutorialAction.TALK || m_pTutorial.GetNowAction() == TutorialAction.DISP_OK_BTN || m_pTutorial.GetNowParam() == TutorialParam.OK_BUTTON )
						{
							break;
						}else
						if( m_pTutorial.GetNowParam() != TutorialParam.NPC001_BTN && m_pTutorial.GetNowParam() != TutorialParam.NPC002_BTN ) break;
					}
					NpcInfoButton pNpcInfoButton = obj.GetComponent<NpcInfoButton>();
					if( m_pTutorial.IsProcess() )
					{
						// NPC001_BTN accepts only the button whose NPC index is 0, and NPC002_BTN
						// only index 1.
						if( m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN )
						{
							if( pNpcInfoButton.GetNpcIndex() != 0 ) break;
						}else
						if( m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN )
						{
							if( pNpcInfoButton.GetNpcIndex() != 1 ) break;
						}
					}
					// Only selectable buttons start a download. The button is remembered because
					// the Infomation and download-check code read its ID, NPC index and stage name
					// later.
					if( pNpcInfoButton.IsSelect() == true )
					{
						m_pSelectButton = pNpcInfoButton;
						GlobalVariable.Instance.LoadingObjDispOn();
						//NPCマップデータダウンロード
						_NpcMapDataDownload( m_pSelectButton.GetID() );
						SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
						// Page colliders are turned off while the request and info window are
						// active. The Infomation case turns them back on if the player backs out.
						_SetBoxCollider( false );
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// 終了チェック
	/// </summary>
	/// <returns>true:終了</returns>
	public bool IsEnd()
	{
		return m_bClose;
	}

	/// <summary>
	/// 選択チェック
	/// </summary>
	/// <returns>true:選択</returns>
	public bool IsSelected()
	{
		return m_bSelect;
	}

	/// <summary>
	/// ショップチェック
	/// </summary>
	/// <returns>true:ショップ</returns>
	public bool IsShop()
	{
		return m_bShop;
	}
	
	/// <summary>
	/// スペシャルステージチェック
	/// </summary>
	/// <returns>true:スペシャルステージ</returns>
	public bool IsSpStage()
	{
		// Delegates to the special map manager. The Infomation case stores this value through
		// SetSpStage.
		return m_pSpMapManager.IsOpen();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// Scrolling is disabled in every state except Waiting, and also while the special map is
		// open. The enabled flag is written only when it differs.
		UIScrollView pScroll = transform.FindChild("BG_Offset/Scroll").GetComponent<UIScrollView>();
		//スペシャルマップが表示中は下のスクロールを無効化する
		if( m_eState != State.Waiting )
		{
			if (pScroll.enabled)
			{
				pScroll.enabled = false;
			}
			// The special map manager is stopped whenever this screen is busy and released again
			// in Waiting.
			m_pSpMapManager.SetStop(true);
		}else
		{
			if( m_pSpMapManager.IsOpen() )
			{
				if (pScroll.enabled)
				{
					pScroll.enabled = false;
				}
			}else
			{
				if (pScroll.enabled == false)
				{
					pScroll.enabled = true;
				}
			}
			m_pSpMapManager.SetStop(false);
		}
		switch( m_eState )
		{
		case State.SpDownloadInit://スペシャルイベントマップリスト入手
			m_pGlobalMng.LoadingObjDispOn();
			m_pGlobalMng.SetLoadingObjPosition( new Vector3(0.0f,0.0f,0.0f) );
			// The event's GetEventVer value is sent as the eventid field. _SpecialMapListDownload
			// also sets SpDownload, so the assignment below repeats it.
			_SpecialMapListDownload( m_pGlobalMng.GetSpecialEvent(m_iSpEventDownloadIndex).GetEventVer() );
			m_eState = State.SpDownload;
			break;
		case State.SpDownload:
			// A false return means either still pending or failed. On failure the check method has
			// already switched to Error, so this case is not reached again.
			if( _SpecialMapListDownloadProc() == true )
			{
				for( int i=0;i<m_pNpcInfoButtonList.Count;i++ )
				{
					m_pNpcInfoButtonList[i].gameObject.SetActive(true);
				}

				// Language 0 selects the "_j" banner bundle, and any other language selects "_e".
				string strLangName = "_j";
				if (m_pGlobalMng.GetSystemData().GetLanguage() != 0)
				{
					strLangName = "_e";
				}

				AssetBundleManager.Instance.LoadData( "single_sp_0030" + strLangName, "SpecialBanner001", null , GlobalVariable.SingleMapBannaerImageVersion, new AssetBundleManager.onLoadComplete( TextureLoadCallback ) );
				m_bDownloadSpImage = false;
				m_eState = State.SpDownloadImage;
			}
			break;
		case State.SpDownloadImage:
			// The special map object is shown and initialized only after the banner callback
			// fires. Until then the loading indicator stays on.
			if( m_bDownloadSpImage == true )
			{
				m_pGlobalMng.LoadingObjDispOff();
				m_pSpMapObject.SetActive(true);
				m_pSpMapManager.Initialize( m_pNpcInfoWindowObj, m_pResultSpecialMapList );
				m_eState = State.Waiting;

				// When Initialize received an event end ID, the Sp1_end tutorial runs next.
				// SpEndTutorial holds input until that tutorial stops processing.
				if( m_iEventEndID != -1 )
				{
					m_pTutorial.InitMode(Tutorial.Sp1_end, MaidColor.Red, m_iEventEndID, TutorialManager.SpEventEndID);
					m_pTutorial.NextStep();
					m_eState = State.SpEndTutorial;
				}
			}
			break;
		case State.SpEndTutorial:
			if( m_pTutorial.IsProcess() == false )
			{
				m_eState = State.Waiting;
			}
			break;
		case State.StartTutorial:
			// This case waits until the tutorial reaches an NPC button step. It then places a
			// pointer arrow 64 units above NPC button 0 (for NPC001) or 1 (for NPC002), at widget
			// depth 50, and re-enables input.
			if( m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN || m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN )
			{
				int iNpcIndex=0;
				if( m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN ) iNpcIndex=1;

				GameObject pArrow = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
				pArrow.name = "Arrow";
				pArrow.SetActive(true);
				pArrow.transform.parent = m_pNpcInfoButtonList[iNpcIndex].transform;
				pArrow.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				pArrow.transform.localPosition = new Vector3(0.0f,64.0f,0.0f);
				UIWidget pWidget = pArrow.transform.FindChild("Sprite").GetComponent<UIWidget>();
				pWidget.depth = 50;
				m_pTutorialArrowList.Add( pArrow );

				m_eState = State.Waiting;
				_SetBoxCollider( true );
			}
			break;
		case State.Waiting://選択待ち
			//スペシャルマップで終了
			if( m_pSpMapManager.IsClose() == true )
			{
				m_bClose = true;
				m_bSelect = true;
				m_eState = State.None;
				return;
			}
			//ショップで終了
			if( m_pSpMapManager.IsShop() == true )
			{
				m_pSpMapManager.SetForceOpen(false);
				m_bShop = true;
				return;
			}

			// The back key takes the same path as the close button, including its tutorial and
			// special-map guards.
			if( GlobalVariable.Instance.IsPressBackKey() == true )
			{
				InuOnButtonClick( m_pCloseButton );
				return;
			}
			_DistWipeIconObj();
			break;
		case State.InfoDownload://情報ダウンロード中
			// On success the check method has already moved to Infomation; on failure it has moved
			// to Error.
			if( _NpcMapDataDownloadProc() == true )
			{
				GlobalVariable.Instance.LoadingObjDispOff();
			}
			break;
		case State.Infomation://インフォメ中
			if( m_pNpcInfoWindow.IsEnd() == true )
			{
				// A confirmed selection builds the battle setup from the downloaded map data and
				// the selected button, then marks the screen closed and selected.
				if( m_pNpcInfoWindow.IsSelected() == true )
				{
					m_bClose = true;
					m_bSelect = true;

					GlobalVariable.Instance.SetBattleNpcIndex( m_pSelectButton.GetNpcIndex() );
					NpcMapData pNpcMapData = new NpcMapData();
					pNpcMapData.Initialize( m_pResultNpcMapData );
					pNpcMapData.SetStageName( m_pSelectButton.GetStageName() );
					GlobalVariable.Instance.SetSpStage( IsSpStage() );
					GlobalVariable.Instance.SetEventID(-1);
					GlobalVariable.Instance.SetBattleNpcMapData( pNpcMapData );
					PlayerSaveData pPlayerSaveData = m_pResultNpcMapData.mapdata;
					// The hero values are forced to 100 on the enemy save data before it is stored
					// as the enemy.
					pPlayerSaveData.sHero.SetMaxValue( 100 );//規定値にして送ってくるので、バトル用に100にしておく
					pPlayerSaveData.sHero.SetValue( 100 );
					GlobalVariable.Instance.SetEnemyInfo( pPlayerSaveData );
					GlobalVariable.Instance.SetBattlePlayType(BattlePlayType.Singleplay);
					GlobalVariable.Instance.SetBattleLevel(BattleLevel.Normal);

					// An NPC table entry of 0 is raised to 2 before the NPC list update is queued
					// and sent.
					if( GlobalVariable.Instance.GetNpcTable( m_pSelectButton.GetNpcIndex() ) == 0 )
					{
						GlobalVariable.Instance.SetNpcTable(m_pSelectButton.GetNpcIndex(),2,false);
					}
					
					FacilityAutoUpload.Instance.AddNpcListUpdate();
					FacilityAutoUpload.Instance.SendAllData();

					m_eState = State.None;
					// If the tutorial was waiting for the info confirm, it advances and the screen
					// stays open in Tutorial state. The Tutorial case sets close and select later.
					if( m_pTutorial.GetNowParam() == TutorialParam.INFO_OK_BTN )
					{
						m_pTutorial.NextStep();
						m_pTutorial.YajirushiOff();
						m_eState = State.Tutorial;
						m_bClose = false;
						m_bSelect = false;
					}
					// Choosing NPC index 2 before Single3 is recorded starts the Single3 tutorial
					// from step 0. Like the case above, it clears close and select.
					if( m_pSelectButton.GetNpcIndex() == 2 && GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Single3) == 0 )
					{
						m_pTutorial.InitMode(Tutorial.Single3, MaidColor.Yellow, 0, 0);
						m_pTutorial.SetStep(0);
						m_pTutorial.NextStep();
						m_eState = State.Tutorial;
						m_bClose = false;
						m_bSelect = false;
					}
					// The Single1 tutorial grants three knights and Single2 three archers, but
					// only if the player has no unit of that type yet.
					if( m_pTutorial.GetTutorialType() == Tutorial.Single1 )
					{
						EmploymentUnitInfo pInfo = GlobalVariable.Instance.GetEmploymentUnit( CharacterType.PC_KNIGHT ); 
						if( pInfo == null )
						{
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_KNIGHT );
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_KNIGHT );
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_KNIGHT );
						}
					}else
					if( m_pTutorial.GetTutorialType() == Tutorial.Single2 )
					{
						EmploymentUnitInfo pInfo = GlobalVariable.Instance.GetEmploymentUnit( CharacterType.PC_ARCHER ); 
						if( pInfo == null )
						{
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_ARCHER );
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_ARCHER );
							GlobalVariable.Instance.AddEmploymentUnit( CharacterType.PC_ARCHER );
						}
					}
				}else
				{
					// Backing out of the window returns to selection with page colliders
					// re-enabled.
					m_eState = State.Waiting;
					_SetBoxCollider( true );
				}
				// The window is hidden after either outcome.
				m_pNpcInfoWindowObj.SetActive(false);
			}
			break;
		case State.Tutorial:
			if( m_pTutorial.IsProcess() == true )
			{
				// Single1 and Single2 finish this screen at the BATTLE_START step, and other
				// tutorials at BATTLE_END, in each case once the maid animation has stopped.
				if( m_pTutorial.GetTutorialType() == Tutorial.Single1 || m_pTutorial.GetTutorialType() == Tutorial.Single2 )
				{
					if( m_pTutorial.IsProcess() == false || (m_pTutorial.GetNowParam() == TutorialParam.BATTLE_START && m_pTutorial.IsMaidAnime() == false) )
					{
						m_bClose = true;
						m_bSelect = true;
					}
				}else
				{
					if( m_pTutorial.IsProcess() == false || (m_pTutorial.GetNowParam() == TutorialParam.BATTLE_END && m_pTutorial.IsMaidAnime() == false) )
					{
						m_bClose = true;
						m_bSelect = true;
					}
				}
			}else
			{
				// The first test is already true here because IsProcess returned false, so a
				// finished tutorial closes the screen as selected.
				if( m_pTutorial.IsProcess() == false || (m_pTutorial.GetNowParam() == TutorialParam.BATTLE_END && m_pTutorial.IsMaidAnime() == false) )
				{
					m_bClose = true;
					m_bSelect = true;
				}
			}
			break;
		case State.Error:
			DialogBoxManager pDialog = m_pGlobalMng.GetDialogBoxManager();
			// After an error dialog is acknowledged, the screen closes with no selection and the
			// selected button is cleared.
			if( pDialog.IsOk() )
			{
				m_pGlobalMng.LoadingObjDispOff();
				m_pGlobalMng.CloseDialog();
				m_pSelectButton = null;
				m_bSelect = false;
				m_bClose = true;
			}
			break;
		}
	}
	
	/// <summary>
	/// スペシャルバナーテクスチャ処理
	/// </summary>
	/// <param name="pObject">ロードオブジェクト</param>
	/// <param name="pLoadData">ロードデータ</param>
	public void TextureLoadCallback( Object pObject, Object pLoadData )
	{
		// The flag is set before the banner is applied, and SpDownloadImage picks up the flag on
		// the next frame. The loaded object is cast to Texture.
		m_bDownloadSpImage = true;
		m_pSpMapManager.UpdateBannerTexture( (Texture)pLoadData );
	}
	
	/// <summary>
	/// 回転矢印オブジェクトを場面によって配置
	/// </summary>
	private void _DistWipeIconObj()
	{
		int iMaxPage;
		int iPageIndex;
		bool bFlag=false;
		// The last page index is 2 with three targets. Left shows only when the page is above 0,
		// and Right only when it is below 2.
		iMaxPage = m_fPageTargetX.Length-1;
		iPageIndex = _GetPage();
		for( int i=0;i<(int)WipeIcon.Max;i++ )
		{
			bFlag = false;
			WipeIcon eIcon = (WipeIcon)i;
			if( eIcon == WipeIcon.Left )
			{
				if( (0 < iPageIndex) )
				{
					bFlag = true;
				}
			}else
			if( eIcon == WipeIcon.Right )
			{
				if( iPageIndex < iMaxPage )
				{
					bFlag = true;
				}
			}
			m_pWipeIconObj[i].SetActive(bFlag);
		}
	}

	/// <summary>
	/// 現在のページを取得
	/// </summary>
	/// <returns>ページ</returns>
	private int _GetPage()
	{
		int iMaxPage, iPageIndex;
		float fCenter, fPosX;
		
		// This method counts how many page midpoints the spring target has passed, relative to
		// m_fScrollValue. The midpoints lie at -568 and -1704. For example, an offset of -1136
		// passes -568 but not -1704, which gives page 1. An offset of 0 gives 0, and -2272 gives
		// 2.
		iMaxPage = m_fPageTargetX.Length-1;
		iPageIndex = 0;
		fCenter = -1136.0f * 0.5f;
		fPosX = m_pScrollSpring.target.x;
		fPosX -= m_fScrollValue;
		for( int i=0;i<iMaxPage;i++ )
		{
			if( (fPosX <= (((-1136) * i) + fCenter)) )
			{
				iPageIndex ++;
			}
		}
		// The loop runs only iMaxPage times, so the result already stays within 0..iMaxPage. The
		// clamps keep it there.
		if( iPageIndex < 0 )
		{
			iPageIndex = 0;
		}else
		if( iMaxPage < iPageIndex )
		{
			iPageIndex = iMaxPage;
		}
		return iPageIndex;
	}
	
	/// <summary>
	/// ボックスコライダー制御
	/// </summary>
	/// <param name="bFlag">制御フラグ</param>
	private void _SetBoxCollider( bool bFlag )
	{
		// Every background page carries a BoxCollider. This toggles them all together to allow or
		// block input on the map pages.
		int iMax = m_pBgList.Count;
		for( int i=0;i<iMax;i++ )
		{
			GameObject pBgObject = m_pBgList[i];
			BoxCollider pBoxCollider = pBgObject.GetComponent<BoxCollider>();
			pBoxCollider.enabled = bFlag;
		}
	}
	
	/// <summary>
	/// マップリストダウンロード
	/// </summary>
	/// <param name="eventID">マップ情報バージョン</param>
	private void _SpecialMapListDownload(int eventID)
	{
		_special_map_list_send_info sendInfo;
		sendInfo = new _special_map_list_send_info();
		sendInfo.eventid = eventID;
		string strSendData = JsonMapper.ToJson(sendInfo);
		
		// The request goes to map_special_list with the player UID and server SID. The final
		// argument false is the one labelled as the POST flag. m_pConnectInfo is shared with the
		// NPC map request.
		m_pConnectInfo = NetworkManager.Instance.Connect(
			"map_special_list",						// 送る実行ファイル名
			m_pGlobalMng.GetPlayerUID(),			// プレイヤーID
			m_pGlobalMng.GetServerSID(),			// SID
			strSendData,							// データ
			false								// POSTフラグ
			);
		m_eState = State.SpDownload;
	}
	
	/// <summary>
	/// スペシャルイベントマップ情報チェック
	/// </summary>
	/// <returns>true:終了</returns>
	private bool _SpecialMapListDownloadProc()
	{
		// This returns false while the connection is pending. A JSON parse exception reports a
		// fixed error code, and a connection error or a response code other than "0000" reports
		// the response's code. Both failures also return false, set Error and hide the loading
		// indicator.
		if( m_pConnectInfo.IsEnd() == false ) return false;
		DebugLog.Log( "Download[" + m_pConnectInfo.GetDownloadText() );
		m_pResultSpecialMapList = new ResultSpecialMapList();
		try
		{
			m_pResultSpecialMapList.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		catch
		{
			GlobalVariable.Instance.ShowErrorDialog("0525", string.Empty);
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}
		if( (m_pConnectInfo.IsError()) || (m_pResultSpecialMapList.code != "0000") )
		{
			GlobalVariable.Instance.ShowErrorDialog(m_pResultSpecialMapList.code, string.Empty);
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}
		return true;
	}

	/// <summary>
	/// Npcマップ情報ダウンロード
	/// </summary>
	/// <param name="strMapID">マップID</param>
	private void _NpcMapDataDownload(string strMapID)
	{
		// eventflg is always sent as "0" from this screen, with the selected button's ID as mapid.
		string strBoss = "0";

		_map_data_data_send_info sendInfo;
		sendInfo = new _map_data_data_send_info();
		sendInfo.eventflg = strBoss;
		sendInfo.mapid = strMapID;
		string strSendData = JsonMapper.ToJson(sendInfo);
		
		m_pConnectInfo = NetworkManager.Instance.Connect(
			"map_data",						// 送る実行ファイル名
			m_pGlobalMng.GetPlayerUID(),			// プレイヤーID
			m_pGlobalMng.GetServerSID(),			// SID
			strSendData,							// データ
			false								// POSTフラグ
			);
		m_eState = State.InfoDownload;
	}

	/// <summary>
	/// Npcマップ情報チェック
	/// </summary>
	/// <returns>true:終了</returns>
	private bool _NpcMapDataDownloadProc()
	{
		// Pending, parse-failure and error handling match _SpecialMapListDownloadProc. Only
		// success opens the info window.
		if( m_pConnectInfo.IsEnd() == false ) return false;
		DebugLog.Log( "Download[" + m_pConnectInfo.GetDownloadText() );
		m_pResultNpcMapData = new ResultNpcMapData();
		try
		{
			m_pResultNpcMapData.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		catch
		{
			GlobalVariable.Instance.ShowErrorDialog("0525", string.Empty);
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}
		if( (m_pConnectInfo.IsError()) || (m_pResultNpcMapData.code != "0000") )
		{
			GlobalVariable.Instance.ShowErrorDialog(m_pResultNpcMapData.code, string.Empty);
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}
		m_pNpcInfoWindowObj.SetActive(true);
		m_pNpcInfoWindow.Initialize( m_pSelectButton, m_pResultNpcMapData );

		m_eState = State.Infomation;
		// If the tutorial was waiting on an NPC button press, its arrows are removed and the
		// tutorial advances, which lets the Infomation step expect INFO_OK_BTN.
		if( m_pTutorial.IsProcess() )
		{
			if( m_pTutorial.GetNowParam() == TutorialParam.NPC001_BTN || m_pTutorial.GetNowParam() == TutorialParam.NPC002_BTN )
			{
				for( int i=0;i<m_pTutorialArrowList.Count;i++ )
				{
					Destroy( m_pTutorialArrowList[i] );
				}
				m_pTutorialArrowList.Clear();
				m_pTutorial.NextStep();
			}
		}

		m_eState = State.Infomation;
		return true;
	}

	/// <summary>
	/// Closeボタン押下
	/// </summary>
	public void OnCloseButtonClick()
	{
		// The public entry points route through InuOnButtonClick, so the same state and tutorial
		// checks apply to them.
		InuOnButtonClick(m_pCloseButton);
	}
	
	public void OnAllReleaseButtonClick()
	{
		InuOnButtonClick( m_pReleaseButton );
	}

	public void OnMyMapButtonClick()
	{
		InuOnButtonClick( m_pMyMapButton );
	}
}
