/*
 * Opens one fixed web page in the browser each time _Init is called, after Awake has set the title
 * from MessageManager; update and click do nothing.
 */
using UnityEngine;

/********************************************/
/* オプションスクリーンMENU管理クラス       */
/********************************************/
public class FundMenuManager : OptionMenuBase
{	
	
	/// <summary>
	/// One address for every language, unlike the other link pages on this screen.
	/// </summary>
	private	string						m_sURL = "http://support.example/bgn/documents/sk.html";
	
	//-------------------------------------------------
	//初期化.
	//-------------------------------------------------
	private void Awake()
	{
		//----------------------------------------------
		// 設定
		//----------------------------------------------
		MessageManager	mgmg = MessageManager.Instance;
		
		m_sTitle = mgmg.GetText(Msg.OPT_FUND_TITLE);
	}
	
	//-------------------------------------------------
	//初期化(外部).
	//-------------------------------------------------
	public override void _Init( MapEditorProc pMapEditor )
	{
		// This runs on every _Init, so reopening the menu opens the page again.
		GlobalVariable.Instance.ShowBrowser(m_sURL);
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
