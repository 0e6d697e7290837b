/*
 * Links the player's account to Facebook and to a social sign-in service from the option screen,
 * and reports each link or unlink to the server. _Init reads the stored system data to set each
 * button's label and On/Off flag. A click starts a login or logout and sets m_eState, and _Update
 * then advances that state each frame until it is back at None. Server requests go through
 * NetworkManager.Connect and are polled in _ServerRecieveProc or _ServerFacebookRecieveProc. On
 * success, both handlers save the system data and call _Init again to redraw the buttons. While
 * m_eState is not None, further clicks are ignored.
 */
using UnityEngine;
using LitJson;

/********************************************/
/* データ送信クラス					        */
/********************************************/
public class DataMenuManager : OptionMenuBase
{
	/// <summary>
	/// JSON body for the snsid_set request; LitJson writes the public field name as the key.
	/// </summary>
	private struct _snsid_set_send_info {
		public string	snsid;
	};	
	
	/// <summary>
	/// Every value other than None and Error marks an operation in progress that _Update polls each
	/// frame.
	/// </summary>
	enum State
	{
		None = 0,
		FacebookLoginProc,
		FacebookLogoutProc,
		FacebookServerSendProc,
		LoginProc,
		ServerSendProc,
		Error,
	};
	
	private struct _facebookid_set_send_info {
		public string	facebookid;
	};	
	
	/// <summary>
	/// Indices into the three button arrays, and Max is the count that BtnDisp loops over. The
	/// Google entry drives the "Data" child objects.
	/// </summary>
	enum BtnMenuType
	{
		Facebook = 0,
		Google,
		Max,
	};
	
	private State						m_eState;
	
	private GlobalVariable				m_pGlobal;		//グォロバル
	
	private SocialManager				m_pSocialMng;	//ソシャールマネージャー
	
	private ConnectionInfo				m_pConnectInfo;	//サーバー通信情報
	
	private MessageManager				m_pMessageManager;
	
	private GameObject[]				m_pBtnObj;		//ボタンオブジェクト
	private UILabel[]					m_pBtnLabel;	//ボタンラベル
	/// <summary>
	/// True shows a button's On child and hides its Off child; BtnDisp applies these flags.
	/// </summary>
	private bool[]						m_bBtnFlag;		//ボタンフラグ
	
	//-------------------------------------------------
	//初期化.
	//-------------------------------------------------
	private void Awake()
	{
		m_pMessageManager = MessageManager.Instance;
		
		//----------------------------------------------
		// 設定
		//----------------------------------------------
		m_pGlobal 			= GlobalVariable.Instance;
		
		m_pSocialMng		= SocialManager.Instance;
		
		m_bTitleActive		= false;
		
		m_sTitle = m_pMessageManager.GetText(Msg.OPT_DATA);
		
		// Only indices 0 and 1, Facebook and Google, are filled here, and BtnDisp reads only
		// those.
		m_pBtnObj = new GameObject[11];
		
		m_pBtnObj[(int)BtnMenuType.Facebook] = transform.FindChild("Facebook/Btn").gameObject as GameObject;
		
		m_pBtnObj[(int)BtnMenuType.Google] = transform.FindChild("Data/Btn").gameObject as GameObject;
		
		m_pBtnLabel = new UILabel[11];
		
		m_pBtnLabel[(int)BtnMenuType.Facebook] = transform.FindChild("Facebook/Btn/Label").GetComponent<UILabel>();
		
		m_pBtnLabel[(int)BtnMenuType.Google] = transform.FindChild("Data/Btn/Label").GetComponent<UILabel>();
		
		m_bBtnFlag = new bool[11];
		
		m_bBtnFlag[(int)BtnMenuType.Facebook] = false;
		
		m_bBtnFlag[(int)BtnMenuType.Google] = false;
		
		transform.FindChild("Facebook/Title/Label").GetComponent<UILabel>().text	= m_pMessageManager.GetText(Msg.OPT_SNS_FACEBOOK_TITLE);
		
		transform.FindChild("Facebook/Label").GetComponent<UILabel>().text			= m_pMessageManager.GetText(Msg.OPT_SNS_FACEBOOK_MSG);
		
		transform.FindChild("Data/Title/Label").GetComponent<UILabel>().text		= m_pMessageManager.GetText(Msg.OPT_SNS_GOOGLE_TITLE);
		
		transform.FindChild("Data/Label").GetComponent<UILabel>().text				= m_pMessageManager.GetText(Msg.OPT_SNS_GOOGLE_MSG);
	}
	
