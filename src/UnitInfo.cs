/*
 * Keeps unit records and their JSON form. UnitInfo and ProductionUnitInfo pair a character type
 * with a count and a maximum that tracks it; both serialize whole objects through LitJson.
 * UnitEmployData owns the list of UnitInfo. It avoids duplicates on add, drops entries whose count
 * reached zero, and renumbers indices so the index comparers sort in list order.
 * EmploymentUnitInfo pairs a type with a camp flag. ProductionUnitInfo also formats remaining and
 * build times as clock text from the game clock and CharacterManager data.
 */
using System.Collections.Generic;
using LitJson;

public class UnitInfo
{
	/// アセット名 .( ex "unit_02" )
	public CharacterType m_eCharaType = CharacterType.CHR_NONE;
	
	public int		m_iNum;		// 数
    public int		m_iLevel;	// レベル
    public bool     m_bRental;  // 雇用キャラかどうか

    private int     m_iIndex;	// 配列の添字
	private int		m_iMaxNum;	// 最大数
	
    public string ToJsonString()
    {
        string s = JsonMapper.ToJson( this );
        return s;
    }

    /// <summary>
    /// Returns a new object parsed from data and leaves this instance untouched.
    /// </summary>
    public UnitInfo FromString( string data )
    {
        return JsonMapper.ToObject<UnitInfo>( data );
    }

	public UnitInfo()
	{
	}

	public void Initialize( int index )
	{
		m_iIndex = index;
	}

    public void Initialize( CharacterType eCharaType, int iNum, int iLevel = 0, bool bRental = false )
    {
        m_eCharaType = eCharaType;
        m_iNum = iNum;
        // A new record starts with its maximum equal to its count.
        m_iMaxNum = iNum;
        m_iLevel = iLevel;
        m_bRental = bRental;
    }
	
	public void SetMaxCapacity()
	{
		m_iMaxNum = m_iNum;
	}

	public CharacterType GetCharacterType()	{ return m_eCharaType; }
	public int	GetCapacityNum()				{ return m_iNum; }
	public int	GetMaxCapacityNum()				{ return m_iMaxNum; }
	
	/// <summary>
	/// Setting or adding moves the maximum to the new count. Subtracting clamps at 0 and leaves the
	/// maximum alone. For example, adding 5 to 0 gives count 5 and max 5, and then subtracting 7
	/// gives count 0 with max still 5.
	/// </summary>
	public void SetCapacityNum( int iVal ) { m_iNum = iVal; m_iMaxNum = m_iNum; }
	public void AddCapacityNum( int iVal ) { m_iNum += iVal; m_iMaxNum = m_iNum; }
	public void SubCapacityNum( int iVal ) { m_iNum -= iVal; if( m_iNum < 0 ) m_iNum = 0; }

	public void SetIndex( int iVal ) { m_iIndex = iVal; }
	public int GetIndex() { return m_iIndex; }

	public int GetLevel() { return m_iLevel; }
    public bool IsRental() { return m_bRental; }
    	
}

public class EmployUnitInfoComparer : IComparer< UnitInfo >
{
	/// <summary>
	/// Nulls sort before any object, and otherwise records sort ascending by index. List.Sort is
	/// unstable, so records with equal indices may change order.
	/// </summary>
	public int Compare( UnitInfo x, UnitInfo y )
	{
	    if ( x == null && y == null )
	    {
	        return 0;
	    }
	    else if ( x == null )
	        return -1;
	    else if ( y == null )
	        return 1;

		if( x.GetIndex() < y.GetIndex() )	return -1;
		else if( x.GetIndex() > y.GetIndex() )	return 1;

		return  0;
	}
}

public class EmploymentUnitInfo
{
	/// アセット名 .( ex "unit_02" )
	public bool			m_bCamp = false;
	public CharacterType	m_eCharaType = CharacterType.CHR_NONE;

	/// <summary>
	/// Resets the camp flag, so reusing an object drops its earlier state.
	/// </summary>
	public void Initalize( CharacterType eType )
	{
		m_bCamp = false;
		m_eCharaType = eType;
	}

	public void SetCamp( bool bFlag ) { m_bCamp = bFlag; }
	public bool IsCamp() { return m_bCamp; }
	public CharacterType GetCharacterType()	{ return m_eCharaType; }
}

public class ProductionUnitInfo
{
	/// 配列の添字
	int				m_iIndex;
	/// アセット名 .( ex "unit_02" )
	public CharacterType	m_eCharaType = CharacterType.CHR_NONE;
	/// 数
	public int		m_iCapacityNum;
	/// 最後にアップデートした時刻
	public System.DateTime	m_tLastUpdateTime;

	/// 最大数
	int				m_iMaxCapacityNum;
	/// 生成完了予定時間
	public System.DateTime	m_tComplleteTime;

