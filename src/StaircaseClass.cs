/*
 * Sets up a stair facility from the FacilityStart item's block size, zone size and hit points,
 * then runs the shared base setup. Its hit-point bar is hidden, and its collider is switched off
 * in both normal and edit initialization; its per-frame step does nothing beyond the stop check.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class StaircaseClass : FacilityBaseClass
{
	public StaircaseClass() : base()
	{
	}
	
	protected override void _Initialize()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.FacilityStart);
		FacilityLevelInfo pLv = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());

		m_pRootObj = base.transform.FindChild("offset").gameObject;
		GameObject pRightObj = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		
		m_pRenderer = new List<Renderer>();
		MeshRenderer TmpRenderer  = pRightObj.transform.GetComponent<MeshRenderer>();
		m_pRenderer.Add((Renderer)TmpRenderer);
		
		m_pCollider = base.GetComponent<BoxCollider>();
		// Center and extents come from the collider's world-space bounds, so they reflect where
		// the object sits when _Initialize runs.
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;
		m_pAnimation = m_pRootObj.GetComponent<Animation>();

		{
			m_iBlockSize = pItem.GetBlockSize();
			m_iZocSize = pItem.GetZocSize();
			InitHitPoint(pItem.GetHP(m_iLevel));
			m_eMenuMode = OperationMenuMode.TurnOnly;
		}
		//　基礎プログラム初期化
		_initFacilityBase();

		m_pHpBarClass.DispOff();
		//基地エリアはコレクションなし
		SetCollider(false);
	}
	
	protected override void _InitEditMode()
	{
		//基地エリアはコレクションなし
		SetCollider(false);
	}
	
	protected override void _Process()
	{
		if (m_bAllStop == true) {
			return;
		}

	}
}