	//-------------------------------------------------
	//初期化(外部).
	//-------------------------------------------------
	public override void _Init( MapEditorProc pMapEditor )
	{
		// An fbFlag of 0x00 means no stored link, so Login is shown whatever the Facebook session
		// says. With a stored link, the label follows whether the session is still logged in.
		if( GlobalVariable.Instance.GetSystemData().fbFlag == 0x00 )
		{
			//未連携
			m_pBtnLabel[(int)BtnMenuType.Facebook].text	= m_pMessageManager.GetText(Msg.IFO_LOGIN_LABEL);
			m_bBtnFlag[(int)BtnMenuType.Facebook]		= false;
		}
		else if( FacebookManager.Instance.IsLogin() == true )//連携済み
		{
			//連携ボタン表示
			m_pBtnLabel[(int)BtnMenuType.Facebook].text	= m_pMessageManager.GetText(Msg.IFO_LOGOUT_LABEL);
			m_bBtnFlag[(int)BtnMenuType.Facebook]		= true;
		}
		else
		{
			m_pBtnLabel[(int)BtnMenuType.Facebook].text	= m_pMessageManager.GetText(Msg.IFO_LOGIN_LABEL);
			m_bBtnFlag[(int)BtnMenuType.Facebook]		= false;
		}
		
		// A non-empty stored accountID counts as signed in for the second button.
		if( GlobalVariable.Instance.GetSystemData().accountID != string.Empty )
		{
			m_pBtnLabel[(int)BtnMenuType.Google].text 	= m_pMessageManager.GetText( Msg.IFO_LOGOUT_LABEL );
			m_bBtnFlag[(int)BtnMenuType.Google]			= true;
		}
		else
		{
			m_pBtnLabel[(int)BtnMenuType.Google].text 	= m_pMessageManager.GetText( Msg.IFO_LOGIN_LABEL );
			m_bBtnFlag[(int)BtnMenuType.Google]			= false;
		}
		
		// The state is reset to None here, so calling _Init after a server reply also ends that
		// operation.
		BtnDisp();
		m_eState = State.None;
    }
	