    public string ToJsonString()
    {
        string s = JsonMapper.ToJson(this);
        return s;
    }

    public ProductionUnitInfo FromString(string data)
    {
        return JsonMapper.ToObject<ProductionUnitInfo>( data );
    }

	public void Initialize()
	{
		m_iMaxCapacityNum = m_iCapacityNum;
	}

    public void Initialize(CharacterType eCharaType)
    {
        m_eCharaType = eCharaType;
        m_iCapacityNum = 0;
        m_iMaxCapacityNum = 0;
    }

	public void Initialize( CharacterType eCharaType, int iNum, System.DateTime tTime )
	{
		m_eCharaType = eCharaType;
		m_iCapacityNum = iNum;
		m_iMaxCapacityNum = iNum;
		m_tLastUpdateTime = tTime;
	}

	public CharacterType GetCharacterType()		{ return m_eCharaType; }
	public void SetLastUpdateTime( System.DateTime time )		{ m_tLastUpdateTime = time; }
	public void SetCompleteTime( System.DateTime time )		{ m_tComplleteTime = time; }
	public System.DateTime GetLastUpdateTime()					{ return m_tLastUpdateTime; }
	public System.DateTime GetCompleteTime()					{ return m_tComplleteTime; }

	public string GetLastUpdateTimeString()
	{
		string str = string.Empty;
		// Shows text only while units remain. The remaining time is completion minus the game
		// clock's now, and a zero or negative result gives an empty string.
		if( m_iCapacityNum > 0 )
		{
			System.DateTime tNowTime = GlobalVariable.Instance.GetNowTime();
			System.TimeSpan sub = m_tComplleteTime.Subtract( tNowTime );
			if( sub.Ticks > 0 )
			{
				// The span's ticks are read as a DateTime only to format the clock. Anything under
				// an hour drops the hour field, so 5 min 7 s shows "05:07" and 90 min shows
				// "01:30:00".
				System.DateTime tTIme = new System.DateTime( sub.Ticks );
				string format = "HH:mm:ss";
				if( tTIme.Hour == 0 )	format = "mm:ss";
				str = tTIme.ToString( format );
			}
		}
		return str;
	}
	
	public string GetCreateTimeString( int iBoost = 1 )
	{
		string str = string.Empty;
		
		if( m_iCapacityNum > 0 )
		{
			CharaInfo charaInfo = CharacterManager.Instance.GetCharaInfo( m_eCharaType );
			int iLevel = CharacterManager.Instance.GetUnitLevel( m_eCharaType );
			
			System.TimeSpan span = new System.TimeSpan( 0 );
			
			// The build time for the unit's current level is truncated to whole seconds and
			// integer-divided by iBoost. For example, 600 s with boost 2 shows "05:00". An iBoost
			// of 0 throws DivideByZeroException.
			long Sec =  (long)( charaInfo.GetLevelItem(iLevel).GetCreateTime().TotalSeconds )  / iBoost;
			
			
			span = new System.TimeSpan(0,0,(int)Sec );
			
			System.DateTime time = new System.DateTime( span.Ticks );
			string format = "HH:mm:ss";
			if( time.Hour == 0 )	format = "mm:ss";
			str = time.ToString( format );
		}
		
		return str;
	}

	public int GetCapacityNum( )				{ return m_iCapacityNum; }
	public int GetMaxCapacityNum()				{ return m_iMaxCapacityNum; }

	public void AddCapacityNum( int num )
	{
		m_iCapacityNum += num;
		// The maximum only rises, keeping the highest count reached. SubCapacityNum does not
		// clamp, so this count can go negative.
		m_iMaxCapacityNum = UnityEngine.Mathf.Max( m_iMaxCapacityNum, m_iCapacityNum );
	}
	public void SubCapacityNum( int num ){ m_iCapacityNum -= num; }

	public void SetIndex( int iVal ) { m_iIndex = iVal; }
	public int GetIndex() { return m_iIndex; }
	
	
	/// <summary>
	/// Copies every field except m_iIndex from info into this object, leaving info unchanged, so
	/// this slot keeps its sort position while taking the other record's contents.
	/// </summary>
	public void SwapItem( ProductionUnitInfo info )
	{
		m_eCharaType = info.GetCharacterType();
		m_iCapacityNum = info.GetCapacityNum();
		m_iMaxCapacityNum = info.GetMaxCapacityNum();
		m_tLastUpdateTime = info.GetLastUpdateTime();
		m_tComplleteTime = info.GetCompleteTime();
	}
}

