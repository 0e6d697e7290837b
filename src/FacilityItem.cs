using System;

/*
 * 施設アイテム情報(data/FacilityDataList の1行).
 * One shop item or facility type. Columns: itemID, menuKind (FacilityAssetMenuKind), kind
 * (FacilityAssetKind), facilityType (FacilityType, None for items that are not facilities),
 * nameKey, descKey (Msg names), costKind, costNum, realizationCostKind, money, mobileID (store
 * product, empty when none), blockSize, zocSize, splitLevel (levels per model), param2, param3,
 * param4 (日時間分), param5, boostTime (日時間分).
 * What the cost and param columns mean depends on the item: a treasure pays money percent of the
 * storage cap of realizationCostKind in costKind; a shield item costs money in costKind and lasts
 * param4; AddFriend and AddRecovery raise their cap by costNum for money. For facilities param2 is
 * the attack or unit interval in frames, param3 the boost factor, param4 the production interval,
 * param5 a Msg name (attack range) or the SpecialDecoType name.
 */
public class FacilityItem
{
	private	string					m_sItemID;				// アイテムID
	private	FacilityAssetMenuKind	m_eMenuKind;			// ショップのメニュー
	private	FacilityAssetKind		m_eKind;				// 施設の種類
	private	FacilityType			m_eFacilityType;		// 施設タイプ
	private	string					m_sName;				// 名前(メッセージ名)
	private	string					m_sDesc;				// 説明(メッセージ名)
	private	AssetCostKind			m_eCostKind;			// 支払う資源
	private	int						m_iCostNum;				// 数
	private	AssetCostKind			m_eRealizationCostKind;	// 手に入る資源
	private	int						m_iMoney;				// 金額
	private	string					m_sMobileID;			// ストアの商品ID
	private	int						m_iBlockSize;			// 占有サイズ
	private	int						m_iZocSize;				// 攻撃範囲
	private	int						m_iSplitLevel;			// モデルが変わるレベル数
	private	int						m_iParam2;
	private	int						m_iParam3;
	private	TimeSpan				m_tParam4;
	private	string					m_sParam5;
	private	TimeSpan				m_tBoostTime;			// ブースト時間
	private	FacilityLevelInfo		m_pLevelInfo;			// レベル情報

	/*!
	 * 初期化.
	 * @param	data		1行分の項目.
	 * @param	pLevelInfo	同じアイテムIDのレベル情報(なければnull).
	 */
	public	void	Initialize( string[] data, FacilityLevelInfo pLevelInfo )
	{
		m_sItemID				= data[0];
		m_eMenuKind				= FacilityItemManager.SetEnum( data[1], FacilityAssetMenuKind.None );
		m_eKind					= FacilityItemManager.SetEnum( data[2], FacilityAssetKind.None );
		m_eFacilityType			= FacilityItemManager.SetEnum( data[3], FacilityType.None );
		m_sName					= data[4];
		m_sDesc					= data[5];
		m_eCostKind				= FacilityItemManager.SetCostKind( data[6] );
		m_iCostNum				= Int32.Parse( data[7] );
		m_eRealizationCostKind	= FacilityItemManager.SetCostKind( data[8] );
		m_iMoney				= Int32.Parse( data[9] );
		m_sMobileID				= data[10];
		m_iBlockSize			= Int32.Parse( data[11] );
		m_iZocSize				= Int32.Parse( data[12] );
		m_iSplitLevel			= Int32.Parse( data[13] );
		m_iParam2				= Int32.Parse( data[14] );
		m_iParam3				= Int32.Parse( data[15] );
		m_tParam4				= FacilityItemManager.SetTimeSpan( data[16] );
		m_sParam5				= data[17];
		m_tBoostTime			= FacilityItemManager.SetTimeSpan( data[18] );
		m_pLevelInfo			= pLevelInfo;
	}

	//=---------------------
	//取得
	//=---------------------
	public	string					GetItemID()					{ return m_sItemID; }
	public	FacilityAssetMenuKind	GetMenuKind()				{ return m_eMenuKind; }
	public	FacilityAssetKind		GetKind()					{ return m_eKind; }
	public	FacilityType			GetFacilityType()			{ return m_eFacilityType; }
	public	AssetCostKind			GetCostKind()				{ return m_eCostKind; }
	public	int						GetCostNum()				{ return m_iCostNum; }
	public	AssetCostKind			GetRealizationCostKind()	{ return m_eRealizationCostKind; }
	public	int						GetMoney()					{ return m_iMoney; }
	public	string					GetMobileID()				{ return m_sMobileID; }
	public	int						GetBlockSize()				{ return m_iBlockSize; }
	public	int						GetZocSize()				{ return m_iZocSize; }
	public	int						GetSplitLevel()				{ return m_iSplitLevel; }
	public	int						GetParam2()					{ return m_iParam2; }
	public	int						GetParam3()					{ return m_iParam3; }
	public	TimeSpan				GetParam4()					{ return m_tParam4; }
	public	string					GetParam5()					{ return m_sParam5; }
	public	TimeSpan				GetBoostTime()				{ return m_tBoostTime; }

	// The price of the storage item follows the current storage cap, so the menu sets it.
	public	void	SetMoney( int iMoney )		{ m_iMoney = iMoney; }

	// Only items with a store product are bought through the store.
	public	bool	IsStoreItem()				{ return m_sMobileID != string.Empty; }

	public	string	GetName()
	{
		return MessageManager.Instance.GetText( m_sName );
	}

	public	string	GetDesc()
	{
		return MessageManager.Instance.GetText( m_sDesc );
	}

	//=---------------------
	//レベル別
	//=---------------------
	// The number of levels, so the top level is GetMaxLevel() - 1.
	public	int	GetMaxLevel()
	{
		if( m_pLevelInfo == null )
		{
			return 0;
		}
		return m_pLevelInfo.GetItemNum();
	}

	public	int	GetHP( int iLevel )
	{
		return _GetLevelItem( iLevel ).GetHP();
	}

	public	int	GetAttackPoint( int iLevel )
	{
		return _GetLevelItem( iLevel ).GetAttackPoint();
	}

	public	int	GetExp( int iLevel )
	{
		return _GetLevelItem( iLevel ).GetExp();
	}

	// 指定レベルの建築時間
	public	TimeSpan	CreateTimeSpan( int iLevel )
	{
		return _GetLevelItem( iLevel ).GetTimeSpan();
	}

	// The crystals that finish the level's whole build time at once, priced like any remaining
	// time.
	public	int	GetCrystalCostNum( int iLevel )
	{
		CrystalManager pCrystal = new CrystalManager();
		return pCrystal.GetCrystal( CreateTimeSpan( iLevel ) );
	}

	private	FacilityLevelItem	_GetLevelItem( int iLevel )
	{
		if( m_pLevelInfo == null )
		{
			return new FacilityLevelItem();
		}
		return m_pLevelInfo.GetItem( iLevel );
	}
}
