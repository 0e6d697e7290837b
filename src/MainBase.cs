using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Object = UnityEngine.Object;



public class PlayerSaveDataDownloadProc
{
	private ConnectionInfo	m_pConnectInfo;
	private ResultPlayerDataDownload	m_pResult;

    public class ResumeNotice
    {
		public int battle;
		public int present;
		public int capture;
		public int friend;
    }

	public class ResultPlayerDataDownload	: ResultBase
	{
		public PlayerSaveData				fielddata;
        public ResumeNotice notice;
        public List<ServerRentalCount> rentalcount;

		protected override void _LoadFromJsonString()
		{
			ResultPlayerDataDownload src = JsonMapper.ToObject<ResultPlayerDataDownload>( data );
			result		= src.result;
			code		= src.code;
			fielddata	= src.fielddata;
			notice = src.notice;
            rentalcount = src.rentalcount;
        }
	};

	public PlayerSaveDataDownloadProc()
	{
		
	}

	public void	ServerPlayerDataDownload()
	{
		GlobalVariable gv			= GlobalVariable.Instance;

		string	uid		= gv.GetPlayerUID();
		string	sid		= gv.GetServerSID();

		// サーバの場所決める
		m_pConnectInfo = NetworkManager.Instance.Connect( "status_resume", uid, sid, null,false );
	}

	public bool	Proc()
	{
		if( m_pConnectInfo.IsEnd() == false ){
			return false;
		}


		DebugLog.Log( m_pConnectInfo.GetDownloadText() );

		m_pResult	= new ResultPlayerDataDownload();
		try {
			m_pResult.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		} catch {
			m_pResult.result = "NG";
			m_pResult.code	= "0500";
			return true;
		}

		if( m_pConnectInfo.IsError() || m_pResult.code != "0000" ){
            return true;
		}

		return true;
	}

	public bool	IsEnd()
	{
		return	m_pResult != null;
	}

	public bool	IsError()
	{
		return	m_pConnectInfo.IsError();
	}

	public string	GetErrorCode()
	{
		return	m_pResult.code;
	}

	public PlayerSaveData	GetPlayerSaveData()
	{
		return	m_pResult.fielddata;
	}

	public ResumeNotice GetResumeNoticeData()
	{
		return m_pResult.notice;
	}
    
    public List<ServerRentalCount> GetServerRentalCount()
    {
        return m_pResult.rentalcount;
    }
    
};
public class SpecialEventItem
{

	public int				m_iEventVer;
	public DateTime			m_tStartTime;		//!<<< プロム開始日時
	public DateTime			m_tEndTime;			//!<<< プロム終了予定日時
	public double			m_dSinglePlayWin;	//!<<< < 勝利報酬
	public double			m_dSinglePlayLoss;	//!<<< < 敗北報酬
	
	public SpecialEventItem( int eventVer, DateTime start, DateTime end, double dSinglePlayWin, double dSinglePlayLoss )
	{
		m_iEventVer			= eventVer;
		m_tStartTime		= start;
		m_tEndTime			= end;
		m_dSinglePlayWin	= dSinglePlayWin;
		m_dSinglePlayLoss	= dSinglePlayLoss;
	}

	public int GetEventVer()
	{
		return	m_iEventVer;
	}


	public DateTime GetStartTime()
	{
		return	m_tStartTime;
	}


	public DateTime GetEndTime()
	{
		return	m_tEndTime;
	}


	public double GetSinglePlayWin()
	{
		return	m_dSinglePlayWin;
	}


	public double GetSinglePlayLoss()
	{
		return	m_dSinglePlayLoss;
	}

};
public class RankingAnnounceItem
{
	public DateTime m_tLastTime;
	public string countdate;
	public int totalRankNow;
	public int totalRankOld;
	public int periodRankNow;
	public int periodRankOld;
}
public static class	DebugLog
{
	public static void	Log( object text )
	{
	}

	public static void	LogError( object text )
	{
	}
	
	public static void	LogWarning( object text )
	{
	}
}

public class JsonMapper
{
    static JsonMapper()
    {
        LitJson.JsonMapper.RegisterExporter<float>(delegate(float obj, JsonWriter writer)
        {
            writer.Write(Convert.ToDouble(obj));
        });
        LitJson.JsonMapper.RegisterImporter<double, float>(delegate(double input)
        {
            return Convert.ToSingle(input);
        });
        LitJson.JsonMapper.RegisterImporter<int, long>(delegate(int input)
        {
            return Convert.ToInt64(input);
        });
    }

