/*
 * Wraps Google Play in-app billing, through GoogleIAB, as an interface the caller polls. Request
 * methods such as PurchaseProduct clear the error state, raise a busy flag for their operation and
 * call GoogleIAB. The event methods later store results (item list, transaction data, error text)
 * and lower that flag, so callers poll the Is… getters and then read GetError, GetErrorString,
 * GetStoreItemList or GetTransactionData. QrpgStoreItem holds one queried product with its price
 * parsed to a number, and QrpgStoreTransactionData holds one completed purchase. Listing products
 * before purchasing lets the purchase handler find the item's price for analytics.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// QRPGストアアイテム
/// </summary>
public class QrpgStoreItem {
	private string	m_strProductID;		// 商品のプロダクトID
	private string	m_strName;			// アイテム名
	private string	m_strDesc;			// アイテム説明
	private string	m_strPrice;			// 金額
	/// <summary>
	/// Holds the number parsed from m_strPrice by the five-argument constructor. It stays 0 when
	/// nothing parses.
	/// </summary>
	private float	m_fPrice;			// 金額数値
	private string	m_strSymbol;		// 通貨記号

	/// <summary>
	/// Leaves the strings null and the price at 0.
	/// </summary>
	public QrpgStoreItem() {

	}

	/// <summary>
	/// Stores the store's strings unchanged and derives m_fPrice from the price text.
	/// </summary>
	public QrpgStoreItem( string productID, string name, string desc, string price, string symbol ) {
		m_strProductID = productID;
		m_strName = name;
		m_strDesc = desc;
		m_strPrice = price;
		m_strSymbol = symbol;
		m_fPrice = 0.0f;

		try {
			// Matches the first run of at least three characters that starts and ends with a digit
			// and has only digits or dots in between, such as "1200" or "0.99".
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex( "[0-9]+[0-9.]+[0-9]", System.Text.RegularExpressions.RegexOptions.IgnoreCase );
			// Thousands separators are stripped first so the match spans the whole number:
			// "¥1,200" becomes "¥1200", which matches "1200" and parses to 1200.
			string str = m_strPrice.Replace( ",", string.Empty );
			// When nothing matches or parsing fails, TryParse writes 0 to m_fPrice. A null price
			// makes Replace throw, and the empty catch absorbs that, which also leaves 0.
			float.TryParse( regex.Match( str ).Value, out m_fPrice );
		}
		catch {

		}
	}

	public string GetProductID() {
		return m_strProductID;
	}

	public string GetName() {
		return m_strName;
	}

	public string GetDescription() {
		return m_strDesc;
	}

	public string GetPrice() {
		return m_strPrice;
	}

	public float GetPriceNum() {
		return m_fPrice;
	}

	public string GetCurrency() {
		return m_strSymbol;
	}
}

/// <summary>
/// トランザクションデータ
/// </summary>
public class QrpgStoreTransactionData {
	private string	m_strProductID;						// 商品のプロダクトID
	private string	m_strBase64EncodedTransactionReceipt;	// レシート情報
	private string	m_strPurchaseData;					// 特殊文字でエスケープされたJSON文字列
	private string	m_strSignature;						// RSAデジタル署名

	public QrpgStoreTransactionData() {

	}

	/// <summary>
	/// Receipt form; the purchase data and signature stay null.
	/// </summary>
	public QrpgStoreTransactionData( string productID, string receipt ) {
		m_strProductID = productID;
		m_strBase64EncodedTransactionReceipt = receipt;
	}

	/// <summary>
	/// Google Play form, as built by purchaseSucceededEvent; the receipt stays null.
	/// </summary>
	public QrpgStoreTransactionData( string productID, string purchaseData, string signature ) {
		m_strProductID = productID;
		m_strPurchaseData = purchaseData;
		m_strSignature = signature;
	}
	
	public string GetProductID() {
		return m_strProductID;
	}

	public string GetReceipt() {
		return m_strBase64EncodedTransactionReceipt;
	}

	public string GetPurchaseData() {
		return m_strPurchaseData;
	}

	public string GetSignature() {
		return m_strSignature;
	}
}

/// <summary>
/// QRPGストアキット管理クラス
/// </summary>
public class QrpgStoreKitManager : MonoBehaviour {
	/// <summary>
	/// Set by Initialize and billingSupportedEvent and cleared by billingNotSupportedEvent. While
	/// it is false, all four request methods return without doing anything.
	/// </summary>
	private bool	m_bInitialize;						// 初期化フラグ
	private bool	m_bError;							// エラーフラグ
	private string	m_strErrorString;					// エラー文字列
    /// <summary>
    /// The list, purchase and consume busy flags are raised by their request methods and lowered by
    /// the matching success or failure events.
    /// </summary>
    private bool    m_bDownloadStoreItemListProc;   	// リスト取得処理中フラグ
	private bool	m_bPurchaseProductProc;				// 購入処理中フラグ	
	private bool	m_bRestoreProc;						// リストア処理中フラグ	
	private bool	m_bConsumePurchaseProc;				// コンシューム処理中フラグ

	private List<QrpgStoreItem>	m_pStoreItemList;			// 商品リスト
	private QrpgStoreTransactionData m_pStoreTranscationData;	// トランザクションデータ
	/// <summary>
	/// Filled by purchaseCompleteAwaitingVerificationEvent and read by purchaseSucceededEvent for
	/// its purchase data and signature. PurchaseProduct resets it to null.
	/// </summary>
	private purchaseCompleteClass m_pPurchaseComplete;		// 購入処理完了

	protected static QrpgStoreKitManager instance;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static QrpgStoreKitManager Instance {
        // Looks the manager up once with FindObjectOfType and caches it. If none exists, it logs
        // an error, returns null and searches again on the next access.
        get {
            if (instance == null) {
                instance = (QrpgStoreKitManager)FindObjectOfType(typeof(QrpgStoreKitManager));

                if (instance == null) {
                    DebugLog.LogError("StoreKitManager Instance Error");
                }
            }
            return instance;
        }
    }

    void Awake() {
        // 既にあるなら消えます。
        GameObject[] gos = GameObject.FindGameObjectsWithTag("QrpgStoreKitManager");
        // More than one object with this tag means this one is a duplicate. Destroy takes effect
        // at the end of the frame, so Initialize below still runs on the duplicate. The surviving
        // object persists across scene loads.
        if (gos.Length > 1) {
            Destroy(this.gameObject);
        } else {
            DontDestroyOnLoad(this.gameObject);
        }

		Initialize();
    }

	// ●●●●
	// 初期化
	// ●●●●

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize() {
		// Resets the shared state. The item list is replaced with a new instance, so lists
		// obtained earlier from GetStoreItemList stop receiving updates.
		m_bInitialize = true;
		m_bError = false;
		m_strErrorString = string.Empty;
		m_bDownloadStoreItemListProc = false;
		m_bPurchaseProductProc = false;
		m_bRestoreProc = false;
		m_pStoreItemList = new List<QrpgStoreItem>();
		m_pStoreTranscationData = null;

		// イベントリスナーの登録
		StoreKitEventListener storeKitEventListener = transform.FindChild("StoreKitEventListener").GetComponent<StoreKitEventListener>();
		storeKitEventListener.Initialize( this.gameObject );

		// イベントリスナーの登録
		GoogleIABEventListener googleIABEventListener = transform.FindChild("GoogleIABEventListener").GetComponent<GoogleIABEventListener>();
		googleIABEventListener.Initialize( this.gameObject );

		// Google App Keyの初期化
		{
			string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

			GoogleIAB.init( base64EncodedPublicKey );		
		}
	}
	
	// ●●●●
	// APIリクエスト
	// ●●●●

	/// <summary>
	/// キーに対応する商品情報を請求
	/// </summary>
	/// <param name="strProductItems">請求したい品目の登録済みキー配列</param>
	public void ListupProductData( string[] strProductItems ) {
		if ( false == m_bInitialize ) {
			return;
		}

		m_bError = false;
        // Lowered by queryInventorySucceededEvent or queryInventoryFailedEvent once GoogleIAB
        // answers.
        m_bDownloadStoreItemListProc = true;
        m_strErrorString = string.Empty;

		// strProductItems must not be null, because its Length is read here before the query.
		DebugLog.Log( "ListupProductData " + strProductItems.Length );
		for ( int i = 0; i < strProductItems.Length; ++i ) {
			DebugLog.Log( "item" + i + " " + strProductItems[ i ] );
		}

		// APIのリクエスト
		GoogleIAB.queryInventory( strProductItems );
	}
	
	/// <summary>
	/// 購入処理を実行
	/// </summary>
	/// <param name="productID">購入したい品目のキー</param>
	public void PurchaseProduct( string productID ) {
		if ( false == m_bInitialize ) {
			return;
		}

		m_bError = false;
		m_bPurchaseProductProc = true;
		m_strErrorString = string.Empty;

		DebugLog.Log( "PurchaseProduct [" + productID + "]" );
		// Cleared so that data from an earlier purchase cannot be paired with this one.
		// purchaseSucceededEvent needs purchaseCompleteAwaitingVerificationEvent to refill it
		// first.
		m_pPurchaseComplete = null;

		// APIのリクエスト(productIDで指定した商品の購入処理を行う)
		GoogleIAB.purchaseProduct( productID );
	}
	
	/// <summary>
	/// 消耗型の商品の消耗処理を実行
	/// </summary>
	/// <param name="productID">消費したい品目のキー</param>
	public void ConsumeProduct( string productID ) {
		if ( false == m_bInitialize ) {
			return;
		}

		m_bError = false;
		m_bConsumePurchaseProc = true;
		m_strErrorString = string.Empty;

		DebugLog.Log( "ConsumeProduct [" + productID + "]" );

		// 商品を開放する。
		GoogleIAB.consumeProduct( productID );
	}

	/// <summary>
	/// 現在所持している購入済みの商品を復元
	/// </summary>
	public void RestoreData() {
		if ( false == m_bInitialize ) {
			return;
		}

		m_bError = false;
		// Only the state that IsProcessRestore reports changes here; this method makes no
		// GoogleIAB call.
		m_bRestoreProc = true;
		m_strErrorString = string.Empty;
	}

	// ●●●●
	// イベント通知
	// ●●●●	
	/// <summary>
	/// アプリケーション内課金による購入処理が利用できる
	/// </summary>
	public void billingSupportedEvent() {
		m_bInitialize = true;
	}

	/// <summary>
	/// アプリケーション内課金による購入処理が利用できない
	/// </summary>
	public void billingNotSupportedEvent() {
		// Turns off all four request methods and sets the error flag.
		m_bInitialize = false;
		m_bError = true;
	}

	/// <summary>
	/// 商品リスト取得完了
	/// </summary>
	/// <param name="data">ストアの商品リスト一覧</param>
	public void queryInventorySucceededEvent( queryInventoryClass data ) {
		// Clears the list in place rather than replacing it, so a reference from GetStoreItemList
		// sees the new contents. Only products from the latest query remain.
		m_pStoreItemList.Clear();

		DebugLog.Log( "queryInventorySucceededEvent num[" + data.skus.Count + "]" );
		for( int i = 0; i < data.skus.Count; ++i ) {
			// Copies each returned SKU's ID, title, description, price text and currency code into
			// a QrpgStoreItem, whose constructor parses the price.
			QrpgStoreItem item = new QrpgStoreItem( data.skus[ i ].productId, data.skus[ i ].title, data.skus[ i ].description, data.skus[ i ].price, data.skus[ i ].priceCurrencyCode );

			m_pStoreItemList.Add( item );	
		}

		m_bError = false;
        m_bDownloadStoreItemListProc = false;
	}
	
	/// <summary>
	/// 商品リスト取得に失敗。
	/// </summary>
	/// <param name="error">エラーメッセージ</param>
	public void queryInventoryFailedEvent( string error ) {
		m_bError = false;
        m_bDownloadStoreItemListProc = false;
        // Keeps the error text for GetErrorString and drops the busy flag so that a poller stops
        // waiting.
        m_strErrorString = error;

		DebugLog.Log( "queryInventoryFailedEvent" );
	}

	/// <summary>
	/// 購入処理完了
	/// </summary>
	/// <param name="purchase">購入した商品情報</param>
	private void purchaseSucceededEvent( GooglePurchase purchase ) {
		// 購入済み
		if ( GooglePurchase.GooglePurchaseState.Purchased == purchase.purchaseState ) {
			// トランザクションデータ取得
			m_pStoreTranscationData = new QrpgStoreTransactionData( purchase.productId, m_pPurchaseComplete.purchaseData, m_pPurchaseComplete.signature );

			// The transaction data above is built from m_pPurchaseComplete, so the
			// awaiting-verification event must already have stored this purchase's data. Only the
			// Purchased state ends the busy phase this way.
			m_bError = false;
			m_bPurchaseProductProc = false;

			// ストアリストから情報検索
			QrpgStoreItem pStoreItem = null;
			// Searches the last queried list in order for the first item with the same product ID.
			// If products were never listed, nothing is found and the analytics below are skipped,
			// but the transaction data is still kept.
			for ( int i = 0; i < m_pStoreItemList.Count; ++i ) {
				if ( 0 == m_pStoreItemList[ i ].GetProductID().CompareTo( purchase.productId ) ) {
					pStoreItem = m_pStoreItemList[ i ];
					break;
				}
			}

			// 対象が見つかった
			if ( null != pStoreItem ) {
				// ログ送信
				MyFox.sendLtv( MyFox.LTV.FIRST_PURCHASE, "", (int)pStoreItem.GetPriceNum(), null );
				
				//MF購入データログ
				MyFox.sendEventPurchase(
					"Purchase",
					pStoreItem.GetName(),
					pStoreItem.GetPriceNum(),
					1,
					pStoreItem.GetCurrency()
					);
				// FB,MAT購入データログ送信
				if (GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.English) {
					// Facebook and MAT events are sent only when the system language is not
					// English. The LTV call above casts the price to int, so 0.99 becomes 0 and
					// 1200.0 becomes 1200, while these calls receive the full float.
					FacebookManager.Instance.LogEvent("Purchase");
					FacebookManager.Instance.LogPurchase(pStoreItem.GetPriceNum(), pStoreItem.GetCurrency());

					MatManager.Instance.Send("Purchase", pStoreItem.GetPriceNum(), pStoreItem.GetCurrency());
				}
			}
		}
		// 取消
		else if ( ( GooglePurchase.GooglePurchaseState.Refunded == purchase.purchaseState ) ||
		          ( GooglePurchase.GooglePurchaseState.Canceled == purchase.purchaseState ) ) {
			// A refunded or canceled purchase ends the busy phase with the error flag set. Any
			// other state leaves m_bPurchaseProductProc true.
			m_bError = true;
			m_bPurchaseProductProc = false;
		}

		DebugLog.Log( "purchaseSucceededEvent" );		
	}

	/// <summary>
	/// 購入処理に失敗。
	/// </summary>
	/// <param name="error">エラーメッセージ</param>
	private void purchaseFailedEvent( string error ) {
		m_bError = true;
		m_bPurchaseProductProc = false;
		m_strErrorString = error;

		DebugLog.Log( "purchaseFailedEvent" );
	}

	private void purchaseCompleteAwaitingVerificationEvent( purchaseCompleteClass data ) {
		// Held until purchaseSucceededEvent copies its purchaseData and signature into the
		// transaction data.
		m_pPurchaseComplete = data;

		DebugLog.Log( "purchaseCompleteAwaitingVerificationEvent" );
	}

	/// <summary>
	/// 消費処理に成功
	/// </summary>
	/// <param name="purchase">購入した商品情報</param>
	private void consumePurchaseSucceededEvent( GooglePurchase purchase ) {
		// Only the flags change; the consumed purchase's details are not stored.
		m_bError = false;
		m_bConsumePurchaseProc = false;
	}

	/// <summary>
	/// 消耗処理に失敗。
	/// </summary>
	/// <param name="error">エラーメッセージ</param>
	private void consumePurchaseFailedEvent( string error ) {
		m_bError = true;
		m_bConsumePurchaseProc = false;
		m_strErrorString = error;

		DebugLog.Log( "consumePurchaseFailedEvent" );
	}

	// ●●●●
	// ストア情報取得
	// ●●●●
	/// <summary>
    /// エラー状態を取得します
	/// </summary>
	/// <returns>エラー状態</returns>
    public bool GetError() {
        return m_bError;
    }

	/// <summary>
	/// エラー文字列を取得します
	/// </summary>
	/// <returns>エラー文字列</returns>
    public string GetErrorString() {
        return m_strErrorString;
    }

	/// <summary>
    /// リスト取得処理実行状態を取得します
	/// </summary>
	/// <returns>リスト取得処理実行状態</returns>
	public bool IsProcessDownloadingStoreItemList() {
		return m_bDownloadStoreItemListProc;
	}

	/// <summary>
	/// ストアアイテムリストを取得します
	/// </summary>
	/// <returns>ストアアイテムリスト</returns>
    public List<QrpgStoreItem> GetStoreItemList() {
        // Returns the live list, not a copy. Each successful inventory query clears and refills
        // it.
        return m_pStoreItemList;
    }
	
	/// <summary>
	/// 購入処理実行状態を取得します
	/// </summary>
	/// <returns>購入処理実行状態</returns>
    public bool IsProcessPurchaseProduct() {
        return m_bPurchaseProductProc;
    }

	/// <summary>
	/// トランザクションデータを取得します
	/// </summary>
	/// <returns>トランザクションデータ</returns>
    public QrpgStoreTransactionData GetTransactionData() {
        // Null until a purchase reaches the Purchased state. After that it holds the most recent
        // such purchase until Initialize runs again.
        return m_pStoreTranscationData;
    }

	/// <summary>
	/// コンシューム処理実行状態を取得します
	/// </summary>
	/// <returns>コンシューム処理実行状態</returns>
    public bool IsConsumePurchaseProduct() {
        return m_bConsumePurchaseProc;
    }

	/// <summary>
	/// リストア処理実行状態を取得します
	/// </summary>
	/// <returns>リストア処理実行状態</returns>
    public bool IsProcessRestore() {
        return m_bRestoreProc;
    }
}
