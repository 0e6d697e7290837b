/*
 * Pairs a name string with a Unity Material; the parameterless constructor leaves the name empty
 * and the material null until Initialize sets both.
 */
using UnityEngine;

public class MaterialInfo
{
	private string m_strName;
	private Material m_pMaterial;

	public MaterialInfo()
	{
		m_strName = string.Empty;
		m_pMaterial = null;
	}

	public MaterialInfo( string name, Material pMaterial )
	{
		Initialize( name, pMaterial );
	}

	public void Initialize( string name, Material pMaterial )
	{
		m_strName = name;
		m_pMaterial = pMaterial;
	}

	public string GetName()
	{
		return m_strName;
	}

	public Material GetMaterial()
	{
		return m_pMaterial;
	}
}