    public static T ToObject<T>(string json)
    {
        return LitJson.JsonMapper.ToObject<T>(json);
    }

    public static string ToJson(object obj)
    {
        return LitJson.JsonMapper.ToJson(obj);
    }
}

public class AchievementItem {
    private	string	m_strID		= null;
    private	string	m_strName	= null;
    private	string	m_strDesc	= null;

	private	string[]	m_strRemunerationType = null;
	private	int[]		m_strRemunerationNum = null;
	private	string	m_strIOS_ID	= null;
    private	string	m_strAndroid_ID	= null;

    public AchievementItem()
    {
    }

    public  bool    Initialize( string[] itemData )
    {
		if( itemData[0] == string.Empty ) {
			return	false;
        }

		m_strRemunerationType	= new string[2];
		m_strRemunerationNum	= new int[2];


		m_strID					= itemData[0];
		m_strName				= MessageManager.Instance.GetText(itemData[1]);
		m_strDesc				= MessageManager.Instance.GetText(itemData[2]);
		m_strRemunerationType[0]= itemData[3];
		m_strRemunerationNum[0]	= int.Parse(itemData[4]);
		m_strRemunerationType[1]= itemData[5];
		m_strRemunerationNum[1]	= int.Parse(itemData[6]);
		m_strIOS_ID				= itemData[7];
		m_strAndroid_ID			= itemData[8];
		
        return  true;
    }

	public  string GetID()
    {
		return	m_strID;
    }

	public  string GetName()
    {
		return	m_strName;
    }

	public  string GetDesc()
    {
		return	m_strDesc;
    }

	public  string GetRemunerationType( int index )
    {
		return	m_strRemunerationType[index];
    }

	public  int GetRemunerationNum( int index )
    {
		return	m_strRemunerationNum[index];
    }

	public  string GetMobileID()
    {
#if UNITY_ANDROID
		return	m_strAndroid_ID;
#else
		return m_strIOS_ID;
#endif
    }
}

public class AchievementManager : MonoBehaviour {
	private List<AchievementItem>	m_pItemList	= null;
	private	int	m_iAchievedCount	= 0;
	private	int	m_iNotReleaseCount	= 0;
	private int[] m_iReleaseNumTable = null;

	protected static AchievementManager instance = null;

	public	static AchievementManager Instance
	{
		get {
			if (instance == null) {
				instance = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
				if(instance == null) {
					DebugLog.LogError ("AchievementManager Instance Error");
				}
			}
			return instance;
		}
	}

	void Awake() 
	{

		GameObject[] objs = GameObject.FindGameObjectsWithTag ("AchievementManager");
		if (objs.Length > 1) {
			Destroy (this.gameObject);
		} else {
			DontDestroyOnLoad (this.gameObject);
		}



		m_iReleaseNumTable = new int[]{
				5,
				10,
				15,
				5,
				10,
				15,
				5,
				10,
				15,
				4,
				11,
				17,
				2,
				3,
				4,
				2,
				3,
				4,
				1,
				2,
				3,
				5,
				10,
				15,
				5,
				10,
				15,
				2,
				3,
				5,
				500000,
				1000000,
				5000000,
				500000,
				1000000,
				5000000,
				100000,
				500000,
				1000000,
				1500,
				2000,
				2500,
				2,
				3,
				5,
				10,
				20,
				30,
				10,
				30,
				50,
				100,
				300,
				500,
				50,
				200,
				500,
				50,
				200,
				500,
				50,
				100,
				200,
				50,
				100,
				200,
				2,
				5,
				10,
		};

	}

	public  void    Initialize()
    {
		if( m_pItemList != null ){
			m_pItemList.Clear();
		}
		m_pItemList		= null;
		m_pItemList			= new List<AchievementItem>();
		
		TextAsset bindata   = Resources.Load ("data/AchievementData") as TextAsset;     //Resourcesからデータを取得
		string[] data = bindata.text.Split (new string[]{ "\r\n" }, System.StringSplitOptions.None);		//改行コードでバラバラにする
		
		int i, dataCnt;
		for( i = 0, dataCnt = data.Length -1; i < dataCnt; i++ )		//行末まで繰り返し
		{
			string[] inputData = data[i].Split (new string[]{ "," }, System.StringSplitOptions.None);      //カンマごとに分解
			
			AchievementItem	pItem	= new AchievementItem();
			if( pItem.Initialize( inputData ) ){
				m_pItemList.Add( pItem );
			}
		}
	}

