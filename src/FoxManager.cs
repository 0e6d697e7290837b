/*
 * Brackets app sessions for FoxPlugin and forwards conversion, lifetime-value, parameter and
 * purchase events to it, from a singleton that survives scene loads. The instance kept by Awake
 * starts a session, OnApplicationPause ends and restarts it, and OnApplicationQuit ends it. Start
 * sends one conversion at launch. The other public methods pass their arguments straight to
 * FoxPlugin, using fixed keys for SKU and price.
 */
using UnityEngine;

public class FoxManager : MonoBehaviour 
{
	////////////////////////////////////////////////////////////////////////////////

	protected static FoxManager instance;

	////////////////////////////////////////////////////////////////////////////////

	public static FoxManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (FoxManager)FindObjectOfType(typeof(FoxManager));
				if (instance == null) 
				{
					Debug.LogError("FoxManager Instance Error");
				}
			}
			return instance;
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		// Only the copy that remains the single tagged object starts a session. A duplicate
		// destroys itself without calling the plugin.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("FoxManager");
		if (objs != null)
		{
			if (objs.Length > 1)
			{
				Destroy(this.gameObject);
			}
			else
			{
				DontDestroyOnLoad(this.gameObject);

				Debug.Log("FoxManager Awake FoxPlugin.sendStartSession");
				FoxPlugin.sendStartSession();			
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	void OnApplicationPause(bool pause)
	{
		Debug.Log("FoxManager OnApplicationPause : " + pause);
		// Pausing ends the session and resuming starts a new one, so each foreground period is
		// reported as its own session.
		if (pause)
		{
			FoxPlugin.sendEndSession();
		}
		else
		{
			FoxPlugin.sendStartSession();
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	void OnApplicationQuit()
	{
		Debug.Log("FoxManager OnApplicationQuit");
		FoxPlugin.sendEndSession();
	}

	////////////////////////////////////////////////////////////////////////////////

	void Start()
	{
		Debug.Log("FoxManager Start");
		// Sends a conversion with a fixed string each time this component starts.
		FoxPlugin.sendConversion("com.example.heroesfortress://boot/android");
	}

	/////////////////////////////////////////////////////////////////////////
	// アクセス解析ツール「F.O.X」連携
	// 初回ログイン時のセグメント情報送信
	public void sendLtv(int cvId)
	{
		FoxPlugin.sendLtv(cvId);
	}

	/////////////////////////////////////////////////////////////////////////
	// アクセス解析ツール「F.O.X」連携(初回購入)
	// ClientManager.SegmentInfo.adIdの値が空の時は渡さずに呼び出して下さい。
	// ローカルで保持している値がnullだとエラーになります。
	public void sendLtv(int cvId ,string adId)
	{
		// A null adId is routed to the single-argument overload so that null is never passed on.
		if(adId == null)
		{
			FoxPlugin.sendLtv(cvId);
		}
		else
		{
			FoxPlugin.sendLtv(cvId , adId);
		}
	}

	/////////////////////////////////////////////////////////////////////////
	// アクセス解析ツール「F.O.X」連携
	// addParameterの中でsegmentInfoを送信に使用するかのフラグをオンにします。
	public void addParameter(string name ,string val)
	{
		FoxPlugin.addParameter(name,val);
	}

	/////////////////////////////////////////////////////////////////////////
	// アクセス解析ツール「F.O.X」連携(SKUを使っての送信)
	// パラメータの定数は_skuにしてあります。
	public void addSkuParameter(string sku)
	{
		// The value is sent as a string under the fixed key "_sku".
		FoxPlugin.addParameter( "_sku" , sku );
	}

	/////////////////////////////////////////////////////////////////////////
	// アクセス解析ツール「F.O.X」連携(価格を使っての送信)
	// パラメータの定数は_priceにしてあります。
	public void addPriceParameter(string price)
	{
		// The price is sent as a string under the fixed key "_price", not as a number.
		FoxPlugin.addParameter( "_price" , price );
	}
	 
	/////////////////////////////////////////////////////////////////////////
	// アクセス解析ツール「F.O.X」連携
	// イベント送信
	public void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
	{
		FoxPlugin.sendEventPurchase( eventName, action, label, orderId, sku, itemName, price, quantity, currency);
	}
}
