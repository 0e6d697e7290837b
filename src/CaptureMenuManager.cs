/*
 * Downloads a list of guide entries from the server and shows them as rows in a scrolling grid on
 * the option screen. _Init removes the rows left from an earlier visit and starts the
 * "capture_data" request. _Update then runs a small state machine: it polls the connection each
 * frame while Downloading, and otherwise waits for the error dialog or the news web view to close
 * before going back to None. When the reply parses and its code is "0000", each entry becomes a
 * row whose title and detail are decoded from Base64. The first row reuses the template object and
 * the others are clones of it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


/********************************************/
/* 授受情報取得情報クラス					*/
/********************************************/
public class CaptureDataInfo
{
	/// <summary>
	/// All fields are kept as the strings the JSON holds; title and detail arrive Base64 encoded
	/// and are decoded only when a row is built.
	/// </summary>
	public string siteid;               //サイトID
	public string title;                //タイトル
	public string detail;               //詳細文
	public string siteurl;              //案内判サイト
	public string unreadflg;            //情報未読フラグ
}

/********************************************/
/* サーバー通信情報受信クラス.              */
/********************************************/
public class ResultCaptureDataDownload : ResultBase
{
	public List<CaptureDataInfo>		capturedata;
	
	/// <summary>
	/// Parses the inherited data text with LitJson into a second instance of this class, then
	/// copies result, code and capturedata onto this one. A malformed reply throws, and
	/// _CaptureDataDownloadProc catches it.
	/// </summary>
	protected override void _LoadFromJsonString()
	{
		var dat = JsonMapper.ToObject<ResultCaptureDataDownload>( data );
		
		result		= dat.result;
		code		= dat.code;
		capturedata	= dat.capturedata;
	}
}
/********************************************/
/* オプションスクリーンMENU管理クラス       */
/********************************************/
public class CaptureMeuManager : OptionMenuBase
{
	/// <summary>
	/// One row of the list: its object, its two labels and the siteurl of its entry.
	/// </summary>
	private struct ItemData
	{
		public GameObject		m_pGameObject;
		public UILabel			m_pTitle;
		public UILabel			m_pLabel;
		public string			m_sURL;
	}
	
	//-------------------------------------------------
	// State
	//-------------------------------------------------
	enum State
	{
		None = 0,
		Downloading,
		WebView,
		Error,
	};
	
	//-------------------------------------------------
	// GameObject
	//-------------------------------------------------
	private State				m_eState;
	
	/// <summary>
	/// Number of rows the click handler checks; within this class only the empty-reply path sets
	/// it, to 1.
	/// </summary>
	private int					m_iItemNum;
	
	private Vector3				m_vListPos;
	
	private List<ItemData>		m_pItemDataList;
	
	private GameObject			m_pListWindow;
	private GameObject			m_pListBaseItem;
	private ConnectionInfo		m_pConnectInfo;
	private DialogBoxManager	m_pDialog = null;
	
	private GameObject			m_pNewsMenuObj = null;
	private InfoWebViewManager	m_pNewsMenuMng = null;
	
	//-------------------------------------------------
	//初期化.
	//-------------------------------------------------
	private void Awake()
	{
		MessageManager	mgmg = MessageManager.Instance;
		
		//----------------------------------------------
		// 設定
		//----------------------------------------------
		m_sTitle = mgmg.GetText(Msg.OPT_CAPTURE);
		
		m_pListWindow 		= transform.FindChild("List/Grid").gameObject;
		m_vListPos			= m_pListWindow.transform.position;
		m_pItemDataList		= new List<ItemData>();
		// The template row sits inside the grid and stays hidden until a reply fills it; it also
		// serves as row 0.
		m_pListBaseItem 	= transform.FindChild("List/Grid/item").gameObject;
		
		m_pListBaseItem.SetActive(false);
	}
	
	//-------------------------------------------------
	//初期化(外部).
	//-------------------------------------------------
	public override void _Init( MapEditorProc pMapEditor )
	{
		m_pNewsMenuObj	= pMapEditor.GetNewsMenuObject();
		m_pNewsMenuMng	= m_pNewsMenuObj.GetComponent<InfoWebViewManager>();
		
		// Starts at 1 because index 0 holds the template itself, which is reused and must not be
		// destroyed; every later row is a clone. Example: with rows item000 to item002, item001
		// and item002 are destroyed, and the template is kept and hidden again.
		for( int i = 1 ; i < m_pItemDataList.Count ; ++ i )
		{
			Destroy( m_pItemDataList[i].m_pGameObject );
		}
		m_pItemDataList.Clear();
		m_pListBaseItem.SetActive(false);
			
    	// This only starts the request and sets Downloading; the rows are built in later _Update
    	// calls.
    	_CaptureDataDownload();
	}
	
	//-------------------------------------------------
	//終了破棄(外部).
	//-------------------------------------------------
	public override void _Close()
	{
		// Closing the menu also closes the news web view, so it depends on _Init having set
		// m_pNewsMenuMng and m_pNewsMenuObj.
		m_pNewsMenuMng.OnCloseButtonClick();
		m_pNewsMenuObj.SetActive(false);
	}
	
	//-------------------------------------------------
	//更新.
	//-------------------------------------------------
	public override void _Update()
	{
		switch( m_eState ){
		case State.Downloading:
			_CaptureDataDownloadProc();
			break;
		case State.WebView:
			if( m_pNewsMenuMng.IsClose() ){
				m_pNewsMenuObj.SetActive(false);
				m_eState = State.None;
			}
			break;
		case State.Error:
			// m_pDialog is assigned every time State.Error is entered in this class, so this
			// branch always has a dialog to poll.
			if( m_pDialog.IsClose() ){
				GlobalVariable.Instance.CloseDialog();
				m_pDialog = null;
				m_eState = State.None;
			}
			break;
		}
	}
	
