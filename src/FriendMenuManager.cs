/*
 * Drives a friend menu screen as a per-frame state machine. Initialize resets it, and Update then
 * waits for the facility auto-update to idle, sends the request for the current tab, polls the
 * connection, parses the reply and redraws the list. Tab and search buttons only change fields
 * through InuOnButtonClick, and Update acts on those changes in the Waiting state. Row buttons
 * raise confirmation dialogs, and an accepted dialog sends an approve, reject or cancel request
 * that goes through the same Download state. The caller polls IsClose, IsInfo, GetFriendID,
 * IsDialog and IsConnecting, and parse or server errors end in the Error state, which sets the
 * close flag.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;


public class FriendMenuManager : MonoBehaviour
{
	//　メニューにおけるフレンドボタン
	private enum ButtonList {
		/// <summary>
		/// Each tab value indexes m_pButtonList and Max sizes that array, so BTN_CLOSE gets a slot
		/// that Awake leaves empty.
		/// </summary>
		BTN_FRIEND_LIST			= 0,
		BTN_FRIEND_PENDING		= (BTN_FRIEND_LIST+1),
		BTN_FRIEND_REGIST		= (BTN_FRIEND_PENDING+1),
		BTN_FRIEND_SEARCH		= (BTN_FRIEND_REGIST+1),
		BTN_CLOSE				= (BTN_FRIEND_SEARCH+1),
		Max,
	};

	//　サーバーリクエストボタン
	private enum RequestButton {
		/// <summary>
		/// Actions handled by _FriendRequest; BTN_APPLY returns there before anything is sent, and
		/// BTN_SEARCH has no branch in it.
		/// </summary>
		BTN_APPLY		= 0,
		BTN_APPLY_CANSEL,		// 申請キャンセル
		BTN_APPLY_APPROVE,		// 申請承認
		BTN_APPLY_REJECT,		// 申請拒否
		BTN_FRIEND_CANSEL,		// 友達キャンセル
		BTN_SEARCH,				// 友達検索
	};

	//　リクエストタイプ
	private enum ServerRequestType {
		/// <summary>
		/// Records which request is outstanding, so _FriendListDownloadProc knows which result
		/// class to parse the reply into.
		/// </summary>
		FRIEND_LIST	= 0,		// 友達リスト
		FRIEND_REQUEST,			// 友達リクエスト
		DURING_APPLY,			// 申請中
		APPLY,					// 申請
		APPLY_CANSEL,			// 申請キャンセル
		APPLY_APPROVE,			// 申請承認
		APPLY_REJECT,			// 申請拒否
		FRIEND_CANSEL,			// 友達キャンセル
		SEARCH,					// 検索
	}
	private enum State {
		/// <summary>
		/// None is the default value, so Update does nothing until Initialize moves the machine to
		/// Initialize.
		/// </summary>
		None = 0,
		Initialize,
		Download,
		Waiting,
		Dialog,
		Keyboard,
		FriendEnd,
		Error,
		End,
	};

	/// <summary>
	/// Payload serialized by LitJson for the apply cancel, approve and reject requests.
	/// </summary>
	private struct _applypid_send_info {
		public string applypid;
	}

	/// <summary>
	/// Payload for the search request; it holds the typed ID text.
	/// </summary>
	private struct _friend_search_info {
		public string searchpid;
	}

	/// <summary>
	/// Payload for ending an existing friendship.
	/// </summary>
	private struct _friendpid_send_info {
		public string friendpid;
	}

	/// <summary>
	/// Set only in the Error state once the error dialog is acknowledged, and cleared by Reset.
	/// </summary>
	bool			m_bClose;
	private State		m_eState;
	
	private GlobalVariable				m_pGlobalMng;
	private ConnectionInfo				m_pConnectInfo;
	/// <summary>
	/// Last friend list reply. FriendItemDisp reads its max on every tab, so a friend list or
	/// friend cancel reply must have been parsed before any redraw.
	/// </summary>
	private ResultFriendDownload		m_pResultFriendData;
	/// <summary>
	/// Shared reply for the registration, pending and search tabs and for the apply actions.
	/// </summary>
	private ResultApplyDownload			m_pResultApplyDownload;
	private ResultFriendApply			m_pResultFriendApply;
	private MessageManager				m_pMsgMng;

	private GameObject			m_pBaseObject;

	/// <summary>
	/// Holds the Max and Min labels that show the friend limit and the current count.
	/// </summary>
	private GameObject			m_pFriendListNum;
	private GameObject			m_pFrendRegistNumIcon;
	private GameObject			m_pFrendPendingNumIcon;

	private GameObject[]		m_pButtonList;
	private GameObject			m_pScrollBase;
	private GameObject			m_pScrollGridBase;
	private GameObject			m_pScrollItemBase;
	/// <summary>
	/// Grid position captured in Awake and restored before each reposition, so a rebuilt list
	/// starts from its first row.
	/// </summary>
	private Vector3				m_vInitPos;

	/// <summary>
	/// Incoming request count from the last reply; it drives the badge on the registration tab.
	/// </summary>
	private int					m_iRequestNum;
	/// <summary>
	/// Outgoing pending count from the last reply; it drives the badge on the pending tab.
	/// </summary>
	private int					m_iDuringNum;
	/// <summary>
	/// Row components built by FriendItemDisp. Element 0 is the scene's template item, which is
	/// reused rather than cloned.
	/// </summary>
	private List<FriendListItem> m_pFriendList;
	private  int					m_iAllFriendNum;

	/// <summary>
	/// Tab chosen by a click. The Waiting state compares it with m_ePrevType to detect a tab
	/// switch.
	/// </summary>
	private ButtonList			m_eType;
	private ButtonList			m_ePrevType;
	private RequestButton		m_eRequestType;
	private ServerRequestType	m_eServerRequestType;

	/// <summary>
	/// Row whose button opened the current dialog; it is cleared once the dialog closes.
	/// </summary>
	private FriendListItem		m_pSelectFriendItem;
	private DialogBoxManager	m_pDialogMng;

	/// <summary>
	/// Set together with m_sPlayerID when a row's info button is pressed, for the caller to read.
	/// </summary>
	bool						m_bInfoBtn;

	private string				m_sPlayerID = string.Empty;


	private GameObject			m_pSearchObj;
		private GameObject		m_pSearchIdObj;
		private GameObject		m_pSearchBtnObj;
		private UILabel			m_pSearchIdLabel;
		private UILabel			m_pSearchMsgLabel;

	/// <summary>
	/// Count shown on the Min label and compared against the friend achievements' progress.
	/// </summary>
	private int					m_iFriendCount;

//------------------------------------------------
	void Awake()
	{
		// Caches scene objects and fills the tab labels from MessageManager; each child path must
		// exist, or FindChild returns null and the .gameObject access throws.
		m_pGlobalMng				= GlobalVariable.Instance;
		m_pMsgMng					= MessageManager.Instance;

		m_pButtonList			= new GameObject[(int)ButtonList.Max];

		m_pBaseObject				= transform.FindChild("offset").gameObject;

		m_pButtonList[(int)ButtonList.BTN_FRIEND_LIST]	= m_pBaseObject.transform.FindChild("Btn_List").gameObject;
		m_pBaseObject.transform.FindChild("Btn_List/Label").GetComponent<UILabel>().text = m_pMsgMng.GetText(Msg.FRD_LIST);
		m_pFriendListNum			= m_pBaseObject.transform.FindChild("Btn_List/Num").gameObject;
		m_pButtonList[(int)ButtonList.BTN_FRIEND_PENDING]	= m_pBaseObject.transform.FindChild("Btn_Pending").gameObject;
		m_pBaseObject.transform.FindChild("Btn_Pending/Label").GetComponent<UILabel>().text = m_pMsgMng.GetText(Msg.FRD_PENDING);
		m_pFrendPendingNumIcon		= m_pBaseObject.transform.FindChild("Btn_Pending/Icon").gameObject;
		m_pButtonList[(int)ButtonList.BTN_FRIEND_REGIST]	= m_pBaseObject.transform.FindChild("Btn_Regist").gameObject;
		m_pBaseObject.transform.FindChild("Btn_Regist/Label").GetComponent<UILabel>().text = m_pMsgMng.GetText(Msg.FRD_REGIST_REQUEST);
		m_pFrendRegistNumIcon		= m_pBaseObject.transform.FindChild("Btn_Regist/Icon").gameObject;
		m_pButtonList[(int)ButtonList.BTN_FRIEND_SEARCH]	= m_pBaseObject.transform.FindChild("Btn_Search").gameObject;
			m_pBaseObject.transform.FindChild("Btn_Search/Label").GetComponent<UILabel>().text = m_pMsgMng.GetText(Msg.FRD_SEARCH_LABEL);
			m_pSearchObj			= m_pBaseObject.transform.FindChild("Search").gameObject;
			m_pSearchMsgLabel		= m_pSearchObj.transform.FindChild("Label").GetComponent<UILabel>();
			m_pSearchIdObj			= m_pSearchObj.transform.FindChild("DebugUID").gameObject;
			m_pSearchBtnObj			= m_pSearchObj.transform.FindChild("Btn").gameObject;
			m_pSearchIdLabel		= m_pSearchIdObj.transform.FindChild("Label").GetComponent<UILabel>();
			m_pSearchMsgLabel.text	= m_pMsgMng.GetText(Msg.FRD_SEARCH_MSG_00);


		// リストアイテム
		m_pScrollItemBase			= m_pBaseObject.transform.FindChild("ScrollPanel/Grid/item").gameObject;
		m_pScrollBase				= m_pBaseObject.transform.FindChild("ScrollPanel").gameObject;
		m_pScrollGridBase			= m_pBaseObject.transform.FindChild("ScrollPanel/Grid").gameObject;
		m_pScrollItemBase			= m_pBaseObject.transform.FindChild("ScrollPanel/Grid/item").gameObject;
		// Stored before any row is added, so it is the grid's empty starting position.
		m_vInitPos					= m_pScrollGridBase.transform.position;

		m_pFriendList				= new List<FriendListItem>();

		// Hides the menu until a download finishes and MenuBtnDisp shows it.
		Disp( false );
	}

	public bool IsClose()
	{
		return m_bClose;
	}

	public bool	IsInfo()
	{
		return m_bInfoBtn;
	}

	public string	GetFriendID()
	{
		return m_sPlayerID;
	}

	public bool IsDialog()
	{
		return ( m_eState == State.Dialog );
	}

	public void Reset()
	{
		// Clears the outward signals; the friend count is reloaded from the next reply.
		m_bClose				= false;
		m_bInfoBtn				= false;
		m_sPlayerID				= string.Empty;

		m_iFriendCount		= 0;
	}

	public bool IsConnecting()
	{
		return ( m_eState == State.Download );
	}

//-----------------------------------------------
	public void Initialize()
	{
		Reset();

		m_eType			= ButtonList.BTN_FRIEND_LIST;
		// Matching the previous tab to the current one keeps Waiting from treating the first
		// display as a tab switch.
		m_ePrevType		= m_eType;
		// Auto-update is stopped here, and the Initialize state waits until it reports waiting
		// mode before sending the first request.
		FacilityAutoUpload.Instance.StopAutoUpdate();

		m_eState = State.Initialize;
	}
//------------------------------------------------
	public  void	Disp( bool bVal )
	{
		m_pBaseObject.SetActive( bVal );
	}

//------------------------------------------------
	void Update()
	{
		switch( m_eState ){
		case State.None:
			break;

		case State.Initialize:
			if( FacilityAutoUpload.Instance.IsWaitingMode() ){
				_FriendListDownload( m_eType );
			}
			break;

		case State.Download:
			// True only after a successful reply, including a friend cancel that returns to
			// Initialize for a reload. Failures move to Error and leave auto-update stopped.
			if( _FriendListDownloadProc() ){
				FacilityAutoUpload.Instance.StartAutoUpdate( 10 );
				GlobalVariable.Instance.LoadingObjDispOff();
			}
			break;

		case State.Waiting:
			// A tab click only changed m_eType. Seeing it differ from m_ePrevType hides the menu,
			// stops auto-update and restarts the download cycle for the new tab.
			if( m_ePrevType != m_eType )
			{
				m_ePrevType		= m_eType;
				
				Disp( false );
				FacilityAutoUpload.Instance.StopAutoUpdate();
				
				m_eState = State.Initialize;

				// 検索ならノーデータにしておく		
				if( m_eType == FriendMenuManager.ButtonList.BTN_FRIEND_SEARCH )
				{
					m_pSearchMsgLabel.text	= m_pMsgMng.GetText(Msg.FRD_SEARCH_MSG_00);
					m_pSearchIdLabel.text	= string.Empty;
				}
			}

			// Each row is polled for a pressed button, even in the frame a tab switch is detected.
			for( int i=0; i<m_pFriendList.Count; i++ ){
				if( m_pFriendList[i].GetSelectButton() != FriendListItemButtonItem.None ){
					if( m_pFriendList[i].GetSelectButton() == FriendListItemButtonItem.BTN_INFO ){
						// フレンド情報show
						m_pFriendList[i].ResetButton();
						// The state stays Waiting; the caller learns of the press through IsInfo
						// and GetFriendID.
						m_eState = State.Waiting;
						m_bInfoBtn = true;
						m_sPlayerID = m_pFriendList[i].GetFriendID();
					}
					else{
						if( m_pFriendList[i].GetSelectButton() == FriendListItemButtonItem.BTN_REGIST ){
							// フレンド申請受理付
							string title;
							string msg;
							// The row keeps its pressed button, so the Dialog state can tell
							// approve from erase.
							m_pSelectFriendItem	= m_pFriendList[i];
							title				= m_pMsgMng.GetText( Msg.DLG_FRIEND_REGIST_TITLE );
							msg					= m_pMsgMng.GetText( Msg.DLG_FRIEND_REGIST_MSG,
											m_pSelectFriendItem.GetFriendName() );
							m_pGlobalMng.ShowDialog( BtnType.SelectBtn, title, msg, false );
							m_pDialogMng = m_pGlobalMng.GetDialogBoxManager();

							m_eState = State.Dialog;
						}
						else if( m_pFriendList[i].GetSelectButton() == FriendListItemButtonItem.BTN_ERASE )
						{
							string title;
							string msg;

							m_pSelectFriendItem = m_pFriendList[i];

							// The erase button's meaning depends on the tab: unfriend on the list,
							// reject on registration, and withdraw the request on pending.
							if( m_eType == ButtonList.BTN_FRIEND_LIST ){	
								// フレンド解除
								title	= m_pMsgMng.GetText( Msg.DLG_FRIEND_RELEASE_TITLE );
								msg		= m_pMsgMng.GetText( Msg.DLG_FRIEND_RELEASE_MSG,
											m_pSelectFriendItem.GetFriendName() );
								m_pGlobalMng.ShowDialog( BtnType.SelectBtn, title, msg, true );
							}
							else if( m_eType == ButtonList.BTN_FRIEND_REGIST ){
								// フレンド申請受理拒否
								title	= m_pMsgMng.GetText( Msg.DLG_FRIEND_REGIST_DENY_TITLE );
								msg		= m_pMsgMng.GetText( Msg.DLG_FRIEND_REGIST_DENY_MSG,
											m_pSelectFriendItem.GetFriendName() );
								m_pGlobalMng.ShowDialog( BtnType.SelectBtn, title, msg, true );
							}
							else if( m_eType == ButtonList.BTN_FRIEND_PENDING ){
								// フレンド申請削除
								title	= m_pMsgMng.GetText( Msg.DLG_FRIEND_REQUEST_CANSEL_TITLE );
								msg		= m_pMsgMng.GetText( Msg.DLG_FRIEND_REQUEST_CANSEL_MSG,
											m_pSelectFriendItem.GetFriendName() );
								m_pGlobalMng.ShowDialog( BtnType.SelectBtn, title, msg, true );
							}
							else if( m_eType == ButtonList.BTN_FRIEND_SEARCH ){
								// On the search tab erase sends nothing. It clears the result
								// rows, re-enables the message label and hides the template, and
								// the return ends this frame's Update.
								m_pSelectFriendItem.ResetButton();
								m_pSelectFriendItem	= null;

								// 検索結果をnoDataにしておく		
								m_pSearchMsgLabel.enabled	= true;
								m_pSearchIdLabel.text	= string.Empty;
								FriendItemInit();

								m_pScrollItemBase.SetActive( false );
								return;
							}

							m_pDialogMng = m_pGlobalMng.GetDialogBoxManager();
							m_eState = State.Dialog;
						}
						else if( m_pFriendList[i].GetSelectButton() == FriendListItemButtonItem.BTN_APP ){
							m_pSelectFriendItem	= m_pFriendList[i];

							string					uid;
							string					name;
							Msg						message;

							uid			= m_pSelectFriendItem.GetFriendID();
							name		= m_pSelectFriendItem.GetFriendName();
							message		= Msg.DLG_FRIEND_REQUEST_MSG_01;
							
							m_pGlobalMng.ShowFriendRequestDialog( uid, name, message );
							m_eState	= State.FriendEnd;
						}
					}
				}
			}
			break;

		case State.Dialog:
			// フレンド申請受理付
			if( m_pDialogMng.IsOk() ){
				// The row's pressed button is read here, before ResetButton below, because that
				// button decides which request is sent.
				if( m_pSelectFriendItem.GetSelectButton() == FriendListItemButtonItem.BTN_REGIST ){
					// 受理OK
					_FriendRequest( RequestButton.BTN_APPLY_APPROVE, m_pSelectFriendItem.GetFriendID() );

					// The count is raised locally. Once it exceeds ACH_FRIEND_NUM_1's progress,
					// all three friend achievements are set to it; for example, progress 3 and a
					// count of 4 set all three to 4.
					m_iFriendCount++;

					// 実績解除
					if( GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress(
						(int)(Achieve.ACH_FRIEND_NUM_1)) < ( m_iFriendCount ) )
					{
						// フレンド1人
						GlobalVariable.Instance.GetPlayerInfo().SetAchievementProgress(
							(int)(Achieve.ACH_FRIEND_NUM_1), m_iFriendCount );
						// フレンド5人
						GlobalVariable.Instance.GetPlayerInfo().SetAchievementProgress(
							(int)(Achieve.ACH_FRIEND_NUM_2), m_iFriendCount );
						// フレンド10人
						GlobalVariable.Instance.GetPlayerInfo().SetAchievementProgress(
							(int)(Achieve.ACH_FRIEND_NUM_3), m_iFriendCount );
					}
				}
				else if( m_pSelectFriendItem.GetSelectButton() == FriendListItemButtonItem.BTN_ERASE ){
					if( m_eType == ButtonList.BTN_FRIEND_LIST ){
						// フレンドキャンセル
						_FriendRequest( RequestButton.BTN_FRIEND_CANSEL, m_pSelectFriendItem.GetFriendID() );
						// Decremented locally and written to the Min label at once; the reply then
						// triggers a reload of the list.
						m_iFriendCount--;
						m_pFriendListNum.transform.FindChild("Min").GetComponent<UILabel>().text = m_iFriendCount.ToString()  ;
					}
					else if( m_eType == ButtonList.BTN_FRIEND_REGIST ){
						// 受理NG
						_FriendRequest( RequestButton.BTN_APPLY_REJECT, m_pSelectFriendItem.GetFriendID() );
					}
					else if( m_eType == ButtonList.BTN_FRIEND_PENDING ){
						// 申請キャンセル
						_FriendRequest( RequestButton.BTN_APPLY_CANSEL, m_pSelectFriendItem.GetFriendID() );
					}
				}
				m_pGlobalMng.CloseDialog();

				m_pDialogMng = null;

				m_pSelectFriendItem.ResetButton();
				m_pSelectFriendItem	= null;
			}
			else if( m_pDialogMng.IsClose() ){
				m_pGlobalMng.CloseDialog();

				m_pDialogMng = null;

				m_pSelectFriendItem.ResetButton();
				m_pSelectFriendItem	= null;

				// Cancelling sends nothing and goes back to Waiting.
				m_eState = State.Waiting;
			}
			break;

		case State.Keyboard:
			// Waits for the on-screen keyboard to close before copying its text into the search ID
			// label. The search itself starts only from the search button.
			if( InputManager.Instance.IsShowingKeyboard() == false ){
				m_pSearchIdLabel.text = InputManager.Instance.GetKeyboardString();
				m_eState					= State.Waiting;
			}
			break;

		case State.FriendEnd:
			DialogBoxManager	pDlgMng;
			pDlgMng = GlobalVariable.Instance.GetDialogBoxManager();
			// Either button on the request dialog returns to Waiting. OK also sets m_ePrevType to
			// BTN_CLOSE, which no tab uses, so the next Waiting frame sees a tab change and
			// reloads the current tab.
			if( ( pDlgMng.IsOk() ) || ( pDlgMng.IsClose() ) )
			{
				m_pSelectFriendItem.ResetButton();
				GlobalVariable.Instance.CloseDialog();
				m_eState = State.Waiting;
				if( ( pDlgMng.IsOk() ) ){
					m_ePrevType = ButtonList.BTN_CLOSE;
				}
			}
			break;


		case State.Error:
			bool	bVal;
			DialogBoxManager pDialog;

			bVal	= false;

			pDialog	= m_pGlobalMng.GetDialogBoxManager();
			// With no dialog manager, the error counts as acknowledged at once; otherwise it waits
			// for OK before setting the close flag for the caller.
			if( pDialog == null )
			{
				bVal	= true;
			}
			else
			{
				if( pDialog.IsOk() )
				{
					bVal	= true;
				}
			}
			if( bVal == true )
			{
				m_pGlobalMng.CloseDialog();

				m_bClose = true;
			}

			break;
		}
	}

	// ------------------------------------------------------------------
	// 
	// ------------------------------------------------------------------
	/*!
		メニュー。ボタンをon/off
	*/	
	public void	MenuBtnDisp()
	{
		// Shows the On sprite for the selected tab and the Off sprite for the others, shows the
		// search panel only on the search tab, then rebuilds the list.
		GameObject	pObj;

		int	i;
		// The loop stops at BTN_FRIEND_SEARCH because BTN_CLOSE's slot in m_pButtonList is never
		// filled.
		for( i=0; i<=(int)ButtonList.BTN_FRIEND_SEARCH; i++ )
		{
			// 有効なのON
			if( i == ((int)m_eType) )
			{	// ON
				pObj		= m_pButtonList[i].transform.FindChild("Btn_On").gameObject;
				pObj.SetActive( true );
				// OFF
				pObj		= m_pButtonList[i].transform.FindChild("Btn_Off").gameObject;
				pObj.SetActive( false );
			}
			else
			{	// OFF
				pObj		= m_pButtonList[i].transform.FindChild("Btn_On").gameObject;
				pObj.SetActive( false );
				// OFF
				pObj		= m_pButtonList[i].transform.FindChild("Btn_Off").gameObject;
				pObj.SetActive( true );
			}
		}

		// 検索ボタンのON
		m_pSearchObj.SetActive( false );
		if( m_eType == ButtonList.BTN_FRIEND_SEARCH	)
		{
			m_pSearchObj.SetActive( true );
		}
		FriendItemDisp();
	}

	public void FriendItemInit()
	{
		if( m_pFriendList == null ){
			return;
		}

		// Starts at 1 because element 0 is the scene's template item, which is kept and later
		// hidden rather than destroyed.
		for( int i=1; i<m_pFriendList.Count; i++ ){
			if( m_pFriendList[i] != null ){
				m_pFriendList[i].Release();
				Destroy( m_pFriendList[i].gameObject );
			}
		}

		m_pFriendList.Clear();
	}