	//-------------------------------------------------
	//更新.
	//-------------------------------------------------
	public override void _Update()
	{
		//連携待ち
		switch( m_eState ){
		case State.FacebookLoginProc:
			DebugLog.Log("FacebookLoginProc");
			
			// Polls every frame until the Facebook login attempt reports that it has finished. The
			// outcome then sets fbFlag and sends either the ID or a clear request, which moves the
			// state to FacebookServerSendProc.
			if( FacebookManager.Instance.IsFinishLogin() == true ){
				DebugLog.Log("FacebookLoginProc Finish");
				if( FacebookManager.Instance.IsLogin() )
				{
					m_pBtnLabel[(int)BtnMenuType.Facebook].text	= m_pMessageManager.GetText(Msg.IFO_LOGOUT_LABEL);
					m_bBtnFlag[(int)BtnMenuType.Facebook]		= true;
					
					GlobalVariable.Instance.GetSystemData().fbFlag = 0x01;
					
					_SendFacebookID();
				}
				else
				{
					m_pBtnLabel[(int)BtnMenuType.Facebook].text	= m_pMessageManager.GetText(Msg.IFO_LOGIN_LABEL);
					m_bBtnFlag[(int)BtnMenuType.Facebook]		= false;
					
					GlobalVariable.Instance.GetSystemData().fbFlag = 0x00;
					
					_SendCleanFacebookID();
				}
				BtnDisp();
			}

			break;
		// Logout makes no server call: it clears fbFlag, saves the system data and returns to None
		// in the same frame.
		case State.FacebookLogoutProc:
			DebugLog.Log("FacebookLogoutProc");
			m_pBtnLabel[(int)BtnMenuType.Facebook].text	= m_pMessageManager.GetText(Msg.IFO_LOGIN_LABEL);
			m_bBtnFlag[(int)BtnMenuType.Facebook]		= false;
			
			GlobalVariable.Instance.GetSystemData().fbFlag = 0x00;
			FacilityDataManager.Instance.SaveSystemData();
			m_eState = State.None;
			BtnDisp();
			break;
		case State.FacebookServerSendProc:
			_ServerFacebookRecieveProc();
			break;
		case State.LoginProc:
			// Waits until SocialManager has finished initializing. If sign-in then failed, an
			// error dialog is shown and the button goes back to Login.
			if( m_pSocialMng.IsInitialize() == true )
			{
				if( m_pSocialMng.IsSignin() == true )
				{
					_SendSndID();//サーバー送信
				}
				else
				{
					MessageManager		mgmg = MessageManager.Instance;
					
					//失敗画面
					m_pGlobal.ShowDialog( BtnType.ErrorBtn, 
					mgmg.GetText( Msg.DLG_SOCIAL_LOGIN_TITLE ) , mgmg.GetText( Msg.DLG_SOCIAL_LOGIN_ERROR_MSG ) , false, string.Empty);
					
					m_eState = State.Error;
					
					//ログイン状態ではない.
					m_pBtnLabel[(int)BtnMenuType.Google].text = m_pMessageManager.GetText( Msg.IFO_LOGIN_LABEL );
					m_bBtnFlag[(int)BtnMenuType.Google] = false;
					
					BtnDisp();
				}
			}
			break;
		case State.ServerSendProc:
			_ServerRecieveProc();
			break;
		case State.Error:
			DialogBoxManager		pDialog;
			// ダイアログボックスが閉じた.
			pDialog = m_pGlobal.GetDialogBoxManager();
			
			// Stays in Error until the dialog reports OK; only then is the dialog closed and
			// clicks accepted again.
			if( pDialog.IsOk() )
			{
				GlobalVariable.Instance.CloseDialog();
				m_eState = State.None;
			}
			break;
		}
    }
	
	//-------------------------------------------------
	//タイトル取得(外部).
	//-------------------------------------------------
	public override string GetTitle()
	{
		return m_sTitle;
	}
	
	//-------------------------------------------------
	//ボタン表示.
	//-------------------------------------------------
	public void BtnDisp()
	{
		// Loops only up to Max, so array slots past Google are never touched.
		for( int i = 0 ; i < (int)BtnMenuType.Max ; ++ i )
		{
			if( m_bBtnFlag[i] == true )
			{
				m_pBtnObj[i].transform.FindChild("On").gameObject.SetActive(true);
				m_pBtnObj[i].transform.FindChild("Off").gameObject.SetActive(false);
			}
			else
			{
				m_pBtnObj[i].transform.FindChild("On").gameObject.SetActive(false);
				m_pBtnObj[i].transform.FindChild("Off").gameObject.SetActive(true);
			}
		}
	}
	