public class ProductionUnitInfoComparer : IComparer< ProductionUnitInfo >
{
	public int Compare( ProductionUnitInfo x, ProductionUnitInfo y )
	{
	    if ( x == null && y == null )
	    {
	        return 0;
	    }
	    else if ( x == null )
	        return -1;
	    else if ( y == null )
	        return 1;

		if( x.GetIndex() < y.GetIndex() )	return -1;
		else if( x.GetIndex() > y.GetIndex() )	return 1;

		return  0;
	}
}

public class UnitEmployData
{
	/// 生産情報
	public List< UnitInfo > m_pEmployUnit;

    public UnitEmployData()
    {
        m_pEmployUnit = new List<UnitInfo>();
    }

    public string ToJsonString()
    {
        string s = JsonMapper.ToJson( this );

        return s;
    }

    public void FromString( string data )
    {
        UnitEmployData pUnitInfo = JsonMapper.ToObject<UnitEmployData>( data );

        m_pEmployUnit = pUnitInfo.m_pEmployUnit;
        // After loading, indices are reassigned from list position, because m_iIndex is private
        // and so is not written into the JSON.
        for( int i = 0; i < m_pEmployUnit.Count; ++i )	m_pEmployUnit[ i ].Initialize( i );
    }

	public int GetEmployUnitNum() { return m_pEmployUnit.Count; }

	/// <summary>
	/// The duplicate check compares references. Passing the same object returns it, but a different
	/// object with the same type is still appended.
	/// </summary>
	public UnitInfo AddEmployUnit( UnitInfo unitInfo )
	{
		UnitInfo pEmployUnitInfo = null;
		pEmployUnitInfo = GetEmployUnit( unitInfo );
		if( null != pEmployUnitInfo )	return pEmployUnitInfo;

		m_pEmployUnit.Add( unitInfo );
		return unitInfo;
	}
	
	public UnitInfo AddEmployUnit( CharacterType eType, int iLevel = 0, bool bRental = false )
	{
		UnitInfo pEmployUnitInfo = null;

        // A non-rental request reuses the first entry of that type. A rental request always
        // appends a new entry with count 0, so one type can appear several times.
        if( bRental == false )
        {
            pEmployUnitInfo = GetEmployUnit(eType);
            if (null != pEmployUnitInfo) return pEmployUnitInfo;
        }

		pEmployUnitInfo = new UnitInfo();
		pEmployUnitInfo.Initialize( eType, 0, iLevel, bRental );
		m_pEmployUnit.Add( pEmployUnitInfo );
		return pEmployUnitInfo;
	}

	public UnitInfo GetEmployUnit( int index )
	{
		if( index < 0 || index >= GetEmployUnitNum() )	return null;
		return m_pEmployUnit[ index ];
	}

	public UnitInfo GetEmployUnit( UnitInfo unitInfo )
	{
		int i, iMax;
		UnitInfo tmpUnitInfo  = null;
		
		for( iMax = GetEmployUnitNum(), i = 0; i < iMax; i++ )
		{
			tmpUnitInfo = GetEmployUnit( i );
			if( tmpUnitInfo == unitInfo )	return tmpUnitInfo;
		}

		return null;
	}

	public UnitInfo GetEmployUnit( CharacterType eType )
	{
		int i, iMax;
		UnitInfo tmpUnitInfo  = null;
		
		for( iMax = GetEmployUnitNum(), i = 0; i < iMax; i++ )
		{
			tmpUnitInfo = GetEmployUnit( i );
            // Returns the first match in list order, which may be a rental entry.
            if( tmpUnitInfo.GetCharacterType() == eType )
			{
				return tmpUnitInfo;
			}
		}

		return null;
	}
	
	public void SortEmployUnitList()
	{
		EmployUnitInfoComparer comparer = new EmployUnitInfoComparer();
		m_pEmployUnit.Sort( comparer );
	}

	public void RefleshList()
	{
		int iNum, i;
		UnitInfo unitInfo = null;
		// キャラのいない生産情報を削除
		while( true )
		{
			iNum = GetEmployUnitNum();
			for( i = 0; i < iNum; ++i )
			{
				unitInfo = GetEmployUnit( i );
				// Entries whose type has the underlying value 0 are kept even when their count is
				// 0.
				if( unitInfo.GetCharacterType() == 0 )		continue;
				
				if( unitInfo.GetCapacityNum() == 0 )
				{
					m_pEmployUnit.Remove( unitInfo );
					break;
				}

			}
			
			if( iNum == GetEmployUnitNum() )	break;
		}
		
		iNum = GetEmployUnitNum();
		for( i = 0; i < iNum; ++i )
		{
			unitInfo = GetEmployUnit( i );
			// Indices are renumbered 0..n-1 so that sorting with EmployUnitInfoComparer keeps the
			// current list order.
			unitInfo.SetIndex( i );
		}
	}
	
	public void ListClear()
	{
		m_pEmployUnit.Clear();
	}
}
