/*
 * Option panel that opens one of two fixed pages through GlobalVariable.ShowBrowser whenever _Init
 * runs. Its title reuses the NPC_STAGE_NAME_001 text.
 */
using UnityEngine;

public class TutorialMenuManager : OptionMenuBase
{

    private string m_sURL_JP = "http://support.example/bgn/app/movie";
    private string m_sURL_US = "http://support.example/bgn/eng/app/movie";
    
    // Use this for initialization
	void Awake () {
		MessageManager messageManager = MessageManager.Instance;

        m_sTitle = messageManager.GetText(Msg.NPC_STAGE_NAME_001);
	}

	public override void _Init( MapEditorProc pMapEditor ){
        string sURL = m_sURL_JP;
        // Japanese uses the first page, and every other language falls back to the second page.
        if (GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan)
        {
            sURL = m_sURL_US;
        }
        GlobalVariable.Instance.ShowBrowser(sURL);
	}

	
	public override void _Update(){

	}

    public override string GetTitle() { return m_sTitle; }

	public void InuOnButtonClick( GameObject obj ){
	}

}
