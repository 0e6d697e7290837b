/*
 * Parses comma-split rows into three record types, each reading fixed column positions from 1 on
 * (column 0 holds the row's tag) and exposing the parsed values through getters.
 */
using System;

/*
 * Rows of data/FacilityTableDataList that hold more than one value each: the stage width steps,
 * the worker purchases and the rental discounts.
 */

/*
 * 間口の段階(撤去できる障害物のレベルごと).
 * StageBlockWidth,<index>,<costKind>,<cost>,<needLevel (Fortress level, shown 1-based)>
 */
public class StageBlockWidthItem
{
	private	int				m_iIndex;
	private	AssetCostKind	m_eCostType;
	private	int				m_iCost;
	private	int				m_iNeedLevel;

	/// <summary>
	/// Needs at least five columns; Int32.Parse throws FormatException on a non-numeric index, cost
	/// or level, and column 2 becomes an AssetCostKind through FacilityItemManager.SetCostKind.
	/// </summary>
	public	void	Initialize( string[] data )
	{
		m_iIndex		= Int32.Parse( data[1] );
		m_eCostType		= FacilityItemManager.SetCostKind( data[2] );
		m_iCost			= Int32.Parse( data[3] );
		m_iNeedLevel	= Int32.Parse( data[4] );
	}

	public	int				GetIndex()		{ return m_iIndex; }
	public	AssetCostKind	GetCostType()	{ return m_eCostType; }
	public	int				GetCost()		{ return m_iCost; }
	public	int				GetNeedLevel()	{ return m_iNeedLevel; }
}

/*
 * ワーカーの購入(今のワーカー数ごと).
 * Worker,<workers now>,<nameKey>,<descKey>,<costKind>,<cost>
 */
public class FacilityWorkerItem
{
	private	int				m_iWorkerNum;
	private	string			m_sName;
	private	string			m_sDesc;
	private	AssetCostKind	m_eCostKind;
	private	int				m_iCostNum;

	/// <summary>
	/// Needs six columns; the name and description stay raw message keys until GetName or GetDesc
	/// resolves them.
	/// </summary>
	public	void	Initialize( string[] data )
	{
		m_iWorkerNum	= Int32.Parse( data[1] );
		m_sName			= data[2];
		m_sDesc			= data[3];
		m_eCostKind		= FacilityItemManager.SetCostKind( data[4] );
		m_iCostNum		= Int32.Parse( data[5] );
	}

	public	int				GetWorkerNum()	{ return m_iWorkerNum; }
	public	AssetCostKind	GetCostKind()	{ return m_eCostKind; }
	public	int				GetCostNum()	{ return m_iCostNum; }

	/// <summary>
	/// The key is looked up through MessageManager on each call, not once at load.
	/// </summary>
	public	string	GetName()
	{
		return MessageManager.Instance.GetText( m_sName );
	}

	public	string	GetDesc()
	{
		return MessageManager.Instance.GetText( m_sDesc );
	}
}

/*
 * フレンドのヒーローを借りた回数ごとの割引.
 * RentalCost,<rental count from>,<discount percent>
 */
public class RentalCostDataItem
{
	private	int		m_iRentalNum;
	private	int		m_iCostOff;

	/// <summary>
	/// Both columns must parse as integers; for example, RentalCost,5,10 gives a rental count of 5
	/// and a discount of 10.
	/// </summary>
	public	void	Initialize( string[] data )
	{
		m_iRentalNum	= Int32.Parse( data[1] );
		m_iCostOff		= Int32.Parse( data[2] );
	}

	public	int		GetRentalNum()		{ return m_iRentalNum; }
	public	int		GetCostOffValue()	{ return m_iCostOff; }
}
