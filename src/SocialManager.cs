/*
 * Wraps Google Play Games sign-in, achievement reporting and Google Cloud Messaging registration
 * in one persistent MonoBehaviour. Initialize activates the Play Games platform and starts
 * authentication. ProcessAuthentication then sets the two flags and writes the user ID, or an
 * empty string on failure, into the system data's accountID and saves it. ReportProgress and
 * GetSosialID check those flags, so they do nothing or return empty until a successful sign-in.
 * SignOut clears the sign-in flag and the stored account ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialManager : MonoBehaviour 
{
	private bool m_bInitialize;
	private bool m_bInitSignin;
	
	protected static SocialManager instance;
	/// <summary>
	/// Finds the scene object on first access and caches it. If none exists, it logs an error and
	/// returns null.
	/// </summary>
	public static SocialManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = (SocialManager)FindObjectOfType(typeof(SocialManager));
				if (instance == null) 
				{
					DebugLog.LogError("SocialManager Instance Error");
				}
			}
			return instance;
		}
	}
	
	// Google Cloud Messagingのセンダー
	private string[] SENDER_IDS = {"YOUR_GCM_SENDER_ID", "YOUR_GCM_SENDER_ID"};

	void Awake () 
	{
		// The result includes this object, so a later copy that finds another tagged object
		// destroys itself. The copy that stays survives scene loads.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("SocialManager");
		if (objs.Length > 1) Destroy (this.gameObject);
		else DontDestroyOnLoad (this.gameObject);
		
		m_bInitialize = false;
		m_bInitSignin = false;
	}

	// サインアウト
	public void SignOut()
	{
		DebugLog.Log("Social SignOut...");
		
		((PlayGamesPlatform)Social.Active).SignOut();
		// With this flag cleared, GetSosialID returns empty and ReportProgress exits early until
		// the user authenticates again.
		m_bInitSignin = false;

		GlobalVariable.Instance.GetSystemData().accountID = string.Empty;
		DebugLog.Log("SocialID[" + GetSosialID() + "]");
	}

	// 初期化
	public void Initialize()
	{
		// Both flags are reset before authenticating, so IsInitialize reports false until the new
		// callback arrives.
		m_bInitialize = false;
		m_bInitSignin = false;
		
		DebugLog.Log("アクティブ");
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		
		DebugLog.Log("認証開始");
		Social.localUser.Authenticate(ProcessAuthentication);
	}
	
	// Google Cloud Messaging を設定
	public void InitNotificationServices()
	{
		_InitGcm();
	}
	
	// GCMトークンを返す
	public string GetNotificationToken()
	{
		return GCM.GetRegistrationId();
	}

	// Process the result of the user's authentication request. 
	void ProcessAuthentication(bool success)
	{
		// This flag is set on both outcomes: it means authentication has finished, not that it
		// succeeded.
		m_bInitialize = true;
		if (success)
		{
			DebugLog.Log("認証完了、Achievementsをチェックしています");
			m_bInitSignin = true;
			
			GlobalVariable.Instance.GetSystemData().accountID = GetSosialID();
			FacilityDataManager.Instance.SaveSystemData();

			DebugLog.Log("SocialID[" + GetSosialID() + "]");
		}
		else
		{
			DebugLog.Log("認証失敗");
			// On failure, an empty account ID is saved, which replaces any ID stored by an earlier
			// successful sign-in.
			GlobalVariable.Instance.GetSystemData().accountID = String.Empty;
			FacilityDataManager.Instance.SaveSystemData();
			
			m_bInitSignin = false;
		}
	}
	
	// 実績
	void ProcessLoadedAchievements (IAchievement[] achievements)
	{
		if(!m_bInitialize || !m_bInitSignin)
		{
			return;
		}
		
		if (achievements.Length == 0)
		{
			DebugLog.Log("エラー：Achievementsは見つかりませんでした。");
		}
		else
		{
			DebugLog.Log("取得：" + achievements.Length + " achievements");
		}
	}

	// バッジはリセット
	public void ResetBadge()
	{
	}
	
	// 実績UIを表示する
	public void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}

	// 実績完了を報告
	public void ReportProgress(Achieve eReportType)
	{
		string strAchieveID = string.Empty;
		
		// 初期化が完了していない場合は処理を終える
		if(!m_bInitialize || !m_bInitSignin)
		{
			return;
		}

		// The enum value is mapped to the Play Games achievement ID through AchievementManager.
		strAchieveID = AchievementManager.Instance.GetAchievementItem(eReportType).GetMobileID();
		DebugLog.Log("実績解除 -> " + strAchieveID);
		((PlayGamesPlatform)Social.Active).IncrementAchievement(strAchieveID, 100, ProcessReport);
	}
	
	// 実績の結果処理
	void ProcessReport (bool success)
	{
		if (success)
		{
			DebugLog.Log("報告成功");
		}
		else
		{
			DebugLog.Log("報告失敗");
		}
	}
	
	// Google Cloud Messaging を設定
	void _InitGcm()
	{
		string text;
		GCM.Initialize();
		
		GCM.SetErrorCallback((string errorId) => {
			DebugLog.Log("Error!!! " + errorId);
			GCM.ShowToast("Error!!!");
			text = "Error: " + errorId;
		});
		
		// メッセージ受信
		GCM.SetMessageCallback((Dictionary<string,object> table) => {
			DebugLog.Log("Message!!!");
			GCM.ShowToast("Message!!!");
			text = "Message: " + System.Environment.NewLine;
			foreach (string key in table.Keys) 
			{
				text += key + "=" + table[key] + System.Environment.NewLine;
			}
		});
		
		// 登録
		GCM.SetRegisteredCallback((string registrationId) => {
			DebugLog.Log("Registered!!! " + registrationId);
			GCM.ShowToast("Registered!!!");
			text = "Register: " + registrationId;
		});
		
		// 登録解除
		GCM.SetUnregisteredCallback((string registrationId) => {
			DebugLog.Log("Unregistered!!! " + registrationId);
			GCM.ShowToast("Unregistered!!!");
			text = "Unregister: " + registrationId;
		});
		
		// メッセージ削除
		GCM.SetDeleteMessagesCallback((int total) => {
			DebugLog.Log("DeleteMessages!!! " + total);
			GCM.ShowToast("DeleteMessaged!!!");
			text = "DeleteMessages: " + total;
		});
		
		// Registration is requested only after every callback is set, so the result of this call
		// goes to the handlers above.
		GCM.Register(SENDER_IDS);
	}

	void OnApplicationQuit()
	{
		DebugLog.Log("OnApplicationQuit");
		GoogleIAB.unbindService();
	}

	// 初期化されているかどうか
	public bool IsInitialize()
	{
		return m_bInitialize;
	}
	
	// サインインできているかどうか
	public bool IsSignin()
	{
		return m_bInitSignin;
	}
	
	// 認証しているかどうか
	public bool IsAuthenticated()
	{
		// This queries the platform directly, while IsSignin returns the flag cached by this
		// class.
		return ((PlayGamesPlatform)Social.Active).IsAuthenticated();
	}
	
	// ソーシャルIDを取得（署名なしで）
	public string GetSosialID()
	{
		// The ID comes from the platform only while the flag set by a successful authentication is
		// true.
		if(m_bInitSignin)
		{
			return ((PlayGamesPlatform)Social.Active).GetUserId();
		}

		return string.Empty;
	}
}
