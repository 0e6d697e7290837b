/*
 * Persistent scene singleton that loads monument definitions from a text resource and answers
 * questions about them. Initialize builds the list of MonumentInfo rows, and the lookups by
 * monument type or model type read that list, so Initialize must run first. It also maps types to
 * behaviour classes and icon names. It counts how many of a monument exist across MapManager's
 * placed facilities and GlobalVariable's storage items.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonumentManager : MonoBehaviour
{
	//=-----------------
	//メンバ変数
	//=-----------------
	List<MonumentInfo> m_pMonumentList;					//モニュメント情報

	//=-----------------
	//シングルトン
	//=-----------------
	protected static MonumentManager instance;			//シングルトンインスタンス

	public static MonumentManager Instance
	{
		get
		{
			if( instance == null )
			{
				// The first access searches the scene. If no manager exists, it logs an error and
				// returns null, and later calls search again.
				instance = (MonumentManager)FindObjectOfType( typeof( MonumentManager ) );
				if( instance == null )
				{
					DebugLog.LogError ("MonumentManager Instance Error");
				}
			}
			return instance;
		}
	}

	//=-----------------
	//起動初期化
	//=-----------------
	void Awake()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag( "MonumentManager" );
		// The count includes this object only if it carries the tag. When more than one tagged
		// manager exists, this one destroys itself; otherwise it survives scene loads.
		if( 1 < objs.Length )
		{
			Destroy( this.gameObject );
		}
		else
		{
			DontDestroyOnLoad( this.gameObject );
		}
	}

	//=-----------------
	//初期化条件
	//=-----------------
	public void Initialize()
	{
		MonumentInfo cInfo;
		string[] sInfo;

		m_pMonumentList = new List<MonumentInfo>();
		TextAsset cText = Resources.Load( "data/MonumentEffectList" ) as TextAsset;
		// Rows are split on "\r\n" only; String.Split leaves text with bare "\n" line ends as a
		// single row.
		string[] sList = cText.text.Split( new string[]{ "\r\n" }, System.StringSplitOptions.None );

		//読み込み
		for( int i = 0; i < 2; i++ )
		{
			// Only the first two rows are read, and no header row is skipped; each row must split
			// into at least ten comma fields. Calling Initialize again rebuilds the list from
			// scratch.
			cInfo = new MonumentInfo();

			sInfo = sList[i].Split( new string[]{ "," }, System.StringSplitOptions.None );
			cInfo.Initialize( sInfo );
			m_pMonumentList.Add( cInfo );
		}
	}

	//=-----------------
	//情報
	//=-----------------
	//情報の情報を取得
	public MonumentInfo GetMonumentInfo( MonumentType eType )
	{
		MonumentInfo cInfo;

		if( eType == MonumentType.None )
		{
			return null;
		}

		// Returns the first entry whose type matches, so later duplicates are never reached.
		for( int i = 0; i < m_pMonumentList.Count; i++ )
		{
			cInfo = m_pMonumentList[i];
			if( cInfo == null )			{ continue; }
			if( cInfo.GetMonumentType() != eType ){ continue; }

			return cInfo;
		}

		return null;
	}

	//モデルから指定
	public MonumentType GetMonumentType( MonumentModelType eType )
	{
		MonumentInfo cInfo;
		int iMax;
		int iNum;
		int iCount;
		List<MonumentType> cList;

		iMax = m_pMonumentList.Count;
		cList = new List<MonumentType>();

		for( int i = 0; i < iMax; i++ )
		{
			cInfo = m_pMonumentList[i];
			if( cInfo == null )			{ continue; }
			// An entry whose model is Max is taken for any requested model. For example, with
			// BattleTime marked Mobile and HeroDown marked Max, a request for Vita leaves only
			// HeroDown, so HeroDown is always picked.
			if( cInfo.GetModelType() != eType && cInfo.GetModelType() != MonumentModelType.Max ){ continue; }
			cList.Add( cInfo.GetMonumentType() );
		}

		iCount = cList.Count;
		// GetRandom's max is exclusive. With no monument for the model, there is none to give.
		if( iCount == 0 ){ return MonumentType.None; }
		iNum = GlobalVariable.Instance.GetRandom( 0, iCount );

		return cList[iNum];
	}
	
	//情報を取得
	public MonumentBaseClass GetMonumentBaseClass( MonumentType eType )
	{
		MonumentBaseClass cInfo = new MonumentBaseClass();

		// Types without a case, None included, keep the plain MonumentBaseClass; Initialize runs
		// on whichever object is returned.
		switch( eType )
		{
		case MonumentType.BattleTime:	cInfo = new BattleTimeClass();		break;
		case MonumentType.HeroDown:		cInfo = new HeroDownClass();		break;
		}
		cInfo.Initialize();

		return cInfo;
	}

	public string GetIconFile( MonumentType eType )
	{
		// Types without a case return an empty string.
		string sFileName = string.Empty;

		switch ( eType )
		{
			case MonumentType.BattleTime:	sFileName = "icon_0218";	break;
			case MonumentType.HeroDown:		sFileName = "icon_0217";	break;
			case MonumentType.None:			sFileName = "icon_0219";	break;
		}

		return sFileName;
	}

	//=----------------
	//モニュメント関係
	//=----------------
	//あるタイプのモデルタイプを知る
	public MonumentModelType GetMonumentModelType( MonumentType eType )
	{
		MonumentInfo cInfo;

		for( int i = 0; i < m_pMonumentList.Count; i++ )
		{
			cInfo = m_pMonumentList[i];

			// The first match wins; a type not in the list gives None.
			if( cInfo.GetMonumentType() == eType )
			{
				return cInfo.GetModelType();
			}
		}

		return MonumentModelType.None;
	}

	public MonumentModelType GetMonumentModelType( FacilityType eType )
	{
		switch( eType )
		{
		case FacilityType.Monument_Mobile:		return MonumentModelType.Mobile;
		case FacilityType.Monument_Vita:		return MonumentModelType.Vita;
		default:								return MonumentModelType.None;
		}
	}

	//配置されているオブジェクトを探す
	public int GetOnMapCount( MonumentType eType )
	{
		int iCount;
		int iNum = 0;
		FacilityBaseClass pData;
		MonumentClass pMonument;

		StorageSaveItem pSaveItem;

		//ブロックの数
		iCount = MapManager.Instance.GetFacilityDataCount();

		for( int i = 0; i < iCount; i++ )
		{
			pData = MapManager.Instance.GetFacilityData( i );

			if( pData == null )			{ continue; }
			if( pData.IsMonumentObject() == false )			{ continue; }

			pMonument = (MonumentClass)pData;
			if( pMonument.GetMonumentType() != eType ){ continue; }

			// Each placed facility counts as one.
			iNum ++;
		}

		//ストレージ
		iCount = GlobalVariable.Instance.GetStorageItemNum();

		for( int i = 0; i < iCount; i++ )
		{
			pSaveItem = GlobalVariable.Instance.GetStorageItem( i );

			if( pSaveItem == null )	{ continue; }

			if( MapManager.Instance.IsMonument( pSaveItem.GetFacilityType() ) == false )
			{
				continue;
			}
			if( pSaveItem.GetMonumentType() != eType ){ continue; }

			// Storage items add their stored quantity, so two placed monuments plus a storage
			// stack of 3 give 5.
			iNum += pSaveItem.GetNum();
		}

		return iNum;
	}

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
