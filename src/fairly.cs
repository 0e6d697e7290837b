/*
 * Configures a support character that heals nearby allies on the ground instead of attacking a
 * target. In battle scenes, Process counts m_iRecoveryWaitTime down on each call. When the count
 * runs out, it enters the attack state if _IsCheckRecoveryObj finds an ally to heal and this
 * character is on the ground, then restarts the countdown from m_iThinkMaxWaitTime. inuOnAtkAction
 * then heals each qualifying ally on the same row within the m_iRecoveryHitSize window, shows one
 * recovery effect if anyone was healed, and returns the character to thinking. ChangeModelColor
 * caps the level and swaps stats and texture by level band, and the target search always returns
 * false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 
/// Charactorオブジェクトの派生クラス
/// キャラクター個別の設定をおこなっている
/// 妖精
/// </summary>
/// 
public class fairly : CharaBaseClass
{
	/// <summary>
	/// Number of Process calls left before the next heal check; it starts equal to
	/// m_iThinkMaxWaitTime.
	/// </summary>
	private int m_iRecoveryWaitTime;
	/// <summary>
	/// Width in blocks of the heal window; half of it is the offset to the left, so 4 covers the
	/// character's own column plus or minus 2.
	/// </summary>
	private int m_iRecoveryHitSize=4;
	
	//初期化
	private void Awake()
	{
		//共通初期化呼び出し
		_AwakeInit();
	}

	/// <summary>
	/// キャラクターの初期化処理
	/// </summary>
	protected override void _Initialize()
    {
        //セットアップ
        m_pGlobalVariable = GlobalVariable.Instance;
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);

		//モデル設定
		m_pCharacterRoot = transform.FindChild( "chr_skin" ).gameObject;
		GameObject pChildObj = m_pCharacterRoot.transform.FindChild( "character_root" ).gameObject;
		GameObject pLocalObj = m_pCharacterRoot.transform.FindChild( "chr_skin" ).gameObject;

		//配置とサイズ
		SkinnedMeshRenderer pLocalSkin = pLocalObj.GetComponent<SkinnedMeshRenderer>();
		m_vCenterPos = pLocalSkin.localBounds.center;
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3( m_vCenterPos );
		m_vSize = pLocalSkin.localBounds.extents;
		m_vSize = m_pGlobalVariable.RoundVecotr3( m_vSize );

		//レンダラ初期化
		m_pRenderer = new List<Renderer>();
		m_pRenderer.Add( pLocalSkin );

		//Collider設定
		m_pCollider = GetComponent<BoxCollider>();

		//思考待機時間
		m_iThinkMaxWaitTime = pInfo.GetAttackTime( 0 );

		//オフセットの設定
		SetOffsetY( 1 );

		//衝突判定初
		initCollision( 4.0f );
		AddCollision();
		SetGroupMask( 1 );

		//ステータス設定
		InitHitPoint( pInfo.GetLevelItem( 0 ).GetHP() );
		ChangeAttackValue( pInfo.GetLevelItem( 0 ).GetAttackPoint() );

		//思考待機時間
		m_iThinkMaxWaitTime = pInfo.GetAttackTime( 0 );
		// The heal countdown starts from the same wait used for thinking.
		m_iRecoveryWaitTime = m_iThinkMaxWaitTime;

		//空の有無
		m_eSkyMode = pInfo.GetSkyMode();

		//歩行スピード
		m_fWalksSpeed = pInfo.GetWalkSpeed();

		//回復系の判定
		m_bRecoveryType = true;

		//アニメーション初期化
		m_pAnimation = pChildObj.GetComponent<Animation>();
        if (m_pAnimation == null)
        {
			m_pAnimation = pChildObj.AddComponent<Animation>();	

			//共通パラメータ初期化
			_initAnimationParam( m_pAnimation );
        }

        //AI初期化
        _initAiParam(pInfo);

        //キャラクタ共通の初期化処理
        _initCharaBase();
	}

	/// <summary>
	/// キャラクターの更新処理
	/// </summary>
	public override void Process()
	{
		if( IsAllStop() )
		{
			return;
		}
		
		if( m_eSceneType == CharaSceneType.Battle )
		{
			//オールクリア待機
			m_iRecoveryWaitTime--;
			// For example, with a wait of 60, a heal check happens on every 60th battle-scene
			// call.
			if( m_iRecoveryWaitTime <= 0 )
			{
				//エフェクトの発生
				if( _IsCheckRecoveryObj() )
				{
					if (IsOnGround())
                    {
        				SetAttackState();
                    }
				}

				// The countdown restarts even when no ally qualified or the character was not on
				// the ground.
				m_iRecoveryWaitTime = m_iThinkMaxWaitTime;
			}
		}
		
		_Update();
	}

	/// <summary>
	/// 成長したときの外見変化処理
	/// </summary>
	/// <param name="iLevel"></param>
	public override void ChangeModelColor( int iLevel )
	{
        CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
        TextureManager pTextureManager = CharacterManager.Instance.GetTextureManager();

		// ユニット解放チェック
		UnlockInfo pUnlockInfo = FacilityItemManager.Instance.GetUnloCkInfo( FacilityType.Training );
		FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem( FacilityType.Training );

        // ユニットの最大解放レベルを取得
        TrainingUnlockItem pTrainingUnlock = pUnlockInfo.GetTrainingUnlockItem( m_eCharaType );
        // The unlock level read at the facility's top level minus one is an exclusive cap: with
        // iMaxLevel 12, a request for level 15 becomes 11.
        int iMaxLevel = pTrainingUnlock.GetUnlockLevel( pFacilityItem.GetMaxLevel() - 1 );

        // 最大待機レベルを超えていたら、最大レベルに補正する
        if ( iLevel >= iMaxLevel ) {
            iLevel = iMaxLevel - 1;
        }

        //レベル保存
        SetLevel(iLevel);

        //レベル帯
        int iCheckLv = (iLevel / 3) + 1;

        //HPセット
        SetMaxHitPoint(pInfo.GetLevelItem(iLevel).GetHP());

		//攻撃力修正
		ChangeAttackValue(pInfo.GetLevelItem(iLevel).GetAttackPoint());

        //テクスチャのロードパスの生成
        Texture pTexture;
		// The band is formatted to two digits: level 11 gives 11/3+1 = 4 and the suffix _04.
		string strFilePath = "design/character/pc/pc_fairy/chr_pc_fairy_" + iCheckLv.ToString( "d2" );
		pTexture = pTextureManager.GetTexture( strFilePath, false );

        //テクスチャ反映処理
        SkinnedMeshRenderer pLocalSkin = (SkinnedMeshRenderer)m_pRenderer[0];
		pLocalSkin.material.mainTexture = pTexture;
	}
	
	public void CallbackCharaTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		SkinnedMeshRenderer pRenderer = (SkinnedMeshRenderer)m_pRenderer[0];
		pRenderer.materials[0].mainTexture = (Texture)pLoadData;
		pRenderer.materials[0].color = new Color32( 255, 255, 255, 255 );
    }

	public override bool _CheckNearAttackObject( ModelBase pAttackObj )
	{
		return false;
	}

	/// <summary>
	/// 攻撃対象検知処理
	/// </summary>
	public override bool _CheckAttackObject()
	{
		//現在の仕様では未使用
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
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_FAIRY, false );
	}

	public override void inuOnAtkAction()
	{
		//今は5Pの範囲内
		if( IsAllStop() )
		{
			return;
		}
		
		bool bDispaly = false;
		// iPos 2 with size 4 gives the inclusive window myX-2 to myX+2, so a fairy on block 10
		// heals allies on blocks 8 to 12.
		int iPos = m_iRecoveryHitSize/2;

		CharacterManager pCharaMng = CharacterManager.Instance;

		//自分の位置
		FacilityBlockPos pMyBlockPos;
		CulcBlockPos( out pMyBlockPos );

		// Allies come from the CHR_NONE list and are kept only if alive, in the same group, on the
		// ground, not this character and not another fairy.
		int i, iCharaCount = (int)pCharaMng.GetCharaCount( CharacterType.CHR_NONE );
		for( i = 0; i < iCharaCount; i++ )
		{
			CharaBaseClass pChara = (CharaBaseClass)pCharaMng.GetChara( CharacterType.CHR_NONE, i );
			
			if( pChara.IsDead() )
			{
				continue;
			}
			
			if( pChara.GetGroupMask() != GetGroupMask() )
			{
				continue;
			}
			
			//停止中・空中はネグる
			if( !pChara.IsOnGround() )
			{
				continue;
			}
			//自分はネグる
			if( pChara == (CharaBaseClass)this )
			{
				continue;
			}

			if( pChara.GetCharaType() == CharacterType.PC_FAIRY )
			{
				//同キャラ回復はNG
				continue;
			}
			
			FacilityBlockPos pBlockPos;
			pChara.CulcBlockPos( out pBlockPos );
			
			//フロア位置が異なる場合はネグる
			if( pBlockPos.y != pMyBlockPos.y )
			{
				// Only allies on the same block row are healed.
				continue;
			}
			
			if( pMyBlockPos.x-iPos <= pBlockPos.x && pBlockPos.x <= pMyBlockPos.x-iPos + m_iRecoveryHitSize)
			{
				// The heal amount is this character's attack value.
				pChara.RecoveryHitPoint( _GetAttackValue() );
				bDispaly = true;
			}
		}

		if( bDispaly )
		{
			Vector3 vPos;
			vPos = m_pMapMng.GetBlockPoint2WorldPos( pMyBlockPos );
			vPos.y += 6.0f;
			// The effect is placed 6 units above the world point of this character's block, not
			// its exact position, and appears only once however many allies were healed.
			m_pEffMng.CreateEffect( EffectType.Recovery, vPos, true, false, "_03" );
		}
		
		m_pCharaThinkBase.InitThinkStatus();
		SetThinkState();
		// After the heal, the think wait is set to 30.
		m_iThinkWaitTime = 10 * 3;
	}
	
	private bool _IsCheckRecoveryObj()
	{
		int i;
		int iPos = m_iRecoveryHitSize/2;
		
		CharacterManager pCharaMng = CharacterManager.Instance;

		//自分の位置
		FacilityBlockPos pMyBlockPos;
		CulcBlockPos( out pMyBlockPos );

		int iCharaCount = (int)pCharaMng.GetCharaCount( CharacterType.CHR_NONE );
		for( i = 0; i < iCharaCount; i++ )
		{
			CharaBaseClass pChara = (CharaBaseClass)pCharaMng.GetChara( CharacterType.CHR_NONE, i );
			
			if( pChara.IsDead() )
			{
				continue;
			}
			
			if( pChara.GetGroupMask() != GetGroupMask() )
			{
				continue;
			}
			
			//停止中・空中はネグる
			if( !pChara.IsOnGround() )
			{
				continue;
			}

			//自分はネグる
			if( pChara == (CharaBaseClass)this )
			{
				continue;
			}
			
			FacilityBlockPos pBlockPos;
			pChara.CulcBlockPos( out pBlockPos );
			
			//フロア位置が異なる場合はネグる
			if( pBlockPos.y != pMyBlockPos.y )
			{
				continue;
			}
			
			if( pChara.GetCharaType() == CharacterType.PC_FAIRY )
			{
				//同キャラ孵化NG
				continue;
			}

			// HERO_MASTERMICHAEL never makes this check pass, although inuOnAtkAction does not
			// exclude it.
			if( pChara.GetCharaType() == CharacterType.HERO_MASTERMICHAEL )
			{
				//NG
				continue;
			}


			// This is the same inclusive window as in inuOnAtkAction; the first match returns
			// true.
			if( (pMyBlockPos.x-iPos <= pBlockPos.x) && (pBlockPos.x <= pMyBlockPos.x-iPos + m_iRecoveryHitSize ) )
			{
				//一人でも見つかったらOK
				return true;
			}
		}
		return false;
	}

	protected override void _PlayDeadVoice()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_DEATH_F2, false );
	}
}
