using UnityEngine;


/*!
 * @brief Mobile App Tracking 解析
 * @par 使用方法
 * Initialize を呼んだ後に、Send を使用して、アクションを送ってください。
 */ 
public class MatManager : MonoBehaviour {


	private string MAT_ADVERTISER_ID;		//!< 固定
	private string MAT_CONVERSION_KEY;		//!< 固定
	private string MAT_PACKAGE_NAME;		//!< パッケージ名
	private bool m_bDebugMode;				//!< デバックモードを使用するか？
	private bool m_bInitialize;				//!< 初期化が済んでいるかどうか？
	
	protected static MatManager instance = null;	//!< シングルトン化

	/*!
	 * @brief インスタンスを取得します。
	 */
	public static MatManager Instance{
		get{	if (instance == null) {
				instance = (MatManager) FindObjectOfType(typeof(MatManager));
				if (instance == null) {
					Debug.LogError("MatManager Instance Error");  
				}
			}
			return instance;
		}
	}

	/*!
	 * @brief 初期化
	 */
	void Awake () {
		{
			GameObject[] objlist;	 
			objlist = GameObject.FindGameObjectsWithTag ("MatManager");	 
	
			// The newer duplicate destroys itself and returns early, so it never sets the
			// identifiers below.
			if(objlist != null){
				if(objlist.Length > 1){
					Destroy(gameObject);
					return;
				}
				DontDestroyOnLoad(gameObject);
			}
		}
		MAT_ADVERTISER_ID	= "YOUR_MAT_ADVERTISER_ID";		
		MAT_CONVERSION_KEY	= "YOUR_MAT_CONVERSION_KEY";		
		MAT_PACKAGE_NAME	= "com.example.HeroesFortress";

		print("Awake called: "+MAT_ADVERTISER_ID);
	}
	
	/*!
	 * @brief 初期化
	 */
	public void Initialize(){
		// Init must come first; package name, delegate and debug mode are set on the already
		// initialised binding.
		MATBinding.Init (MAT_ADVERTISER_ID, MAT_CONVERSION_KEY);
		MATBinding.SetPackageName (MAT_PACKAGE_NAME);

		MATBinding.SetDelegate(true);	//true にしなきゃdidSucceedWithDataやdidfailwitherrorが使えない。
		MATBinding.SetDebugMode (m_bDebugMode);
		// Session measurement starts only here, so nothing is reported until Initialize is called.
		MATBinding.MeasureSession();	//測定の起点となる関数

		// Set last so Send stays a no-op until every setup call above has run; Release clears it
		// again.
		m_bInitialize = true;
	}

	/*!
	 * @brief 開放処理
	 */
	public void Release() {
		// もう使われないので、初期化を解除しておく
		m_bInitialize = false;
	}
	
	/*!
	 * @brief アクション発動を送る
	 * @param eventID 送るアクションID
	 */
	public void Send(string eventID){
	
		// 初期化が済んでいない場合は、解析禁止
		if (!m_bInitialize) return;

		MATBinding.MeasureAction(eventID);
	}

	/*!
	 * @brief アクション発動を送る
	 * @param eventID 送るアクションID
	 */
	public void Send(string eventID, double revenue, string currency="USD")
	{
		// 初期化が済んでいない場合は、解析禁止
		if (!m_bInitialize) return;

		// The event ID is also passed as the final argument; currency defaults to USD when not
		// given.
		MATBinding.MeasureActionWithRevenue(eventID, revenue, currency, eventID);
	}
}
