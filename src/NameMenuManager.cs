/*
 * Lets the player change their display name through a frame-driven state machine in _Update.
 * Tapping the name opens the on-screen keyboard, and the typed text is copied into the label when
 * it closes. The OK button validates the label and always shows a dialog, recording in
 * m_bErrorName whether the name failed. OK on a valid name stores and saves it locally, shows the
 * loading indicator and posts it to the server. _SendProc is then polled until the reply arrives,
 * and a success dialog ends with m_bGameReset set to true. A failed reply leads to an error dialog
 * that returns to Wait.
 */
using UnityEngine;
using LitJson;

public class NameMenuManager : OptionMenuBase
{	
    /// <summary>
    /// LitJson serializes the public field, so the request body has the single key "name".
    /// </summary>
    private struct _name_change_send_info
    {
        public string name;
    }

    private enum State
    {
        None = 0,
        Wait,
        Keyboard,
        Dialog,
        SendProc,
        SendFinish,
        Error,
        End
    }

    private State m_eState;

    private GameObject m_pOkBtnObj = null;
    private GameObject m_pNameWindowObj = null;
    /// <summary>
    /// The label is the only holder of the pending name: the keyboard, the validation, the save and
    /// the request all read it.
    /// </summary>
    private UILabel m_pNameLabel;
    private ConnectionInfo m_pConnectInfo;
    private NgWordManager m_pNgWordManager;

    /// <summary>
    /// OnClickOkBtnObj sets this when any check fails. The Dialog state reads it, so that OK on an
    /// error message just returns to Wait.
    /// </summary>
    private bool m_bErrorName;
    
