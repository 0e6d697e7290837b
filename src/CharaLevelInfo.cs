/*
 * Parses one comma-split CSV row into a character type and a list of per-level records. Initialize
 * reads the type from field 0 and a count from field 1. It then reads fixed 11-field records
 * starting at field 2, using the private helpers to turn enum names, cost labels and time strings
 * into values. The getters then serve the list by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * キャラレベル情報csvの読み込みクラス.
 */
public class CharaLevelInfo
{
	public CharaLevelInfo()
	{
	}
	
	public	CharacterType				m_eType;		// キャラの種別.

	public	List<CharaLevelItem>	m_itemList;		// レベル情報.

	/*!
	 * 初期化.
	 * @param	data	td情報.
	 * @return	void.
	 */
	public	void	Initialize( string[] data )
	{
		// 最初はキャラの種別.
		m_eType = _SetCharaType( data[0] );

		m_itemList = new List<CharaLevelItem>();
		// Field 1 is the inclusive upper loop bound, so one more record than its value is read:
		// "2" reads records at offsets 2, 13 and 24.
		int iMax = Int32.Parse( data[1] );

		for( int i = 0 ; i <= iMax ; ++i )
		{
			CharaLevelItem	d;
			// Each record is 11 fields wide, so record 1 starts at 2 + 1*11 = 13.
			int iNo = 2 + i * 11;
			AssetCostKind eCostKindCreate = _SetCostKind( data[iNo+0] );
			int iCostCreate = Int32.Parse( data[iNo+1] );
			int iPowerCreate = Int32.Parse( data[iNo+2] );
			// Creation time uses the standard TimeSpan text format, while the level-up time at
			// offset 6 goes through _SetTimeSpan's unit-suffixed format.
			TimeSpan	timeCreate = TimeSpan.Parse( data[iNo+3] );

			AssetCostKind eCostKindLevel = _SetCostKind( data[iNo+4] );
			int iCostLevel = Int32.Parse( data[iNo+5] );
			TimeSpan	timeLevel = _SetTimeSpan(  data[iNo+6] );
			int iHp = Int32.Parse( data[iNo+7] );

			int iExp = Int32.Parse( data[iNo+8] );
			// Invariant culture makes the decimal point a period whatever the device locale.
			float fTotal = float.Parse( data[iNo+9], System.Globalization.CultureInfo.InvariantCulture );
			int iLevelTop = Int32.Parse( data[iNo+10] );

			d = new CharaLevelItem();
			d.Initialize( 
				eCostKindCreate, 
				iCostCreate, 
				iPowerCreate, 
				timeCreate, 
				eCostKindLevel, 
				iCostLevel, 
				timeLevel, 
				iHp,
				iExp,
				fTotal,
				iLevelTop
				);
			m_itemList.Add( d );
		}
	}


	/*!
	 * キャラの種別を返す.
	 * @param	data	キャラの種別.
	 * @return	CharacterType	キャラの種別.
	 */
	CharacterType	_SetCharaType( string data )
	{
		// Any parse failure, including an unknown name, falls back to CHR_NONE instead of
		// throwing.
		try{
			// Enumの場合は一旦パース
			Enum e = (Enum)Enum.Parse(typeof(CharacterType), data);
			// キャスト
			return (CharacterType)e;
		}catch{}
		return CharacterType.CHR_NONE;
	}


	/*!
	 * キャラの種別を返す.
	 * @param	void.
	 * @return	CharacterType	キャラの種別.
	 */
	public	CharacterType	GetCharaType()
	{
		return m_eType;
	}

	/*!
	 * レベル情報数を返す.
	 * @param	void.
	 * @return	int	情報数.
	 */
	public	int	GetItemNum()
	{
		// Before Initialize runs, the list is null and is reported as zero items.
		if( m_itemList == null )
		{
			return 0;
		}

		return m_itemList.Count;
	}

	/*!
	 * レベル情報を返す.
	 * @param	index	インデックス番号.
	 * @return	CharaLevelItem	レベル情報.
	 */
	public	CharaLevelItem	GetItem( int index )
	{
		CharaLevelItem	iem = new CharaLevelItem();
		// An index at or past the end yields a fresh default item rather than throwing.
		if( index >= m_itemList.Count )
		{
			return iem;
		}
		
		iem = m_itemList[index];
		return iem;
	}

	/*!
	 * キャラの消費ステータスを設定.
	 * @param	data	ステータス情報.
	 * @return	AssetCostKind	キャラの消費ステータス情報.
	 */
	AssetCostKind	_SetCostKind( string data )
	{
		if( data == "ゴールド" )
		{
			return AssetCostKind.Gold;
		}
		if( data == "マナ" )
		{
			return AssetCostKind.Mana;
		}
		if( data == "ブレイブコイズ" )
		{
			return AssetCostKind.Resource;
		}
		if( data == "ガーネストン" )
		{
			return AssetCostKind.Crystal;
		}
		// Any label not matched above maps to None.
		return AssetCostKind.None;
	}

	/*!
	 * 指定された時間を返す.
	 * @param	data	時間の文字列.
	 * @return	TimeSpan	指定された時間.
	 */
	TimeSpan	_SetTimeSpan( string data )
	{
		TimeSpan	time;

		// Expects day, hour and minute markers in that order: "1日2時間30分" splits into 1, 2 and 30,
		// giving 1 day, 2 hours, 30 minutes, with seconds always 0.
		string[] dataDay = data.Split( new string[]{"日"}, System.StringSplitOptions.None );
		string[] dataHour = dataDay[1].Split( new string[]{"時間"}, System.StringSplitOptions.None );
		string[] dataMinute = dataHour[1].Split( new string[]{"分"}, System.StringSplitOptions.None );

		time = new TimeSpan( Int32.Parse( dataDay[0] ), Int32.Parse( dataHour[0] ), Int32.Parse( dataMinute[0] ), 0 );
		return time;
	}
}
