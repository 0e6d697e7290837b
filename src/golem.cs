/*
 * Configures a melee character whose model is split over several skinned meshes. _Initialize sizes
 * the character from the local bounds of chr_skin_8, adds every child of chr_skin to the renderer
 * list, and reads the level-0 stats and AI data. ChangeModelColor picks pc or npc texture folders,
 * caps non-NPC levels at the training unlock limit, and applies a body texture to meshes 5 to 8
 * and a weapon texture to meshes 1 to 4 by level band. inuOnAtkAction checks that the target is
 * alive and colliding, deals damage through GetAttackValue, which triples it against walls, and
 * spawns a hit effect between the two.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 
/// Charactorオブジェクトの派生クラス
/// キャラクター個別の設定をおこなっている
/// ゴーレム
/// </summary>
/// 
public class golem : CharaBaseClass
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
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);

		//モデル設定
		m_pCharacterRoot = transform.FindChild( "chr_skin" ).gameObject;
		GameObject pChildObj = m_pCharacterRoot.transform.FindChild( "character_root" ).gameObject;
		// Center and size come only from the chr_skin_8 mesh.
		GameObject pLocalObj = m_pCharacterRoot.transform.FindChild( "chr_skin/chr_skin_8" ).gameObject;

		//配置とサイズ
		SkinnedMeshRenderer pLocalSkin = pLocalObj.GetComponent<SkinnedMeshRenderer>();
		m_vCenterPos = pLocalSkin.localBounds.center;
		m_vCenterPos = m_pGlobalVariable.RoundVecotr3( m_vCenterPos );
		m_vSize = pLocalSkin.localBounds.extents;
		m_vSize = m_pGlobalVariable.RoundVecotr3( m_vSize );

		//レンダラ初期化
		pLocalObj = m_pCharacterRoot.transform.FindChild( "chr_skin" ).gameObject;
		m_pRenderer = new List<Renderer>();
		// Each direct child of chr_skin is added in child order.
		for( int i = 0; i < pLocalObj.transform.childCount; i++ )
		{
			pLocalSkin = pLocalObj.transform.GetChild( i ).GetComponent<SkinnedMeshRenderer>();
			m_pRenderer.Add( pLocalSkin );
		}

		//Collider設定
		m_pCollider = GetComponent<BoxCollider>();

		//オフセットの設定
		SetOffsetY( 0.1f );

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
	/// 成長したときの外見変化処理
	/// </summary>
	/// <param name="iLevel"></param>
	public override void ChangeModelColor( int iLevel )
	{
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
		TextureManager pTextureManager = CharacterManager.Instance.GetTextureManager();
		
		//テクスチャフォルダの指定
		string strFilePath;
		string strType;
		int iCheckLv, iMaxLevel;
		int i;
		strType = "pc";
		// NPC types use the npc folder and prefix; all other types use pc.
		if( CharacterManager.Instance.IsNpcType( m_eCharaType )){
			strType = "npc";
		}
		
		strFilePath = "design/character/pc/pc_golem/";
		if( CharacterManager.Instance.IsNpcType( m_eCharaType )){
			strFilePath = "design/character/npc/npc_golem/";
		}
		
		//ユニットの解放チェック
		UnlockInfo pUnlockInfo = FacilityItemManager.Instance.GetUnloCkInfo( FacilityType.Training );
		FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem( FacilityType.Training );
		//ユニットの最大解放レベル取得
		if( !CharacterManager.Instance.IsNpcType( m_eCharaType ))
		{
			TrainingUnlockItem pTrainingUnlock = pUnlockInfo.GetTrainingUnlockItem( m_eCharaType );
			// Only non-NPC types are capped, and iMaxLevel is exclusive: with 9, a request for
			// level 9 becomes 8. NPC levels are used as passed.
			iMaxLevel = pTrainingUnlock.GetUnlockLevel( pFacilityItem.GetMaxLevel() - 1 );
			//最大待機レベルを超えた場合、こっちで補正掛ける
			//もちろん、サーバから、最大レベルで設定されて送ってくるが、再度クランチはしておく
			if( iLevel >= iMaxLevel ){
				iLevel = iMaxLevel - 1;
			}
		}


		//レベル保存
		SetLevel( iLevel );
		
		//レベル帯
		iCheckLv = (iLevel/3)+1;
		
		
		//HPセット
		SetMaxHitPoint( pInfo.GetLevelItem( iLevel ).GetHP() );
		
		//攻撃力修正
		ChangeAttackValue( pInfo.GetLevelItem( iLevel ).GetAttackPoint() );
		
		//テクスチャのロードパスの生成
		Texture pTexture;

		// Body and weapon paths share one band: level 5 gives 5/3+1 = 2, so the names become
		// chr_pc_golem_02 and wpn_pc_golem_02 under the folder.
		string strFilePath2 = strFilePath + "chr_" + strType + "_golem_" + iCheckLv.ToString( "d2" );
		pTexture =pTextureManager.GetTexture( strFilePath2, false );
		
		strFilePath2 = strFilePath + "wpn_" + strType + "_golem_" + iCheckLv.ToString( "d2" );
		Texture pTexture2 = pTextureManager.GetTexture( strFilePath2, false );
		
		//テクスチャ反映処理
		i = 0;
		for( ; i < 4; i++ )
        {
			// Each mesh is found by name, so chr_skin_5 to chr_skin_8 must exist under chr_skin
			// for this loop to succeed.
			SkinnedMeshRenderer pLocalSkin = m_pCharacterRoot.transform.FindChild ("chr_skin/chr_skin_" + (5+i).ToString()).GetComponent<SkinnedMeshRenderer>();
			pLocalSkin.material.mainTexture = pTexture;
        }
		
		i = 0;
		for( ; i < 4; i++ )
        {
			SkinnedMeshRenderer pLocalSkin = m_pCharacterRoot.transform.FindChild ("chr_skin/chr_skin_" + (1+i).ToString()).GetComponent<SkinnedMeshRenderer>();
			pLocalSkin.material.mainTexture = pTexture2;
        }
	}

	public void CallbackCharaTexture( Object pObject, Object pLoadData )
	{
		{
			SkinnedMeshRenderer pRenderer;
			int i = 0;
			for( ; i < 4; i++ )
			{
				pRenderer = m_pCharacterRoot.transform.FindChild( "chr_skin/chr_skin_" + ( 5 + i ).ToString() ).GetComponent<SkinnedMeshRenderer>();
				pRenderer.material.mainTexture = (Texture)pLoadData;
				// The tint is set to opaque white so the texture shows unmodified.
				pRenderer.material.color = new Color32( 255, 255, 255, 255 );
			}
		}
	}

	public void CallbackWeponTexture( Object pObject, Object pLoadData )
	{
		{
			SkinnedMeshRenderer pRenderer;
			int i = 0;
			for( ; i < 4; i++ )
			{
				// Weapon meshes chr_skin_1 to chr_skin_4 receive the loaded texture.
				pRenderer = m_pCharacterRoot.transform.FindChild( "chr_skin/chr_skin_" + (1+i).ToString() ).GetComponent<SkinnedMeshRenderer>();
				pRenderer.material.mainTexture = (Texture)pLoadData;
				pRenderer.material.color = new Color32( 255, 255, 255, 255 );
			}
		}
    }

	public override bool _CheckNearAttackObject( ModelBase pAttackObj )
	{
		//ターゲットだったら燃え＼｜／
		if( pAttackObj.GetObjType() == ObjType.Character )
		{
			CharaBaseClass pCharaBase = (CharaBaseClass)pAttackObj;
			if( m_pCharaThinkBase.IsTargetChara( pCharaBase.GetCharaType() ) )
			{
				return true;
			}
		}
		else if( pAttackObj.GetObjType() == ObjType.Facility )
		{
			FacilityBaseClass pFacilityBase = (FacilityBaseClass)pAttackObj;
			if( m_pCharaThinkBase.IsTargetFacility( pFacilityBase.GetFacilityType() ) )
			{
				return true;
			}
		}
		// Every path returns true, so the type checks above do not change the result.
		return true;
	}

	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_GOLEM, false );
	}

	/// <summary>
	/// キャラクターの更新処理
	/// </summary>
	public override void Process()
	{
		m_pGlobalVariable.DebugOutput("GOLEM " + gameObject.name);
		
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
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}

		//衝突判定チェック
		if( !_checkCharaHitCollision( this, m_pAttackObjectBaseClass ) ) 
		{
			m_pCharaThinkBase.InitThinkStatus();
			SetThinkState();
			return;
		}
		
		//アタックオブジェクトに振る
		m_pAttackObjectBaseClass.AddDamage( GetAttackValue() , false, this, false);

		if( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility )
		{
			FacilityBaseClass pFacility = (FacilityBaseClass)m_pAttackObjectBaseClass;
			// Facility targets also get GetResource with the same scaled value; GetAttackValue is
			// computed again for this call.
			pFacility.GetResource( GetAttackValue() );
		}

		//エフェクトタイプ決め
		EffectType eType;
		// The hit effect sits midway between attacker and target, raised 3 units, with z fixed at
		// 1.
		Vector3 vPos = ( GetPosition() + m_pAttackObjectBaseClass.GetPosition() ) * 0.5f;
		vPos.y += 3.0f;
		vPos.z = 1.0f;

		//ターゲットに合わせる
		eType = EffectType.DamageUnit;
		if( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility )
		{
			eType = EffectType.DamageObject;
		}

		//エフェクトの生成
		m_pEffMng.CreateEffect( eType, vPos, true, false, string.Empty ); 
		PlayAttackSE();
	}

	public int GetAttackValue()
	{
		float fScale = 1.0f; 
		if( m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility )
		{
			FacilityBaseClass pFacilityBase = (FacilityBaseClass)m_pAttackObjectBaseClass;
			if( m_pMapMng.GetCheckTypeWall( pFacilityBase.GetFacilityType() ) )
			{
				// Walls take triple damage, so an attack of 40 becomes 120. The int cast truncates
				// any fraction from other values.
				fScale = 3.0f;
			}
		}
		return ( int )( _GetAttackValue() * fScale );
	}

	protected override void _PlayDeadVoice()
	{
		SoundManager.Instance.PlaySE( SE_LIST.ACTION_DEATH_M2, false );
	}
}
