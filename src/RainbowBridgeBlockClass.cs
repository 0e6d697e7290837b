/*
 * Sets up a rainbow bridge block whose root and single renderer are this GameObject itself. It
 * forces the facility type to RainbowBridgeBlock and takes HP and footprint from that item at the
 * current level.
 */
using UnityEngine;

/// <summary>
/// 虹の橋ブロッククラス
/// </summary>
public class RainbowBridgeBlockClass : FacilityBaseClass
{
    // Use this for initialization
    void Awake()
    {
    }

    protected override void _Initialize()
    {
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.RainbowBridgeBlock);
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());


        m_eFacilityType = FacilityType.RainbowBridgeBlock;

        m_pRootObj = gameObject;

        m_pRenderer = new System.Collections.Generic.List<Renderer>();

        MeshRenderer pMesh = GetComponent<MeshRenderer>();
        m_pRenderer.Add(pMesh);

        // The centre is a fixed local offset rather than the collider bounds, while the size ends
        // up as the collider's extents.
        m_vCenterPos.Set(0.0f, -5.356953f, 0.0f);
        m_vSize.Set(10.262f, 12.0f, 0.0f);

        m_pCollider = GetComponent<BoxCollider>();
        m_vSize = m_pCollider.bounds.extents;


        m_iBlockSize = pItem.GetBlockSize();
        m_iZocSize = pItem.GetZocSize();

        InitHitPoint(pItem.GetHP(m_iLevel));

        m_eMenuMode = OperationMenuMode.Default;

        //フィールドの施設基礎パラメータ初期化
        _initFacilityBase();

        // The BoxCollider is switched off only after _initFacilityBase has run.
        m_pCollider.enabled = false;
    }




    /// <summary>
    /// Does nothing per frame apart from the stop check.
    /// </summary>
    protected override void _Process()
    {
        if (m_bAllStop) return;
    }


}
