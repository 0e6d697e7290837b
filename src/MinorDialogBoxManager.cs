/*
 * Runs a two-page age-selection dialog. The select page has three age buttons, and the warning
 * page has a confirm button and a cancel button. Awake caches the buttons and hides both pages.
 * Initialize fills the select-page texts and enters the SelectAge state. InuOnButtonClick moves
 * between states and records the choice, which callers read through IsClose and GetSelectBtn. The
 * back key works the same as the close button.
 */
using UnityEngine;

public class MinorDialogBoxManager : MonoBehaviour
{
    /// <summary>
    /// The values match the slots of m_pButtonList: 0 to 2 are on the select page, and 3 and 4 are
    /// on the warning page.
    /// </summary>
    private enum ButtonList
    {
        Years16,
        Years19,
        Years20,
        No,
        Yes,
        Max
    }

    private enum State
    {
        None,
        SelectAge,
        Warning
    }

    private MinorDialogBoxManager.State m_eState = MinorDialogBoxManager.State.None;

    /// <summary>
    /// Holds the age choice while the warning page is shown. It is also the result after the dialog
    /// closes.
    /// </summary>
    private MinorDialogBtnType m_eSelectBtn;

    private bool m_bClose;

    private GameObject m_pCloseBtn;

    private GameObject m_pSelectAgePage;

    private GameObject m_pWarningPage;

    /// <summary>
    /// Holds five buttons. Slots 0 to 2 come from the select page, in Button1 to Button3 order, and
    /// slots 3 and 4 are Button1 and Button2 of the warning page.
    /// </summary>
    private GameObject[] m_pButtonList;

    private void Awake()
    {
        this.m_pButtonList = new GameObject[5];
        this.m_pCloseBtn = base.transform.FindChild("CloseBtn").gameObject;
        this.m_pSelectAgePage = base.transform.FindChild("SelectPage").gameObject;
        this.m_pWarningPage = base.transform.FindChild("WarningPage").gameObject;
        this.m_pButtonList[0] = this.m_pSelectAgePage.transform.FindChild("Button1").gameObject;
        this.m_pButtonList[1] = this.m_pSelectAgePage.transform.FindChild("Button2").gameObject;
        this.m_pButtonList[2] = this.m_pSelectAgePage.transform.FindChild("Button3").gameObject;
        this.m_pButtonList[3] = this.m_pWarningPage.transform.FindChild("Button1").gameObject;
        this.m_pButtonList[4] = this.m_pWarningPage.transform.FindChild("Button2").gameObject;
        this.m_pSelectAgePage.SetActive(false);
        this.m_pWarningPage.SetActive(false);
    }

    /// <summary>
    /// Only the select page is shown here. The warning page appears only after a click on one of
    /// the first two age buttons.
    /// </summary>
    public void Initialize()
    {
        MessageManager instance = MessageManager.Instance;
        this.m_pSelectAgePage.SetActive(true);
        this.m_pSelectAgePage.transform.FindChild("Title").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_SELECT_TITLE);
        this.m_pSelectAgePage.transform.FindChild("Message").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_SELECT_MESSAGE);
        this.m_pButtonList[0].transform.FindChild("AgeLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_BTN_16YEARS);
        this.m_pButtonList[0].transform.FindChild("MonthLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_ONE_MONTH);
        this.m_pButtonList[0].transform.FindChild("AmountLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_LIMIT_2000);
        this.m_pButtonList[1].transform.FindChild("AgeLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_BTN_19YEARS);
        this.m_pButtonList[1].transform.FindChild("MonthLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_ONE_MONTH);
        this.m_pButtonList[1].transform.FindChild("AmountLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_LIMIT_5000);
        this.m_pButtonList[2].transform.FindChild("AgeLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_BTN_20YEARS);
        this.m_pButtonList[2].transform.FindChild("MonthLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_ONE_MONTH);
        this.m_pButtonList[2].transform.FindChild("AmountLabel").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_MINOR_NO_LIMIT);
        GlobalVariable.Instance.ChangeUILabelFont(base.gameObject);
        this.m_eState = MinorDialogBoxManager.State.SelectAge;
        this.SetActivePointer(true);
    }

    /// <summary>
    /// Routes the back key through the close-button path, giving a cancel result in any state.
    /// </summary>
    private void Update()
    {
        if (GlobalVariable.Instance.IsPressBackKey())
        {
            this.InuOnButtonClick(this.m_pCloseBtn);
        }
    }

    public void InuOnButtonClick(GameObject obj)
    {
        // Looks up both warning-page buttons again before any comparison.
        this.m_pButtonList[3] = this.m_pWarningPage.transform.FindChild("Button1").gameObject;
        this.m_pButtonList[4] = this.m_pWarningPage.transform.FindChild("Button2").gameObject;
        // The close button is checked first, so it works in every state and always ends with
        // CanselBtn.
        if (obj == this.m_pCloseBtn)
        {
            this.m_bClose = true;
            this.m_eSelectBtn = MinorDialogBtnType.CanselBtn;
            this.m_eState = MinorDialogBoxManager.State.None;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        else if (this.m_eState == MinorDialogBoxManager.State.SelectAge)
        {
            // The third age button closes the dialog at once with OkBtn and skips the warning
            // page.
            if (this.m_pButtonList[2] == obj)
            {
                this.m_bClose = true;
                this.m_eSelectBtn = MinorDialogBtnType.OkBtn;
                this.m_eState = MinorDialogBoxManager.State.None;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
            }
            else if (this.m_pButtonList[0] == obj || this.m_pButtonList[1] == obj)
            {
                this.m_pSelectAgePage.SetActive(false);
                this.m_pWarningPage.SetActive(true);
                this.m_eState = MinorDialogBoxManager.State.Warning;
                if (this.m_pButtonList[0] == obj)
                {
                    this.m_eSelectBtn = MinorDialogBtnType.Years16;
                }
                else if (this.m_pButtonList[1] == obj)
                {
                    this.m_eSelectBtn = MinorDialogBtnType.Years19;
                }
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
            }
        }
        else if (this.m_eState == MinorDialogBoxManager.State.Warning)
        {
            // Confirming leaves m_eSelectBtn at the Years16 or Years19 value recorded on the
            // select page, so that value is what GetSelectBtn returns.
            if (this.m_pButtonList[4] == obj)
            {
                this.m_bClose = true;
                this.m_eState = MinorDialogBoxManager.State.None;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
            }
            else if (this.m_pButtonList[3] == obj)
            {
                this.m_bClose = true;
                this.m_eSelectBtn = MinorDialogBtnType.CanselBtn;
                this.m_eState = MinorDialogBoxManager.State.None;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
            }
        }
    }

    public MinorDialogBtnType GetSelectBtn()
    {
        return this.m_eSelectBtn;
    }

    public bool IsClose()
    {
        return this.m_bClose;
    }

    public void SetActivePointer(bool bActive)
    {
    }
}
