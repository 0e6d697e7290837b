using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the facility master data and answers the lookups on it: shop items, level tables,
/// unlocks, decoration effects, stage limits and the small per-level tables. LoadFromFile reads
/// the tables below from Resources (rows split on CRLF, columns on commas; rows with an empty
/// first column are skipped; cost kinds are the labels マナ/ゴールド/ブレイブコイズ/ガーネストン, times
/// are "日時間分"):
///   data/FacilityDataList       one FacilityItem per row
///   data/FacilityLevelDataList  one FacilityLevelInfo per item ID
///   data/FacilityUnlockDataList UnlockInfo rows (Fortress, Training, Inn, MagicLabo) and
///                               Monument,&lt;MonumentType&gt;,&lt;count at Fortress level 0&gt;,...
///   data/DecoEffectDataList     one DecoEffectInfo per decoration
///   data/FacilityTableDataList  rows named by their first column:
///     BattleTime,&lt;frames at Fortress level 0&gt;,...   PlayerExp,&lt;exp for player level 0&gt;,...
///     MatchingCost,&lt;gold at player level 0&gt;,...     StageLimit,&lt;hero point&gt;,&lt;rows&gt;
///     Stamina,&lt;crystals for 1&gt;,&lt;for 2&gt;,...        StageBlockWidth, Worker, RentalCost (see
///     FacilityTableItem.cs)
/// </summary>
public class FacilityItemManager : MonoBehaviour
{
	//=-----------------
	//メンバ変数
	//=-----------------
	private List<FacilityItem>			m_pItemList;				// 施設アイテム
	private List<FacilityLevelInfo>		m_pLevelInfoList;			// レベル情報
	private List<UnlockInfo>			m_pUnlockInfoList;			// 開放情報
	private List<DecoEffectInfo>		m_pDecoEffectList;			// 装飾効果
	private int[][]						m_iMonumentMax;				// モニュメント設置数(拠点レベル別)
	private int[]						m_iBattleTime;				// 戦闘時間(拠点レベル別、フレーム)
	private int[]						m_iPlayerExp;				// プレイヤーレベルの必要経験値
	private int[]						m_iMatchingCost;			// 対戦費用(プレイヤーレベル別)
	private List<int>					m_iStageLimitPoint;			// 高さ制限：必要ヒーローポイント
	private List<int>					m_iStageLimitHeight;		// 高さ制限：設置できる段
	private List<StageBlockWidthItem>	m_pStageBlockWidthList;		// 間口
	private List<FacilityWorkerItem>	m_pWorkerList;				// ワーカー購入
	private int[]						m_iStaminaData;				// スタミナ回復のクリスタル数
	private List<RentalCostDataItem>	m_pRentalCostList;			// レンタル割引

	//=-----------------
	//シングルトン
	//=-----------------
	protected static FacilityItemManager instance;