	//-------------------------------------------------
	//ボタン.
	//-------------------------------------------------
	public void InuOnButtonClick( GameObject obj )
	{
		//状態遷移中は弾く
		if( m_eState != State.None )
		{
			return;
		}
		
		// With a stored accountID, the click signs out. The IDs are cleared locally first, and
		// then the server is asked to remove the link.
		if( obj == m_pBtnObj[(int)BtnMenuType.Google] )
		{
			if( m_pGlobal.GetSystemData().accountID != string.Empty ) {
				// ログアウト.
				m_pSocialMng.SignOut();
				
				// プレイヤー情報を無効にする.
				m_pGlobal.GetPlayerInfo().sSocialID = string.Empty;
				m_pGlobal.GetSystemData().accountID	= string.Empty;
				
				m_bBtnFlag[(int)BtnMenuType.Google] = false;//ボタンオフ
				
				//サーバに登録情報削除
				_SendCleanSndID();
				
			}else{
				// OnProcessにより終了確認を行う.
				m_pSocialMng.Initialize();
				
				//ログイン中の表示に変更
				m_pBtnLabel[(int)BtnMenuType.Google].text 	= m_pMessageManager.GetText( Msg.IFO_LOGIN_NOW_LABEL );
				// The button shows the signing-in label and the On state straight away, and
				// _Update resets both if sign-in fails.
				m_bBtnFlag[(int)BtnMenuType.Google]			= true;
				
				m_eState = State.LoginProc; 
				
			}
		}
		else if( obj == m_pBtnObj[(int)BtnMenuType.Facebook] )
		{
			//未連携ならばログイン
			if( GlobalVariable.Instance.GetSystemData().fbFlag == 0x00 )
			{
				FacebookManager.Instance.Login();
				m_eState = State.FacebookLoginProc;
			}
			else if( FacebookManager.Instance.IsLogin() == true )
			{
				// With fbFlag set, the click goes to logout whether or not the Facebook session is
				// still logged in.
				m_eState = State.FacebookLogoutProc;
			}
			else
			{
				m_eState = State.FacebookLogoutProc;
			}
		}
		
		// Redraws the buttons after every click, so flag changes made above show at once.
		BtnDisp();
    }	

	//-------------------------------------------------
	//開始(内部).
	//-------------------------------------------------
	private void _SendSndID()
	{
		_snsid_set_send_info	pSendData;
		
		pSendData	= new _snsid_set_send_info();
		
		// Sends the accountID stored in the system data; the reply is handled by
		// _ServerRecieveProc.
		pSendData.snsid	= m_pGlobal.GetSystemData().accountID;
		
		//送信処理追加
		m_pConnectInfo = NetworkManager.Instance.Connect( 	"snsid_set",
                                                     		m_pGlobal.GetPlayerUID(),
                                                     		m_pGlobal.GetServerSID(),
                                                     		JsonMapper.ToJson(pSendData), false );
		m_eState = State.ServerSendProc;
	}
	
	//-------------------------------------------------
	//開始(内部).
	//-------------------------------------------------
	private void _SendCleanSndID()
	{
		//送信処理追加
		m_pConnectInfo = NetworkManager.Instance.Connect( 	"unregist_snsid_clean",
                                                     		m_pGlobal.GetPlayerUID(),
                                                     		m_pGlobal.GetServerSID(),
                                                     		null, false );
		// Shares ServerSendProc with _SendSndID, so one reply handler covers both linking and
		// unlinking.
		m_eState = State.ServerSendProc;
	}
	
