/*
 * A character component whose setup reads mesh bounds, collision, hit points and attack power from
 * the character table at level 0, and whose attack action works on a facility rather than dealing
 * damage. On each attack tick it asks the target facility whether its data is complete. If it is,
 * the maid drops the target, tries to re-enable its collider, resets worker state and refreshes
 * the upgrade icons. If not, it spawns a damage effect and plays its sound. ChangeModelColor
 * clamps the level, applies that level's stats and swaps the body texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class maid : CharaBaseClass
{
	public maid()
	{
	}

	private void Awake()
	{
		_AwakeInit();
	}

	protected override void _Initialize()
	{
		//GlobalVariableインスタンスの取得
		m_pGlobalVariable = GlobalVariable.Instance;
		// CharacterManagerインスタンスの取得
		CharaInfo pCharaItem = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
		// CHaracter Root の作成
		m_pCharacterRoot = transform.FindChild("chr_skin").gameObject;
		// Both lookups are relative to m_pCharacterRoot, which is itself the "chr_skin" child, so
		// the mesh sits at chr_skin/chr_skin; a missing child throws a NullReferenceException
		// here.
		GameObject pObject = m_pCharacterRoot.transform.FindChild("character_root").gameObject;
		GameObject pSkinObject = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;
		SkinnedMeshRenderer pSkinPart = pSkinObject.GetComponent<SkinnedMeshRenderer>();
		m_vCenterPos = pSkinPart.localBounds.center;
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3(m_vCenterPos);
		// m_vSize holds the half-extents of the local bounds, not the full size.
		m_vSize = pSkinPart.localBounds.extents;
		m_vSize = m_pGlobalVariable.RoundVecotr3(m_vSize);
		m_pRenderer = new List<Renderer>();
		m_pRenderer.Add(pSkinPart);
		// 攻撃当たり判定のコリジョンの作成
		m_pCollider = GetComponent<BoxCollider>();
		m_iThinkMaxWaitTime = pCharaItem.GetAttackTime(0);
		// パラメータの読み込みとその他初期化
		// Hitのオフセットの設定
		SetOffsetY( 0.1f );
		initCollision( 2.5f );
		AddCollision();
		SetGroupMask( 1 );
		// Every maid starts with level 0 stats; ChangeModelColor replaces them when the level
		// changes.
		InitHitPoint( pCharaItem.GetLevelItem( 0 ).GetHP() );
		ChangeAttackValue( pCharaItem.GetLevelItem( 0 ).GetAttackPoint() );
		m_iThinkMaxWaitTime = pCharaItem.GetAttackTime(0);
		// 空
		m_eSkyMode = pCharaItem.GetSkyMode();
		// 歩くスピード
		m_fWalksSpeed = pCharaItem.GetWalkSpeed();

		// 回復するかどうか
		m_bRecoveryType = false;

		m_pAnimation = pObject.GetComponent<Animation>();
		// Animation parameters are initialized only when the component has to be added; an
		// existing Animation is used as is.
		if( m_pAnimation == null )
		{
			// Animation Componentを追加
			m_pAnimation = pObject.AddComponent<Animation>();
			_initAnimationParam( m_pAnimation );
		}

		_initAiParam( pCharaItem );
		_initCharaBase();
	}

	public override void ChangeModelColor( int iLevel )
	{
		CharaInfo pCharaItem = CharacterManager.Instance.GetCharaInfo( m_eCharaType );
		TextureManager pTexMng = CharacterManager.Instance.GetTextureManager();
		// Levels 5 and above use level 4, so the texture suffix runs from "_01" to "_05" (level 2
		// gives "_03"); negative levels are not clamped.
		if( iLevel >= 5 )
		{
			iLevel = 4;
		}
		SetLevel( iLevel );
		SetMaxHitPoint( pCharaItem.GetLevelItem( iLevel ).GetHP() );
		ChangeAttackValue( pCharaItem.GetLevelItem( iLevel ).GetAttackPoint() );
		
		Texture pMainTex;
		string		pTexPath = "design/character/pc/pc_maid/chr_pc_maid_" + ( iLevel + 1 ).ToString( "d2" );
		pMainTex = pTexMng.GetTexture( pTexPath );
		// Assumes the skin renderer added in _Initialize is still the first entry;
		// Renderer.material gives this renderer its own material instance.
		SkinnedMeshRenderer pModelData = ( SkinnedMeshRenderer )m_pRenderer[ 0 ];
		pModelData.material.mainTexture = pMainTex;
	}

	/// <summary>
	/// Puts the loaded texture on the first material and resets its tint to opaque white; pObject
	/// is not used.
	/// </summary>
	public void CallbackCharaTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		SkinnedMeshRenderer pModelData = ( SkinnedMeshRenderer )m_pRenderer[ 0 ];
		Material[] materials = pModelData.materials;
		materials[ 0 ].mainTexture = ( Texture )pLoadData;
		materials[ 0 ].color       = ( Color )new Color32( 255, 255, 255, 255 );
	}

	public override void Process()
	{
		if( IsAllStop() )
		{
			return;
		}
		_Update();
	}

	/// <summary>
	/// True only when the given object is the very instance currently targeted; null on either side
	/// gives false.
	/// </summary>
	public override bool _CheckNearAttackObject( ModelBase pAttackObj )
	{
		if( pAttackObj == null || m_pAttackObjectBaseClass == null )
		{
			return false;
		}
		if( pAttackObj == m_pAttackObjectBaseClass )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A pending next facility takes precedence over the current target whenever it evaluates true
	/// as a Unity object.
	/// </summary>
	public virtual ModelBase GetAttackObj()
	{
		if( m_pNextFacilityBase )
		{
			return m_pNextFacilityBase;
		}
		return m_pAttackObjectBaseClass;
	}

	public override void inuOnAtkAction()
	{
		FacilityBaseClass pBase = ( FacilityBaseClass )m_pAttackObjectBaseClass;

		// A null target counts as complete, so the maid drops it and returns to worker state.
		bool bIsComplete = true;
		if( pBase != null && !pBase.IsCompleteData() )
		{
			bIsComplete = false;
		}

		if( bIsComplete == true )
		{
			m_pAttackObject = null;
			m_pAttackObjectBaseClass = null;
			// colliderを有効化
			SetCollider( true );
			// ワーカー状態セット
			InitWorkerState();
			// アイコンの更新
			MapManager.Instance.UpdateFacilityUpgradeIcon();
		}
		else
		{
			// 攻撃場所を取ってくる
			Vector3 vPos = ( GetPosition() + m_pAttackObjectBaseClass.GetPosition() ) * 0.5f;
			// エフェクト作成
			vPos.y += 3.0f;
			// The effect sits midway between maid and target, 3 units higher, at fixed z 1; with
			// the maid at x 0 and the target at x 10 it appears at x 5.
			vPos.z = 1.0f;
			EffectType eType = EffectType.DamageObject;
			var pEff = m_pEffMng.CreateEffect( eType, vPos, true, false );

			// 攻撃時の音再生
			PlayAttackSE();
		}
	}

	public override void PlayAttackSE()
	{
		// Looked up by name on every call; the sound is muted only when this object exists and
		// reports battle selection.
		GameObject pProcObj = GameObject.Find( "MapEditorProcObj" );
		if( pProcObj )
		{
			MapEditorProc pProc = pProcObj.GetComponent<MapEditorProc>();
			if( pProc != null && pProc.IsBattleSelect() )
			{
				return;
			}
		}
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_MAID );
	}

	public void SetCollider( bool bVal )
	{
		// The collider is left as it is while any attack object, current or next, remains.
		if( GetAttackObj() != null )
		{
			return;
		}

		m_pCollider.enabled = bVal;
	}
}
