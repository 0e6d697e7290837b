/*
 * Drives a rematch dialog with a close button and a crystal button. Awake fills the fixed texts.
 * Initialize lays out the second message and shows the warning line only for a high completion
 * value. Clicks set flags that callers poll. A crystal click sets both flags, so callers must
 * check IsCrystal to tell it apart from a plain close.
 */
using UnityEngine;

public class RematchDialogBoxManager : MonoBehaviour
{
    private GameObject m_pCloseBtnObj;

    private GameObject m_pCrystalBtnObj;

    private bool m_bClose;

    private bool m_bCrystal;

    private void Awake()
    {
        this.m_pCloseBtnObj = base.transform.FindChild("CloseBtn").gameObject;
        this.m_pCrystalBtnObj = base.transform.FindChild("CrystalBtn").gameObject;
        MessageManager instance = MessageManager.Instance;
        base.transform.FindChild("Title").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_REMATCH_TITLE);
        base.transform.FindChild("Msg1").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_REMATCH_MSG);
        base.transform.FindChild("Msg2").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_REMATCH_MSG2);
        base.transform.FindChild("Msg3").GetComponent<UILabel>().text = instance.GetText(Msg.DLG_REMATCH_WARN_MSG);
        GlobalVariable.Instance.ChangeUILabelFont(base.gameObject);
    }

    public void Initialize(int iCompleteVal)
    {
        UILabel component = base.transform.FindChild("Msg2").GetComponent<UILabel>();
        Vector3 localPosition = component.transform.localPosition;
        // A label wider than 500 is shrunk into a 500 by 170 box. It is then moved left by half
        // its width, so a width of 500 gives x -250.
        if (component.width > 500)
        {
            component.overflowMethod = UILabel.Overflow.ShrinkContent;
            component.width = 500;
            component.height = 170;
        }
        float num = (float)component.width * 0.5f;
        localPosition.x = -num;
        component.transform.localPosition = localPosition;
        base.transform.FindChild("Msg3").GetComponent<UILabel>().enabled = false;
        // The threshold is inclusive: 99 keeps Msg3 hidden, and 100 shows it.
        if (iCompleteVal >= 100)
        {
            base.transform.FindChild("Msg3").GetComponent<UILabel>().enabled = true;
        }
        // Clears both result flags so that the dialog can be shown again.
        this.AllFlagOff();
    }

    public void AllFlagOff()
    {
        this.m_bClose = false;
        this.m_bCrystal = false;
    }

    public bool IsClose()
    {
        return this.m_bClose;
    }

    public bool IsCrystal()
    {
        return this.m_bCrystal;
    }

    /// <summary>
    /// The back key takes the close-button path, which gives a close without the crystal flag.
    /// </summary>
    private void Update()
    {
        if (GlobalVariable.Instance.IsPressBackKey())
        {
            this.InuOnButtonClick(this.m_pCloseBtnObj);
        }
    }

    public void InuOnButtonClick(GameObject obj)
    {
        if (obj == this.m_pCloseBtnObj)
        {
            this.m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        else if (obj == this.m_pCrystalBtnObj)
        {
            this.m_bCrystal = true;
            this.m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
        }
    }
}
