/*
 * Defines a ranged caster character that attacks by firing a thunder-ball effect. _Initialize
 * reads the level-0 stats from CharacterManager's CharaInfo and caches the skinned mesh, its
 * rounded bounds and the collider. _CheckAttackObject picks a random opponent or facility within a
 * fixed radius and stores it in m_pAttackObjectBaseClass. inuOnAtkAction then fires at that stored
 * target. ChangeModelColor changes the level stats and swaps the body texture through the first
 * entry of m_pRenderer, which CallbackCharaTexture also relies on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ahriman : CharaBaseClass {
	public ahriman () {}

	/** Awake */
	private void Awake () {
		_AwakeInit ();
	}
	protected override void _Initialize () {
		m_pGlobalVariable = GlobalVariable.Instance;

		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo (m_eCharaType);

		// The child "chr_skin" becomes the character root, and the mesh is looked up again under
		// it as "chr_skin/chr_skin". Animation lives on "chr_skin/character_root".
		m_pCharacterRoot = transform.FindChild("chr_skin").gameObject;
		GameObject pRoot = m_pCharacterRoot.transform.FindChild("character_root").gameObject;

		GameObject pMeshObject = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;
		SkinnedMeshRenderer pMeshRenderer = pMeshObject.GetComponent<SkinnedMeshRenderer>();
		m_vCenterPos = pMeshRenderer.localBounds.center;
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3 (m_vCenterPos);
		m_vSize = pMeshRenderer.localBounds.extents;
		m_vSize = m_pGlobalVariable.RoundVecotr3 (m_vSize);
		// The skinned mesh must stay at index 0, because ChangeModelColor and CallbackCharaTexture
		// cast m_pRenderer[0] back to SkinnedMeshRenderer.
		m_pRenderer = new List<Renderer>();
		m_pRenderer.Add (pMeshRenderer);

		m_pCollider = GetComponent<BoxCollider>();

		SetOffsetY (1);
		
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
		// An Animation component already on the prefab is kept unchanged; only a newly added one
		// gets _initAnimationParam.
		if (m_pAnimation == null) {
			m_pAnimation = pRoot.AddComponent<Animation>();
			_initAnimationParam(m_pAnimation);
		}


		_initAiParam (pInfo);

		_initCharaBase ();
	}


	public override void Process () {
		m_pGlobalVariable.DebugOutput ("LICH " + gameObject.name);
		_Update ();
	}

	public override void ChangeModelColor(int iLevel)
	{
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo (m_eCharaType);
		TextureManager pManager = CharacterManager.Instance.GetTextureManager();

		// Levels of 2 or more are clamped to 1, so iLevel / 3 is 0 and iNum is 1. For an NPC type
		// the texture key becomes "design/character/npc/npc_ahriman/chr_npc_ahriman_01".
		if (iLevel >= 2) {
			iLevel = 1;
		}
		SetLevel(iLevel);
		string strFilePath;
		int iNum;

		iNum = ((int)(iLevel / 3)) + 1;
		string strChrType = "pc";
		if (CharacterManager.Instance.IsNpcType (m_eCharaType)) {
			strChrType = "npc";
		}
		strFilePath = "design/character/pc/pc_ahriman/";
		if (CharacterManager.Instance.IsNpcType (m_eCharaType)) {
			strFilePath = "design/character/npc/npc_ahriman/";
		}

		SetMaxHitPoint( pInfo.GetLevelItem(iLevel).GetHP() );
		ChangeAttackValue( pInfo.GetLevelItem(iLevel).GetAttackPoint() );


		Texture pTexture;
		string strCastType = strFilePath + "chr_" + strChrType + "_ahriman_" + iNum.ToString("d2");
		pTexture = pManager.GetTexture (strCastType);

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


		// The reach is 13.5, widened by half the target's x size. For a target 4 wide, the limit
		// is 15.5 (squared 240.25), so dx 9, dy 12 gives 225 and is accepted.
		float fRatio = 6.0f + 4.0f + 3.5f;
		float fSize;
		float fSubX,fSubY;
		float fNear = 0.0f;
		ModelBase pBase;
		FacilityBaseClass pFacility = null;
		CharaBaseClass pChara = null;
		List<ModelBase> p_CharaList = new List<ModelBase>() ;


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
				if ( ( fSubX * fSubX + fSubY * fSubY ) < ( fRatio + fSize ) * (fRatio + fSize) ) {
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
				// Facilities are also kept only if farther than the last one added, because fNear
				// rises with each addition. A facility at distance zero never qualifies.
				if ( ( fSubX * fSubX + fSubY * fSubY ) < ( fRatio + fSize ) * (fRatio + fSize) &&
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
		LOG_RETRY:
			if ( iNum > 1 ) {
				// With one candidate the index stays 0; otherwise a random index is drawn.
				iRandam = m_pGlobalVariable.GetRandom(0 , iNum , "200-cup");
			}
			
			pBase = p_CharaList[iRandam];
			
			if ( pBase != null && GetGroupMask() != pBase.GetGroupMask() ) {
				
				if ( pBase.GetObjType() == ObjType.Facility ) {
					pFacility = (FacilityBaseClass)pBase;
					// A wall facility triggers a redraw at most three times while there are other
					// candidates. The fourth pick is used even if it is a wall.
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
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_CAST_A , false );
	}



	public override void inuOnAtkAction () {
		if ( IsAllStop() ) {	return;	}

		if ( m_pAttackObjectBaseClass.IsDead() ) {
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}

		Vector3 vPos = GetPosition();
		vPos .y += GetOffsetY();
		int iLevel = GetLevel();
		string strNum = "01";

		// Damage is not applied here. The effect is given the target, the attack value and this
		// character as parent, starting from the body raised by the Y offset.
		EffectBaseClass pEffect = m_pEffMng.CreateEffect (EffectType.MagicThunderBall , vPos , false, false, strNum);
		pEffect.SetAttackSpeed( 0.8f );
		pEffect.InitAttack (m_pAttackObjectBaseClass);
		pEffect.SetAddDamage (_GetAttackValue());
		pEffect.SetParent(this);

		EffMgcThunder00 pTunder = (EffMgcThunder00)pEffect;
		pTunder.AddEffPath( strNum );

		PlayAttackSE ();
	}
	
	protected override void _PlayDeadVoice(){
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_DEATH_M1_2 , false );
	}
}
