/*
 * Shows the player's battle logs in a scrolling list with a defense tab and an offense tab, and
 * turns a row's request into recovery, replay or player-info flags for the caller. Initialize,
 * called from outside, clears old rows and pauses facility auto upload. Update then waits for the
 * uploader's waiting mode, downloads the battle_info reply into ResultBattleLog, restarts auto
 * upload and builds rows for the current tab with _SetInfomation. In Wait it rebuilds when a tab
 * button changes m_eSelected, and it scans the rows' flags, storing replay settings and replay
 * player data in GlobalVariable. The caller polls IsEnd and the flag getters, because every exit,
 * errors included, sets m_bClose.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

//----------------------------
// DTO
//----------------------------
public class BattleLogData
{
    // リプレイSEQ
    public string replayseq;

    // 名前
    public string name;
    // レベル
    public string lv;
    // 結果
    public string result;
    public string percent;

    public string point;

    // ディフェンスポイント
    public string deffpoint;

    //マナ
    public string mana;
    // 金
    public string gold;
    // 素材
    public string resource;
    /// <summary>
    /// Kept as text; battlestartdate is parsed as a long for DateTime.FromBinary when a replay
    /// starts, falling back to the current time.
    /// </summary>
    public string battledate;
    public string battlestartdate;
    public string recoveryflg;

    // ユニット情報
    public string unitdata;

    //VSプレイヤーID
    public string vspid;

    //最大所持数
    public string maxmana;
    /// <summary>
    /// Parsed with int.Parse into the replay player's maximums when a replay or recovery starts.
    /// </summary>
    public string maxgold;
    public string maxresource;

    public string rematchflg;
}

/// <summary>
/// Reply of the battle_info request, with one list per tab; either list may be absent, and
/// _SetInfomation treats null as empty.
/// </summary>
public class ResultBattleLog : ResultBase
{
    public List<BattleLogData> deffencelog;		// 防衛ログ
    public List<BattleLogData> offencelog;		// 略奪ログ
    
    public ResultBattleLog() { }


    /// <summary>
    /// Deserializes data into a second instance and copies the status fields and both lists over.
    /// </summary>
    protected override void _LoadFromJsonString() {
        ResultBattleLog pResult = JsonMapper.ToObject<ResultBattleLog>(data);

        result = pResult.result;
        code = pResult.code;
        deffencelog = pResult.deffencelog;
        offencelog = pResult.offencelog;
    }
}


public class BattleLogMenuManager : MonoBehaviour
{
    /// <summary>
    /// Update's steps: Initialize waits for the uploader, Loading polls the download, Wait handles
    /// input, and Error waits on the dialog. IsEnd reports m_bClose, not this state.
    /// </summary>
    private enum State {
        None,
        Initialize,
        Loading,
        Wait,
        Error,
        End,
    }

    //----------------------------
    // ローカル変数
    //----------------------------
    private State   m_eState = State.None;

    private TutorialManager m_pTutorial;

    /// <summary>
    /// m_eMode is the tab currently shown; m_eSelected is the tab requested by a click. Update
    /// rebuilds the list whenever the two differ.
    /// </summary>
    private ModeSelect  m_eMode;
    private ModeSelect  m_eSelected;

    private int         m_iSelectIndex;

    private bool        m_bClose;
    private bool        m_bRecoveryFlag;
    private bool        m_bReplayFlag;
    private bool        m_bInfoFlag;
    /// <summary>
    /// Ensures replay player data is written once, even though the row scan repeats every frame.
    /// </summary>
    private bool        m_bSetReplayData;

    private ConnectionInfo  m_pConnectInfo;			// 接続情報.
    private ResultBattleLog m_pLogResult;			// 戦闘ログのバトルログ.

    /// <summary>
    /// Player ID of the row whose info was requested, returned by GetUserID.
    /// </summary>
    private string m_sUserID = string.Empty;

    //オブジェクト
    private GameObject      m_pCloseBtn;                        //! とじる
    private GameObject      m_pDefenseBtn;                      //! 防衛ログ
    private GameObject      m_pOffenseBtn;                      //! 略奪ログ

    private UIScrollView    m_pScrollView;
    private UIGrid          m_pGridObj;
    private GameObject      m_pBaseObject;

    /// <summary>
    /// Rows currently shown; each is destroyed before the list is rebuilt or the window is
    /// reinitialized.
    /// </summary>
    private List<BtlLogInfomationItem> m_pInfomationList;

    private UILabel         m_pNoLogLabel;                            //ログがない時の表示ラベル

    //----------------------------
    // 公開関数
    //----------------------------
    /// <summary>
    /// 初期化処理.
    /// </summary>
    void Awake()
    {
        // オブジェクトを探す.
        m_pTutorial = TutorialManager.Instance;

        m_pCloseBtn         = transform.FindChild("Window/CloseBtn").gameObject;
        m_pDefenseBtn       = transform.FindChild("Button/Defense/Button").gameObject;
        m_pOffenseBtn       = transform.FindChild("Button/Offense/Button").gameObject;
        transform.FindChild("Button/Defense/Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_DEFENSE_LABEL);
        transform.FindChild("Button/Offense/Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_OFFENSE_LABEL);

        m_pScrollView       = transform.FindChild("List").GetComponent<UIScrollView>();
        m_pGridObj          = m_pScrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        m_pBaseObject       = m_pGridObj.transform.FindChild("item").gameObject;
        // The first grid child is a hidden template that is cloned for each row.
        m_pBaseObject.SetActive(false);

        m_pNoLogLabel       = transform.FindChild("NoLogLabel").GetComponent<UILabel>();
        m_pNoLogLabel.text  = MessageManager.Instance.GetText(Msg.IFO_BATTLE_LOG_NO_ITEM);

        m_pInfomationList = new List<BtlLogInfomationItem>();
    }

    /// <summary>
    /// 初期化処理.
    /// 外部から呼ばれます。
    /// </summary>
    public void Initialize()
    {
        // m_eSelected starts as None; _SetInfomation in the Loading step aligns it with m_eMode
        // before Wait compares them.
        m_iSelectIndex = -1;
        m_bClose    = false;
        m_bRecoveryFlag = false;
        m_bReplayFlag = false;
        m_bInfoFlag = false;
        m_bSetReplayData = false;
        m_eMode     = ModeSelect.Defiense;
        m_eSelected = ModeSelect.None;

        m_sUserID = string.Empty;
        GlobalVariable.Instance.SetReplayType(ReplayType.Defence);

        // Rows from a previous opening are destroyed here so they don't show during the download.
        for (int i = 0; i < m_pInfomationList.Count; ++i) {
            Destroy(m_pInfomationList[i].gameObject);
        }
        m_pInfomationList.Clear();
        m_pNoLogLabel.enabled = false;

        // Auto upload is paused for the download and restarted with 10 after it succeeds.
        FacilityAutoUpload.Instance.StopAutoUpdate();

        m_eState = State.Initialize;
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update()
    {
		switch ( m_eState ) {
            case State.None:
                break;
            case State.Initialize:
                // The download starts only once the uploader reports waiting mode, so it does not
                // overlap an upload.
                if (FacilityAutoUpload.Instance.IsWaitingMode()) {
                    _SeverDownloadBattleLog();
                    m_eState = State.Loading;
                    GlobalVariable.Instance.LoadingObjDispOn();
                }
                break;
            case State.Loading:
                // False while pending or on failure; on failure the helper has already set Error
                // and hidden the loading indicator.
                if (_SeverDownloadBattleLogProc()) {
                    FacilityAutoUpload.Instance.StartAutoUpdate(10);
                    GlobalVariable.Instance.GetNoticeValue().ResetBattleValue();

                    _SetInfomation(m_eMode);

                    // A running recovery tutorial advances once the list is shown.
                    if (m_pTutorial.GetTutorialType() == Tutorial.Recovery) {
                        m_pTutorial.NextStep();
                    }
                    m_eState = State.Wait;
                    GlobalVariable.Instance.LoadingObjDispOff();
                }
                break;
            case State.Wait:
                if (GlobalVariable.Instance.IsPressBackKey()) {
                    InuOnButtonClick(m_pCloseBtn);
                    break;
                }

                // A tab click only records m_eSelected; the rebuild happens here, and the row scan
                // waits until the next frame.
                if (m_eSelected != m_eMode) {
                    _SetInfomation(m_eSelected);
                    break;
                }

                // Each row reports whether its recovery, replay or info control was used; on the
                // same row recovery wins over replay, and replay wins over info.
                for (int i = 0; i < m_pInfomationList.Count; ++i) {
                    BtlLogInfomationItem pItem = m_pInfomationList[i];
                    if (pItem.IsRecoveryFlag() ) {
                        GlobalVariable.Instance.SetBattlePlayType(BattlePlayType.Recovery);
                        GlobalVariable.Instance.SetReplaySeqID(pItem.GetReplaySeqID());
                        GlobalVariable.Instance.SetReplayType(ReplayType.Defence);
                        m_bRecoveryFlag = true;
                        m_bReplayFlag = false;
                        m_bClose = true;
                    }
                    else if (pItem.IsReplayFlag() ) {
                        // The replay type follows the tab shown: offense rows replay as Offence,
                        // all others as Defence.
                        ReplayType eType = ReplayType.Defence;
                        if (m_eMode == ModeSelect.Offense) {
                            eType = ReplayType.Offence;
                        }
                        
                        GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.Replay );
                        GlobalVariable.Instance.SetReplaySeqID( pItem.GetReplaySeqID() );
                        GlobalVariable.Instance.SetReplayType( eType );
                        m_bRecoveryFlag = false;
                        m_bReplayFlag = true;
                        m_bClose = true;
                    }
                    else if ( pItem.IsInfoFlag() ) {
                        m_bRecoveryFlag = false;
                        m_bReplayFlag = false;
                        m_bClose = true;
                        m_bInfoFlag = true;
                        m_sUserID = pItem.GetPID();
                    }

                    // Replay data comes from the first row found with a replay or recovery
                    // request, and the loop stops there; m_bSetReplayData keeps later frames from
                    // overwriting it.
                    if (m_bReplayFlag || m_bRecoveryFlag) {
                        if (m_bSetReplayData == false) {
                            GlobalVariable.Instance.InitReplayPlayerData();

                            ReplayPlayerData pReplayData = GlobalVariable.Instance.GetReplayPlayerData();
                            // Current amounts are built with 0 and the row's value; the maximums
                            // are parsed from the log's strings.
                            pReplayData.sGold = new NumberInfo(0, pItem.GetGoldValue());
                            pReplayData.sMana = new NumberInfo(0, pItem.GetManaValue());
                            pReplayData.sResource = new NumberInfo(0, pItem.GetResourceValue());
                            pReplayData.iMaxGold = int.Parse(pItem.GetLogData().maxgold);
                            pReplayData.iMaxMana = int.Parse(pItem.GetLogData().maxmana);
                            pReplayData.iMaxResource = int.Parse(pItem.GetLogData().maxresource);

                            pReplayData.tStartDate = GlobalVariable.Instance.GetNowTime();
                            long dateBinary = 0;
                            // If battlestartdate is not a long, e.g. "abc", the start date stays
                            // at the current time set above.
                            if (long.TryParse(pItem.GetLogData().battlestartdate, out dateBinary) ) {
                                pReplayData.tStartDate = DateTime.FromBinary(dateBinary);
                            }

                            GlobalVariable.Instance.InitializeReplayResultData(pItem.GetHeroLevel(), pItem.GetResultMode());
                            m_bSetReplayData = true;
                        }
                        break;
                    }
                }
                break;
            case State.Error:
                {
                    //ダイアログing判定
                    DialogBoxManager pDialog = GlobalVariable.Instance.GetDialogBoxManager();
                    bool bClear = false;
                    // A missing dialog manager counts as dismissed, so the window can still close.
                    if(pDialog) {
                        if(pDialog.IsOk() || pDialog.IsClose() ) {
                            bClear = true;
                        }
                    } else {
                        bClear = true;
                    }

                    // Errors end the window without a recovery or replay result, and IsEnd turns
                    // true.
                    if (bClear) {
                        GlobalVariable.Instance.CloseDialog();
                        m_bRecoveryFlag = false;
                        m_bReplayFlag = false;
                        m_bClose = true;
                    }
                }
                break;
        }
	}

    public int GetSelectIndex() { return m_iSelectIndex; }
    /// <summary>
    /// The end is signalled by m_bClose, which close, row actions and errors all set.
    /// </summary>
    public bool IsEnd() { return m_bClose; }
    public bool IsRecoveryFlag(){ return m_bRecoveryFlag;}
    public bool IsReplayFlag() { return m_bReplayFlag; }
    public bool IsInfoFlag() { return m_bInfoFlag; }
    public string GetUserID() { return m_sUserID; }

    public ModeSelect GetMode() { return m_eMode; }

    //----------------------------
    // ローカル関数
    //----------------------------
    /// <summary>
	/// 一覧情報を表示する.
	/// </summary>
    private void _SetInfomation(ModeSelect eMode)
    {
        // Setting both fields equal stops Update from rebuilding again on the next frame.
        m_eMode     = eMode;
        m_eSelected = m_eMode;

        // A null list for the chosen tab gives count 0 and shows the no-log label.
        List<BattleLogData> pInfoList = m_pLogResult.deffencelog;
        if (m_eMode == ModeSelect.Offense) {
            pInfoList = m_pLogResult.offencelog;
        }

        //リストを削除する
        {
            for (int i = 0; i < m_pInfomationList.Count; ++i) {
                Destroy(m_pInfomationList[i].gameObject);
            }
            m_pInfomationList.Clear();
        }

        int count = 0;
        if ( pInfoList != null ) {
            count = pInfoList.Count;
        }

        m_pNoLogLabel.enabled = false;
        if (count == 0) {
            m_pNoLogLabel.enabled = true;
        }

        for ( int i = 0; i < count; ++i ) {
            // 対象の生成
            GameObject pObj = (GameObject)Instantiate(m_pBaseObject);
            if (pObj == null) {
                break;
            }

            // 名前と、アクティブを設定
            pObj.SetActive(true);
            // Names are zero-padded to three digits, e.g. i=7 gives item007.
            pObj.name = "item" + i.ToString("d3");

            // 関連付け
            pObj.transform.parent = m_pGridObj.transform;
            // Rows are stacked 170 units apart going down: row 0 sits at y=0 and row 2 at y=-340.
            pObj.transform.localPosition = new Vector3(0f, (float)(-170 * i), 0f);
            pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            UIDragScrollView pDragScrollView = pObj.GetComponent<UIDragScrollView>();
            // Links the clone to the scroll view so dragging a row scrolls the list.
            pDragScrollView.scrollView = m_pScrollView;

            BtlLogInfomationItem pInfoObj = pObj.GetComponent<BtlLogInfomationItem>();
            // Each row receives its index, the tab and its log entry.
            pInfoObj.Initialize(i, m_eMode, pInfoList[i]);
            m_pInfomationList.Add(pInfoObj);
        }

        // The shown tab gets its sprite set and depth 3 while the other gets depth 1, so the
        // active tab draws above the other.
        if (eMode == ModeSelect.Defiense) {
            m_pDefenseBtn.GetComponent<UISprite>().spriteName = "btn_0225";
            m_pOffenseBtn.GetComponent<UISprite>().spriteName = "btn_0116";
            UISprite pSprite = transform.FindChild("Button/Defense/Tab").GetComponent<UISprite>();
            pSprite.spriteName = "plt_0118";
            pSprite.depth = 3;

            pSprite = transform.FindChild("Button/Offense/Tab").GetComponent<UISprite>();
            pSprite.spriteName = "plt_0119";
            pSprite.depth = 1;
        }
        else if (eMode == ModeSelect.Offense) {
            m_pDefenseBtn.GetComponent<UISprite>().spriteName = "btn_0116";
            m_pOffenseBtn.GetComponent<UISprite>().spriteName = "btn_0227";
            UISprite pSprite = transform.FindChild("Button/Defense/Tab").GetComponent<UISprite>();
            pSprite.spriteName = "plt_0119";
            pSprite.depth = 1;

            pSprite = transform.FindChild("Button/Offense/Tab").GetComponent<UISprite>();
            pSprite.spriteName = "plt_0118";
            pSprite.depth = 3;
        }
    }

	/// <summary>
	/// 戦闘ログのダウンロード開始.
	/// </summary>
	private void _SeverDownloadBattleLog() 
    {
		// Requests battle_info with the player UID, the server SID and no body; Update polls the
		// returned connection.
		GlobalVariable pGlobal = GlobalVariable.Instance;
		NetworkManager pNetwork = NetworkManager.Instance;

        // ダウンロード開始.
		m_pConnectInfo = pNetwork.Connect( "battle_info",
		                                   pGlobal.GetPlayerUID(),
										   pGlobal.GetServerSID(), null );
	}

	/// <summary>
	/// 戦闘ログのダウンロード終了確認.
	/// </summary>
    /// <returns>ダウンロードが終了したらtrue、ダウンロード中ならfalseを返す.</returns>
	private bool _SeverDownloadBattleLogProc() 
    {
        // ダウンロード終了待ち.
		if ( !m_pConnectInfo.IsEnd() ) {
			return false;
		}

        UnityEngine.Debug.Log(m_pConnectInfo.GetDownloadText());

        // A reply that cannot be parsed shows a fixed local error code; the state switches to
        // Error and the loading indicator is hidden.
        m_pLogResult = new ResultBattleLog();
        try {
            m_pLogResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        } catch {
            //エラー表示.
            GlobalVariable.Instance.ShowErrorDialog("0510", string.Empty);
            m_eState = State.Error;
            GlobalVariable.Instance.LoadingObjDispOff();
            return false;
        }

        // エラー確認.
        if ( m_pConnectInfo.IsError() == true ||
             m_pLogResult.code != "0000" ) {

            // A transport error or a code other than "0000" shows the server's code; the loading
            // indicator is hidden here too, since Update only turns it off on success.
            GlobalVariable.Instance.ShowErrorDialog(m_pLogResult.code, string.Empty);
            m_eState = State.Error;
            GlobalVariable.Instance.LoadingObjDispOff();
            return false;
        }

		return true;
    }

    /// <summary>
    /// ボタン処理.
    /// </summary>
    public void InuOnButtonClick(GameObject obj)
    {
        // チュートリアル中は触れないフィルター処理
        if (m_pTutorial.IsProcess()) {
            // All input is ignored while a tutorial runs and in Error, where the dialog decides
            // the outcome.
            return;
        }
        if ( m_eState == State.Error ) {
            return;
        }

        // とざす.
        if ( obj == m_pCloseBtn ) {
            // Close clears the replay type, so the caller does not start a replay.
            m_bClose = true;
            GlobalVariable.Instance.LoadingObjDispOff();
            GlobalVariable.Instance.SetReplayType( ReplayType.None );
            SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
        }
        else if ( obj == m_pDefenseBtn ) {
            // Tab buttons only record the request; Update rebuilds the list.
            m_eSelected = ModeSelect.Defiense;
            SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
        }
        else if ( obj == m_pOffenseBtn ) {
            m_eSelected = ModeSelect.Offense;
            SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
        }
    }
    //! 閉じるボタンのコールバック
    public void OnCloseButtonClick()
    {
        // Routes the close button's callback through the same checks as the back key.
        InuOnButtonClick(m_pCloseBtn);
    }

        
}
