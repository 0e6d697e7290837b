/*
 * A knight character built on CharaBaseClass. _Initialize reads the model bounds, sets up
 * collision and loads level-0 stats from the character info. ChangeModelColor clamps a requested
 * level, applies that level's stats and swaps the body and weapon textures. inuOnAtkAction deals
 * one melee hit to the current target. The attack action rechecks the target each time it fires
 * and returns to the think state when the target is dead or no longer colliding, so damage only
 * lands on a live, touching target.
 */
using UnityEngine;

public class knight : CharaBaseClass
{
	public knight()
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

		// Both children are looked up under the chr_skin object found above, so the model must
		// have chr_skin nested twice, with character_root next to the inner one.
		GameObject root = m_pCharacterRoot.transform.FindChild("character_root").gameObject;
		GameObject skin = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;

		// モデルの中心ポジション計算
		SkinnedMeshRenderer pRenderer = skin.GetComponent<SkinnedMeshRenderer>();
		// Center and half-size come from the mesh's local bounds and pass through RoundVecotr3
		// before being stored.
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
		// Animation parameters are set up only when the component had to be added here; an
		// existing Animation component is used as it is.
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

		// Player characters are capped by the training unlock table, read at the training
		// facility's last level index. A request at or above the cap becomes cap minus one, so cap
		// 9 and request 12 gives level 8. NPCs skip the cap.
		if(CharacterManager.Instance.IsNpcType(m_eCharaType) == false){
			TrainingUnlockItem trainingItem = pInfo.GetTrainingUnlockItem(m_eCharaType);
			int maxLevel = trainingItem.GetUnlockLevel(pTrainingItem.GetMaxLevel()-1);
			if(iLevel >= maxLevel){
				iLevel = maxLevel-1;
			}
		}
		SetLevel(iLevel);
		// 見た目のグループ
		texid= iLevel / 3 + 1;

		SetMaxHitPoint(charaInfo.GetLevelItem(iLevel).GetHP());
		ChangeAttackValue(charaInfo.GetLevelItem(iLevel).GetAttackPoint());

		// テクスチャ設定
		string type = "pc";
		if(CharacterManager.Instance.IsNpcType(m_eCharaType)){
			type = "npc";
		}

		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];

		Texture texMainBody = null;
		Texture texMainWepo = null;

		// The id is zero-padded to two digits, so texid 3 builds .../pc_knight/chr_pc_knight_03
		// for a player, and the npc folder and prefix for an NPC.
		string weponType = string.Concat("design/character/",type,"/",type,"_knight/chr_",type,"_knight_",texid.ToString("d2"));
		texMainBody = (Texture)pManager.GetTexture(weponType);

		weponType = string.Concat("design/character/",type,"/",type,"_knight/wpn_",type,"_knight_",texid.ToString("d2"));
		texMainWepo = (Texture)pManager.GetTexture(weponType );

		// Material 0 holds the body texture and material 1 the weapon texture; the two callbacks
		// below write the same slots.
		renderer.materials[0].mainTexture = texMainBody;
		renderer.materials[1].mainTexture = texMainWepo;
	}

	public void CallbackCharaTexture(Object pObject,Object pLoadData)
	{
		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];
		// Both callbacks require at least two materials, and they reset the slot's tint to opaque
		// white after putting in the loaded texture.
		if( renderer != null && renderer.materials.Length >= 2){
			renderer.materials[0].mainTexture = (Texture)pLoadData;
			renderer.materials[0].color = new Color32(255,  255,  255, 255);
		}
	}

	public void CallbackWeponTexture(Object pObject, Object pLoadData )
	{
		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];
		if( renderer != null && renderer.materials.Length >= 2){
			renderer.materials[1].mainTexture = (Texture)pLoadData;
			renderer.materials[1].color = new Color32(255,  255,  255, 255);
		}
	}

	public override bool _CheckNearAttackObject(ModelBase pAttackObj)
	{
		return true;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE(SE_LIST.ACTION_KNIGHT);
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

		// A dead target resets the thinking status and returns to the think state without dealing
		// damage.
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

		// A facility target also gets GetResource called with the same attack value after it takes
		// damage.
		if(m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility){
			FacilityBaseClass pFacility = (FacilityBaseClass)m_pAttackObjectBaseClass;
			pFacility.GetResource(this._GetAttackValue());
		}
		// エフェクトを置く
		EffectType effType;

		// The hit effect sits at the midpoint between attacker and target, raised 3 units and
		// placed at z 1.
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

	protected override void _PlayDeadVoice () {
		SoundManager.Instance.PlaySE(SE_LIST.ACTION_DEATH_M1_3);
	}
}
