/*
 * Defines a character whose level is held to 0 or 1 and which plays its own death sound.
 * _Initialize takes hit points, attack, attack wait time, sky mode and walk speed from this type's
 * CharaInfo, using the level-0 entry for hit points and attack. It also sizes the character from
 * its skinned mesh and sets up collision, animation and AI. ChangeModelColor applies the capped
 * level's hit points and attack and loads body and weapon textures into material slots 0 and 1.
 * The two callbacks write loaded textures into those same slots. inuOnAtkAction damages the
 * current target after contact checks and shows a damage effect.
 */
using UnityEngine;

/// <summary>
/// キャラクター
/// </summary>
public class samurai : CharaBaseClass
{
	//==========================================================================
	// publicArea
	//==========================================================================
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public samurai()
	:base()
	{
	}
	
	/// <summary>
	/// 設定
	/// </summary>
	void Awake()
	{
		_AwakeInit();
	}
    
    /// <summary>
    ///初期化
    /// </summary>
    protected override void _Initialize()
    {
        m_pGlobalVariable = GlobalVariable.Instance;

        CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);

        // The object's chr_skin child must contain character_root and a nested chr_skin carrying
        // the SkinnedMeshRenderer.
        m_pCharacterRoot = this.transform.FindChild("chr_skin").gameObject;

        GameObject pCharaAnimationRoot = m_pCharacterRoot.transform.FindChild("character_root").gameObject;

        GameObject pCharaSkin = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;

        SkinnedMeshRenderer pRendeer = pCharaSkin.GetComponent<SkinnedMeshRenderer>();

        m_vCenterPos = pRendeer.localBounds.center;
        // Centre and extents of the mesh's local bounds are rounded with RoundVecotr3 before
        // storing.
        m_vCenterPos = m_pGlobalVariable.RoundVecotr3(m_vCenterPos);

        m_vSize = pRendeer.localBounds.extents;
        m_vSize = m_pGlobalVariable.RoundVecotr3(m_vSize);

        m_pRenderer = new System.Collections.Generic.List<Renderer>();

        m_pRenderer.Add(pRendeer);

        m_pCollider = GetComponent<BoxCollider>();

        SetOffsetY(0.1f);

        //ブロックベースクラスの初期化
        initCollision(2.5f);

        AddCollision();

        SetGroupMask(1);

        //体力初期化
        InitHitPoint(pCharaInfo.GetLevelItem(0).GetHP());

        //アタック初期化
        ChangeAttackValue(pCharaInfo.GetLevelItem(0).GetAttackPoint());       
        
        //キャラ情報
        m_iThinkMaxWaitTime = pCharaInfo.GetAttackTime(0);
        m_eSkyMode = pCharaInfo.GetSkyMode();
        m_fWalksSpeed = pCharaInfo.GetWalkSpeed();		


        m_pAnimation = pCharaAnimationRoot.GetComponent<Animation>();

        // Only a newly added Animation goes through _initAnimationParam.
        if (m_pAnimation == null)
        {
            m_pAnimation = pCharaAnimationRoot.AddComponent<Animation>();
            _initAnimationParam(m_pAnimation);
        }

        _initAiParam(pCharaInfo);