//-----------------------------------------------
// フレンドリストの表示
	public void FriendItemDisp()
	{
		int		i;
		int		iMax;

		// Read from the last friend list reply, even on the other tabs.
		iMax		= int.Parse( m_pResultFriendData.max );

		Disp( true );

		// 今あるアイテムを消す
		for( i=1; i<m_pFriendList.Count; i++ )
		{
			if( m_pFriendList[i] != null ){
				m_pFriendList[i].Release();
				Destroy( m_pFriendList[i].gameObject );		
			}
		}
		// Clearing also drops the template entry, which stays hidden until the rebuild reuses it.
		m_pFriendList.Clear();
		m_pScrollItemBase.SetActive( false );

		// 申請
		m_pFrendRegistNumIcon.SetActive( false );
		// Badges appear only for positive counts.
		if( m_iRequestNum > 0 )
		{
			m_pFrendRegistNumIcon.SetActive( true );
			m_pFrendRegistNumIcon.transform.FindChild("Label").GetComponent<UILabel>().text	= m_iRequestNum.ToString();
		}

		m_pFrendPendingNumIcon.SetActive( false );
		if( m_iDuringNum > 0 )
		{
			m_pFrendPendingNumIcon.SetActive( true );
			m_pFrendPendingNumIcon.transform.FindChild("Label").GetComponent<UILabel>().text	= m_iDuringNum.ToString();
		}

		// 表示するフレンドリストを作る
		if( m_eType == ButtonList.BTN_FRIEND_LIST )
		{
			// A missing frienddata array counts as zero friends.
			if(  m_pResultFriendData.frienddata != null )
			{
				m_iAllFriendNum	= m_pResultFriendData.frienddata.Count;
			}
			else
			{
				m_iAllFriendNum = 0;
			}

			// On the list tab, the shown count is the number of rows, which overwrites the
			// server's count. The achievements are then raised in the same way as in the Dialog
			// state.
			m_iFriendCount	= m_iAllFriendNum;

			if( GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress(
				(int)(Achieve.ACH_FRIEND_NUM_1)) < ( m_iFriendCount ) )
			{
				// フレンド1人
				GlobalVariable.Instance.GetPlayerInfo().SetAchievementProgress(
					(int)(Achieve.ACH_FRIEND_NUM_1), m_iFriendCount );
				// フレンド5人
				GlobalVariable.Instance.GetPlayerInfo().SetAchievementProgress(
					(int)(Achieve.ACH_FRIEND_NUM_2), m_iFriendCount );
				// フレンド10人
				GlobalVariable.Instance.GetPlayerInfo().SetAchievementProgress(
					(int)(Achieve.ACH_FRIEND_NUM_3), m_iFriendCount );
			}

		}
		else if( ( m_eType == ButtonList.BTN_FRIEND_SEARCH ) )
		{
			m_iAllFriendNum	= 0;

			// The search tab shows rows only when a reply exists and the ID label is not empty. A
			// reply with no rows switches the message label to the not-found text.
			m_pSearchMsgLabel.enabled	= true;
			// 検索が成功したら
			if( ( m_pResultApplyDownload != null ) && ( m_pSearchIdLabel.text != string.Empty ) )
			{
				m_iAllFriendNum = m_pResultApplyDownload.applydata.Count;

				if( m_iAllFriendNum <= 0 )
				{
					// 次は_01にする
					m_pSearchMsgLabel.text	= MessageManager.Instance.GetText( Msg.FRD_SEARCH_MSG_01 );
				}
				else
				{
					m_pSearchMsgLabel.enabled	= false;
				}
			}
		}
		else 
		{
			// The registration and pending tabs take their rows from the apply reply.
			m_iAllFriendNum	= m_pResultApplyDownload.applydata.Count;
		}

		if( 0 < m_iAllFriendNum )
		{
			UIGrid		pGrid;

			UIScrollView	sc = m_pScrollBase.GetComponent<UIScrollView>();

			// With two rows or fewer, scrolling is turned off; three or more turn it on.
			if( m_iAllFriendNum <= 2 )
			{
				sc.enabled = false;
			}
			else
			{
				sc.enabled = true;
			}

			for( i=0; i<m_iAllFriendNum; i++ )
			{
				UIDragScrollView	pDragScroll;
				GameObject			pItem;

				// Row 0 reuses the template and later rows are clones of it. For example, with 3
				// results the template becomes item000 and the clones become item001 and item002.
				if( i == 0 ){
					pItem				= m_pScrollItemBase;
				}
				else{
					pItem				= (GameObject)Instantiate( m_pScrollItemBase );
				}
				if( pItem == null ){
					break;
				}
				pItem.SetActive( true );
				pItem.name			= "item" + i.ToString("d3");
				
				// Parenting each row under the grid and resetting its local position lets UIGrid
				// lay the rows out when repositionNow is set below.
				pItem.transform.parent			= m_pScrollGridBase.transform;
				pItem.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );
				pItem.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
				
				pDragScroll									= pItem.GetComponent<UIDragScrollView>();
				pDragScroll.scrollView						= sc;
				
				FriendListItem		pFriendItem;
				pFriendItem			= pItem.GetComponent<FriendListItem>();

				if( m_eType == ButtonList.BTN_FRIEND_LIST ){
					pFriendItem.Initialize( 
									m_pResultFriendData.frienddata[i] );
				}
				else{
					// Search results use the FriendApp type and pending rows use Pending;
					// registration keeps the default Regist.
					FriendListItemType	iType;
					//	申請一覧か申請中一覧か
					iType	= FriendListItemType.Regist;
					if( m_eType == ButtonList.BTN_FRIEND_PENDING ){
						iType	= FriendListItemType.Pending;
					}
					else if( m_eType == ButtonList.BTN_FRIEND_SEARCH ){
						iType	= FriendListItemType.FriendApp;
					}
					pFriendItem.Initialize(
								m_pResultApplyDownload.applydata[i], iType );
				}

				m_pFriendList.Add( pFriendItem );	
	
			}
	
			//　リストのソート
			m_pScrollGridBase.transform.position	= m_vInitPos;
			// Restoring the start position and then flagging repositionNow makes the grid lay the
			// rows out again from the top.
			pGrid						= m_pScrollGridBase.GetComponent<UIGrid>();
			pGrid.repositionNow			= true;

		}

		// Max comes from the friend list reply. Min comes from m_iFriendCount, which on the
		// non-list tabs is the server's now value.
		m_pFriendListNum.transform.FindChild("Max").GetComponent<UILabel>().text	= iMax.ToString();
		m_pFriendListNum.transform.FindChild("Min").GetComponent<UILabel>().text	= m_iFriendCount.ToString();
	}

	// -----------------------------------------------
	private	void	InuOnButtonClick(GameObject obj)
	{
		// Plays the enter sound for every click, then checks the tab buttons first. A tab click
		// only stores the new tab for Update to act on.
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );

		for( int i = 0; i<=(int)ButtonList.BTN_FRIEND_SEARCH; i++ ){
			if( obj == m_pButtonList[i] ){
				m_eType		= (ButtonList)i;
				return;
			}
		}

		if( obj == m_pSearchIdObj )
		{
			// Opens a number pad keyboard; the Keyboard state copies its text once it closes.
			InputManager.Instance.ShowKeyboard( string.Empty, TouchScreenKeyboardType.NumberPad );
			m_eState	= State.Keyboard;
		}
		else if( obj == m_pSearchBtnObj )
		{
			// 入れてないはじく
			if( m_pSearchIdLabel.text == string.Empty )
			{
				return;
			}
			// Both IDs are compared as integers, so typed text "007" matches a PID of 7, and
			// non-numeric text throws FormatException.
			int	iPid = int.Parse( GlobalVariable.Instance.GetServerPID() );
			int iIn	= int.Parse( m_pSearchIdLabel.text );

			// 自分のIDだったら、初期化
			if( iPid == iIn )
			{
				// Searching for one's own ID clears the rows and shows the MSG_02 text without
				// sending any request.
				FriendItemInit();
				m_pScrollItemBase.SetActive( false );
				m_pSearchMsgLabel.enabled	= true;
				m_pSearchMsgLabel.text	= MessageManager.Instance.GetText( Msg.FRD_SEARCH_MSG_02 );
				return;
			}

			// 検索開始
			m_eState = State.Initialize;
		}
	}