    void Awake()
    {
        m_pOkBtnObj = transform.FindChild("OkBtn").gameObject;
        m_pNameWindowObj = transform.FindChild("Name").gameObject;
        m_pNameLabel = m_pNameWindowObj.transform.FindChild("Label").GetComponent<UILabel>();
        m_pNgWordManager = new NgWordManager();
        m_pNgWordManager.Initialize();

        m_sTitle = MessageManager.Instance.GetText(Msg.OPT_NAME_SETTING_TITLE);
        transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.OPT_NAME_SETTING_LABEL);
        m_pOkBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.TIL_BTN_OK);
    }

    public override string GetTitle()
    {
        return m_sTitle;
    }

    public override void _Init(MapEditorProc pMapEditor)
    {
        m_pNameLabel.text = GlobalVariable.Instance.GetUserName();
        m_bErrorName = false;
        m_bGameReset = false;

        // None moves to Wait on the first _Update.
        m_eState = State.None;
    }
	
	public override void _Update()
    {
        switch (m_eState)
        {
            case State.None:
                m_eState = State.Wait;
                break;
            case State.Wait:
                break;
            case State.Keyboard:
                // The keyboard is polled each frame, and its text replaces the label only after it
                // has closed.
                if (InputManager.Instance.IsShowingKeyboard())
                {
                    break;
                }
                m_pNameLabel.text = InputManager.Instance.GetKeyboardString();
                m_eState = State.Wait;
                break;
            case State.Dialog:
                DialogBoxManager tmpManager = GlobalVariable.Instance.GetDialogBoxManager();
                if (tmpManager.IsOk())
                {
                    m_eState = State.Wait;
                    // The name is set and saved locally before the request is sent, so it is
                    // already in place whatever the server answers.
                    if (m_bErrorName == false)
                    {
                        GlobalVariable.Instance.GetPlayerInfo().SetPlayerName(m_pNameLabel.text);
                        FacilityDataManager.Instance.DebugFileSave(GlobalVariable.Instance.GetPlayerInfo());
                        GlobalVariable.Instance.LoadingObjDispOn();
                        _SendNameData();
                        m_eState = State.SendProc;
                    }
                    GlobalVariable.Instance.CloseDialog();
                }
                else if (tmpManager.IsClose())
                {
                    GlobalVariable.Instance.CloseDialog();
                    m_eState = State.Wait;
                }
                break;
            case State.SendProc:
                // _SendProc returns true only on success. On failure it switches to Error itself,
                // so this case need not handle it.
                if (_SendProc())
                {
                    m_eState = State.SendFinish;

                    string title = MessageManager.Instance.GetText(Msg.OPT_NAME_SETTING_TITLE);
                    // The new name is passed to GetText to fill the reset notice.
                    string message = MessageManager.Instance.GetText(Msg.OPT_NAME_CHANGE_GAME_RESET, m_pNameLabel.text);

                    GlobalVariable.Instance.ShowDialog(BtnType.OkBtn, title, message, true, string.Empty);
                }
                break;
            case State.SendFinish:
                tmpManager = GlobalVariable.Instance.GetDialogBoxManager();
                // Either button ends the flow: m_bGameReset is raised and the menu goes back to
                // Wait.
                if (tmpManager.IsOk() || tmpManager.IsClose())
                {
                    m_bGameReset = true;
                    m_eState = State.Wait;
                }
                break;
            case State.Error:
                tmpManager = GlobalVariable.Instance.GetDialogBoxManager();
                if (tmpManager.IsOk())
                {
                    GlobalVariable.Instance.CloseDialog();
                    m_eState = State.Wait;
                }
                break;
            case State.End:
                break;
        }
	}

    private void _SendNameData()
    {
        string strJson = null;
        _name_change_send_info data = new _name_change_send_info();

        // The name is converted with ConvertStringToBase64 before JSON encoding, so the "name"
        // value is the Base64 form, not the raw label text.
        data.name = GlobalVariable.Instance.ConvertStringToBase64(m_pNameLabel.text);
        strJson = JsonMapper.ToJson(data);
       
        string strUID = GlobalVariable.Instance.GetPlayerUID();
        string strSID = GlobalVariable.Instance.GetServerSID();
        
        // The returned ConnectionInfo is what _SendProc polls, so this must run before the
        // SendProc state.
        m_pConnectInfo = NetworkManager.Instance.Connect("name_change",
            strUID,
            strSID,
            strJson,
            false);
    }

    private bool _SendProc()
    {
        // While the request is still running, it returns false and the caller polls again next
        // frame.
        if (m_pConnectInfo.IsEnd() == false)
        {
            return false;
        }

        ResultBase result = new ResultBase();

        // The loading indicator is hidden before parsing, so it goes away on every outcome.
        GlobalVariable.Instance.LoadingObjDispOff();

        try
        {
            result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            // If parsing throws, result.code keeps whatever value ResultBase starts with, and that
            // is what the error dialog gets.
            GlobalVariable.Instance.ShowErrorDialog(result.code, string.Empty);
            m_eState = State.Error;
            return false;
        }

        // A transport error or any code other than "0000" counts as failure.
        if (m_pConnectInfo.IsError() == true || result.code != "0000")
        {
            DebugLog.Log(m_pConnectInfo.GetDownloadText());
            GlobalVariable.Instance.ShowErrorDialog(result.code, string.Empty);
            m_eState = State.Error;
            return false;
        }
        return true;
    }

    public void OnClickNameObj()
    {
        // The keyboard opens empty, so the closed keyboard's text replaces the whole name.
        InputManager.Instance.ShowKeyboard(string.Empty, TouchScreenKeyboardType.Default);
        m_eState = State.Keyboard;
    }

    public void OnClickOkBtnObj()
    {
        m_bErrorName = false;
        string title = MessageManager.Instance.GetText(Msg.OPT_NAME_SETTING_TITLE); 
        string message = MessageManager.Instance.GetText(Msg.TIL_NAME_CHECK_MES, m_pNameLabel.text);

        // The limit is 10 characters: 10 passes and 11 fails.
        if (10 < m_pNameLabel.text.Length)
        {
            m_bErrorName = true;
            message = MessageManager.Instance.GetText(Msg.TIL_NAME_NUM_CHECK);
        }

        // Each later failing check overwrites message, so the last failure wins. For an empty
        // name, this sets TIL_NAME_TITLE, but the space check below also matches (0 spaces ==
        // length 0), so DLG_NGWORD_NAME_MSG is shown.
        if (m_pNameLabel.text == string.Empty)
        {
            m_bErrorName = true;
            message = MessageManager.Instance.GetText(Msg.TIL_NAME_TITLE);
        }

        int cnt = 0;
        // 半角空白
        int hankakuSpaceNum = 0;

        // Half-width and full-width spaces go into the same counter.
        for (cnt = 0; cnt < m_pNameLabel.text.Length; cnt++)
        {
            if (m_pNameLabel.text[cnt] == ' ')
            {
                // 半角空白
                hankakuSpaceNum++;
            }
            else if(m_pNameLabel.text[cnt] == '　')
            {
                // 全角空白
                hankakuSpaceNum++;
            }
        }

        // A name made only of spaces, for example two spaces giving count 2 == length 2, is
        // rejected.
        if (hankakuSpaceNum == m_pNameLabel.text.Length)
        {
            m_bErrorName = true;
            message = MessageManager.Instance.GetText(Msg.DLG_NGWORD_NAME_MSG);
        }

		// Ngチェック
        if(!m_pNgWordManager.CheckText(m_pNameLabel.text))
        {
            m_bErrorName = true;
            message = MessageManager.Instance.GetText(Msg.DLG_NGWORD_NAME_MSG);
        }

        // A dialog is shown whether the name passed or failed, and the Dialog state uses
        // m_bErrorName to decide what OK does.
        GlobalVariable.Instance.ShowDialog(BtnType.OkBtn, title, message, true, string.Empty);
        m_eState = State.Dialog;
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
