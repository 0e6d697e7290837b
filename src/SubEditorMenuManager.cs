/*
 * Drives a side menu panel that slides between local x 0 (closed) and 245 (open), and reports
 * which of its buttons were pressed. Awake caches the scene objects, but Update stays idle until
 * Initialize is called. From then on, each frame it handles drags and taps on the side button,
 * animates the panel toward its target, and refreshes the shield timer and experience slider.
 * InuOnButtonClick raises pressed flags that other code polls through the Is methods; these flags
 * stay raised until Reset clears them and rebuilds the worker buttons. While certain tutorial
 * steps are active, both touch handling and clicks are suppressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SubEditorMenuManager : MonoBehaviour
{
	/// <summary>
	/// The enum indexes both m_pIconBtnObj and m_bIconBtn, so the two arrays share this order; Max
	/// is the button count (6), not a button.
	/// </summary>
	private enum BtnList
	{
		TimerBtn = 0,
		InfoBtn,
		PresentBtn,
		RecodeBtn,
		FriendRankBtn,
		OptionBtn,
		Max
	};

	private GlobalVariable			m_pGlobalVariableMng;
	private InputManager			m_pInputMng;
	private Camera					m_pNguiCamera;
	private TutorialManager			m_pTutorialMng;

	/// <summary>
	/// Update returns at once until Initialize sets this, so touch, sliding, the timer and the
	/// level display all stay idle before that call.
	/// </summary>
	private bool					m_bInitialize;

	private GameObject				m_pSideBtnObj;
	private GameObject[]			m_pIconBtnObj;

	/// <summary>
	/// Filled only by Reset, one entry per worker slot, and scanned by InuOnButtonClick to detect
	/// an add-worker press; it stays empty until Reset runs.
	/// </summary>
	private List<GameObject>		m_pWorkerIconBtnObj;

	//レベルアップ表示
	private PlateMenuBase m_pLevelUI;
	//バリア表示
	private PlateMenuBase m_pTimerUI;

	private bool					m_bSubMenu;				//サブメニュー表示
	private bool					m_bSideBtn;				//横移動ボタンを押してるかどうか

	private bool[]					m_bIconBtn;
	private bool					m_bAddWorkerBtn;		//追加の作業員ボタンを押した

	/// <summary>
	/// Target x for the panel, 0 when closed and 245 when open; Update steps the local position
	/// toward it whenever no drag is active.
	/// </summary>
	private float					m_fSlidPos;

	//マップのタッチ判定用
	private int						m_iWorkerMax = 5;

	/// <summary>
	/// Counts move events left before a held side button starts dragging; touch begin sets it to
	/// m_iProcessChengeTime.
	/// </summary>
	private int						m_iTouchCount;
	private float					m_fTouchX;
	private float					m_fPrevTouchX;
	private int						m_iProcessChengeTime = 5;
	/// <summary>
	/// Main camera position saved at touch begin, so the camera can be pinned there during a
	/// side-button drag.
	/// </summary>
	private Vector3					m_vCamera;

	//通知情報
	private ServerNoticeValue		m_pServerNoticeValue;

	//サブメニューのバッジ
	private BadgeButtonClass		m_pSubMenuBadgeBtn;

	//プレゼントのバッジ
	private BadgeButtonClass		m_pPresentBadgeBtn;

	//探索記録のバッジ
	private BadgeButtonClass		m_pRecodeBadgeBtn;

	//フレンドのバッジ
	private BadgeButtonClass		m_pFriendBadgeBtn;

	//オプションのバッジ
	private BadgeButtonClass		m_pOptionBadgeBtn;


	private void Awake()
	{
		m_pInputMng = InputManager.Instance;
		m_pGlobalVariableMng = GlobalVariable.Instance;
		m_pNguiCamera = (Camera)GameObject.Find ("UI/Camera").GetComponent ("Camera");
		m_pTutorialMng = TutorialManager.Instance;

		m_pSideBtnObj = transform.FindChild ("SideBtn").gameObject;
		m_pLevelUI = transform.FindChild ("LevelUI").GetComponent<PlateMenuBase> ();
		m_pTimerUI = transform.FindChild ("TimerUI").GetComponent<PlateMenuBase> ();

		// InuOnButtonClick compares clicked objects against these slots. TimerBtn reuses the
		// TimerUI object, so a click on the timer plate counts as that button.
		m_pIconBtnObj = new GameObject[(int)BtnList.Max];

		m_pIconBtnObj [(int)BtnList.TimerBtn] = transform.FindChild ("TimerUI").gameObject;
		m_pIconBtnObj [(int)BtnList.InfoBtn] = transform.FindChild ("InfoBtn").gameObject;
		m_pIconBtnObj [(int)BtnList.PresentBtn] = transform.FindChild ("IconMenu/0_Present").gameObject;
		m_pIconBtnObj [(int)BtnList.RecodeBtn] = transform.FindChild ("IconMenu/1_Recode").gameObject;
		m_pIconBtnObj [(int)BtnList.FriendRankBtn] = transform.FindChild ("IconMenu/2_FriendRank").gameObject;
		m_pIconBtnObj [(int)BtnList.OptionBtn] = transform.FindChild ("IconMenu/3_Option").gameObject;

		m_bIconBtn = new bool[(int)BtnList.Max];
		for (int i = 0; i < (int)BtnList.Max; ++i) {
			m_bIconBtn[i] = false;
		}

		m_pWorkerIconBtnObj = new List<GameObject> ();
		GameObject WorkerIconBtn;
		// Slot names are zero-padded to three digits, so i from 0 to 4 finds Btn000 to Btn004;
		// Icon001 and Icon002 start hidden until Reset chooses each slot's state.
		for (int i = 0; i < m_iWorkerMax; ++i) {
			WorkerIconBtn = transform.FindChild ("WorkerBtn/Btn" + i.ToString("d3")).gameObject;
			WorkerIconBtn.transform.FindChild("Icon001").gameObject.SetActive(false);
			WorkerIconBtn.transform.FindChild("Icon002").gameObject.SetActive(false);
		}
		m_pLevelUI.transform.FindChild ("Title").GetComponent<UILabel> ().text = "Lv." + m_pGlobalVariableMng.GetLevelValue ().GetValue ().ToString ();

		//情報表示
		m_pIconBtnObj [(int)BtnList.InfoBtn].transform.FindChild ("Label").GetComponent<UILabel> ().text = MessageManager.Instance.GetText (Msg.IFO_NOTICE_LABEL);

		//バッジ画像を有効にする
		 m_pSubMenuBadgeBtn = m_pSideBtnObj.transform.FindChild ("BadgeButton").GetComponent<BadgeButtonClass> ();
		 m_pPresentBadgeBtn = m_pIconBtnObj [(int)BtnList.PresentBtn].transform.FindChild ("BadgeButton").GetComponent<BadgeButtonClass> ();
		 m_pRecodeBadgeBtn = m_pIconBtnObj [(int)BtnList.RecodeBtn].transform.FindChild ("BadgeButton").GetComponent<BadgeButtonClass> ();
		 m_pFriendBadgeBtn = m_pIconBtnObj [(int)BtnList.FriendRankBtn].transform.FindChild ("BadgeButton").GetComponent<BadgeButtonClass> ();
		 m_pOptionBadgeBtn = m_pIconBtnObj [(int)BtnList.OptionBtn].transform.FindChild ("BadgeButton").GetComponent<BadgeButtonClass> ();

		// Cached notice counts, read by UpdateBadge for the present, friend and capture badges.
		m_pServerNoticeValue = m_pGlobalVariableMng.GetNoticeValue ();
	}

	private void Update()
	{
		if (m_bInitialize == false) {
			return;
		}

		if (m_pInputMng.IsTouch () == true) {

			//チュートリアルで抑制時はタッチ禁止
			if( TutorialManager.Instance.IsProcess() == true)
			{
				// While a tutorial runs, any of these actions or targets ends Update for this
				// frame. That skips touch handling and also the slide animation, the timer and the
				// level refresh.
				if( m_pTutorialMng.GetNowAction() == TutorialAction.MAID_FRAME_IN
				   || m_pTutorialMng.GetNowAction() == TutorialAction.MAID_FRAME_OUT
				   || m_pTutorialMng.GetNowAction() == TutorialAction.FUKIDASHI_IN
				   || m_pTutorialMng.GetNowAction() == TutorialAction.FUKIDASHI_OUT
				   || m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FRAME_IN
				   || m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FRAME_OUT
				   || m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FUKIDASHI_IN
				   || m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FUKIDASHI_OUT
				   || m_pTutorialMng.GetNowAction() == TutorialAction.TALK
				   || m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_TALK
				   || m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT2_FRAME_IN
				   || m_pTutorialMng.GetNowAction() == TutorialAction.MAID_KNIGHT2_FRAME_OUT
				   || m_pTutorialMng.GetNowParam() == TutorialParam.OK_BUTTON
				   || m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN
				   || m_pTutorialMng.GetNowParam() == TutorialParam.LEFT_BLOCK_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE
				   || m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN
				   || m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN
				   || m_pTutorialMng.GetNowParam() == TutorialParam.GET_MONEY
				   || m_pTutorialMng.GetNowParam() == TutorialParam.GET_MANA
				   || m_pTutorialMng.GetNowParam() == TutorialParam.SLIME_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.REPLAY_BTN
				   || m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_BLOCK_MODEL
				   || m_pTutorialMng.GetNowParam() == TutorialParam.CAMP_MODEL
				   )
				{
					return;
				}
			}

			// On touch begin the start x is stored and a ray of up to 100 units is cast from the
			// UI camera; only a hit on the side button starts a drag.
			if(m_pInputMng.GetState() == InputManager.State.Begin)
			{
				m_fPrevTouchX = m_pInputMng.GetTouchPos().x;
				
				Ray ray = m_pNguiCamera.ScreenPointToRay(m_pInputMng.GetTouchPos());
				RaycastHit hit;
				
				if( Physics.Raycast(ray, out hit, 100.0f) == true)
				{
					//サブメニュー移動ボタンを押した
					if(m_pSideBtnObj== hit.collider.gameObject)
					{
						m_bSideBtn = true;
						m_iTouchCount = m_iProcessChengeTime;

						m_vCamera = Camera.main.transform.position;

						//SE
						SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER,false );
						return;
					}
				}
			}
			else if( m_pInputMng.GetState() == InputManager.State.Moved)
			{
				// During a side-button drag the main camera is forced back to its saved position
				// on each move, so the same gesture cannot also scroll the map.
				if( m_bSideBtn == true)
				{
					//カメラ移動制限の為強制的に初期化
					Camera.main.transform.position = m_vCamera; 

					// The post-decrement compares the old value. Starting from 5, the first five
					// move events only count down; the sixth starts moving the panel and leaves
					// the counter at -1.
					if(m_iTouchCount-- <= 0)
					{
						Vector3 pos = this.transform.localPosition;
						
						// The offset is start x minus current x. For example, with the menu
						// closed, start 300 and now 400, the offset is -100 and x becomes 0 -
						// (-100) = 100; the result is clamped to 0..245.
						m_fTouchX = m_fPrevTouchX - m_pInputMng.GetTouchPos().x;
						if( m_bSubMenu == true)
						{
							pos.x = (245) - m_fTouchX;
						}
						else
						{
							pos.x = (0) - m_fTouchX;
						}
						
						if( pos.x <= 0)
							pos.x = 0;
						else if( 245 <= pos.x)
							pos.x = 245;
						
						this.transform.localPosition = pos;
					}
				}
			}
			else if(m_pInputMng.GetState() == InputManager.State.Ended)
			{
				if(m_bSideBtn == true)
				{
					// A negative counter means the drag phase was reached, so the panel snaps by
					// position: at or below 120 it closes, otherwise it opens. A counter still at
					// 0 or more means a short tap, which toggles the menu.
					if( m_iTouchCount < 0)
					{
						m_bSideBtn = false;
						
						if( this.transform.localPosition.x <= 120)
						{
							m_bSubMenu = false;
							m_fSlidPos = 0;
							
							MapManager.Instance.SetCollectButtonTouch( true);
						}
						else
						{
							m_bSubMenu = true;
							m_fSlidPos = 245;
						}
					}
					else if( 0 <= m_iTouchCount)
					{
						m_bSideBtn = false;
						m_bSubMenu = !m_bSubMenu;

						if( m_bSubMenu == true )
						{
							m_fSlidPos = 245;
						}
						else
						{
							m_fSlidPos = 0;
						}
					}
					
					//チュートリアル
					if( TutorialManager.Instance.IsProcess() == true)
					{
						// During a tutorial, releasing the side button always leaves the menu
						// open, whether the gesture was a drag or a tap.
						m_bSideBtn = false;
						m_bSubMenu = true;
						m_fSlidPos = 245;
					}
				}
			}
		}

		//メニュー出してる時はここで位置調整をする
		if ( this.transform.localPosition.x != m_fSlidPos && m_bSideBtn == false) {
			// Runs only when no drag is active and moves 60 units per frame toward m_fSlidPos.
			// Opening from 0 passes 60, 120, 180 and 240, then clamps at 245; closing from 245
			// passes 185, 125, 65 and 5, then clamps at 0.
			int direction = 1;
			if( m_fSlidPos == 0.0d)
				direction = -1;
			Vector3 pos = this.transform.localPosition;
			pos.x+= 60 * direction;
			
			if( pos.x <= 0)
			{
				pos.x = 0;
				m_bSideBtn = false;
				// Reaching the closed edge re-enables collect-button touch on the map, as the
				// drag-close branch does.
				MapManager.Instance.SetCollectButtonTouch( true);
			}
			else if( 245 <= pos.x)
			{
				pos.x = 245;
				m_bSideBtn = false;
			}

			this.transform.localPosition = pos;

		}

		System.DateTime endTime = GlobalVariable.Instance. GetShieldEndTime ();
		System.DateTime nowTime = GlobalVariable.Instance.GetNowTime ();
		
		// Until the shield end time passes, the remaining span is shown, with GetTimeStr's second
		// flag true only when under one day. sa.Hours is the hours component (0 to 23): 1 or more
		// shows Btn01, otherwise Btn02. Once the shield has expired, the no-shield text and Btn00
		// are shown.
		if (endTime >= nowTime) {
			System.TimeSpan sa = endTime.Subtract (nowTime);
			m_pTimerUI.UpdateSliderText (GlobalVariable.Instance.GetTimeStr (sa, 0 < sa.Days ? false : true, false, false, false, false));

			if( 1 <= sa.Hours){
				SetSideBtn (false, true, false);
			}else{
				SetSideBtn (false, false, true);
			}
		} else {
			m_pTimerUI.UpdateSliderText (MessageManager.Instance.GetText (Msg.IFO_SHIELD_TYPE_NON));
			SetSideBtn (true, false, false);
		}

		//プレイヤーレベルアップ表示更新
		m_pLevelUI.UpdateSlider (m_pGlobalVariableMng.GetPlayerExp ());

	}

	//サイドボタンの表示設定
	public void SetSideBtn(bool bBtn00,bool bBtn01,bool bBtn02)
	{
		// Update passes exactly one true in each call, so only one of the three side-button
		// variants is shown at a time.
		m_pSideBtnObj.transform.FindChild ("Btn00").gameObject.SetActive (bBtn00);
		m_pSideBtnObj.transform.FindChild ("Btn01").gameObject.SetActive (bBtn01);
		m_pSideBtnObj.transform.FindChild ("Btn02").gameObject.SetActive (bBtn02);
	}

	/// <summary>
	/// Clears every pressed flag and rebuilds the worker button list from scratch, so flags raised
	/// by InuOnButtonClick last until the next call.
	/// </summary>
	public void Reset( MapEditorProc pMapEditor)
	{
		for (int i = 0; i < (int)BtnList.Max; ++i) {
			m_bIconBtn [i] = false;
		}

		m_bAddWorkerBtn = false;
		m_pWorkerIconBtnObj.Clear ();

		//作業員ボタンの押すことが出来るかの設定
		int iProductLevel = m_pGlobalVariableMng.GetWorkerValue ().GetValue (); 
		int iProductMax = m_pGlobalVariableMng.GetWorkerValue ().GetMaxValue ();

		GameObject WorkerIconBtn;
		for (int i = 0; i < m_iWorkerMax; ++i) {
			WorkerIconBtn = transform.FindChild ("WorkerBtn/Btn" + i.ToString("d3")).gameObject;

			// Slots below the worker level show Icon001 when the editor reports that worker
			// unused, or Icon000 when used, and both have colliders off. Slots at or above the
			// level show Icon002 and keep the collider on. For example, with level 3 only Btn003
			// and Btn004 can be clicked.
			if( i < iProductLevel)
			{
				//使用している

				bool[] bFlag;
				//標準中
				if( pMapEditor.IsUseWorker(i) == false)
				{
					bFlag = new bool[3]{false,true,false};
				}
				else
				{
					bFlag = new bool[3]{true,false,false};
				}

				WorkerIconBtn.transform.FindChild ("Icon000").gameObject.SetActive (bFlag[0]);
				WorkerIconBtn.transform.FindChild ("Icon001").gameObject.SetActive (bFlag[1]);
				WorkerIconBtn.transform.FindChild ("Icon002").gameObject.SetActive (bFlag[2]);

				Collider col = WorkerIconBtn.GetComponent<Collider>();
				col.enabled = bFlag[2];
			}
			else
			{
				bool[] bFlag = new bool[3]{false,false,true};
				
				WorkerIconBtn.transform.FindChild ("Icon000").gameObject.SetActive (bFlag[0]);
				WorkerIconBtn.transform.FindChild ("Icon001").gameObject.SetActive (bFlag[1]);
				WorkerIconBtn.transform.FindChild ("Icon002").gameObject.SetActive (bFlag[2]);
				
				Collider col = WorkerIconBtn.GetComponent<Collider>();
				col.enabled = bFlag[2];
			}


			m_pWorkerIconBtnObj.Add( WorkerIconBtn );
		}

		// The title and InitNumber both receive the stored level plus one, with the max level as
		// the upper bound.
		m_pLevelUI.transform.FindChild ("Title").GetComponent<UILabel> ().text = "Lv." + (m_pGlobalVariableMng.GetLevelValue ().GetValue () + 1).ToString ();
		m_pLevelUI.InitNumber (m_pGlobalVariableMng.GetLevelValue ().GetValue () + 1, m_pGlobalVariableMng.GetLevelValue().GetMaxValue(), true);

		//通知のバッジ表示
		UpdateBadge ();
	}

	//サブメニューを表示する
	public void DispSubMenu()
	{
		// Sets only the state; Update then slides the panel to 245 over the following frames.
		m_bSideBtn = false;
		m_fSlidPos = 245;
		m_bSubMenu = true;
	}

	//サブメニューを終了
	public void CloseSubMenu()
	{
		// Unlike DispSubMenu, this snaps the panel to the origin at once instead of animating.
		m_fSlidPos = 0;
		m_bSideBtn = false;
		m_bSubMenu = false;
		this.transform.localPosition = new Vector3 (0, 0, 0);
	}
	
	/**************************************************
	 * 
	 *         情報取得関数
	 * 
	 * ************************************************/

	//ボタン押したかどうか
	public bool IsBtn()
	{
		// True if any icon flag or the add-worker flag is raised; all of them stay raised until
		// Reset.
		for (int i = 0; i < (int)BtnList.Max; ++i) {
			if( m_bIconBtn[i])
				return true;
		}

		if ( m_bAddWorkerBtn) {
			return true;
		}

		return false;
	}

	//町結界開くか
	public bool IsShield()
	{
		return m_bIconBtn [(int)BtnList.TimerBtn];
	}

	//情報開くか
	public bool IsInfo()
	{
		return m_bIconBtn [(int)BtnList.InfoBtn];
	}

	//プレゼント表示するか
	public bool IsPresent()
	{
		return m_bIconBtn [(int)BtnList.PresentBtn];
	}

	//探索記録
	public bool IsRecode()
	{
		return m_bIconBtn [(int)BtnList.RecodeBtn];
	}

	//フレンドランキングボタン押したか
	public bool IsFriendRank()
	{
		return m_bIconBtn [(int)BtnList.FriendRankBtn];
	}

	//オプション開くか
	public bool IsOption()
	{
		return m_bIconBtn [(int)BtnList.OptionBtn];
	}

	//サブメニュー開いてるか
	public bool IsSubMenu()
	{
		return m_bSubMenu;
	}

	//サブメニューボタン押したか
	public bool IsSideBtn()
	{
		return m_bSideBtn;
	}

	//追加の作業員ボタン押したか
	public bool IsAddWorkerBtn()
	{
		return m_bAddWorkerBtn;
	}

	//通知のバッジを表示
	public void UpdateBadge()
	{
		int allBadgeNum = 0;
		// Up to tutorial index 7, every badge, the side one included, is zeroed and no counts are
		// read.
		if (m_pGlobalVariableMng.GetPlayerInfo ().GetTutorialIndex () <= 7) {
			m_pPresentBadgeBtn.Initialize (0);
			m_pRecodeBadgeBtn.Initialize (0);
			m_pFriendBadgeBtn.Initialize (0);
			m_pOptionBadgeBtn.Initialize (0);
			m_pSubMenuBadgeBtn.Initialize (0);

			return;
		}

		//プレゼント通知の表示
		allBadgeNum += m_pServerNoticeValue.GetPresentValue();
		m_pPresentBadgeBtn.Initialize (m_pServerNoticeValue.GetPresentValue());

		//探索記録
		AchievementManager.Instance.ProgressCheck ();
		// ProgressCheck runs before IsNotReleaseCount is read, so the record badge reflects the
		// latest check.
		allBadgeNum += AchievementManager.Instance.IsNotReleaseCount ();
		m_pRecodeBadgeBtn.Initialize (AchievementManager.Instance.IsNotReleaseCount ());

		//フレンド
		allBadgeNum += m_pServerNoticeValue.GetFriendValue();
		m_pFriendBadgeBtn.Initialize(m_pServerNoticeValue.GetFriendValue());

		//情報＆
		allBadgeNum += m_pServerNoticeValue.GetCaptureValue();
		m_pOptionBadgeBtn.Initialize (m_pServerNoticeValue.GetCaptureValue());

		// The side badge gets a fixed 65535 whenever any count is nonzero, not the sum. For
		// example, 2 presents plus 1 friend give 3, which is sent as 65535; when all counts are
		// zero, 0 is sent.
		if (allBadgeNum != 0) {
			allBadgeNum = 65535;
		}

		m_pSubMenuBadgeBtn.Initialize (allBadgeNum);

	}

	public void Initialize()
	{
		// Must be called before Update processes anything; nothing here resets it to false.
		m_bInitialize = true;
	}



	//ダイアログ用のボタン処理
	public void InuOnButtonClick( GameObject obj )
	{

		// Clicks are ignored during these tutorial states, a narrower set than Update checks (no
		// knight actions and no archer tower targets).
		if( m_pTutorialMng.GetNowAction() == TutorialAction.MAID_FRAME_IN
		   || m_pTutorialMng.GetNowAction() == TutorialAction.MAID_FRAME_OUT
		   || m_pTutorialMng.GetNowAction() == TutorialAction.FUKIDASHI_IN
		   || m_pTutorialMng.GetNowAction() == TutorialAction.FUKIDASHI_OUT
		   || m_pTutorialMng.GetNowAction() == TutorialAction.TALK
		   || m_pTutorialMng.GetNowParam() == TutorialParam.OK_BUTTON
		   || m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN
		   || m_pTutorialMng.GetNowParam() == TutorialParam.LEFT_BLOCK_MODEL
		   || m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL
		   || m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL
		   || m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL
		   || m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL
		   || m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE
		   || m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN
		   || m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN
		   || m_pTutorialMng.GetNowParam() == TutorialParam.GET_MONEY
		   || m_pTutorialMng.GetNowParam() == TutorialParam.GET_MANA
		   || m_pTutorialMng.GetNowParam() == TutorialParam.SLIME_MODEL
		   || m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL
		   || m_pTutorialMng.GetNowParam() == TutorialParam.REPLAY_BTN
		   || m_pTutorialMng.GetNowParam() == TutorialParam.CAMP_MODEL
		   )
		{
			return;
		}

		// Icon buttons are matched first, then worker slots. The first match raises its flag and
		// plays the enter sound; an unmatched object changes nothing.
		for(int i = 0;i < (int) BtnList.Max;i++)
		{
			if( obj == m_pIconBtnObj[i])
			{
				m_bIconBtn[i] = true;
				//SE
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER,false );
				return;
			}
		}

		for (int i = 0; i< m_pWorkerIconBtnObj.Count;i++) {
			if( obj == m_pWorkerIconBtnObj[i])
			{
				m_bAddWorkerBtn = true;
				//SE
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER,false );
				return;
			}
		}

	}
}
