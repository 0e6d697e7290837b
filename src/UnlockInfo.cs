using System;
using System.Collections.Generic;

/*
 * 施設の開放情報(data/FacilityUnlockDataList のうち、その施設の行).
 * Rows: facility, target, values. The facility (Fortress, Training, Inn or MagicLabo) decides
 * the item and what the values are:
 *   Fortress,<FacilityType>,<count at Fortress level 0>,<at 1>,...   how many may be placed
 *   Training,<CharacterType or MagicType>,<at Training level 0>,...  how many levels are open
 *   Inn,<CharacterType>,<Inn level>                                  the Inn level that opens it
 *   MagicLabo,<MagicType>,<MagicLabo level>                          the MagicLabo level that opens it
 * Levels are 0-based like the facilities' own levels.
 */
public class UnlockInfo
{
	private	FacilityType				m_eType;				// 施設タイプ
	private	List<FortressUnlockItem>	m_pFortressList;		// 拠点：設置数
	private	List<TrainingUnlockItem>	m_pTrainingList;		// 訓練場：開放レベル
	private	List<InnUnlockItem>			m_pInnList;				// 宿屋：雇用開放
	private	List<MagicLaboUnlockItem>	m_pMagicLaboList;		// 魔術研究所：魔法開放

	public	void	Initialize( FacilityType eType )
	{
		m_eType				= eType;
		m_pFortressList		= new List<FortressUnlockItem>();
		m_pTrainingList		= new List<TrainingUnlockItem>();
		m_pInnList			= new List<InnUnlockItem>();
		m_pMagicLaboList	= new List<MagicLaboUnlockItem>();
	}

	public	FacilityType	GetFacilityType()
	{
		return m_eType;
	}

	/*!
	 * 1行分を追加する.
	 */
	public	void	AddItem( string[] data )
	{
		switch( m_eType )
		{
		case FacilityType.Fortress:
			{
				FortressUnlockItem item = new FortressUnlockItem();
				item.Initialize( data );
				m_pFortressList.Add( item );
			}
			break;
		case FacilityType.Training:
			{
				TrainingUnlockItem item = new TrainingUnlockItem();
				item.Initialize( data );
				m_pTrainingList.Add( item );
			}
			break;
		case FacilityType.Inn:
			{
				InnUnlockItem item = new InnUnlockItem();
				item.Initialize( data );
				m_pInnList.Add( item );
			}
			break;
		case FacilityType.MagicLabo:
			{
				MagicLaboUnlockItem item = new MagicLaboUnlockItem();
				item.Initialize( data );
				m_pMagicLaboList.Add( item );
			}
			break;
		}
	}

	// Only the list of this info's own facility holds anything.
	public	int	GetItemNum()
	{
		return m_pFortressList.Count + m_pTrainingList.Count + m_pInnList.Count + m_pMagicLaboList.Count;
	}

	public	FortressUnlockItem	GetFortressUnlockItem( FacilityType eType )
	{
		for( int i = 0 ; i < m_pFortressList.Count ; ++i )
		{
			if( m_pFortressList[i].GetFacilityType() == eType )
			{
				return m_pFortressList[i];
			}
		}
		return null;
	}

	public	TrainingUnlockItem	GetTrainingUnlockItem( CharacterType eType )
	{
		for( int i = 0 ; i < m_pTrainingList.Count ; ++i )
		{
			if( eType != CharacterType.CHR_NONE && m_pTrainingList[i].GetCharacterType() == eType )
			{
				return m_pTrainingList[i];
			}
		}
		return null;
	}

	public	TrainingUnlockItem	GetTrainingUnlockItem( MagicType eType )
	{
		for( int i = 0 ; i < m_pTrainingList.Count ; ++i )
		{
			if( eType != MagicType.None && m_pTrainingList[i].GetMagicType() == eType )
			{
				return m_pTrainingList[i];
			}
		}
		return null;
	}

	public	InnUnlockItem	GetInnUnlockItem( int index )
	{
		if( index < 0 || index >= m_pInnList.Count )
		{
			return null;
		}
		return m_pInnList[index];
	}

	public	MagicLaboUnlockItem	GetMagicLaboUnlockItem( int index )
	{
		if( index < 0 || index >= m_pMagicLaboList.Count )
		{
			return null;
		}
		return m_pMagicLaboList[index];
	}
}

/*
 * 拠点レベルごとの設置可能数.
 */
public class FortressUnlockItem
{
	private	FacilityType	m_eType;
	private	int[]			m_iUnlockNum;

	public	void	Initialize( string[] data )
	{
		m_eType			= FacilityItemManager.SetEnum( data[1], FacilityType.None );
		m_iUnlockNum	= FacilityItemManager.SetIntList( data, 2 );
	}

	public	FacilityType	GetFacilityType()
	{
		return m_eType;
	}

	// Levels past the table keep the last count.
	public	int	GetUnlockNum( int iFortressLevel )
	{
		return FacilityItemManager.GetLevelValue( m_iUnlockNum, iFortressLevel );
	}
}

/*
 * 訓練場レベルごとの開放レベル数.
 */
public class TrainingUnlockItem
{
	private	CharacterType	m_eCharaType;
	private	MagicType		m_eMagicType;
	private	int[]			m_iUnlockLevel;

	public	void	Initialize( string[] data )
	{
		m_eCharaType	= FacilityItemManager.SetEnum( data[1], CharacterType.CHR_NONE );
		m_eMagicType	= MagicType.None;
		if( m_eCharaType == CharacterType.CHR_NONE )
		{
			m_eMagicType = FacilityItemManager.SetEnum( data[1], MagicType.None );
		}
		m_iUnlockLevel	= FacilityItemManager.SetIntList( data, 2 );
	}

	public	CharacterType	GetCharacterType()	{ return m_eCharaType; }
	public	MagicType		GetMagicType()		{ return m_eMagicType; }

	// How many unit (or magic) levels the Training level opens: levels 0 to this minus one.
	public	int	GetUnlockLevel( int iTrainingLevel )
	{
		return FacilityItemManager.GetLevelValue( m_iUnlockLevel, iTrainingLevel );
	}
}

/*
 * 宿屋で雇用できるキャラ.
 */
public class InnUnlockItem
{
	private	CharacterType	m_eCharaType;
	private	int				m_iUnlockLevel;

	public	void	Initialize( string[] data )
	{
		m_eCharaType	= FacilityItemManager.SetEnum( data[1], CharacterType.CHR_NONE );
		m_iUnlockLevel	= Int32.Parse( data[2] );
	}

	public	CharacterType	GetCharacterType()	{ return m_eCharaType; }

	public	bool	IsUnlock( int iInnLevel )
	{
		return m_iUnlockLevel <= iInnLevel;
	}
}

/*
 * 魔術研究所で作れる魔法.
 */
public class MagicLaboUnlockItem
{
	private	MagicType	m_eMagicType;
	private	int			m_iUnlockLevel;

	public	void	Initialize( string[] data )
	{
		m_eMagicType	= FacilityItemManager.SetEnum( data[1], MagicType.None );
		m_iUnlockLevel	= Int32.Parse( data[2] );
	}

	public	MagicType	GetMagicType()	{ return m_eMagicType; }

	public	bool	IsUnlock( int iLaboLevel )
	{
		return m_iUnlockLevel <= iLaboLevel;
	}
}