        // Called last, once renderer, collider, stats, animation and AI are all in place.
        _initCharaBase();
    }

    /// <summary>
    /// 色チェンジ
    /// </summary>
    public override void ChangeModelColor(int iLevel)
    {
        CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
        TextureManager pTextureManager = CharacterManager.Instance.GetTextureManager();

        // Any level of 2 or more becomes 1, so stats are read only from entries 0 or 1 unless a
        // negative level is passed.
        if (iLevel >= 2)
        {
            iLevel = 1;
        }

        SetLevel(iLevel);

        // With iLevel at most 1, integer division gives 0, so iColorLevel is 1 for both levels 0
        // and 1.
        int iColorLevel = (iLevel / 3)+1;

        string pTexturePath;
        Texture pCharaTexture;
        Texture pWeponTexture;

        //HP
        SetMaxHitPoint(pCharaInfo.GetLevelItem(iLevel).GetHP());

        //アタック
        ChangeAttackValue(pCharaInfo.GetLevelItem(iLevel).GetAttackPoint());
        
        // Because iColorLevel is 1 here, "d2" formatting makes both paths end in _01.
        pTexturePath = "design/character/npc/npc_samurai/chr_npc_samurai_" + iColorLevel.ToString("d2");
        pCharaTexture = pTextureManager.GetTexture(pTexturePath);


        pTexturePath = "design/character/npc/npc_samurai/wpn_npc_samurai_" + iColorLevel.ToString("d2");
        pWeponTexture = pTextureManager.GetTexture(pTexturePath);

        SkinnedMeshRenderer pRendeer = (SkinnedMeshRenderer)m_pRenderer[0];

        // The mesh must have at least two materials: body in slot 0, weapon in slot 1.
        pRendeer.materials[0].mainTexture = pCharaTexture;
        pRendeer.materials[1].mainTexture = pWeponTexture;
    }
    
    /// <summary>
    /// キャラテクスチャ用コールバック
    /// </summary>
    public void CallbackCharaTexture(Object pObject, Object pLoadData)
    {
        SkinnedMeshRenderer pRendeer = (SkinnedMeshRenderer)m_pRenderer[0];

        // Loaded data is cast to Texture for the body slot, and the tint is reset to opaque white.
        pRendeer.materials[0].mainTexture = (Texture)pLoadData;
        pRendeer.materials[0].color = new Color32(255, 255, 255, 255);
    }
    
    /// <summary>
    /// 武器テクスチャ用コールバック
    /// </summary>
    public void CallbackWeponTexture(Object pObject, Object pLoadData)
    {
        SkinnedMeshRenderer pRendeer = (SkinnedMeshRenderer)m_pRenderer[0];

        // Same as the body callback, applied to material slot 1 for the weapon.
        pRendeer.materials[1].mainTexture = (Texture)pLoadData;
        pRendeer.materials[1].color = new Color32(255, 255, 255, 255);
    }
    /// <summary>
    /// 攻撃オブジェクトの確認
    /// </summary>
    public override bool _CheckNearAttackObject(ModelBase pAttackObj)
    {
        // Returns true for every target; contact is tested when the strike lands.
        return true;
    }
    
    /// <summary>
    /// 攻撃SEを再生
    /// </summary>
    public override void PlayAttackSE()
    {
        SoundManager.Instance.PlaySE(SE_LIST.ACTION_KNIGHT);
    }
	
    /// <summary>
    /// 処理
    /// </summary>
    public override void Process()
    {
		_Update();
    }

    /// <summary>
    /// 攻撃実行
    /// </summary>
    public override void inuOnAtkAction()
    {
		// Nothing happens while everything is stopped, not even a think-state reset.
		if(IsAllStop())
        {
			return;
		}
        
        //対象がすでに死んでる
        if(m_pAttackObjectBaseClass.IsDead())
        {
            // A dead or out-of-contact target sends the AI back to thinking before any damage is
            // dealt.
            m_pCharaThinkBase.InitThinkStatus();
            SetThinkState();
            return;
        }
        
        //攻撃できる状態になっているか確認
        if(!_checkCharaHitCollision(this ,m_pAttackObjectBaseClass))
        {
            m_pCharaThinkBase.InitThinkStatus();
            SetThinkState();
            return;
        }
		
		//ダメージ
		m_pAttackObjectBaseClass.AddDamage(_GetAttackValue(), false, this);
		
		//施設の場合はリソースゲット
		if(	m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility)
		{
			FacilityBaseClass pFacility = (FacilityBaseClass)(m_pAttackObjectBaseClass);
			// Facilities are credited with the same attack value dealt as damage.
			pFacility.GetResource(_GetAttackValue());
		}
			
		//エフェクト
		EffectType eEffectType;
		// Midpoint of attacker and target, 3 units higher, z fixed at 1; no directional
		// AttackHatk02 follows.
		Vector3 vEffectPos = (GetPosition() + m_pAttackObjectBaseClass.GetPosition()) * 0.5f;
		vEffectPos.y += 3;
		vEffectPos.z = 1;
		
		eEffectType = EffectType.DamageUnit;
		
		//施設の場合は施設グラ
		if(	m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility)
		{
			eEffectType = EffectType.DamageObject;
		}
		
		m_pEffMng.CreateEffect(eEffectType, vEffectPos, true, false, string.Empty);
		
		//SE
		PlayAttackSE();
	}
    /// <summary>
    /// Overrides the death sound with ACTION_DEATH_M1_3 for this character.
    /// </summary>
    protected override void _PlayDeadVoice()
    {
        SoundManager.Instance.PlaySE(SE_LIST.ACTION_DEATH_M1_3);
    }
}
