/*
 * Sets up a succubus character whose attack launches a homing heart effect at the farthest valid
 * target in range instead of hitting in melee. _Initialize follows the shared pattern but uses a
 * higher vertical offset. ChangeModelColor limits a non-NPC succubus by the training facility's
 * unlock table, then chooses stats and a texture for that level from the PC or NPC folder.
 * _CheckAttackObject stores the chosen target in m_pAttackObjectBaseClass. inuOnAtkAction later
 * builds the effect that carries the damage to it. Process writes a debug line every frame before
 * the base update.
 */
using UnityEngine;

public class succubus : CharaBaseClass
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
		// オフセット値を設定
		SetOffsetY( 1.0f );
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

		_initAiParam( pCharaInfo );
		_initCharaBase();
	}

    // デバッグ用
	public override void Process()
	{
		// Writes a debug line with the object's name on every frame, then runs the base update.
		GlobalVariable.Instance.DebugOutput( "SUCCUBUS " + this.gameObject.name );
		//============================
		// 基底クラスをコール
		//============================
		_Update();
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
		string	pPcOrNpc;	//	パスを含めてPCかNPCか
		int iInt;

		UnlockInfo pTrainingUnlockConfig = FacilityItemManager.Instance.GetUnloCkInfo( FacilityType.Training );
		FacilityItem	pFacilityItem	 = FacilityItemManager.Instance.GetItem( FacilityType.Training );

		// NPCの場合はレベル制限は受けない
		if( !CharacterManager.Instance.IsNpcType( m_eCharaType ) ){
			TrainingUnlockItem  pTrainignUnlockItem = pTrainingUnlockConfig.GetTrainingUnlockItem( m_eCharaType );
			// The unlock level is read at the training facility's last level index, which is
			// GetMaxLevel() minus 1.
			iInt	= pTrainignUnlockItem.GetUnlockLevel( pFacilityItem.GetMaxLevel()-1 );
			if( iLevel >= iInt ){
				// A requested level at or above the unlock level is lowered to one below it. For
				// example, an unlock level of 9 turns a request for level 12 into level 8.
				iLevel = iInt - 1;
			}
		}
		SetLevel( iLevel );
		// iInt is reused for the texture variant. Level 8 gives 8/3+1 = 3, so the file name ends
		// in "03".
		iInt = ( iLevel / 3 ) + 1;

		// The folder header and this tag are chosen together. For example, an NPC at level 8 loads
		// design/character/npc/npc_succubus/chr_npc_succubus_03.
		pPcOrNpc = "pc";
		if( CharacterManager.Instance.IsNpcType( m_eCharaType ) ){
			pPcOrNpc = "npc";
		}
		// PCデータからの差分を表示のために用意
        string  pTexturePathHeader;
        pTexturePathHeader = "design/character/pc/pc_succubus/";
        if( CharacterManager.Instance.IsNpcType( m_eCharaType ) ){
            pTexturePathHeader = "design/character/npc/npc_succubus/";
        }

		SetMaxHitPoint( pCharaInfo.GetLevelItem( iLevel ).GetHP() );
		ChangeAttackValue( pCharaInfo.GetLevelItem( iLevel ).GetAttackPoint() );
		//
		Texture pChrTexture			;

        // テクスチャパスを作成
		string pTexturePath	= pTexturePathHeader + "chr_" + pPcOrNpc + "_succubus_" + iInt.ToString("d2");
		pChrTexture	= pTexMng.GetTexture( pTexturePath, false );
        // レンダラーからキャラの色を●●に変更
		SkinnedMeshRenderer pMesh = (SkinnedMeshRenderer)m_pRenderer[ 0 ];
		pMesh.material.mainTexture	= pChrTexture;
	}
    public void CallbackCharaTexture( UnityEngine.Object pObject, UnityEngine.Object pLoadData ){
        SkinnedMeshRenderer pMesh = (SkinnedMeshRenderer)m_pRenderer[ 0 ];
        pMesh.materials[ 0 ].mainTexture = (Texture)pLoadData;
        pMesh.materials[ 0 ].color       = new Color32( 255, 255, 255, 255 );
    }
    //-------------------------------------------------
    // 気にしているモデルがアクションに入る時にチェックする処理(死亡チェックは１箇所で)
    //-------------------------------------------------
    public override bool _CheckNearAttackObject( ModelBase pAttackObj ){
        // Always returns false.
        return false;
    }
    //-------------------------------------------------
    // '淫夢の木'を攻撃の対象とするかのチェック
    //-------------------------------------------------
    public override bool _CheckAttackObject(){
        int					i, count;
        float				fLength_x, fLength_y;
        // Attack reach. The radius actually used adds half of each candidate's model width.
        float                fLength   = 15.0f;                              // 攻撃の距離
        float                fTargetLength;                                  // 攻撃対象との距離
        ModelBase           pModel      = null;                       // 攻撃対象のモデルオブジェクト
        FacilityBaseClass   pFacility   = null;

		CharaBaseClass		pCharaItem  = null;
        // Holds the largest squared distance found so far. Because it starts at 0, any candidate
        // in range replaces it unless that candidate stands exactly on this character.
        fTargetLength		= 0.0f;

		// キャラを標的としている場合
		if( m_pCharaThinkBase.IsTargetToCharacter() ){
			// キャラクタ全員取得
			count	= m_pCharaMng.GetCharaCount( CharacterType.All );
			for( i = 0; i < count; i ++ ){
				// キャラクターを取得
				pCharaItem	= m_pCharaMng.GetChara( CharacterType.All, i );
				// 敵以外を戦うなら、相手キャラが同勢力なら攻撃しない
				if( this.GetCharacterMode() == pCharaItem.GetCharacterMode() ){
					continue;
				}
				// 勢力が同じ場合は攻撃しない
				if( this.GetGroupMask() == pCharaItem.GetGroupMask() ){
					continue;
				}
				// ターゲットタイプが違う場合は攻撃しない
				if( !m_pCharaThinkBase.IsTargetChara( pCharaItem.GetCharaType() ) ){
					continue;
				}
				// 死んでいる場合
				if( pCharaItem.IsDead() ){
					continue;
				}
				// 移動階段なら
				if( pCharaItem.IsStaircase() ){
					continue;
				}
				// 自分との距離
				float fSize = pCharaItem.GetModelSize().x * 0.5f;
				fLength_x	= Mathf.Abs( GetPosition().x - pCharaItem.GetPosition().x );		// 横
				fLength_y	= Mathf.Abs( GetPosition().y - pCharaItem.GetPosition().y );		// 縦
				// Distances are compared squared, so no square root is needed. For example, a
				// target 4 wide gives a radius of 15+2 = 17, so it is in range when dx²+dy² is
				// under 289.
				if( fLength_x * fLength_x + fLength_y * fLength_y < ( fLength + fSize ) * ( fLength + fSize ) ){
						// より遠いかどうか
						if( fLength_x * fLength_x + 
							fLength_y * fLength_y > fTargetLength )
						{
							// The larger squared distance wins, so the farthest character in range
							// becomes the target.
							fTargetLength = fLength_x * fLength_x + fLength_y * fLength_y;
							pModel = pCharaItem;
						}
				}
			}
		}
		// 施設を標的としている場合
		else if( m_pCharaThinkBase.IsTargetToFacility() ){
			// 家具で
			count = m_pMapMng.GetFacilityNum( FacilityTypeForCheck.Full );
			for( i = 0; i < count; i ++ ){
				pFacility = m_pMapMng.GetFacilityItem( FacilityTypeForCheck.Full, i );
				if( pFacility == null ){
					continue;
				}
				// 勢力が同じ場合は攻撃しない
				if( this.GetGroupMask() == pFacility.GetGroupMask() ){
					continue;
				}
				if( pFacility.IsDead() ){
					continue;
				}
				// 壁系の場合、y座標が同じ場合のみ
				if( pFacility.IsWallObject() ){
					// Wall facilities only count when they are on the same block row as this
					// character.
					if( pFacility.GetBlockPos().y != GetBlockPos().y ){
						continue;
					}
				}
				// 自分との距離
				float fSize = pFacility.GetModelSize().x * 0.5f;
				fLength_x	= Mathf.Abs( GetPosition().x - pFacility.GetPosition().x );		// 横
				fLength_y	= Mathf.Abs( GetPosition().y - pFacility.GetPosition().y );		// 縦
				if( fLength_x * fLength_x + fLength_y * fLength_y < ( fLength + fSize ) * ( fLength + fSize ) ){
						// 相手が壁系の場合はX座標の距離を出す
						if( pFacility.IsWallObject() ){
							// A wall in range must also be at most one block away horizontally, or
							// it is dropped before the farthest-target test.
							if( Mathf.Abs( pFacility.GetBlockPos().x - GetBlockPos().x ) > 1 ){
								continue;
							}
						}
						if( fLength_x * fLength_x + 
							fLength_y * fLength_y > fTargetLength )
						{
							fTargetLength = fLength_x * fLength_x + fLength_y * fLength_y;
							pModel = pFacility;
						}
				}
			}	
		}
		//
		if( pModel != null ){
			// The chosen target is stored here, and inuOnAtkAction reads it when the attack fires.
			m_pAttackObjectBaseClass		= pModel;	// 攻撃対象
			return	true;
		}
 

        // If no candidate is in range, or neither targeting mode is set, the stored target is left
        // unchanged.
        return false;
    }
	//===========================================================
	//
	//	機能	: 攻撃に対して、アクション開始時の追加情報
	//	引数	: なし
	//	戻り値	: なし
	//
	//===========================================================
	public override void _InitAttackAction(){}
	//===========================================================
	//
	//	機能	: 攻撃アクション終了後に追加で行う処理
	//	引数	: なし
	//	戻り値	: true 処理終了
	//	
	//===========================================================
	public override bool _CheckAfterAttackAction(){
			// Reports at once that the post-attack step is finished.
			return true;								//  処理終了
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
		pSnd.PlaySE( SE_LIST.ACTION_SACCUBUS_A, false );			//	攻撃音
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

        //----　エフェクト設定
        Vector3 vPos    = GetPosition();
        // The effect starts at this character's position, raised by its vertical offset.
        vPos.y          += GetOffsetY();
        int     iLevel  = GetLevel();
        string  sEffKey = "01";
        // 成長度が最大段階
        if( iLevel >= 18 ){
            sEffKey = "03";
        }
        // エフェクト生成
        EffectBaseClass pEffect = m_pEffMng.CreateEffect( EffectType.HeartBom, vPos, false, false, sEffKey );
        // Sets the effect's attack speed to 0.3.
        pEffect.SetAttackSpeed( 0.3f );

        // 追尾情報のセットアップ
        pEffect.InitAttack( m_pAttackObjectBaseClass );
        // エフェクトのパワー値を設定          
        pEffect.SetAddDamage( _GetAttackValue()  );
        // エフェクトの親を自分に変更
        pEffect.SetParent( this );

        // 成長度が一定以上
        if( iLevel >= 12 ){
            // The key is reassigned after the effect is created, so AddEffectPath gets "02" from
            // level 12. This includes level 18 and above, where CreateEffect received "03". Below
            // level 12, both calls use "01".
            sEffKey = "02";
        }
        // The cast relies on HeartBom effects being created as EffHeartBomClass.
        EffHeartBomClass pEffectHeart = (EffHeartBomClass)pEffect;
        pEffectHeart.AddEffectPath( sEffKey );
        
        // 攻撃SEを鳴らす
        PlayAttackSE();
    }

    protected override void _PlayDeadVoice() {
        SoundManager.Instance.PlaySE( SE_LIST.ACTION_DEATH_F2 , false );
    }

}
