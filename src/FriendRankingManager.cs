/*
 * Shows a window with two tabs, a friend list panel and a ranking panel, and reports close and
 * player-info requests from them to its owner. Awake caches the child objects, labels the tab
 * buttons and hides both panels; Initialize picks the starting tab, shows it and clears the result
 * flags. A button click changes only m_eMenuType, and the next Update sees that it differs from
 * m_ePrevMenuType and redraws the panels and tab highlight. Each frame Update also copies the
 * active panel's close or info state into flags that the owner reads through IsClose, IsInfo and
 * GetPlayerID and clears with Reset.
 */
using UnityEngine;

public class FriendRankingManager : MonoBehaviour
{
	/// <summary>
	/// Tab requested by a click; Update compares it with m_ePrevMenuType, the tab now on screen,
	/// and redraws when they differ.
	/// </summary>
	private FriendRankingMenuType		m_eMenuType;
	private FriendRankingMenuType		m_ePrevMenuType;

	private GameObject			m_pCloseButtonObj;
	private GameObject			m_pFriendMenuObj;
	private FriendMenuManager		m_pFriendMenuMng;
	private GameObject			m_pRankingMenuObj;
	private RankingMenuManager		m_pRankingMenuMng;
	private GameObject			m_pFriendBtnObj;
	private GameObject			m_pRankingBtnObj;

	private bool				m_bClose = false;
	private bool				m_bDisp  = false;
	private bool				m_bInfo  = false;

	/// <summary>
	/// ID of the player picked for info, set together with m_bInfo and emptied by Reset.
	/// </summary>
	private string				m_sPlayerID = string.Empty;

	void Awake()
	{
		MessageManager cMsgMng = MessageManager.Instance; // メッセージ管理インスタンス
		// オブジェクト関連付け
		m_pCloseButtonObj    = transform.FindChild("Window/CloseBtn").gameObject;
		m_pFriendMenuObj     = transform.FindChild("Friend").gameObject;
		m_pFriendMenuMng     = m_pFriendMenuObj.GetComponent<FriendMenuManager>();
		m_pRankingMenuObj    = transform.FindChild("Ranking").gameObject;
		m_pRankingMenuMng    = m_pRankingMenuObj.GetComponent<RankingMenuManager>();
		m_pFriendBtnObj      = transform.FindChild("Window/MenuBtn/FriendBtn").gameObject;
		m_pRankingBtnObj     = transform.FindChild("Window/MenuBtn/RankingBtn").gameObject;

		UILabel uIlabel = m_pFriendBtnObj.transform.FindChild("Label").GetComponent<UILabel>();
		uIlabel.text = cMsgMng.GetText(Msg.FRD_TITLE_FRIEND);
		uIlabel = m_pRankingBtnObj.transform.FindChild("Label").GetComponent<UILabel>();
		uIlabel.text = cMsgMng.GetText(Msg.FRD_TITLE_RANKING);

		// Both panels start hidden so nothing shows until Initialize picks one.
		m_pFriendMenuObj.SetActive(false);
		m_pRankingMenuObj.SetActive(false);
		m_bDisp         = false;
	}


	public bool IsClose()
	{
		return( m_bClose );
	}

	public bool IsInfo()
	{
		return( m_bInfo );
	}

	public string GetPlayerID()
	{
		return( m_sPlayerID );
	}


	public void Initialize( FriendRankingMenuType eMenuType )
	{
		m_eMenuType     = eMenuType;
		// Setting the previous type equal stops the next Update from redrawing the same tab and
		// initializing the panel a second time.
		m_ePrevMenuType = m_eMenuType;

		ContentsDisp();
		MenuBtnDisp();

		Reset();
	}


	/// <summary>
	/// Update sets these flags but never clears them, so they stay set until the owner calls this
	/// after acting on them.
	/// </summary>
	public void Reset()
	{
		m_bClose = false;
		m_bDisp  = false;
		m_bInfo  = false;

		m_sPlayerID = string.Empty;
	}


