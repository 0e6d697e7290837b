/*
 * Runs a difficulty-selection window for battles. After Reset moves it to Init, Update requests
 * matching costs from the server and writes the returned strings onto the Easy, Normal and Hard
 * button labels. It then waits for a click routed through InuOnButtonClick, which only sets flags
 * (m_bSelected, m_bClose, m_bBack, m_pSelectItem). Update reads those flags in the Wait state,
 * writes the chosen play type, level and cost into GlobalVariable, and moves to End. Callers poll
 * IsEnd, GetSelectID and IsBack. A failed download shows an error dialog and ends with select ID
 * 65535 once the player confirms it.
 */
using UnityEngine;
using LitJson;

public class BattleLevelSelectMenuManager : MonoBehaviour {
    /// <summary>
    /// Update's steps: None idles until Reset, Init starts the request, Download polls it, Wait
    /// handles input, Error waits on the dialog, and End is what IsEnd reports.
    /// </summary>
    private enum State {
        None,
        Init,
        Download,
        Wait,
        Error,
        End,
    }

    /// <summary>
    /// Indexes into m_pButtonList; Max is the array length, not a button.
    /// </summary>
    private enum ButtonItem {
        EasyButton,
        NormalButton,
        HardButton,
        CloseButton,
        BackButton,

        Max,
    }

    //--------------------------
    // チュートリアル
    //--------------------------
    private TutorialManager m_pTutorial;
    //----------------------------
    // ローカル変数.
    //----------------------------
    private State m_eState = State.None;
    private bool m_bClose;
    private bool m_bBack;
    private bool m_bSelected;  // 選択した

    /// <summary>
    /// 65535 means no level was chosen; it is the value after Reset, close and error, while any
    /// difficulty button sets 0.
    /// </summary>
    private int m_eSelectID = 65535;       // 選択レベル

    private PlateMenuBase     m_pGoldNumUI;                             //! 金表示UI
    private GameObject        m_pSelectItem;                            //! 選択object

    /// <summary>
    /// Filled in Awake by child path, so the prefab must contain each named child or reading
    /// .gameObject on the missing result throws.
    /// </summary>
    private GameObject[] m_pButtonList = new GameObject[(int)ButtonItem.Max];
    private GameObject       m_pButtonBaseObject;

    private ConnectionInfo   m_pConnectInfo;		// 接続情報.
    /// <summary>
    /// Null until a download finishes; the Wait state parses its cost strings, so it must be set
    /// before a difficulty can be chosen.
    /// </summary>
    private ResultMatchingCost m_pResult = null;

    //----------------------------
    // 公開関数.
    //----------------------------
    void Awake () {
        m_pTutorial = TutorialManager.Instance;

        m_pButtonList[(int)ButtonItem.EasyButton]   = transform.FindChild("EasyBtn").gameObject;
        m_pButtonList[(int)ButtonItem.NormalButton] = transform.FindChild("NormalBtn").gameObject;
        m_pButtonList[(int)ButtonItem.HardButton]   = transform.FindChild("HardBtn").gameObject;
        m_pButtonList[(int)ButtonItem.CloseButton]  = transform.FindChild("Window/CloseBtn").gameObject;
        m_pButtonList[(int)ButtonItem.BackButton] = transform.FindChild("Window/BackBtn").gameObject;

        // Difficulty buttons stay hidden until the costs arrive, so a level cannot be picked
        // before its cost is known.
        m_pButtonList[(int)ButtonItem.EasyButton].SetActive( false );
        m_pButtonList[(int)ButtonItem.NormalButton].SetActive( false );
        m_pButtonList[(int)ButtonItem.HardButton].SetActive( false );

        m_pGoldNumUI = transform.FindChild("Window/GoldNumUI").GetComponent<PlateMenuBase>();
        m_pGoldNumUI.InitNumber(GlobalVariable.Instance.GetGoldValue().GetValue(), GlobalVariable.Instance.GetGoldValue().GetMaxValue(), true);

        UILabel pTitleLabel = transform.FindChild("Window/Label").GetComponent<UILabel>(); 
        pTitleLabel.text = MessageManager.Instance.GetText( Msg.BLV_TITLE );
    }

    public bool IsEnd()     { return m_eState == State.End; }
    public bool IsBack() { return m_bBack; }
    public int GetSelectID() { return m_eSelectID; }
    /// <summary>
    /// Must be called to start the window, since the state begins at None and Update does nothing
    /// there. Clears every selection flag so a reopened window doesn't reuse the last choice, and
    /// advances a running tutorial one step.
    /// </summary>
    public void Reset() {
        m_eState = State.Init;
        m_bClose = false;
        m_bBack = false;
        m_eSelectID = 65535;
        m_bSelected = false;
        m_pSelectItem = null;

        if (m_pTutorial.IsProcess()) {
            m_pTutorial.NextStep();
        }
    }

