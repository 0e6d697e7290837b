/*
 * Defines a melee character that hits a target within a short strip of map blocks and also damages
 * every other opponent in that strip. CheckHitPos decides reach in block coordinates: the same
 * block row, plus up to two columns toward a reference object. _CheckAttackObject first passes a
 * random gate, then gathers candidates with CheckHitPos and stores one in
 * m_pAttackObjectBaseClass. inuOnAtkAction checks that stored target again, damages it, and calls
 * EngulfmentAttack for the rest of the strip. ChangeModelColor changes only the level stats, not
 * the texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class barukyuria : CharaBaseClass {
	public barukyuria () {}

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
		m_vCenterPos = pMeshRenderer.localBounds.center;
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3 (m_vCenterPos);
		m_vSize = pMeshRenderer.localBounds.extents;
		m_vSize = m_pGlobalVariable.RoundVecotr3 (m_vSize);
		m_pRenderer = new List<Renderer>();
		m_pRenderer.Add (pMeshRenderer);

		m_pCollider = GetComponent<BoxCollider>();

		// The Y offset is 0.1, compared with 1 in the caster class.
		SetOffsetY (0.1f);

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

		// No level clamp or texture swap happens here; the HP and attack for the given level are
		// applied directly.
		SetLevel(iLevel);

		SetMaxHitPoint( pInfo.GetLevelItem(iLevel).GetHP() );
		ChangeAttackValue( pInfo.GetLevelItem(iLevel).GetAttackPoint() );
	}
	public void CallbackCharaTexture(UnityEngine.Object pObject , UnityEngine.Object pLoadData){

		SkinnedMeshRenderer pRenderer = (SkinnedMeshRenderer)m_pRenderer [0];
		pRenderer.materials [0].mainTexture = (Texture2D)pLoadData;
		pRenderer.materials [0].color = new Color32 (255, 255, 255, 255);
	}

	public override bool _CheckNearAttackObject (ModelBase pAttackObj) {
		return false;
	}

	
	public override void PlayAttackSE ()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_HERO_A , false );
	}

	public override void Process () {
		_Update ();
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

		// A random result of 4 or less ends the search with no target, so some think cycles skip
		// attacking.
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
				// Passing the candidate as both arguments checks whether it sits within two
				// columns on its own side of this character.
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
				// CheckHitPos replaces the radius test, but the rising fNear filter still admits
				// only facilities farther than the last one added.
				if (  CheckHitPos(pFacility , pFacility) &&
				     fSubX * fSubX + fSubY * fSubY > fNear ) {
					fNear = ( fSubX * fSubX + fSubY * fSubY );
					p_CharaList.Add( pFacility );
				}
			}
		}



		iCount = 0;
		iRandam = 0;

		iNum = p_CharaList.Count;


		if ( iNum > 0 ) {

			iRandam = 0;
		// The selection matches the caster's: a random pick among several candidates, with up to
		// three redraws away from wall facilities.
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

	public override void inuOnAtkAction () {
		if ( IsAllStop() ) {	return;	}

		if ( m_pAttackObjectBaseClass.IsDead() ) {
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}

		// The target may have moved since it was chosen, so reach is checked again before any
		// damage.
		if ( !CheckHitPos(m_pAttackObjectBaseClass , m_pAttackObjectBaseClass ) ) {
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}


		m_pAttackObjectBaseClass.AddDamage(_GetAttackValue(), false, this , false);
		// A facility target also receives GetResource with the same value as the damage.
		if ( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility ) {
			FacilityBaseClass pFacility = (FacilityBaseClass)m_pAttackObjectBaseClass;
			pFacility.GetResource(_GetAttackValue());
		}



		// This runs after the main hit, and it skips the main target, so that target is not
		// damaged twice.
		EngulfmentAttack();


		EffectBaseClass pEffObj;
		EffectType eType;

		// The hit effect sits midway between the two bodies, 3 units up, at z 1. Its type depends
		// on whether the target is a facility.
		Vector3 vPos =  ( GetPosition() + m_pAttackObjectBaseClass.GetPosition() ) * 0.5f;
		vPos.y += 3;
		vPos.z = (float)1;


		eType = EffectType.DamageUnit;
		if ( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility ) {
			eType = EffectType.DamageObject;
		}

		m_pEffMng.CreateEffect (eType , vPos , true, false);



		PlayAttackSE ();

		//---エフェクト生成---//
		vPos = GetPosition();

		Vector3 vRot;
		// The storm effect is placed 5 units toward the target side and 3 up. It is rotated 90
		// degrees about z when facing left and -90 when facing right.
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
	/// Example: with own block (10, 4) and pAttackBase to the left, pBase is accepted at blocks
	/// (10, 4), (9, 4) and (8, 4). Any other row is rejected. A reference exactly level in x counts
	/// as right-hand.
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
	/// Uses the main target as the direction reference, so only objects between this character and
	/// the target's side are hit.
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

			// Characters sharing this character's mode are treated as allies and skipped, along
			// with dead ones and itself.
			if ( pChara.GetCharacterMode() == m_eCharaMode) {
				continue;
			}

			if ( !CheckHitPos( pChara , m_pAttackObjectBaseClass ) ) {
				continue;
			}
			if ( m_pAttackObjectBaseClass == pChara ) {
				continue;
			}

			pChara.AddDamage(_GetAttackValue(), false, this , false );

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
			
			// The stair facility StaircaseR is excluded along with the start point.
			if ( pFacility.GetFacilityType() == FacilityType.FacilityStart 
			    || pFacility.GetFacilityType() == FacilityType.StaircaseR ) {
				continue;					// ステージ開始地点はＮＧ
			}

			pFacility.AddDamage(_GetAttackValue(), false, this , false );
			pFacility.GetResource(_GetAttackValue());
		}

	}
}
