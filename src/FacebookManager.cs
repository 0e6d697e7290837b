/*
 * Wraps the Facebook Unity SDK in a singleton that survives scene loads and handles
 * initialization, login, logout, a friend-list download and app-event logging. Callers must call
 * Initialize first, because Login, Logout and RequestDownloadFriendData return silently until the
 * SDK calls back into CB_InitComplete. Login and the friend download are asynchronous. Each one
 * clears a flag and starts an SDK call, and its callback sets the flag again, so callers poll
 * IsFinishLogin or IsFinishDownloadFriendData. The download callback parses the JSON reply into
 * two parallel lists of ids and names, which the getters return as arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class FacebookManager : MonoBehaviour 
{
	////////////////////////////////////////////////////////////////////////////////

	protected static FacebookManager instance;

	////////////////////////////////////////////////////////////////////////////////

	private bool m_bInitialize;
	/// <summary>
	/// Set when a login attempt has ended, whether it succeeded, failed or was cancelled. It is
	/// also true at once when Login finds a session already open.
	/// </summary>
	private bool m_bFinishLogin;
	/// <summary>
	/// True when no download is in flight. Awake starts it true, InitDownloadFriendData clears it,
	/// and CB_RequestDownloadFriendData sets it again, even on error.
	/// </summary>
	private bool m_bFinishDownloadFriendData;

	/// <summary>
	/// Holds only the signed-in user's first_name after a successful download. It is null before
	/// that and after a reset.
	/// </summary>
	private Dictionary<string, string> m_Profile;
	/// <summary>
	/// Raw entries from the reply's friends.data array. Each entry is expected to be a dictionary
	/// holding id and first_name. Null until a download succeeds.
	/// </summary>
	private List<object>               m_Friends;

	/// <summary>
	/// Filled in step with m_FriendNameList, so index i in both lists refers to the same friend.
	/// </summary>
	private List<string> m_FriendUserIdList;
	private List<string> m_FriendNameList;

	////////////////////////////////////////////////////////////////////////////////

	public static FacebookManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Looks up the scene object on first access and caches it. If none exists, it logs
				// an error and returns null instead of throwing.
				instance = (FacebookManager)FindObjectOfType(typeof(FacebookManager));
				if (instance == null) 
				{
					Debug.LogError("FacebookManager Instance Error");
				}
			}
			return instance;
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		// Relies on the "FacebookManager" tag. Any copy that finds more than one tagged object
		// destroys itself, and a lone copy is kept across scene loads.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("FacebookManager");
		if (objs != null)
		{
			if (objs.Length > 1)
			{
				Destroy(this.gameObject);
			}
			else
			{
				DontDestroyOnLoad(this.gameObject);
			}
		}

		m_bInitialize              = false;
		m_bFinishLogin             = false;
		// Starts true so that IsFinishDownloadFriendData reports nothing pending before any
		// request.
		m_bFinishDownloadFriendData = true;

		m_Profile              = null;
		m_Friends              = null;
		m_FriendUserIdList     = null;
		m_FriendNameList       = null;
	}

	////////////////////////////////////////////////////////////////////////////////

	public void Initialize()
	{
		Debug.Log("FacebookManager Initialize");
		// FB.Init returns at once. m_bInitialize only becomes true when the SDK calls
		// CB_InitComplete, and CB_HideUnity receives the SDK's show/hide notices.
		FB.Init(CB_InitComplete, CB_HideUnity);
	}

	////////////////////////////////////////////////////////////////////////////////

	public void Login()
	{
		if (m_bInitialize == false)
		{
			return;
		}
		// Assumed finished unless a login has to be started, so an existing session leaves the
		// flag true straight away.
		m_bFinishLogin = true;

		if (FB.IsLoggedIn == false)
		{
			Debug.Log("FacebookManager Login");
			m_bFinishLogin = false;
			// Asks for email and publish_actions. CB_Login sets the flag back to true on every
			// outcome, so callers must check IsLogin afterwards to see whether it succeeded.
			FB.Login("email,publish_actions", CB_Login);
		}

		DebugShowParams();
	}

	////////////////////////////////////////////////////////////////////////////////

	public void Logout()
	{
		if (m_bInitialize == false)
		{
			return;
		}
		// Leaves the cached friend data and the login flag untouched.
		FB.Logout();
	}

	////////////////////////////////////////////////////////////////////////////////

	public void InitDownloadFriendData()
	{
		// Marks a download as pending and drops earlier results, so the getters return null until
		// the new reply is parsed.
		m_bFinishDownloadFriendData = false;
		   
		m_Profile           = null;
		m_Friends           = null;
		m_FriendUserIdList  = null;
		m_FriendNameList    = null;
	}

	////////////////////////////////////////////////////////////////////////////////

	public void RequestDownloadFriendData()
	{
		if (m_bInitialize == false)
		{
			return;
		}

		InitDownloadFriendData();

		Debug.Log("FacebookManager RequestDownloadFriendData");
		// One GET for the user's id and first_name plus at most 100 friends with first_name and
		// id. The reply goes to CB_RequestDownloadFriendData.
		FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", Facebook.HttpMethod.GET, CB_RequestDownloadFriendData);
	}

	////////////////////////////////////////////////////////////////////////////////

	public bool IsFinishLogin()
	{
		return m_bFinishLogin;
	}

	////////////////////////////////////////////////////////////////////////////////

	public bool IsFinishDownloadFriendData()
	{
		return m_bFinishDownloadFriendData;
	}

	////////////////////////////////////////////////////////////////////////////////

	public bool IsLogin()
	{
		return FB.IsLoggedIn;
	}

	////////////////////////////////////////////////////////////////////////////////

	public bool ExistsFriendData()
	{
		// True only after a reply was parsed. An empty friends list still counts as existing data.
		if (m_Friends == null)
		{
			return false;
		}
		return true;
	}

	////////////////////////////////////////////////////////////////////////////////

	public string GetMyUserId()
	{
		return FB.UserId;
	}

	////////////////////////////////////////////////////////////////////////////////

	public string[] GetFriendUserIds()
	{
		if (m_FriendUserIdList == null)
		{
			return null;
		}
		// ToArray returns a copy, so callers cannot change the cached list. Null means no download
		// has succeeded.
		return m_FriendUserIdList.ToArray();
	}

	////////////////////////////////////////////////////////////////////////////////

	public string[] GetFriendNames()
	{
		if (m_FriendNameList == null)
		{
			return null;
		}
		return m_FriendNameList.ToArray();
	}

	////////////////////////////////////////////////////////////////////////////////
	// コールバック：Facebook初期化完了
	////////////////////////////////////////////////////////////////////////////////

	void CB_InitComplete()
	{
		Debug.Log("FacebookManager CB_InitComplete");
		m_bInitialize = true;

		DebugShowParams();
	}

	////////////////////////////////////////////////////////////////////////////////
	// コールバック：Facebook初期化時のUnity非表示化/表示化
	////////////////////////////////////////////////////////////////////////////////

	void CB_HideUnity(bool isGameShown)
	{
		Debug.Log("FacebookManager CB_HideUnity : " + isGameShown);
	}

	////////////////////////////////////////////////////////////////////////////////
	// コールバック：Facebookログイン
	////////////////////////////////////////////////////////////////////////////////

	void CB_Login(FBResult result)
	{
		// Set on every outcome so that polling callers stop waiting. The branches below only log
		// which outcome occurred.
		m_bFinishLogin = true;

		if( result.Error != null )
		{
			Debug.Log("FacebookManager CB_Login ERROR : " + result.Error);
		}
		else if ( !FB.IsLoggedIn )
		{
			Debug.Log("FacebookManager CB_Login Cancel");
		} 
		else 
		{
			Debug.Log("FacebookManager CB_Login Success");
		}

		DebugShowParams();
	}

	////////////////////////////////////////////////////////////////////////////////
	// コールバック：Facebook友だち情報ダウンロード
	////////////////////////////////////////////////////////////////////////////////

	void CB_RequestDownloadFriendData(FBResult result)
	{
		// ダウンロード完了フラグセット
		m_bFinishDownloadFriendData = true;

		// データ取得失敗
		if (result.Error != null) 
		{
			// The finished flag is already set, but the lists stay null from
			// InitDownloadFriendData, so ExistsFriendData reports false.
			Debug.Log("FacebookManager CB_RequestDownloadFriendData error : " + result.Error);
			return;
		}

		// データ取得成功
		Debug.Log("FacebookManager CB_RequestDownloadFriendData success");

		Debug.Log("[Text]");
		Debug.Log(result.Text);

		// JSONデータ読み込み
		m_Profile = DeserializeJSONProfile(result.Text);
		// Each deserializer parses result.Text again on its own.
		m_Friends = DeserializeJSONFriends(result.Text);

		// 友だちデータからUserId、名前を取得	
		m_FriendNameList    = new List<string>();
		m_FriendUserIdList  = new List<string>();
		Debug.Log("-----");
		// For example, a reply with two friends yields ids {id0, id1} and names {name0, name1} in
		// the same order.
		for(int i=0 ; i<m_Friends.Count ; i++)
		{
			Dictionary<string, string> friend = GetFriend(m_Friends, i);
			Debug.Log(friend["id"] + ":" + friend["first_name"]);
			m_FriendUserIdList.Add(friend["id"]);
			m_FriendNameList.Add(friend["first_name"]);
		}
		Debug.Log("-----");
	}

	////////////////////////////////////////////////////////////////////////////////
	// ユーザー情報取得
	////////////////////////////////////////////////////////////////////////////////

	private static Dictionary<string, string> DeserializeJSONProfile(string response)
	{
		// Keeps only first_name from the top-level object. A reply without it gives an empty
		// dictionary.
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		object nameH;
		var profile = new Dictionary<string, string>();
		if (responseObject.TryGetValue("first_name", out nameH))
		{
			profile["first_name"] = (string)nameH;
		}
		return profile;
	}

	////////////////////////////////////////////////////////////////////////////////
	// 友だち情報取得
	////////////////////////////////////////////////////////////////////////////////

	private static List<object> DeserializeJSONFriends(string response)
	{
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		object friendsH;
		var friends = new List<object>();
		// Without a friends key the result is an empty list, so the callback's loop runs zero
		// times and stores empty id and name lists.
		if (responseObject.TryGetValue("friends", out friendsH))
		{
			friends = (List<object>)(((Dictionary<string, object>)friendsH)["data"]);
		}
		return friends;
	}

	////////////////////////////////////////////////////////////////////////////////
	// 友だち一覧から、指定インデックスの友だち情報を取得
	////////////////////////////////////////////////////////////////////////////////

	private static Dictionary<string, string> GetFriend(List<object> friends, int index)
	{
		// Each entry must be a dictionary holding string values under id and first_name. A missing
		// key throws KeyNotFoundException, and a value of another type throws
		// InvalidCastException.
		var friend            = (Dictionary<string, object>)friends[index];
		var friendDictionary  = new Dictionary<string, string>();
		friendDictionary["id"]          = (string)friend["id"];
		friendDictionary["first_name"]  = (string)friend["first_name"];
		return friendDictionary;
	}

	////////////////////////////////////////////////////////////////////////////////
	// デバッグ情報：表示
	////////////////////////////////////////////////////////////////////////////////

	void DebugShowParams()
	{
		Debug.Log("FacebookManager IsLoggedIn  : " + FB.IsLoggedIn);
		Debug.Log("FacebookManager UserId      : " + FB.UserId);
		// Logs only whether an access token is present, never its value.
		Debug.Log("FacebookManager AccessToken : " + (string.IsNullOrEmpty(FB.AccessToken) ? "(none)" : "(set)"));
	}
	public void LogEvent(string eventName)
	{
		// Passes straight to the SDK without checking m_bInitialize.
		FB.AppEvents.LogEvent(eventName);
	}
	/// <summary>
	/// The currency defaults to "USD" when the caller omits it.
	/// </summary>
	public void LogPurchase(float logPurchase, string currency="USD")
	{
		FB.AppEvents.LogPurchase(logPurchase,currency);
	}
}