	public int	GetAchievementNum()	{
		return m_pItemList.Count;
	}

	public	AchievementItem	GetAchievementItem( Achieve eAchieveType ) {
		return	m_pItemList[(int)eAchieveType];
	}

	public int	GetReleaseNum( Achieve eAchieveID ) {
		return m_iReleaseNumTable[(int)eAchieveID];
	}

	private void	_CheckAchievementContents( Achieve eAchieveID )
	{
		GlobalVariable	gv	= GlobalVariable.Instance;

		int	iProgress	= gv.GetPlayerInfo().GetAchievementProgress( (int)eAchieveID );
		int iReleaseNum = m_iReleaseNumTable[(int)eAchieveID];

		if( iProgress >= iReleaseNum ){
			m_iAchievedCount++;

			// 進捗済チェック
			if( false == gv.GetPlayerInfo().GetAchievementOpenState( (int)eAchieveID ) ){
				m_iNotReleaseCount++;
				return;
			}

			SocialManager.Instance.ReportProgress( eAchieveID );
		}


	}

	public void	ProgressCheck()
	{
		GlobalVariable	gv	= GlobalVariable.Instance;

		m_iAchievedCount	= 0;
		m_iNotReleaseCount	= 0;


		// 達成状況チェック
		// 本拠地
		_CheckAchievementContents( Achieve.ACH_MAINBASE_RANK_3 );
		_CheckAchievementContents( Achieve.ACH_MAINBASE_RANK_5 );
		_CheckAchievementContents( Achieve.ACH_MAINBASE_RANK_10 );
		// 魔素ポンプ
		_CheckAchievementContents( Achieve.ACH_GOLDPOMP_RANK_2 );
		_CheckAchievementContents( Achieve.ACH_GOLDPOMP_RANK_5 );
		_CheckAchievementContents( Achieve.ACH_GOLDPOMP_RANK_10 );
		_CheckAchievementContents( Achieve.ACH_MANAPOMP_RANK_2 );
		_CheckAchievementContents( Achieve.ACH_MANAPOMP_RANK_5 );
		_CheckAchievementContents( Achieve.ACH_MANAPOMP_RANK_10 );
		// 勇者本拠地
		_CheckAchievementContents( Achieve.ACH_HEROBASE_RANK_3 );
		_CheckAchievementContents( Achieve.ACH_HEROBASE_RANK_5 );
		_CheckAchievementContents( Achieve.ACH_HEROBASE_RANK_7 );
		// 建造可能数
		_CheckAchievementContents( Achieve.ACH_GOLDTANK_NUM_2 );
		_CheckAchievementContents( Achieve.ACH_GOLDTANK_NUM_3 );
		_CheckAchievementContents( Achieve.ACH_GOLDTANK_NUM_4 );
		_CheckAchievementContents( Achieve.ACH_MANATANK_NUM_2 );
		_CheckAchievementContents( Achieve.ACH_MANATANK_NUM_3 );
		_CheckAchievementContents( Achieve.ACH_MANATANK_NUM_4 );
		_CheckAchievementContents( Achieve.ACH_SNIPERTRANT_NUM_1 );
		_CheckAchievementContents( Achieve.ACH_SNIPERTRANT_NUM_2 );
		_CheckAchievementContents( Achieve.ACH_SNIPERTRANT_NUM_3 );
		_CheckAchievementContents( Achieve.ACH_KNIGHT_LEVEL_3 );
		_CheckAchievementContents( Achieve.ACH_KNIGHT_LEVEL_5 );
		_CheckAchievementContents( Achieve.ACH_KNIGHT_LEVEL_8 );
		_CheckAchievementContents( Achieve.ACH_GOLEM_LEVEL_3 );
		_CheckAchievementContents( Achieve.ACH_GOLEM_LEVEL_5 );
		_CheckAchievementContents( Achieve.ACH_GOLEM_LEVEL_7 );
		_CheckAchievementContents( Achieve.ACH_FAIRY_LEVEL_2 );
		_CheckAchievementContents( Achieve.ACH_FAIRY_LEVEL_3 );
		_CheckAchievementContents( Achieve.ACH_FAIRY_LEVEL_5 );
		// 魔素獲得
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_GOLD_1 );
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_GOLD_2 );
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_GOLD_3 );
		// マナ獲得
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_MANA_1 );
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_MANA_2 );
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_MANA_3 );
		// 資源獲得
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_RESOURCE_1 );
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_RESOURCE_2 );
		_CheckAchievementContents( Achieve.ACH_MULTI_GET_RESOURCE_3 );
		// 勇者ポイント獲得
		_CheckAchievementContents( Achieve.ACH_HEROPOINT_1 );
		_CheckAchievementContents( Achieve.ACH_HEROPOINT_2 );
		_CheckAchievementContents( Achieve.ACH_HEROPOINT_3 );
		// ブレイクラッシュの連鎖数過去最高
		_CheckAchievementContents( Achieve.ACH_BREAKRUSH_COMBO_2 );
		_CheckAchievementContents( Achieve.ACH_BREAKRUSH_COMBO_3 );
		_CheckAchievementContents( Achieve.ACH_BREAKRUSH_COMBO_5 );
		// シングルプレイステージ数
		_CheckAchievementContents( Achieve.ACH_SINGLE_STAGE5_CLEAR );
		_CheckAchievementContents( Achieve.ACH_SINGLE_STAGE15_CLEAR );
		_CheckAchievementContents( Achieve.ACH_SINGLE_STAGE30_CLEAR );
		// レンタルキャラクターでシングルプレイをクリアした数
		_CheckAchievementContents( Achieve.ACH_HERO_RENTAL_1 );
		_CheckAchievementContents( Achieve.ACH_HERO_RENTAL_2 );
		_CheckAchievementContents( Achieve.ACH_HERO_RENTAL_3 );
		// 本拠地を破壊した数
		_CheckAchievementContents( Achieve.ACH_MULTI_BREAK_MAINBASE_1 );
		_CheckAchievementContents( Achieve.ACH_MULTI_BREAK_MAINBASE_2 );
		_CheckAchievementContents( Achieve.ACH_MULTI_BREAK_MAINBASE_3 );
		// 勝利数
		_CheckAchievementContents( Achieve.ACH_MULTI_WIN_NUM_1 );
		_CheckAchievementContents( Achieve.ACH_MULTI_WIN_NUM_2 );
		_CheckAchievementContents( Achieve.ACH_MULTI_WIN_NUM_3 );
		// パーフェクト勝利数
		_CheckAchievementContents( Achieve.ACH_MULTI_PERFECT_WIN_NUM_1 );
		_CheckAchievementContents( Achieve.ACH_MULTI_PERFECT_WIN_NUM_2 );
		_CheckAchievementContents( Achieve.ACH_MULTI_PERFECT_WIN_NUM_3 );
		// 回復勝利数
		_CheckAchievementContents( Achieve.ACH_RECOVERY_WIN_NUM_1 );
		_CheckAchievementContents( Achieve.ACH_RECOVERY_WIN_NUM_2 );
		_CheckAchievementContents( Achieve.ACH_RECOVERY_WIN_NUM_3 );
		// ディフェンス勝利数
		_CheckAchievementContents( Achieve.ACH_DEFENSE_WIN_NUM_1 );
		_CheckAchievementContents( Achieve.ACH_DEFENSE_WIN_NUM_2 );
		_CheckAchievementContents( Achieve.ACH_DEFENSE_WIN_NUM_3 );
		// フレンド数
		_CheckAchievementContents( Achieve.ACH_FRIEND_NUM_1 );
		_CheckAchievementContents( Achieve.ACH_FRIEND_NUM_2 );
		_CheckAchievementContents( Achieve.ACH_FRIEND_NUM_3 );

	}

	public int	GetReleaseCount() {
		return m_iAchievedCount;
	}

	public int	IsNotReleaseCount() {
		return m_iNotReleaseCount;
	}

}