//-----------------------------------------------
	void _FriendListDownload( ButtonList	eButtonType )
	{
		// 該当サーバーをつなげに行く
		string			sEvent;
		string			SArg;

		// Maps the tab to a server event and remembers the request type; only the search tab sends
		// an argument.
		sEvent		= string.Empty;
		SArg		= null;

		//　友達リストだったら
		if( eButtonType == ButtonList.BTN_FRIEND_LIST ){
			sEvent					= ("friend_list_data");
			m_eServerRequestType	= ServerRequestType.FRIEND_LIST;
		}
		//  申請中リストだったら
		if( eButtonType == ButtonList.BTN_FRIEND_REGIST ){
			sEvent					= ("friend_request_data");
			m_eServerRequestType	= ServerRequestType.FRIEND_REQUEST;
		}
		// 申請リストだったら
		else if( eButtonType == ButtonList.BTN_FRIEND_PENDING ){
			sEvent					= ("friend_during_apply_data");
			m_eServerRequestType	= ServerRequestType.DURING_APPLY;
		}
		else if( eButtonType == ButtonList.BTN_FRIEND_SEARCH )
		{
			// An empty search ID skips the network: the list is redrawn, Waiting resumes and the
			// loading indicator is hidden.
			if( m_pSearchIdLabel.text == string.Empty )
			{
				MenuBtnDisp();
				m_eState		= State.Waiting;

				GlobalVariable.Instance.LoadingObjDispOff();
				return;
			}
			sEvent			= "friend_search";

			_friend_search_info		pInfo;
			pInfo.searchpid			= m_pSearchIdLabel.text;
			SArg			= JsonMapper.ToJson( pInfo );
			m_eServerRequestType	= ServerRequestType.SEARCH;
		}
		// Every request sends the player UID and the server SID. The loading indicator stays on
		// until the reply is handled.
		m_pConnectInfo		= NetworkManager.Instance.Connect(
											sEvent,
											m_pGlobalMng.GetPlayerUID(),
											m_pGlobalMng.GetServerSID(),
											SArg, false );

		GlobalVariable.Instance.LoadingObjDispOn();

		// Download then polls _FriendListDownloadProc each frame.
		m_eState = State.Download;
	}


