/*
 * Defines a melee character that works like the strip-attack class but scales its damage against
 * walls. CheckHitPos limits reach to the same block row and three columns toward a reference
 * object. _CheckAttackObject runs a random gate and gathers in-reach opponents or facilities into
 * a list, then stores one in m_pAttackObjectBaseClass. inuOnAtkAction damages that target, then
 * EngulfmentAttack hits the others in the strip, all through GetAttackValue. ChangeModelColor caps
 * player levels by the training unlock table and picks one texture per three levels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class carbuncle : CharaBaseClass {
	public carbuncle () {}

	/** Awake */
	private void Awake () {
		_AwakeInit ();
	}
	protected override void _Initialize () {
		m_pGlobalVariable = GlobalVariable.Instance;

		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo (m_eCharaType);

		m_pCharacterRoot = transform.FindChild("chr_skin").gameObject;
		GameObject pRoot = m_pCharacterRoot.transform.FindChild("character_root").gameObject;

		GameObject pMeshObject = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;
		SkinnedMeshRenderer pMeshRenderer = pMeshObject.GetComponent<SkinnedMeshRenderer>();
		// Unlike the other two classes, the bounds are not rounded, and the collider is fetched by
		// its type name.
		m_vCenterPos = pMeshRenderer.localBounds.center * 1.0f;
		m_vSize = pMeshRenderer.localBounds.extents;
		
		pMeshObject = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new List<Renderer>();
		m_pRenderer.Add ( (Renderer)pMeshRenderer );
		
		m_pCollider = (Collider)GetComponent("BoxCollider");
		// The body offset is 3, which raises every effect that adds GetOffsetY.
		SetOffsetY (3);


		// コリジョン初期化
		initCollision(2.5f);

		// コリジョンの登録
		AddCollision();


		SetGroupMask (1);
		InitHitPoint(pInfo.GetLevelItem(0).GetHP());
		ChangeAttackValue(pInfo.GetLevelItem(0).GetAttackPoint());
		m_iThinkMaxWaitTime = pInfo.GetAttackTime(0);
		m_eSkyMode = pInfo.GetSkyMode();
		m_fWalksSpeed = pInfo.GetWalkSpeed();


		// コンポーネント取得
		m_pAnimation = pRoot.GetComponent<Animation>();
		if (m_pAnimation == null) {
			m_pAnimation = pRoot.AddComponent<Animation>();
			_initAnimationParam(m_pAnimation);
		}

		_initAiParam (pInfo);

		_initCharaBase ();
	}

	public override void ChangeModelColor(int iLevel)
	{
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo (m_eCharaType);
		TextureManager pManager = CharacterManager.Instance.GetTextureManager();



		int iNum;


		UnlockInfo pUnlock = FacilityItemManager.Instance.GetUnloCkInfo(FacilityType.Training);
		FacilityItem pTraining = FacilityItemManager.Instance.GetItem(FacilityType.Training);
		// For player types, the level is capped at one below the unlock level listed for the
		// training facility's top level. Example: if that unlock level is 6, a request for 8
		// becomes 5. NPC types are not capped.
		if ( !CharacterManager.Instance.IsNpcType(m_eCharaType) ) {
			TrainingUnlockItem pUnlockTraining;
			pUnlockTraining = pUnlock.GetTrainingUnlockItem(m_eCharaType);
			int iMaxLevel;
			iMaxLevel = pUnlockTraining.GetUnlockLevel(pTraining.GetMaxLevel() - 1);
			if ( iLevel >= iMaxLevel ) {
				iLevel = iMaxLevel - 1;
			}
		}

		SetLevel(iLevel);
		// Each group of three levels shares one texture: levels 0 to 2 use "01", and 3 to 5 use
		// "02". The path is always the player one, even for NPC types.
		iNum = ((int)(iLevel / 3)) + 1;

		SetMaxHitPoint( pInfo.GetLevelItem(iLevel).GetHP() );
		ChangeAttackValue( pInfo.GetLevelItem(iLevel).GetAttackPoint() );


		Texture pTexture;
		string strFile;
		strFile = "design/character/pc/pc_carbuncle/chr_pc_carbuncle_" + iNum.ToString("d2");
		pTexture = pManager.GetTexture (strFile);

		SkinnedMeshRenderer pMeshRenderer = (SkinnedMeshRenderer)m_pRenderer [0];
		pMeshRenderer.material.mainTexture = pTexture;
	}	
	public void CallbackCharaTexture(UnityEngine.Object pObject , UnityEngine.Object pLoadData){

		SkinnedMeshRenderer pRenderer = (SkinnedMeshRenderer)m_pRenderer [0];
		pRenderer.materials [0].mainTexture = (Texture2D)pLoadData;
		pRenderer.materials [0].color = new Color32 (255, 255, 255, 255);
	}


	public override bool _CheckNearAttackObject (ModelBase pAttackObj) {
		return false;
	}

	public override bool _CheckAttackObject () {

		int iNum;
		int iCount;
		int iRandam;


		bool isRand;
		float fSize;
		float fSubX,fSubY;
		float fNear = 0.0f;
		ModelBase pBase;
		FacilityBaseClass pFacility = null;
		CharaBaseClass pChara = null;
		List<ModelBase> p_CharaList = new List<ModelBase>() ;

		// This is the same gate as the strip-attack class: a result of 4 or less means no attack
		// this cycle.
		isRand = m_pGlobalVariable.GetRandom( 0 , 10 , "137-cup" ) <= 4? false : true;
		if ( !isRand ) {
			return false;
		}

		if ( m_pCharaThinkBase.IsTargetToCharacter() ) {
			iNum = m_pCharaMng.GetCharaCount(CharacterType.All);

			for ( int i = 0 ; i < iNum ; i++) {
				pChara = m_pCharaMng.GetChara(CharacterType.All, i);

				if ( GetCharacterMode() == pChara.GetCharacterMode() ) {
					continue;
				}
				if ( GetGroupMask() == pChara.GetGroupMask() ) {
					continue;
				}
				if ( m_pCharaThinkBase.IsTargetChara(pChara.GetCharaType()) == false) {
					continue;
				}
				if ( pChara.IsDead() ) {
					continue;
				}
				if ( pChara.IsStaircase() ) {
					continue;
				}

				fSize = pChara.GetModelSize().x * 0.5f;
				fSubX = Mathf.Abs(GetPosition().x - pChara.GetPosition().x);
				fSubY = Mathf.Abs(GetPosition().y - pChara.GetPosition().y);
				// Only the block-strip test decides reach. fSize and the distances feed only the
				// facility branch's fNear ordering.
				if ( CheckHitPos(pChara , pChara) ) {
					p_CharaList.Add( pChara );
				}
			}
		}
		else if ( m_pCharaThinkBase.IsTargetToFacility() ) {
			iNum = m_pMapMng.GetFacilityNum(m_pCharaThinkBase.GetNowAiParamF());

			for ( int i = 0 ; i < iNum ; i++) {
				pFacility = m_pMapMng.GetFacilityItem(m_pCharaThinkBase.GetNowAiParamF(), i);
				if ( GetGroupMask() == pFacility.GetGroupMask() ) {
					continue;
				}
				if ( m_pCharaThinkBase.IsTargetFacility(pFacility.GetFacilityType()) == false) {
					continue;
				}
				if ( pFacility.IsDead() ) {
					continue;
				}

				fSize = pFacility.GetModelSize().x * 0.5f;
				fSubX = Mathf.Abs(GetPosition().x - pFacility.GetPosition().x);
				fSubY = Mathf.Abs(GetPosition().y - pFacility.GetPosition().y);
				if ( CheckHitPos(pFacility , pFacility) &&
				     fSubX * fSubX + fSubY * fSubY > fNear ) {
					fNear = ( fSubX * fSubX + fSubY * fSubY );
					p_CharaList.Add( pFacility );
				}
			}
		}



		iCount = 0;
		iRandam = 0;

		iNum = p_CharaList.Count;


		// The random pick allows at most three redraws away from walls when more than one
		// candidate exists.
		if ( iNum > 0 ) {

			iRandam = 0;
		LOG_RETRY:
			if ( iNum > 1 ) {
				iRandam = m_pGlobalVariable.GetRandom(0 , iNum , "200-cup");
			}

			pBase = p_CharaList[iRandam];

			if ( pBase != null && GetGroupMask() != pBase.GetGroupMask() ) {

				if ( pBase.GetObjType() == ObjType.Facility ) {
					pFacility = (FacilityBaseClass)pBase;
					if ( pFacility.IsWallObject() && iNum > 1 && iCount < 3 ) {
						iCount++;
						goto LOG_RETRY;
					}
				}

				m_pAttackObjectBaseClass = pBase;
				return true;

			}
		}

		return false;
	}

	public override void _InitAttackAction () {}

	public override bool _CheckAfterAttackAction () {

		return true;
	}

	
	public override void PlayAttackSE ()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_CARBUNCLE , false );
	}

	public override void inuOnAtkAction () {
		if ( IsAllStop() ) {	return;	}

		if ( m_pAttackObjectBaseClass.IsDead() ) {
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}

		// Reach is checked again because the target may have left the strip.
		if ( !CheckHitPos(m_pAttackObjectBaseClass , m_pAttackObjectBaseClass ) ) {
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}


		// Both the damage and the facility resource use GetAttackValue, so a wall target takes the
		// multiplied value.
		m_pAttackObjectBaseClass.AddDamage(GetAttackValue(), false, this , false);
		if ( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility ) {
			FacilityBaseClass pFacility = (FacilityBaseClass)m_pAttackObjectBaseClass;
			pFacility.GetResource(GetAttackValue());
		}

		EngulfmentAttack();


		EffectBaseClass pEffObj;
		EffectType eType;

		Vector3 vPos =  ( GetPosition() + m_pAttackObjectBaseClass.GetPosition() ) * 0.5f;
		vPos.y += 3;
		vPos.z = (float)1;


		eType = EffectType.DamageUnit;
		if ( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility ) {
			eType = EffectType.DamageObject;
		}

		// The hit effect is placed at the midpoint of the two bodies, 3 up, at z 1. After the
		// sound, the storm effect goes 5 units to the target side.
		m_pEffMng.CreateEffect (eType , vPos , true, false);

		PlayAttackSE ();

		//---エフェクト生成---//
		vPos = GetPosition();

		Vector3 vRot;
		if ( m_pAttackObjectBaseClass.GetPosition().x < vPos.x ) {
			vPos.x -= (float)5;
			vPos.y += (float)3;
			vRot = new Vector3(0 , 0 , 90);
		} else {
			vPos.x += (float)5;
			vPos.y += (float)3;
			vRot = new Vector3(0 , 0 , -90);
		}



		pEffObj = m_pEffMng.CreateEffect (EffectType.AttackStormG , vPos , true, false);

		pEffObj.SetRotation (vRot);
	}



	/// <summary>
	/// Accepts pBase only if it is on this character's block row and at 0, 1 or 2 columns toward
	/// pAttackBase's side. For example, from column 7 facing right, columns 7 to 9 are accepted.
	/// </summary>
	public bool CheckHitPos (ModelBase pBase , ModelBase pAttackBase ) {
		int iWidth = 2;

		FacilityBlockPos pBlockPos = pBase.GetBlockPos();

		if ( pBlockPos.y != GetBlockPos().y ) {
			return false;
		}


		int iOffsetX;
		for (int i=0; i<iWidth+1; i++) {
			if ( pAttackBase.GetPosition().x < GetPosition().x ) {
				iOffsetX = -i;
			} else {
				iOffsetX = i;
			}


			if  (pBlockPos.x == GetBlockPos().x + iOffsetX ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The multiplier depends on the stored main target, not on the object being hit. Example: a
	/// base of 12 against a wall target gives 360 for every hit in the attack, including splash
	/// hits on characters.
	/// </summary>
	public int GetAttackValue () {
		int iRatio = 1;

		if ( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility ) {
			FacilityBaseClass pFacility = (FacilityBaseClass)m_pAttackObjectBaseClass;
			if ( m_pMapMng.GetCheckTypeWall(pFacility.GetFacilityType()) ) {
				iRatio = 30;
			}
		}
		return _GetAttackValue() * iRatio;
	}

	/// <summary>
	/// Splash damage goes to opponents in the strip toward the main target. Dead objects, itself,
	/// objects sharing its mode and the main target are skipped.
	/// </summary>
	public void EngulfmentAttack() {
		int iNum = CharacterManager.Instance.GetCharaCount(CharacterType.CHR_NONE);
		CharaBaseClass pChara;
		FacilityBaseClass pFacility;

		for ( int i = 0 ; i < iNum ; i++) {
			pChara = CharacterManager.Instance.GetChara(CharacterType.CHR_NONE, i);
			
			if ( pChara.IsDead() ) {
				continue;
			}
			if ( pChara == this ) {
				continue;
			}
			
			if ( pChara.GetCharacterMode() == m_eCharaMode) {
				continue;
			}
			
			if ( !CheckHitPos( pChara , m_pAttackObjectBaseClass ) ) {
				continue;
			}
			if ( m_pAttackObjectBaseClass == pChara ) {
				continue;
			}
			
			pChara.AddDamage(GetAttackValue(), false, this , false );
		}
		
		iNum = MapManager.Instance.GetFacilityCount(FacilityType.None);
		for ( int i = 0 ; i < iNum ; i++) {
			pFacility = MapManager.Instance.GetFacilityData(i);
			
			if ( pFacility.IsDead() ) {
				continue;
			}
			
			if ( !CheckHitPos( pFacility , m_pAttackObjectBaseClass ) ) {
				continue;
			}
			
			if ( pFacility.GetCharacterMode() == m_eCharaMode) {
				continue;
			}
			if ( m_pAttackObjectBaseClass == pFacility ) {
				continue;
			}
			
			// StaircaseR facilities are skipped along with the start point.
			if ( pFacility.GetFacilityType() == FacilityType.FacilityStart 
			    || pFacility.GetFacilityType() == FacilityType.StaircaseR ) {
				continue;					// ステージ開始地点はＮＧ
			}
			
			// Each splashed facility also receives GetResource with the same multiplied value.
			pFacility.AddDamage(GetAttackValue(), false, this , false );
			pFacility.GetResource(GetAttackValue());
		}
		
	}
	public override void Process () {
		_Update ();
	}
	
	protected override void _PlayDeadVoice(){
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_DEATH_F1 , false );
	}
}
