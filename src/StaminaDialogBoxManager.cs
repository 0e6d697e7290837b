/*
 * Shows a stamina purchase dialog that offers one, two or three refills, each priced through
 * FacilityItemManager. It disables options according to the current stamina and refreshes the
 * full-recovery time label every frame. Initialize closes the dialog at once when stamina is
 * already 3 or more. A click on the close button or on a refill button sets the close flag and the
 * chosen StaminaDialogBtnType, which callers poll.
 */
using UnityEngine;

public class StaminaDialogBoxManager : MonoBehaviour
{
    /// <summary>
    /// The values are the slots of m_pButtonList, in Button1 to Button3 order.
    /// </summary>
    private enum ButtonList
    {
        One,
        Tow,
        Three,
        Max
    }

    private enum State
    {
        None,
        SelectAge,
        Warning
    }

    private GlobalVariable m_pGlobal;

    private StaminaDialogBoxManager.State m_eState = StaminaDialogBoxManager.State.None;

    private StaminaDialogBtnType m_eSelectBtn;

    private bool m_bClose;

    private GameObject m_pCloseBtn;

    private GameObject[] m_pButtonList;

    private UILabel m_pTimeLabel;

    private void Awake()
    {
        this.m_pGlobal = GlobalVariable.Instance;
        this.m_pButtonList = new GameObject[3];
        this.m_pCloseBtn = base.transform.FindChild("CloseBtn").gameObject;
        this.m_pButtonList[0] = base.transform.FindChild("Button1").gameObject;
        this.m_pButtonList[1] = base.transform.FindChild("Button2").gameObject;
        this.m_pButtonList[2] = base.transform.FindChild("Button3").gameObject;
    }

    /// <summary>
    /// The close flag is cleared first, so a flag left over from an earlier showing does not end
    /// this one.
    /// </summary>
    public void Initialize()
    {
        MessageManager instance = MessageManager.Instance;
        this.m_bClose = false;
        PlayerSaveData playerInfo = this.m_pGlobal.GetPlayerInfo();
        int staminaNum = playerInfo.GetStaminaNum();
        // At 3 or more, the dialog flags itself closed and returns before any texts or the time
        // label are set.
        if (staminaNum >= 3)
        {
            this.m_bClose = true;
            return;
        }
        base.transform.FindChild("Title").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_STAMINA_DIALOG_TITLE);
        base.transform.FindChild("Message").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_STAMINA_DIALOG_MSG);
        // Each button is first re-enabled with the normal sprite, so a disabled state from an
        // earlier Initialize does not carry over.
        this.m_pButtonList[0].GetComponent<Collider>().enabled = true;
        this.m_pButtonList[0].GetComponent<UISprite>().spriteName = "btn_0202";
        this.m_pButtonList[0].transform.FindChild("Title").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_STAMINA_BUTTON_TITLE, new string[]
        {
            "1"
        });
        this.m_pButtonList[0].transform.FindChild("Crystal").GetComponent<UILabel>().text = FacilityItemManager.Instance.GetStaminaData(0).ToString();
        this.m_pButtonList[0].transform.FindChild("CrystalLabel").GetComponent<UILabel>().text = instance.GetText(Msg.IFO_CRYSTAL_NAME);
        this.m_pButtonList[1].GetComponent<Collider>().enabled = true;
        this.m_pButtonList[1].GetComponent<UISprite>().spriteName = "btn_0202";
        this.m_pButtonList[1].transform.FindChild("Title").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_STAMINA_BUTTONS_TITLE, new string[]
        {
            "2"
        });
        this.m_pButtonList[1].transform.FindChild("Crystal").GetComponent<UILabel>().text = FacilityItemManager.Instance.GetStaminaData(1).ToString();
        this.m_pButtonList[1].transform.FindChild("CrystalLabel").GetComponent<UILabel>().text = instance.GetText(Msg.IFO_CRYSTAL_NAME);
        this.m_pButtonList[2].GetComponent<Collider>().enabled = true;
        this.m_pButtonList[2].GetComponent<UISprite>().spriteName = "btn_0202";
        this.m_pButtonList[2].transform.FindChild("Title").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_STAMINA_BUTTONS_TITLE, new string[]
        {
            "3"
        });
        this.m_pButtonList[2].transform.FindChild("Crystal").GetComponent<UILabel>().text = FacilityItemManager.Instance.GetStaminaData(2).ToString();
        this.m_pButtonList[2].transform.FindChild("CrystalLabel").GetComponent<UILabel>().text = instance.GetText(Msg.IFO_CRYSTAL_NAME);
        // A button stays enabled only when stamina plus its refill count is at most 3. At 1, only
        // the three-refill button is disabled (1 + 3 = 4). At 2, the two-refill and three-refill
        // buttons are disabled.
        if (staminaNum == 1)
        {
            this.m_pButtonList[2].GetComponent<Collider>().enabled = false;
            this.m_pButtonList[2].GetComponent<UISprite>().spriteName = "btn_0207";
        }
        else if (staminaNum == 2)
        {
            this.m_pButtonList[1].GetComponent<Collider>().enabled = false;
            this.m_pButtonList[1].GetComponent<UISprite>().spriteName = "btn_0207";
            this.m_pButtonList[2].GetComponent<Collider>().enabled = false;
            this.m_pButtonList[2].GetComponent<UISprite>().spriteName = "btn_0207";
        }
        base.transform.FindChild("Time/Title").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_STAMINA_FULL_RECOVERY_TIME);
        this.m_pTimeLabel = base.transform.FindChild("Time/Label").GetComponent<UILabel>();
        this.m_pTimeLabel.text = this.m_pGlobal.GetStaminaMaxTime();
        GlobalVariable.Instance.ChangeUILabelFont(base.gameObject);
    }

    private void Update()
    {
        // The back key takes the close path and skips the time refresh for that frame.
        if (GlobalVariable.Instance.IsPressBackKey())
        {
            this.InuOnButtonClick(this.m_pCloseBtn);
            return;
        }
        this.m_pTimeLabel.text = this.m_pGlobal.GetStaminaMaxTime();
    }

    public void InuOnButtonClick(GameObject obj)
    {
        if (obj == this.m_pCloseBtn)
        {
            this.m_bClose = true;
            this.m_eSelectBtn = StaminaDialogBtnType.CanselBtn;
            this.m_eState = StaminaDialogBoxManager.State.None;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        else
        {
            // Button i maps to the enum value 2 + i, so Button1, Button2 and Button3 give the
            // values 2, 3 and 4.
            for (int i = 0; i < 3; i++)
            {
                if (this.m_pButtonList[0 + i] == obj)
                {
                    this.m_bClose = true;
                    this.m_eSelectBtn = (StaminaDialogBtnType)(2 + i);
                    this.m_eState = StaminaDialogBoxManager.State.None;
                    SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
                }
            }
        }
    }

    public StaminaDialogBtnType GetSelectBtn()
    {
        return this.m_eSelectBtn;
    }

    public bool IsClose()
    {
        return this.m_bClose;
    }
}
