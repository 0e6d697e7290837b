/*
 * Opens a help or inquiry page in the browser each time _Init is called, choosing the address by
 * system language. Awake sets only the title, and update and click do nothing.
 */
using UnityEngine;

/********************************************/
/* オプションスクリーンMENU管理クラス       */
/********************************************/
public class InfoMenuManager : OptionMenuBase
{
	private string				m_sURL_JP = "http://support.example/bgn/faq/";
	private string				m_sURL_US = "http://support.example/bgn/eng/inquiry/";
	
	//-------------------------------------------------
	//初期化.
	//-------------------------------------------------
	private void Awake()
	{
		//----------------------------------------------
		// 設定
		//----------------------------------------------
		MessageManager	mgmg = MessageManager.Instance;
		
		m_sTitle = mgmg.GetText(Msg.OPT_INFO);
	}
	
	//-------------------------------------------------
	//初期化(外部).
	//-------------------------------------------------
	public override void _Init( MapEditorProc pMapEditor )
	{
		string		sUrl = m_sURL_JP;
		
		// Any language other than Japan uses the _US address, and the choice is made again on each
		// _Init.
		if( GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan )
		{
			sUrl = m_sURL_US;
		}
		
		GlobalVariable.Instance.ShowBrowser(sUrl);
	}
	
	//-------------------------------------------------
	//更新.
	//-------------------------------------------------
	public override void _Update()
	{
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
    }	
}