//---------------------------
	void _FriendRequest( RequestButton	eRequestType, string friendID )
	{
		string		sEvent;
		string		SArg;

		sEvent		= string.Empty;
		SArg		= string.Empty;

		// Stores the action, builds its JSON payload with an applypid or friendpid field, and
		// sends it like a list download, so the reply is handled by _FriendListDownloadProc.
		m_eRequestType		= eRequestType;

		//	友達申請のシーケンス
		if( m_eRequestType == RequestButton.BTN_APPLY ){
			// BTN_APPLY leaves before connecting, so the state does not change.
			return;
		}

		// 友達申し込みキャンセル
		if( m_eRequestType == RequestButton.BTN_APPLY_CANSEL ){
			sEvent				= ("friend_apply_cancel");

			_applypid_send_info		pInfo;
			pInfo.applypid		= friendID;

			SArg				= JsonMapper.ToJson(pInfo);
			m_eServerRequestType	= ServerRequestType.APPLY_CANSEL;
		}
		// 友達申請承認
		else if( m_eRequestType == RequestButton.BTN_APPLY_APPROVE ){
			sEvent				= ("friend_apply_approve");

			_applypid_send_info		pInfo;
			pInfo.applypid		= friendID;

			SArg				= JsonMapper.ToJson(pInfo);
			m_eServerRequestType	= ServerRequestType.APPLY_APPROVE;
		}
		// 友達申請拒否
		else if( m_eRequestType == RequestButton.BTN_APPLY_REJECT ){
			sEvent				= ("friend_apply_reject");

			_applypid_send_info		pInfo;
			pInfo.applypid		= friendID;

			SArg				= JsonMapper.ToJson(pInfo);
			m_eServerRequestType	= ServerRequestType.APPLY_REJECT;
		}
		// 友達リキャン
		else if( m_eRequestType == RequestButton.BTN_FRIEND_CANSEL ){
			sEvent				= ("friend_cancel");

			_friendpid_send_info		pInfo;
			pInfo.friendpid	= friendID;

			SArg				= JsonMapper.ToJson(pInfo);
			m_eServerRequestType	= ServerRequestType.FRIEND_CANSEL;
		}

		// 該当サーバーにつなげに行く
		m_pConnectInfo						= NetworkManager.Instance.Connect( sEvent,
											m_pGlobalMng.GetPlayerUID(),
											m_pGlobalMng.GetServerSID(),
											SArg, false );
		m_eState = State.Download;
	}

