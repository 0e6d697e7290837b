/*
 * Sets up a skeleton enemy character on top of CharaBaseClass and handles its melee hit.
 * _Initialize reads level-0 stats from the character table, caches the skinned mesh as the only
 * renderer, and registers collision in the enemy group. ChangeModelColor later replaces the stats
 * and the body and weapon textures for a chosen level. Process hands each frame to the base
 * _Update, and inuOnAtkAction deals damage directly when the attack fires, returning to the think
 * state if the target died or is no longer in contact.
 */
using UnityEngine;

public class skelton : CharaBaseClass
{

	void Awake()
	{
		_AwakeInit();
	}

	protected override void _Initialize()
	{
		//========================================================
		// グローバルな変数の値を参照できるクラスを記憶しておく
		//========================================================
		m_pGlobalVariable = GlobalVariable.Instance;

		//========================================================
		// キャラクタ情報類をセットアップ
		//========================================================
		// キャラの基本情報
		CharaInfo pCharaInfo	= CharacterManager.Instance.GetCharaInfo( m_eCharaType );
		// キャラの体
		m_pCharacterRoot		= this.transform.FindChild("chr_skin").gameObject;
		// キャラのMeshゲームオブジェクト
		GameObject chr_mesh		= m_pCharacterRoot.transform.FindChild("character_root").gameObject;
		// キャラの肌
		GameObject chr_sikn		= m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;
		// キャラのメッシュレンダラークラス
		SkinnedMeshRenderer pMesh		= chr_sikn.GetComponent< SkinnedMeshRenderer >();
		// キャラの中心位置を計算するために使用
		m_vCenterPos			= pMesh.localBounds.center;
		// Center and extents come from the mesh's local bounds and are rounded through
		// RoundVecotr3, so m_vSize holds the rounded half-size rather than the full width.
		m_vCenterPos			= m_pGlobalVariable.RoundVecotr3( m_vCenterPos );
		m_vSize					= pMesh.localBounds.extents;
		m_vSize					= m_pGlobalVariable.RoundVecotr3( m_vSize );
		// Rendererクラスの記憶
		m_pRenderer				= new System.Collections.Generic.List<Renderer>();
		// The skinned mesh is the only entry, and ChangeModelColor and both texture callbacks cast
		// index 0 back to SkinnedMeshRenderer, so the order and type of this list must stay as
		// they are.
		m_pRenderer.Add( pMesh );
		m_pCollider				= this.GetComponent< BoxCollider >();
		//========================================================
		// 各種パラメータをセットアップ
		//========================================================
		// オフセット値を設定
		SetOffsetY( 0.1f );
		// ショットが当たる位置
		initCollision( 2.5f );
		AddCollision();
		SetGroupMask( (int)GroupMask.Enemy );
		// Hit points and attack start from level item 0, and ChangeModelColor replaces them with
		// the chosen level's values later.
		InitHitPoint( pCharaInfo.GetLevelItem( 0 ).GetHP() );
		ChangeAttackValue( pCharaInfo.GetLevelItem( 0 ).GetAttackPoint() );
		m_iThinkMaxWaitTime	= pCharaInfo.GetAttackTime( 0 );
		//
		m_eSkyMode			= pCharaInfo.GetSkyMode();
		// 移動速度
		m_fWalksSpeed		= pCharaInfo.GetWalkSpeed();

		//========================================================
		// 必要なクラスを取得
		//========================================================
		// Animationクラス
		m_pAnimation			= chr_mesh.GetComponent< Animation >();
		// Clips are built only when the mesh object has no Animation yet, so an Animation already
		// on the object keeps its own clips.
		if( m_pAnimation == null ){
			//　無かった場合は作成
			m_pAnimation		= chr_mesh.AddComponent< Animation >();
			// Animationクリップを作成
			_initAnimationParam( m_pAnimation );
		}
		// AI parameters are registered after all the stats above have been set, and before
		// _initCharaBase.
		_initAiParam( pCharaInfo );
		_initCharaBase();
	}
	//===========================================================
	//
	//	機能	: 色を変更する
	//	引数	: iLevel 
	//	戻り値	: なし
	//
	//===========================================================
	public override void ChangeModelColor( int iLevel ){
        CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
        TextureManager pTexMng = CharacterManager.Instance.GetTextureManager();
        // Levels above 5 are clamped to 5 before SetLevel, so neither the level item nor the
        // texture variant goes past level 5.
        if (iLevel > 5)
        {
            iLevel = 5;
        }
        SetLevel(iLevel);
        // Levels 0 to 2 give variant 1 and levels 3 to 5 give variant 2. For example, level 4
        // gives 4/3+1 = 2, which the d2 format writes as "02".
        int iInt = (iLevel / 3) + 1;
        SetMaxHitPoint(pCharaInfo.GetLevelItem(iLevel).GetHP());
        ChangeAttackValue(pCharaInfo.GetLevelItem(iLevel).GetAttackPoint());
        Texture pMainTex;
        Texture pWepTex;
        string pTexturePath = "design/character/npc/npc_skelton/chr_npc_skelton_" + iInt.ToString("d2");
        pMainTex = pTexMng.GetTexture(pTexturePath, false);
        pTexturePath = "design/character/npc/npc_skelton/wpn_npc_skelton_" + iInt.ToString("d2");
        pWepTex = pTexMng.GetTexture(pTexturePath, false);
        SkinnedMeshRenderer pMesh = (SkinnedMeshRenderer)m_pRenderer[0];
        // Material 0 takes the body texture and material 1 the weapon texture, so the mesh needs
        // at least two materials.
        pMesh.materials[0].mainTexture  = pMainTex;
        pMesh.materials[1].mainTexture  = pWepTex;
	}

