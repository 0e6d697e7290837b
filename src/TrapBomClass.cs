/*
 * Implements a one-shot ground bomb trap. In the Battle scene, StartProc arms it when an unused
 * trap is triggered by a non-enemy, non-flying character. _Process then counts down 30 calls,
 * spawns an explosion and damages living, grounded non-enemy characters in the same block row
 * within one column either side, by a fraction of their max HP. Afterwards the trap is marked
 * used, hidden and removed from collision. The used flag is saved to JSON and picks the panel
 * texture through DispTrap, and the mode initializers switch between the panel and the 3D skin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TrapBomClass : FacilityBaseClass
{
	bool m_bProc;
	int m_iCountdownTimer;
	bool m_bInitAnime;
	/// <summary>
	/// Fraction of max HP dealt by the blast; the default of 10 is replaced in _Initialize.
	/// </summary>
	float m_fAddDamage = 10f;

	public TrapBomClass() : base()
	{
	}

	public override string ToJsonString()
	{
		TrapBomSaveData saveDate = new TrapBomSaveData();
		saveDate.Ver = 1;
		saveDate.Hp = m_iHitPoint.GetValue();
		saveDate.Lv = m_iLevel;
		saveDate.Type = (int)m_eFacilityType;
		saveDate.Date = m_completeDate.ToBinary().ToString();
		saveDate.Make = m_iMakingFlag;
		
		saveDate.m_bUse = m_bTrapUse;

		string jsonStr = JsonMapper.ToJson(saveDate);
		return jsonStr;
	}

	public override void LoadFromJsonString(string data)
	{
		TrapBomSaveData saveDate = JsonMapper.ToObject<TrapBomSaveData>(data);
		if (saveDate.Ver == 1){
			SetLevel(saveDate.Lv);
			SetHitPoint(saveDate.Hp);
			SetFacilityType((FacilityType)saveDate.Type);
			m_completeDate = DateTime.FromBinary(long.Parse(saveDate.Date));
			m_iMakingFlag = saveDate.Make;

			m_bTrapUse = saveDate.m_bUse;
			DispTrap();
		}
	}

	protected override void _Initialize()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.TrapBom);
		FacilityLevelInfo pLv = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());

		m_pPanelObject = base.transform.FindChild("offset/Panel").gameObject;
		// The skin sits directly under the root, while the panel is under "offset".
		m_pRootObj = base.transform.FindChild("chr_skin").gameObject;
		
		m_pRenderer = new List<Renderer>();
		for(int i = 0;i < m_pPanelObject.transform.childCount;i++){
			MeshRenderer TmpRenderer = m_pPanelObject.transform.GetChild(i).GetComponent<MeshRenderer>();
			m_pRenderer.Add((Renderer)TmpRenderer);
		}
		
		m_vCenterPos = new Vector3(0,1.5f,0);
		m_pCollider = base.GetComponent<BoxCollider>();
		m_vSize = m_pCollider.bounds.extents;
		m_pAnimation = m_pPanelObject.GetComponent<Animation>();

		{
			m_iBlockSize = pItem.GetBlockSize();
			m_iZocSize = pItem.GetZocSize();
			InitHitPoint(pItem.GetHP(m_iLevel));
			m_eMenuMode = OperationMenuMode.Default;
		}
		// The attack point is read as a percentage: 25 becomes 0.25, so a 400-HP character later
		// takes 100 damage.
		m_fAddDamage = pItem.GetAttackPoint(m_iLevel) * 0.01f;

		//　基礎プログラム初期化
		_initFacilityBase();
	}
	
	/// <summary>
	/// Picks the grey texture once the trap is used; assigning sharedMaterial changes the material
	/// for every renderer sharing it, not only this trap.
	/// </summary>
	public override void DispTrap()
	{
		string tex = "trp_0002_icon_tex";
		if(m_bTrapUse == true){
			tex = "trp_0002_icon_grey_tex";
		}

		Texture2D tex_sprite = (Texture2D)Resources.Load("design/bg/facilities/" + tex);
		for(int i = 0;i < m_pRenderer.Count;i++){
			MeshRenderer renderer = (MeshRenderer)m_pRenderer[i];
			renderer.sharedMaterial.mainTexture = tex_sprite;
		}
	}
	
	/// <summary>
	/// An unused trap gets the Trap menu straight away. For a used trap, the count is 1 for itself
	/// plus each listed trap reporting used; a count of 1 gives RecyclingTrap, and 3 gives
	/// RecyclingTrapSelectBtn.
	/// </summary>
	public override OperationMenuMode GetOperationMenuMode()
	{		
		if(IsTrapUse() == false){
			return OperationMenuMode.Trap;
		}
		
		int Trap_info_num = 0;
		
		//自分のトラップ使用しているかどうか
		if(IsTrapUse() == true){
			Trap_info_num++;
		}
		
		//全ての罠のトラップ使用しているかどうか
		int ic = m_pMapMng.GetTrapDataCount();
		FacilityBaseClass obj;
		for (int i = 0; i < ic; i++) {
			obj = m_pMapMng.GetTrapData(i);
			if(obj.IsTrapUse() == true){
				Trap_info_num++;
			}
		}
		
		//どっちかが使用されている場合
		if(Trap_info_num != 0){
			if(IsTrapUse() == true){
				//選択した罠は使用してい
				if(Trap_info_num == 1){
					return OperationMenuMode.RecyclingTrap;
				}
				else{
					return OperationMenuMode.RecyclingTrapSelectBtn;
				}
			}
			else{
				//選択の罠は使用してい場合
				return OperationMenuMode.RecyclingTrapAll;
			}
		}

		//使用していない場合
		return OperationMenuMode.Trap;
	}
	
	//設置型の施設
	public override bool IsStorageType()
	{
		return true;
	}
	
	protected override void _InitEditMode()
	{
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(true);
	}
	
	protected override void _InitEditWaitingMode()
	{
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(true);
	}

	protected override void _InitShopMode()
	{
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(true);	
		m_pPanelObject.transform.localPosition = new Vector3(0, 0, 0);
		m_pPanelObject.transform.localScale = new Vector3(3, 3, 3);
	}

	protected override void _InitInfomationMode()
	{
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(true);	
		m_pPanelObject.transform.localPosition = new Vector3(0, 0, 0);
		m_pPanelObject.transform.localScale = new Vector3(3, 3, 3);
	}

	protected override void _InitBattleMode()
	{
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(false);	
	}

	/// <summary>
	/// Arms only in battle, for a non-enemy, non-flying trigger, and only while the trap is neither
	/// stopped nor used.
	/// </summary>
	public override void StartProc(CharaBaseClass baseClass)
	{
		if (m_bAllStop == true) {
			return;
		}
		if (m_eSceneType != FactorySceneType.Battle) {
			return;
		}
		if (baseClass.GetCharacterMode() == CharacterMode.Enemy)
		{
			return;
		}
		if (baseClass.GetSkyMode() == CharaGaitType.Fly) {
			return;
		}
		if (IsTrapUse() == true) {
			return;
		}

		m_bProc = true; 
		// Detonation comes 30 _Process calls later. The Init animation runs at half speed, and the
		// skin is moved to z = -10.
		m_iCountdownTimer = 30;

		m_pRootObj.SetActive(true);
		m_pAnimation["Init"].speed = 0.5f;
		Vector3 pos = m_pRootObj.transform.localPosition;
		pos.z = -10;
		m_pRootObj.transform.localPosition = pos;
	}

	public override bool IsProcessing()
	{
		return m_bProc;
	}

	void _ChengeAnime()
	{
		m_pAnimation.Play("Wait");
	}

	protected override void _Process()
	{
		// In the Edit scene the panel switches to its Wait loop once the Init animation ends, and
		// only once.
		if ((m_eSceneType == FactorySceneType.Edit) && (m_bInitAnime == false))
		{
			if (m_pAnimation.IsPlaying("Init") == false)
			{
				_ChengeAnime();
				m_bInitAnime = true;
			}
		}

		if (m_bAllStop == true) {
			return;
		}

		if (m_eSceneType != FactorySceneType.Battle) {
			return;
		}

		if (m_bProc == false){
			return;
		}

		// Pre-decrement: after StartProc sets 30, the 30th _Process call reaches 0 and detonates.
		if ((--m_iCountdownTimer) <= 0)
		{
			int i, iCount;
			CharaBaseClass cBase;
			CharacterManager cManager = CharacterManager.Instance;
			FacilityBlockPos cfPos = this.GetBlockPos();

			//エフェクト表示
			EffectManager.Instance.CreateEffect(EffectType.MagicExplosion, this.GetPosition(), false, false, string.Empty);

			iCount = cManager.GetCharaCount(CharacterType.All);
			for (i = 0; i < iCount; i++)
			{
				cBase = cManager.GetChara(CharacterType.All, i);
				FacilityBlockPos cPos = cBase.GetBlockPos();
				if(cBase.IsDead() == true){
					continue;
				}
				//エネミー以外のみ有効（スキップ）
				if (cBase.GetCharacterMode() == CharacterMode.Enemy) {
					continue;	
				}
				if (cBase.IsOnGround() == false) {
					continue;
				}
				//ブロックチェック
				if (cfPos.y != cPos.y) {
					continue;
				}
				
				// The blast covers three columns: a trap at x = 5 hits characters at x 4, 5 and 6
				// in its own row.
				if(((cfPos.x - 1) <= cPos.x) && (cPos.x <= (cfPos.x + 1))){
					// Damage is truncated to int, so 10% of 95 HP deals 9.
					float dmg = cBase.GetMaxHitPoint() * m_fAddDamage;
					cBase.AddDamage((int)dmg, true, (ModelBase)null, false);
				}
			}

			//罠を使う状態にする
			m_bAllStop = true;
			SetTrapUse(true);
			for(i = 0;i < m_pRenderer.Count;i++){
				m_pRenderer[i].enabled = false;
			}
			this.m_pCollider.enabled = false;
			m_pRootObj.SetActive(false);
			RemoveCollision();
		}

	}



	/// <summary>
	/// Save record adding only the used flag to the base fields.
	/// </summary>
	private class TrapBomSaveData : FacilityBaseSaveData
	{
		public bool m_bUse;
	}
}
