/*
 * Groups facilities that share one facility type and level into a single storage list entry.
 * Initialize seeds the group with its first facility, builds a small preview model under the
 * FactoryBase/offset child, and fills the rank and count labels. Add appends further facilities
 * and refreshes the count. IsContains tests a candidate by type and level only, so a caller can
 * find the matching entry before calling Add. Initialize must run first, because it creates the
 * list and finds the labels that every other method uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class FullEditStorageItemManager : ButtonBaseClass
{
	private UILabel		m_pLevelLabel;
	private UILabel		m_pNumLabel;
	
	private GameObject	m_pModelObject;
	
	private int				m_iIndex;
	private FacilityType	m_eType;
	private int				m_iLevel;

	private List<FacilityBaseClass>	m_pList;
	
	/// <summary>
	/// Replaces the list with a new one holding only item, so calling this again resets the count
	/// to one and rebuilds the preview model.
	/// </summary>
	public void Initialize( int index, FacilityBaseClass item )
	{
		m_pList = new List<FacilityBaseClass>();
		m_pList.Add( item );
		
		float fPosZ = 0.0f;
		float fScale = 1.0f;
		
		m_iIndex = index;
		m_eType  = item.GetFacilityType();
		m_iLevel = item.GetLevel();
		
		m_pLevelLabel = transform.FindChild( "Rank" ).GetComponent<UILabel>();
		m_pNumLabel = transform.FindChild( "Label" ).GetComponent<UILabel>();
		
		SetLevelUI();
		SetNumUI();
		
		// Blocks get the offset lifted to 120 on local Y. Blocks and traps are scaled to 0.8, and
		// every other type stays at 0 and 1.
		if( MapManager.Instance.IsBlockType( m_eType ) )fPosZ = 120.0f;
		if( MapManager.Instance.IsFacilityTrapType( m_eType ) ||
		    MapManager.Instance.IsBlockType( m_eType ) )
		{
			fScale = 0.8f;
		}
		
		// A leftover child named obj is destroyed first, then the model this entry tracks, so that
		// re-initialising does not stack a second preview.
		if( transform.FindChild( "FactoryBase/offset/obj" ) != null ){
			Destroy( transform.FindChild( "FactoryBase/offset/obj" ).gameObject );
		}
		if( m_pModelObject != null ){
			Destroy( m_pModelObject );	
		}
		
		GameObject offset = transform.FindChild( "FactoryBase/offset" ).gameObject;
		offset.transform.localPosition = new Vector3( 0,fPosZ,-10 );
		
		m_pModelObject = MapManager.Instance.CreateFacility(0,0,m_eType,m_iLevel, true, false );
		m_pModelObject.name = "obj";
		m_pModelObject.transform.parent = offset.transform;
		m_pModelObject.transform.localPosition = new Vector3(0,0,0);
		m_pModelObject.transform.localScale    = new Vector3(fScale,fScale,fScale);

		//	モデルを小さくして置きたいので、方向ポインタをこの時点で消しておく
		m_pModelObject.GetComponent<FacilityBaseClass>().InitInfomationMode();
		//	トラップの使用中表示を消す
		m_pModelObject.GetComponent<FacilityBaseClass>().SetTrapUse( false );
		m_pModelObject.GetComponent<FacilityBaseClass>().DispTrap();
		
		if( MapManager.Instance.IsMonument( m_eType ) ){
			// item is cast to MonumentClass here, so for monument types it must be one; its
			// monument type is copied onto the preview.
			MonumentClass monument = (MonumentClass)item;
			m_pModelObject.GetComponent<MonumentClass>().SetMonumentType( monument.GetMonumentType() );
			m_pModelObject.GetComponent<MonumentClass>().SetMonumentBall();
		}
	}
	
	public void Add( FacilityBaseClass pFacility )
	{
		m_pList.Add( pFacility );
		SetNumUI();
	}
	
	public void SetLevelUI()
	{
		// The level is kept zero-based and shown plus one, e.g. level 2 displays as rank 3.
		m_pLevelLabel.text = MessageManager.Instance.GetText( Msg.PRO_RANK, ( m_iLevel+1 ).ToString() );
	}
	
	public void SetNumUI()
	{
		m_pNumLabel.text = "×" + m_pList.Count.ToString();
	}
	
	public int GetIndex()
	{
		return	m_iIndex;
	}
	
	public FacilityType	GetFacilityType()
	{
		return	m_eType;
	}
	
	public int GetLevel()
	{
		return	m_iLevel;
	}
	
	public int GetNum()
	{
		return m_pList.Count;
	}
	
	/// <summary>
	/// Returns the first facility added, the one Initialize received.
	/// </summary>
	public FacilityBaseClass GetFacility()
	{
		return	m_pList[0];
	}
	
	/// <summary>
	/// Compares only type and level, not identity, so a facility already in the list still matches.
	/// </summary>
	public bool IsContains( FacilityBaseClass pFacility )
	{
		if( pFacility.GetFacilityType() == m_eType &&
		    pFacility.GetLevel() == m_iLevel )
		{
			return true;
		}
		return	false;
	}
	void Update ()
	{
	}
}
