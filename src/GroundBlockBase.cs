/*
 * Ground block facility that can be turned into stairs and offers a storage menu. Initialization
 * takes the renderer, collider size, animation and footprint from the Block item data, and the
 * menu mode starts as BlockStairs. GetOperationMenuMode and IsStorageDisp query the map manager on
 * every call, so their answers follow the current neighbouring facilities and edit rules.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

//---------------------------------------------------------------------------
//!	ブロック地面定義ファイル.
//---------------------------------------------------------------------------
public class GroundBlockBase : FacilityBaseClass
{
	public GroundBlockBase() : base(){}

	//! 初期化.
	protected override void _Initialize()
	{
		FacilityItem		pFacilityItem;
		FacilityLevelInfo	pLevelInfo;
		pFacilityItem	= FacilityItemManager.Instance.GetItem(FacilityType.Block);
		pLevelInfo		= FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());

		m_pRootObj		= transform.FindChild("chr_skin").gameObject;
		MeshRenderer pMeshRend	= m_pRootObj.GetComponent<MeshRenderer>();

		m_vCenterPos.Set(0.0f, -5.356953f, 0.0f);
		m_vSize.Set(10.262f, 12.0f, 0.0f);

		m_pRenderer		= new List<Renderer>();
		m_pRenderer.Add(pMeshRend);

		m_pCollider		= GetComponent<BoxCollider>();
		m_vSize			= m_pCollider.bounds.extents;

		m_pAnimation	= m_pRootObj.GetComponent<Animation>();

		m_iBlockSize		= pFacilityItem.GetBlockSize();
		m_iZocSize			= pFacilityItem.GetZocSize();
		InitHitPoint(pFacilityItem.GetHP(m_iLevel));

		// Default menu; GetOperationMenuMode replaces it for staircase types.
		m_eMenuMode			= OperationMenuMode.BlockStairs;

		_initFacilityBase();
	}

	/// 左右の行き来が出来る場合は、方向転換するモードを返す.
	public override OperationMenuMode GetOperationMenuMode()
	{
		// タイミングの問題で、ここでしておかないと動作がおかしくなるので変更しておおく.
		if (m_eFacilityType == FacilityType.BlockStaircaseL
			|| m_eFacilityType == FacilityType.BlockStaircaseR)
		{
			// The switch is written to the field, so it persists for later calls.
			m_eMenuMode			= OperationMenuMode.BlockStairsTurn;
		}

		// 施設で潰されていたら閲覧のみにする.
		for (int i = 0; i < m_iBlockSize; i++)
		{
			// Checks each block the footprint covers on its own row, e.g. size 3 at x=5 checks x
			// 5, 6 and 7. An obstacle facility on any of them gives InfoOnly without changing
			// m_eMenuMode.
			int iX	= GetBlockPos().x + i;
			int iY	= GetBlockPos().y;
			FacilityType	eType	= MapManager.Instance.GetBlockPosToFacilityType(iX, iY);
			if (MapManager.Instance.IsFacilityObstacleType(eType))
			{
				return OperationMenuMode.InfoOnly;
			}
		}

		return m_eMenuMode;
	}
	// ストレージを持っている.
	public override bool IsStorageType()
	{
		return true;
	}
	// ストレージを表示するかどうか.
	public override bool IsStorageDisp()
	{
		// 編集が禁止されているときは表示フラグを落とす.
		if (m_pMapMng.IsSelectOkFacilityBlock(gameObject) == false){
			return false;
		}

		// できる限り階段を作れないようにするが、地面もつくれるようにしておく.
		if (m_pMapMng.CheckToBlockStaircase(GetBlockPos().y) == false)
		{
			// Hidden only when the row cannot take a staircase but can take a plain block; if both
			// checks fail, the storage stays shown.
			if (m_pMapMng.CheckToBlock(GetBlockPos().y) == true)
			{
				return false;
			}
		}

		return true;
	}
	//! 更新処理.
	protected override void _Process()
	{
		//全体停止中は処理しない
		if (m_bAllStop) { return; }
	}
}
