/*
 * A leviathan character whose setup matches the other characters except for a 3.5 collision size.
 * Its attack hits the chosen target and then every other enemy on the same block. ChangeModelColor
 * only applies the level's HP and attack; it changes no textures and caps no level. inuOnAtkAction
 * damages the target and calls EngulfmentAttack, which sweeps characters and facilities through
 * CheckHitPos. It then spawns a hit effect plus a storm effect turned toward the target's side.
 */
using UnityEngine;

public class leviathan : CharaBaseClass
{
	public leviathan()
	{
	}
	
	private void Awake()
	{
		_AwakeInit();
	}

	protected override void _Initialize()
	{
		m_pGlobalVariable = GlobalVariable.Instance;

		// キャラクター情報取得
		CharaInfo charaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);

		// キャラクター　モデル初期化
		m_pCharacterRoot = this.transform.FindChild("chr_skin").gameObject;

		GameObject root = m_pCharacterRoot.transform.FindChild("character_root").gameObject;
		GameObject skin = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;

		// モデルの中心ポジション計算
		SkinnedMeshRenderer pRenderer = skin.GetComponent<SkinnedMeshRenderer>();
		m_vCenterPos = pRenderer.localBounds.center;
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3(m_vCenterPos);
		m_vSize = pRenderer.localBounds.extents;
		m_vSize = m_pGlobalVariable.RoundVecotr3(m_vSize);

		m_pRenderer = new System.Collections.Generic.List<Renderer>();
		m_pRenderer.Add(pRenderer);

		// 当たり判定の取得
		m_pCollider = GetComponent<BoxCollider>();
		SetOffsetY(0.1f);

		// 当たり判定の追加.
		initCollision(3.5f);
		AddCollision();

		// 所属.
		SetGroupMask(1);

		// キャラクター情報取得
		InitHitPoint(charaInfo.GetLevelItem(0).GetHP());
		ChangeAttackValue(charaInfo.GetLevelItem(0).GetAttackPoint());
		m_iThinkMaxWaitTime = charaInfo.GetAttackTime(0);

		m_eSkyMode = charaInfo.GetSkyMode();
		m_fWalksSpeed = charaInfo.GetWalkSpeed();

		m_pAnimation = root.GetComponent<Animation>();
		if ( m_pAnimation == null )
		{
			m_pAnimation = root.AddComponent<Animation>();
			_initAnimationParam(m_pAnimation);
		}

		// 各パラメータ初期化.
		_initAiParam(charaInfo);