public class AssetBundleManager : MonoBehaviour {

	// リクエストアイテム
	public class LoadItem
    {
		public bool			bIsLoad		= false;
        public string       itemName    = string.Empty;
        public string       assetFileName= string.Empty;
        public Object       pObject     = null;
        public onLoadComplete   pCallback= null;
        public int          iVersion    = 1;
		public bool			bIsLoading	= false;
    }

	// ロード用コールバックデリゲート
	public delegate void onLoadComplete( Object pObject, Object pLoadData );

	private List<LoadItem>			m_pLoadRequestList	= null;
	protected static AssetBundleManager instance = null;
	private	int						m_iErrorCount = 0;

	public	static AssetBundleManager Instance
	{
        get {
            if (instance == null) {
                instance = (AssetBundleManager)FindObjectOfType (typeof(AssetBundleManager));
                if(instance == null) {
                    DebugLog.LogError ("AssetBundleManager Instance Error");
                }
            }
            return instance;
        }
	}

	void Awake() 
	{
        GameObject[] objs = GameObject.FindGameObjectsWithTag ("AssetBundleManager");
        if (objs.Length > 1) {
            Destroy (this.gameObject);
        } else {
            DontDestroyOnLoad (this.gameObject);
        }

        Initialize();
    }

	public  void    Initialize() {
		m_pLoadRequestList	= new List<LoadItem>();
    }

