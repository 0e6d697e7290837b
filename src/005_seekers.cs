/*
 * Three data holders: a name-keyed cache entry wrapping a GameObject, a facility save record whose
 * name encodes a block position, and a stored-facility record with count, flags and a timestamp
 * kept as text. They share no state.
 */
using UnityEngine;

public class CacheItem
{
	private	string			m_strName;
	private	GameObject		m_pData;

	public CacheItem( )
	{
	}

	public void Initialize( string name, GameObject pCacheData )
	{
		m_strName	= name;
		m_pData		= pCacheData;
	}

	public	string GetName( ) { return m_strName; }
	public GameObject GetData( ) { return m_pData; }

	/// <summary>
	/// Name comparison is exact and case-sensitive; any mismatch yields null.
	/// </summary>
	public GameObject GetData(	string name )
	{
		if( name == m_strName )
			return m_pData;

		return null;
	}

}
public class FacilitySaveItem
{
	public string		m_strName;
	public string		m_strData;

	public FacilitySaveItem( )
	{
	}

	public FacilitySaveItem( string name, string data )
	{
		m_strName	= name;
		m_strData	= data;
	}
	
	public string GetName( ) { return m_strName; }
	public FacilityBlockPos GetPos( )
	{
		FacilityBlockPos pos;
		// Name must be "a/b" with integers: "3/7" gives FacilityBlockPos(7, 3), swapping the
		// order; missing or non-numeric parts throw.
		string[] split_word = m_strName.Split(new string[] {"/"}, System.StringSplitOptions.None);
		pos = new FacilityBlockPos(int.Parse(split_word[1]), int.Parse(split_word[0]));
		return pos;
	}
	public string GetData( ) { return m_strData; }
}
public	class StorageSaveItem
{
    public FacilityType m_eType;
    public int          m_iLevel;
    public int          m_iNum;
    public string       m_sTime;
    public bool         m_bUse;
    public MonumentType m_eMonument;

    public StorageSaveItem( )
    {
        m_eType = FacilityType.None;
        m_iLevel = 0;
        m_iNum = 0;
        m_sTime = string.Empty;
        m_bUse = false;
        m_eMonument = MonumentType.None;
    }

    public StorageSaveItem(FacilityType eType,int iLevel,System.DateTime tTime,bool bUse,MonumentType eMonument)
    {
        m_eType = eType;
        m_iLevel = iLevel;
        // A new record counts one item; AddNum and SubNum change it with no bounds.
        m_iNum = 1;
        // ToBinary text keeps the DateTime kind so GetTime can rebuild it with FromBinary.
        m_sTime = tTime.ToBinary().ToString();
        m_bUse = bUse;
        m_eMonument = eMonument;
    }

    public FacilityType GetFacilityType(){return m_eType;}
    public int GetLevel(){return m_iLevel;}
    public int GetNum(){return m_iNum;}
    public void AddNum(){m_iNum++;}
    public void SubNum(){m_iNum--;}
    public System.DateTime GetTime()
    {
        // An empty time, as after the parameterless constructor, reads as the current time.
        if (m_sTime == string.Empty)
            return GlobalVariable.Instance.GetNowTime();

        return System.DateTime.FromBinary(long.Parse(m_sTime));
    }
    public bool IsUse(){return m_bUse;}
    public MonumentType GetMonumentType() { return m_eMonument; }
}