    /// <summary>
    /// Sets the loaded object as the body texture on material 0 and resets its tint to opaque
    /// white. The first argument is not used.
    /// </summary>
    public void CallbackCharaTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData ){
        SkinnedMeshRenderer pMesh = (SkinnedMeshRenderer)m_pRenderer[ 0 ];
        pMesh.materials[ 0 ].mainTexture = (Texture)pLoadData;
        pMesh.materials[ 0 ].color       = new Color32( 255, 255, 255, 255 );
    }
    /// <summary>
    /// Works like the body callback, but writes the weapon texture to material 1.
    /// </summary>
    public void CallbackWeponTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData ){
        SkinnedMeshRenderer pMesh = (SkinnedMeshRenderer)m_pRenderer[ 0 ];
        pMesh.materials[ 1 ].mainTexture = (Texture)pLoadData;
        pMesh.materials[ 1 ].color       = new Color32( 255, 255, 255, 255 );
    }

	//===========================================================
	//
	//	機能	: 気にしているモデルがアクションに入る時にチェックする処理（スケルトンの時、必要な条件）
	//	引数	: pTargetObj 気になってるモデルオブジェクト
	//	戻り値	: true 成功
	//
	//===========================================================
	public override bool _CheckNearAttackObject( ModelBase pAttackObj ){
		// Always returns true, so no extra condition keeps this character from acting on the
		// target.
		return	true;
	}
	//===========================================================
	//
	//	機能	: 攻撃SEを鳴らすタイミングを調整するため、メソッドで再生 
	//	引数	: なし
	//	戻り値	: なし
	//
	//===========================================================
	public override void PlayAttackSE(){
		SoundManager pSnd = SoundManager.Instance;
		pSnd.PlaySE( SE_LIST.ACTION_KNIGHT, false );			//	攻撃音
	}

	//-------------------------------------
	public override void Process()
	{
		//============================
		// 基底クラスをコール
		//============================
		_Update();
	}
    public override void inuOnAtkAction(){
        // 全停止中
        if( IsAllStop() ){
            return;
        }
        // 死亡
        if( m_pAttackObjectBaseClass.IsDead() ){
            m_pCharaThinkBase.InitThinkStatus();
            SetThinkState();
            return;
        }
        // 条件が狂ったら攻撃をキャンセル
        if( !_checkCharaHitCollision( this, m_pAttackObjectBaseClass ) ){
            m_pCharaThinkBase.InitThinkStatus();
            SetThinkState();
            return;
        }

        // 攻撃対象にダメージ
        m_pAttackObjectBaseClass.AddDamage( _GetAttackValue(), false, this, false );
		// 資源施設の場合、資源を減らす
		if( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility ){
			// For a facility, the same attack value is also taken out of its resources, on top of
			// the hit point damage above.
			FacilityBaseClass	pFacilityItem = (FacilityBaseClass)m_pAttackObjectBaseClass;
			// 家具から資源を削る
			pFacilityItem.GetResource( _GetAttackValue() );
		}

        // エフェクト再生
        EffectType type;
        // The effect is placed halfway between attacker and target, raised 3 units and set at z =
        // 1. For example, attacker x 10 and target x 20 put it at x 15.
        Vector3 v = (GetPosition() + m_pAttackObjectBaseClass.GetPosition() ) * 0.5f;
        v.y += 3;
        v.z = 1;

        //
        type = EffectType.DamageUnit;
        if( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility ){
            // Facilities get the object-damage effect, and every other target gets the unit-damage
            // effect.
            type = EffectType.DamageObject;
        }
        m_pEffMng.CreateEffect( type, v, true, false, string.Empty );

        // 攻撃SEを鳴らす
        PlayAttackSE();
    }

    protected override void _PlayDeadVoice() {
        SoundManager.Instance.PlaySE( SE_LIST.ACTION_DEATH_M1_3 , false );
    }
}
