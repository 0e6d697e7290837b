/*
 * Pairs a name string with a Unity Texture; the parameterless constructor starts with an empty
 * name and a null texture, and Initialize overwrites both.
 */
using UnityEngine;

public class TextureInfo
{
	private string m_strName;
	private Texture m_pTexture;

	public TextureInfo()
	{
		m_strName = string.Empty;
		m_pTexture = null;
	}

	public TextureInfo( string name, Texture pTexture )
	{
		Initialize( name, pTexture );
	}

	public void Initialize( string name, Texture pTexture )
	{
		m_strName = name;
		m_pTexture = pTexture;
	}

	public string GetName()
	{
		return m_strName;
	}

	public Texture GetTexture()
	{
		return m_pTexture;
	}
}
