/*
 * Drives a defense dialog with two pages: a live countdown while a defense is running, and a
 * result page built from the defense info held by GlobalVariable. Awake caches child objects and
 * fills the static labels, and a caller then picks a mode with InitDefense(DateTime) or
 * InitDefenseResult. In countdown mode, Update redraws the progress bar each frame. Every 300
 * Update calls it asks the server whether the battle has ended, then polls that connection in the
 * DownloadDefense state before resuming. IsClose reports whether the countdown has finished or the
 * button was pressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class DefenseMenuManager : MonoBehaviour
{
    MessageManager m_pMsgMng;
    GlobalVariable m_pGlobal;

    /// <summary>
    /// Page slots: index 0 is the countdown page and index 2 is the result page. InitDefense and
    /// InitResult switch between them.
    /// </summary>
    GameObject[] m_pPageObj;
    /// <summary>
    /// Rank markers indexed by the integer value of ResultRank. The _e set in m_pRankEngObj is
    /// shown instead when the language is not Japanese.
    /// </summary>
    GameObject[] m_pRankObj;
    GameObject[] m_pRankEngObj;
    GameObject m_pBtnObj;

    UIGrid m_pBaseGrid;
    /// <summary>
    /// Template row under the grid. It is reused as the first result row and cloned for the rest.
    /// </summary>
    GameObject m_pBaseItem;
    List<GameObject> m_pItemList;

    DefenseState m_eStateType;
    /// <summary>
    /// Set once the countdown passes its end time or the button is clicked, and read through
    /// IsClose.
    /// </summary>
    bool m_bClose;

    UIProgressBar m_pProgress;
    DateTime m_tStartTime;
    DateTime m_tEndTime;
    UILabel m_pEndTimeLabel;

    // 防衛戦を監視
    ConnectionInfo m_pConnectInfo;
    /// <summary>
    /// Decremented once per Update in countdown mode. Reaching zero starts the server end check,
    /// and the counter is reset to 300 after that check completes.
    /// </summary>
    int m_iCheckIntervalTime;

    private void Awake()
    {
        m_pMsgMng = MessageManager.Instance;
        m_pGlobal = GlobalVariable.Instance;

        m_pPageObj = new GameObject[3];
        m_pPageObj[0] = transform.FindChild("DefenseNow").gameObject;
        m_pPageObj[2] = transform.FindChild("Result").gameObject;

        m_pRankObj = new GameObject[3];
        m_pRankObj[0] = transform.FindChild("Result/Window/Rank00").gameObject;
        m_pRankObj[1] = transform.FindChild("Result/Window/Rank01").gameObject;
        m_pRankObj[2] = transform.FindChild("Result/Window/Rank02").gameObject;

        m_pRankEngObj = new GameObject[3];
        m_pRankEngObj[0] = transform.FindChild("Result/Window/Rank00_e").gameObject;
        m_pRankEngObj[1] = transform.FindChild("Result/Window/Rank01_e").gameObject;
        m_pRankEngObj[2] = transform.FindChild("Result/Window/Rank02_e").gameObject;

        m_pBaseGrid = transform.FindChild("Result/Window/List/Grid").GetComponent<UIGrid>();
        m_pBaseItem = transform.FindChild("Result/Window/List/Grid/item").gameObject;
        m_pItemList = new List<GameObject>();

        m_pProgress = transform.FindChild("DefenseNow/Bar").GetComponent<UIProgressBar>();
        m_pBtnObj = transform.FindChild("Result/Btn").gameObject;

        m_pEndTimeLabel = transform.FindChild("DefenseNow/Bar/Label").GetComponent<UILabel>();
        m_pEndTimeLabel.text = string.Empty;

        UILabel pLabel;
        pLabel = transform.FindChild("DefenseNow/Window/Label").GetComponent<UILabel>();
        pLabel.text = m_pMsgMng.GetText(Msg.DLG_DEFENSE_MESSAGE);

        pLabel = transform.FindChild("Result/Title").GetComponent<UILabel>();
        pLabel.text = m_pMsgMng.GetText(Msg.DLG_DEFENSE_RESULT_INFO);
        pLabel = transform.FindChild("Result/Label").GetComponent<UILabel>();
        pLabel.text = m_pMsgMng.GetText(Msg.DLG_DEFENSE_RESULT_MESSAGE);
        pLabel = transform.FindChild("Result/Rank").GetComponent<UILabel>();
        pLabel.text = m_pMsgMng.GetText(Msg.DLG_DEFENSE_RESULT_RANKLABEL);

        // Runs after the labels above are filled, so the font change covers their text.
        GlobalVariable.Instance.ChangeUILabelFont(this.gameObject);
    }

    public void InitDefenseResult()
    {
        // Update acts only in DefenseNow and DownloadDefense, so the result page stays static.
        m_eStateType = DefenseState.Result;

        InitResult();

        // タイトルの文言変更
        UILabel pLabel = transform.FindChild("Window/Title").GetComponent<UILabel>();
        pLabel.text = m_pMsgMng.GetText(Msg.DLG_DEFENSE_RESULT_TITLE);
    }

    public void InitDefense(DateTime tEndTime)
    {
        m_eStateType = DefenseState.DefenseNow;

        // タイトルの文言変更
        UILabel pLabel = transform.FindChild("Window/Title").GetComponent<UILabel>();
        pLabel.text = m_pMsgMng.GetText(Msg.DLG_DEFENSE_TITLE);

        InitDefense();

        // 防衛中モードでは初期化時間を保存しておく
        m_tStartTime = m_pGlobal.GetNowTime();
        m_tEndTime = tEndTime;
        // The first server check happens after 300 Update calls. Start and end time together form
        // the total span the progress bar is measured against.
        m_iCheckIntervalTime = 300;
    }

    public void InitDefense()
    {
        m_pPageObj[0].SetActive(true);
        m_pPageObj[2].SetActive(false);
    }

    public void InitResult()
    {
        MessageManager pMsgMng = MessageManager.Instance;
        int iNum, iAllNum, i;
        int iRank = 0;
        int iOldRank = 0;
        UILabel pLabel;
        GameObject pItem;
        ServerDefenseInfo pInfo;

        m_pPageObj[0].SetActive(false);
        m_pPageObj[2].SetActive(true);

        // サーバーで取得してきた情報
        pInfo = m_pGlobal.GetDefenseInfo();

        // When no info is stored, both ranks stay 0 and the rank objects keep their current state,
        // so the rank label below shows ( ±0 ).
        if (pInfo != null)
        {
            // 防衛情報取得
            iRank = int.Parse(pInfo.heropoint);
            // int.Parse throws on a non-numeric heropoint or oldheropoint, which stops the rest of
            // this method.
            iOldRank = int.Parse(pInfo.oldheropoint);

            // ランク状態を調べて、表示切り替え
            ResultRank rank = ResultRank.Rank_NONE;
            if (iRank > iOldRank)
            {
                // 上昇
                rank = ResultRank.Rank_UP;
            }
            else if (iRank < iOldRank)
            {
                // 降下
                rank = ResultRank.Rank_DOWN;
            }

            // Only the slot whose index equals the ResultRank value is shown. Japanese selects the
            // m_pRankObj version and any other language the _e version, and every other slot is
            // hidden.
            for (i = 0; i < 3; i++)
            {
                if (i == (int)rank)
                {
                    bool bRankDisp = true;
                    bool bRankEngDisp = false;

                    if (m_pGlobal.GetSystemData().GetLanguage() != LanguageType.Japan)
                    {
                        bRankDisp = false;
                        bRankEngDisp = true;
                    }

                    m_pRankObj[i].SetActive(bRankDisp);
                    m_pRankEngObj[i].SetActive(bRankEngDisp);
                }
                else
                {
                    m_pRankObj[i].SetActive(false);
                    m_pRankEngObj[i].SetActive(false);
                }
            }

            // リスト生成
            iNum = 0;

            iAllNum = pInfo.list.Count;

            if (0 < iAllNum)
            {
                for (i = 0; i < iAllNum; i++)
                {
                    // Entries whose unreadflg is "0" are skipped, so only entries with another
                    // flag value become rows.
                    if (pInfo.list[i].unreadflg == "0")
                    {
                        continue;
                    }

                    // iNum counts rows made, not entries read, so the template serves the first
                    // kept entry even when earlier entries were skipped.
                    if (iNum == 0)
                    {
                        pItem = m_pBaseItem;
                    }
                    else
                    {
                        // 複製
                        pItem = (GameObject)Instantiate(m_pBaseItem);
                    }

                    pItem.SetActive(true);
                    // Names are zero-padded to three digits, e.g. item000, item001.
                    pItem.name = "item" + iNum.ToString("d3");

                    // 配置
                    pItem.transform.parent = m_pBaseGrid.transform;
                    pItem.transform.localPosition = new Vector3(0, 0, 0);
                    pItem.transform.localScale = new Vector3(1, 1, 1);

                    // 情報を格納
                    int iLevel = int.Parse(pInfo.list[i].lv);

                    // btldate holds the Int64 form produced by DateTime.ToBinary. The row shows
                    // how long ago the battle was, measured against the global current time.
                    System.DateTime time = System.DateTime.FromBinary( System.Int64.Parse(pInfo.list[i].btldate) );
                    System.TimeSpan span = m_pGlobal.GetNowTime().Subtract(time);

                    pLabel = pItem.transform.FindChild("Name/Label").GetComponent<UILabel>();
                    pLabel.text = m_pGlobal.ConvertBase64ToString( pInfo.list[i].name );
                    pLabel = pItem.transform.FindChild("Name/Num").GetComponent<UILabel>();
                    // The stored lv is shown plus one, so lv 0 displays as 1.
                    pLabel.text = (iLevel+1).ToString();
                    pLabel = pItem.transform.FindChild("Time").GetComponent<UILabel>();
                    pLabel.text = m_pGlobal.GetTimeStr(span, false, true, true, false, false);

                    m_pItemList.Add(pItem);
                    iNum++;
                }

                // 位置を更新
                m_pBaseGrid.repositionNow = true;
                transform.FindChild("Result/Window/List").GetComponent<UIScrollView>().enabled = true;
                // With fewer than six rows the scroll view is switched off again, so five or fewer
                // rows cannot be scrolled.
                if (iNum < 6)
                {
                    transform.FindChild("Result/Window/List").GetComponent<UIScrollView>().enabled = false;
                }
            }
        }

        // Default sign for an unchanged rank, giving ( ±0 ).
        string addSign = "±";

        // ランク表示を更新
        pLabel = transform.FindChild("Result/Rank/Num").GetComponent<UILabel>();
        pLabel.text = iOldRank.ToString();
        pLabel = transform.FindChild("Result/Rank/Max").GetComponent<UILabel>();
        pLabel.text = iRank.ToString();
        pLabel = transform.FindChild("Result/Rank/AddNum").GetComponent<UILabel>();
        pLabel.color = new Color(1, 1, 1, 1);

        if (iRank > iOldRank)
        {
            pLabel.gradientTop = new Color32(255, 228, 0, 255);
            pLabel.gradientBottom = new Color32(225, 134, 74, 255);
            addSign = "+";
        }
        else if (iRank < iOldRank)
        {
            pLabel.gradientTop = new Color32(192, 206, 252, 255);
            pLabel.gradientBottom = new Color32(89, 131, 255, 255);
            // A negative difference already prints its own minus sign, so no prefix is added. Old
            // 12 and new 10 gives ( -2 ), while old 10 and new 12 gives ( +2 ).
            addSign = string.Empty;
        }

        pLabel.text = "( " + addSign + (iRank - iOldRank).ToString() + " )";
    }

    private void Update()
    {
        if(m_eStateType == DefenseState.DefenseNow )
        {
            // 戦闘終了までの時間を取得
            float fParcent = 0.0f;
            float fCurrent = 0.0f;
            System.TimeSpan spanEnd = new System.TimeSpan();
            System.TimeSpan spanTotal = m_tEndTime - m_tStartTime;

            // Pre-decrement, so the check fires on the 300th Update after a reset. That frame
            // returns early, so no progress is drawn while the request starts.
            if (--m_iCheckIntervalTime <= 0)
            {
                _ServerBattleEndCheck();
                m_eStateType = DefenseState.DownloadDefense;
                return;
            }

            // Once the end time has passed, spanEnd stays zero, so the bar reads full and the
            // label shows zero minutes and seconds.
            if (m_tEndTime >= m_pGlobal.GetNowTime())
            {
                spanEnd = m_tEndTime.Subtract(m_pGlobal.GetNowTime());
            }

            fCurrent = (float)(spanTotal - spanEnd).TotalSeconds;

            // Example: start 10:00, end 10:10 and now 10:04 give a total of 600 s, 360 s
            // remaining, 240 s elapsed and a value of 0.4.
            fParcent = fCurrent / (float)spanTotal.TotalSeconds;
            m_pProgress.value = fParcent;

            // Only the Minutes and Seconds components of the remaining span are passed to the
            // message.
            m_pEndTimeLabel.text = m_pMsgMng.GetText(Msg.DLG_DEFENSE_TIME, spanEnd.Minutes.ToString(), spanEnd.Seconds.ToString());

            if (m_tEndTime < m_pGlobal.GetNowTime())
            {
                m_bClose = true;
                m_pProgress.value = 1.0f;
            }
        }
        else if (m_eStateType == DefenseState.DownloadDefense)
        {
            // Every finished request returns true, including parse failures and server errors, so
            // the countdown resumes with a fresh interval of 300.
            if (_ServerBattleEndCheckProc() == true)
            {
                m_iCheckIntervalTime = 300;
                m_eStateType = DefenseState.DefenseNow;
            }
        }
        else
        {

        }
    }

    public bool IsClose()
    {
        return m_bClose;
    }

    private void _ServerBattleEndCheck()
    {
        // データの更新
        GlobalVariable pGlobal = GlobalVariable.Instance;

        // The returned ConnectionInfo is kept so _ServerBattleEndCheckProc can poll it on later
        // frames. This must run before that method, which dereferences it.
        m_pConnectInfo = NetworkManager.Instance.Connect( "battle_end_check", pGlobal.GetPlayerUID(), pGlobal.GetServerSID(), null, false );
    }

    /// <summary>
    /// Returns false while the request is still pending and true once it has finished, whatever the
    /// outcome.
    /// </summary>
    private bool _ServerBattleEndCheckProc()
    {
        if (!m_pConnectInfo.IsEnd())
        {
            // 接続待ち
            return false;
        }

        DebugLog.Log( m_pConnectInfo.GetDownloadText() );
        ResultBattleEnd result = new ResultBattleEnd();

        try
        {
            // A malformed response throws here and is treated as finished, leaving the end time
            // unchanged.
            result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            return true;
        }

        if (m_pConnectInfo.IsError() || result.code != "0000")
        {
            return true;
        }
        // battle "0" means the server reports the fight as over. The current time is stored as the
        // battle end time in GlobalVariable and read back, so the countdown continues against that
        // updated end time.
        if (result.battle == "0")
        {
            // 防衛戦の終了時刻が０（終了している）場合は、時刻を進める
            m_pGlobal.SetBattleEndTime(m_pGlobal.GetNowTime().ToBinary().ToString());

            // 終了の時刻を取得する
            m_tEndTime = m_pGlobal.GetBattleEndTime();
        }

        return true;
    }

    public void InuOnButtonClick(GameObject obj)
    {
        // Sets the close flag whatever the current state, including during the countdown.
        m_bClose = true;
        SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false);
    }

    //　戦闘終了時刻の判定チェック用クラス
    private class ResultBattleEnd : ResultBase
    {
        public string battle;           // 戦闘中なら 1 戦闘終了なら 0
        public string battle_expected;

        // JSONデータ取得用
        protected override void _LoadFromJsonString()
        {
            // Maps data into a new instance and copies its fields onto this one, including result
            // and code from ResultBase.
            ResultBattleEnd p = JsonMapper.ToObject<ResultBattleEnd>(data);

            result = p.result;
            code = p.code;

            battle = p.battle;
            battle_expected = p.battle_expected;
        }
    }
}
