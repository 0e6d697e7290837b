/*
 * A healer that never picks attack targets. In battle scenes, Process counts down a timer. When it
 * expires, the healer enters the attack state if a grounded ally of its group (not another of its
 * own type) stands in a five-column window on the same block row. The attack action heals each
 * such ally by the attack value, shows a recovery effect and plays a sound. It then returns to
 * thinking and pauses for 30 ticks. The check and the heal use the same filters and window.
 */
using UnityEngine;

/**
 * 攻撃を行わない誰も攻撃しない
 */
public class masterMichael : CharaBaseClass
{
	/// <summary>
	/// Counts down once per Process call in battle scenes and reloads from m_iThinkMaxWaitTime.
	/// </summary>
	private int m_iRecoveryWaitTime = 0;
	/// <summary>
	/// Window width in block columns; half of it lies on each side of the healer.
	/// </summary>
	private int m_iRecoveryHitSize = 4;	// 回復を行うサイズ

	public masterMichael()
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
		CharaInfo pCharaItem = CharacterManager.Instance.GetCharaInfo( m_eCharaType );
		// CHaracter Root の作成
		m_pCharacterRoot = transform.FindChild( "chr_skin" ).gameObject;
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
		m_iThinkMaxWaitTime = pCharaItem.GetAttackTime(0);
		// パラメータの読み込みとその他初期化
		// Hitのオフセットの設定
		SetOffsetY( 1.0f );
		initCollision( 2.5f );
		AddCollision();
		SetGroupMask( 1 );
		InitHitPoint(pCharaItem.GetLevelItem(0).GetHP());
		ChangeAttackValue(pCharaItem.GetLevelItem(0).GetAttackPoint());
		m_iThinkMaxWaitTime = pCharaItem.GetAttackTime(0);
		// The first check comes only after one full wait.
		m_iRecoveryWaitTime = m_iThinkMaxWaitTime;
		// 空
		m_eSkyMode = pCharaItem.GetSkyMode();
		// 歩くスピード
		m_fWalksSpeed = pCharaItem.GetWalkSpeed();

		// 回復するかどうか
		m_bRecoveryType = true;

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

	public override void Process()
	{
		if( IsAllStop() )
		{
			return;
		}
		if( m_eSceneType == CharaSceneType.Battle )
		{
			// 攻撃ウェイトが終わっている場合
			m_iRecoveryWaitTime--;
			// The timer reloads whether or not healing started, so checks happen once every
			// m_iThinkMaxWaitTime ticks.
			if( m_iRecoveryWaitTime <= 0 )
			{
				// The healer itself must also be on the ground to start healing.
				if( _IsCheckRecoveryObj() && IsOnGround() )
				{
					// 攻撃状態に移る
					SetAttackState();
				}
				m_iRecoveryWaitTime = m_iThinkMaxWaitTime;
			}
		}
		_Update();
	}

	public override void ChangeModelColor( int iLevel )
	{
		CharaInfo pCharaItem = CharacterManager.Instance.GetCharaInfo( m_eCharaType );
		TextureManager pTexMng = CharacterManager.Instance.GetTextureManager();
		SetLevel( iLevel );
		SetMaxHitPoint( pCharaItem.GetLevelItem( iLevel ).GetHP() );
		ChangeAttackValue(pCharaItem.GetLevelItem(iLevel).GetAttackPoint());
	}