	//-------------------------------------------------
	//開始(内部).
	//-------------------------------------------------
	private void _CaptureDataDownload()
	{
		GlobalVariable	global 		= GlobalVariable.Instance;
		
	        //开始通讯
	        m_pConnectInfo = NetworkManager.Instance.Connect( 	"capture_data",
	                                                     		global.GetPlayerUID(),
	                                                     		global.GetServerSID(),
	                                                     		null, false );
		
		m_eState = State.Downloading;
	}
	
	//-------------------------------------------------
	//開始(内部).
	//-------------------------------------------------
	private void _CaptureDataDownloadProc()
	{
		// 未完成であれば抜け.
		if( !m_pConnectInfo.IsEnd() ) {
			// Still in progress: the state stays Downloading and the connection is polled again on
			// the next frame.
			return;
		}
		
		DebugLog.Log( m_pConnectInfo.GetDownloadText() );
		
		ResultCaptureDataDownload	result = new ResultCaptureDataDownload();
		
		try
		{
			result.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch
		{
			//失敗画面
			GlobalVariable.Instance.ShowErrorDialog( "0526", string.Empty );
			m_pDialog = GlobalVariable.Instance.GetDialogBoxManager();
			m_eState = State.Error;
			return;
		}
		
		// A transport error and any code other than "0000" both count as failure, and the dialog
		// shows the code from the reply.
		if( m_pConnectInfo.IsError() ==  true || result.code != "0000" )
		{
			//失敗画面
			GlobalVariable.Instance.ShowErrorDialog( result.code, string.Empty );
			m_pDialog = GlobalVariable.Instance.GetDialogBoxManager();
			m_eState = State.Error;
			return;
		}
		
		UIGrid				grid;
		Vector3				vPos;
		GameObject			pInstObj;
		ItemData			item;
		
		GlobalVariable		global		= GlobalVariable.Instance;
		
		grid			= m_pListWindow.GetComponent<UIGrid>();
				
		// A null list skips row building and falls through to the empty case below.
		if( result.capturedata != null )
		{
			for( int i = 0 ; i < result.capturedata.Count ; ++ i )
			{
				if( i == 0 )
				{
					pInstObj = m_pListBaseItem;
				}
				else{
					pInstObj = Instantiate(m_pListBaseItem) as GameObject;
				}
				
				// If cloning fails the loop stops, and the rows built so far are kept.
				if( pInstObj == null )
				{
					break;
				}
				
				pInstObj.SetActive(true);
				// Rows are named by index in three digits; for example, entry 7 becomes item007.
				pInstObj.name = "item" + i.ToString("d3");
				pInstObj.transform.parent = m_pListWindow.transform;
				// Position and scale are reset after reparenting, and the grid places the rows
				// once repositionNow is set below.
				pInstObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				pInstObj.transform.localScale	 = new Vector3( 1.0f, 1.0f, 1.0f );
				
				item = new ItemData();
				item.m_pGameObject	= pInstObj;
				item.m_pTitle 		= pInstObj.transform.FindChild("Title").GetComponent<UILabel>();
				item.m_pLabel 		= pInstObj.transform.FindChild("Label").GetComponent<UILabel>();
				
				// Title and detail are decoded from Base64, but siteurl is stored exactly as
				// received.
				item.m_pTitle.text	= global.ConvertBase64ToString( result.capturedata[i].title );
				item.m_pLabel.text  = global.ConvertBase64ToString( result.capturedata[i].detail );
				item.m_sURL			= result.capturedata[i].siteurl;
				
				m_pItemDataList.Add(item);
			}
			
			// Asks the grid to lay the rows out again, and the loop below then sets the z of every
			// row to 0.
			grid.repositionNow	= true;
			
			for( int i = 0 ; i < m_pItemDataList.Count ; ++ i )
			{
				vPos = m_pItemDataList[i].m_pGameObject.transform.localPosition;
				vPos.z = 0.0f;
				
				m_pItemDataList[i].m_pGameObject.transform.localPosition = vPos;
			}
		}
		
		// This is also reached when the reply held an empty list. The template row is then shown
		// with fixed text and a fixed address, and m_iItemNum becomes 1.
		if( m_pItemDataList.Count == 0 )
		{
			pInstObj = m_pListBaseItem;
			
			pInstObj.SetActive(true);
			pInstObj.name = "item000";
			pInstObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			pInstObj.transform.localScale	 = new Vector3( 1.0f, 1.0f, 1.0f );
			
			item = new ItemData();
			item.m_pGameObject	= pInstObj;
			item.m_pTitle 		= pInstObj.transform.FindChild("Title").GetComponent<UILabel>();
			item.m_pLabel 		= pInstObj.transform.FindChild("Label").GetComponent<UILabel>();
			
			item.m_pTitle.text	= "テスト";
			item.m_pLabel.text  = "説明";
			item.m_sURL			= "http://mobile.example/documents/index.html";
			
			m_pItemDataList.Add(item);
			
			m_iItemNum	= 1;
		}
		
		// The state returns to None whether the rows came from the reply or from the empty case;
		// Downloading is not entered again until the next _Init.
		m_eState = State.None;
	}
	
	//-------------------------------------------------
	//タイトル取得(外部).
	//-------------------------------------------------
	public override string GetTitle()
	{
		return m_sTitle;
	}

	//-------------------------------------------------
	//ボタン.
	//-------------------------------------------------
	public void InuOnButtonClick( GameObject obj )
	{
		// Compares the clicked object with the first m_iItemNum rows of the list.
		for( int i = 0 ; i < m_iItemNum ; ++ i )
		{
			if( obj == m_pItemDataList[i].m_pGameObject )
			{
				return;
			}
		}
    }	
}
