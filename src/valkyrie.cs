/*
 * Sets up a valkyrie character whose attack drops a thunder effect on a target chosen at random
 * from those in range. _Initialize follows the shared pattern, and ChangeModelColor only updates
 * level, hit points and attack, leaving the textures as they are. _CheckAttackObject first passes
 * a random gate, then collects every valid character or facility in range into a list and picks
 * one, picking again when the choice is a wall. inuOnAtkAction then spawns the thunder on the
 * stored target. Process only runs the base update.
 */
using UnityEngine;

public class valkyrie : CharaBaseClass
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

		// No texture is loaded here. Only level, maximum hit points and attack change.
		SetLevel( iLevel );
		SetMaxHitPoint( pCharaInfo.GetLevelItem( iLevel ).GetHP() );
		ChangeAttackValue( pCharaInfo.GetLevelItem( iLevel ).GetAttackPoint() );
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

	// 攻撃対象に指定できるかどうかを調べる処理
	public override bool _CheckAttackObject(){
		int						i, j, count, do_think;
		bool					b;
		float					fLength_x, fLength_y;
		float fLength	= 13.5f;
		float fSize;
		ModelBase				pModel		;
		FacilityBaseClass   pFacility   = null;
		CharaBaseClass		pCharaItem  = null;
		
		// 何％かの確率で雷を落とす
		b = true;
		// A random roll gates each check. When the roll, cast to int, is 4 or less, the method
		// returns false at once without scanning any candidates.
		if( (int)GlobalVariable.Instance.GetRandom( 0, 10, "137-cup" ) <= 4 ){
			b = false;
		}
		if( !b ){
			return	false;
		}

		// 対象になるモデルをリストアップ
		System.Collections.Generic.List< ModelBase >	pList = new System.Collections.Generic.List<ModelBase>();
		// キャラを標的としている場合
		if( m_pCharaThinkBase.IsTargetToCharacter() ){
			// キャラクタ全員取得
			count	= m_pCharaMng.GetCharaCount( CharacterType.All );
			// A character must have a different mode and a different group from this one, match an
			// accepted target type, be alive and not be a staircase.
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
				fSize = pCharaItem.GetModelSize().x * 0.5f;
				fLength_x	= Mathf.Abs( GetPosition().x - pCharaItem.GetPosition().x );		// 横
				fLength_y	= Mathf.Abs( GetPosition().y - pCharaItem.GetPosition().y );		// 縦
				// 距離が必要な距離より短い場合
				if( fLength_x * fLength_x + fLength_y * fLength_y < ( fLength + fSize ) * ( fLength + fSize ) ){
					pList.Add( pCharaItem );
				}
			}
		}
		// 施設を標的としている場合
		else if( m_pCharaThinkBase.IsTargetToFacility() ){
			// Facilities come from the All check list and must also match the AI's accepted
			// facility types.
			count = m_pMapMng.GetFacilityNum( FacilityTypeForCheck.All );
			for( i = 0; i < count; i ++ ){
				pFacility = m_pMapMng.GetFacilityItem( FacilityTypeForCheck.All, i );
				// 勢力が同じ場合は攻撃しない
				if( this.GetGroupMask() == pFacility.GetGroupMask() ){
					continue;
				}
				// ターゲットタイプが違う場合は攻撃しない
				if( !m_pCharaThinkBase.IsTargetFacility( pFacility.GetFacilityType() ) ){
					continue;
				}
				// 死んでいる場合
				if( pFacility.IsDead() ){
					continue;
				}
				// 自分との距離
				fSize = pFacility.GetModelSize().x * 0.5f;
				fLength_x	= Mathf.Abs( GetPosition().x - pFacility.GetPosition().x );		// 横
				fLength_y	= Mathf.Abs( GetPosition().y - pFacility.GetPosition().y );		// 縦
				// 距離が必要な距離より短い場合
				if( fLength_x * fLength_x + fLength_y * fLength_y < ( fLength + fSize ) * ( fLength + fSize ) ){
					// Every facility in range joins the list. Walls are not filtered here; they
					// are handled during the pick below.
					pList.Add( pFacility );
				}
			}	
		}
		// リストから判定出来そうなモデルを攻撃対象にする
		j = 0;
		count = pList.Count;
		
		// リストに攻撃出来そうな候補があったら
		if( count > 0 ){
			do_think	= 0;
			while( true ){
				// With only one candidate no roll is made, and index 0 is used.
				if( count > 1 ){
					do_think = (int)GlobalVariable.Instance.GetRandom( 0, count, "200-cup" );
				}
				pModel = pList[ do_think ];
				// A null entry, or one in this character's own group, ends the search, and the
				// method then returns false.
				if( pModel == null || this.GetGroupMask() == pModel.GetGroupMask() ){
					break;
				}
				// 施設で壁であれば、3回まで選び直す
				if( pModel.GetObjType() == ObjType.Facility ){
					pFacility = (FacilityBaseClass)pModel;
					// A wall is picked again only while there are other candidates, and at most
					// three times. After that, or when it is the only candidate, the wall is
					// accepted. For example, with two walls the fourth pick stands.
					if( pFacility.IsWallObject() && count > 1 && j < 3 ){
						j ++;
						continue;
					}
				}
				// 判定終了
				m_pAttackObjectBaseClass	= pModel;		// 攻撃対象
				return	true;								// 処理終了
			}
		}

		return	false;
	}
	//===========================================================
	//
	//	機能	: 気にしているモデルがアクションに入る時にチェックする処理（天使の時、敵味方でなければ攻撃対象としない）
	//	引数	: pTargetObj 気になってるモデルオブジェクト
	//	戻り値	: true 成功
	//
	//===========================================================
	public override bool _CheckNearAttackObject( ModelBase pAttackObj ){
		// Always returns true, so no extra check keeps this character from acting on the target.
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
		pSnd.PlaySE( SE_LIST.ACTION_HERO_B, false );			//	攻撃音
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

        //---- エフェクト設定       
        Vector3 vPos = m_pAttackObjectBaseClass.GetPosition();
        int iLevel = GetLevel();
        // エフェクト生成
        EffectBaseClass pEffect = m_pEffMng.CreateEffect( EffectType.AttackThunder, vPos, true, false, string.Empty );
        // Sets the effect's attack speed to 0.8.
        pEffect.SetAttackSpeed( 0.8f );

        // 追尾情報のセットアップ
        pEffect.InitAttack( m_pAttackObjectBaseClass );
        // エフェクトのパワー値を設定          
        pEffect.SetAddDamage( m_iAttackValue );
        // エフェクトの親を自分に変更
        pEffect.SetParent( this );

        // 攻撃SEを鳴らす
        PlayAttackSE();
    }
}
