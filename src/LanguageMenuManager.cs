/*
 * Shows a three-button language picker and switches the game's language only after the player
 * confirms. Awake caches the buttons and fills the fixed labels; _Init reads the saved language
 * into both m_eType (the selection) and m_ePrevType (the last language drawn). A click on a
 * different button sets m_eType, reloads MessageManager in that language and opens a confirmation
 * dialog. While the dialog is open, _Update only polls it. OK stores and saves the language and
 * then requests a restart, while closing the dialog restores the previous selection and messages.
 */
using UnityEngine;

public class LanguageMenuManager : OptionMenuBase {
    private MessageManager m_pMessageManager = null;
    private GameObject[] m_pBtn;
    /// <summary>
    /// The selected language. Button i in m_pBtn stands for (LanguageType)i.
    /// </summary>
    private LanguageType m_eType;
    /// <summary>
    /// The language last drawn. While the dialog is open it still holds the language from before
    /// the click, which is what cancel restores.
    /// </summary>
    private LanguageType m_ePrevType;
    /// <summary>
    /// Non-null only while the confirmation dialog is open, and _Update uses it as the
    /// dialog-pending flag.
    /// </summary>
    private DialogBoxManager m_pDialogMng = null;

    void Awake()
    {
        m_pMessageManager = MessageManager.Instance;
        // The array order Japanese, English, TChinese must match the LanguageType values 0, 1 and
        // 2, because DispBtn and InuOnButtonClick cast the index to LanguageType.
        m_pBtn = new GameObject[3];
        m_pBtn[0] = transform.FindChild("Japanese").gameObject;
        m_pBtn[1] = transform.FindChild("English").gameObject;
        m_pBtn[2] = transform.FindChild("TChinese").gameObject;

        // These labels are filled once, in the language MessageManager holds at Awake, and DispBtn
        // and DispSttingText never touch them.
        m_sTitle = m_pMessageManager.GetText(Msg.OPT_LANG);
        transform.FindChild("Message/Label").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.OPT_LANG_MES);

        transform.FindChild("Setting/Title").GetComponent<UILabel>().text = m_pMessageManager.GetText(Msg.OPT_LANG_NOW_SET);
    }

	// 初期化処理
	public override void _Init(MapEditorProc pMapEditor)
    {
        // Both fields start equal, so the first _Update does not redraw.
        m_eType = GlobalVariable.Instance.GetSystemData().GetLanguage();
        m_ePrevType = m_eType;
        DispBtn();
        DispSttingText();
    }

	// 更新処理
	public override void _Update()
    {
        if (m_pDialogMng != null)
        {
            if (m_pDialogMng.IsOk())
            {
                GlobalVariable.Instance.CloseDialog();
                m_pDialogMng = null;
                // A value outside the three languages leaves the stored language unchanged, but
                // the data is still saved and the restart still requested.
                if (m_eType == LanguageType.Japan)
                {
                    GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.Japan);
                }
                else if (m_eType == LanguageType.English)
                {
                    GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.English);
                }
                else if(m_eType == LanguageType.TraditionalChinese)
                {
                    GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.TraditionalChinese);
                }
                FacilityDataManager.Instance.SaveSystemData();
                // リスタート
                transform.parent.parent.SendMessage("InuOnRestart");
            }
            else if (m_pDialogMng.IsClose())
            {
                // The previous selection and messages are restored. m_eType now equals m_ePrevType
                // again, so the redraw check below stays idle.
                m_eType = m_ePrevType;
                GlobalVariable.Instance.CloseDialog();
                m_pDialogMng = null;
                MessageManager.Instance.Initialize(m_ePrevType);
                SetOperation(false);
            }
            // Returning here keeps the redraw below from running while the dialog is open.
            return;
        }

        // Redraws the buttons and the label when the selection differs from what was drawn, then
        // records it as drawn.
        if (m_ePrevType != m_eType)
        {
            DispBtn();
            DispSttingText();
            m_ePrevType = m_eType;
        }
    }

    // 作業タイトル取得処理
    public override string GetTitle()
    {
        return m_sTitle;
    }


    private void DispBtn()
    {
        for (int i = 0; i < 3; i++)
        {
            // The selected button gets its Btn_On child shown and Btn_Off hidden, and every other
            // button the reverse.
            if (m_eType == (LanguageType)i)
            {
                m_pBtn[i].transform.FindChild("Btn_On").gameObject.SetActive(true);
                m_pBtn[i].transform.FindChild("Btn_Off").gameObject.SetActive(false);
            }
            else
            {
                m_pBtn[i].transform.FindChild("Btn_On").gameObject.SetActive(false);
                m_pBtn[i].transform.FindChild("Btn_Off").gameObject.SetActive(true);
            }
        }
    }

    private void DispSttingText()
    {
        UILabel label = transform.FindChild("Setting/Label").GetComponent<UILabel>();
        // The Japanese text is the default, so a LanguageType outside the three branches keeps it.
        label.text = m_pMessageManager.GetText(Msg.OPT_LANG_NOW_JAP);

		if (m_eType == LanguageType.Japan)
		{
			label.text = m_pMessageManager.GetText(Msg.OPT_LANG_NOW_JAP);
		}
		else if (m_eType == LanguageType.English)
		{
			label.text = m_pMessageManager.GetText(Msg.OPT_LANG_NOW_ENG);
		}
		else if (m_eType == LanguageType.TraditionalChinese)
		{
			label.text = m_pMessageManager.GetText(Msg.OPT_LANG_NOW_TC);
		}
    }

    
    public void InuOnButtonClick(GameObject obj)
    {
        for (int i = 0; i < 3; i++)
        {
            if (obj == m_pBtn[i])
            {
                MessageManager tmpMsgMng = MessageManager.Instance;

                // Clicking the button that is already selected opens no dialog and plays no sound.
                if (m_eType == (LanguageType)i)
                {
                    return;
                }

                m_eType = (LanguageType)i;
                // Messages are reloaded in the chosen language before the dialog texts are
                // fetched, so the confirmation appears in that language.
                tmpMsgMng.Initialize(m_eType);

                GlobalVariable.Instance.ShowDialog(BtnType.SelectBtn, tmpMsgMng.GetText(Msg.DLG_LANG_SWITCH_TITLE), tmpMsgMng.GetText(Msg.DLG_LANG_SWITCH_MSG), true, string.Empty);
                m_pDialogMng = GlobalVariable.Instance.GetDialogBoxManager();
                // Paired with SetOperation(false) in the cancel branch. The OK branch does not
                // reset it, because a restart follows.
                SetOperation(true);

                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
            }
        }
    }
}
