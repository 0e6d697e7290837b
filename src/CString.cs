//---------------------------------------------------------------------------
// @class CString
// @brief 文字列定数 (Path, TagName)
// One or more strings written as one constant. Its text is the first of them; the others
// are kept beside it.
//---------------------------------------------------------------------------
public class CString
{
	private string[] m_strValues;

	public CString( params string[] values )
	{
		m_strValues = values;
	}

	public static implicit operator CString( string value )
	{
		return new CString( value );
	}

	public override string ToString()
	{
		return m_strValues[0];
	}
}
