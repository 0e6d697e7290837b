/*
 * Shows the option screen page that links to the user agreement and the privacy policy. Awake
 * caches both child buttons and fills their titles from MessageManager. A click on either one
 * plays the enter sound and opens a web page through GlobalVariable.ShowBrowser. The page depends
 * on the system language: Japanese gets one address and every other language gets the second.
 * _Init and _Update do nothing, so all the work happens in Awake and the click handler.
 */
using UnityEngine;

/********************************************/
/* 記事MENU管理クラス                       */
/********************************************/
public class ArticleMenuManager : OptionMenuBase
{
	//-------------------------------------------------
	// GameObject
	//-------------------------------------------------
	private GameObject								m_pUserAgreement;
	/// <summary>
	/// Together with m_pUserAgreement, this is one of the objects InuOnButtonClick compares the
	/// clicked object with; both are set once in Awake.
	/// </summary>
	private GameObject								m_pPrivacyPolicy;
	
	//-------------------------------------------------
	// URL
	//-------------------------------------------------
	private string									m_sUserAgreementURL_JP = "http://support.example/bgn/documents/index.html";
	/// <summary>
	/// Each link has a Japanese address and a second one, and the _US address is used for any
	/// language other than Japan, not only for English.
	/// </summary>
	private string									m_sUserAgreementURL_US = "http://support.example/bgn/eng/documents/index.html";
	private string									m_sPrivacyPolicyURL_JP = "http://support.example/bgn/documents/pp.html";
	private string									m_sPrivacyPolicyURL_US = "http://support.example/bgn/eng/documents/pp.html";
	
	//-------------------------------------------------
	//初期化.
	//-------------------------------------------------
	private void Awake()
	{
		MessageManager		mgmg = MessageManager.Instance;
		
		//----------------------------------------------
		// 設定
		//----------------------------------------------
		m_sTitle = mgmg.GetText(Msg.OPT_ARTICLE);
		
		//----------------------------------------------
		//GameObject取得
		//----------------------------------------------
		m_pUserAgreement 	= transform.FindChild("0_UserAgreement").gameObject;
		// Transform.FindChild returns null when the path is missing, so a renamed child makes
		// these lines throw inside Awake.
		m_pPrivacyPolicy 	= transform.FindChild("3_PrivacyPolicy").gameObject;
		
		//----------------------------------------------
		// 翻訳
		//----------------------------------------------
		transform.FindChild("0_UserAgreement/Title").GetComponent<UILabel>().text = mgmg.GetText(Msg.OPT_USERAGREEMENT_TITLE);
		transform.FindChild("3_PrivacyPolicy/Title").GetComponent<UILabel>().text = mgmg.GetText(Msg.OPT_PRIVACYPOLICY_TITLE);
	}
	
	//-------------------------------------------------
	//初期化(外部).
	//-------------------------------------------------
	public override void _Init( MapEditorProc pMapEditor )
	{
		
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
		
		// A click on any other object matches neither branch, so no sound is played and no page is
		// opened.
		if( obj == m_pUserAgreement )
		{
			//----------------------------------------------
			//SE.
			//----------------------------------------------
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER ,false) ;
			
			string			sUrl = m_sUserAgreementURL_JP;
			
			// The language is read again on every click, so a change to the system language takes
			// effect without reopening the menu.
			if( GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan )
			{
				sUrl = m_sUserAgreementURL_US;
			}
			
			GlobalVariable.Instance.ShowBrowser(sUrl);
		}
		else if( obj == m_pPrivacyPolicy )
		{
			//----------------------------------------------
			//SE.
			//----------------------------------------------
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER ,false) ;
			
			string			sUrl = m_sPrivacyPolicyURL_JP;
			
			if( GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan )
			{
				sUrl = m_sPrivacyPolicyURL_US;
			}
			
			GlobalVariable.Instance.ShowBrowser(sUrl);
		}
    }	
}
