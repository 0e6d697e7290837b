/*
 * Sets its title in Awake, while _Init and InuOnButtonClick do nothing. OpenOfficialCommunity
 * works through the Android JNI wrappers. It asks the package manager for a launch intent of one
 * app package. If there is none, it opens a web page. Otherwise it starts a VIEW intent with that
 * app's URI.
 */
using UnityEngine;

public class OfficialCommunityMenuManager : OptionMenuBase {
    private string m_sURL = "http://portal.example/bgn/";

    private void Awake()
    {
        MessageManager pMsgMng = MessageManager.Instance;
        m_sTitle = pMsgMng.GetText(Msg.OPT_OFFICIAL_COMMUNITY_TITLE);
    }

	// 初期化処理
	public override void _Init(MapEditorProc pMapEditor)
    {
    }

    // 作業タイトル取得処理
    public override string GetTitle()
    {
        return m_sTitle;
    }

    void OpenOfficialCommunity()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject pm = jo.Call<AndroidJavaObject>("getPackageManager"))
                {
                    AndroidJavaObject intent = null;
                    // A failed lookup is swallowed, which leaves intent null and falls through to
                    // the web page.
                    try {
                        intent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.kayac.nakamap");
                    }
                    catch (System.Exception)
                    {
                    }

                    //ロビがない場合
                    if (intent == null)
                    {
                        Application.OpenURL("https://web.lobi.co/category/199876");
                    }
                    //ロビがある場合
                    else
                    {
                        // The launch intent only proves the app is installed and is disposed right
                        // away, unused.
                        intent.Dispose();
                        using (AndroidJavaObject sendIntent = new AndroidJavaObject("android.content.Intent"))
                        {
                            using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                            {
                                // setAction and setData return the Intent, and those returned
                                // wrappers are not kept.
                                sendIntent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                                sendIntent.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", "lobi://public_groups_tree?category=199876"));
                                // The intent is started from the current Unity activity.
                                jo.Call("startActivity", sendIntent);
                            }
                        }
                    }
                }
            }
        }
    }

    public void InuOnButtonClick(GameObject obj)
    {
    }

}
