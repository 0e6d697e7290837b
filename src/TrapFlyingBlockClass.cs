/*
 * Runs a one-shot launcher trap. StartProc arms it in battle when an unused trap is triggered by a
 * grounded non-enemy character. After 10 _Process calls, it launches living, normal-gait
 * characters of a different group standing on the trap's block, using InitCharaFly with flying
 * damage and a fall flag, and plays the skin's Attack animation. When that animation stops, the
 * trap marks itself used, hides its renderers, disables its collider and deactivates its whole
 * GameObject. Saving, DispTrap, the menu and mode setup follow the same pattern as the bomb trap,
 * with this trap's own texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TrapFlyingBlockClass : FacilityBaseClass
{
	GameObject m_pGameObject;
	/// <summary>
	/// Animation on the skin, used for the Attack launch.
	/// </summary>
	Animation m_pBtllAnimation;
	/// <summary>
	/// Animation on the panel, used for the Init and Wait loop in the Edit scene.
	/// </summary>
	Animation m_pActiveAnimation;
		
	bool m_bProc;
	int m_iCountdownTimer; 
	/// <summary>
	/// Flat damage passed to SetFlyingDamage, taken unscaled from the item's attack point in
	/// _Initialize.
	/// </summary>
	int m_iAddDamage = 10;
	bool m_bInitAnime;
	/// <summary>
	/// Set once the launch has happened; after that, _Process only waits for Attack to finish.
	/// </summary>
	bool m_bActive;
	
	
	public TrapFlyingBlockClass() : base()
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
		FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.TrapFlyingBlock);
		FacilityLevelInfo pLv = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());

		m_pGameObject = base.transform.gameObject;
		m_pPanelObject = base.transform.FindChild("offset/Panel").gameObject;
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
		m_pBtllAnimation = (base.transform.FindChild("chr_skin")).GetComponent<Animation>();
		m_pActiveAnimation = (base.transform.FindChild("offset/Panel")).GetComponent<Animation>();

		{
			m_iBlockSize = pItem.GetBlockSize();
			m_iZocSize = pItem.GetZocSize();
			InitHitPoint(pItem.GetHP(m_iLevel));
			m_eMenuMode = OperationMenuMode.Default;
		}
		m_iAddDamage = pItem.GetAttackPoint(m_iLevel);
		
		//　基礎プログラム初期化
		_initFacilityBase();
	}
	
	/// <summary>
	/// Picks the grey texture once the trap is used; assigning sharedMaterial affects every
	/// renderer sharing that material.
	/// </summary>
	public override void DispTrap()
	{
		string tex = "trp_0004_icon_tex";
		if(m_bTrapUse == true){
			tex = "trp_0004_icon_grey_tex";
		}
		
		Texture2D tex_sprite = (Texture2D)Resources.Load("design/bg/facilities/" + tex);
		for(int i = 0;i < m_pRenderer.Count;i++){
			MeshRenderer renderer = (MeshRenderer)m_pRenderer[i];
			renderer.sharedMaterial.mainTexture = tex_sprite;
		}
	}
	
	/// <summary>
	/// An unused trap gets the Trap menu. For a used trap, the count is 1 plus each listed trap
	/// reporting used; 1 gives RecyclingTrap, and more gives RecyclingTrapSelectBtn.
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
		// The launch comes on the 10th _Process call after arming.
		m_iCountdownTimer = 10;

		m_pRootObj.SetActive(true);
		Vector3 pos = m_pRootObj.transform.localPosition;
		m_pRootObj.transform.localPosition = pos;
	}
	
	public override bool IsProcessing()
	{
		return m_bProc;
	}
	
	void _ChengeAnime()
	{
		m_pActiveAnimation.Play("Wait");
	}
	
	protected override void _Process()
	{
		// In the Edit scene, the panel switches to its Wait loop once Init stops, and only once.
		if ((m_eSceneType == FactorySceneType.Edit) && (m_bInitAnime == false))
		{
			if (m_pActiveAnimation.IsPlaying("Init") == false)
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

		// The trap stays in this branch while Attack plays, then retires itself for good.
		if (m_bActive == true) {
			if (m_pBtllAnimation.IsPlaying("Attack") == false) {
				m_bAllStop = true;
				SetTrapUse(true);
				for(int i = 0;i < m_pRenderer.Count;i++){
					m_pRenderer[i].enabled = false;
				}
				this.m_pCollider.enabled = false;
				m_pRootObj.SetActive(false);
				// Deactivates the facility's own GameObject as well as the skin and renderers.
				m_pGameObject.SetActive(false);
				RemoveCollision();
			}
			return;
		}
	
		if ((--m_iCountdownTimer) <= 0)
		{
			int i, iCount;
			CharaBaseClass cBase;
			CharacterManager cManager = CharacterManager.Instance;

			iCount = cManager.GetCharaCount(CharacterType.CHR_NONE);
			for (i = 0; i < iCount; i++)
			{
				cBase = cManager.GetChara(CharacterType.CHR_NONE, i);
				if(cBase.IsDead() == true){
					continue;
				}
				if (cBase.GetSkyMode() != CharaGaitType.Normal) {
					continue;	
				}
				//同じグループならスキップ
				if(this.GetGroupMask() == cBase.GetGroupMask()){
					continue;
				}
				//地面判定の場合
				if(this.GetBlockPos() != cBase.GetBlockPos()){
					continue;
				}
				else{
					// The target block keeps the character's column with y set to 0; the damage
					// and the fall-to-bottom flag are then applied.
					cBase.InitCharaFly(-3,new FacilityBlockPos(cBase.GetBlockPos().x,0),0,false); 
					cBase.SetFlyingDamage(m_iAddDamage, true); 
					cBase.SetFallBottom(true);
				}
				
			}

			//罠を使う状態にする
			m_pBtllAnimation.Play("Attack");
			m_bActive = true;
			SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SPRING, false);
		}
	}
	
	
	/// <summary>
	/// Save record with the same shape as the bomb trap's, adding only the used flag.
	/// </summary>
	private class TrapBomSaveData : FacilityBaseSaveData
	{
		public bool m_bUse;
	}
}
