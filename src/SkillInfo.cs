/*
 * Holds one parsed row of the skill data table: its type, localized name and description, and a
 * list of per-level power and time values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class SkillInfo {

	private SkillType				m_eType;			/// スキルType.
	private string					m_sName;			/// 名前.
	private string					m_sText;			/// 説明.
	private List<SkillLevelItem>	m_pLevelDataList;	/// レベル情報リスト.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public SkillInfo()
	{	//初期化.
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Initialize( string[] data )
	{
		m_pLevelDataList	= new List<SkillLevelItem>();

		//スキルType取得.
		m_eType				= SetSkillType( data[0] );
		// Field 1 is the highest level index and the loop runs through it inclusively, so the row
		// needs 4 + 2*(iMax+1) fields. For example, iMax 2 reads the pairs at 4-5, 6-7 and 8-9,
		// giving three levels.
		int iMax			= int.Parse( data[1] );
		//名前取得.
		m_sName				= SetMessage( data[2] );
		//説明取得.
		m_sText				= SetMessage( data[3] );
		//レベル情報取得.
		for ( int i = 0; i <= iMax; i++ )
		{
			int iCount		= 4 + ( i * 2 );
			// Power is parsed with invariant culture and rounded up, so 12.1 becomes 13.
			int iPower		= Mathf.CeilToInt( float.Parse( data[iCount], CultureInfo.InvariantCulture ) );
			int iTime		= int.Parse( data[iCount + 1] );
			SkillLevelItem sLevelItem = new SkillLevelItem();
			sLevelItem.Initialize( iPower, iTime );
			m_pLevelDataList.Add( sLevelItem );
		}
	}

	/// <summary>
	/// SkillType取得.
	/// </summary>
	public SkillType SetSkillType( string data )
	{	//Type.
		// Compares the text against the enum names of values 0 up to Max; an unmatched name yields
		// SkillType.None.
		for ( int i = 0; i < (int)SkillType.Max; i++ )
		{
			SkillType eType = (SkillType)i;
			if ( eType.ToString() == data )
			{
				return eType;
			}
		}
		return SkillType.None;
	}

	/// <summary>
	/// メッセージ取得.
	/// </summary>
	public string SetMessage( string data )
	{
		//メッセージマネージャ取得.
		MessageManager	pManager	= MessageManager.Instance;
		Msg				msgId		= pManager.GetTextID( data );
		return			pManager.GetText( msgId );
	}

	/// <summary>
	/// Type情報取得.
	/// </summary>
	public SkillType GetSkillType()
	{
		return m_eType;
	}

	/// <summary>
	/// 名前情報取得.
	/// </summary>
	public string GetSkillName()
	{
		return m_sName;
	}

	/// <summary>
	/// 説明情報取得.
	/// </summary>
	public string GetSkillText()
	{
		return m_sText;
	}

	/// <summary>
	/// レベル情報数取得.
	/// </summary>
	public int GetSkillLevelItemNum()
	{
		return m_pLevelDataList.Count;
	}

	/// <summary>
	/// レベル情報リスト取得.
	/// </summary>
	public SkillLevelItem GetSkillLevelItem( int iIndex )
	{
		// An index at or past the last level returns a fresh item with zero power and time instead
		// of throwing.
		SkillLevelItem	sRetItem = new SkillLevelItem();
		//レベル数を確認.
		if ( GetSkillLevelItemNum() <= iIndex )
		{	//指定していないItem.
			return sRetItem;
		}
		//レベル情報取得.
		sRetItem	= m_pLevelDataList[iIndex];
		return sRetItem;
	}
}
