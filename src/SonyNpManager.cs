/*
 * Holds the online id, chat-restriction flag and initialize and sign-in flags behind a singleton
 * found on demand, and opens store pages by URL. Awake counts objects tagged SonyNpManager and
 * destroys this whole GameObject when more than one exists; otherwise the GameObject is kept
 * across scene loads.
 */
using UnityEngine;

public class SonyNpManager : MonoBehaviour
{
	private bool m_bChatRestrict;
	protected static SonyNpManager instance;
	private string m_OnlineID = string.Empty;
	private bool m_bFinishInitialize = true;
	private bool m_bFinishSignIn = true;
	private bool m_bFailedSignIn = true;

	// singleton
	public static SonyNpManager Instance
	{
		get
		{
			if (instance == null)
			{
				// The first access searches the scene; if none is found it logs an error and
				// returns null, and the search repeats on later accesses.
				instance = (SonyNpManager)FindObjectOfType(typeof(SonyNpManager));
				if (instance == null)
				{
					Debug.LogError("SonyNpManager Instance Error");
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		GameObject[] managers = GameObject.FindGameObjectsWithTag("SonyNpManager");
		if (managers != null)
		{
			if (managers.Length > 1)
			{
				Destroy(this.gameObject);
			}
			else
			{
				DontDestroyOnLoad(this.gameObject);
			}
		}
	}

	void Start () {
	}

	void Update () {
	}

	public void Initialize()
	{
	}

	public void SignIn()
	{
	}

	public string GetOnlineID()
	{
		return m_OnlineID;
	}

	public bool IsChatRestrict()
	{
		return m_bChatRestrict;
	}

	public bool IsFinishInitialize()
	{
		return m_bFinishInitialize;
	}

	public bool IsFinishSignIn()
	{
		return m_bFinishSignIn;
	}

	public bool IsFailedSignIn()
	{
		return m_bFailedSignIn;
	}

	public bool IsSignedIn()
	{
		return false;
	}

	public bool IsConnected()
	{
		return false;
	}

	public void BrowseCategory()
	{
	}

	public void BrowseOpen(string url)
	{
		Application.OpenURL(url);
	}

	public string GetUserNameChatRestrict()
	{
		return MessageManager.Instance.GetText(Msg.TIL_USER_NAME_CHATREST);
	}
}
