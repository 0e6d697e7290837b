/*
 * Runs the option window: a scrollable list of menu buttons plus one content panel per button,
 * both indexed by MenuBtnType. Awake finds buttons and panels by fixed child paths, decides which
 * entries are enabled (several depend on the language) and shows only those buttons. Initialize
 * must run before any click is accepted; it picks the first enabled entry and hands control to
 * that panel's OptionMenuBase. A click only records m_eType; Update notices the difference from
 * m_ePrevType, restyles every button, activates the matching panel and calls its _Init. The close
 * button, the back key and InuOnRestart raise flags that callers poll through IsClose and
 * IsRestart.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionMenuManager : MonoBehaviour {

    /// <summary>
    /// Indexes m_pMenuBtn, m_pContentsObj and m_bMenuActive, and follows the numeric prefixes in
    /// the child names (Help is 00, Name is 15). Max is the count, 16, and also serves as the
    /// "nothing drawn yet" value of m_ePrevType.
    /// </summary>
    public enum MenuBtnType{
        Help = 0,							// HELP
        Tutorial,                           // TUTORIAL
		OfficialSite,						// OFFICIAL SITE
		OfficialCommunity,					// OFFICIAL COMMUNITY
		Info,							    // INFO
        Sound,                              // SOUND
        Language,                           // LANGUAGE
        Push,							    // PUSH
		Credit,							    // CREDIT
        Data,
		Crystal,                            // CRYSTAL
        SpecificTrade,
        Fund,
        Article,
        Capture,                            // CAPTURE
        Name,                               // NAME
        Max,

    };

	private MessageManager m_pMessageManager;

	// メニュー
	private MapEditorProc m_pMapEditor;
	/// <summary>
	/// Compared by reference in InuOnButtonClick to tell a close tap from a menu tap.
	/// </summary>
	private GameObject m_pCloseBtn;
	private GameObject[] m_pMenuBtn;
	private UILabel m_pContentLabel;

	/// <summary>
	/// Set by a close tap, the back key or InuOnRestart, and cleared only by Initialize.
	/// </summary>
	private bool m_bClose;
	private bool m_bRestart;

	/// <summary>
	/// m_eType is the entry the user picked; m_ePrevType is the entry Update last drew, and the two
	/// differing is what triggers a panel switch.
	/// </summary>
	private MenuBtnType m_eType;
	private MenuBtnType m_ePrevType;
	private GameObject[] m_pContentsObj;
	/// <summary>
	/// The OptionMenuBase of the selected panel; it gets _Update every frame and can block all
	/// clicks through IsOperation.
	/// </summary>
	private OptionMenuBase m_pMenuManager;

	private BadgeButtonClass m_pCaptureBadge;

	private bool[] m_bMenuActive;
	private Vector3 m_vListInitPos;

	/// <summary>
	/// True between Initialize and a close; while false, InuOnButtonClick ignores every tap.
	/// </summary>
	private bool m_bOption;

	// Use this for initialization
	void Awake () {
		m_pMessageManager = MessageManager.Instance;

		// メニュー
		m_pCloseBtn = transform.FindChild("Window/CloseBtn").gameObject;
		// Each lookup reads .gameObject straight away, so a missing child path throws a
		// NullReferenceException during Awake.
		m_pMenuBtn = new GameObject[(int)MenuBtnType.Max];
		m_pMenuBtn[(int)MenuBtnType.Help] = transform.FindChild("Menu/List/Grid/00_Help").gameObject;
        m_pMenuBtn[(int)MenuBtnType.Tutorial] = transform.FindChild("Menu/List/Grid/01_Tutorial").gameObject;
		m_pMenuBtn[(int)MenuBtnType.OfficialSite] = transform.FindChild("Menu/List/Grid/02_OfficialSite").gameObject;
		m_pMenuBtn[(int)MenuBtnType.OfficialCommunity] = transform.FindChild("Menu/List/Grid/03_OfficialCommunity").gameObject;
		m_pMenuBtn[(int)MenuBtnType.Info] = transform.FindChild("Menu/List/Grid/04_Info").gameObject;
		m_pMenuBtn[(int)MenuBtnType.Sound] = transform.FindChild("Menu/List/Grid/05_Sound").gameObject;
        m_pMenuBtn[(int)MenuBtnType.Language] = transform.FindChild("Menu/List/Grid/06_Language").gameObject;
		m_pMenuBtn[(int)MenuBtnType.Push] = transform.FindChild("Menu/List/Grid/07_Push").gameObject;
		m_pMenuBtn[(int)MenuBtnType.Credit] = transform.FindChild("Menu/List/Grid/08_Credit").gameObject;
        m_pMenuBtn[(int)MenuBtnType.Data] = transform.FindChild("Menu/List/Grid/09_Data").gameObject;
		m_pMenuBtn[(int)MenuBtnType.Crystal] = transform.FindChild("Menu/List/Grid/10_Crystal").gameObject;
		m_pMenuBtn[(int)MenuBtnType.SpecificTrade] = transform.FindChild("Menu/List/Grid/11_SpecificTrade").gameObject;
        m_pMenuBtn[(int)MenuBtnType.Fund] = transform.FindChild("Menu/List/Grid/12_Fund").gameObject;
        m_pMenuBtn[(int)MenuBtnType.Article] = transform.FindChild("Menu/List/Grid/13_Article").gameObject;
        m_pMenuBtn[(int)MenuBtnType.Capture] = transform.FindChild("Menu/List/Grid/14_Capture").gameObject;
        m_pMenuBtn[(int)MenuBtnType.Name] = transform.FindChild("Menu/List/Grid/15_Name").gameObject;


        m_pContentsObj = new GameObject[(int)MenuBtnType.Max];
		m_pContentsObj[(int)MenuBtnType.Help] = transform.FindChild("Contents/00_Help").gameObject;
        m_pContentsObj[(int)MenuBtnType.Tutorial] = transform.FindChild("Contents/01_Tutorial").gameObject;
		m_pContentsObj[(int)MenuBtnType.OfficialSite] = transform.FindChild("Contents/02_OfficialSite").gameObject;
		m_pContentsObj[(int)MenuBtnType.OfficialCommunity] = transform.FindChild("Contents/03_OfficialCommunity").gameObject;
		m_pContentsObj[(int)MenuBtnType.Info] = transform.FindChild("Contents/04_Info").gameObject;
		m_pContentsObj[(int)MenuBtnType.Sound] = transform.FindChild("Contents/05_Sound").gameObject;
        m_pContentsObj[(int)MenuBtnType.Language] = transform.FindChild("Contents/06_Language").gameObject;
		m_pContentsObj[(int)MenuBtnType.Push] = transform.FindChild("Contents/07_Push").gameObject;
		m_pContentsObj[(int)MenuBtnType.Credit] = transform.FindChild("Contents/08_Credit").gameObject;
		m_pContentsObj[(int)MenuBtnType.Data] = transform.FindChild("Contents/09_Data").gameObject;
		m_pContentsObj[(int)MenuBtnType.Crystal] = transform.FindChild("Contents/10_Crystal").gameObject;
        m_pContentsObj[(int)MenuBtnType.SpecificTrade] = transform.FindChild("Contents/11_SpecificTrade").gameObject;
        m_pContentsObj[(int)MenuBtnType.Fund] = transform.FindChild("Contents/12_Fund").gameObject;
        m_pContentsObj[(int)MenuBtnType.Article] = transform.FindChild("Contents/13_Article").gameObject;
        m_pContentsObj[(int)MenuBtnType.Capture] = transform.FindChild("Contents/14_Capture").gameObject;
        m_pContentsObj[(int)MenuBtnType.Name] = transform.FindChild("Contents/15_Name").gameObject;

        // Every entry starts enabled. Capture and Name are then always disabled, and for any
        // language other than Japan so are OfficialCommunity, SpecificTrade and Fund. For example,
        // Japanese leaves 16 − 2 = 14 buttons and English leaves 16 − 5 = 11.
        m_bMenuActive = new bool[(int)MenuBtnType.Max];
        for (int i = 0; i < (int)MenuBtnType.Max; i++)
        {
            m_bMenuActive[i] = true;
        }
        m_bMenuActive[(int)MenuBtnType.Capture] = false;
        LanguageType eLang = GlobalVariable.Instance.GetSystemData().GetLanguage();
        if(eLang != LanguageType.Japan){
            m_bMenuActive[(int)MenuBtnType.OfficialCommunity] = false;
            m_bMenuActive[(int)MenuBtnType.SpecificTrade] = false;
            m_bMenuActive[(int)MenuBtnType.Fund] = false;
        }
        m_bMenuActive[(int)MenuBtnType.Name] = false;

        m_pContentLabel = transform.FindChild("Contents/Title/Label").GetComponent<UILabel>();
		UILabel labelObj = transform.FindChild("Menu/Title/Label").GetComponent<UILabel>();
		labelObj.text = m_pMessageManager.GetText(Msg.OPT_MENU);

		labelObj = transform.FindChild("Window/Title").GetComponent<UILabel>();
		labelObj.text = m_pMessageManager.GetText(Msg.OPT_TITLE);


		labelObj = m_pMenuBtn[(int)MenuBtnType.Sound].transform.FindChild("Label").GetComponent<UILabel>();
		labelObj.text = m_pMessageManager.GetText(Msg.OPT_SOUND);

		labelObj = m_pMenuBtn[(int)MenuBtnType.Push].transform.FindChild("Label").GetComponent<UILabel>();
		labelObj.text = m_pMessageManager.GetText(Msg.OPT_PUSH);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Language].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_LANG);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Crystal].transform.FindChild("Label").GetComponent<UILabel>();
		labelObj.text = m_pMessageManager.GetText(Msg.OPT_CRYSTAL);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Help].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_HELP);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Info].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_INFO);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Article].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_ARTICLE);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Credit].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_CREDIT);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Capture].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_CAPTURE);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Data].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_DATA);

        labelObj = m_pMenuBtn[(int)MenuBtnType.OfficialSite].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_OFFICIAL_SITE_TITLE);

        labelObj = m_pMenuBtn[(int)MenuBtnType.OfficialCommunity].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_OFFICIAL_COMMUNITY_TITLE);

        labelObj = m_pMenuBtn[(int)MenuBtnType.SpecificTrade].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_SPECIFIC_TRADE_TITLE);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Fund].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_FUND_TITLE);

        labelObj = m_pMenuBtn[(int)MenuBtnType.Name].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.OPT_NAME_SETTING_TITLE);

        // The Tutorial button reuses the NPC_STAGE_NAME_001 text, the same text
        // TutorialMenuManager uses as its title.
        labelObj = m_pMenuBtn[(int)MenuBtnType.Tutorial].transform.FindChild("Label").GetComponent<UILabel>();
        labelObj.text = m_pMessageManager.GetText(Msg.NPC_STAGE_NAME_001);


        // The badge shows 0 until Initialize loads the current capture notice value.
        m_pCaptureBadge = m_pMenuBtn[(int)MenuBtnType.Capture].transform.FindChild("BadgeButton").GetComponent<BadgeButtonClass>();
        m_pCaptureBadge.Initialize(0);

        m_vListInitPos = transform.FindChild("Menu/List/Grid").transform.position;
        // _GridInit runs only here, so the set of visible buttons is fixed when Awake runs.
        _GridInit();
    }

    /// <summary>
    /// Hides every button and every panel, then shows only the enabled buttons in enum order.
    /// Panels stay hidden until Update selects one. Setting repositionNow makes the NGUI grid lay
    /// out its active children again, so disabled entries leave no gaps.
    /// </summary>
    void _GridInit()
    {
        // メニューを初期化する
        GameObject pObj;
        Vector3 vScale;
        for (int elem = 0; elem < (int)MenuBtnType.Max; ++elem)
        {
            m_pMenuBtn[elem].SetActive(false);
            m_pContentsObj[elem].SetActive(false);
        }

        // 有効なメニューの配列だけ展開する
        List<int> listElem = new List<int>();
        for (int elem = 0; elem < (int)MenuBtnType.Max; ++elem)
        {
            if (!m_bMenuActive[elem])
                continue;

            listElem.Add(elem);
        }

        int anElem;
        UIGrid pGrid = (UIGrid)transform.FindChild("Menu/List/Grid").GetComponent("UIGrid");
        pGrid.repositionNow = true;
        for (int elem = 0; elem < listElem.Count; ++elem)
        {
            anElem = listElem[elem];
            pObj = m_pMenuBtn[anElem];
            vScale = pObj.transform.localPosition;
            // Flattens z to 0 so every shown button sits on the grid's plane.
            vScale.z = 0.0f;
            pObj.transform.localPosition = vScale;
            m_pMenuBtn[anElem].SetActive(true);
        }
    }

    /// <summary>
    /// Returns the list's scroll view to its start position.
    /// </summary>
    void _GridReset()
    {
        UIScrollView pScrollView = transform.FindChild("Menu/List").GetComponent<UIScrollView>();
        pScrollView.ResetPosition();
    }

    /// <summary>
    /// Only the flag changes; the button visibility chosen by _GridInit is not recomputed, but
    /// Initialize reads the flag when it picks the first entry.
    /// </summary>
    public void SetMenuActive(MenuBtnType eType, bool bActive)
    {
        m_bMenuActive[(int)eType] = bActive;
    }

    /** initialize
    *
    * @param pMapEditor MapEditorProc
    */
    public void Initialize( MapEditorProc pMapEditor ) {
		// Stored so that Update can pass it to each panel's _Init when the selection changes.
		m_pMapEditor = pMapEditor;
        _GridReset();
        //scroll 最初に戻す
        for (int i = 0; i < (int)MenuBtnType.Max; i++)
        {
            // Picks the lowest enabled index, which is Help (0) with the default flags. If no
            // entry were enabled, m_eType would keep its earlier value.
            if (m_bMenuActive[i])
            {
                m_eType = (MenuBtnType)i;
                break;
            }
        }
        
		// The first panel is initialised here and again inside the Update call below, because
		// m_ePrevType is reset to Max.
		m_pMenuManager = m_pContentsObj[(int)m_eType].GetComponent<OptionMenuBase>();
		m_pMenuManager._Init( pMapEditor );
		
		m_bRestart = false;
		m_bClose = false;

		// No real entry equals Max, so the next Update always restyles the buttons and activates
		// the selected panel, even if m_eType is the same as on the last opening.
		m_ePrevType = MenuBtnType.Max;

        string sServerID = string.Empty;
        // An empty server ID leaves the label's argument empty. Otherwise the text is parsed with
        // int.Parse, which throws on non-numeric text or on a value outside the int range, and the
        // number is then formatted by NumberSpacing.
        if (GlobalVariable.Instance.GetServerPID() != string.Empty)
        {
            sServerID = GlobalVariable.Instance.NumberSpacing(int.Parse(GlobalVariable.Instance.GetServerPID()), true);
        }
        UILabel labelObj = transform.FindChild("Window/UserID/ID").GetComponent<UILabel>();
        labelObj.text = MessageManager.Instance.GetText(Msg.TIL_USER_ID_LABEL, sServerID);

        // Refreshes the capture badge with the current notice count each time the window opens.
        m_pCaptureBadge.Initialize(GlobalVariable.Instance.GetNoticeValue().GetCaptureValue());

       
        // Draws the selection immediately instead of waiting for Unity's next Update.
        Update();

		// Set only after that Update call, so a back-key close raised inside it is ignored by
		// InuOnButtonClick.
		m_bOption = true;
	}

	/// <summary>
	/// Receives taps from the close button and from every menu button, and gets the back key
	/// through Update and OnCloseButtonClick.
	/// </summary>
	public void InuOnButtonClick( GameObject obj ){

		if ( !m_bOption ) return;

		// While the active panel reports an operation in progress, every tap is ignored, including
		// close.
		if( m_pMenuManager.IsOperation() ) return;

		// Closing calls the panel's _Close once and clears m_bOption, so later taps are ignored
		// until Initialize runs again.
		if( obj == m_pCloseBtn ){
			m_bClose = true;

			m_pMenuManager._Close();

            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);

			m_bOption = false;
		}
		else{
			// A menu tap only records the new type, and the panel swaps on the next Update.
			// Tapping the button that is already selected plays the sound but leaves m_eType equal
			// to m_ePrevType, so the panel is not initialised again.
			for( int elem = 0; elem < (int)MenuBtnType.Max; ++elem ){
				if( obj == m_pMenuBtn[elem] ){
					m_eType = (MenuBtnType)elem;
                    SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
				}
			}
		}
	}

	/// <summary>
	/// Raises both flags without calling the panel's _Close and without clearing m_bOption.
	/// </summary>
	public void InuOnRestart(){
		m_bRestart = true;
		m_bClose = true;
	}

	public bool IsClose(){
		return m_bClose;
	}

	public bool IsRestart(){
		return m_bRestart;
	}

	public MenuBtnType GetMenuType(){
		return m_eType;
	}

	/// <summary>
	/// Answers for the currently selected panel only.
	/// </summary>
	public bool IsGameReset(){
		return m_pMenuManager.IsGameReset();
	}

	void Start () {
	}
	
	/// <summary>
	/// Runs every frame while the component is enabled, and once directly from Initialize.
	/// </summary>
	void Update () {
		// The back key takes the same path as the close button and returns before the panel's
		// _Update runs.
		if( GlobalVariable.Instance.IsPressBackKey() ){
			InuOnButtonClick(m_pCloseBtn);
			return;
		}

		if( m_pMenuManager != null ) m_pMenuManager._Update();

		// Runs once per selection change. It loops over all 16 entries, so hidden buttons also get
		// their On/Off state set.
		if( m_ePrevType != m_eType ){
			m_ePrevType = m_eType;
			UILabel labelObj;
			GameObject btnOn;
			GameObject btnOff;
			for( int elem = 0; elem < (int)MenuBtnType.Max; ++elem ){
				// The selected button shows Btn_On and a white label with a black outline.
				if( (int)m_eType == elem ){
					btnOn = m_pMenuBtn[elem].transform.FindChild("Btn_On").gameObject;
					btnOn.SetActive(true);
					btnOff = m_pMenuBtn[elem].transform.FindChild("Btn_Off").gameObject;
					btnOff.SetActive(false);
					labelObj = m_pMenuBtn[elem].transform.FindChild("Label").GetComponent<UILabel>();
					labelObj.color = new Color( 1.0f, 1.0f, 1.0f );
					labelObj.effectStyle = UILabel.Effect.Outline;
					labelObj.effectColor = new Color( 0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f );

					// The new panel is shown and its _Init is called. The panel being left is only
					// hidden in the else branch below; it does not receive _Close.
					if( m_pContentsObj[elem] != null ){
						m_pContentsObj[elem].SetActive(true);
						m_pMenuManager = m_pContentsObj[(int)m_eType].GetComponent<OptionMenuBase>();
						if( m_pMenuManager == null ){
							m_pMenuManager = new OptionMenuBase();
						}
						m_pMenuManager._Init( m_pMapEditor );
						labelObj = transform.FindChild("Contents/Title/Label").GetComponent<UILabel>();
						// The title text and whether the title bar is visible both come from the
						// panel.
						labelObj.text = m_pMenuManager.GetTitle();
						transform.FindChild("Contents/Title").gameObject.SetActive( m_pMenuManager.SetTitleActive() );
					}
					else{
						m_pMenuManager = null;
					}

                    // The badge is reloaded in both branches of every iteration, so after any
                    // selection change it shows the latest capture notice value.
                    m_pCaptureBadge.Initialize(GlobalVariable.Instance.GetNoticeValue().GetCaptureValue());
				}
				else{
					btnOn = m_pMenuBtn[elem].transform.FindChild("Btn_On").gameObject;
					btnOn.SetActive(false);
					btnOff = m_pMenuBtn[elem].transform.FindChild("Btn_Off").gameObject;
					btnOff.SetActive(true);
					labelObj = m_pMenuBtn[elem].transform.FindChild("Label").GetComponent<UILabel>();
					// Unselected labels use a fixed RGB colour and have no outline effect.
					labelObj.color = new Color( 103.0f/255.0f, 90.0f/255.0f, 54.0f/255.0f );
					labelObj.effectStyle = UILabel.Effect.None;
					labelObj.effectColor = new Color( 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f );

					if( m_pContentsObj[elem] != null ){
						m_pContentsObj[elem].SetActive(false);
					}

                    m_pCaptureBadge.Initialize(GlobalVariable.Instance.GetNoticeValue().GetCaptureValue());
				}
			}
		}
	}

    /// <summary>
    /// Another way in for the close button, subject to the same m_bOption and IsOperation checks.
    /// </summary>
    public void OnCloseButtonClick()
    {
        InuOnButtonClick(m_pCloseBtn);
    }

}