	public static FacilityItemManager Instance
	{
		get
		{
			if( instance == null )
			{
				instance = (FacilityItemManager)FindObjectOfType( typeof( FacilityItemManager ) );
				if( instance == null )
				{
					DebugLog.LogError( "FacilityItemManager Instance Error" );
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
		GameObject[] objs = GameObject.FindGameObjectsWithTag( "FacilityItemManager" );
		// One manager is kept across scene loads; a second object with the tag destroys itself.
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
	//読み込み
	//=-----------------
	public void LoadFromFile()
	{
		List<string[]> pRows;

		// レベル情報が先(アイテムが参照する)
		m_pLevelInfoList = new List<FacilityLevelInfo>();
		pRows = _LoadRows( "data/FacilityLevelDataList" );
		for( int i = 0; i < pRows.Count; i++ )
		{
			FacilityLevelInfo cInfo = new FacilityLevelInfo();
			cInfo.Initialize( pRows[i] );
			m_pLevelInfoList.Add( cInfo );
		}

		m_pItemList = new List<FacilityItem>();
		pRows = _LoadRows( "data/FacilityDataList" );
		for( int i = 0; i < pRows.Count; i++ )
		{
			FacilityItem cItem = new FacilityItem();
			cItem.Initialize( pRows[i], GetLevelInfo( pRows[i][0] ) );
			m_pItemList.Add( cItem );
		}

		m_pUnlockInfoList = new List<UnlockInfo>();
		m_iMonumentMax = new int[(int)MonumentType.Max][];
		pRows = _LoadRows( "data/FacilityUnlockDataList" );
		for( int i = 0; i < pRows.Count; i++ )
		{
			if( pRows[i][0] == "Monument" )
			{
				MonumentType eMonument = SetEnum( pRows[i][1], MonumentType.None );
				m_iMonumentMax[(int)eMonument] = SetIntList( pRows[i], 2 );
				continue;
			}
			FacilityType eType = SetEnum( pRows[i][0], FacilityType.None );
			UnlockInfo cUnlock = GetUnloCkInfo( eType );
			if( cUnlock == null )
			{
				cUnlock = new UnlockInfo();
				cUnlock.Initialize( eType );
				m_pUnlockInfoList.Add( cUnlock );
			}
			cUnlock.AddItem( pRows[i] );
		}

		m_pDecoEffectList = new List<DecoEffectInfo>();
		pRows = _LoadRows( "data/DecoEffectDataList" );
		for( int i = 0; i < pRows.Count; i++ )
		{
			DecoEffectInfo cEffect = new DecoEffectInfo();
			cEffect.Initialize( pRows[i] );
			m_pDecoEffectList.Add( cEffect );
		}

		_LoadTable( _LoadRows( "data/FacilityTableDataList" ) );
	}

	private void _LoadTable( List<string[]> pRows )
	{
		m_iBattleTime			= new int[0];
		m_iPlayerExp			= new int[0];
		m_iMatchingCost			= new int[0];
		m_iStaminaData			= new int[0];
		m_iStageLimitPoint		= new List<int>();
		m_iStageLimitHeight		= new List<int>();
		m_pStageBlockWidthList	= new List<StageBlockWidthItem>();
		m_pWorkerList			= new List<FacilityWorkerItem>();
		m_pRentalCostList		= new List<RentalCostDataItem>();

		for( int i = 0; i < pRows.Count; i++ )
		{
			string[] sData = pRows[i];
			switch( sData[0] )
			{
			case "BattleTime":		m_iBattleTime	= SetIntList( sData, 1 );	break;
			case "PlayerExp":		m_iPlayerExp	= SetIntList( sData, 1 );	break;
			case "MatchingCost":	m_iMatchingCost	= SetIntList( sData, 1 );	break;
			case "Stamina":			m_iStaminaData	= SetIntList( sData, 1 );	break;
			case "StageLimit":
				m_iStageLimitPoint.Add( Int32.Parse( sData[1] ) );
				m_iStageLimitHeight.Add( Int32.Parse( sData[2] ) );
				break;
			case "StageBlockWidth":
				{
					StageBlockWidthItem cWidth = new StageBlockWidthItem();
					cWidth.Initialize( sData );
					m_pStageBlockWidthList.Add( cWidth );
				}
				break;
			case "Worker":
				{
					FacilityWorkerItem cWorker = new FacilityWorkerItem();
					cWorker.Initialize( sData );
					m_pWorkerList.Add( cWorker );
				}
				break;
			case "RentalCost":
				{
					RentalCostDataItem cRental = new RentalCostDataItem();
					cRental.Initialize( sData );
					m_pRentalCostList.Add( cRental );
				}
				break;
			}
		}
	}

	// The table must use CRLF line ends, like the other master data.
	private List<string[]> _LoadRows( string sPath )
	{
		List<string[]> pRows = new List<string[]>();
		TextAsset cText = Resources.Load( sPath ) as TextAsset;
		string[] sList = cText.text.Split( new string[]{ "\r\n" }, StringSplitOptions.None );

		for( int i = 0; i < sList.Length; i++ )
		{
			string[] sInfo = sList[i].Split( new string[]{ "," }, StringSplitOptions.None );
			if( sInfo[0] == string.Empty )	{ continue; }
			pRows.Add( sInfo );
		}
		return pRows;
	}

	//=-----------------
	//文字列変換(各表で共通)
	//=-----------------
	public static AssetCostKind SetCostKind( string data )
	{
		if( data == "ゴールド" )		{ return AssetCostKind.Gold; }
		if( data == "マナ" )			{ return AssetCostKind.Mana; }
		if( data == "ブレイブコイズ" )	{ return AssetCostKind.Resource; }
		if( data == "ガーネストン" )	{ return AssetCostKind.Crystal; }

		// Any other label (なし) is no cost.
		return AssetCostKind.None;
	}

	// "<d>日<h>時間<m>分"; every marker must be there.
	public static TimeSpan SetTimeSpan( string data )
	{
		string[] sList = data.Split( new string[]{ "日" }, StringSplitOptions.None );
		string[] sTime = sList[1].Split( new string[]{ "時間" }, StringSplitOptions.None );
		string[] sMinute = sTime[1].Split( new string[]{ "分" }, StringSplitOptions.None );

		return new TimeSpan( Int32.Parse( sList[0] ), Int32.Parse( sTime[0] ), Int32.Parse( sMinute[0] ), 0 );
	}

	// An enum member by name; a name that is not a member gives eDefault.
	public static T SetEnum<T>( string data, T eDefault )
	{
		try
		{
			return (T)Enum.Parse( typeof( T ), data );
		}
		catch
		{
		}
		return eDefault;
	}

	// The integer columns from iStart to the end of the row.
	public static int[] SetIntList( string[] data, int iStart )
	{
		int[] iList = new int[data.Length - iStart];
		for( int i = 0; i < iList.Length; i++ )
		{
			iList[i] = Int32.Parse( data[iStart + i] );
		}
		return iList;
	}

	// The value for a level; a level past the end of the list keeps the last value.
	public static int GetLevelValue( int[] iList, int iLevel )
	{
		if( iList == null || iList.Length == 0 )
		{
			return 0;
		}
		if( iLevel < 0 )						{ iLevel = 0; }
		if( iLevel >= iList.Length )			{ iLevel = iList.Length - 1; }
		return iList[iLevel];
	}

	//=-----------------
	//施設アイテム
	//=-----------------
	public FacilityItem GetItem( FacilityType eType )
	{
		if( eType == FacilityType.None )
		{
			return null;
		}
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( m_pItemList[i].GetFacilityType() == eType )
			{
				return m_pItemList[i];
			}
		}
		return null;
	}

	// The index-th item of a shop menu, in table order.
	public FacilityItem GetItem( FacilityAssetMenuKind eKind, int index )
	{
		int iCount = 0;
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( m_pItemList[i].GetMenuKind() != eKind )	{ continue; }
			if( iCount == index )
			{
				return m_pItemList[i];
			}
			iCount++;
		}
		return null;
	}

	public FacilityItem GetItem( FacilityAssetMenuKind eKind, string sItemID )
	{
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( m_pItemList[i].GetMenuKind() != eKind )	{ continue; }
			if( m_pItemList[i].GetItemID() == sItemID )
			{
				return m_pItemList[i];
			}
		}
		return null;
	}

	public int GetItemNum( FacilityAssetMenuKind eKind )
	{
		int iCount = 0;
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( m_pItemList[i].GetMenuKind() == eKind )
			{
				iCount++;
			}
		}
		return iCount;
	}

