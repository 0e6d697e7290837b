/*
 * Defines a character whose setup, level changes and melee strike all run on members inherited
 * from CharaBaseClass. _Initialize takes hit points, attack, attack wait time, sky mode and walk
 * speed from this type's CharaInfo, using the level-0 entry for hit points and attack. It also
 * sizes the character from its skinned mesh and prepares collision, animation and AI.
 * ChangeModelColor later applies another level's hit points and attack. Each strike goes through
 * inuOnAtkAction, which damages the current target, credits a facility with resources, then spawns
 * hit effects and plays a sound.
 */
using UnityEngine;

/// <summary>
/// キャラクター
/// </summary>
public class niggurath : CharaBaseClass
{
	//==========================================================================
	// publicArea
	//==========================================================================
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public niggurath()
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

        // The object's chr_skin child must itself hold character_root (animation) and a second
        // chr_skin (the mesh); every FindChild here assumes these children exist.
        m_pCharacterRoot = this.transform.FindChild("chr_skin").gameObject;

        GameObject pCharaAnimationRoot = m_pCharacterRoot.transform.FindChild("character_root").gameObject;

        GameObject pCharaSkin = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;

        SkinnedMeshRenderer pRendeer = pCharaSkin.GetComponent<SkinnedMeshRenderer>();

        // Centre and half-extents come from the mesh's local bounds and are passed through
        // RoundVecotr3 before being stored as the character's centre and size.
        m_vCenterPos = pRendeer.localBounds.center;
        m_vCenterPos = m_pGlobalVariable.RoundVecotr3(m_vCenterPos);

        m_vSize = pRendeer.localBounds.extents;
        m_vSize = m_pGlobalVariable.RoundVecotr3(m_vSize);

        m_pRenderer = new System.Collections.Generic.List<Renderer>();

        m_pRenderer.Add(pRendeer);

        m_pCollider = GetComponent<BoxCollider>();

        SetOffsetY(0.1f);

        //ブロックベースクラスの初期化
        initCollision(2.5f);

        // AddCollision runs after initCollision, so the 2.5 value is already set when the
        // collision is registered.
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

        // An Animation already on character_root is kept as it is; only a newly added one is
        // passed to _initAnimationParam.
        if (m_pAnimation == null)
        {
            m_pAnimation = pCharaAnimationRoot.AddComponent<Animation>();
            _initAnimationParam(m_pAnimation);
        }

        _initAiParam(pCharaInfo);

        // Runs last, once the renderer, collider, stats, animation and AI fields above have been
        // filled.
        _initCharaBase();
    }

    /// <summary>
    /// 色チェンジ
    /// </summary>
    public override void ChangeModelColor(int iLevel)
    {
        CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
        TextureManager pTextureManager = CharacterManager.Instance.GetTextureManager();

        // Unlike _Initialize, which calls InitHitPoint with the level-0 entry, this path sets only
        // the maximum through SetMaxHitPoint for the given level, and no texture is changed.
        SetLevel(iLevel);

        //HP
        SetMaxHitPoint(pCharaInfo.GetLevelItem(iLevel).GetHP());

        //アタック
        ChangeAttackValue(pCharaInfo.GetLevelItem(iLevel).GetAttackPoint());
        
    }
    
    /// <summary>
    /// キャラテクスチャ用コールバック
    /// </summary>
    public void CallbackCharaTexture(Object pObject, Object pLoadData)
    {
        SkinnedMeshRenderer pRendeer = (SkinnedMeshRenderer)m_pRenderer[0];

        // pLoadData must be a Texture for this cast; the tint is then reset to opaque white (255
        // on every channel) so the loaded texture shows without a colour cast.
        pRendeer.materials[0].mainTexture = (Texture)pLoadData;
        pRendeer.materials[0].color = new Color32(255, 255, 255, 255);
    }
    
    /// <summary>
    /// 攻撃オブジェクトの確認
    /// </summary>
    public override bool _CheckNearAttackObject(ModelBase pAttackObj)
    {
        // Every candidate counts as near here; actual contact is tested later by
        // _checkCharaHitCollision inside inuOnAtkAction.
        return true;
    }
    
    /// <summary>
    /// 攻撃SEを再生
    /// </summary>
    public override void PlayAttackSE()
    {
        SoundManager.Instance.PlaySE(SE_LIST.ACTION_HERO_A);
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
		// While everything is halted the strike is dropped without touching the think state.
		if(IsAllStop())
        {
			return;
		}
        
        //対象がすでに死んでる
        if(m_pAttackObjectBaseClass.IsDead())
        {
            // Both failure paths reset the think status and return to the think state before any
            // damage is dealt.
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
			// The facility is credited with the same attack value that was dealt as damage.
			pFacility.GetResource(_GetAttackValue());
		}
			
		//エフェクト
		EffectType eEffectType;
		// The effect sits midway between attacker and target, 3 units higher, with z forced to 1;
		// attacker x 0 and target x 4 give x 2.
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
		
		// A target further left gets the L variant; equal x falls to R.
		if(m_pAttackObjectBaseClass.GetPosition().x < GetPosition().x)
		{
			EffectManager.Instance.CreateEffect(EffectType.AttackHatk02, vEffectPos, true, false, "L");
		}
		else
		{
			EffectManager.Instance.CreateEffect(EffectType.AttackHatk02, vEffectPos, true, false, "R");
		}
		
		//SE
		PlayAttackSE();
	}
}
