/*
 * A melee character that uses the shared setup and whose attack tick deals damage. It checks for a
 * dead or out-of-range target, takes resources from facilities, shows a hit effect and then a
 * slash effect facing the target. Level changes update only stats, not textures. Two loader
 * callbacks write textures into material slots 0 and 1.
 */
using UnityEngine;

public class masterKnight : CharaBaseClass
{
	public masterKnight()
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
		m_pCharacterRoot = transform.FindChild( "chr_skin" ).gameObject;
		// Mesh lookup under "chr_skin"; a missing child throws here.
		GameObject pObject = m_pCharacterRoot.transform.FindChild( "character_root" ).gameObject;
		GameObject pSkinObject = m_pCharacterRoot.transform.FindChild( "chr_skin" ).gameObject;
		SkinnedMeshRenderer pSkinPart = pSkinObject.GetComponent<SkinnedMeshRenderer>();
		m_vCenterPos = pSkinPart.localBounds.center;
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3(m_vCenterPos);
		m_vSize = pSkinPart.localBounds.extents;
		m_vSize = m_pGlobalVariable.RoundVecotr3(m_vSize);
		m_pRenderer = new System.Collections.Generic.List<Renderer>();
		m_pRenderer.Add( pSkinPart );
		// 攻撃当たり判定のコリジョンの作成
		m_pCollider = GetComponent<BoxCollider>();
		// パラメータの読み込みとその他初期化
		// Hitのオフセットの設定
		SetOffsetY( 0.1f );
		initCollision( 2.5f );
		AddCollision();
		SetGroupMask( 1 );
		InitHitPoint( pCharaItem.GetLevelItem( 0 ).GetHP() );
		ChangeAttackValue(pCharaItem.GetLevelItem(0).GetAttackPoint());
		m_iThinkMaxWaitTime = pCharaItem.GetAttackTime(0);
		// 空
		m_eSkyMode = pCharaItem.GetSkyMode();
		// 歩くスピード
		m_fWalksSpeed = pCharaItem.GetWalkSpeed();

		// An existing Animation is kept; parameters are initialized only on a newly added one.
		m_pAnimation = pObject.GetComponent<Animation>();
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
		// There is no clamp here, so iLevel must be a valid index for GetLevelItem; no texture is
		// changed.
		SetLevel( iLevel );
		SetMaxHitPoint( pCharaItem.GetLevelItem( iLevel ).GetHP() );
		ChangeAttackValue( pCharaItem.GetLevelItem( iLevel ).GetAttackPoint() );
	}

	public void CallbackCharaTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		SkinnedMeshRenderer pModelData = ( SkinnedMeshRenderer )m_pRenderer[ 0 ];
		Material[] materials = pModelData.materials;
		materials[ 0 ].mainTexture = ( Texture )pLoadData;
		materials[ 0 ].color       = ( Color )new Color32( 255, 255, 255, 255 );
	}

	/// <summary>
	/// Writes into material slot 1 instead of 0, so the skin renderer needs at least two materials.
	/// </summary>
	public void CallbackWeponTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		SkinnedMeshRenderer pModelData = ( SkinnedMeshRenderer )m_pRenderer[ 0 ];
		Material[] materials = pModelData.materials;
		materials[ 1 ].mainTexture = ( Texture )pLoadData;
		materials[ 1 ].color       = ( Color )new Color32( 255, 255, 255, 255 );
	}

	public override bool _CheckNearAttackObject( ModelBase pAttackObj )
	{
		// Every candidate counts as near.
		return true;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_HERO_A );
	}

	public override void Process()
	{
		_Update();
	}

	public override void inuOnAtkAction()
	{
		if( IsAllStop() )
		{
			return;
		}
		// Requires a non-null target; dead targets send the character back to thinking.
		if( m_pAttackObjectBaseClass.IsDead() )
		{
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}
		// 当たり判定の距離
		if( !_checkCharaHitCollision( this, m_pAttackObjectBaseClass ) )
		{
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}
		// イベント時の再生かどうか
		m_pAttackObjectBaseClass.AddDamage( _GetAttackValue(), false, this );
		// 攻撃をQるオブジェクトが施設ならば
		if( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility )
		{
			FacilityBaseClass pFacilityBaseClass = ( FacilityBaseClass )m_pAttackObjectBaseClass;
			pFacilityBaseClass.GetResource( _GetAttackValue() );
		}

		// 攻撃場所を取ってくる
		Vector3 vPos = ( GetPosition() + m_pAttackObjectBaseClass.GetPosition() ) * 0.5f;
		// エフェクト作成
		vPos.y += 3.0f;
		vPos.z = 1.0f;
		// The hit effect type depends on whether the target is a facility.
		EffectType eType = EffectType.DamageUnit;

		// 攻撃をQるオブジェクトが施設ならば
		if( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility )
		{
			eType = EffectType.DamageObject;
		}
		var pEff = m_pEffMng.CreateEffect( eType, vPos, true, false );

		// 攻撃方向に合わせたエフェクト作成
		if( m_pAttackObjectBaseClass.GetPosition().x < GetPosition().x )
		{
			EffectType aType = EffectType.AttackHatk01;
			EffectManager.Instance.CreateEffect( aType, vPos, true, false, "L" );
		}
		else
		{
			EffectType aType = EffectType.AttackHatk01;
			EffectManager.Instance.CreateEffect( aType, vPos, true, false, "R" );
		}
		// 攻撃時の音再生
		PlayAttackSE();
	}
}
