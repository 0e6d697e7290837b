/*
 * Lists gifts fetched from the server and lets the player claim them one at a time. Initialize
 * starts a state machine that Update drives each frame: it requests the list, parses it into
 * ResultPresentData, builds one PresentItem row per gift, then polls the rows for a selection. A
 * selected gift is checked against the holding limit, which may raise a warning dialog. It is then
 * sent to the server and credited locally, and a confirmation dialog follows that restarts the
 * list load. Errors show a dialog and, once acknowledged, set the close flag the owner polls
 * through IsClose.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// Server reply to the gift list request: the common result fields plus a gift count string and the
/// gift entries.
/// </summary>
public class ResultPresentData : ResultBase
{
  public string pid;
  public string presentcnt;
  public List<ServerPresentItem> presentdata;

  //--------------------------------------------------------
  // @brief   json文字列から情報を取得
  //--------------------------------------------------------
  protected override void _LoadFromJsonString()
  {
    // @[memo]jsonを参照渡しで値が受け取れないので処理変更
    ResultPresentData work = JsonMapper.ToObject<ResultPresentData>(data);
    result = work.result;
    code = work.code;
    pid = work.pid;
    presentcnt = work.presentcnt;
    presentdata = work.presentdata;
  }
}

public class NoticeManager : MonoBehaviour
{
  /// <summary>
  /// Download and PresentGetProc poll an open connection; PresentGetWarn, PresentGetEndDialog and
  /// Error wait on a dialog; Waiting is the state in which input is accepted.
  /// </summary>
  enum State
  {
    None = 0,
    Initialize,
    Download,     // ダウンロード開始
    PresentGetInit,   // プレゼント受け取り
    PresentGetWarn,   // 所持限界チェック
    PresentGetProc,   // ダウンロード中
    PresentGetEndDialog,
    Waiting,
    ErrorDialog,  // エラー表示
    Error,        // エラー終了
    End,
  }

  enum MenuMode
  {
    None = 0,
    Present,
    News,
  }

  GlobalVariable m_pGlobalMng;
  ConnectionInfo m_pConnectInfo;
  /// <summary>
  /// Parsed gift list from the latest download; _DispPresent reads its count and entries.
  /// </summary>
  ResultPresentData m_pResultPresentData;

  bool m_bClose;
  State m_eState;
  /// <summary>
  /// Compared with m_ePrevMenuMode in Waiting; a difference triggers a reload of the list.
  /// </summary>
  MenuMode m_eMenuMode = MenuMode.Present;
  MenuMode m_ePrevMenuMode = MenuMode.Present;

  GameObject m_pCloseBtn;

  UIScrollView m_pScrollPanel;
  UIGrid m_pScrollGrid;
  GameObject m_pScrollItemBase;
  /// <summary>
  /// Rows currently shown; in a non-empty list, index 0 is the template object m_pScrollItemBase
  /// itself.
  /// </summary>
  List<PresentItem> m_pPresentItemList;

  /// <summary>
  /// The gift being claimed, held from selection until the server reply is handled or the warning
  /// is declined.
  /// </summary>
  PresentItem m_pGetPresentItem;

  DialogBoxManager m_pDialog;

  GameObject m_pNoPresentObj;

  //-----------------------------------------------------------------------
  // @brief   通信データ（プレゼント受け取り）
  //-----------------------------------------------------------------------
  struct _present_get_send_info
  {
    /// <summary>
    /// Serialized with JsonMapper.ToJson as the body of the present_get request, so these field
    /// names become the JSON keys.
    /// </summary>
    public string presentseq;
    public string presentid;
    public int presentnum;
  }

  void Awake()
  {
    MessageManager pMsg = MessageManager.Instance;

    m_pGlobalMng = GlobalVariable.Instance;

    m_pCloseBtn = transform.FindChild("Window/CloseBtn").gameObject;

    m_pNoPresentObj = transform.FindChild("NoPresentLabel").gameObject;
    m_pNoPresentObj.GetComponent<UILabel>().text = pMsg.GetText(Msg.DLG_NO_PRESENT);//現在配布されているプレゼントはありません。

    UILabel pLabel = transform.FindChild("Window/Label").GetComponent<UILabel>();
    pLabel.text = pMsg.GetText(Msg.DLG_PRESENT_TITLE);

    // スクロールビュー
    m_pScrollPanel = transform.FindChild("Present/ScrollPanel").GetComponent<UIScrollView>();
    m_pScrollGrid = m_pScrollPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
    // The single row in the prefab serves as the template; _DispPresent reuses it as the first row
    // and clones it for the others.
    m_pScrollItemBase = m_pScrollGrid.transform.FindChild("item").gameObject;

    //---
    m_pPresentItemList = new List<PresentItem>();

    for (int i = 1; i < m_pPresentItemList.Count; i++)
    {
      Destroy(m_pPresentItemList[i].gameObject);
    }

    m_pPresentItemList.Clear();

    // Stays hidden until a list with at least one gift is built.
    m_pScrollItemBase.SetActive(false);
  }

  //-----------------------------------------------------------------------
  // @brief  初期化
  //-----------------------------------------------------------------------
  public void Initialize()
  {
    // Also called after a successful claim, so it must leave the object ready to reload: the state
    // becomes Initialize and the next Update starts a new download.
    m_bClose = false;

    // 非表示
    _DispOff();

    m_pNoPresentObj.SetActive(false);

    m_eState = State.Initialize;
  }

  //-----------------------------------------------------------------------
  // @brief  更新
  //-----------------------------------------------------------------------
  void Update()
  {
    switch (m_eState)
    {
      case State.None:
        break;

      case State.Initialize:
        // _DownloadData moves the state to Download, so this case runs for a single frame.
        _DownloadData(m_eMenuMode);
        m_pNoPresentObj.SetActive(false);

        GlobalVariable.Instance.LoadingObjDispOn();
        break;

      case State.Download:
        // True only when the list was parsed and shown; on failure _DownloadProc has already
        // switched to Error and hidden the loading indicator.
        if (_DownloadProc())
        {
          // ローディング非表示
          GlobalVariable.Instance.LoadingObjDispOff();

          m_eState = State.Waiting;
        }
        break;

      case State.PresentGetInit:
        // プレゼント受け取りへ
        if (m_pGlobalMng.FullCheckAssetCost(m_pGetPresentItem.GetCostKind(), m_pGetPresentItem.GetPresentNum()))
        {
          SoundManager.Instance.StopSE(SE_LIST.SYS_PURCHASE);
          SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);

          string strMsg;
          // Mana is the fallback name when the cost kind matches none of the four branches.
          Msg eMsg = Msg.IFO_MANA_NAME;
          if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Mana) eMsg = Msg.IFO_MANA_NAME;
          else if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Gold) eMsg = Msg.IFO_GOLD_NAME;
          else if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Resource) eMsg = Msg.IFO_RESOURCE_NAME;
          else if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Crystal) eMsg = Msg.IFO_CRYSTAL_NAME;

          strMsg = MessageManager.Instance.GetText(eMsg);

          string strTitle = MessageManager.Instance.GetText(Msg.DLG_FULL_WARN_TITLE);
          // The resource name fills both placeholders of the warning text.
          string strContent = MessageManager.Instance.GetText(Msg.DLG_FULL_WARN_MSG, strMsg, strMsg);
          m_pGlobalMng.ShowDialog(BtnType.PurchaseBtn, strTitle, strContent);
          m_pDialog = m_pGlobalMng.GetDialogBoxManager();
          m_eState = State.PresentGetWarn;
          break;
        }

        _ServerPresentGet(m_pGetPresentItem);
        break;

      case State.PresentGetWarn:
        // OK still claims the gift; closing the dialog drops the selection and returns to the
        // list.
        if (m_pDialog.IsOk() || m_pDialog.IsClose())
        {
          // サーバーに受け取り処理
          if (m_pDialog.IsOk())
          {
            _ServerPresentGet(m_pGetPresentItem);
          }
          else
          {
            m_pGetPresentItem = null;
            m_eState = State.Waiting;
          }
          m_pGlobalMng.CloseDialog();
          m_pDialog = null;
        }
        break;

      case State.PresentGetProc:
        _ServerPresentGetProc();
        break;

      case State.PresentGetEndDialog:
        // The Waiting state set here is replaced at once by Initialize, which reloads the list so
        // the claimed gift disappears.
        if (m_pDialog.IsOk() || m_pDialog.IsClose())
        {
          m_pGlobalMng.CloseDialog();
          m_pDialog = null;

          m_eState = State.Waiting;

          // 一度一覧に戻る
          Initialize();
        }
        break;

      case State.Waiting:
        // 閉じる
        if (m_pGlobalMng.IsPressBackKey() == true)
        {
          // The back key acts like the close button; the break skips the selection checks this
          // frame.
          InuOnButtonClick(m_pCloseBtn);
          break;
        }

        if (m_ePrevMenuMode != m_eMenuMode)
        {
          m_ePrevMenuMode = m_eMenuMode;

          // 非表示
          _DispOff();

          m_eState = State.Initialize;
        }
        else
        {
          // 各ボタンチェック
          if (m_eMenuMode == MenuMode.Present)
          {
            // The loop does not stop at the first hit: every selected row is reset, and the last
            // selected row in list order is the one claimed.
            for (int i = 0; i < m_pPresentItemList.Count; i++)
            {
              if (m_pPresentItemList[i].GetSelect())
              {
                m_pGetPresentItem = m_pPresentItemList[i];
                m_pGetPresentItem.Reset();
                m_eState = State.PresentGetInit;
              }
            }
          }
        }
        break;

      case State.Error:
        // Waits for OK on the error dialog shown by the download or claim step, then sets the
        // close flag.
        DialogBoxManager pDiag = m_pGlobalMng.GetDialogBoxManager();

        if (pDiag.IsOk() == true)
        {
          m_pGlobalMng.CloseDialog();

          m_bClose = true;
        }

        break;
    }
  }

  //-------------
  //終了チェック
  //-------------
  public bool IsClose()
  {
    return m_bClose;
  }

  //-------------------
  // サーバーからの情報
  //-------------------
  void _DownloadData(MenuMode eMode)
  {
    // Only Present gets a CGI name here.
    string strCgiName = string.Empty;

    if (eMode == MenuMode.Present)
    {
      strCgiName = "present_data";
    }
    else if (eMode == MenuMode.News)
    {
    }

    // _DownloadProc later reads the end flag, error flag and download text from this handle; the
    // last argument is null here, while _ServerPresentGet passes JSON in it.
    m_pConnectInfo = NetworkManager.Instance.Connect(strCgiName, m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID(), null);
    m_eState = State.Download;
  }

  //--------------------
  // ダウンロード中処理
  //--------------------
  bool _DownloadProc()
  {
    string strCode = string.Empty;

    // 進行状態取得
    if (m_pConnectInfo.IsEnd() == false)
    {
      return (false);
    }

    // メニューによって処理が異なる
    if (m_eMenuMode == MenuMode.Present)
    {
      // データ格納クラス作成
      m_pResultPresentData = new ResultPresentData();

      try
      {
        // A reply that cannot be mapped lands in the catch, which shows error 0517 and ends in the
        // Error state.
        m_pResultPresentData.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
      }
      catch
      {
        m_pGlobalMng.ShowErrorDialog("0517", string.Empty);
        m_eState = State.Error;
        GlobalVariable.Instance.LoadingObjDispOff();        // ローディング非表示
        return false;
      }

      strCode = m_pResultPresentData.code;
    }
    else if (m_eMenuMode == MenuMode.News)
    {
    }

    // 通信エラーチェック
    if (m_pConnectInfo.IsError() || strCode != "0000")
    {
      m_pGlobalMng.ShowErrorDialog(strCode, string.Empty);
      m_eState = State.Error;
      GlobalVariable.Instance.LoadingObjDispOff();        // ローディング非表示
      return false;
    }

    // 表示
    _DispPresent();

    m_eState = State.Waiting;

    return true;
  }

  //----------------------
  // サーバープレゼント受け取り
  //----------------------
  void _ServerPresentGet(PresentItem pItem)
  {
    _present_get_send_info _info;
    _info = new _present_get_send_info();

    // Sequence, id and amount come from the row's Initialize data, as parsed from the gift list.
    _info.presentseq = pItem.GetPresentSEQ();
    _info.presentid = pItem.GetPresentID();
    _info.presentnum = pItem.GetPresentNum();

    m_pConnectInfo = NetworkManager.Instance.Connect("present_get", m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID(), JsonMapper.ToJson(_info));
    m_eState = State.PresentGetProc;
  }

  //-------------------
  // サーバープレゼント受け取り処理
  //-------------------
  bool _ServerPresentGetProc()
  {
    if (m_pConnectInfo.IsEnd() == false)
    {
      return (false);
    }

    DebugLog.Log(m_pConnectInfo.GetDownloadText());

    // 終了
    ResultBase pResult = new ResultBase();
    try
    {
      // Only the common result fields are read from the claim reply.
      pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
    }
    catch
    {
      m_pGlobalMng.ShowErrorDialog("0518", string.Empty);
      m_eState = State.Error;
      return (false);
    }

    // 通信エラーチェック
    if (m_pConnectInfo.IsError() == true
      || pResult.code != "0000")
    {
      m_pGlobalMng.ShowErrorDialog(pResult.code, string.Empty);
      m_eState = State.Error;
      return (false);
    }

    // Gift ids "2", "3" and "4" pick the Gold, Resource and Crystal icons for the confirmation
    // dialog; any other id shows Mana.
    int iNum = m_pGetPresentItem.GetPresentNum();
    BtnItemType iType = BtnItemType.Mana;
    if (m_pGetPresentItem.GetPresentID() == "2") iType = BtnItemType.Gold;
    else if (m_pGetPresentItem.GetPresentID() == "3") iType = BtnItemType.Resource;
    else if (m_pGetPresentItem.GetPresentID() == "4") iType = BtnItemType.Crystal;

    //プレゼントを受け取りました。
    m_pGlobalMng.ShowDialog(BtnType.PresentBtn, MessageManager.Instance.GetText(Msg.DLG_RECEIVE_CONFIRMATION_TITLE), "", iNum, iType);
    m_pDialog = m_pGlobalMng.GetDialogBoxManager();

    // A crystal gift with paycrystalflg 1 goes to paid crystals; every other gift is added to its
    // asset kind through AddAssetCost.
    if (m_pGetPresentItem.GetCostKind() == AssetCostKind.Crystal && m_pGetPresentItem.GetPaycrystalFlg() == 1)
    {
      m_pGlobalMng.AddPaymentCrystal(m_pGetPresentItem.GetPresentNum());
    }
    else
    {
      // リソース変更
      m_pGlobalMng.AddAssetCost(m_pGetPresentItem.GetCostKind(), m_pGetPresentItem.GetPresentNum());
    }

    // 通知バルーンNum変更
    m_pGlobalMng.GetNoticeValue().SubPresentValue();

    // 非表示
    _DispOff();
    // Cleared only after its values have been used for the dialog and the local credit above.
    m_pGetPresentItem = null;

    m_eState = State.PresentGetEndDialog;
    return (true);
  }

  //-----------------------------------------------------------------------
  // @brief  非表示
  //-----------------------------------------------------------------------
  void _DispOff()
  {
  }

  //-----------------------------------------------------------------------
  // @brief  表示
  //-----------------------------------------------------------------------
  void _DispPresent()
  {
    // Shown first and hidden below only when the count is above zero, so an empty list shows the
    // no-gift message.
    m_pNoPresentObj.SetActive(true);

    // リスト初期化
    for (int i = 1; i < m_pPresentItemList.Count; i++)
    {
      Destroy(m_pPresentItemList[i].gameObject);
    }

    m_pPresentItemList.Clear();
    m_pScrollItemBase.SetActive(false);

    // リスト作成
    int Max = int.Parse(m_pResultPresentData.presentcnt);
    for (int i = 0; i < Max; i++)
    {
      GameObject pObj;
      if (i == 0)
      {
        pObj = m_pScrollItemBase;
      }
      else
      {
        pObj = (GameObject)Instantiate(m_pScrollItemBase);
      }

      pObj.SetActive(true);
      // Parented under the grid with zero position and unit scale; the grid lays the rows out once
      // repositionNow is set below.
      pObj.transform.parent = m_pScrollGrid.transform;
      pObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
      pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

      PresentItem pPresentItem;
      UIDragScrollView pScroll = pObj.GetComponent<UIDragScrollView>();
      // Points the row's drag handler at this scroll view, so dragging a row scrolls the list.
      pScroll.scrollView = m_pScrollPanel;
      pPresentItem = pObj.GetComponent<PresentItem>();
      pPresentItem.Initialize(m_pResultPresentData.presentdata[i]);
      m_pPresentItemList.Add(pPresentItem);
    }

    if (0 < Max)
    {
      m_pNoPresentObj.SetActive(false);
    }

    // Resets the panel position and clip offset to fixed values after each rebuild.
    m_pScrollPanel.transform.localPosition = new Vector3(0.0f, 148.0f, 0.0f);
    UIPanel pPanel = m_pScrollPanel.GetComponent<UIPanel>();
    pPanel.clipOffset = new Vector2(0.0f, -87.0f);
    m_pScrollGrid.repositionNow = true;
  }

  void InuOnButtonClick(GameObject obj)
  {
    // Input is ignored outside Waiting, so closing cannot interrupt a download, a claim or a
    // dialog.
    if (m_eState != State.Waiting) return;

    if (m_pCloseBtn == obj)
    {
      m_bClose = true;
      SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);
    }
  }

  /// <summary>
  /// Public entry that closes the list the same way the back key does.
  /// </summary>
  public void OnCloseButtonClick()
  {
    InuOnButtonClick(m_pCloseBtn);
  }
}
