/*
 * Loads a CRLF-separated word list from Resources and reports whether a text matches none of its
 * lines.
 */
using UnityEngine;

public class NgWordManager : MonoBehaviour 
{
	private bool		  m_bInitialize;
	private string[]	  m_pTextList;

	public void Initialize()
	{
		TextAsset list = (TextAsset)Resources.Load( "data/NgWord");
		m_pTextList = list.text.Split(new string[]{"\r\n"}, System.StringSplitOptions.None);
		m_bInitialize = true;
		
	}

	/// <summary>
	/// False before Initialize, after Release, or on exact whole-string match; substrings pass.
	/// </summary>
	public bool CheckText( string text )
	{
		if( m_bInitialize == false )
			return false;

		for( int i = 0;i < m_pTextList.Length;++i )
		{
			if( text == m_pTextList[i] )
			{
				return false;
			}
		}

		return true;
	}

	public void Release()
	{
		m_bInitialize = false;
	}
}
