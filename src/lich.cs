/*
 * A lich character that attacks from range. _CheckAttackObject replaces the melee target search
 * with a radius scan over characters or facilities. inuOnAtkAction launches a thunder-ball effect
 * that carries the damage instead of hitting the target directly. ChangeModelColor uses the same
 * training cap and three-levels-per-texture grouping as the knight, but loads a single texture
 * from the wizard folders. Process writes a debug line with the object name on each call before
 * the shared update.
 */
using UnityEngine;

public class lich : CharaBaseClass
{
	public lich()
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
		// The vertical offset is 1.0 here, against 0.1 for the melee characters, and
		// inuOnAtkAction raises the projectile's start point by this offset.
		SetOffsetY(1.0f);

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

	public override void Process()
	{
		m_pGlobalVariable.DebugOutput("LICH "+this.gameObject.name);
		_Update();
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
			int maxLevel = trainingItem.GetUnlockLevel(pTrainingItem.GetMaxLevel()-1);
			if(iLevel >= maxLevel){
				iLevel = maxLevel-1;
			}
		}

		SetLevel(iLevel);
		// 見た目のグループ
		texid= iLevel / 3 + 1;

		string type = "pc";
		if(CharacterManager.Instance.IsNpcType(m_eCharaType)){
			type = "npc";
		}

		// The texture comes from the wizard set for pc or npc. For example, texid 2 for an NPC
		// gives design/character/npc/npc_wizard/chr_npc_wizard_02.
		string path = "design/character/pc/pc_wizard/";

		if( CharacterManager.Instance.IsNpcType(m_eCharaType) ){
			path = "design/character/npc/npc_wizard/";
		}

		SetMaxHitPoint(charaInfo.GetLevelItem(iLevel).GetHP());
		ChangeAttackValue(charaInfo.GetLevelItem(iLevel).GetAttackPoint());