	//-------------------------------------------------
	//開始(内部).
	//-------------------------------------------------
	private void _ServerRecieveProc()
	{
		// 未完成であれば抜け.
		if( m_pConnectInfo.IsEnd() == false ) {
			return;
		}
			
		ResultBase	result;
			
		result = new ResultBase();
		
		try
		{
			result.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch
		{
			// A parse failure undoes the sign-in: it calls SignOut, clears both stored IDs and
			// saves them, so the stored IDs are empty after a failed request.
			m_pSocialMng.SignOut();
			
			// プレイヤー情報を無効にする.
			m_pGlobal.GetPlayerInfo().sSocialID = string.Empty;
			m_pGlobal.GetSystemData().accountID	= string.Empty;
			
			//施設データを保存
			FacilityDataManager.Instance.SaveSystemData();
			
			//失敗画面
			GlobalVariable.Instance.ShowErrorDialog("0519",string.Empty);
			m_eState = State.Error;
			return;
		}
		
		// Transport errors and codes other than "0000" are handled the same way as a parse
		// failure, but the dialog shows the code from the reply.
		if( m_pConnectInfo.IsError() ==  true || result.code != "0000" )
		{
			//通信失敗
			DebugLog.Log(m_pConnectInfo.GetDownloadText());
			
			m_pSocialMng.SignOut();
			
			// プレイヤー情報を無効にする.
			m_pGlobal.GetPlayerInfo().sSocialID = string.Empty;
			m_pGlobal.GetSystemData().accountID	= string.Empty;
			
			//施設データを保存
			FacilityDataManager.Instance.SaveSystemData();
			
			//失敗画面
			GlobalVariable.Instance.ShowErrorDialog(result.code,string.Empty);
			m_eState = State.Error;
			return;
		}
		
		//成功時処理.
		
		// プレイヤー情報を更新する.
		m_pGlobal.GetPlayerInfo().sSocialID = m_pSocialMng.GetSosialID();
		
		//施設データを保存
		FacilityDataManager.Instance.SaveSystemData();
		
		// ボタン表示を設定しなおす.
		_Init(null);
		
		// _Init ignores its argument here, so the _Init(null) call above only redraws the buttons
		// and resets the state to None. The timeout is then set only while an accountID is still
		// stored, that is after linking and not after unlinking.
		if(GlobalVariable.Instance.GetSystemData().accountID != "") {
			// 施設自動アップロードタイムアウト値設定
			FacilityAutoUpload.Instance.SetSessionTimeout();
		}
		
	}
	
	
	//-------------------------------------------------
	//開始(内部).
	//-------------------------------------------------
	private void _SendFacebookID()
	{
		_facebookid_set_send_info	pSendData;
		
		pSendData	= new _facebookid_set_send_info();
		
		// Sends the ID of the logged-in Facebook user; the reply goes to
		// _ServerFacebookRecieveProc.
		pSendData.facebookid	= FacebookManager.Instance.GetMyUserId();
		
		//送信処理追加
		m_pConnectInfo = NetworkManager.Instance.Connect( 	"facebookid_set",
                                                     		m_pGlobal.GetPlayerUID(),
                                                     		m_pGlobal.GetServerSID(),
                                                     		JsonMapper.ToJson(pSendData), false );
		m_eState = State.FacebookServerSendProc;
	}
	
	//-------------------------------------------------
	//開始(内部).
	//-------------------------------------------------
	private void _SendCleanFacebookID()
	{
		//送信処理追加
		m_pConnectInfo = NetworkManager.Instance.Connect( 	"facebookid_clear",
                                                     		m_pGlobal.GetPlayerUID(),
                                                     		m_pGlobal.GetServerSID(),
                                                     		null, false );
		// Uses the same state as _SendFacebookID, so one handler processes both replies.
		m_eState = State.FacebookServerSendProc;
	}
	
	//-------------------------------------------------
	//開始(内部).
	//-------------------------------------------------
	private void _ServerFacebookRecieveProc()
	{
		// 未完成であれば抜け.
		if( m_pConnectInfo.IsEnd() == false ) {
			return;
		}
			
		ResultBase	result;
			
		result = new ResultBase();
		
		try
		{
			result.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch
		{
			//失敗画面
			GlobalVariable.Instance.ShowErrorDialog("0520",string.Empty);
			// Unlike the social sign-in handler, a failed Facebook request keeps fbFlag as it was
			// set before the request; only the dialog is shown.
			m_eState = State.Error;
			return;
		}
		
		if( m_pConnectInfo.IsError() ==  true || result.code != "0000" )
		{
			//通信失敗
			DebugLog.Log(m_pConnectInfo.GetDownloadText());
			
			//失敗画面
			GlobalVariable.Instance.ShowErrorDialog(result.code,string.Empty);
			m_eState = State.Error;
			return;
		}
		
		//成功時処理.
		
		//施設データを保存
		FacilityDataManager.Instance.SaveSystemData();
		
		// ボタン表示を設定しなおす.
		_Init(null);
	}
}
