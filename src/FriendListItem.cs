/*
 * Drives one row of the friend screens, a Unity UI item that shows a player's name, level, hero
 * icon, last play time and, for confirmed friends, lend and borrow counts. Awake looks up every
 * child widget by path, stores the clickable objects in m_pButtonList and fills the fixed captions
 * from MessageManager. One of the two Initialize overloads must run after Awake to fill the row
 * and choose which sub-window shows. A click handler records the pressed button in m_eSelectType;
 * the owning screen reads it with GetSelectButton and clears it with ResetButton. Release unloads
 * the icon texture that Initialize loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendListItem : MonoBehaviour
{
	FriendListItemType m_eItemType;
	FriendListItemButtonItem m_eSelectType;

	/// <summary>
	/// Indexed by casting FriendListItemButtonItem values to int, so each slot used below must lie
	/// inside the six created in Awake.
	/// </summary>
	GameObject[] m_pButtonList;
	/// <summary>
	/// Set by Initialize and returned unchanged by GetFriendID for the owning screen to act on.
	/// </summary>
	string m_strFriendID;					// フレンドID
	string m_strFriendName;					// フレンド名

	UITexture		m_pHeroIcon;			// キャラアイコン
	UILabel			m_pHeroRank;			// キャラ星数
	UILabel			m_pHeroLevel;			// キャラレベル
	UILabel			m_pLastPlay;			// 最終プレイ日時
	UILabel			m_pPlayerName;			// プレイヤー名
	UILabel			m_pPlayerLevel;			// プレイヤーレベル
	GameObject		m_pFriendWindow;		// フレンド登録メニュー
	GameObject		m_pApplicationWindow;	// フレンド申請中メニュー

	GameObject		m_pRentalWindow;		// フレンドレンタル情報
	UILabel			m_pRentalLoanNum;		// 貸出人数
	UILabel			m_pRentalBorrowedNum;	// 借入人数

	void Awake()
	{
		MessageManager MsgMgr = MessageManager.Instance;

		m_pButtonList										= new GameObject[6];
		// FindChild paths must match the prefab hierarchy; a missing child makes the following
		// .gameObject or GetComponent call fail.
		m_pButtonList[(int)FriendListItemButtonItem.BTN_ERASE]	= transform.FindChild( "EraseButton" ).gameObject;

		m_pFriendWindow										= transform.FindChild( "FriendRequestBtn" ).gameObject;
		// The whole request window object is the button, so a click on it compares equal to the
		// BTN_REGIST slot.
		m_pButtonList[(int)FriendListItemButtonItem.BTN_REGIST]	= m_pFriendWindow;
		transform.FindChild( "FriendRequestBtn/Label" ).GetComponent<UILabel>().text = MsgMgr.GetText( Msg.FRD_FRIENDS_APPROVAL );

		m_pApplicationWindow								= transform.FindChild( "FriendApplicationBtn" ).gameObject;
		m_pButtonList[(int)FriendListItemButtonItem.BTN_APP]= m_pApplicationWindow;
		transform.FindChild( "FriendApplicationBtn/Label" ).GetComponent<UILabel>().text = MsgMgr.GetText( Msg.DLG_FRIEND_REQUEST_TITLE );

		m_pHeroIcon		= transform.FindChild( "HeroIcon" ).GetComponent<UITexture>();
		m_pHeroRank		= transform.FindChild( "HeroIcon/Label" ).GetComponent<UILabel>();
		m_pHeroRank.text = "99";
		m_pHeroLevel	= transform.FindChild( "PlayerData/HeroLevel/Level" ).GetComponent<UILabel>();

		m_pButtonList[(int)FriendListItemButtonItem.BTN_NAMEPLATE]	= transform.FindChild( "PlayerData/PlayerPlate" ).gameObject;
		m_pButtonList[(int)FriendListItemButtonItem.BTN_INFO]	= transform.FindChild( "PlayerData/InfoButton" ).gameObject;

		m_pLastPlay		= transform.FindChild( "LastPlayTime/Time" ).GetComponent<UILabel>();
		transform.FindChild( "LastPlayTime/Label" ).GetComponent<UILabel>().text = MsgMgr.GetText( Msg.FRD_LAST_PLAY );

		m_pPlayerName	= transform.FindChild( "PlayerData/PlayerPlate/Name" ).GetComponent<UILabel>();
		m_pPlayerLevel	= transform.FindChild( "PlayerData/PlayerPlate/Level" ).GetComponent<UILabel>();

		
		// 貸出情報
		m_pRentalWindow			= transform.FindChild( "RentalData" ).gameObject;
		m_pRentalLoanNum		= m_pRentalWindow.transform.FindChild( "Loan/Num"     ).GetComponent<UILabel>();
		m_pRentalBorrowedNum	= m_pRentalWindow.transform.FindChild( "borrowed/Num" ).GetComponent<UILabel>();
		m_pRentalWindow.transform.FindChild( "Loan/Label"     ).GetComponent<UILabel>().text = MsgMgr.GetText( Msg.FRD_LOAN_NUM );
		m_pRentalWindow.transform.FindChild( "borrowed/Label" ).GetComponent<UILabel>().text = MsgMgr.GetText( Msg.FRD_BORROWED_NUM );
	}

	public void Initialize( FriendInfo pData )
	{
		// lastdate is read as a count of hours and split into days and leftover hours, e.g. "50"
		// gives 2 days and 2 hours; int.Parse throws on non-numeric text.
		int nLoop      = int.Parse( pData.lastdate ) / 24;
		int nLoop2     = int.Parse( pData.lastdate ) % 24;
		TimeSpan time = new TimeSpan( nLoop, nLoop2, 0, 0 );

		m_eItemType = FriendListItemType.List;

		m_strFriendID = pData.pid;
		m_strFriendName = GlobalVariable.Instance.ConvertBase64ToString( pData.name );

		// Rank and level are shown as the stored value plus one, so a unitrank of "4" displays
		// "5".
		m_pHeroRank.text		= (int.Parse( pData.unitrank ) + 1).ToString();
		m_pHeroLevel.text		= pData.heropoint.ToString();
		m_pLastPlay.text		= GlobalVariable.Instance.GetTimeStr( time, false, true, false, true, false );
		m_pPlayerName.text		= GlobalVariable.Instance.ConvertBase64ToString( pData.name );
		m_pPlayerLevel.text		= (int.Parse( pData.lv ) + 1).ToString();

		// The labels are re-enabled because the other overload disables them.
		m_pRentalLoanNum.enabled = true;
		m_pRentalLoanNum.text		= pData.lendnum.ToString();
		m_pRentalBorrowedNum.enabled= true;
		m_pRentalBorrowedNum.text	= pData.borrownum.ToString();

		string sFileName = CharacterManager.Instance.CreateIconFileName( (CharacterType)int.Parse( pData.unitid ), 0 );
		// The texture loaded here stays referenced by the icon until Release unloads it.
		Texture2D img	= (Texture2D)Resources.Load( "design/UI/CharaIcon/" + sFileName );
		m_pHeroIcon.mainTexture = img;

		// A confirmed friend shows only the rental counts, never the request or application
		// windows.
		m_pRentalWindow.SetActive( true );
		m_pFriendWindow.SetActive( false );
		m_pApplicationWindow.SetActive( false );
	}

	/// <summary>
	/// Fills a row for request or unregistered lists, whose data has no rental counts, so those
	/// labels are disabled. Regist shows the request window, FriendApp the application window,
	/// Pending neither; any other type leaves the three windows as they were.
	/// </summary>
	public void Initialize( ApplyDataInfo pData, FriendListItemType eType )
	{
		int nLoop      = int.Parse( pData.lastdate ) / 24;
		int nLoop2     = int.Parse( pData.lastdate ) % 24;
		System.TimeSpan time = new System.TimeSpan( nLoop, nLoop2, 0, 0 );

		m_eItemType = eType;

		m_strFriendID = pData.pid;
		m_strFriendName = GlobalVariable.Instance.ConvertBase64ToString( pData.name );

		m_pHeroRank.text		= (int.Parse( pData.unitrank ) + 1).ToString();
		m_pHeroLevel.text		= pData.heropoint.ToString();
		m_pLastPlay.text		= GlobalVariable.Instance.GetTimeStr( time, false, true, false, true, false );
		m_pPlayerName.text		= GlobalVariable.Instance.ConvertBase64ToString( pData.name );
		m_pPlayerLevel.text		= (int.Parse( pData.lv ) + 1).ToString();

		m_pRentalLoanNum.enabled = false;
		m_pRentalBorrowedNum.enabled= false;

		string sFileName = CharacterManager.Instance.CreateIconFileName( (CharacterType)int.Parse( pData.unitid ), 0 );
		Texture2D img	= (Texture2D)Resources.Load( "design/UI/CharaIcon/" + sFileName );
		m_pHeroIcon.mainTexture = img;

		if( m_eItemType == FriendListItemType.Regist )
		{
			m_pRentalWindow.SetActive( false );
			m_pFriendWindow.SetActive( true );
			m_pApplicationWindow.SetActive( false );
		}
		else if( m_eItemType == FriendListItemType.Pending )
		{
			m_pRentalWindow.SetActive( false );
			m_pFriendWindow.SetActive( false );
			m_pApplicationWindow.SetActive( false );
		}
		else if( m_eItemType == FriendListItemType.FriendApp )
		{
			m_pRentalWindow.SetActive( false );
			m_pFriendWindow.SetActive( false );
			m_pApplicationWindow.SetActive( true );
		}
	}

	// ボタンが押された時の処理
	void InuOnButtonClick( GameObject obj )
	{
		// The sound plays for every click routed here, even one matching no stored button, which
		// leaves the selection unchanged.
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );

		if( obj == m_pButtonList[(int)FriendListItemButtonItem.BTN_ERASE] )
		{
			// The selection persists across frames until ResetButton clears it, so the owner can
			// poll it.
			m_eSelectType = FriendListItemButtonItem.BTN_ERASE;
		}
		else if( obj == m_pButtonList[(int)FriendListItemButtonItem.BTN_INFO]
			  || obj == m_pButtonList[(int)FriendListItemButtonItem.BTN_NAMEPLATE]
			)
		{
			// The plate and the info button both map to BTN_INFO, so callers never see BTN_NAMEPLATE.
			m_eSelectType = FriendListItemButtonItem.BTN_INFO;
		}
		else if( obj == m_pButtonList[(int)FriendListItemButtonItem.BTN_REGIST] )
		{
			m_eSelectType = FriendListItemButtonItem.BTN_REGIST;
		}
		else if( obj == m_pButtonList[(int)FriendListItemButtonItem.BTN_APP] )
		{
			m_eSelectType = FriendListItemButtonItem.BTN_APP;
		}
	}


	// どのボタンが押されているか判定する処理
	public FriendListItemButtonItem GetSelectButton()
	{
		// Returns None until a click is recorded after ResetButton, and the last pressed button
		// after that.
		return( m_eSelectType );
	}


	// 押すボタンをクリアする処理
	public void ResetButton()
	{
		m_eSelectType = FriendListItemButtonItem.None;
	}


	// InfoButtonを返す
	public GameObject GetInfoBtn()
	{
		return( m_pButtonList[(int)FriendListItemButtonItem.BTN_INFO] );
	}


	// フレンドIDを返す
	public string GetFriendID()
	{
		return( m_strFriendID );
	}

	// フレンド名を返す
	public string GetFriendName()
	{
		return( m_strFriendName );
	}

	// 後始末
	public void Release()
	{
		// Must run before the row is discarded, or the loaded icon texture stays in memory;
		// clearing the reference afterwards keeps the label from pointing at the unloaded asset.
		Resources.UnloadAsset( m_pHeroIcon.mainTexture );
		m_pHeroIcon.mainTexture = null;
	}
}
