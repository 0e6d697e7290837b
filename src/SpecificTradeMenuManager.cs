/*
 * Option panel that opens a fixed support page through GlobalVariable.ShowBrowser every time _Init
 * runs, and that happens each time OptionMenuManager switches to this entry.
 */
using UnityEngine;

public class SpecificTradeMenuManager : OptionMenuBase
{

    private string m_sURL = "http://support.example/bgn/documents/ts.html";
    
    // Use this for initialization
	void Awake () {
		MessageManager messageManager = MessageManager.Instance;

		m_sTitle = messageManager.GetText( Msg.OPT_SPECIFIC_TRADE_TITLE );
	}

	public override void _Init( MapEditorProc pMapEditor ){
        GlobalVariable.Instance.ShowBrowser(m_sURL);
	}

	
	public override void _Update(){

	}
	
	public override string GetTitle(){ return m_sTitle; }

	public void InuOnButtonClick( GameObject obj ){
	}

}
