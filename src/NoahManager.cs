/*
 * Wraps the NoahUnity.Noah SDK singleton with connection retries, a banner centred horizontally on
 * the screen, and offer and banner-wall screens. Initialize records whether the SDK is used and
 * makes the first connect; the connect, banner, offer and banner-wall methods return early when
 * that flag is false. Nothing here sets m_bConnect true except SetConnect, while ConnectRequest
 * retries up to CONNECT_MAX times before IsRequestEnd reports the wait over.
 */
using UnityEngine;

public class NoahManager : MonoBehaviour {

	readonly static bool noahUse = true;
	public readonly static string app_name = "HeroesFortress";
	public readonly static string consumer_key = "YOUR_NOAH_CONSUMER_KEY";
	public readonly static string secret_key = "YOUR_NOAH_SECRET_KEY";
	public readonly static string action_id = "YOUR_NOAH_ACTION_ID";
	public readonly static bool noahDebug = false;
	public static bool noahInitialize = false;
	public readonly static int CONNECT_MAX = 5;

	bool m_bConnect;
	int	m_iConnectCount;
	bool m_bRequestEnd;
	NoahUnity.Noah.BannerSize m_noahBannerSize;
	bool m_bBannnerFailure;

	protected static NoahManager instance;
	public static NoahManager Instance
	{
		get
		{			
			if( instance == null )
			{
				instance = ( NoahManager )GameObject.FindObjectOfType(typeof( NoahManager ) );

				if (instance == null)
					Debug.LogError("NoahManager Instance Error");
			}
			return instance;
		}
	}

	/// <summary>
	/// The tag count includes this object, so a second manager destroys itself. Banner size and
	/// retry budget are set here so they hold even before Initialize.
	/// </summary>
	void Awake()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("NoahManager");
		if( objs != null )
		{
			if(1 < objs.Length) {
				GameObject.Destroy(this.gameObject);
			}else{
				GameObject.DontDestroyOnLoad(this.gameObject);
			}
		}
		m_noahBannerSize = NoahUnity.Noah.BannerSize.SIZE_320x50;
		m_iConnectCount = CONNECT_MAX;

	}

	// アプリがアクティブになったか
	public void OnApplicationPause(bool flag) 
	{
		// On pause m_bConnect and m_bRequestEnd are cleared and the budget refilled, so later
		// ConnectRequest calls start again from five attempts.
		if (flag) 
		{
			//ポーズにする場合の処理
			m_bConnect = false;
			m_bRequestEnd = false;
			m_iConnectCount = CONNECT_MAX;
		}
		else 
		{
			//ポーズを中止にする場合の処理
		}	
	}
	
	//-------------------------------------------------------------------

	public void Initialize( bool bUse )
	{
		if( !noahUse )
			return;

		m_bConnect = false;
		m_bRequestEnd = false;
		m_iConnectCount = CONNECT_MAX;

		// When bUse is false the SDK is never contacted and IsRequestEnd reports true at once.
		noahInitialize = bUse;
		if( !noahInitialize )
			return;
		
		NoahUnity.Noah.Instance.SetDebugMode( noahDebug );
		NoahUnity.Noah.Instance.Connect( consumer_key, secret_key, action_id );
	}

	public void SetConnect( bool flag )		
	{ 
		m_bConnect = flag; 
	}

	public bool IsConnect()		
	{ 
		return m_bConnect; 
	}

	public bool ExistsOffer()
	{
		return  ( IsConnect() && NoahUnity.Noah.Instance.GetOfferFlag() );
	}

	public string GetNoahID()		
	{	
		return NoahUnity.Noah.Instance.GetNoahID();
	}

	public string GetGUID()
	{
		return GlobalVariable.Instance.GetPlayerGUID();
	}

	public void	SetGUID()
	{
		NoahUnity.Noah.Instance.SetGUID( GetGUID() );
	}

	public int GetRewardNum()
	{
		return NoahUnity.Noah.Instance.GetRewardNum();
	}

	public Vector2 GetBannerSize()
	{
		return NoahUnity.Noah.Instance.GetBannerSize( m_noahBannerSize );
	}

	/// <summary>
	/// True when the SDK is unused, once connected, or after ConnectRequest has spent its attempts,
	/// so a loop waiting on it always ends.
	/// </summary>
	public bool IsRequestEnd() 
	{ 
		if( !noahInitialize )
			return true;

		if( IsConnect() )
			return true;

		return m_bRequestEnd;
	}

	public void ConnectRequest()
	{
		if( !noahInitialize )
			return;

		// Each call spends one attempt: with CONNECT_MAX 5, calls one to five reconnect and the
		// sixth sets m_bRequestEnd instead.
		if( m_iConnectCount > 0 )
		{
			NoahUnity.Noah.Instance.Connect( consumer_key, secret_key, action_id );
			m_iConnectCount--;
		}
		else
		{
			m_bRequestEnd = true;
		}
	}
	
	/// <summary>
	/// Marks the failure and retries at once; ReBannerRequest retries again only while the flag is
	/// set.
	/// </summary>
	public void BannerFailure()
	{
		m_bBannnerFailure = true;
		ShowBannerView();
	}

	public void ReBannerRequest()
	{
		if( !noahInitialize )
			return;

		// The flag clears after each retry, so a later ReBannerRequest does nothing unless
		// BannerFailure sets it again.
		if( m_bBannnerFailure )
		{
			ShowBannerView();
			m_bBannnerFailure = false;
		}
	}

	// 申請が終われたら処理を行う事
	public void ShowBannerRequest()
	{
		if( !noahInitialize )
			return;

		m_bBannnerFailure = false;
		ShowBannerView();
	}

	public void CloseBannerRequest()
	{
		if( !noahInitialize )
			return;

		if( !noahUse )
			return;

		m_bBannnerFailure = false;

		NoahUnity.Noah.Instance.CloseBanner();
	}
	

	public void ShowBannerView()
	{

		if( !noahInitialize )
			return;

		if( !noahUse )
			return;

		// Nothing is shown unless the SDK reports a banner is available.
		if( !NoahUnity.Noah.Instance.GetBannerFlag() )
			return;

		// A 640x960 screen with a 320x50 banner gives x 160 and y 910.
		float x = ( Screen.width - GetBannerSize().x ) * 0.5f;
		float y = Screen.height - GetBannerSize().y;

		NoahUnity.Noah.Instance.ShowBannerView( m_noahBannerSize, x, y );
	}

	public void Offer()
	{
		if( !noahInitialize )
			return;

		if( !noahUse )
			return;

		if( !NoahUnity.Noah.Instance.GetOfferFlag() )
			return;

		// Define.MAIN_ORIENTATION is cast straight to the SDK orientation enum, so their numeric
		// values must match.
		NoahUnity.Noah.Instance.Offer( GetGUID(), (NoahUnity.Noah.Orientation)Define.MAIN_ORIENTATION );

	}


	public void BannerWall()
	{
		if( !noahInitialize )
			return;

		if( !noahUse )
			return;

		if( !NoahUnity.Noah.Instance.GetBannerWallFlag() )
			return;
		
		NoahUnity.Noah.Instance.BannerWall((NoahUnity.Noah.Orientation)Define.MAIN_ORIENTATION);
	}
}
