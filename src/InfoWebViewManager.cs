/*
 * Shows a web page in a native web view below a UI bar. The bar has a title and, for the startup
 * notice, a toggle for showing the notice at launch. Awake caches the bar widgets and the web
 * view. Initialize must then be called with a style and a URL; it sets up the bar, sizes the top
 * margin and loads the page. The back key, the close button and the toggle become a saved setting
 * change or a close request, which the owner reads through IsClose.
 */
using UnityEngine;

public class InfoWebViewManager : MonoBehaviour
{
  GlobalVariable m_pGlobalMng;
  WebViewObject m_pWebView;
  GameObject m_pCloseBtn;

  UILabel m_pTitle;
  UISprite m_pDispBtn;
  UILabel m_pDispBtnTitle;
  bool m_bClose;

  void Awake()
  {
    MessageManager pMsg = MessageManager.Instance;

    m_pGlobalMng = GlobalVariable.Instance;

    m_pTitle = transform.FindChild("Bar/Label").GetComponent<UILabel>();
    m_pTitle.text = pMsg.GetText(Msg.DLG_NOTICE_TITLE);//お知らせ

    m_pCloseBtn = transform.FindChild("Bar/CloseBtn").gameObject;

    m_pDispBtn = transform.FindChild("Bar/DispBtn").GetComponent<UISprite>();
    m_pDispBtnTitle = transform.FindChild("Bar/DispBtn/Label").GetComponent<UILabel>();
    m_pDispBtnTitle.text = pMsg.GetText(Msg.DLG_SHOW_IN_GAME_START);//起動時にお知らせを表示

    m_pWebView = GetComponent<WebViewObject>();
  }

  //-----------------------------------------------------------------------
  // @brief   初期化
  //-----------------------------------------------------------------------
  public void Initialize(WebViewStyle eStyle, string url)
  {
    // Reset so that a reused view reports open until the next close request.
    m_bClose = false;

    if (eStyle == WebViewStyle.Startup)
    {
      _UpdateShowInfomationBtn();
    }
    else if (eStyle == WebViewStyle.Capture)
    {
      _UpdateCaptureMode();
    }

    DebugLog.Log("DisplaySize Width=" + Screen.width + " / Height=" + Screen.height );

    // Top margin in pixels, chosen by exact screen size so the page starts below the bar; any
    // unlisted size keeps 70. For example, a 1280x720 screen matches the 720 height test and gets
    // 78.
    int height = 70;

    // 800x480 needs both dimensions to match; the later tests look at height alone, whatever the
    // width.
    if (Screen.width == 800 && Screen.height == 480 )
    {
      //800x480
      height = 56;
    } else if (Screen.height == 720)
    {
      //1280*720
      height = 78;
    }
    else if (Screen.height == 1080 || Screen.height == 984)
    {
      //1920x1080
      //2048x984
      height = 128;
    }
    else if (Screen.height == 1200 || Screen.height == 1104)
    { 
      //1920x1200
      //2208x1104
      height = 136;
    }
    else if (Screen.height == 1536 || Screen.height == 1504 || Screen.height == 1440)
    {
      //2048x1536
      //2048x1504
      //2560x1440
      height = 166;
    }

    // Init runs before LoadURL and before the margin and visibility calls, which act on the
    // initialized view.
    m_pWebView.Init( null );

    m_pWebView.LoadURL( url );
    m_pWebView.SetMargins(0, height, 0, 0);
    m_pWebView.SetVisibility(true);
  }

  //-----------------------------------------------------------------------
  // @brief   終了チェック
  //-----------------------------------------------------------------------
  public bool IsClose()
  {
    return m_bClose;
  }

  //-----------------------------------------------------------------------
  // @brief   起動時にお知らせを表示
  //-----------------------------------------------------------------------
  void _UpdateShowInfomationBtn()
  {
    MessageManager pMsg = MessageManager.Instance;

    bool bOn = false;
    m_pTitle.text = pMsg.GetText(Msg.DLG_NOTICE_TITLE);//お知らせ

    m_pDispBtn.enabled = true;
    m_pDispBtnTitle.enabled = true;

    m_pDispBtn.spriteName = "btn_0229";
    // Only a stored value of 1 counts as ON; 0 or any other value shows the OFF sprite and text.
    if (m_pGlobalMng.GetSystemData().showInfo == 1)
    {//ON
      m_pDispBtn.spriteName = "btn_0202";
      bOn = true;
    }

    m_pDispBtnTitle.text = pMsg.GetText(Msg.DLG_SHOW_IN_GAME_START) + " " + (bOn ? "ON" : "OFF");
  }

  /// <summary>
  /// Capture style shows no title and disables the startup toggle's sprite and label.
  /// </summary>
  void _UpdateCaptureMode()
  {
    m_pTitle.text = string.Empty;

    m_pDispBtn.enabled = false;
    m_pDispBtnTitle.enabled = false;
  }

  public void SetTitle(string title)
  {
    // Looks the label up by the same path Awake used for m_pTitle, so it sets the same label.
    transform.FindChild("Bar/Label").GetComponent<UILabel>().text = title;
  }

  void Update()
  {
    // 閉じる
    if (m_pGlobalMng.IsPressBackKey() == true)
    {
      // The back key takes the same path as pressing the close button.
      InuOnButtonClick(m_pCloseBtn);
    }
  }

  //---------------
  // ボタン入力
  //---------------
  void InuOnButtonClick(GameObject obj)
  {
    if (m_pDispBtn.gameObject == obj)
    {//「起動時にお知らせを表示」
      // セーブ
      if (m_pGlobalMng.GetSystemData().showInfo == 0)
      {
        m_pGlobalMng.GetSystemData().showInfo = 1;
      }
      else if (m_pGlobalMng.GetSystemData().showInfo == 1)
      {
        m_pGlobalMng.GetSystemData().showInfo = 0;
      }

      FacilityDataManager.Instance.SaveSystemData();

      _UpdateShowInfomationBtn();
      SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
    }
    else if (m_pCloseBtn == obj)
    {
      m_bClose = true;
      SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);
    }

    // Runs after either branch, so the web view is hidden whenever m_bClose is set, including on
    // later toggle presses.
    if (m_bClose)
    {
      m_pWebView.SetVisibility(false);
    }
  }

  /// <summary>
  /// Public entry that closes the view the same way the back key does.
  /// </summary>
  public void OnCloseButtonClick()
  {
    InuOnButtonClick(m_pCloseBtn);
  }
}
