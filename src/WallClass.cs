/*
 * A wall facility. It reads block size, ZOC size and HP from the Wall_L item, takes its center and
 * half-size from its box collider, registers collision in group 2 sized from its block footprint,
 * and does no per-call work.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallClass : FacilityBaseClass
{
	public WallClass()
	{}
	
	// 初期化処理
	protected override void _Initialize()
	{
		FacilityItem		pItem = FacilityItemManager.Instance.GetItem(FacilityType.Wall_L);
		FacilityLevelInfo	pLevelItem = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
		
		m_pRootObj = transform.FindChild("offset").gameObject;
		GameObject	pModelObj = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new List<Renderer>();
		MeshRenderer	pMesh = pModelObj.GetComponent<MeshRenderer>();
		m_pRenderer.Add(pMesh);

		m_pCollider = GetComponent<BoxCollider>();
		// bounds.center is in world space, unlike the fixed local center used by the traps.
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;
		m_pAnimation = pModelObj.GetComponent<Animation>();
		m_iBlockSize = pItem.GetBlockSize();
		m_iZocSize = pItem.GetZocSize();
		InitHitPoint(pItem.GetHP(m_iLevel));
		m_eMenuMode = OperationMenuMode.Turn;
		// 当たり判定
		_initFacilityBase();
		// Collision size is block size times map block width times 0.3, so 2 blocks of width 10
		// give 6.
		initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * (0.3f));
		AddCollision();
		SetGroupMask(2);
	}
	
	// 移動時に保管する施設か
	public override bool IsStorageType()
	{
		return true;
	}
	
	// メイン処理
	protected override void _Process()
	{
		if (m_bAllStop)
		{
			return;
		}
	}
}
