/*
 * Configures a character that attacks by spawning a heart effect above itself, aimed at a chosen
 * target. _Initialize binds the renderer, collider and animation, reads the level-0 stats and AI
 * data from CharaInfo, and takes center and size from the collider bounds after collision is set
 * up. ChangeModelColor only stores the level and reloads HP and attack, with no texture swap and
 * no level cap. _CheckAttackObject picks a target within a fixed radius, _CheckNearAttackObject
 * accepts any object, and inuOnAtkAction launches the effect using the stored target and attack
 * value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 
/// Charactorオブジェクトの派生クラス
/// キャラクター個別の設定をおこなっている
/// 精霊
/// </summary>
/// 
public class echidna : CharaBaseClass
{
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
		// Level 0 of this info supplies the starting HP, attack and think wait below.
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);

		//モデル設定
		m_pCharacterRoot = transform.FindChild ("chr_skin").gameObject;
		GameObject pChildObj = m_pCharacterRoot.transform.FindChild( "character_root" ).gameObject;
		// The animation root and the mesh must both exist under the chr_skin child for these
		// lookups to succeed.
		GameObject pLocalObj = m_pCharacterRoot.transform.FindChild( "chr_skin" ).gameObject;

		//配置とサイズ
		SkinnedMeshRenderer pLocalSkin = pLocalObj.GetComponent<SkinnedMeshRenderer>();
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3( m_vCenterPos );
		// These lines round whatever the fields already hold. The collider-based center and size
		// assigned after AddCollision overwrite them.
		m_vSize = m_pGlobalVariable.RoundVecotr3( m_vSize );

		//レンダラ初期化
		m_pRenderer = new List<Renderer>();
		// This single renderer is the one CallbackCharaTexture later reads as m_pRenderer[0].
		m_pRenderer.Add( pLocalSkin );

		//Collider設定
		m_pCollider = GetComponent<BoxCollider>();

		//アニメーション初期化
		m_pAnimation = pChildObj.GetComponent<Animation>();
		// _initAnimationParam is applied only to an Animation component newly added here.
		if( m_pAnimation == null )
		{
			m_pAnimation = pChildObj.AddComponent<Animation>();	

			//共通パラメータ初期化
			_initAnimationParam( m_pAnimation );
		}

		//オフセットの設定
		SetOffsetY( 0.1f );
		
		//衝突判定初期化
		initCollision( 2.5f );
		AddCollision();
		SetGroupMask( 1 );
		
		// Center and half-size are taken from the BoxCollider's world-space bounds after
		// initCollision and AddCollision, and are not rounded.
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		//ステータス設定
		InitHitPoint( pInfo.GetLevelItem( 0 ).GetHP() );
		ChangeAttackValue( pInfo.GetLevelItem( 0 ).GetAttackPoint() );
		
		//思考待機時間
		m_iThinkMaxWaitTime = pInfo.GetAttackTime( 0 );
		
		//空の有無
		m_eSkyMode = pInfo.GetSkyMode();
		
		//歩行スピード
		m_fWalksSpeed = pInfo.GetWalkSpeed();

		// AI初期化
		_initAiParam( pInfo );

		//キャラクタ共通の初期化処理
		_initCharaBase();
	}
		
	/// <summary>
	/// 成長したときの外見変化処理
	/// </summary>
	/// <param name="iLevel"></param>
	public override void ChangeModelColor( int iLevel )
	{
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
		TextureManager pTextureManager = CharacterManager.Instance.GetTextureManager();
		
		//レベル保存
		SetLevel( iLevel );
		
		//HPセット
		SetMaxHitPoint( pInfo.GetLevelItem( iLevel ).GetHP() );
		
		//攻撃力修正
		ChangeAttackValue( pInfo.GetLevelItem( iLevel ).GetAttackPoint() );
	}
	
	public void CallbackCharaTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData )
	{
		SkinnedMeshRenderer pRenderer = (SkinnedMeshRenderer)m_pRenderer[0];
		pRenderer.materials[0].mainTexture = (Texture)pLoadData;
		// The tint is reset to opaque white so the loaded texture is shown unchanged.
		pRenderer.materials[0].color = new Color32( 255, 255, 255, 255 );
	}


	/// <summary>
	/// 攻撃対象検知処理
	/// </summary>
	public override bool _CheckAttackObject()
	{
        //キャラクター
        int iCharaCount, i;
        float fCharaLenX, fCharaLenY, fRadius;
        // The search radius is 15 world units plus half the candidate's model width. fToSpace
        // keeps the best squared distance found so far.
        float fNearSpace = 15.0f;
        float fToSpace = 0;
        ModelBase pNearCharaBase = null;
        FacilityBaseClass pNearFacilityBase = null;
        CharaBaseClass pCharaBase = null;

        //攻撃対象による処理の振り分け
        if (m_pCharaThinkBase.IsTargetToCharacter())
        {
            //キャラクター探索
            iCharaCount = (int)m_pCharaMng.GetCharaCount(CharacterType.All);
            for (i = 0; i < iCharaCount; i++)
            {
                //情報取得
                pCharaBase = (CharaBaseClass)m_pCharaMng.GetChara(CharacterType.All, i);

                //モードが自分と同じの場合はネグる
                if (GetCharacterMode() == pCharaBase.GetCharacterMode())
                {
                    continue;
                }

                //陣営が同じ
                if (GetGroupMask() == pCharaBase.GetGroupMask())
                {
                    continue;
                }

                //ターゲットの処理
                if (!m_pCharaThinkBase.IsTargetChara(pCharaBase.GetCharaType()))
                {
                    continue;
                }

                //死亡中の場合はネグる
                if (pCharaBase.IsDead())
                {
                    continue;
                }

                //階段の上下の場合はネグる
                if (pCharaBase.IsStaircase())
                {
                    continue;
                }
                fRadius = pCharaBase.GetModelSize().x * 0.5f;

                fCharaLenX = Mathf.Abs(GetPosition().x - pCharaBase.GetPosition().x);
                fCharaLenY = Mathf.Abs(GetPosition().y - pCharaBase.GetPosition().y);
                // A candidate wins if it is inside the radius and farther than the current best,
                // so the result is the farthest target in range. For example, with half-width 1, a
                // squared distance of 200 is under 256 and replaces an earlier 50.
                if (fCharaLenX * fCharaLenX + fCharaLenY * fCharaLenY < (fNearSpace + fRadius) * (fNearSpace + fRadius)
					&& fCharaLenX * fCharaLenX + fCharaLenY * fCharaLenY > fToSpace)
                {
					fToSpace = fCharaLenX * fCharaLenX + fCharaLenY * fCharaLenY;
                    pNearCharaBase = pCharaBase;

                }
            }
        }
        else if (m_pCharaThinkBase.IsTargetToFacility())
        {
            //施設探索
            iCharaCount = m_pMapMng.GetFacilityNum(FacilityTypeForCheck.Full);
            for (i = 0; i < iCharaCount; i++)
            {
                pNearFacilityBase = m_pMapMng.GetFacilityItem(FacilityTypeForCheck.Full, i);

                if (pNearFacilityBase == null)
                {
                    continue;
                }

                //陣営が同じ
                if (GetGroupMask() == pNearFacilityBase.GetGroupMask())
                {
                    continue;
                }

                //死亡中の場合はネグる
                if (pNearFacilityBase.IsDead())
                {
                    continue;
                }

                // Walls on another block row are skipped before the distance test.
                if (pNearFacilityBase.IsWallObject())
                {
                    if (pNearFacilityBase.GetBlockPos().y != GetBlockPos().y)
                    {
                        continue;
                    }
                }

                fRadius = pNearFacilityBase.GetModelSize().x * 0.5f;

                fCharaLenX = Mathf.Abs(GetPosition().x - pNearFacilityBase.GetPosition().x);
                fCharaLenY = Mathf.Abs(GetPosition().y - pNearFacilityBase.GetPosition().y);
                if (fCharaLenX * fCharaLenX + fCharaLenY * fCharaLenY < (fNearSpace + fRadius) * (fNearSpace + fRadius))
                {
                    if (pNearFacilityBase.IsWallObject())
                    {
                        // Walls inside the radius must also be in the same block column; other
                        // facility types pass on distance alone.
                        if (Mathf.Abs(pNearFacilityBase.GetBlockPos().x - GetBlockPos().x) >= 1)
                        {
                            continue;
                        }
                    }

                    if (fCharaLenX * fCharaLenX + fCharaLenY * fCharaLenY > fToSpace)
                    {
                        fToSpace = fCharaLenX * fCharaLenX + fCharaLenY * fCharaLenY;
                        pNearCharaBase = pNearFacilityBase;
                    }
                }
            }
        }

        if (pNearCharaBase != null)
        {
            // inuOnAtkAction uses this stored target without checking it for null.
            m_pAttackObjectBaseClass = (ModelBase)pNearCharaBase;
            return true;
        }

        return false;
    }
	
	/// <summary>
	/// 近くにターゲットがいるかを確認する
	/// </summary>
	public override bool _CheckNearAttackObject( ModelBase pAttackObj )
	{
		// Returns true for any object passed in.
		return true;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_CAST_A, false );
	}

	/// <summary>
	/// キャラクターの更新処理
	/// </summary>
	public override void Process()
	{		
		// No extra per-frame work is done here; the shared _Update does all the updating.
		_Update();
	}

	public override void inuOnAtkAction()
	{
		//停止判定
		if( IsAllStop() ) 
		{
			return;
		}

		//アタックオブジェクトチェック
		if( m_pAttackObjectBaseClass.IsDead() )
		{
			// If the target died, the think status is reset and the character returns to thinking
			// without casting.
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}

		//発生位置
		Vector3 vPos = GetPosition();
		// The effect starts 10 units above the character's offset point, not at the point itself.
		vPos.y += GetOffsetY() + 10.0f;

		//ハートエフェクト発生
		int iLevel = GetLevel();
		// The same ID string is used for CreateEffect and for AddEffectPath below.
		string strID = "03";

		EffectBaseClass pEffect = m_pEffMng.CreateEffect( EffectType.HeartBom, vPos, false, false, strID );
		// Speed, target, damage and parent are set on the effect before its path is added and the
		// sound plays.
		pEffect.SetAttackSpeed( 0.3f );
		pEffect.InitAttack( m_pAttackObjectBaseClass );
		pEffect.SetAddDamage( _GetAttackValue() );
		pEffect.SetParent(this);
		
		// The cast expects HeartBom effects to be created as EffHeartBomClass.
		EffHeartBomClass pHartBom = (EffHeartBomClass)pEffect;
		pHartBom.AddEffectPath( strID );
		
		PlayAttackSE();
	}
}