	public  void    LoadData( string name, string assetType, Object pObject, int iVersion, onLoadComplete Callback )
    {
		string	path = string.Empty;
#if UNITY_ANDROID
		path = assetType + ".android.unity3d";
#else
		path = "Game/" + assetType + ".iOS.unity3d";
#endif

		LoadItem	pRequest	= new LoadItem();
		pRequest.bIsLoad		= false;
		pRequest.bIsLoading		= false;
		pRequest.itemName		= name;
		pRequest.assetFileName	= path;
		pRequest.iVersion		= iVersion;
		pRequest.pObject		= pObject;
		pRequest.pCallback		= Callback;

		m_pLoadRequestList.Add( pRequest );
    }
	
	public IEnumerator LoadStreamingAssets( LoadItem pLoadItem, int version = 1 )
    {
        m_iErrorCount = 0;
        string url = "jar:file://" + Application.dataPath + "!/assets/" + pLoadItem.assetFileName;
        url = "https://bundle-host.example/asset/Android/" + pLoadItem.assetFileName;

        while (true) {
            DebugLog.Log("AssetBundleUrl: " + url);
            DebugLog.Log("AssetBundle LoadItem: " + pLoadItem.itemName);

            while (!Caching.ready) {
    		    yield return null;
            }

            // ロード
            WWW www = WWW.LoadFromCacheOrDownload(url, version);
            yield return www;

            // エラー
            if (www.error != null) {
                pLoadItem.bIsLoad = true;
        		Debug.LogError("WWWダウンロードにエラーがありました:" + www.error);
                if (pLoadItem.itemName != null) {
                    if (++m_iErrorCount <= 3) {
                        www.Dispose();
                        continue;
                    }
                		
                    if (pLoadItem.pCallback != null) {
                        pLoadItem.pCallback(pLoadItem.pObject, null);
                    }
                }
            } else {
                AssetBundle assetBundle = www.assetBundle;

                // ロードが指示されている
                if (pLoadItem.itemName != null && pLoadItem.pCallback != null) {
                    Object pObj = assetBundle.Load(pLoadItem.itemName);
                    if (pObj != null) {
                        pObj = Instantiate(pObj);
                    } else {
                        if (++m_iErrorCount <= 3) {
                            assetBundle.Unload (true);
                            www.Dispose();
                            continue;
                        }
                    }
                    pLoadItem.pCallback(pLoadItem.pObject, pObj);
                }

                assetBundle.Unload (true);
            }

            www.Dispose();
            pLoadItem.bIsLoad = true;

    		DebugLog.Log("DownloadAndCache end");
            yield break;
        }
    }

	public void Update() {
		if (m_pLoadRequestList == null) {
			return;
		}
		
		// ロードリクエスト数が 0 より大きい
		if( m_pLoadRequestList.Count > 0 ){
			// ロードが終了しているので削除
			if( m_pLoadRequestList[0].bIsLoad ){
				m_pLoadRequestList.RemoveAt( 0 );
			}
			else if( m_pLoadRequestList[0].bIsLoading ){
                return;
			}
			
			if( m_pLoadRequestList.Count > 0 ){
                m_pLoadRequestList[0].bIsLoading    = true;
				StartCoroutine( LoadStreamingAssets( m_pLoadRequestList[0], m_pLoadRequestList[0].iVersion ) );
			}
		}
	}

	public int	GetLoadStackNum()	{
        if (m_pLoadRequestList == null) {
    		return	0;
        }
		return m_pLoadRequestList.Count;
	}

}
/*===========================================================================*/
/* シングルトンの親クラス                                                    */
/*===========================================================================*/
public class SingletonMonoBehaviourBase<T> : MonoBehaviour where T : MonoBehaviour {
	protected static T instance = null;

	public static T Instance
	{
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				if(instance == null) {
					DebugLog.LogError ("An instance of " + typeof(T) + 
					                  " is needed in the scene, but there is none.");
				}
			}
			
			return instance;
		}
	}
}
public class Binding {
}
