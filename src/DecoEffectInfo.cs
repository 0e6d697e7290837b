using System;
using System.Collections.Generic;

/*
 * 装飾の効果情報(data/DecoEffectDataList の1行).
 * Row layout: facilityType, level count N, then N groups of 5 fields: effectType1, value1,
 * effectType2, value2 (DecoEffectType names; values in percent), time (日時間分; 0日0時間0分 means the
 * effect is not timed).
 */
public class DecoEffectInfo
{
	private	const	int		LEVEL_ITEM_SIZE = 5;		// 1レベル分の項目数

	private	FacilityType			m_eType;			// 施設タイプ
	private	List<DecoEffectItem>	m_itemList;			// レベル別の効果

	public	void	Initialize( string[] data )
	{
		m_eType = FacilityItemManager.SetEnum( data[0], FacilityType.None );

		m_itemList = new List<DecoEffectItem>();
		int iNum = Int32.Parse( data[1] );
		for( int i = 0 ; i < iNum ; ++i )
		{
			DecoEffectItem item = new DecoEffectItem();
			item.Initialize( data, 2 + i * LEVEL_ITEM_SIZE );
			m_itemList.Add( item );
		}
	}

	public	FacilityType	GetFacilityType()
	{
		return m_eType;
	}

	// A level past the table gets an item with no effect.
	public	DecoEffectItem	GetLevelItem( int iLevel )
	{
		if( iLevel < 0 || iLevel >= m_itemList.Count )
		{
			return new DecoEffectItem();
		}
		return m_itemList[iLevel];
	}
}

/*
 * 装飾の1レベル分の効果.
 */
public class DecoEffectItem
{
	private	const	int		EFFECT_MAX = 2;				// 効果の枠数

	private	DecoEffectType[]	m_eEffectType;			// 効果の種類
	private	int[]				m_iValue;				// 効果値(％)
	private	TimeSpan			m_tTime;				// 効果時間

	public	DecoEffectItem()
	{
		m_eEffectType	= new DecoEffectType[EFFECT_MAX];
		m_iValue		= new int[EFFECT_MAX];
		for( int i = 0 ; i < EFFECT_MAX ; ++i )
		{
			m_eEffectType[i]	= DecoEffectType.None;
			m_iValue[i]			= 0;
		}
		m_tTime = new TimeSpan( 0 );
	}

	public	void	Initialize( string[] data, int iNo )
	{
		for( int i = 0 ; i < EFFECT_MAX ; ++i )
		{
			m_eEffectType[i]	= FacilityItemManager.SetEnum( data[iNo+i*2], DecoEffectType.None );
			m_iValue[i]			= Int32.Parse( data[iNo+1+i*2] );
		}
		m_tTime = FacilityItemManager.SetTimeSpan( data[iNo+EFFECT_MAX*2] );
	}

	public	DecoEffectType[]	GetEffectType()	{ return m_eEffectType; }
	public	int[]				GetValue()		{ return m_iValue; }
	public	TimeSpan			GetTime()		{ return m_tTime; }

	// 時間制限のある効果か
	public	bool	IsTimeActive()
	{
		return m_tTime.TotalSeconds > 0;
	}
}