//---------------------------
	bool _FriendListDownloadProc()
	{
		string		sResult;

		sResult			= string.Empty;

		// Returns false while the connection is still running, and Update keeps polling.
		if( m_pConnectInfo.IsEnd() == false )
		{
			return false;
		}

		DebugLog.Log( "Download[" + m_pConnectInfo.GetDownloadText() );
		// The reply is parsed into the result class that matches the request type. A parse
		// exception shows an error dialog, enters Error and returns false.
		switch( m_eServerRequestType ){
		case ServerRequestType.FRIEND_LIST:
		case ServerRequestType.FRIEND_CANSEL:
			m_pResultFriendData	= new ResultFriendDownload();
			try
			{
				m_pResultFriendData.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			}
			catch
			{
				// エラーダイアログ表示
				GlobalVariable.Instance.ShowErrorDialog( "0512" );
				m_eState = State.Error;
				GlobalVariable.Instance.LoadingObjDispOff();
				return false;
			}

			sResult					= m_pResultFriendData.code;

			// The counts come from string fields parsed with int.Parse.
			m_iRequestNum	= int.Parse( m_pResultFriendData.request );
			m_iDuringNum	= int.Parse( m_pResultFriendData.during );
			m_iFriendCount	= int.Parse( m_pResultFriendData.now );
			break;

		// フレンド申請ボタンにより帰ってきた値
		case ServerRequestType.FRIEND_REQUEST:
		case ServerRequestType.DURING_APPLY:
		case ServerRequestType.APPLY_CANSEL:
		case ServerRequestType.APPLY_APPROVE:
		case ServerRequestType.APPLY_REJECT:
		case ServerRequestType.SEARCH:
			// Apply actions and searches reply in the apply-list format, so the current tab's rows
			// can be redrawn straight from the reply.
			m_pResultApplyDownload	= new ResultApplyDownload();

			try
			{
				m_pResultApplyDownload.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			}
			catch
			{
				// エラーダイアログ表示
				GlobalVariable.Instance.ShowErrorDialog( "0513" );
				m_eState = State.Error;
				GlobalVariable.Instance.LoadingObjDispOff();
				return false;
			}
			
			sResult							= m_pResultApplyDownload.code;

			m_iRequestNum	= int.Parse( m_pResultApplyDownload.request );
			m_iDuringNum	= int.Parse( m_pResultApplyDownload.during );
			m_iFriendCount	= int.Parse( m_pResultApplyDownload.now );
	
			break;
		case ServerRequestType.APPLY:
			m_pResultFriendApply	= new ResultFriendApply();
			try
			{
				m_pResultFriendApply.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			}
			catch
			{
				// エラーダイアログ表示
				GlobalVariable.Instance.ShowErrorDialog( "0514" );
				m_eState = State.Error;
				GlobalVariable.Instance.LoadingObjDispOff();
				return false;
			}

			sResult					= m_pResultFriendApply.code;
		
			break;
		}

		// Any result code other than "0000", or a connection error, is shown in an error dialog
		// using that code.
		if( m_pConnectInfo.IsError() || sResult != "0000" ){
			// エラーダイアログ表示
			GlobalVariable.Instance.ShowErrorDialog( sResult );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}

		// 一回終了を返す
		if( m_eServerRequestType == ServerRequestType.FRIEND_CANSEL )
		{
			// A friend cancel reloads the list tab through Initialize instead of drawing from its
			// reply.
			Disp(false);
			m_eState		= State.Initialize;

			return true;
		}

		// Other replies redraw the menu from the parsed data and return to Waiting.
		MenuBtnDisp();
		m_eState	= State.Waiting;

		return true;
	}
}