	public void CallbackCharaTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		SkinnedMeshRenderer pModelData = ( SkinnedMeshRenderer )m_pRenderer[ 0 ];
		Material[] materials = pModelData.materials;
		materials[ 0 ].mainTexture = ( Texture )pLoadData;
		materials[ 0 ].color       = ( Color )new Color32( 255, 255, 255, 255 );
	}

	/// <summary>
	/// Never near, never finds a target and has no attack setup, so the shared logic does not drive
	/// it into attacks.
	/// </summary>
	public override bool _CheckNearAttackObject( ModelBase pAttackObj )
	{
		return false;
	}

	public override bool _CheckAttackObject()
	{
		return false;
	}

	public override void _InitAttackAction()
	{
	}

	public override bool _CheckAfterAttackAction()
	{
		return true;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_HERO_H );
	}

	public override void inuOnAtkAction()
	{
		if( IsAllStop() )
		{
			return;
		}
		int i,num,j;
		bool bIsArea = false;
		// j is 2, so the window is Pos.x-2 to Pos.x+2 inclusive; a healer at column 10 covers 8 to
		// 12.
		j = m_iRecoveryHitSize / 2;
		CharacterManager pCharaMng = CharacterManager.Instance;
		CharaBaseClass pChara;
		// 回復対象のいるエリアの取得
		FacilityBlockPos Pos;
		CulcBlockPos( out Pos );
		// Iterates the list returned for CharacterType.CHR_NONE; the same call is used in
		// _IsCheckRecoveryObj.
		num = pCharaMng.GetCharaCount( CharacterType.CHR_NONE );
		for( i = 0; i < num; i++ )
		{
			pChara = pCharaMng.GetChara( CharacterType.CHR_NONE, i );
			if( pChara.IsDead() )
			{
				continue;
			}
			if( pChara.GetGroupMask() != GetGroupMask() )
			{
				continue;
			}
			if( !pChara.IsOnGround() )
			{
				continue;
			}
			if( pChara == this )
			{
				continue;
			}
			// Other characters of this type are never healed.
			if( pChara.GetCharaType() == CharacterType.HERO_MASTERMICHAEL )
			{
				continue;
			}
			FacilityBlockPos charaPos;
			pChara.CulcBlockPos( out charaPos );
			if( charaPos.y != Pos.y )
			{
				continue;
			}
			if( Pos.x - j <= charaPos.x && charaPos.x <= Pos.x - j + m_iRecoveryHitSize )
			{
				// 回復させる
				pChara.RecoveryHitPoint( _GetAttackValue() );
				bIsArea = true;
			}
		}
		// 回復するエリアか？
		if( bIsArea )
		{
			// エフェクト生成
			Vector3 pos;
			// The effect is centered on the healer's block and raised 6 units; it appears only if
			// at least one ally was healed.
			pos = m_pMapMng.GetBlockPoint2WorldPos( Pos );
			pos.y += 6.0f;
			var pEff = m_pEffMng.CreateEffect( EffectType.Recovery , pos , true, false, "_03" );
		}

		// The sound plays even when no one was healed.
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_HERO_H );

        m_pCharaThinkBase.InitThinkStatus();
        SetThinkState();
		// 少しの間考えないようにする
		m_iThinkWaitTime = 30;
	}

	/**
	 * 回復対象のオブジェクトがいるかいないかのチェック
	 */
	private bool _IsCheckRecoveryObj()
	{
		// Uses the same filters and window as inuOnAtkAction and returns on the first match; the
		// two must change together, or healing could start with no one to heal.
		int i,num,j;
		j = m_iRecoveryHitSize / 2;
		CharacterManager pCharaMng = CharacterManager.Instance;
		CharaBaseClass pChara;
		// 攻撃対象の回復させるエリアの中にモブがいるか調べる
		FacilityBlockPos Pos;
		CulcBlockPos( out Pos );
		num = pCharaMng.GetCharaCount( CharacterType.CHR_NONE );
		for( i = 0; i < num; i++ )
		{
			pChara = pCharaMng.GetChara( CharacterType.CHR_NONE, i );
			if( pChara.IsDead() )
			{
				continue;
			}
			if( pChara.GetGroupMask() != GetGroupMask() )
			{
				continue;
			}
			if( !pChara.IsOnGround() )
			{
				continue;
			}
			if( pChara == this )
			{
				continue;
			}
			FacilityBlockPos charaPos;
			pChara.CulcBlockPos( out charaPos );
			if( charaPos.y != Pos.y )
			{
				continue;
			}
			if( pChara.GetCharaType() == CharacterType.HERO_MASTERMICHAEL )
			{
				continue;
			}
			if( Pos.x - j <= charaPos.x && charaPos.x <= Pos.x - j + m_iRecoveryHitSize )
			{
				return true;
			}
		}
		return false;
	}

	protected override void _PlayDeadVoice()
	{
		// Death sound for this character.
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_DEATH_F2 );
	}
}
