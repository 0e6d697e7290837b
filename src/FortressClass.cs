/*
 * Sets up a fortress facility from its item and level tables: renderer, collider bounds,
 * animation, block and zoc sizes, and hit points for its level. Outside battle scenes it also
 * raises the player's resource cap to the level's B parameter. It registers a collision radius of
 * 0.3 × block size × block width; for example, 3 blocks of width 10 give 9. Its per-frame step
 * only checks the stop flag.
 */
using UnityEngine;

public class FortressClass : FacilityBaseClass {

    public FortressClass()
    : base()
    {

    }
	
	protected override void	_Initialize(){
		FacilityItem item = FacilityItemManager.Instance.GetItem( FacilityType.Fortress );
        FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
        FacilityLevelItem levelItem = levelInfo.GetItem(m_iLevel);

		m_pRootObj = transform.FindChild("offset").gameObject;
		GameObject skin = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new System.Collections.Generic.List<Renderer>();
		MeshRenderer meshRenderer = skin.GetComponent<MeshRenderer>();
		m_pRenderer.Add( meshRenderer);
			
		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		m_pAnimation = skin.GetComponent<Animation>();

		// In battle the global resource cap is left untouched.
		if(MapManager.Instance.GetSceneMode() != SceneMode.Battle){
			//	パラメータ情報
			GlobalVariable global = GlobalVariable.Instance;
			NumberInfo info = global.GetResourceInfoValue();
			info.SetMaxValue( levelItem.GetPramB() );
		}
		
        m_iBlockSize = item.GetBlockSize();
        m_iZocSize = item.GetZocSize();
        InitHitPoint(item.GetHP(m_iLevel));

		m_eMenuMode = OperationMenuMode.Default;

		_initFacilityBase();
		// The radius scales with the footprint, such as 2 blocks × 10 × 0.3 = 6.
		initCollision( m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f );
		AddCollision();
        SetGroupMask(0x02);
	}

	protected override void	_Process(){
		if( m_bAllStop ){
			return;
		}
	}
}