		// キャラクター基本設定.
		_initCharaBase();
	}
	public override void ChangeModelColor(int iLevel)
	{
		// 情報再設定.
		CharaInfo charaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
		TextureManager pManager = CharacterManager.Instance.GetTextureManager();

		// Nothing here clamps iLevel before it is used to read the level table, unlike the
		// training cap in the knight.
		SetLevel(iLevel);

		SetMaxHitPoint(charaInfo.GetLevelItem(iLevel).GetHP());
		ChangeAttackValue(charaInfo.GetLevelItem(iLevel).GetAttackPoint());
	}

	public void CallbackCharaTexture(Object pObject,Object pLoadData)
	{
		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];
		renderer.materials[0].mainTexture = (Texture)pLoadData;
		renderer.materials[0].color = new Color32(255,  255,  255, 255);
	}

	public override bool _CheckNearAttackObject(ModelBase pAttackObj)
	{
		// A target counts as in melee reach only when it shares this character's block row (y);
		// the column is not compared.
		if(pAttackObj.GetBlockPos().y != GetBlockPos().y){
			return false;
		}
		return true;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE(SE_LIST.ACTION_HERO_B);
	}
	public override void Process()
	{
		_Update();
	}
	public override void inuOnAtkAction()
	{
		if(IsAllStop()){
			return;
		}

		// Unlike the knight, no collision check runs before damage, so any live target takes the
		// hit.
		if(m_pAttackObjectBaseClass.IsDead()){
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}

		// ダメージを入れる
		m_pAttackObjectBaseClass.AddDamage( _GetAttackValue(), false ,this);

		if(m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility){
			FacilityBaseClass pFacility = (FacilityBaseClass)m_pAttackObjectBaseClass;
			pFacility.GetResource(this._GetAttackValue());
		}

		// The sweep runs after the main target is hit and skips that target itself, so it is not
		// damaged twice by one attack.
		EngulfmentAttack();

		// エフェクトを置く
		EffectBaseClass pEffBase;
		EffectType effType;

		Vector3 vEffPos = (GetPosition() + m_pAttackObjectBaseClass.GetPosition()) * 0.5f;
		vEffPos.y += 3.0f;
		vEffPos.z = 1.0f;

		effType = EffectType.DamageUnit;
		if(m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility){
			effType = EffectType.DamageObject;
		}
		m_pEffMng.CreateEffect(effType,vEffPos);

		// 攻撃に利用する音.
		PlayAttackSE();

		// The storm effect is placed 5 units toward the target's side and 3 units up. A target to
		// the left gets rotation z 90; otherwise the rotation is z -90.
		vEffPos = GetPosition();
		Vector3 vRotation;
		if(m_pAttackObjectBaseClass.GetPosition().x < vEffPos.x){
			 vEffPos.x -= 5.0f;
			 vEffPos.y += 3.0f;
			 vRotation = new Vector3(0,0,90);
		}else{
			vEffPos.x += 5.0f;
			vEffPos.y += 3.0f;
			vRotation = new Vector3(0,0,-90);
		}
		pEffBase = m_pEffMng.CreateEffect(EffectType.AttackStormB,vEffPos);
		pEffBase.SetRotation(vRotation);
	}

	public bool CheckHitPos(FacilityBlockPos vBlockPos)
	{
		if(vBlockPos.y != GetBlockPos().y){
			return false;
		}
		if(vBlockPos.x != GetBlockPos().x){
			return false;
		}
		// Only a position on the same block passes, so EngulfmentAttack reaches the AddDamage calls below
		// its CheckHitPos test for those targets.
		return true;
	}

	public void EngulfmentAttack()
	{
		// The character list fetched with CHR_NONE is scanned. It skips dead characters, this
		// leviathan, anything sharing its character mode, anything off its block and the main
		// target.
		int max = CharacterManager.Instance.GetCharaCount(CharacterType.CHR_NONE);
		CharaBaseClass pChara;
		for(int i = 0;i < max;i++){
			pChara = CharacterManager.Instance.GetChara(CharacterType.CHR_NONE,i);
			if(pChara.IsDead()){continue;}
			if(pChara == this){continue;}
			if(pChara.GetCharacterMode() == m_eCharaMode){ continue; }
			if(!CheckHitPos(pChara.GetBlockPos())){continue;}
			if(m_pAttackObjectBaseClass == pChara){continue;}
			pChara.AddDamage( _GetAttackValue(), false ,this);
		}

		// Facilities are swept the same way, also skipping FacilityStart and StaircaseR, and each
		// facility hit also gets GetResource with the attack value.
		max = MapManager.Instance.GetFacilityCount(FacilityType.None);
		FacilityBaseClass pFacility;
		for(int i = 0;i < max;i++){
			pFacility = MapManager.Instance.GetFacilityData(i);
			if(pFacility.IsDead()){continue;}
			if(!CheckHitPos(pFacility.GetBlockPos())){continue;}
			if(pFacility.GetCharacterMode() == m_eCharaMode){ continue; }
			if(m_pAttackObjectBaseClass == pFacility){continue;}
			// ファシリティースタート ファシリティーRは無視
			if(pFacility.GetFacilityType() == FacilityType.FacilityStart || pFacility.GetFacilityType() == FacilityType.StaircaseR){
				continue;
			}
			pFacility.AddDamage( _GetAttackValue(), false ,this);
			pFacility.GetResource(this._GetAttackValue());
		}
	}
}
