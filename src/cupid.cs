/*
 * Configures a ranged character derived from CharaBaseClass. _Initialize reads the level-0 stats,
 * think wait, sky mode, walk speed and AI settings from the CharaInfo of m_eCharaType, and binds
 * one skinned renderer, the collider and the animation. ChangeModelColor caps a new level at the
 * training unlock limit, then reloads HP and attack and swaps the texture by level band.
 * _CheckAttackObject stores a target found inside a fixed radius, and inuOnAtkAction fires an
 * arrow effect at it that gains a fire or dark sub-effect at higher levels. Process only writes a
 * debug line before the shared _Update.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 
/// Charactorオブジェクトの派生クラス
/// キャラクター個別の設定をおこなっている
/// キューピット
/// </summary>
/// 
public class cupid : CharaBaseClass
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
		// Level 0 of this info supplies the starting HP, attack and think wait below;
		// ChangeModelColor later reloads HP and attack from the chosen level.
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);

		//モデル設定
		m_pCharacterRoot = transform.FindChild( "chr_skin" ).gameObject;
		GameObject pChildObj = m_pCharacterRoot.transform.FindChild( "character_root" ).gameObject;
		// Both the animation root and the skin mesh are looked up under the chr_skin child, so the
		// prefab needs chr_skin/character_root and chr_skin/chr_skin for these lookups to succeed.
		GameObject pLocalObj = m_pCharacterRoot.transform.FindChild( "chr_skin" ).gameObject;

		//配置とサイズ
		SkinnedMeshRenderer pLocalSkin = pLocalObj.GetComponent<SkinnedMeshRenderer>();
		// Center and half-size come from the mesh's local bounds, rounded by RoundVecotr3, not
		// from the collider.
		m_vCenterPos = pLocalSkin.localBounds.center;
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3( m_vCenterPos );
		m_vSize = pLocalSkin.localBounds.extents;
		m_vSize = m_pGlobalVariable.RoundVecotr3( m_vSize );

		//レンダラ初期化
		m_pRenderer = new List<Renderer>();
		// Only one renderer is registered; ChangeModelColor and CallbackCharaTexture read it back
		// as m_pRenderer[0].
		m_pRenderer.Add( pLocalSkin );

		//Collider設定
		m_pCollider = GetComponent<BoxCollider>();

		//オフセットの設定
		SetOffsetY( 1 );

		//衝突判定初期化
		initCollision( 2.5f );
		AddCollision();
		SetGroupMask( 1 );

		//ステータス設定
		InitHitPoint( pInfo.GetLevelItem( 0 ).GetHP() );
		ChangeAttackValue( pInfo.GetLevelItem( 0 ).GetAttackPoint() );

		//思考待機時間
		m_iThinkMaxWaitTime = pInfo.GetAttackTime( 0 );

		//空の有無
		m_eSkyMode = pInfo.GetSkyMode();
		
		//歩行スピード
		m_fWalksSpeed = pInfo.GetWalkSpeed();

		//アニメーション初期化
		m_pAnimation = pChildObj.GetComponent<Animation>();
        // _initAnimationParam runs only when the Animation component had to be added here; an
        // existing component keeps its own settings.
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
		m_pGlobalVariable.DebugOutput("CUPID " + gameObject.name);
		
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
        // The unlock table is read at the facility's top level minus one, and the result acts as
        // an exclusive cap: with iMaxLevel 15, a request for level 20 is stored as 14.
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
		// The band is formatted to two digits, so level 7 gives 7/3+1 = 3 and a path ending in
		// _03, while levels 0 to 2 give _01.
		string strFilePath = "design/character/pc/pc_archer/chr_pc_archer_" + iCheckLv.ToString( "d2" );
		pTexture = pTextureManager.GetTexture( strFilePath, false );

        //テクスチャ反映処理
        SkinnedMeshRenderer pLocalSkin = (SkinnedMeshRenderer)m_pRenderer[0];
		// Assigning through .material gives this renderer its own material instance in Unity, so
		// other objects sharing the material keep their texture.
		pLocalSkin.material.mainTexture = pTexture;
	}
	
	public void CallbackCharaTexture( Object pObject, Object pLoadData )
	{
		SkinnedMeshRenderer pRenderer = (SkinnedMeshRenderer)m_pRenderer[0];
		pRenderer.materials[0].mainTexture = (Texture)pLoadData;
		// The tint is reset to opaque white so the loaded texture shows unmodified.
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
		//キャラクター
		int iCharaCount, i;
		float fCharaLenX, fCharaLenY, fRadius;
		// fNearSpace is the search radius in world units and is widened for each candidate by half
		// its model width. fToSpace holds the best squared distance so far and starts at 0.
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
				// Squared distances avoid a square root. A candidate is taken only if it lies
				// inside (15 + radius)² and is farther than the current best, so the loop keeps
				// the farthest target in range. For example, with radius 2, a target at distance
				// 16 (256 < 289) replaces one at distance 10 (100).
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

				// Wall facilities count only on this character's block row. After the distance
				// test they must also be within less than one block column.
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
						// This column test applies only to walls; other facilities pass on
						// distance alone.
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
			// The chosen target is stored for inuOnAtkAction, which reads it without a null check.
			m_pAttackObjectBaseClass = (ModelBase)pNearCharaBase;
			return true;
		}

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
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_ARCHER, false );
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
			// If the target died after it was selected, the character goes back to its think state
			// instead of firing.
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}

		//発生位置
		Vector3 vPos = GetPosition();
		vPos.y += GetOffsetY();
		// z is set to 1 whatever the character's own z is.
		vPos.z = 1.0f;

		//エフェクトの生成
		EffectBaseClass pEffect = m_pEffMng.CreateEffect( EffectType.CupidArrow, vPos, false, false, string.Empty );
		pEffect.InitAttack( m_pAttackObjectBaseClass );
		pEffect.SetAddDamage( _GetAttackValue() );
		pEffect.SetParent(this);
		// The arrow is given the stored target, this character's current attack value and this
		// character as parent before the sound plays.
		pEffect.SetAttackSpeed( 0.6f );
		PlayAttackSE();

		//炎の矢・闇の矢判定
		int iLevel = GetLevel();
		if( iLevel <= 11 )
        {
			//ここまで・・・
			return;
		}

		EffCupidArrowClass pCupidEffect = (EffCupidArrowClass)pEffect;
		// Levels 12 to 17 add a fire-arrow sub-effect, and 18 and above add a dark-arrow one. The
		// cast expects CreateEffect to return an EffCupidArrowClass for CupidArrow.
		if( 12 <= iLevel && iLevel <= 17 )
		{
			//炎の矢エフェクト
			pCupidEffect.AddEffect( EffectType.FireArrow );
		}
		else if( 18 <= iLevel )
		{
			//闇の矢エフェクト
			pCupidEffect.AddEffect( EffectType.DarkArrow );
		}
	}

	protected override void _PlayDeadVoice()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_DEATH_F1, false );
	}

}