		Texture texMain;
		string weponType = string.Concat( path, "chr_", type ,"_wizard_",texid.ToString("d2"));
		texMain = (Texture)pManager.GetTexture(weponType);

		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];
		// renderer.material is the first material, the same slot the callback below writes.
		renderer.material.mainTexture = texMain;
	}

	public void CallbackCharaTexture(Object pObject,Object pLoadData)
	{
		SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)m_pRenderer[0];
		renderer.materials[0].mainTexture = (Texture)pLoadData;
		renderer.materials[0].color = new Color32(255,  255,  255, 255);
	}

	public override bool _CheckNearAttackObject(ModelBase pAttackObj)
	{
		// Reports no melee target in every case; this character picks its targets in
		// _CheckAttackObject.
		return false;
	}

	// 遠距離攻撃のため専用に書き換え.
	public override bool _CheckAttackObject()
	{
		int i,max,facilitymax;
		float fDx,fDy;
		// The search radius is 15 plus half the candidate's model width, compared as squared
		// distances. A candidate 2 wide counts when dx*dx+dy*dy < 16*16 = 256.
		float fRange = 15.0f;
		float fItemRange;
		float fMinDis = 0;
		ModelBase pAttackObject = null;
		FacilityBaseClass pFaciltiy = null;
		CharaBaseClass pChara = null;

		// Only one list is searched: characters when the think logic targets characters, otherwise
		// facilities when it targets facilities. If it targets neither, nothing is found and the
		// method returns false.
		if(m_pCharaThinkBase.IsTargetToCharacter()){
			max = m_pCharaMng.GetCharaCount( CharacterType.All );
			for(i = 0;i < max;i++ ){
				pChara = m_pCharaMng.GetChara(CharacterType.All,i);
				if(GetCharacterMode() == pChara.GetCharacterMode()){continue;}
				if(GetGroupMask() == pChara.GetGroupMask()){continue;}
				if(!m_pCharaThinkBase.IsTargetChara(pChara.GetCharaType())){continue;}
				if(pChara.IsDead()){continue;}
				if(pChara.IsStaircase()){continue;}
				fItemRange = pChara.GetModelSize().x * 0.5f;
				fDx = Mathf.Abs(GetPosition().x - pChara.GetPosition().x);
				fDy = Mathf.Abs(GetPosition().y - pChara.GetPosition().y);
				if(fDx*fDx+fDy*fDy < (fRange+fItemRange)*(fRange+fItemRange)){
					// fMinDis starts at 0 and is raised to each larger squared distance, so among
					// in-range candidates the farthest one is kept. A candidate at distance
					// exactly 0 is never chosen.
					if((fDx*fDx+fDy*fDy) > fMinDis){
						fMinDis = fDx*fDx+fDy*fDy;
						pAttackObject = pChara ;
					}
				}
			}
		}else if(m_pCharaThinkBase.IsTargetToFacility()){
			facilitymax = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.Full);
			for(i = 0;i < facilitymax;i++ ){
				pFaciltiy = m_pMapMng.GetFacilityItem(FacilityTypeForCheck.Full,i);
				if(pFaciltiy == null){continue;}
				if(GetGroupMask() == pFaciltiy.GetGroupMask()){continue;}
				if(pFaciltiy.IsDead()){continue;}
				// 横位置が同じものは 攻撃判定をしない
				if(pFaciltiy.IsWallObject()){
					if(pFaciltiy.GetBlockPos().y != GetBlockPos().y){ continue; }
				}
				fItemRange = pFaciltiy.GetModelSize().x * 0.5f;
				fDx = Mathf.Abs(GetPosition().x - pFaciltiy.GetPosition().x);
				fDy = Mathf.Abs(GetPosition().y - pFaciltiy.GetPosition().y);
				if(fDx*fDx+fDy*fDy < (fRange+fItemRange)*(fRange+fItemRange)){
					if(pFaciltiy.IsWallObject()){
						if(Mathf.Abs(pFaciltiy.GetBlockPos().x - GetBlockPos().x) >= 1){continue;}
					}
					if((fDx*fDx+fDy*fDy) > fMinDis){
						fMinDis = fDx*fDx+fDy*fDy;
						pAttackObject = pFaciltiy;
					}
				}
			}
		}

		if(pAttackObject != null){
			m_pAttackObjectBaseClass = pAttackObject;
			return true;
		}

		return false;
	}

	// 攻撃のはじめに呼ばれる処理
	public override void _InitAttackAction()
	{
	}

	// アタック後に毎フレーム呼ばれる処理
	public override bool _CheckAfterAttackAction()
	{
		return true;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE(SE_LIST.ACTION_CAST_A);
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

		Vector3 pos = GetPosition();

		pos.y += GetOffsetY();

		int level = GetLevel();
		string effectpath = "01";
		// Level 18 and above switches the effect variant from 01 to 03, and the same string is
		// passed to both CreateEffect and AddEffPath.
		if(18 <= level){
			effectpath = "03";
		}

		// エフェクトを置く
		EffectBaseClass pEffectBase = m_pEffMng.CreateEffect(EffectType.MagicThunderBall,pos,false,false,effectpath);
		// The effect is given the target, the attack value and this character as parent, so damage
		// is applied through the effect rather than here.
		pEffectBase.SetAttackSpeed(0.8f);

		pEffectBase.InitAttack(m_pAttackObjectBaseClass);
		pEffectBase.SetAddDamage(_GetAttackValue());
		pEffectBase.SetParent(this);

		// This cast expects MagicThunderBall to create an EffMgcThunder00.
		EffMgcThunder00 pPoisn = (EffMgcThunder00)pEffectBase;

		pPoisn.AddEffPath(effectpath);
		// 攻撃に利用する音.
		PlayAttackSE();

	}

	protected override void _PlayDeadVoice () {
		SoundManager.Instance.PlaySE(SE_LIST.ACTION_DEATH_M1_2);
	}
}
