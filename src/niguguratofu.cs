/*
 * Defines a melee character whose strike hits wall-type facilities three times harder. _Initialize
 * takes hit points, attack, attack wait time, sky mode and walk speed from this type's CharaInfo,
 * using the level-0 entry for hit points and attack. It also sizes the character from its skinned
 * mesh and sets up collision, animation and AI. ChangeModelColor reapplies hit points and attack
 * for another level. inuOnAtkAction checks the target, then deals damage and credits resources
 * through GetAttackValue. GetAttackValue applies the wall multiplier to the value from
 * _GetAttackValue; the strike ends with effects and a sound.
 */
using UnityEngine;

/// <summary>
/// キャラクター
/// </summary>
public class niguguratofu : CharaBaseClass
{
	//==========================================================================
	// publicArea
	//==========================================================================
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public niguguratofu()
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

        // Three lookups follow: the object's chr_skin child, then character_root and a nested
        // chr_skin beneath it; each assumes the child is present.
        m_pCharacterRoot = this.transform.FindChild("chr_skin").gameObject;

        GameObject pCharaAnimationRoot = m_pCharacterRoot.transform.FindChild("character_root").gameObject;

        GameObject pCharaSkin = m_pCharacterRoot.transform.FindChild("chr_skin").gameObject;

        SkinnedMeshRenderer pRendeer = pCharaSkin.GetComponent<SkinnedMeshRenderer>();

        m_vCenterPos = pRendeer.localBounds.center;
        m_vCenterPos = m_pGlobalVariable.RoundVecotr3(m_vCenterPos);

        m_vSize = pRendeer.localBounds.extents;
        m_vSize = m_pGlobalVariable.RoundVecotr3(m_vSize);

        m_pRenderer = new System.Collections.Generic.List<Renderer>();

        m_pRenderer.Add(pRendeer);

        // The BoxCollider is fetched from this object itself, not from the mesh child.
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

        // Only a freshly added Animation goes through _initAnimationParam; one already present
        // keeps its own settings.
        if (m_pAnimation == null)
        {
            m_pAnimation = pCharaAnimationRoot.AddComponent<Animation>();
            _initAnimationParam(m_pAnimation);
        }

        _initAiParam(pCharaInfo);

        // Called last, after the renderer, collider, stats, animation and AI have been set up.
        _initCharaBase();
    }

    /// <summary>
    /// 色チェンジ
    /// </summary>
    public override void ChangeModelColor(int iLevel)
    {
        CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
        TextureManager pTextureManager = CharacterManager.Instance.GetTextureManager();

        // The level is stored first, then that level's entry supplies the new maximum hit points
        // and attack; no texture is loaded here.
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

        // The loaded object is cast to Texture for material 0, and the tint is set to opaque white
        // so the texture appears unaltered.
        pRendeer.materials[0].mainTexture = (Texture)pLoadData;
        pRendeer.materials[0].color = new Color32(255, 255, 255, 255);
    }
    
    /// <summary>
    /// 攻撃オブジェクトの確認
    /// </summary>
    public override bool _CheckNearAttackObject(ModelBase pAttackObj)
    {
        // Any target passes this check; contact is confirmed by _checkCharaHitCollision when the
        // strike lands.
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
		// A global stop skips the strike entirely and leaves the think state as it is.
		if(IsAllStop())
        {
			return;
		}
        
        //対象がすでに死んでる
        if(m_pAttackObjectBaseClass.IsDead())
        {
            // A dead target or one no longer in contact sends the AI back to its think state with
            // no damage dealt.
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
		m_pAttackObjectBaseClass.AddDamage(GetAttackValue(), false, this);
		
		//施設の場合はリソースゲット
		if(m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility)
		{
			FacilityBaseClass pFacility = (FacilityBaseClass)(m_pAttackObjectBaseClass);
			// Resources use the same scaled value as the damage, so a wall facility yields three
			// times the resources as well.
			pFacility.GetResource(GetAttackValue());
		}
		
		//エフェクト
		EffectType eEffectType;
		// Midpoint of attacker and target, raised by 3, with z fixed at 1.
		Vector3 vEffectPos = (GetPosition() + m_pAttackObjectBaseClass.GetPosition()) * 0.5f;
		vEffectPos.y += 3;
		vEffectPos.z = 1;
		
		eEffectType = EffectType.DamageUnit;
		
		//施設の場合は施設グラ
		if(m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility)
		{
			eEffectType = EffectType.DamageObject;
		}
		
		m_pEffMng.CreateEffect(eEffectType, vEffectPos, true, false, string.Empty);

        // The L or R variant is chosen by which side the target stands on; equal x gives R.
        if (m_pAttackObjectBaseClass.GetPosition().x < GetPosition().x)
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
    
    /// <summary>
    /// アトタック値取得
    /// </summary>
    public int GetAttackValue()
    {
        // Starts at 1.0 and changes only when the current target is a facility that MapManager
        // reports as a wall type.
        float fAttackScale = 1.0f;
        
        //豆腐施設がアタックなら補正をかける
        if (m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility)
        {
            FacilityBaseClass pFacility = (FacilityBaseClass)m_pAttackObjectBaseClass;

            // Reads m_pAttackObjectBaseClass, so it must be set before this is called.
            if (m_pMapMng.GetCheckTypeWall(pFacility.GetFacilityType()))
            {
                fAttackScale = 3.0f;
            }
        }

        // The product is truncated to int; a base of 7 against a wall gives 21, and against
        // anything else stays 7.
        int iAttackValue = (int)(_GetAttackValue() * fAttackScale);

        return iAttackValue;
    }
}
