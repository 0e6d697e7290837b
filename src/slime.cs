/*
 * Sets up a slime character, switches its texture and stats by slime type, and keeps a looping
 * walk sound in step with its AI state. Initialization follows the same pattern as the other
 * characters: level-0 stats, a single skinned-mesh renderer and enemy-group collision.
 * SetSlimeType stores the type and passes its enum value to ChangeModelColor as the level. Process
 * does nothing while everything is paused. Otherwise it runs the base update and then starts or
 * stops the walk sound, and it forces the sound off while the map editor is in its battle-select
 * state.
 */
using UnityEngine;

public class slime : CharaBaseClass
{
    /// <summary>
    /// True from the time this slime starts the looping walk sound until it stops it, so PlaySE is
    /// not called again every frame.
    /// </summary>
    bool        m_bWalkSE;

    private SlimeType       m_eSlimeType;
    /// <summary>
    /// Backing field for RentInfo. No code in this class reads it.
    /// </summary>
    private SlimeRetentionInfo m_pRentInfo;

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
		m_vCenterPos			= m_pGlobalVariable.RoundVecotr3( m_vCenterPos );
		m_vSize					= pMesh.localBounds.extents;
		m_vSize					= m_pGlobalVariable.RoundVecotr3( m_vSize );
		// Rendererクラスの記憶
		m_pRenderer				= new System.Collections.Generic.List<Renderer>();
		m_pRenderer.Add( pMesh );
		m_pCollider				= this.GetComponent< BoxCollider >();
		//========================================================
		// 各種パラメータをセットアップ
		//========================================================
		// 攻撃する時にかかる時間
		m_iThinkMaxWaitTime	= pCharaInfo.GetAttackTime( 0 );
		// オフセット値を設定
		SetOffsetY( 0.1f );
		// ショットが当たる位置
		initCollision( 2.5f );
		AddCollision();
		SetGroupMask( (int)GroupMask.Enemy );
		InitHitPoint( pCharaInfo.GetLevelItem( 0 ).GetHP() );
		ChangeAttackValue( pCharaInfo.GetLevelItem( 0 ).GetAttackPoint() );
		m_iThinkMaxWaitTime	= pCharaInfo.GetAttackTime( 0 );
		//
		m_eSkyMode			= pCharaInfo.GetSkyMode(); 
		// 移動速度
		m_fWalksSpeed		= pCharaInfo.GetWalkSpeed();
		m_bRecoveryType		= false;

		//========================================================
		// 必要なクラスを取得
		//========================================================
		// Animationクラス
		m_pAnimation			= chr_mesh.GetComponent< Animation >();
		if( m_pAnimation == null ){
			//　無かった場合は作成
			m_pAnimation		= chr_mesh.AddComponent< Animation >();
			// Animationクリップを作成
			_initAnimationParam( m_pAnimation );
		}

        // パラメータを行動を登録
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
		CharaInfo   pCharaInfo      = CharacterManager.Instance.GetCharaInfo( m_eCharaType );
		TextureManager pTexMng      = CharacterManager.Instance.GetTextureManager();
		string pLevel				= string.Empty;					//	エレメンタル別のレベル
		SetLevel( iLevel );
		// Only levels 0, 1 and 2 get a suffix, and they map to "01", "05" and "07" rather than
		// following the level number. For example, level 1 loads chr_pc_slime_05.
		if(iLevel == 0)	pLevel = "01";
		if(iLevel == 1)	pLevel = "05";
		if(iLevel == 2)	pLevel = "07";
		
		SetMaxHitPoint( pCharaInfo.GetLevelItem( iLevel ).GetHP() );
		ChangeAttackValue( pCharaInfo.GetLevelItem( iLevel ).GetAttackPoint() );
		//
		Texture pChrTexture;
		// design/character/pc/pc_slime/chr_pc_slime_01〜
		string	pTexturePath = "design/character/pc/pc_slime/" + "chr_pc_slime_" + pLevel ;
		pChrTexture = pTexMng.GetTexture(pTexturePath, false );
        // レンダラーからキャラの色を●●に変更

		SkinnedMeshRenderer pMesh = (SkinnedMeshRenderer)m_pRenderer[ 0 ];
		// The texture goes onto the renderer's first material through the material property.
		pMesh.material.mainTexture	= pChrTexture;
	}
    /// <summary>
    /// Sets the loaded object as the texture on material 0 and resets its tint to opaque white. The
    /// first argument is not used.
    /// </summary>
    public void CallbackCharaTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData ){
        SkinnedMeshRenderer pMesh = (SkinnedMeshRenderer)m_pRenderer[ 0 ];
        pMesh.materials[ 0 ].mainTexture = (Texture)pLoadData;
        pMesh.materials[ 0 ].color       = new Color32( 255, 255, 255, 255 );
    }
	//-------------------------------------
	public override void Process()
	{
		//----------------------------------------------
		// 全停止してるなら処理をしない
		//----------------------------------------------
		if( IsAllStop() ){
			return;
		}

		//
		_Update();
		
        // マップ編集"BattleSelect"ステートの時は移動SEを止める
		GameObject mapEditorObj = GameObject.Find( "MapEditorProcObj" );
		if( mapEditorObj ){
            MapEditorProc pProc = mapEditorObj.GetComponent<MapEditorProc>();
			if( pProc != null && pProc.IsBattleSelect() ){
				m_bWalkSE = false;
				SoundManager.Instance.StopSE(SE_LIST.EFFECT_SLIME_WALK);
				// Returning here keeps the walk branch below from restarting the sound for as long
				// as battle select lasts.
				return;
			}
		}

		// 移動SE再生
		if( GetThinkState() == CharaThinkState.Walk && m_bWalkSE == false ){
			// A dead slime never starts the sound, even while its state still reads Walk.
			if( !this.IsDead() ){
				m_bWalkSE = true;
				SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SLIME_WALK, true );
			}
		}
		else if( m_bWalkSE && GetThinkState() != CharaThinkState.Walk ){
			m_bWalkSE = false;
			SoundManager.Instance.StopSE(SE_LIST.EFFECT_SLIME_WALK);
		}
	}
	
	//===========================================================
	//
	//	機能	: 保留情報からスライムを初期化
	//	引数	: なし
	//	戻り値	: なし
	//
	//===========================================================
	public SlimeRetentionInfo RentInfo
	{
		// Plain storage: this accessor does no initialization of its own.
		set{
			m_pRentInfo = value;
		}
		get{
			return	m_pRentInfo;
		}
	}
	public void InitSlime(){
		// Turns the box collider back on. That collider is cached in _Initialize, so _Initialize
		// must have run first.
		m_pCollider.enabled = true;
	}
	public void SetSlimeType( SlimeType eSlimeType )
	{
		m_eSlimeType	= eSlimeType;
		// Slime colour is tied to level through SlimeType, so the enum values must stay within
		// 0-2 for a texture to be found.
		switch( m_eSlimeType )
		{
			case SlimeType.Blue:
				ChangeModelColor( (int)SlimeType.Blue );	// 青
				break;
			case SlimeType.Red:
				ChangeModelColor( (int)SlimeType.Red );		// 赤
				break;
			case SlimeType.Gold:
				ChangeModelColor( (int)SlimeType.Gold );	// 黄
				break;
		}
	}
	public SlimeType GetSlimeType()
	{
		return	m_eSlimeType;
	}
}