    void Update() {

        switch (m_eState) {
            case State.None:
                break;
            case State.Init:
                // Starts the request once; the following frames poll it in Download.
                _DownloadMatchingCost();
                m_eState = State.Download;
                break;
            case State.Download:
                // False means still pending or failed; on failure the helper has already switched
                // the state to Error, so the Wait assignment below is skipped.
                if (_DownloadMatchingCostProc()) {
                    m_pButtonList[(int)ButtonItem.EasyButton].SetActive(true);
                    m_pButtonList[(int)ButtonItem.NormalButton].SetActive(true);
                    m_pButtonList[(int)ButtonItem.HardButton].SetActive(true);

                    // Labels show the server's cost strings unchanged, e.g. "300"; the same
                    // strings are parsed with int.Parse when a level is chosen.
                    m_pButtonList[(int)ButtonItem.EasyButton].transform.FindChild("Label").GetComponent<UILabel>().text = m_pResult.costeasy;
                    m_pButtonList[(int)ButtonItem.NormalButton].transform.FindChild("Label").GetComponent<UILabel>().text = m_pResult.costnormal;
                    m_pButtonList[(int)ButtonItem.HardButton].transform.FindChild("Label").GetComponent<UILabel>().text = m_pResult.costhard;

                    m_eState = State.Wait;
                }
                break;
            case State.Wait:
                // The back key acts as the back button, whether or not a button was pressed before.
                if (GlobalVariable.Instance.IsPressBackKey()) {
                    InuOnButtonClick(m_pButtonList[(int)ButtonItem.BackButton]);
                    // Returning here skips the gold slider update for this frame.
                    return;
                }
                if ( m_bSelected ) {
                    // Close takes priority over any item picked in the same frame.
                    if ( m_bClose ) {
                        m_eSelectID = 65535;
                        m_eState = State.End;
                    }
                    else if ( m_pSelectItem ) {
                        // Any difficulty yields select ID 0; the level itself travels through
                        // GlobalVariable.
                        m_eSelectID = 0;
                        if ( m_pSelectItem == m_pButtonList[(int)ButtonItem.EasyButton] ) {
                            // Without a server connection the Easy button sets up a dummy opponent
                            // locally and plays single at Normal level, and no matching cost is
                            // stored.
                            if (GlobalVariable.Instance.IsServerNotConnect()) {
                                GlobalVariable.Instance.SetDummyEnemyInfo();
                                PlayerSaveData pSaveData = GlobalVariable.Instance.GetEnemyInfo();
                                FacilityDataManager.Instance.CreateSaveData(ref pSaveData.pFactoryData);

                                GlobalVariable.Instance.SetBattlePlayType(BattlePlayType.Singleplay);
                                GlobalVariable.Instance.SetBattleLevel(BattleLevel.Normal);
                            }
                            else {
                                GlobalVariable.Instance.SetBattlePlayType(BattlePlayType.Multiplaye);
                                GlobalVariable.Instance.SetBattleLevel(BattleLevel.Easy);
                                GlobalVariable.Instance.SetMatchingCost(int.Parse(m_pResult.costeasy));
                            }

                            // Moves the tutorial past its easy-button step, the only step in which
                            // InuOnButtonClick limits input to this button.
                            if ( m_pTutorial.GetNowParam() == TutorialParam.RANK_EASY_BTN ) {
                                m_pTutorial.NextStep();
                            }
                        }
                        else if ( m_pSelectItem == m_pButtonList[(int)ButtonItem.NormalButton] ) {
                            GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.Multiplaye );
                            GlobalVariable.Instance.SetBattleLevel( BattleLevel.Normal );

                            GlobalVariable.Instance.SetMatchingCost(int.Parse(m_pResult.costnormal));
                        }
                        else if ( m_pSelectItem == m_pButtonList[(int)ButtonItem.HardButton] ) {
                            GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.Multiplaye );
                            GlobalVariable.Instance.SetBattleLevel( BattleLevel.Hard );

                            GlobalVariable.Instance.SetMatchingCost(int.Parse(m_pResult.costhard));
                        }
                        m_eState = State.End;
                    }
                }
                break;
            case State.Error:
                {
                    DialogBoxManager pDialog = GlobalVariable.Instance.GetDialogBoxManager();
                    // The window ends only after the player confirms the error dialog opened by
                    // the download helper.
                    if ( pDialog.IsOk() ) {
                        GlobalVariable.Instance.CloseDialog();

                        m_eSelectID = 65535;
                        m_eState = State.End;
                    }
                }
                break;
        }
        
        // 金更新
        m_pGoldNumUI.UpdateSlider( GlobalVariable.Instance.GetGoldValue().GetValue() );
    }

    //----------------------------
    // ローカル関数.
    //----------------------------
    //! 対戦Matching代ダウンロード
    private void _DownloadMatchingCost() {

        // Sends the level of the first fortress facility (index 0) as baserank, e.g. level 3 is
        // sent as {"baserank":3}; the returned ConnectionInfo is polled by
        // _DownloadMatchingCostProc.
        GlobalVariable pGlobal = GlobalVariable.Instance;
        NetworkManager pNetwork = NetworkManager.Instance;
        int level = 0;

        FacilityBaseClass pFortressData = MapManager.Instance.GetFacilityData(FacilityType.Fortress , 0);
        level = pFortressData.GetLevel();
        _matching_cost_send_info pSendInfo;
        pSendInfo = new _matching_cost_send_info();
        pSendInfo.baserank = level;
        m_pConnectInfo = pNetwork.Connect("matching_cost",
                                          pGlobal.GetPlayerUID(),
                                          pGlobal.GetServerSID(),
                                          JsonMapper.ToJson( pSendInfo ));
    }

    //! 対戦Matching代ダウンロード処理
    private bool _DownloadMatchingCostProc() {
        // Polled every frame from Update; returns false until the connection reports it has ended.
        if ( !m_pConnectInfo.IsEnd() ) {
            return false;
        }

        // A fresh result each time, so costs from an earlier opening are not reused.
        m_pResult = new ResultMatchingCost();
        try {
            m_pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        } catch {
            //エラー表示.
            GlobalVariable.Instance.ShowErrorDialog("0509", string.Empty);
            // A reply that cannot be parsed as the expected JSON shows a fixed local error code
            // instead of a server code.
            m_eState = State.Error;
            return false;
        }

        // エラー判定
        if (m_pConnectInfo.IsError() == true ||
            m_pResult.code != "0000") {
            // A transport error or any code other than "0000" counts as failure, and the server's
            // own code is shown in the dialog.
            GlobalVariable.Instance.ShowErrorDialog(m_pResult.code, string.Empty);
            m_eState = State.Error;
            DebugLog.Log( m_pConnectInfo.GetDownloadText() );
            return false;
        }

        DebugLog.Log("Cost Easy=" + m_pResult.costeasy + " / Normal=" + m_pResult.costnormal + " / Hard=" + m_pResult.costhard);
        return true;
    }
    
    //! ボタン処理
    private void InuOnButtonClick(GameObject obj) {
        // とざすボタン
        if ( obj == m_pButtonList[(int)ButtonItem.CloseButton] ) {
            // During the tutorial's easy-button step, close and back are ignored so the player
            // must pick Easy.
            if ( m_pTutorial.GetNowParam() == TutorialParam.RANK_EASY_BTN ) {
                return;
            }
            SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
            m_bClose = true;
            m_bSelected = true;

            // Leaving without a level also clears the rental employ unit held in GlobalVariable.
            GlobalVariable.Instance.EraseRentalEmployUnit();
        }
        else if ( obj == m_pButtonList[(int)ButtonItem.BackButton] ) {
            if ( m_pTutorial.GetNowParam() == TutorialParam.RANK_EASY_BTN ) {
                return;
            }
            SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
            // Back sets m_bBack for IsBack together with m_bSelected, but sets neither
            // m_pSelectItem nor m_bClose.
            m_bBack = true;
            m_bSelected = true;

            GlobalVariable.Instance.EraseRentalEmployUnit();
        }       
            // 選択ボタン
        else {
            // The loop also covers Close and Back, but those never reach here because the branches
            // above catch them.
            for ( int i = 0; i < (int)ButtonItem.Max; ++i ) {
                if ( m_pButtonList[i] == obj ) {
                    if ( m_pTutorial.GetNowParam() == TutorialParam.RANK_EASY_BTN ) {
                        // Outside the easy-button tutorial step any difficulty is accepted; within
                        // it, other buttons break out without selecting.
                        if ( m_pButtonList[(int)ButtonItem.EasyButton] != obj ) {
                            break;
                        }
                    }
                    m_pSelectItem = obj;
                    m_bSelected = true;
                    SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
                }
            }
        }
    }

    /// <summary>
    /// Holds the matching cost reply; the costs stay strings as sent.
    /// </summary>
    private class ResultMatchingCost : ResultBase {
        public string costeasy;
        public string costnormal;
        public string costhard;

        public ResultMatchingCost() { }
        /// <summary>
        /// Deserializes the base's data text into a second instance with LitJson and copies the
        /// status fields and the three costs into this one.
        /// </summary>
        override protected void _LoadFromJsonString() {
            ResultMatchingCost pResult = JsonMapper.ToObject<ResultMatchingCost>(data);
            result = pResult.result;
            code = pResult.code;
            costeasy = pResult.costeasy;
            costnormal = pResult.costnormal;
            costhard = pResult.costhard;
        }
    }

    /// <summary>
    /// Request body serialized by LitJson; the field name becomes the JSON key.
    /// </summary>
    private struct _matching_cost_send_info {
        public int baserank;
    }
}
