/*
 * A ranged caster that replaces the shared target search with its own. Within a radius of 15 plus
 * half the target's width, it picks the farthest qualifying character or facility. Its attack tick
 * launches a thunder-ball shot that carries the target, the damage and this character as parent,
 * so damage happens when the shot arrives, not here. Setup and level changes follow the shared
 * pattern without texture swaps.
 */
using UnityEngine;

public class masterMaho : CharaBaseClass
{
	public masterMaho()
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
		// Mesh lookup under "chr_skin"; throws if the child is missing.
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
		InitHitPoint(pCharaItem.GetLevelItem(0).GetHP());
		ChangeAttackValue(pCharaItem.GetLevelItem(0).GetAttackPoint());
		m_iThinkMaxWaitTime = pCharaItem.GetAttackTime(0);
		// 空
		m_eSkyMode = pCharaItem.GetSkyMode();
		// 歩くスピード
		m_fWalksSpeed = pCharaItem.GetWalkSpeed();

		// An existing Animation is reused without re-initializing.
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

	public override bool _CheckNearAttackObject( ModelBase pAttackObj )
	{
		// Every candidate counts as near.
		return true;
	}

	public override bool _CheckAttackObject()
	{
		int i,num;
		float fDistX,fDistY;
		// Reach is 15 plus half the target's x size, compared on squared distance. A target 4 wide
		// gives 17, or 289 squared; one at dx 12 and dy 8 gives 144+64 = 208, so it is in range.
		float fRange = 15.0f;
		float workLen;
		float Len = 0.0f;
		ModelBase pRet = null;

		FacilityBaseClass fac = null;
		CharaBaseClass chr = null;

		// When both are true, the character branch wins and facilities are not searched.
		if( m_pCharaThinkBase.IsTargetToCharacter() )
		{
			num = m_pCharaMng.GetCharaCount( CharacterType.All );
			for( i = 0; i < num; i++ )
			{
				chr = m_pCharaMng.GetChara( CharacterType.All, i );
				// Characters are skipped when they share this one's mode or group mask, are not an
				// allowed type, are dead or are on a staircase.
				if( GetCharacterMode() == chr.GetCharacterMode() )
				{
					continue;
				}
				if( GetGroupMask() == chr.GetGroupMask() )
				{
					continue;
				}
				if( !m_pCharaThinkBase.IsTargetChara( chr.GetCharaType() ) )
				{
					continue;
				}
				if( chr.IsDead() )
				{
					continue;
				}
				if( chr.IsStaircase() )
				{
					continue;
				}
				workLen = chr.GetModelSize().x * 0.5f;
				fDistX = Mathf.Abs( GetPosition().x - chr.GetPosition().x );
				fDistY = Mathf.Abs( GetPosition().y - chr.GetPosition().y );
				if( fDistX * fDistX + fDistY * fDistY < ( fRange + workLen ) * ( fRange + workLen ) )
				{
					// Keeps the largest squared distance, so the farthest in-range target wins;
					// because Len starts at 0 and the test is strict, a target at exactly this
					// position is never chosen.
					if( fDistX * fDistX + fDistY * fDistY > Len )
					{
						Len = fDistX * fDistX + fDistY * fDistY;
						pRet = chr;
					}
				}
			}
		}
		else if( m_pCharaThinkBase.IsTargetToFacility() )
		{
			num = m_pMapMng.GetFacilityNum( FacilityTypeForCheck.Full );
			for( i = 0; i < num; i++ )
			{
				fac = m_pMapMng.GetFacilityItem( FacilityTypeForCheck.Full, i );
				if( fac == null )
				{
					continue;
				}
				if( GetGroupMask() == fac.GetGroupMask() )
				{
					continue;
				}
				if( fac.IsDead() )
				{
					continue;
				}
				// Wall facilities count only on this character's block row.
				if( fac.IsWallObject() )
				{
					if( fac.GetBlockPos().y != GetBlockPos().y )
					{
						continue;
					}
				}
				workLen = fac.GetModelSize().x * 0.5f;
				fDistX = Mathf.Abs( GetPosition().x - fac.GetPosition().x );
				fDistY = Mathf.Abs( GetPosition().y - fac.GetPosition().y );
				if( fDistX * fDistX + fDistY * fDistY < ( fRange + workLen ) * ( fRange + workLen ) )
				{
					if( fac.IsWallObject() )
					{
						// Wall facilities must also be less than one block away in x.
						if( Mathf.Abs( fac.GetBlockPos().x - GetBlockPos().x ) >= 1 )
						{
							continue;
						}
					}
					if( fDistX * fDistX + fDistY * fDistY > Len )
					{
						Len = fDistX * fDistX + fDistY * fDistY;
						pRet = fac;
					}
				}
			}
		}

		// When nothing qualifies the current target is left unchanged and false is returned.
		if( pRet != null )
		{
			m_pAttackObjectBaseClass = pRet;
			return true;
		}

		return false;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_CAST_A );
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
		// A target must be set; a dead one resets thinking instead of firing.
		if( m_pAttackObjectBaseClass.IsDead() )
		{
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}
		// 発射位置
		Vector3 vShotPos = GetPosition();
		// The shot starts at the character's position, raised by the 0.1 hit offset.
		vShotPos.y += GetOffsetY();
		int iLv = GetLevel();
		string		pName;
		// The same name selects the effect variant and is passed on to AddEffPath.
		pName = "02";
		// ショットの作成
		EffectBaseClass pShot = m_pEffMng.CreateEffect( EffectType.MagicThunderBall , vShotPos , false, false, pName );
		pShot.SetAttackSpeed( 0.8f );
		pShot.InitAttack( m_pAttackObjectBaseClass );
		pShot.SetAddDamage( _GetAttackValue() );
		pShot.SetParent( this );
		// Assumes CreateEffect returned an EffMgcThunder00; any other type throws
		// InvalidCastException.
		EffMgcThunder00 pShotEff = ( EffMgcThunder00 )pShot;
		pShotEff.AddEffPath( pName );

		// 攻撃時の音再生
		PlayAttackSE();
	}
}