	public FacilityItem GetItemFromMobileProductID( string sProductID )
	{
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( m_pItemList[i].IsStoreItem() && m_pItemList[i].GetMobileID() == sProductID )
			{
				return m_pItemList[i];
			}
		}
		return null;
	}

	//=-----------------
	//レベル情報
	//=-----------------
	public FacilityLevelInfo GetLevelInfo( string sItemID )
	{
		for( int i = 0; i < m_pLevelInfoList.Count; i++ )
		{
			if( m_pLevelInfoList[i].GetItemID() == sItemID )
			{
				return m_pLevelInfoList[i];
			}
		}
		return null;
	}

	public FacilityLevelInfo GetLevelInfo( FacilityType eType )
	{
		FacilityItem cItem = GetItem( eType );
		if( cItem == null )
		{
			return null;
		}
		return GetLevelInfo( cItem.GetItemID() );
	}

	//=-----------------
	//開放情報
	//=-----------------
	public UnlockInfo GetUnloCkInfo( FacilityType eType )
	{
		for( int i = 0; i < m_pUnlockInfoList.Count; i++ )
		{
			if( m_pUnlockInfoList[i].GetFacilityType() == eType )
			{
				return m_pUnlockInfoList[i];
			}
		}
		return null;
	}

	// ユニットが訓練場／宿屋のレベルで開放されているか.
	// For the Training the unit must be allowed to reach the level after iLevel; for the Inn only
	// the unit itself has to be open.
	public bool IsUnlock( int iFacilityLevel, FacilityType eType, int iLevel, CharacterType eCharaType )
	{
		UnlockInfo cInfo = GetUnloCkInfo( eType );
		if( cInfo == null )
		{
			return false;
		}
		if( eType == FacilityType.Training )
		{
			TrainingUnlockItem cItem = cInfo.GetTrainingUnlockItem( eCharaType );
			if( cItem == null )	{ return false; }
			return iLevel + 1 < cItem.GetUnlockLevel( iFacilityLevel );
		}
		if( eType == FacilityType.Inn )
		{
			for( int i = 0; i < cInfo.GetItemNum(); i++ )
			{
				InnUnlockItem cInn = cInfo.GetInnUnlockItem( i );
				if( cInn == null || cInn.GetCharacterType() != eCharaType )	{ continue; }
				return cInn.IsUnlock( iFacilityLevel );
			}
		}
		return false;
	}

	// 魔法が訓練場／魔術研究所のレベルで開放されているか.
	public bool IsUnlock( int iFacilityLevel, FacilityType eType, int iLevel, MagicType eMagicType )
	{
		if( eType == FacilityType.MagicLabo )
		{
			return IsUnlock( iFacilityLevel, eMagicType );
		}
		UnlockInfo cInfo = GetUnloCkInfo( eType );
		if( eType != FacilityType.Training || cInfo == null )
		{
			return false;
		}
		TrainingUnlockItem cItem = cInfo.GetTrainingUnlockItem( eMagicType );
		if( cItem == null )	{ return false; }
		return iLevel + 1 < cItem.GetUnlockLevel( iFacilityLevel );
	}

	// 魔法が魔術研究所のレベルで作れるか.
	public bool IsUnlock( int iLaboLevel, MagicType eMagicType )
	{
		UnlockInfo cInfo = GetUnloCkInfo( FacilityType.MagicLabo );
		if( cInfo == null )
		{
			return false;
		}
		for( int i = 0; i < cInfo.GetItemNum(); i++ )
		{
			MagicLaboUnlockItem cItem = cInfo.GetMagicLaboUnlockItem( i );
			if( cItem == null || cItem.GetMagicType() != eMagicType )	{ continue; }
			return cItem.IsUnlock( iLaboLevel );
		}
		return false;
	}

	// The Training rank (shown 1-based) from which a unit or magic at iLevel may be raised. When no
	// rank opens it, the Training's level count.
	public int GetUnlockLevel( FacilityType eType, int iLevel, CharacterType eCharaType, MagicType eMagicType )
	{
		UnlockInfo cInfo = GetUnloCkInfo( eType );
		FacilityItem cFacility = GetItem( eType );
		if( eType != FacilityType.Training || cInfo == null || cFacility == null )
		{
			return 0;
		}
		TrainingUnlockItem cItem;
		if( eCharaType != CharacterType.CHR_NONE )
		{
			cItem = cInfo.GetTrainingUnlockItem( eCharaType );
		}
		else
		{
			cItem = cInfo.GetTrainingUnlockItem( eMagicType );
		}
		if( cItem == null )
		{
			return 0;
		}

		int iMax = cFacility.GetMaxLevel();
		for( int i = 0; i < iMax; i++ )
		{
			if( iLevel + 1 < cItem.GetUnlockLevel( i ) )
			{
				return i + 1;
			}
		}
		return iMax;
	}

	// 拠点レベルで施設をもう1つ置けるか. iNeedLevel is the Fortress rank (1-based) that allows one
	// more, or 0 when no rank does.
	public bool IsFacilityCreate( int iFortressLevel, int iHaveNum, FacilityType eType, out int iNeedLevel )
	{
		iNeedLevel = 0;
		FortressUnlockItem cItem = _GetFortressUnlockItem( eType );
		// Items without a limit (shield items and the like) can always be bought.
		if( cItem == null )
		{
			return true;
		}
		if( iHaveNum < cItem.GetUnlockNum( iFortressLevel ) )
		{
			return true;
		}

		int iMax = GetItem( FacilityType.Fortress ).GetMaxLevel();
		for( int i = iFortressLevel + 1; i < iMax; i++ )
		{
			if( iHaveNum < cItem.GetUnlockNum( i ) )
			{
				iNeedLevel = i + 1;
				break;
			}
		}
		return false;
	}

	public int GetMonumentMax( int iFortressLevel, MonumentType eType )
	{
		if( eType <= MonumentType.None || eType >= MonumentType.Max )
		{
			return 0;
		}
		return GetLevelValue( m_iMonumentMax[(int)eType], iFortressLevel );
	}

	//=-----------------
	//作成可能数
	//=-----------------
	// How many more facilities of all kinds the Fortress level allows now.
	public int GetCanMakeNowFacility()
	{
		int iNum = 0;
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( m_pItemList[i].GetMenuKind() == FacilityAssetMenuKind.None )	{ continue; }
			iNum += GetCanMakeNowFacility( m_pItemList[i].GetFacilityType() );
		}
		return iNum;
	}

	// How many more of one facility type the Fortress level allows now.
	public int GetCanMakeNowFacility( FacilityType eType )
	{
		FortressUnlockItem cItem = _GetFortressUnlockItem( eType );
		if( cItem == null )
		{
			return 0;
		}
		FacilityBaseClass pFortress = MapManager.Instance.GetFacilityData( FacilityType.Fortress );
		if( pFortress == null )
		{
			return 0;
		}
		int iNum = cItem.GetUnlockNum( pFortress.GetLevel() ) - _GetHaveNum( eType );
		if( iNum < 0 )
		{
			iNum = 0;
		}
		return iNum;
	}

	// Whether a shop menu has a facility that may be placed now.
	public bool GetCanMakeNowFacility( FacilityAssetMenuKind eKind )
	{
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( m_pItemList[i].GetMenuKind() != eKind )	{ continue; }
			if( 0 < GetCanMakeNowFacility( m_pItemList[i].GetFacilityType() ) )
			{
				return true;
			}
		}
		return false;
	}

	private FortressUnlockItem _GetFortressUnlockItem( FacilityType eType )
	{
		UnlockInfo cInfo = GetUnloCkInfo( FacilityType.Fortress );
		if( cInfo == null || eType == FacilityType.None )
		{
			return null;
		}
		return cInfo.GetFortressUnlockItem( eType );
	}

	// Placed and stored facilities of the type, counted as the shop counts them (all blocks
	// together, both wall directions together).
	private int _GetHaveNum( FacilityType eType )
	{
		MapManager pMap = MapManager.Instance;
		GlobalVariable pGlobal = GlobalVariable.Instance;
		int iHave;

		if( pMap.IsFacilityTrapType( eType ) )
		{
			iHave = pMap.GetTrapDataCount( eType );
		}
		else if( pMap.IsBlockType( eType ) )
		{
			iHave = pMap.GetBlockNum();
		}
		else if( pMap.IsFacilityWallType( eType ) )
		{
			iHave = pMap.GetFacilityWallCount();
		}
		else
		{
			iHave = pMap.GetFacilityCount( eType );
		}

		for( int i = 0; i < pGlobal.GetStorageItemNum(); i++ )
		{
			StorageSaveItem pStorage = pGlobal.GetStorageItem( i );
			if( pStorage == null )	{ continue; }
			if( pMap.IsFacilityWallType( eType ) )
			{
				if( !pMap.IsFacilityWallType( pStorage.GetFacilityType() ) )	{ continue; }
			}
			else if( pStorage.GetFacilityType() != eType )
			{
				continue;
			}
			iHave += pStorage.GetNum();
		}
		return iHave;
	}

	//=-----------------
	//装飾効果
	//=-----------------
	public DecoEffectInfo GetDecoEffectInfo( FacilityType eType )
	{
		for( int i = 0; i < m_pDecoEffectList.Count; i++ )
		{
			if( m_pDecoEffectList[i].GetFacilityType() == eType )
			{
				return m_pDecoEffectList[i];
			}
		}
		return null;
	}

	//=-----------------
	//拠点・プレイヤー
	//=-----------------
	// 戦闘時間(フレーム)
	public int GetBattleTime( int iFortressLevel )
	{
		return GetLevelValue( m_iBattleTime, iFortressLevel );
	}

	// The player level (0-based) that the exp has reached.
	public int GetPlayerLevel( int iExp )
	{
		int iLevel = 0;
		for( int i = 0; i < m_iPlayerExp.Length; i++ )
		{
			if( iExp < m_iPlayerExp[i] )
			{
				break;
			}
			iLevel = i;
		}
		return iLevel;
	}

	// 対戦の費用(ゴールド)はプレイヤーレベルで決まる
	public int GetMatchingCost()
	{
		return GetLevelValue( m_iMatchingCost, GlobalVariable.Instance.GetLevelValue().GetValue() );
	}

	// スタミナ(iIndex + 1)回復のクリスタル数
	public int GetStaminaData( int iIndex )
	{
		return GetLevelValue( m_iStaminaData, iIndex );
	}

	//=-----------------
	//ステージ制限
	//=-----------------
	// 設置できる段数(ヒーローポイントの最大値による)
	public int GetStageLimit( int iPoint )
	{
		int iLimit = 0;
		for( int i = 0; i < m_iStageLimitPoint.Count; i++ )
		{
			if( iPoint < m_iStageLimitPoint[i] )
			{
				break;
			}
			iLimit = m_iStageLimitHeight[i];
		}
		return iLimit;
	}

	// The hero point from which the current limit holds.
	public int GetStagePoint( int iPoint )
	{
		int iResult = 0;
		for( int i = 0; i < m_iStageLimitPoint.Count; i++ )
		{
			if( iPoint < m_iStageLimitPoint[i] )
			{
				break;
			}
			iResult = m_iStageLimitPoint[i];
		}
		return iResult;
	}

	// The hero point needed to build above the row; the last step's point when no step does.
	public int GetStageLimitFromHeight( int iHeight )
	{
		int iResult = 0;
		for( int i = 0; i < m_iStageLimitPoint.Count; i++ )
		{
			iResult = m_iStageLimitPoint[i];
			if( iHeight < m_iStageLimitHeight[i] )
			{
				break;
			}
		}
		return iResult;
	}

	public StageBlockWidthItem GetStageBlockWidthItem( int index )
	{
		for( int i = 0; i < m_pStageBlockWidthList.Count; i++ )
		{
			if( m_pStageBlockWidthList[i].GetIndex() == index )
			{
				return m_pStageBlockWidthList[i];
			}
		}
		return null;
	}

	// 撤去できる障害物か(そのレベルの間口に拠点レベルが届いているか)
	public bool IsRemovalObstacle( int iLevel )
	{
		StageBlockWidthItem cItem = GetStageBlockWidthItem( iLevel );
		FacilityBaseClass pFortress = MapManager.Instance.GetFacilityData( FacilityType.Fortress );
		if( cItem == null || pFortress == null )
		{
			return false;
		}
		return cItem.GetNeedLevel() <= pFortress.GetLevel() + 1;
	}

	//=-----------------
	//その他
	//=-----------------
	// 今のワーカー数で買える次のワーカー(なければnull)
	public FacilityWorkerItem GetWorkerItem( int iWorkerNum )
	{
		for( int i = 0; i < m_pWorkerList.Count; i++ )
		{
			if( m_pWorkerList[i].GetWorkerNum() == iWorkerNum )
			{
				return m_pWorkerList[i];
			}
		}
		return null;
	}

	public int GetRentalCostDataNum()
	{
		return m_pRentalCostList.Count;
	}

	public RentalCostDataItem GetRentalCostDataItem( int index )
	{
		if( index < 0 || index >= m_pRentalCostList.Count )
		{
			return null;
		}
		return m_pRentalCostList[index];
	}
}
