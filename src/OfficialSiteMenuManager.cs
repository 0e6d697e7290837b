/*
 * On _Init, opens the in-game browser with one of two site pages, chosen by the saved language.
 */
using UnityEngine;

public class OfficialSiteMenuManager : OptionMenuBase {
    private string m_sURL_JP = "http://portal.example/bgn/";
    private string m_sURL_US = "http://portal.example/bgn/eng";

    private void Awake()
    {
        MessageManager pMsgMng = MessageManager.Instance;
        m_sTitle = pMsgMng.GetText(Msg.OPT_OFFICIAL_SITE_TITLE);
    }

	// 初期化処理
	public override void _Init(MapEditorProc pMapEditor)
    {
        string tmpUrl = m_sURL_JP;
       
        // Every language other than Japan, including TraditionalChinese, gets the second page.
        if(GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan)
        {
            tmpUrl = m_sURL_US;
        }

        GlobalVariable.Instance.ShowBrowser(tmpUrl);
    }

    // 更新処理
    public override void _Update()
    {
    }

    // 作業タイトル取得処理
    public override string GetTitle()
    {
        return m_sTitle;
    }

    public void InuOnButtonClick(GameObject obj)
    {
    }

}