	void Update()
	{
		// The back key goes through the close-button handler, so the same dialog and error guards
		// apply, and the rest of the frame is skipped.
		if( GlobalVariable.Instance.IsPressBackKey() ) {
			InuOnButtonClick(m_pCloseButtonObj);
			return;
		}

		if( m_ePrevMenuType != m_eMenuType ) {
			m_ePrevMenuType  = m_eMenuType;
			ContentsDisp();
			MenuBtnDisp();
		}

		if( m_eMenuType == FriendRankingMenuType.Friend ) {
			// Close is checked first, so a panel reporting both close and info yields only a
			// close.
			if( m_pFriendMenuMng.IsClose() ) {
				m_bClose = true;
			}
			else if( m_pFriendMenuMng.IsInfo() ) {
				m_bInfo      = true;
				m_sPlayerID  = m_pFriendMenuMng.GetFriendID();
			}
		} 
		else if( m_eMenuType == FriendRankingMenuType.Ranking ) {
			if( m_pRankingMenuMng.IsClose() ) {
				m_bClose = true;
			}
			else if( m_pRankingMenuMng.IsInfoBtn() ) {
				m_bInfo      = true;
				m_sPlayerID  = m_pRankingMenuMng.GetPlayerID();
			}
			// The ranking panel is reset every frame after its state is read, so its requests are
			// taken once; the friend panel is not reset here.
			m_pRankingMenuMng.Reset();			
		}
	}


	/// <summary>
	/// The chosen panel is activated before its Initialize runs and the other is hidden; a type
	/// that is neither value changes nothing.
	/// </summary>
	public void ContentsDisp()
	{
		if( m_eMenuType == FriendRankingMenuType.Friend ) {
			m_pFriendMenuObj.SetActive( true );
			m_pFriendMenuMng.Initialize();
			m_pRankingMenuObj.SetActive( false );
		} 
		else if( m_eMenuType == FriendRankingMenuType.Ranking ) {
			m_pRankingMenuObj.SetActive( true );
			m_pRankingMenuMng.Initialize();
			m_pFriendMenuObj.SetActive( false );
		}
	}


	/// <summary>
	/// Each tab button has Btn_On and Btn_Off children, and exactly one of each pair is shown; any
	/// type other than Friend lights the Ranking tab.
	/// </summary>
	public void MenuBtnDisp()
	{
		GameObject objSelect;
		GameObject objNoSelect;

		if( m_eMenuType == FriendRankingMenuType.Friend ) {
			objSelect   = m_pFriendBtnObj.transform.FindChild("Btn_On").gameObject;
			objSelect.SetActive( true );
			objNoSelect = m_pFriendBtnObj.transform.FindChild("Btn_Off").gameObject;
			objNoSelect.SetActive( false );

			objSelect   = m_pRankingBtnObj.transform.FindChild("Btn_On").gameObject;
			objSelect.SetActive( false );
			objNoSelect = m_pRankingBtnObj.transform.FindChild("Btn_Off").gameObject;
			objNoSelect.SetActive( true );
		} 
		else {
			objSelect   = m_pFriendBtnObj.transform.FindChild("Btn_On").gameObject;
			objSelect.SetActive( false );
			objNoSelect = m_pFriendBtnObj.transform.FindChild("Btn_Off").gameObject;
			objNoSelect.SetActive( true );

			objSelect   = m_pRankingBtnObj.transform.FindChild("Btn_On").gameObject;
			objSelect.SetActive( true );
			objNoSelect = m_pRankingBtnObj.transform.FindChild("Btn_Off").gameObject;
			objNoSelect.SetActive( false );
		} 
	}


	/// <summary>
	/// Clicks are ignored while the friend panel has a dialog open or the ranking panel shows an
	/// error, and any object besides the close and friend buttons selects Ranking.
	/// </summary>
	public void InuOnButtonClick(GameObject obj)
	{
		// フレンド申請メニューが開かれている場合には、反応無視
		if( m_pFriendMenuMng.IsDialog() ) {
			return;
		}

		if( m_pRankingMenuMng.IsError() ) {
			return;
		}

		if( obj == m_pCloseButtonObj ) {
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);

			if( m_eMenuType == FriendRankingMenuType.Friend ) {
				// Only the visible panel is hidden, but the item lists of both panels are reset
				// below.
				m_pFriendMenuMng.Disp( false );
			} 
			else {
				m_pRankingMenuMng.Disp( false );
			}

			GlobalVariable.Instance.LoadingObjDispOff();

			m_bClose = true;

			m_pFriendMenuMng.FriendItemInit();
			m_pRankingMenuMng.RankingItemInit();
		}
		else if( obj == m_pFriendBtnObj ) {
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
			m_eMenuType = FriendRankingMenuType.Friend;
		}
		else {
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
			m_eMenuType = FriendRankingMenuType.Ranking;
		}
	}

	/// <summary>
	/// Entry without an argument that takes the same path as the close button.
	/// </summary>
	public void OnCloseButtonClick()
	{
		InuOnButtonClick(m_pCloseButtonObj);
	}
}
