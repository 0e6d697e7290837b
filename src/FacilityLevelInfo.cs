using System;
using System.Collections.Generic;

/*
 * 施設レベル情報(data/FacilityLevelDataList の1行)の読み込みクラス.
 * Row layout: itemID, level count N, then N groups of 14 fields, one group per level (index 0 is
 * the build itself): needLevel (Fortress level, shown 1-based, that the level needs), time
 * (日時間分), costKind1, cost1, costKind2, cost2, costKind3, cost3, hp, attack, pramA, pramB, pramC,
 * exp (given when the level is reached).
 */
public class FacilityLevelInfo
{
	private	const	int		LEVEL_ITEM_SIZE = 14;		// 1レベル分の項目数

	private	string					m_sItemID;		// 施設アイテムID
	private	List<FacilityLevelItem>	m_itemList;		// レベル情報

	/*!
	 * 初期化.
	 * @param	data	1行分の項目.
	 * @return	void.
	 */
	public	void	Initialize( string[] data )
	{
		m_sItemID = data[0];

		m_itemList = new List<FacilityLevelItem>();
		int iNum = Int32.Parse( data[1] );
		for( int i = 0 ; i < iNum ; ++i )
		{
			FacilityLevelItem	d = new FacilityLevelItem();
			d.Initialize( data, 2 + i * LEVEL_ITEM_SIZE );
			m_itemList.Add( d );
		}
	}

	/*!
	 * 施設アイテムIDを返す.
	 */
	public	string	GetItemID()
	{
		return m_sItemID;
	}

	/*!
	 * レベル情報数を返す.
	 */
	public	int	GetItemNum()
	{
		if( m_itemList == null )
		{
			return 0;
		}

		return m_itemList.Count;
	}

	/*!
	 * レベル情報を返す.
	 * @param	index	レベル(0から).
	 * @return	FacilityLevelItem	レベル情報. 範囲外は空の情報(コストなし、HP 0).
	 */
	public	FacilityLevelItem	GetItem( int index )
	{
		// A level past the table (a next-level lookup at the top level) gets a blank item rather
		// than an exception.
		if( index < 0 || index >= GetItemNum() )
		{
			return new FacilityLevelItem();
		}

		return m_itemList[index];
	}
}

/*
 * 施設の1レベル分の情報.
 */
public class FacilityLevelItem
{
	private	const	int		COST_MAX = 3;				// コストの枠数

	private	int				m_iNeedLevel;				// 必要な拠点レベル(1から)
	private	TimeSpan		m_tTime;					// 建築時間
	private	AssetCostKind[]	m_eCostKind;				// コストの種類
	private	int[]			m_iCostNum;					// コストの数
	private	int				m_iHP;						// 耐久力
	private	int				m_iAttackPoint;				// 攻撃力
	private	int				m_iPramA;					// パラメータA
	private	int				m_iPramB;					// パラメータB
	private	int				m_iPramC;					// パラメータC(ブーストのクリスタル数)
	private	int				m_iExp;						// 獲得経験値

	public	FacilityLevelItem()
	{
		m_eCostKind	= new AssetCostKind[COST_MAX];
		m_iCostNum	= new int[COST_MAX];
		for( int i = 0 ; i < COST_MAX ; ++i )
		{
			m_eCostKind[i]	= AssetCostKind.None;
			m_iCostNum[i]	= 0;
		}
		m_tTime = new TimeSpan( 0 );
	}

	/*!
	 * 初期化.
	 * @param	data	1行分の項目.
	 * @param	iNo		このレベルの先頭の位置.
	 */
	public	void	Initialize( string[] data, int iNo )
	{
		m_iNeedLevel	= Int32.Parse( data[iNo+0] );
		m_tTime			= FacilityItemManager.SetTimeSpan( data[iNo+1] );
		for( int i = 0 ; i < COST_MAX ; ++i )
		{
			m_eCostKind[i]	= FacilityItemManager.SetCostKind( data[iNo+2+i*2] );
			m_iCostNum[i]	= Int32.Parse( data[iNo+3+i*2] );
		}
		m_iHP			= Int32.Parse( data[iNo+8] );
		m_iAttackPoint	= Int32.Parse( data[iNo+9] );
		m_iPramA		= Int32.Parse( data[iNo+10] );
		m_iPramB		= Int32.Parse( data[iNo+11] );
		m_iPramC		= Int32.Parse( data[iNo+12] );
		m_iExp			= Int32.Parse( data[iNo+13] );
	}

	public	int				GetNeedLevel()		{ return m_iNeedLevel; }
	public	TimeSpan		GetTimeSpan()		{ return m_tTime; }
	public	AssetCostKind[]	GetCostKind()		{ return m_eCostKind; }
	public	int[]			GetCostNum()		{ return m_iCostNum; }
	public	int				GetHP()				{ return m_iHP; }
	public	int				GetAttackPoint()	{ return m_iAttackPoint; }
	public	int				GetPramA()			{ return m_iPramA; }
	public	int				GetPramB()			{ return m_iPramB; }
	public	int				GetPramC()			{ return m_iPramC; }
	public	int				GetExp()			{ return m_iExp; }

	// The login reply's boost prices replace param C.
	public	void			SetPramC( int iValue )	{ m_iPramC = iValue; }

	/*!
	 * 設定されているコストの数.
	 */
	public	int	GetCostCount()
	{
		int iCount = 0;
		for( int i = 0 ; i < COST_MAX ; ++i )
		{
			if( m_eCostKind[i] != AssetCostKind.None )
			{
				iCount++;
			}
		}
		return iCount;
	}

	/*!
	 * 複数のコストを全て支払う必要があるか.
	 */
	public	bool	IsCosts()
	{
		return GetCostCount() > 1;
	}
}
