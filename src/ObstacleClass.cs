/*
 * Sets up an obstacle facility from its own facility type's item data. The root is the chr_skin
 * child, with a single mesh renderer. The operation menu is info-only unless MapManager reports
 * the type as removable, in which case it shows a removal button. Per-frame processing does
 * nothing beyond the stop check.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleClass : FacilityBaseClass
{

    protected override void _Initialize()
    {
        // The item is looked up by GetFacilityType, so the type must already be set when this
        // runs.
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(GetFacilityType());

        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());

        m_pRootObj = transform.FindChild("chr_skin").gameObject;

        m_pRenderer = new List<Renderer>();
        MeshRenderer pMesh = m_pRootObj.GetComponent<MeshRenderer>();
        m_pRenderer.Add(pMesh);


        m_pCollider = GetComponent<BoxCollider>();
        m_vCenterPos = m_pCollider.bounds.center;
        m_vSize = m_pCollider.bounds.extents;

        m_pAnimation = m_pRootObj.GetComponent<Animation>();

        m_iBlockSize = pItem.GetBlockSize();
        m_iZocSize = pItem.GetZocSize();

        InitHitPoint(pItem.GetHP(m_iLevel));

        m_eMenuMode = OperationMenuMode.InfoOnly;
        //除去可能
        if( MapManager.Instance.IsRemovalObstacleType( GetFacilityType() ) )
        {
            m_eMenuMode = OperationMenuMode.RemovalBtn;
        }

        //フィールドの施設基礎パラメータ初期化
        _initFacilityBase();

        SetGroupMask( 2 );
    }


    protected override void _Process()
    {
        if (m_bAllStop) return;
    }
}
