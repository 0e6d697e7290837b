/*
 * A lizard character that uses the dragonar textures. Its setup matches the knight.
 * ChangeModelColor caps the level by training unlocks and loads body and weapon textures.
 * inuOnAtkAction deals one melee hit after rechecking death and collision. Its materials are in
 * the opposite order to the knight's, with the body on material 1 and the weapon on material 0,
 * and both the level change and the two loader callbacks follow that order. GetAttackValue
 * computes a value that is tripled against some facility types.
 */
using UnityEngine;

public class lizard : CharaBaseClass
{
	public lizard()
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
		initCollision(2.5f);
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


		int texid;

		// 現状鍛錬場を持っていない場合は進行限界の制限を行う
		UnlockInfo pInfo = FacilityItemManager.Instance.GetUnloCkInfo(FacilityType.Training);
		FacilityItem pTrainingItem = FacilityItemManager.Instance.GetItem(FacilityType.Training);

		if(CharacterManager.Instance.IsNpcType(m_eCharaType) == false){
			TrainingUnlockItem trainingItem = pInfo.GetTrainingUnlockItem(m_eCharaType);
			// The cap works as in the knight: a request at or above the unlocked level is reduced
			// to that level minus one, and NPCs are not capped.
			int maxLevel = trainingItem.GetUnlockLevel(pTrainingItem.GetMaxLevel()-1);
			if(iLevel >= maxLevel){
				iLevel = maxLevel-1;
			}
		}
		SetLevel(iLevel);
		// 見た目のグループ
		texid = iLevel / 3 + 1;

		string type = "pc";
		if(CharacterManager.Instance.IsNpcType(m_eCharaType)){
			type = "npc";
		}

		string path = "design/character/pc/pc_dragonar/";

		if( CharacterManager.Instance.IsNpcType(m_eCharaType) ){
			path = "design/character/npc/npc_dragonar/";
		}

		SetMaxHitPoint(charaInfo.GetLevelItem(iLevel).GetHP());
		ChangeAttackValue(charaInfo.GetLevelItem(iLevel).GetAttackPoint());

		// テクスチャ設定

		Texture texMainBody;
		Texture texMainWepo;
		string weponType;

		// A player at level 7 has texid 3, so it loads .../pc_dragonar/chr_pc_dragonar_03 for the
		// body and wpn_pc_dragonar_03 for the weapon.
		weponType = string.Concat( path, "chr_", type ,"_dragonar_",texid.ToString("d2"));
		texMainBody = (Texture)pManager.GetTexture(weponType);

		weponType = string.Concat(path, "wpn_", type ,"_dragonar_",texid.ToString("d2"));
		texMainWepo = (Texture)pManager.GetTexture(weponType );

		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];
		// The body goes to material 1 and the weapon to material 0, matching CallbackCharaTexture
		// and CallbackWeponTexture.
		renderer.materials[1].mainTexture = texMainBody;
		renderer.materials[0].mainTexture = texMainWepo;
	}

	public void CallbackCharaTexture(Object pObject,Object pLoadData)
	{
		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];
		renderer.materials[1].mainTexture = (Texture)pLoadData;
		renderer.materials[1].color = new Color32(255,  255,  255, 255);
	}

	public void CallbackWeponTexture(Object pObject, Object pLoadData )
	{
		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];
		renderer.materials[0].mainTexture = (Texture)pLoadData;
		renderer.materials[0].color = new Color32(255,  255,  255, 255);
	}

	public override bool _CheckNearAttackObject(ModelBase pAttackObj)
	{
		// Characters and facilities are tested against the think logic's target lists, yet every
		// path ends in true, including other object types.
		if(pAttackObj.GetObjType() == ObjType.Character){
			CharaBaseClass pChara = (CharaBaseClass)(pAttackObj);
			if(m_pCharaThinkBase.IsTargetChara(pChara.GetCharaType())){
				return true;
			}
		}else if(pAttackObj.GetObjType() == ObjType.Facility){
			FacilityBaseClass pFacility = (FacilityBaseClass)(pAttackObj);
			if(m_pCharaThinkBase.IsTargetFacility(pFacility.GetFacilityType())){
				return true;
			}
		}
		return true;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE(SE_LIST.ACTION_DRAGNER);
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

		if(m_pAttackObjectBaseClass.IsDead()){
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}

		// 衝突判定を取る
		if(!_checkCharaHitCollision(this,m_pAttackObjectBaseClass)){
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
		// エフェクトを置く
		EffectType effType;

		// As in the knight, the hit effect goes at the midpoint between attacker and target, 3
		// units up, at z 1.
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
	}

	public int GetAttackValue()
	{
		// The multiplier is 3 when the target is a facility whose type passes
		// GetCheckTypePompTankAll, and 1 otherwise. For example, m_iAttackValue 40 gives 120
		// against such a facility and 40 against anything else.
		int multi = 1;
		if(m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility){
			FacilityBaseClass pFacility = (FacilityBaseClass)(m_pAttackObjectBaseClass);
			if(m_pMapMng.GetCheckTypePompTankAll(pFacility.GetFacilityType())){
				multi = 3;
			}
		}
		return m_iAttackValue*multi;
	}
	protected override void _PlayDeadVoice () {
		SoundManager.Instance.PlaySE(SE_LIST.ACTION_DEATH_M1_1);
	}
}
