/*
 * Runs the title scene as a per-frame state machine in Update. The scene moves through startup,
 * optional SNS sign-in, the usage-policy and notice screens, language choice and name entry for a
 * new player, and server registration or login. It then sends any stored purchase receipt,
 * downloads the player's save data, caches facility models, and finally loads the "MapEditor"
 * scene. Screen changes go through a shared fade step: a caller stores the screen to show next in
 * m_eFadeState and sets m_eState to FadeInit. Server work is a second state machine,
 * _ServerConnectProc, which polls one NetworkManager connection at a time held in m_pConnectInfo.
 * The nested Result classes turn each reply's JSON into typed fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;                    // ローカルフォルダにアクセス
using LitJson;						// JSON変換用

public class TitleManager : MonoBehaviour {
	//-------------------------------
	// private クラス
	//-------------------------------
	//----------------------------------
	// 設定ファイル
	private class ConfigInfo
	{
		/// <summary>
		/// Deserialized by LitJson from the "gameconfig" object of the login reply. The blue, red
		/// and gold groups are copied one for one into the per-type slime settings of
		/// GlobalVariable by _ServerLoginProc.
		/// </summary>
		public int iSlimeInterval = 3;			// スライム発生間隔
		public string sNoticeUrl = null;		// お知らせ画面用URL
		public float dSlimeEncount;				// スライムの出にくさ
		public float iSlimeGarnestone;			// スライムを捕まえた時にもらえるエナジー
		public int iSlimeMax;					// 1度に沸くスライムの最大数

		public int iRedSlimeInterval = 3;		// スライム発生間隔
		public float dRedSlimeEncount;			// スライムの出にくさ
		public float iRedSlimeGarnestone;		// スライムを捕まえた時にもらえるエナジー
		public int iRedSlimeMax;				// 1度に沸くスライムの最大数

		public int iGoldSlimeInterval = 3;		// スライム発生間隔
		public float dGoldSlimeEncount;			// スライムの出にくさ
		public float iGoldSlimeGarnestone;		// スライムを捕まえた時にもらえるエナジー
		public int iGoldSlimeMax;				// 1度に沸くスライムの最大数

		public float dBreakRushGarnestone;		// ラッシュ攻撃発動の時に減らすエナジー

		/// <summary>
		/// Boost values, one per facility level item. _LoadModel indexes them by level item, so
		/// each array needs at least as many entries as the matching facility has level items.
		/// </summary>
		public int[] iBoostManaPonp = null;
		public int[] iBoostGoldPit = null;
		public int[] iBoostBraveTavern = null;
		public int[] iBoostHeroBase = null;

		/// <summary>
		/// Pre-sizes each boost array to 20 entries. If a reply holds its own array, the
		/// deserializer supplies that array in place of these.
		/// </summary>
		public ConfigInfo()
		{
			iBoostManaPonp = new int[20];
			iBoostGoldPit = new int[20];
			iBoostBraveTavern = new int[20];
			iBoostHeroBase = new int[20];
		}
	}

	//----------------------------------
	// 特別イベント周りの情報
	private class SpecialMapInfo
	{
		/// <summary>
		/// Taken from the "specialmapinfo" object of the login reply. The dates are DateTime binary
		/// values sent as strings and the two multipliers are numeric strings. _ServerLoginProc
		/// parses them with TryParse and falls back to defaults when parsing fails.
		/// </summary>
		public int iVer = 0;			// バージョン. 数字が大きいほど情報更新がある事
		public string StartDate = null;	// 開始日時
		public string EndDate = null;	// 終了日時
		public string dSinglePlayWin = null;		// 倍率(勝ち)
		public string dSinglePlayLoss = null;		// 倍率(負け)
	}

	//--------------------------------
	// アイテム個別の時限用
	private class ItemLimitTime
	{
		/// <summary>
		/// One entry of the login reply's "iteminfo" list. _LoadModel turns StartDate and EndDate
		/// (DateTime binary values as strings) into a limit time for the facility in Itemid.
		/// </summary>
		public FacilityType Itemid;		// 対象アイテムID
		public string StartDate = null;	// 開始日時
		public string EndDate = null;	// 終了日時
	}

	//-------------------------------
	// サーバーレスポンス
	private class ResultRegist : ResultBase
	{
		public string registnum;
		public string uid;

		/// <summary>
		/// Deserializes the inherited raw JSON text into a fresh instance and copies each field
		/// onto this one, so the caller's object ends up populated. A malformed reply throws here,
		/// and _SeverRegistProc catches that.
		/// </summary>
		protected override void _LoadFromJsonString()
		{
			TitleManager.ResultRegist obj = JsonMapper.ToObject<TitleManager.ResultRegist>(data);
			this.result = obj.result;
			this.code = obj.code;
			this.registnum = obj.registnum;
			this.uid = obj.uid;
		}
	}

	private class ResultLogin : ResultBase
	{
		public string sid;
		public string uid;
		public string pid;

		public string battle;
		public string battle_expected;

		public string shield;
		public string shield_expected;

		/// <summary>
		/// Passed straight to GlobalVariable.SetDefenseInfo without any checking.
		/// </summary>
		public ServerDefenseInfo defense;

		/// <summary>
		/// Dereferenced without a null check in _ServerLoginProc, so a successful login reply must
		/// contain "gameconfig".
		/// </summary>
		public ConfigInfo gameconfig;

		public string time;
		public int forcenotice;

		public SpecialMapInfo specialmapinfo;
		/// <summary>
		/// May be null when the reply has no "iteminfo". _ServerLoginProc then keeps an empty list
		/// so _LoadModel can still iterate it.
		/// </summary>
		public List<ItemLimitTime> iteminfo;

		public string countdate = null;		///< ランキング報酬ダイアログ日付
		public string totalranknow = null;	///< 総合ランク(現在)
		public string totalrankold = null;	///< 総合ランク(前回)
		public string periodranknow = null;	///< 週間ランク(現在)
		public string periodrankold = null;	///< 週間ランク(前回)

		/// <summary>
		/// Maintenance window bounds, parsed as DateTime binary values only when a login fails with
		/// code "9000".
		/// </summary>
		public string from;
		public string to;

		protected override void _LoadFromJsonString()
		{
			TitleManager.ResultLogin obj = JsonMapper.ToObject<TitleManager.ResultLogin>(data);
			this.result = obj.result;
			this.code = obj.code;
			this.sid = obj.sid;
			this.uid = obj.uid;
			this.pid = obj.pid;
			this.battle = obj.battle;
			this.battle_expected = obj.battle_expected;
			this.shield = obj.shield;
			this.shield_expected = obj.shield_expected;
			this.defense = obj.defense;
			this.gameconfig = obj.gameconfig;
			this.time = obj.time;
			this.forcenotice = obj.forcenotice;
			this.specialmapinfo = obj.specialmapinfo;
			this.iteminfo = obj.iteminfo;
			this.countdate = obj.countdate;
			this.totalranknow = obj.totalranknow;
			this.totalrankold = obj.totalrankold;
			this.periodranknow = obj.periodranknow;
			this.periodrankold = obj.periodrankold;
			this.from = obj.from;
			this.to = obj.to;
		}
	}

	/// <summary>
	/// Reply to the receipt upload. _SendReceiptProc only checks the code, so the crystal counts
	/// are parsed but not used in this class.
	/// </summary>
	private class ResultSendReceipt : ResultBase
	{
		/// <summary>
		/// The three crystal counts are copied from the reply alongside result and code.
		/// </summary>
		public int crystal;
		public int freecrystal;
		public int paycrystal;

		protected override void _LoadFromJsonString()
		{
			TitleManager.ResultSendReceipt obj = JsonMapper.ToObject<TitleManager.ResultSendReceipt>(data);
			this.result = obj.result;
			this.code = obj.code;
			this.crystal = obj.crystal;
			this.freecrystal = obj.freecrystal;
			this.paycrystal = obj.paycrystal;
		}
	}

	//-------------------------------
	// サーバー送信データ
	public class _payment_verify_app_store_send_info
	{
		/// <summary>
		/// LitJson uses public field names as JSON keys, so renaming any field in these send types
		/// changes what the server receives.
		/// </summary>
		public string receipt;
	}

	public class _payment_verify_play_signature_send_info
	{
		public string signed_data;
		public string signature;
	}

	/// <summary>
	/// Body of the "login" request, serialized to JSON by _ServerLoginMain.
	/// </summary>
	private struct _login_send_info
	{
		public string pushdeviceid;
		public string snsid;

		public string language;
		/// <summary>
		/// Set to a fixed integer in _ServerLoginMain rather than read from the running app.
		/// </summary>
		public int appversion;
		public string ticket_data;
	}

	/// <summary>
	/// Body of the "regist" request. _SeverRegist fills platformtype and arealocate as numeric
	/// strings and sName as Base64 text.
	/// </summary>
	private struct _regist_send_info
	{
		public string platformtype;
		public string arealocate;
		public string sName;
		public string onlineid;
	}

	/// <summary>
	/// Steps of the server sequence driven by _ServerConnectProc and the Wait state. For a
	/// returning player the order is None, Login, TitleLoad, optional SendRecipt, End; then
	/// PlayerData, LoadModel and End again once the Wait screen is shown.
	/// </summary>
	enum ServerProcState
	{
		None = 0,
		Regist,
		Login,
		TitleLoad,
		SendRecipt,
		PlayerData,
		LoadModel,
		End,
	};

	/// <summary>
	/// Screen states of the Update switch. FadeInit, Fade and FadeIn form a shared transition that
	/// ends in whichever state m_eFadeState holds.
	/// </summary>
	enum State
	{
		None = 0,		// 初期化
		Logo,
		Policy,
		MinorMes,
		SelectLang,
		Installation,
		CheckNameDialog,
		
		Load,
		SnsLogin,
		SnsLoginWait,

		ServerProc,		// サーバー処理

		Wait,			// ウエイト
		FadeInit,
		Fade,
		FadeIn,
		DebugFileLoad,
		SnsBtnLogin,
		SnsBtnFadeWait,
		Erase,		// データ削除

		Error,			// エラー
		ErrorWait,

		End,
	};
	
	/// <summary>
	/// Opened by PolicyBtn through GlobalVariable.ShowBrowser: the _JP value when the language is
	/// Japanese, the _US value otherwise.
	/// </summary>
	private string m_sSmartPhonePolicyURL_JP = "http://policy.example/game/documents/index.html";
	private string m_sSmartPhonePolicyURL_US = "http://policy.example/game/eng/documents/index.html";

	// レシート送信で成功扱いにする結果コード
	private static readonly string[] m_sPayResultCodes = new string[] {
		"0160", "0161", "0162", "0163", "0164", "0165", "0166", "0167", "0168", "0169",
		"0170", "0171", "0172", "0000", "9900" };

	//-------------------------------
	// private メンバ変数
	//-------------------------------
    private FadeManager m_pFadeMng;
    /// <summary>
    /// Connection handle of the request in flight. Registration, login and receipt sending all
    /// overwrite it, so only one of them can be awaited at a time. Receipt replies count as
    /// accepted only when their code appears in m_sPayResultCodes.
    /// </summary>
    private NetworkManager m_pNetMng;
    private ConnectionInfo m_pConnectInfo;
    private InputManager m_pInputMng;
    private NgWordManager m_pNgWordManager;
    /// <summary>
    /// Consecutive failed login replies. The fourth failure stops retrying and shows the error
    /// dialog.
    /// </summary>
    private int m_iRetryCount;
    private bool m_bRetryWait;
    private int m_iRetryWaitTime;
    /// <summary>
    /// m_eState is the active screen. m_eFadeState is the screen to enter after the fade sequence.
    /// m_eBackState is where SnsBtnLogin returns if a manual sign-in fails.
    /// </summary>
    private State m_eState;
    private State m_eBackState;
    private State m_eFadeState;
    private ServerProcState m_eServerProcState;
    /// <summary>
    /// False while the title texture is being set. The TitleLoad server step waits until it is true
    /// again.
    /// </summary>
    private bool m_bTitleLoading;
    private GameObject m_pAnchorObj;
    private GameObject m_pTitleSplashObj;
    private GameObject m_pTouchStart;
    private GameObject m_pLoadingLabel;
    private GameObject m_pLoginLoadingLabel;

	// アセットバンドルのロード時に使用
	private GameObject m_pLoadingBarObj;
	private UISlider m_pLoadingBar;
    private UILabel m_pLoadingBarLabel;
	/// <summary>
	/// Denominator of the loading-bar percentage in AssetBundleLoadComplete.
	/// </summary>
	private int m_iLoadingCount;
    private GameObject m_pMessageBox;
    private GameObject m_pDebugFileLoadBtn;
    private GameObject m_pDebugFileLoadWindow;	
    private UILabel m_pNameLabel;
    private GameObject m_pNameWindow;
    private UILabel m_pAppVer;
    private UILabel m_pUserID;
    private GameObject m_pSplashLogoObj;
    private GameObject m_pMessageObj;
	private GameObject m_pUserPolicyObj;
	private GameObject m_pPolicyPageObj;
	private GameObject m_pCheckPageObj;
    private GameObject m_pErrorMesObj;
    private bool m_iTutorial;
    private bool m_bRegistFlag;
    /// <summary>
    /// Frame countdown for the Logo, MinorMes and Erase states. FadeIn resets it to 90 on every
    /// arrival.
    /// </summary>
    private int m_iCount;
    /// <summary>
    /// Set by SetNameBtn once a name passes validation; the Installation state reacts on its next
    /// update.
    /// </summary>
    private bool m_bSetName;
    /// <summary>
    /// When false, FadeInit skips the fade-out and Fade jumps straight to the target state. Fade
    /// sets it true for the screens it sets up itself.
    /// </summary>
    private bool m_bFade;
    /// <summary>
    /// Counts polls of an unfinished request. Past 60 the "connecting" panel is shown once, and
    /// m_bConnectingLabel stops it being shown again.
    /// </summary>
    private int m_iConnectingTime;
    private bool m_bConnectingLabel;
    private GameObject m_pSnsLoginBtn;
    private TouchScreenKeyboard m_pKeyboard;
    private DefenseMenuManager m_pDefenseMng;
    /// <summary>
    /// Countdown of the Wait screen (150) and of ErrorWait (90), decremented once per update.
    /// </summary>
    private int m_iTitleWaitTime;

	// NPCデータ設定用
	private List<GameObject> m_pIconObjectList;

	private string facebookURL_JP = "http://www.facebook.com/examplegame";
	private string facebookURL_US = "https://www.facebook.com/examplegame.us";

	// ロード中シーン
	private AsyncOperation m_pAsyncLoadScene;					// ロード中シーンの進捗状態
	private PlayerSaveDataDownloadProc m_pPlayerSaveDataDownloadProc;	// セーブデータロード用
	/// <summary>
	/// Counts polls spent waiting for NoahManager in _ServerLoginProc. The login reply is processed
	/// anyway after 150 polls.
	/// </summary>
	private int m_iNoahReqCount;								// NOAH 用リクエストタイムカウント

	// 通信関連
	private List<ItemLimitTime> m_pItemLimitTimeList;			// 特別アイテム受信用

	/// <summary>
	/// Copies of the login reply's boost arrays. They stay null when the reply has none, and
	/// _LoadModel then leaves that facility's values alone.
	/// </summary>
	private int[] m_iBoostManaPonp = null;
	private int[] m_iBoostGoldPit = null;
	private int[] m_iBoostBraveTavern = null;
	private int[] m_iBoostHeroBase = null;

	//-------------------------------
	// private メソッド
	//-------------------------------
	void Awake()
    {
		// Every later lookup of UI objects starts from this anchor, so Initialize has to run after
		// Awake.
		m_pAnchorObj = GameObject.Find("UI/Camera/Anchor");

		// アンドロイドナビゲーションバーを非表示.
		GlobalVariable.Instance.SetAndroidNavigationBar(false);

		// 乱数の初期化
		int iSeed = GlobalVariable.Instance.GetNowTime().Millisecond;
		// Seeds from the current millisecond. When that is zero, day times month is used, so 15
		// March gives 15 × 3 = 45.
		iSeed = ( iSeed != 0 ) ? iSeed : ( GlobalVariable.Instance.GetNowTime().Day * GlobalVariable.Instance.GetNowTime().Month );
		GlobalVariable.Instance.SetSeedValue( iSeed );

		// スタートのフェードリクエスト
		FadeManager.Instance.StartBlackFadeOut(0.0f);
		
		// デバイス情報の確認
		if ( Singleton<AndroidDeviceInfo>.Instance == null )
		{
			DebugLog.LogWarning(">AndroidDeviceInfo is NULL.");
		}
	}

	/// 初期化処理
    public void Initialize()
    {
		// 今回起動時のバッチ処理削除
		SocialManager.Instance.ResetBadge ();

        // マネージャーの定義
        m_pFadeMng = FadeManager.Instance;
        m_pNetMng = NetworkManager.Instance;
        m_pInputMng = InputManager.Instance;
		m_pNgWordManager = new NgWordManager();
		m_pNgWordManager.Initialize();

        // ローディングオブジェの取得
        m_pTitleSplashObj = m_pAnchorObj.transform.FindChild("TitleSplash").gameObject;
        m_pTouchStart = m_pTitleSplashObj.transform.FindChild("TouchStart").gameObject;
        m_pLoadingLabel = m_pTitleSplashObj.transform.FindChild("Loading").gameObject;
		m_pLoadingBarObj = m_pTitleSplashObj.transform.FindChild("Bar").gameObject;
        m_pLoginLoadingLabel = m_pAnchorObj.transform.FindChild("LoadingPanel").gameObject;

        // ローディングバーの取得
        m_pLoadingBar = m_pLoadingBarObj.GetComponent<UISlider>();
        m_pLoadingBarLabel = m_pLoadingBar.transform.FindChild("Label").GetComponent<UILabel>();
        m_pLoadingBarLabel.text = string.Empty;

        // ローディング画面の初期化
        m_pTitleSplashObj.SetActive(false);
        m_pTouchStart.SetActive(false);
        m_pLoadingLabel.SetActive(false);
		m_pLoadingBarObj.SetActive(false);
        m_pLoginLoadingLabel.SetActive(false);

        // メッセージブロック
        m_pMessageBox = m_pAnchorObj.transform.FindChild("MessageBox").gameObject;
        m_pMessageBox.SetActive(false);

		// Debugファイルロードブロック
        m_pDebugFileLoadBtn = m_pAnchorObj.transform.FindChild("DebugLoadBtn").gameObject;
        m_pDebugFileLoadWindow = m_pAnchorObj.transform.FindChild("DebugWindow").gameObject;        
        m_pDebugFileLoadBtn.SetActive(false);
        m_pDebugFileLoadWindow.SetActive(false);

        // 名前入力ウィンドウブロック
        m_pNameWindow = m_pAnchorObj.transform.FindChild("NameWindow").gameObject;
        m_pNameWindow.SetActive(false);
        m_pNameLabel = m_pNameWindow.transform.FindChild("NameWindow/label").GetComponent<UILabel>();

        m_pSplashLogoObj = m_pAnchorObj.transform.FindChild("SplashLogo").gameObject;
        m_pSplashLogoObj.SetActive(false);

        m_pMessageObj = m_pAnchorObj.transform.FindChild("Message").gameObject;
        m_pMessageObj.SetActive(false);

		m_pUserPolicyObj = m_pAnchorObj.transform.FindChild("UserPolicy").gameObject;
		m_pPolicyPageObj = m_pUserPolicyObj.transform.FindChild("PolicyPage").gameObject;
		m_pCheckPageObj = m_pUserPolicyObj.transform.FindChild("CheckPage").gameObject;
		m_pUserPolicyObj.SetActive(false);
		
		// エラーメッセージ
		m_pErrorMesObj = m_pAnchorObj.transform.FindChild("ErrorMessage").gameObject;
		m_pErrorMesObj.SetActive(false);
        
        GameObject pSns = m_pAnchorObj.transform.FindChild("SnsContainer").gameObject;
        pSns.SetActive(true);
        m_pSnsLoginBtn = m_pAnchorObj.transform.FindChild("SnsContainer/Btn").gameObject;
        m_pSnsLoginBtn.SetActive(false);
		
		// 情報
		m_pAppVer = m_pAnchorObj.transform.FindChild("TextContainer/String/AppVer").gameObject.GetComponent<UILabel>();
        m_pUserID = m_pAnchorObj.transform.FindChild("TextContainer/String/UserID").gameObject.GetComponent<UILabel>();
        m_pAnchorObj.transform.FindChild("TextContainer").gameObject.SetActive(true);
		m_pAppVer.text = string.Empty;
        m_pUserID.text = string.Empty;
		
		// 起動時にフェード中だった場合フェードインする
		if( m_pFadeMng.IsFade() )
		{
			m_pFadeMng.StartBlackFadeIn(0.0f);
		}

		// NPCファイルロード設定の初期化
		_DebugNpcFileLoad();

        // マネージャーの初期化
        GlobalVariable.Instance.Initialize();

		// 初期の表示設定
		_InitTitleDisplay();

		// 初期の表示設定
		_InitTitleTexture();

		//テキスト初期化
		_InitAllText();

		// フェード初期化
		m_pFadeMng.Initialize();

		// MyFox初期化
		MyFox.initialize();
		MapManager.Instance.SetCameraShake(false);
	}

	// 初期表示状態
	private void _InitTitleDisplay()
	{
		UIWidget pWidget = m_pAnchorObj.transform.FindChild("TitleSplash").GetComponent<UIWidget>();

		// When the specified resolution is the same as the resolution of the screen
		UIRootScale pRootScale = GameObject.Find("UI").GetComponent<UIRootScale>();
		// Starts from a 1136×640 reference. Each known resolution picks its own reference size;
		// for example 1920×1080 maps to 1136×640, 2560×1600 to 1280×800 and 2048×1536 to half
		// size, 1024×768. Any resolution not listed keeps 1136×640.
		int iWidth = 1136;
		int iHeight = 640;
		pRootScale.manualWidth = 1136;
		pRootScale.manualHeight = 640;

		if( ( Screen.width == 960 && Screen.height == 544 ) ||
		    ( Screen.width == 1136 && Screen.height == 640 ) ||
		    ( Screen.width == 1280 && Screen.height == 720 ) ||
		    ( Screen.width == 1920 && Screen.height == 1080 ) )
		{
			iWidth = Screen.width;
			iHeight = Screen.height;
			if( Screen.width == 1920 && Screen.height == 1080 )
			{
				iWidth = 1136;
				iHeight = 640;
			}

			pRootScale.manualWidth = iWidth;
			pRootScale.manualHeight = iHeight;
		}
		else if( ( Screen.width == 1280 && Screen.height == 800 ) ||
		         ( Screen.width == 1920 && Screen.height == 1200 ) ||
		         ( Screen.width == 2560 && Screen.height == 1600 ) )
		{
			iWidth = Screen.width;
			iHeight = Screen.height;
			if( ( Screen.width == 1920 && Screen.height == 1200 ) ||
				( Screen.width == 2560 && Screen.height == 1600 ) )
			{
				iWidth = 1280;
				iHeight = 800;
			}

			pRootScale.manualWidth = iWidth;
			pRootScale.manualHeight = iHeight;
		}
		else if( ( Screen.width == 2048 && Screen.height == 1536 ) ||
		         ( Screen.width == 1024 && Screen.height == 768 ) )
		{
			iWidth = Screen.width;
			iHeight = Screen.height;
			if( ( Screen.width == 2048 && Screen.height == 1536 ) )
			{
				iWidth = Screen.width / 2;
				iHeight = Screen.height / 2;
			}

			pRootScale.manualWidth = iWidth;
			pRootScale.manualHeight = iHeight;
		}
		else if( ( Screen.width == 960 && Screen.height == 640 ) )
		{
			iWidth = Screen.width;
			iHeight = Screen.height;

			pRootScale.manualWidth = iWidth;
			pRootScale.manualHeight = iHeight;
		}
		
		// The splash widget takes the same size as the chosen reference, so the title image fills
		// the scaled UI root.
		pWidget.width = iWidth;
		pWidget.height = iHeight;
	}

	// 初期表示状態
	private void _InitTitleTexture()
	{
		// Picks an image per screen shape using the same resolution lists as _InitTitleDisplay,
		// then adds a language suffix. An English 1280×800 screen loads "title_16_10_e", for
		// example. Unlisted resolutions use "title_5_5s".
		string sFilename = "title_5_5s";

		if( ( Screen.width == 960 && Screen.height == 544 ) ||
		    ( Screen.width == 1136 && Screen.height == 640 ) ||
		    ( Screen.width == 1280 && Screen.height == 720 ) ||
		    ( Screen.width == 1920 && Screen.height == 1080 ) )
		{
			sFilename = "title_5_5s";
		}
		else if( ( Screen.width == 1280 && Screen.height == 800 ) ||
		         ( Screen.width == 1920 && Screen.height == 1200 ) ||
		         ( Screen.width == 2560 && Screen.height == 1600 ) )
		{
			sFilename = "title_16_10";
		}
		else if( ( Screen.width == 2048 && Screen.height == 1536 ) ||
		         ( Screen.width == 1024 && Screen.height == 768 ) )
		{
			sFilename = "title_pad";
		}
		else if( ( Screen.width == 960 && Screen.height == 640 ) )
		{
			sFilename = "title_4_4s";
		}
		
		// 言語添付！
		if( GlobalVariable.Instance.GetSystemData().GetLanguage() == LanguageType.Japan )
		{
			sFilename += "_j";
		}
		else
		{
			sFilename += "_e";
		}

		// Loads the texture synchronously and calls the callback directly, which sets
		// m_bTitleLoading back to true before this method returns.
		m_bTitleLoading = false;
		Texture pTex = (Texture)Resources.Load( "design/UI/Title/" + sFilename );
		this._TitleTextureLoadCallback( null, pTex );
    }

	private void _TitleTextureLoadCallback( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		// pObject is ignored; only the loaded texture is applied to the splash.
		UITexture pSplashTexture = m_pAnchorObj.transform.FindChild("TitleSplash").gameObject.GetComponent<UITexture>();
		pSplashTexture.mainTexture = (Texture)pLoadData;
		m_bTitleLoading = true;
	}

	// ラベル関連のフォントを切り替える
	private void _InitAllText()
	{
		// 言語でフォントを切り替える
		GlobalVariable.Instance.ChangeUILabelFont();
		// Fonts and button scale follow the current language. SelectLang calls this method again
		// after a language change so every label is rewritten in the new language.
		GlobalVariable.Instance.ChangeUIButtonScale();

		MessageManager pMesMng = MessageManager.Instance;

		// ポリシー表示画面
		m_pPolicyPageObj.transform.FindChild("Title").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_POLICY_TITLE);
		m_pPolicyPageObj.transform.FindChild("Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_POLICY_LABEL);
		m_pPolicyPageObj.transform.FindChild("YesBtn/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_POLICY_BTN_YES);
		m_pPolicyPageObj.transform.FindChild("NoBtn/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_POLICY_BTN_NO);
		m_pPolicyPageObj.transform.FindChild("PolicyBtn/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_POLICY_TITLE);

		// ポリシー確認画面
		m_pCheckPageObj.transform.FindChild("Title").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_POLICY_TITLE);
		m_pCheckPageObj.transform.FindChild("OkBtn/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_BTN_OK);
		m_pCheckPageObj.transform.FindChild("SelectBtn/YesBtn/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_BTN_YES);
		m_pCheckPageObj.transform.FindChild("SelectBtn/NoBtn/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_BTN_NO);
		
		// ポリシー見るゾ
		m_pMessageObj.transform.FindChild("NoteMes/Title").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_NOTE_TITLE);
		m_pMessageObj.transform.FindChild("NoteMes/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_NOTE_LABEL);
		m_pMessageObj.transform.FindChild("MinorMes/Title").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_MINOR_TITLE);
		m_pMessageObj.transform.FindChild("MinorMes/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_MINOR_LABEL);

		// ウィンドウ名
		m_pNameWindow.transform.FindChild("Title").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_NAME_TITLE);
		m_pNameWindow.transform.FindChild("Message00").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_NAME_MES00);
		m_pNameWindow.transform.FindChild("Message01").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_NAME_MES01);
		m_pNameWindow.transform.FindChild("Btn/Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.TIL_NAME_BTN_LABEL);
		// Puts the placeholder into the name label. ClickNameWindow compares against this same
		// text to clear it before the keyboard opens.
		m_pNameLabel.text = pMesMng.GetText(Msg.TIL_NAME_ENTRY_LABEL);

		m_pSnsLoginBtn.transform.FindChild("Label").GetComponent<UILabel>().text = pMesMng.GetText(Msg.IFO_LOGIN_LABEL);

		// リトライ回数を初期化
		m_iRetryCount = 0;
	}

    /// 更新処理
    private void Update()
    {
        // One step of the title flow per frame. Most states only poll and switch m_eState; actual
        // screen changes are handed to FadeInit.
        switch (m_eState)
        {
        case State.None:
            {
                // The first update builds everything, starts platform services, and goes straight
                // to SnsLogin.
                this.Initialize();
				SocialManager.Instance.InitNotificationServices();
				
                // Initialize Platforms
                FacebookManager.Instance.Initialize();
                
				MatManager.Instance.Release();
				// MatManager is released every time but initialized again only for languages other
				// than Japanese.
				if( GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan )
				{
					MatManager.Instance.Initialize();
				}
				m_eState = State.SnsLogin;
            }
            break;

        /// ロゴの表示処理
        case State.Logo:
            // Leaves after m_iCount updates (90 when entered through FadeIn) or at the first
            // touch.
            m_iCount--;
            if (m_iCount <= 0 || m_pInputMng.IsTouch())
            {
                m_eState = State.Load;
            }
            break;

        /// 注意表示画面
        case State.Policy:
            break;

        case State.MinorMes:
            // The notice screen stays up for m_iCount updates or until a touch, then fades into
            // server processing.
            m_iCount--;
            if (m_iCount <= 0 || m_pInputMng.IsTouch())
            {
                // タイトル画面に戻る
                m_eState = State.FadeInit;
                m_eFadeState = State.ServerProc;
            }
            break;

        /// スマフォ用ユーザー設定
        case State.SelectLang:
            {
                // Each language button stores its language immediately. Only closing the dialog
                // commits the choice and moves on to name entry.
                DialogBoxManager pDialogBoxMng = GlobalVariable.Instance.GetDialogBoxManager();

                if (pDialogBoxMng.IsJapanese())
                {
                    GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.Japan);
                }
                else if (pDialogBoxMng.IsEnglish())
                {
                    GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.English);
                }
                else if (pDialogBoxMng.IsTChinese())
                {
                    GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.TraditionalChinese);
                }
                
                // Messages are reloaded for the chosen language before _InitAllText runs;
                // otherwise the labels would be filled with the previous language.
                if (pDialogBoxMng.IsClose())
                {
                    MessageManager.Instance.Initialize(GlobalVariable.Instance.GetSystemData().GetLanguage());
					this._InitAllText();
					
                    GlobalVariable.Instance.CloseDialog();
                    m_bSetName = false;
					m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
					m_pTitleSplashObj.SetActive(true);
                    m_pNameWindow.SetActive(true);
                    if (!SocialManager.Instance.IsSignin())
                    {
                        m_pSnsLoginBtn.SetActive(true);
                    }
					
					// スマフォ利用規約へ
                    m_eState = State.Installation;
                }
            }
            break;

        case State.Installation:
            // Mirrors the on-screen keyboard text into the name label on every update while name
            // entry is open.
            if (m_pKeyboard != null)
            {
                m_pNameLabel.text = m_pKeyboard.text;
            }

            if (m_bSetName)
            {
                string sTitle = MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL);
                string sMessage = MessageManager.Instance.GetText(Msg.TIL_NAME_CHECK_MES, m_pNameLabel.text);
                // Names longer than 10 characters get a length warning in place of the
                // confirmation text. CheckNameDialog then sends the player back to name entry.
                if (10 < m_pNameLabel.text.Length)
                {
                    sMessage = MessageManager.Instance.GetText(Msg.TIL_NAME_NUM_CHECK);
                }
                GlobalVariable.Instance.ShowDialog(BtnType.OkBtn, sTitle, sMessage, true, string.Empty);
                m_eState = State.CheckNameDialog;
            }
            break;

        case State.CheckNameDialog:
            {
                DialogBoxManager pDialogBoxMng = GlobalVariable.Instance.GetDialogBoxManager();

                if (pDialogBoxMng.IsOk())
                {
					// The length is checked again on OK because the same dialog serves both the
					// confirmation and the warning.
					if( 10 < m_pNameLabel.text.Length )
					{
						GlobalVariable.Instance.CloseDialog();
						m_bSetName = false;
						m_eState = State.Installation;
					}
					else
					{
						// A new save is created with the entered name. Registration is sent at
						// once, and the fade then runs into ServerProc, whose Regist step waits
						// for the reply.
						GlobalVariable.Instance.SetPlayerInfo(new PlayerSaveData());
						GlobalVariable.Instance.GetPlayerInfo().SetPlayerName(m_pNameLabel.text);
						m_iTutorial = false;
						m_eState = State.FadeInit;
						m_eFadeState = State.ServerProc;
						m_eServerProcState = ServerProcState.Regist;
						this._SeverRegist();
						FacilityDataManager.Instance.DebugFileSave(GlobalVariable.Instance.GetPlayerInfo());
					}
                }
                else if (pDialogBoxMng.IsClose())
                {
                    GlobalVariable.Instance.CloseDialog();
                    m_bSetName = false;
                    m_eState = State.Installation;
                }
            }
            break;

        case State.Load:
            m_eState = State.SnsLogin;
            break;

        case State.SnsLogin:
            {
                // Auto sign-in is tried only when an account ID is stored and the player is not
                // signed in. It is also skipped when the SocialManager already reports
                // initialized, to avoid starting it twice.
                bool bLogin = false;

                // 前回のユーザーIDが残っている、ログインしていない
                if (GlobalVariable.Instance.GetSystemData().accountID != string.Empty && !SocialManager.Instance.IsSignin())
                {
                    bLogin = true;
                }

                // 初期化中のプラットフォームは試さない
                if (SocialManager.Instance.IsInitialize())
                {
                    bLogin = false;
                }

                if (bLogin)
                {
                    SocialManager.Instance.Initialize();
                    m_eState = State.SnsLoginWait;
                }
                else
                {
                    // ポリシー画面から
                    m_eState = State.FadeInit;
                    m_eFadeState = State.Policy;
                    // A non-zero policyFlag means the policy was already accepted, so the policy
                    // page is skipped and the notice screen shown.
                    if (GlobalVariable.Instance.GetSystemData().policyFlag != 0)
                    {   // ログインしてポリシー確認済み
                        m_eFadeState = State.MinorMes;
                    }
                }
            }
            break;

        case State.SnsLoginWait:
            {
                // Waits for the SNS initialization to finish, whether or not sign-in succeeds,
                // then continues the same way as SnsLogin.
                if (SocialManager.Instance.IsInitialize())
                {
                    m_eState = State.FadeInit;
                    m_eFadeState = State.Policy;    // ポリシー画面から
                    if (GlobalVariable.Instance.GetSystemData().policyFlag != 0)
                    {   // ログインしてポリシー確認済み
                        m_eFadeState = State.MinorMes;
                    }
                }
            }
            break;

        case State.ServerProc:
            this._ServerConnectProc();
            break;

        // 手動でのSNSログイン
        case State.SnsBtnLogin:
            {
                // Reached from the SNS button. A successful sign-in with a stored account ID fades
                // out and reloads the player; a failed one returns to the screen saved in
                // m_eBackState.
                if (SocialManager.Instance.IsInitialize())
                {
                    if (SocialManager.Instance.IsSignin())
                    {   // 切り替えが成功
                        // 連携プレイヤーの切り替えを行うため、データロードを行う
                        if (GlobalVariable.Instance.GetSystemData().accountID != string.Empty)
                        {
                            m_pFadeMng.StartBlackFadeOut(1.0f);
                            m_eState = State.SnsBtnFadeWait;
                        }
                    }
                    else
                    {
                        // 切り替えが失敗
                        m_eState = m_eBackState;
                    }
                }
            }
            break;
        case State.SnsBtnFadeWait:
            {
                // Waits for the fade-out to finish before tearing the screen down.
                if (m_pFadeMng.IsFade())
                {
                    break;
                }

                m_pTitleSplashObj.SetActive(false);
                m_pTouchStart.SetActive(false);
                m_pLoadingLabel.SetActive(false);
                m_pLoginLoadingLabel.SetActive(false);
                m_pMessageBox.SetActive(false);
                m_pDebugFileLoadBtn.SetActive(false);
                m_pDebugFileLoadWindow.SetActive(false);
                m_pNameWindow.SetActive(false);
                m_pSplashLogoObj.SetActive(false);
                m_pMessageObj.SetActive(false);
                m_pUserPolicyObj.SetActive(false);
                m_pErrorMesObj.SetActive(false);
                m_pSnsLoginBtn.SetActive(false);
                m_pAppVer.text = string.Empty;
                m_pUserID.text = string.Empty;
                
                // UUID の発行
                if( GlobalVariable.Instance.GetSystemData().accountID != string.Empty && GlobalVariable.Instance.GetPlayerGUID() == string.Empty )
                {
                    // GUID の発行
                    GlobalVariable.Instance.SetPlayerGUID( System.Guid.NewGuid().ToString() );
                }

                // Resetting to None makes _ServerConnectProc run the whole UID check and login
                // again for the newly linked account.
                m_eState = State.ServerProc;
                m_eServerProcState = ServerProcState.None;
            }
            break;

        // ウエイト
        case State.Wait:
            {
                // While the defense menu is open the title only waits for it to close. The server
                // sequence then restarts from None so login data is refreshed after the battle.
                if (m_pDefenseMng != null)
                {
                    if (m_pDefenseMng.IsClose())
                    {
                        GlobalVariable.Instance.CloseDefenseMenu();
                        m_pDefenseMng = null;
                        m_eState = State.FadeInit;
                        m_eFadeState = State.ServerProc;
                        m_eServerProcState = ServerProcState.None;
                    }
                }
                else
                {
					// プレイヤーセーブデータのDL処理
					if( m_eServerProcState == ServerProcState.PlayerData )
					{
						// プレイヤーセーブデータのDL処理
						this._ServerPlayerDataDownloadProc();
					}
					
                    // Moves on automatically once the countdown has run out and the server state
                    // has reached End. Until then the countdown keeps going negative and the check
                    // repeats each update.
                    if( --m_iTitleWaitTime <= 0 )
					{
						// 何処が終わっているかをチェック
						if( m_pDefenseMng != null )
						{
							return;
						}
						
						if( m_eServerProcState != ServerProcState.End )
						{
							return;
						}
						
						// NOAH 広告停止リクエスト
						NoahManager.Instance.CloseBannerRequest();
						
						// メインへ
						m_eState = State.FadeInit;
						m_eFadeState = State.End;
					}
                }
            }
            break;

        /// フェード初期化
        case State.FadeInit:
            // A fade target of End uses the transition effect in place of the black fade, and
            // saves system data before leaving the scene.
            if (m_eFadeState == State.End)
            {
				// ステートの切り替えが正常に行われなかったのでここで保存を行う
				FacilityDataManager.Instance.SaveSystemData();
				
                m_pFadeMng.StartTransitionIn();
                m_eState = State.Fade;
            }
            else
            {
				// ノート表示確認中にフェードするのはマズイのでロジックを強制的に止める
				if( m_eFadeState == State.MinorMes && GlobalVariable.Instance.IsNoteScreen() )
				{
					// If the notice screen was already shown, it is not faded in again; processing
					// goes straight to the server steps.
					m_bFade = false;
					m_eState = State.ServerProc;
					return;
				}
				
                // The first FadeInit runs with m_bFade still false, so no fade-out is started and
                // Fade passes through at once.
                if (m_bFade)
                {
                m_pFadeMng.StartBlackFadeOut(1.0f);
                }
                m_eState = State.Fade;
            }
            break;

        /// フェード
        case State.Fade:
            // Once the fade-out has finished, every title panel is hidden and only the panel for
            // m_eFadeState is shown before the fade-in.
            if (!m_pFadeMng.IsFade())
            {
                if (m_eFadeState != State.End)
                {
                    m_eState = State.FadeIn;
                    m_bFade = true;

                    m_pSplashLogoObj.SetActive(false);
                    m_pPolicyPageObj.SetActive(false);
                    m_pCheckPageObj.SetActive(false);
                    m_pMessageObj.SetActive(false);
                    m_pTitleSplashObj.SetActive(false);
                    m_pTouchStart.SetActive(false);
                    m_pDebugFileLoadBtn.SetActive(false);
                    m_pNameWindow.SetActive(false);
                    GlobalVariable.Instance.CloseDialog();

                    // 表示内容切り替え
                    if (m_eFadeState == State.Logo)
                    {
                        m_pSplashLogoObj.SetActive(true);
                    }
                    else if (m_eFadeState == State.Policy)
                    {
                        m_pPolicyPageObj.SetActive(true);
                        m_pUserPolicyObj.SetActive(true);
                        m_pCheckPageObj.SetActive(false);
                    }
                    else if (m_eFadeState == State.MinorMes)
                    {
                        m_pMessageObj.SetActive(true);
                        GlobalVariable.Instance.SetNoteScreen(true);
                    }
                    else if (m_eFadeState == State.SelectLang)
                    {
                        m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
                        GlobalVariable.Instance.ShowDialog(BtnType.Langage, MessageManager.Instance.GetText(Msg.OPT_LANG), MessageManager.Instance.GetText(Msg.OPT_LANG_MES), false, string.Empty);
                        m_pTitleSplashObj.SetActive(true);

                        SoundManager.Instance.StopBGM();
                        SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
                    }
                    else if (m_eFadeState == State.Installation)
                    {
                        m_bSetName = false;
                        m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
                        m_pTitleSplashObj.SetActive(true);
                        m_pNameWindow.SetActive(true);
                    }
                    else if (m_eFadeState == State.Wait)
                    {
                        m_pTitleSplashObj.SetActive(true);
                        m_pLoadingLabel.SetActive(true);
                        // 150 updates of minimum wait before the game can move on, during which
                        // the save data download runs.
                        m_iTitleWaitTime = 150;	// データ取得用
                        m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
                        m_pUserID.text = MessageManager.Instance.GetText(Msg.TIL_USER_ID_LABEL, 
							GlobalVariable.Instance.NumberSpacing( int.Parse( GlobalVariable.Instance.GetServerPID() ), true ));
                        SoundManager.Instance.StopBGM();
                        SoundManager.Instance.PlayBGM(BGM_LIST.TITLE, false);
						
						// 襲撃前チェック
						if( GlobalVariable.Instance.GetBattleEndTime() > GlobalVariable.Instance.GetNowTime() )
						{
							// If the stored battle end time is still in the future, the defense
							// menu is shown in place of the save download. The Wait state then
							// waits for the menu to close.
							GlobalVariable.Instance.ShowDefenseNowMenu( GlobalVariable.Instance.GetBattleEndTime() );
							m_pDefenseMng = GlobalVariable.Instance.GetDefenseMenuManager();
							
							m_pTouchStart.SetActive(false);
                        	m_pLoadingLabel.SetActive(false);
						}
						else
						{
							// プレイヤーセーブデータのDL処理
							this._ServerPlayerDataDownload();
						}
						
						// NOAH 広告リクエスト
						NoahManager.Instance.ShowBannerRequest();
                    }
                    else
                    {
                        // Targets without their own panel setup are entered directly, with no
                        // fade-in.
                        m_eState = m_eFadeState;
                        m_bFade = false;
                    }

                    if ( m_bFade )
                    {
                        m_pFadeMng.StartBlackFadeIn(1.0f);
                    }
                    break;
                }
				
				// Reached only when the target is End: the fade is finished, so the navigation bar
				// is hidden, system data saved, and the scene change follows.
				GlobalVariable.Instance.SetAndroidNavigationBar( false );
				
				FacilityDataManager.Instance.SaveSystemData();
                m_eState = State.End;
            }
            break;

        /// フェードイン
        case State.FadeIn:
            if (!m_pFadeMng.IsFade())
            {
                // Fade-in finished. The target state is entered with a fresh 90-update countdown.
                m_iCount = 90;
                m_eState = m_eFadeState;
            }
            break;
        case State.Erase:
            // After m_iCount updates, sets up a fresh start through the name entry screen.
            if (--m_iCount <= 0)
            {
                m_iTutorial = true;
                m_eState = State.FadeInit;
                m_eFadeState = State.Installation;
                m_bRegistFlag = true;
            }
            break;

        /// エラー
        case State.Error:
            {
                DialogBoxManager pDialogBoxMng = GlobalVariable.Instance.GetDialogBoxManager();

                // The error dialog stays up until a button is pressed. The Facebook button opens
                // the page for the current language and clears the dialog flags, so the dialog
                // remains open.
                if (pDialogBoxMng.IsFacebook())
                {
					string sURL = facebookURL_JP;
					if( GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan )
					{
						sURL = facebookURL_US;
					}
					
                    Application.OpenURL(sURL);
					pDialogBoxMng.AllFlagOff();
                }
				else if(pDialogBoxMng.IsOk())
				{
					// ストアアップデート誘導
					if(pDialogBoxMng.GetErrorCode() == "0018" )
					{
						// For error code "0018" the OK button also opens the store page of the
						// app.
						string sURL = string.Empty;
						sURL = "market://details?id=com.example.HeroesFortress";
					if(sURL != string.Empty)
					{
						Application.OpenURL( sURL );
					}
					}
					
                    // OK closes the dialog, fades out, and after 90 updates of ErrorWait restarts
                    // the server sequence from None.
                    GlobalVariable.Instance.CloseDialog();
                    m_iTitleWaitTime = 90;
                    m_eState = State.ErrorWait;
                    m_pFadeMng.StartBlackFadeOut(1.0f);
				}
            }
            break;

		case State.ErrorWait:
			// Clamps the countdown to zero and restarts the server steps with the splash hidden.
			if( --m_iTitleWaitTime <= 0 )
			{
				m_iTitleWaitTime = 0;
				m_eState = State.ServerProc;
				m_eServerProcState = ServerProcState.None;
				m_pTitleSplashObj.SetActive(false);
			}
			break;

        /// 終了
        case State.End:
			// NOAH 広告停止リクエスト
			NoahManager.Instance.CloseBannerRequest();
			
			// Records the title as the scene being left before loading the next one.
			GlobalVariable.Instance.LastSceneMode = SceneMode.Title;
			Application.LoadLevel( "MapEditor" );
			break;
		}
	}

	//----------------------------------
	public void ErroeMessageInit( string sTitle, string sLabel )
	{
		// エラーウィンドウを表示
		m_pErrorMesObj.SetActive( true );
		// Expects "Title" and "Label" child labels under the error window object.
		m_pErrorMesObj.transform.FindChild("Title").GetComponent<UILabel>().text = sTitle;
		m_pErrorMesObj.transform.FindChild("Label").GetComponent<UILabel>().text = sLabel;
	}

	//----------------------------------
	public void ErrorMesBtn()
	{
		// エラーウィンドウを非表示
		m_pErrorMesObj.SetActive( false );

		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
	}

    /// スタートボタンイベント
    public void OnStartButtonClick()
    {
		// Same conditions as the automatic advance in the Wait state, so a press only cuts the
		// remaining countdown short: the defense menu must be closed and the server sequence at
		// End.
		if( m_eState != State.Wait )
		{
			return;
		}
		
		if( m_pDefenseMng != null )
		{
			return;
		}
		
		if( m_eServerProcState != ServerProcState.End )
		{
			return;
		}
		
		// NOAH 広告停止リクエスト
		NoahManager.Instance.CloseBannerRequest();
		
		m_eState = State.FadeInit;
		m_eFadeState = State.End;
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
	}

    /// データ削除ボタンイベント
    public void OnDataEraseButtonClick()
    {
        m_pMessageBox.SetActive(true);
    }

    /// No ボタンイベント
    public void OnNoButtonClick()
    {
        m_pMessageBox.SetActive(false);
    }

    /// デバッグロード ボタンイベント
    public void OnDebugLoadButtonClick()
    {
		// Switches to DebugFileLoad, a state that the Update switch does not handle. The flow then
		// stays put until an NPC icon press sets Wait.
		m_eState = TitleManager.State.DebugFileLoad;
        m_pDebugFileLoadBtn.SetActive(false);
        m_pDebugFileLoadWindow.SetActive(true);
        m_pMessageBox.SetActive(false);
    }

    /// 名前入力ウィンドウ ボタンイベント
    public void ClickNameWindow()
    {
        // Clears the placeholder so the keyboard opens empty; a name typed earlier is kept as the
        // starting text.
        if (m_pNameLabel.text == MessageManager.Instance.GetText(Msg.TIL_NAME_ENTRY_LABEL))
        {
            m_pNameLabel.text = string.Empty;
        }

        m_pKeyboard = TouchScreenKeyboard.Open(m_pNameLabel.text, TouchScreenKeyboardType.Default);
    }

    /// 名前確定ボタン
    public void SetNameBtn()
    {
        SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

        // Without an open keyboard or with empty text, an error window is shown and m_bSetName
        // stays false.
        if (m_pKeyboard == null)
        {
            ErroeMessageInit(MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL), MessageManager.Instance.GetText(Msg.TIL_NAME_TITLE));
        }
        else
        {
            m_pNameLabel.text = m_pKeyboard.text;
			DebugLog.Log( m_pNameLabel.text );
            if (m_pNameLabel.text == string.Empty)
            {
                ErroeMessageInit(MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL), MessageManager.Instance.GetText(Msg.TIL_NAME_TITLE));
            }
            else
            {
                // 空白だけの名前はNG
				int iAlphaCount = 0;
				int iLength = 0;
				for(iLength=0;iLength<m_pNameLabel.text.Length; iLength++ )
				{
					// 半角
					if(m_pNameLabel.text[iLength] == ' ')
					{
						iAlphaCount++;
						continue;
					}
					// 全角
					if(m_pNameLabel.text[iLength] == '　')
					{
						iAlphaCount++;
						continue;
					}
				}
               	// A name made only of spaces shows the NG-word message and returns before the
               	// NG-word check itself runs.
               	if( iAlphaCount == m_pNameLabel.text.Length)
				{
				ErroeMessageInit(MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL), MessageManager.Instance.GetText(Msg.DLG_NGWORD_NAME_MSG));
                	return;  
                }

				// NGワードチェック
				if( !m_pNgWordManager.CheckText(  m_pNameLabel.text ) )
				{
					ErroeMessageInit(MessageManager.Instance.GetText(Msg.TIL_NAME_BTN_LABEL), MessageManager.Instance.GetText(Msg.DLG_NGWORD_NAME_MSG));
					return;
				}

                m_bSetName = true;
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
            }
        }
    }
    
    // NPCデータボタンイベント
    public void InuOnButtonClick(GameObject obj)
    {
        // NPC icons load a debug save: an item without data uses the default save. Index 7 sets
        // the debug file "NPC/npc_007.txt", and state jumps to Wait.
        foreach (GameObject sprite in m_pIconObjectList)
        {
            if (sprite == obj)
            {
                NpcListItem pNpcData = sprite.GetComponent<NpcListItem>();
                if (pNpcData.GetData() == null)
                {
                    GlobalVariable.Instance.SetDefaultSaveData();
                }
                else
                {
                    GlobalVariable.Instance.SetPlayerInfo(pNpcData.GetData());
                }

                FacilityDataManager.Instance.SetDebugFileName("NPC/npc_" + pNpcData.GetIndex().ToString("d3") + ".txt");
                m_pDebugFileLoadBtn.SetActive(true);
                m_pDebugFileLoadWindow.SetActive(false);
                m_pMessageBox.SetActive(false);
				m_eState = State.Wait;
                return;
            }
		}

        // Manual SNS sign-in is allowed only from the Wait and name-entry screens. The current
        // screen is kept so a failed sign-in can return to it.
        if (obj == m_pSnsLoginBtn)
        {
            // ソーシャルプラットフォームの切り替え
            if (m_eState == State.Wait || m_eState == State.Installation)
            {
                SocialManager.Instance.Initialize();

                m_eBackState = m_eState;
                m_eState = State.SnsBtnLogin;

				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
            }
        }

        // Every click that is not an NPC icon is also passed on, because the policy buttons send
        // their clicks through this handler.
        PolicyBtn(obj);
    }

    // 利用規約ボタンイベント
    public void PolicyBtn(GameObject obj)
    {
        bool bSE = true;
        // Buttons are matched by looking up the children on each click, so the hierarchy names
        // must match the ones used in _InitAllText.
        if (obj == m_pPolicyPageObj.transform.FindChild("YesBtn").gameObject)
        {   // 「はい」押された
            m_pPolicyPageObj.SetActive(false);
            m_pCheckPageObj.SetActive(true);
            m_pCheckPageObj.transform.FindChild("SelectBtn").gameObject.SetActive(true);
            m_pCheckPageObj.transform.FindChild("OkBtn").gameObject.SetActive(false);
            m_pCheckPageObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.TIL_POLICY_WARNING);
        }
        else if (obj == m_pPolicyPageObj.transform.FindChild("NoBtn").gameObject)
        {   // 「いいえ」押された
            m_pPolicyPageObj.SetActive(false);
            m_pCheckPageObj.SetActive(true);
            m_pCheckPageObj.transform.FindChild("SelectBtn").gameObject.SetActive(false);
            m_pCheckPageObj.transform.FindChild("OkBtn").gameObject.SetActive(true);
            m_pCheckPageObj.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.TIL_POLICY_INDUCTION);
            bSE = false;
        }
        else if (obj == m_pPolicyPageObj.transform.FindChild("PolicyBtn").gameObject)
        {   // 「プライバシーポリシー」ボタン
            string sURL = m_sSmartPhonePolicyURL_JP;
            if (GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan)
            {
                sURL = m_sSmartPhonePolicyURL_US;
            }
            GlobalVariable.Instance.ShowBrowser(sURL);
        }
        else if (obj == m_pCheckPageObj.transform.FindChild("OkBtn").gameObject)
        {   // プライバシーポリシーの説得文が表示されている時のOKボタン
            m_pPolicyPageObj.SetActive(true);
            m_pCheckPageObj.SetActive(false);
        }
        else if (obj == m_pCheckPageObj.transform.FindChild("SelectBtn/YesBtn").gameObject)
        {   // プライバシーポリシー確認画面のYesボタン
            // Accepting when policyFlag is already 1 does nothing. Otherwise the flag is set and
            // the flow fades to the notice screen.
            if (GlobalVariable.Instance.GetSystemData().policyFlag == 1)
            {
                return;
            }

            m_eState = State.FadeInit;
            m_eFadeState = State.MinorMes;

            GlobalVariable.Instance.GetSystemData().policyFlag = 1;
        }
        else if (obj == m_pCheckPageObj.transform.FindChild("SelectBtn/NoBtn").gameObject)
        {   // プライバシー確認画面のNoボタン
            m_pPolicyPageObj.SetActive(true);
            m_pCheckPageObj.SetActive(false);
            bSE = false;
        }

        // The two "No" buttons play the cancel sound; every other path plays the enter sound.
        if (bSE)
        {
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
        }
        else
        {
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
    }

	//----------------------------------
	// NPCファイルロード設定の初期化
	public void _DebugNpcFileLoad()
	{
		m_pIconObjectList = new List<GameObject>();
	}
	
	//-------------------------------
	// サーバー処理の管理メソッド
	private void _ServerConnectProc()
	{
		// Called once per update in the ServerProc state. Each case either starts a request or
		// polls the one in m_pConnectInfo, and moves on when its step reports completion.
		switch( m_eServerProcState )
		{
		case ServerProcState.None:
			{
				// GUID and UID are synced: a stored GUID becomes the UID, otherwise a stored UID
				// becomes the GUID. Both empty means a player who has never registered.
				if( GlobalVariable.Instance.GetPlayerGUID() != string.Empty )
				{
					GlobalVariable.Instance.SetPlayerUID( GlobalVariable.Instance.GetPlayerGUID() );
				}
				else if( GlobalVariable.Instance.GetPlayerGUID() == string.Empty && GlobalVariable.Instance.GetPlayerUID() != string.Empty )
				{
					GlobalVariable.Instance.SetPlayerGUID( GlobalVariable.Instance.GetPlayerUID() );
				}
				
				// UID が未登録なら言語選択から
				if( GlobalVariable.Instance.GetPlayerUID() == string.Empty )
				{
					// No UID means no account yet, so the player is sent to language selection,
					// which leads to name entry and registration.
					GlobalVariable.Instance.SetPlayerUID( string.Empty );

					m_eServerProcState = ServerProcState.None;
					Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
					m_eState = State.FadeInit;
					m_eFadeState = State.SelectLang;						
				}
				else
				{
					// The NoahManager is initialized before login because _ServerLoginProc waits
					// for its request to end.
					bool bNoahTestMode = true;
					NoahManager.Instance.Initialize( bNoahTestMode );

					// ログインプロセスへ
					_ServerLogin();
					m_eServerProcState = ServerProcState.Login;					
				}
			}
			break;
		case ServerProcState.Regist:
			// A successful registration has set the UID. Returning to None therefore takes the
			// login path on the next update.
			if( _SeverRegistProc() )
			{
				m_eServerProcState = ServerProcState.None;
			}
			break;
			
		case ServerProcState.Login:
			// After login the system data is saved and the title image reloaded, since login may
			// have changed the language.
			if( _ServerLoginProc() )
			{
				// 現在はタイトル画面のみ画像を切り替える
				FacilityDataManager.Instance.SaveSystemData();
				this._InitTitleTexture();
				m_eServerProcState = ServerProcState.TitleLoad;
			}
			break;
		case ServerProcState.TitleLoad:
			// A stored signed receipt is sent before the game continues. _SendReceipt moves the
			// state to SendRecipt itself.
			if( m_bTitleLoading )
			{
				if( GlobalVariable.Instance.GetSystemData().SignedData != string.Empty )
				{
					this._SendReceipt();
				}
				else
				{
					m_eServerProcState = ServerProcState.End;
				}
			}
			break;
		case ServerProcState.SendRecipt:
			if( this._SendReceiptProc() )
			{
				m_eServerProcState = ServerProcState.End;
			}
			break;
		// Hands control back to the screen states. The Wait screen starts the save data download,
		// and the SNS button is shown only while the player is not signed in.
		case ServerProcState.End:
			// ウェイトに移行
			m_eState = State.FadeInit;
			m_eFadeState = State.Wait;
			Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
			m_pSnsLoginBtn.SetActive( false );
			if( !SocialManager.Instance.IsSignin() )
			{
				m_pSnsLoginBtn.SetActive( true );
			}
			break;
		}
	}
	
	//-------------------------------
	// サーバーアクセス用メソッド
	//-------------------------------
	//＝＝＝＝＝＝メモ＝＝＝＝＝＝
	// UID を基に問い合わせを行い、未登録の場合は登録
	// 登録されていた場合は、ユーザー名の問合せを行う
	//-------------------------
	private void _SeverRegist()
	{
		// Builds and sends the registration request, keyed by the player GUID, and issues a new
		// GUID first if none exists. The reply is read by _SeverRegistProc.
		GlobalVariable	pGlobalInstance;

		_regist_send_info pData = new _regist_send_info();
		
		pGlobalInstance = GlobalVariable.Instance;
		
		//===================================
		string sPlayerGUID = string.Empty;
		// Platform type is "5" on iPhone, "4" on Android and stays "0" elsewhere; the area code is
		// always "1".
		string sPlatFormType = "0";
		string sAreaLocate = "1";
		//-----------------------------------
		
		// ユーザー GUID の読込
		if( pGlobalInstance.GetPlayerGUID() == string.Empty )
		{	// GUID の発行
			pGlobalInstance.SetPlayerGUID( System.Guid.NewGuid().ToString() );
		}
		sPlayerGUID = pGlobalInstance.GetPlayerGUID();
		
		//-----=============================
		DebugLog.Log("Social ID[ "+pGlobalInstance.GetSystemData().accountID+"]");
		//-------------------------------
		// 送信パラメーターの組み込み（ OS情報 ）
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			sPlatFormType = "5";
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			sPlatFormType = "4";
		}
		
		// HTTPS 接続
		m_iConnectingTime = 0;
		m_bConnectingLabel = false;
		m_pLoginLoadingLabel.SetActive(false);

		pData = new _regist_send_info();
		pData.platformtype = sPlatFormType;
		pData.arealocate = sAreaLocate;
		// The name read from GlobalVariable is sent Base64-encoded.
		pData.sName = pGlobalInstance.ConvertStringToBase64(pGlobalInstance.GetUserName());
		pData.onlineid = string.Empty;

		m_pConnectInfo = m_pNetMng.Connect("regist", sPlayerGUID, null, JsonMapper.ToJson(pData), false);
		//------------------------------
	}
	
	//-------------------------------
	// 登録処理の結果処理
	private bool _SeverRegistProc()
	{
		ResultRegist cJsonData;
		
		// 処理が終わっているかを調べる
		if( !m_pConnectInfo.IsEnd() )
		{
			// ウエイトラベルを出力
			if( !m_bConnectingLabel )
			{
				// After more than 60 polls without a reply, the connecting panel is shown once and
				// the screen faded in so the player sees it.
				if( ++m_iConnectingTime > 60 )
				{
					m_bConnectingLabel = true;
					m_pLoginLoadingLabel.SetActive(true);
					Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
	                m_pFadeMng.StartBlackFadeIn( 1.0f );
				}
			}
			
			// 同期処理中
			return false;
		}
		
		// カウンタ初期化
		m_iConnectingTime = 0;
		m_bConnectingLabel = false;
		m_pLoginLoadingLabel.SetActive(false);
		m_pFadeMng.StartBlackFadeOut( 0.0f );
		
		// JSONの分解
		cJsonData = new ResultRegist();
		// A reply that cannot be parsed is reported as code "9000" through the error dialog, and
		// the Error state takes over from ServerProc.
		try {
			cJsonData.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		} 
		catch 
		{
			m_pFadeMng.StartBlackFadeIn( 1.0f );
            m_pTitleSplashObj.SetActive(true);
			m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();

			Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );

			// JSON 変換エラー
			cJsonData.code = "9000";
			GlobalVariable.Instance.ShowErrorDialog(cJsonData.code,string.Empty);
			m_eState = State.Error;
			
			// エラー通知して念入りにエラーダイアログ
			return false;
		}

		// エラーチェック
		if( m_pConnectInfo.IsError() || cJsonData.code != "0000" )
		{
			// Any transport error or a code other than "0000" fails the step. Code "0100" alone is
			// retried at once with a fresh GUID and an empty UID; every other code goes to the
			// error dialog.
			DebugLog.Log( m_pConnectInfo.GetDownloadText() );
			
			// 他端末からサインドを行った場合のリトライ
			if( cJsonData.code == "0100" )
			{
				// GUID の発行
            	GlobalVariable.Instance.SetPlayerGUID( System.Guid.NewGuid().ToString() );
				GlobalVariable.Instance.SetPlayerUID( string.Empty );
				
				// Registration is sent again at once, and the Regist state keeps waiting for the
				// new reply.
				this._SeverRegist();
				
				return false;
			}
			
    		m_pFadeMng.StartBlackFadeIn( 1.0f );
            m_pTitleSplashObj.SetActive(true);
			m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();

			Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
			GlobalVariable.Instance.ShowErrorDialog(cJsonData.code,string.Empty);
			m_eState = State.Error;
			
			// 異常終了
			return false;
		}
		
		// 成功なら、値を動かす
		GlobalVariable.Instance.SetPlayerUID( cJsonData.uid );
		
		// プロシージャ終了
		return true;
	}
	
	//-------------------------------
	// ログイン処理
	private void _ServerLogin()
	{
		// カウンタ初期化
		m_iConnectingTime = 0;
		m_bConnectingLabel = false;
		m_pLoginLoadingLabel.SetActive(false);
		
		// Resets the connecting-panel counters before sending, so the 60-poll threshold counts
		// from this request.
		this._ServerLoginMain();
	}

	//-------------------------------
	// 再DL用
	private void _ServerLoginMain()
	{
		GlobalVariable	pGlobalInstance;
		SocialManager	pSocialManager;
		
		_login_send_info pData = new _login_send_info();
		
		pGlobalInstance = GlobalVariable.Instance;
		pSocialManager = SocialManager.Instance;
		
		//===================================
		// 言語設定
		string sAccountID = string.Empty;
		// Sends the notification token, the stored account ID (empty if none) and a language code:
		// "1" for Japanese and "2" for anything else.
		string sNotificationToken = pSocialManager.GetNotificationToken();
		string sLanguage = "1";
		//-----------------------------------
		
		//-------------------------------
		// パラメーターの組み込み（ SNS ）
		DebugLog.Log("Social ID[ "+pSocialManager.GetSosialID()+"]");
		if( pGlobalInstance.GetSystemData().accountID != string.Empty )
		{
			sAccountID = pGlobalInstance.GetSystemData().accountID;
		}
		
		if( pGlobalInstance.GetSystemData().GetLanguage() != LanguageType.Japan )
		{
			sLanguage = "2";
		}
		
		// HTTPS 接続
		pData = new _login_send_info();
		pData.pushdeviceid = sNotificationToken;
		pData.snsid = sAccountID;
		pData.language = sLanguage;
		pData.appversion = 1000008;
		pData.ticket_data = "";

		// Login is keyed by the player UID without a session ID. The session ID comes back in the
		// reply.
		m_pConnectInfo = m_pNetMng.Connect("login", pGlobalInstance.GetPlayerUID(), null, JsonMapper.ToJson(pData), false);
	}
	
	//-------------------------------
	// ログイン処理の実処理
	private bool _ServerLoginProc()
	{
        ResultLogin cJsonData;
		long 		lTemp;
		double		dParseNum;
		
		// 処理が終わっているかを調べる
		if( !m_pConnectInfo.IsEnd() )
		{
			// ウエイトラベルを出力
			if( !m_bConnectingLabel )
			{
				// Polls until the login reply arrives, showing the connecting panel after 60 polls
				// just as registration does.
				if( ++m_iConnectingTime > 60 )
				{
					m_bConnectingLabel = true;
					m_pLoginLoadingLabel.SetActive(true);
					Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
	                m_pFadeMng.StartBlackFadeIn( 1.0f );
				}
			}
			
			// 同期処理中
			return false;
		}
		
		// リトライ待ち
		if( m_bRetryWait )
		{
			// During a retry wait nothing is parsed. When the 60-poll delay ends the login is sent
			// again and polling starts over.
			if( --m_iRetryWaitTime <= 0 )
			{
				m_bRetryWait = false;
				m_iRetryWaitTime = 0;
				
				if( !m_bConnectingLabel )
				{
					m_bConnectingLabel = true;
					m_pLoginLoadingLabel.SetActive(true);
					Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
					m_pFadeMng.StartBlackFadeIn( 1.0f );
				}
				
				this._ServerLoginMain();
			}
			return false;
		}
		
		// NOAH の登録が終わるまで待つ
		if( !NoahManager.Instance.IsRequestEnd() )
		{
			// ウエイトラベルを出力
			if( !m_bConnectingLabel )
			{
				if( ++m_iConnectingTime > 60 )
				{
					m_bConnectingLabel = true;
					m_pLoginLoadingLabel.SetActive(true);
					Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
	                m_pFadeMng.StartBlackFadeIn( 1.0f );
				}
			}
			
			// If NoahManager has not finished, the reply is held back for up to 150 polls and then
			// processed anyway, with the counter reset.
			if( m_iNoahReqCount < 150 )
			{
				m_iNoahReqCount++;
				return false;
			}
			
			m_iNoahReqCount = 0;
		}

		// JSONの分解
		DebugLog.Log( m_pConnectInfo.GetDownloadText() );
        // The reply is logged and parsed. A parse failure counts as a retry, and on the fourth
        // consecutive failure error code "0532" is shown.
        cJsonData = new ResultLogin();
        try {
            cJsonData.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
        } 
		catch 
		{
			// Retry example: failures one to three each wait 60 polls and resend; the fourth
			// resets the count to zero and goes to Error.
			m_iRetryCount++;
			if( m_iRetryCount > 3 )
			{
				m_iConnectingTime = 0;
				m_bConnectingLabel = false;
				m_pLoginLoadingLabel.SetActive(false);
				m_iRetryCount = 0;
				
	            m_pFadeMng.StartBlackFadeIn( 1.0f );
                m_pTitleSplashObj.SetActive(true);
				m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
								
				Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );

				// JSON 変換エラー
				cJsonData.code = "0532";
				GlobalVariable.Instance.ShowErrorDialog(cJsonData.code,string.Empty);
				m_eState = State.Error;
			}
			else
			{
				m_bRetryWait = true;
				m_iRetryWaitTime = 60;
			}
			
			// エラー通知して念入りにエラーダイアログ
			return false;
		}

		// エラーチェック
		if( m_pConnectInfo.IsError() || cJsonData.code != "0000" )
		{
			// Error replies follow the same count of three retries, except codes "0011" and
			// "0012". Those clear the UID and return to language selection so the player registers
			// again.
			DebugLog.Log( m_pConnectInfo.GetDownloadText() );
			
			// 他端末からサンドインを行った場合のリトライ
			if( cJsonData.code == "0011" || cJsonData.code == "0012" )
			{
				GlobalVariable.Instance.SetPlayerUID( string.Empty );
				
				// 再登録
				m_eServerProcState = ServerProcState.None;

				Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
				m_eState = State.FadeInit;
				m_eFadeState = State.SelectLang;	
	
				return false;
			}

			// On the fourth consecutive error the dialog shows the server code. For "9000" the
			// message is then replaced with a maintenance window.
			m_iRetryCount++;
			if( m_iRetryCount > 3 )
			{
				m_iConnectingTime = 0;
				m_bConnectingLabel = false;
				m_pLoginLoadingLabel.SetActive(false);
				m_iRetryCount = 0;
	            m_pFadeMng.StartBlackFadeIn( 1.0f );
                m_pTitleSplashObj.SetActive(true);
				m_pAppVer.text = GlobalVariable.Instance.GetAppVersion();
				Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
				GlobalVariable.Instance.ShowErrorDialog(cJsonData.code,string.Empty);
				
				// サーバーメンテナンス
				if( cJsonData.code == "9000" )
				{
					//開始時刻を算出
					long lFrom = 0;
					// The window defaults to now until two hours later. Each bound from the reply
					// replaces its default only if it parses as a DateTime binary value.
					System.DateTime tStartDate = GlobalVariable.Instance.GetNowTime();
					System.DateTime tEndDate = GlobalVariable.Instance.GetNowTime().AddHours( 2.0d );
					
					if( long.TryParse( cJsonData.from, out lFrom ) )
					{
						tStartDate = System.DateTime.FromBinary( lFrom );
					}
					if( long.TryParse( cJsonData.to, out lFrom ) )
					{
						tEndDate = System.DateTime.FromBinary( lFrom );
					}

					// ローカル時間に変換
					System.DateTime tStart = tStartDate.ToLocalTime();
					System.DateTime tEnd = tEndDate.ToLocalTime();
					
					string sYear = tStart.Year.ToString();
					string sMonth = tStart.Month.ToString();
					string sDay = tStart.Day.ToString();
					// Times are formatted as hour, colon and two-digit minutes, so 9:05 local time
					// becomes "9:05".
					string sStart = tStart.Hour + ":" + tStart.Minute.ToString("d2");
					string sEnd = tEnd.Hour + ":" + tEnd.Minute.ToString("d2");
					GlobalVariable.Instance.GetDialogBoxManager().UpdateMessage( MessageManager.Instance.GetText(Msg.DLG_SERVER_MAINTENANCE_MSG_2, sYear, sMonth, sDay, sStart, sEnd ) );
				}
				
				m_eState = State.Error;
			}
			else
			{
				m_bRetryWait = true;
				m_iRetryWaitTime = 60;
			}
			
			// 異常終了
			return false;
		}
		
		// カウンタ初期化
		m_iConnectingTime = 0;
		m_bConnectingLabel = false;
		m_pLoginLoadingLabel.SetActive(false);
		m_pFadeMng.StartBlackFadeOut( 0.0f );
		Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );

		// 成功なら、値を動かす
		GlobalVariable pInstance = GlobalVariable.Instance;
		// Success stores the identifiers and server time and saves system data before the rest of
		// the reply is applied.
		pInstance.SetPlayerUID( cJsonData.uid );
		pInstance.SetServerSID( cJsonData.sid );
		pInstance.SetServerPID( cJsonData.pid );		
		pInstance.SetServerTime( cJsonData.time );
		
		// 取得後の情報を保存
		FacilityDataManager.Instance.SaveSystemData();

		// 試合終了後なら終了する
		int iBattleFinish = int.Parse( cJsonData.battle );
		// The battle end time defaults to now, so the Wait screen sees no battle in progress. Only
		// when "battle" is 1 is the expected end time used. int.Parse throws if the field is not
		// numeric.
		pInstance.SetBattleEndTime( pInstance.GetNowTime().ToBinary().ToString() );
		if( iBattleFinish == 1 )
		{
			pInstance.SetBattleEndTime( cJsonData.battle_expected );
		}
		
		int iPvPFinish = int.Parse( cJsonData.shield );
		pInstance.SetShieldEndTime( pInstance.GetNowTime().ToBinary().ToString() );
		if( iPvPFinish == 1 )
		{
			pInstance.SetShieldEndTime( cJsonData.shield_expected );
		}
		
		// 試合の内容
		pInstance.SetDefenseInfo( cJsonData.defense );
		
        // ゲーム共通設定 スライム系
		pInstance.SetSlimeMaxNum( SlimeType.Blue, cJsonData.gameconfig.iSlimeMax );
		// The same four settings are copied for the blue, red and gold slime types.
		pInstance.SetSlimeEmergenceCoefficient( SlimeType.Blue, cJsonData.gameconfig.dSlimeEncount );
		pInstance.SetSlimeGetCoefficient( SlimeType.Blue, cJsonData.gameconfig.iSlimeGarnestone );
		pInstance.SetSlimeInterval( SlimeType.Blue, cJsonData.gameconfig.iSlimeInterval );
        
		// 赤スライム
		pInstance.SetSlimeMaxNum( SlimeType.Red, cJsonData.gameconfig.iRedSlimeMax );
		pInstance.SetSlimeEmergenceCoefficient( SlimeType.Red, cJsonData.gameconfig.dRedSlimeEncount );
		pInstance.SetSlimeGetCoefficient( SlimeType.Red, cJsonData.gameconfig.iRedSlimeGarnestone );
		pInstance.SetSlimeInterval( SlimeType.Red, cJsonData.gameconfig.iRedSlimeInterval );
        
		// 金スライム
		pInstance.SetSlimeMaxNum( SlimeType.Gold, cJsonData.gameconfig.iGoldSlimeMax );
		pInstance.SetSlimeEmergenceCoefficient( SlimeType.Gold, cJsonData.gameconfig.dGoldSlimeEncount );
		pInstance.SetSlimeGetCoefficient( SlimeType.Gold, cJsonData.gameconfig.iGoldSlimeGarnestone );
		pInstance.SetSlimeInterval( SlimeType.Gold, cJsonData.gameconfig.iGoldSlimeInterval );
		
		// 告知フラグを保持
		pInstance.ForceNoticeFlag = ( cJsonData.forcenotice == 1 ) ? true : false;
		// Keeps the forced-notice flag and the notice URL for later screens.
		pInstance.NoticeURL = cJsonData.gameconfig.sNoticeUrl;
		
		// ゲーム起動時間を保持
		pInstance.SetStartUpTime();
		
		// 特別マップイベント管理情報の初期化
		pInstance.ResetSpecialEventData();
		
		// 特別マップイベント情報が記載されていたら、保持
		if( cJsonData.specialmapinfo != null )
		{
			// A special event is added only when the reply has one. The dates default to now and
			// the win and loss multipliers to 3.0 and 0.6 when their strings do not parse.
			System.DateTime tSpStart = pInstance.GetNowTime();
			System.DateTime tSpEnd = pInstance.GetNowTime();
			double dSinglePlayWin = 3.0;
			double dSinglePlayLoss = 0.6;
			
			// 時間変換
			if( long.TryParse( cJsonData.specialmapinfo.StartDate, out lTemp ) )
			{
				tSpStart = System.DateTime.FromBinary( lTemp );
			}
			
			if( long.TryParse( cJsonData.specialmapinfo.EndDate, out lTemp ) )
			{
				tSpEnd = System.DateTime.FromBinary( lTemp );
			}

			// 勝ち負けだけ情報を反映
			if( double.TryParse( cJsonData.specialmapinfo.dSinglePlayWin, out dParseNum ) )
			{
				dSinglePlayWin = dParseNum;
			}
			if( double.TryParse( cJsonData.specialmapinfo.dSinglePlayLoss, out dParseNum ) )
			{
				dSinglePlayLoss = dParseNum;
			}

			SpecialEventItem pAddItem = new SpecialEventItem( cJsonData.specialmapinfo.iVer, tSpStart, tSpEnd, dSinglePlayWin, dSinglePlayLoss );
			pInstance.AddSpecialEventData( pAddItem );
		}
		
		
		// 設定を変更
		m_pItemLimitTimeList = new List<TitleManager.ItemLimitTime>();
		
		// Copies the list so _LoadModel always iterates a non-null list, which is empty when the
		// reply had none.
		if( cJsonData.iteminfo != null )
		{
			m_pItemLimitTimeList = new List<TitleManager.ItemLimitTime>(cJsonData.iteminfo);
		}
		
		// ランキング情報の受信
		int iTotalRankNow;
		// Ranks that fail to parse become 0.
		int iTotalRankOld;
		int iPeriodRankNow;
		int iPeriodRankOld;
		
		int.TryParse( cJsonData.totalranknow, out iTotalRankNow );
		int.TryParse( cJsonData.totalrankold, out iTotalRankOld );
		int.TryParse( cJsonData.periodranknow, out iPeriodRankNow );
		int.TryParse( cJsonData.periodrankold, out iPeriodRankOld );
		// The announcement is cleared first and set only when a rank changed, so a total rank
		// moving from 8 to 5 shows the report and equal ranks show nothing.
		pInstance.SetRankingAnnounceItem( null );
		
		// 順位が変わっていたら、重報告画面用に設定を上書きしておく
		if( iTotalRankNow != iTotalRankOld || iPeriodRankNow != iPeriodRankOld )
		{
			RankingAnnounceItem pAddRankInfo = new RankingAnnounceItem();
			pAddRankInfo.m_tLastTime = pInstance.GetNowTime();
			pAddRankInfo.countdate 		= cJsonData.countdate;
			pAddRankInfo.totalRankNow 	= iTotalRankNow;
			pAddRankInfo.totalRankOld 	= iTotalRankOld;
			pAddRankInfo.periodRankNow 	= iPeriodRankNow;
			pAddRankInfo.periodRankOld 	= iPeriodRankOld;
			pInstance.SetRankingAnnounceItem( pAddRankInfo );
		}
		
		// ブレイクラッシュ攻撃発動時の減らすエナジー
		pInstance.SetBreakRushGarnestone( cJsonData.gameconfig.dBreakRushGarnestone );

		// ブーストアップ取得
		if( cJsonData.gameconfig.iBoostManaPonp != null )
		{
			// The arrays are cloned, so later changes to the parsed reply do not reach the values
			// _LoadModel applies.
			m_iBoostManaPonp = (int[])cJsonData.gameconfig.iBoostManaPonp.Clone();
		}
		if( cJsonData.gameconfig.iBoostGoldPit != null )
		{
			m_iBoostGoldPit = (int[])cJsonData.gameconfig.iBoostGoldPit.Clone();
		}
		if( cJsonData.gameconfig.iBoostBraveTavern != null )
		{
			m_iBoostBraveTavern = (int[])cJsonData.gameconfig.iBoostBraveTavern.Clone();
		}
		if( cJsonData.gameconfig.iBoostHeroBase != null )
		{
			m_iBoostHeroBase = (int[])cJsonData.gameconfig.iBoostHeroBase.Clone();
		}

		Camera.main.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
        
        // A fully successful login resets the retry count so later failures start counting from
        // zero.
        m_iRetryCount = 0;
		//-------------------------------

		// 終了
		return true;
	}
	
	//-------------------------------
	// レシート情報の送信を行う
	private void _SendReceipt()
	{
		NetworkManager pNetMng;
		string sProcName = string.Empty;
		
		pNetMng = NetworkManager.Instance;
		
		// Only the signed-data form of receipt verification is sent here. The session ID obtained
		// at login is required, which is why this runs after Login.
		sProcName = "payment_verify_play_signature";
		string data = JsonMapper.ToJson(new _payment_verify_play_signature_send_info(){signed_data=GlobalVariable.Instance.GetSystemData().SignedData, signature=GlobalVariable.Instance.GetSystemData().Signature});

		// レシート情報送信
		m_pConnectInfo = pNetMng.Connect( sProcName, GlobalVariable.Instance.GetPlayerUID(), GlobalVariable.Instance.GetServerSID(), data, false );
		
		// Changing the step here makes the next ServerProc update poll the receipt reply.
		m_eServerProcState = ServerProcState.SendRecipt;
	}
	
	//-------------------------------
	// レシート情報送信処理の実処理
	private bool _SendReceiptProc()
	{
		ResultSendReceipt cJsonData;

		// 処理が終わっているかを調べる
		if( !m_pConnectInfo.IsEnd() )
		{
			// 同期処理中
			return false;
		}

		// JSON の取得
		cJsonData = new ResultSendReceipt();
		// A parse failure resets the server step to None. The whole login sequence then runs
		// again, and because the receipt is still stored it is sent once more.
		try {
			cJsonData.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		} 
		catch 
		{
			// タイトルの際時点は、止まることは許されないので、エラーになったら、この処理はなかったことにする
			m_eServerProcState = ServerProcState.None;
			
			return false;
		}

		// エラーチェック
		if( m_pConnectInfo.IsError() || System.Array.IndexOf( m_sPayResultCodes, cJsonData.code ) < 0 )
		{
			// The reply counts as accepted only if its code is in m_sPayResultCodes. Any other
			// code restarts from None just like a parse failure.
			m_eServerProcState = ServerProcState.None;
			
			// 異常終了
			return false;
		}

		// Clearing and saving the receipt stops it being sent again on the next title visit.
		GlobalVariable.Instance.GetSystemData().SignedData = string.Empty;
		GlobalVariable.Instance.GetSystemData().Signature = string.Empty;
		
		// 取得後の情報を保存
		FacilityDataManager.Instance.SaveSystemData();

		m_eServerProcState = ServerProcState.End;
		
		
		// プロシージャ終了
		return true;
	}

	//-------------------------------
	// プレイヤーセーブデータのDL処理
	private void _ServerPlayerDataDownload()
	{
		// セーブデータ取得プロシージャの作成
		m_pPlayerSaveDataDownloadProc = new PlayerSaveDataDownloadProc();
		// Starts the download and switches the step to PlayerData; the Wait state then calls
		// _ServerPlayerDataDownloadProc each update.
		m_pPlayerSaveDataDownloadProc.ServerPlayerDataDownload();
		m_eServerProcState = ServerProcState.PlayerData;
	}
	
	//-------------------------------
	// プレイヤーセーブデータのDL処理の中身
	private bool _ServerPlayerDataDownloadProc()
	{
		// 操作できる態勢ではない！（よって続行不可！）
		if( m_pPlayerSaveDataDownloadProc == null )
		{
			return false;
		}
		
		// ウェイト中に終了していない場合は、次フレームでの、処理とする
		m_pPlayerSaveDataDownloadProc.Proc();
		// Advances the download once per call and returns false until it finishes.
		if( !m_pPlayerSaveDataDownloadProc.IsEnd() )
		{
			return false;
		}
		
		// セーブデータ取得プロシージャが失敗していた
		if( m_pPlayerSaveDataDownloadProc.IsError() || m_pPlayerSaveDataDownloadProc.GetErrorCode() != "0000" )
		{
			// エラー表示
			GlobalVariable.Instance.ShowErrorDialog( m_pPlayerSaveDataDownloadProc.GetErrorCode(), string.Empty);
			m_eState = State.Error;
			return false;
		}
		
		//-------------------------------
		if( !GlobalVariable.Instance.IsServerNotConnect() )
		{
			// With a server connection the downloaded save becomes the player info; without one
			// the debug file is loaded instead.
			PlayerSaveDataDownloadProc.ResumeNotice pResumeNotice = m_pPlayerSaveDataDownloadProc.GetResumeNoticeData();
	
			//-------------------------------
			// サーバーの情報を設定に書き込み
			GlobalVariable.Instance.SetServerRentalCount( m_pPlayerSaveDataDownloadProc.GetServerRentalCount() );
			GlobalVariable.Instance.SetPlayerInfo( m_pPlayerSaveDataDownloadProc.GetPlayerSaveData() );
			//-------------------------------
		}
		else
		{
			FacilityDataManager.Instance.DebugFileLoad();
		}
		
		// 操作を不能にしておく
		m_pPlayerSaveDataDownloadProc = null;
		
		//-------------------------------
		// モデルのロード処理へ移行する
		m_eServerProcState = ServerProcState.LoadModel;
		// The download object is dropped and model loading starts as a coroutine. The coroutine
		// sets the step to End when it finishes.
		this._StartLoad();
		
		//-------------------------------
		return true;
	}
	
	
	//-------------------------------
	// ロード処理
	private void _StartLoad()
	{
		// 必要な処理を呼び出し
		this.StartCoroutine( this._LoadModel(null) );
	}
	
	
	//-------------------------------
	// マップディスプレイオブジェクト利用データ
	private IEnumerator _LoadModel(GameObject obj)
	{
		AssetBundleManager	pAssetBundle;
		pAssetBundle = AssetBundleManager.Instance;

		//-------------
		// 実処理
		//-------------
		// 施設データのロード準備
		FacilityItemManager.Instance.LoadFromFile();
		// Each yield returns control until the next frame, so loading is spread over frames while
		// the Wait screen keeps updating.
		yield return false;

		//-------------
		// 特別アイテムの管理用データに送信データを反映
		System.DateTime tStartDate = GlobalVariable.Instance.GetNowTime();
		System.DateTime tEndDate = GlobalVariable.Instance.GetNowTime();
		// Applies each limited-time entry from the login reply to the special decoration manager.
		for( int lop = 0; lop < m_pItemLimitTimeList.Count; lop++ )
		{
			long lTime;
			
			if( long.TryParse( m_pItemLimitTimeList[lop].StartDate, out lTime ) )
			{
				tStartDate = System.DateTime.FromBinary( lTime );
			}
			if( long.TryParse( m_pItemLimitTimeList[lop].EndDate, out lTime ) )
			{
				tEndDate = System.DateTime.FromBinary( lTime );
			}

			SpecialDecoManager.Instance.SetSpDecoLimitTime( m_pItemLimitTimeList[lop].Itemid, tStartDate, tEndDate );
		}

		// ブーストアップ設定
		FacilityLevelInfo pLevelInfo;
		// Writes the boost values into the third parameter of each level item, in level order.
		if( m_iBoostManaPonp != null )
		{
			pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(FacilityType.ManaPomp);
			for( int lop = 0; lop < pLevelInfo.GetItemNum(); lop++ )
			{
				pLevelInfo.GetItem(lop).SetPramC(m_iBoostManaPonp[lop]);
			}
		}
		if( m_iBoostGoldPit != null )
		{
			pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(FacilityType.GoldPomp);
			for( int lop = 0; lop < pLevelInfo.GetItemNum(); lop++ )
			{
				pLevelInfo.GetItem(lop).SetPramC(m_iBoostGoldPit[lop]);
			}
		}
		if( m_iBoostBraveTavern != null )
		{
			pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(FacilityType.Inn);
			for( int lop = 0; lop < pLevelInfo.GetItemNum(); lop++ )
			{
				pLevelInfo.GetItem(lop).SetPramC(m_iBoostBraveTavern[lop]);
			}
		}
		if( m_iBoostHeroBase != null )
		{
			pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(FacilityType.HeroBase);
			for( int lop = 0; lop < pLevelInfo.GetItemNum(); lop++ )
			{
				pLevelInfo.GetItem(lop).SetPramC(m_iBoostHeroBase[lop]);
			}
		}

		// ロード表示の初期化
		UISprite pLoadingObj = m_pLoadingLabel.transform.FindChild("Sprite").GetComponent<UISprite>();
		pLoadingObj.alpha = 1.0f;
		pLoadingObj.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		
        // マップのインスタンスを取得
		MapManager pMapMng = MapManager.Instance;
		// Each saved facility needs a model of its type and level in the map cache. Cached ones
		// are reused; missing ones are instantiated from Resources and added.
		List<FacilitySaveItem> pFactoryDataList = GlobalVariable.Instance.GetFactoryList();
		for (int lop = 0; lop < pFactoryDataList.Count; lop++)
		{
			FacilityBaseSaveData baseSaveData = new FacilityBaseSaveData(pFactoryDataList[lop].GetData());
			GameObject loadObj = pMapMng.GetCacheFacility(baseSaveData.GetFacilityType(), baseSaveData.GetLevel());
			if (loadObj == null)
			{
				// 予めロードしていない施設データの新規作成
				string pFilename = pMapMng.GetModelFileName(baseSaveData.GetFacilityType(), baseSaveData.GetLevel());
				loadObj = (GameObject)GameObject.Instantiate( Resources.Load(pFilename) );
				yield return false;
				
				// New models are kept inactive so that only the cache holds them until the map
				// scene uses them.
				loadObj.SetActive(false);
                FacilityBaseClass facilityBase = loadObj.GetComponent<FacilityBaseClass>();

				facilityBase.SetFacilityType(baseSaveData.GetFacilityType());
				facilityBase.SetLevel(baseSaveData.GetLevel());

				pMapMng.AddCacheFacility(facilityBase);
			}
			
			yield return false;
		}
		
		// リソースのロードがはかどるまでウエイトをとる
		while( pAssetBundle.GetLoadStackNum() > 0 )
		{
			// Waits while AssetBundleManager still has queued loads.
			yield return false;
		}

		//-------------
		// 画面に表記する内容を記述
		//-------------
		// 終了シグナルを立て
		m_eServerProcState = ServerProcState.End;
		yield return false;

		//-------------
		// ローディング画面の変更
		//-------------
        m_pTouchStart.SetActive(true);
        // Loading is finished: the loading indicator and bar are replaced with the touch-to-start
        // prompt.
        m_pLoadingLabel.SetActive(false);
		m_pLoadingBarObj.SetActive(false);
        m_pLoadingBarLabel.text = string.Empty;
	}

	/// <summary>
	/// Progress is the number of finished loads over m_iLoadingCount. With 10 queued and 3
	/// remaining, 7/10 = 0.7 gives "70 %" and a bar at 0.7.
	/// </summary>
	public void AssetBundleLoadComplete( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		// ロード数を取得
		int iCurCount = m_iLoadingCount - AssetBundleManager.Instance.GetLoadStackNum();
		
		float fProg = ((float)iCurCount)/((float)m_iLoadingCount);
        m_pLoadingBarLabel.text = Mathf.CeilToInt( fProg * 100.0f ) + " %";
        m_pLoadingBar.value = fProg;
	}
}
