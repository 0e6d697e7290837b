using UnityEngine;
using LitJson;

public class MyFox
{
	public enum LTV
	{
		COMPLETE_TUTORIAL = 0,
		FIRST_PURCHASE,
		REACH_LV5,
		MAX = 3,

		RESERVE_MAX = 50
	};

	private enum PLATFORM_ID
	{
		IOS = 0,
		ANDROID,
		ETC,
		MAX = 3
	};
	
	private class LtvData
	{
		private int	LtvIndex;
		private int	LtvIosId;
		private int	LtvAndroidId;
		private int	LtvEtcId;
		private bool	LtvSendOnceFlag;
		
		public LtvData( int index, int iosId, int androidId, int etcId, bool sendOnce )
		{
			LtvIndex				= index;
			LtvIosId				= iosId;
			LtvAndroidId			= androidId;
			LtvEtcId				= etcId;
			LtvSendOnceFlag		= sendOnce;
		}
		public int Index		{ get{ return LtvIndex;		} }
		public int Id
		{
			get
			{
#if UNITY_IOS
				return LtvIosId;
#else
				return LtvAndroidId;
#endif
			}
		}
		public bool IsSendOnce	{ get{ return LtvSendOnceFlag;	} }
	}
	
	private static readonly LtvData[] m_LtvData = 
	{
                new LtvData ( 0, 2937, 2944, -1, true ),
				new LtvData ( 1, 2938, 2945, -1, false ),
				new LtvData ( 2, 2939, 2946, -1, true ),
	};

	private static int[] m_LtvSendFlags = new int[(int)LTV.RESERVE_MAX];
	
	private static LtvData searchLtvDataByIndex( int index )
	{
		LtvData target = null;

		foreach( LtvData data in m_LtvData )
		{
			if( data.Index == index )
			{
				target = data;
				break;
			}
		}
		return target;
	}

	private static void save()
	{
		PlayerPrefs.SetString( "MyFoxData", JsonMapper.ToJson( m_LtvSendFlags ) );
		PlayerPrefs.Save();
	}

	private static void load()
	{
		string myFoxData = null;
		myFoxData = PlayerPrefs.GetString( "MyFoxData" );
		if ( !string.IsNullOrEmpty( myFoxData ) ) 
		{
			int[] readLtvData = JsonMapper.ToObject<int[]>( myFoxData );
			if ( readLtvData != null )
			{
				int loopCnt = Mathf.Min ( (int)LTV.RESERVE_MAX, readLtvData.Length );
				for( int i = 0;i < loopCnt;i++ )
				{
					m_LtvSendFlags[ i ] = readLtvData[ i ];
				}

				//ログ出力処理
				string tempStr = string.Empty;
				string tempStr2 = string.Empty;
				
				Debug.Log( "----- MyFox Load -----" );
				for( int i = 0;i < readLtvData.Length;i++ )
					tempStr = tempStr + readLtvData[ i ] + ",";
				
				for( int i = 0;i < m_LtvSendFlags.Length;i++ )
					tempStr2 = tempStr2 + m_LtvSendFlags[ i ] + ",";
				
				Debug.Log( tempStr );
				Debug.Log( tempStr2 );
				Debug.Log( "----------------------" );
				
			}
		}
	}

	#region interface

	static readonly bool foxUse = true;


	private static bool isPermitSendLtv( LTV index )
	{
		// ONCE送信フラグが立っていて、送信済みフラグが立っている場合は送信しない
		if( searchLtvDataByIndex( (int)index ).IsSendOnce )
		{
			if( m_LtvSendFlags[ (int)index ] != 0 )
			{
				Debug.Log ( "既に送信しています");
				return false;
			}
		}

		return true;
	}
	
	public static void initialize()
	{
		load();
	}

	// LTVを送信する
	public static void sendLtv( LTV index, string adId = null )
	{
		sendLtv ( index, null, 0, adId );
	}

	// LTVを送信する
	public static void sendLtv( LTV index, string sku, int price, string adId = null )
	{
		if( !foxUse )
			return;

		if( !isPermitSendLtv( index ) )
			return;

		if( sku != null )
		{
			FoxManager.Instance.addSkuParameter( sku );
			FoxManager.Instance.addPriceParameter( price.ToString() );
		}

		FoxManager.Instance.sendLtv( searchLtvDataByIndex( (int)index ).Id, adId );
		
		m_LtvSendFlags[ (int)index ] = 1;

		save();
	}

	public static void sendEventPurchase( string eventName, string itemName, double price, int quantity, string currency="JPY", string action = null, string label = null, string orderID = null, string sku = null )
	{
		if( !foxUse )
			return;
		
		if( eventName != null && itemName != null )
		{
			Debug.Log("MyFox sendEventPurchase");
			FoxManager.Instance.sendEventPurchase( eventName, action, label, orderID, sku, itemName, price, quantity, currency );
		}
	}
	#endregion

}
