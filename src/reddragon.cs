/*
 * Defines a character whose flame strike reaches the target's row up to two blocks ahead and hits
 * every valid enemy there. _Initialize takes hit points, attack, attack wait time, sky mode and
 * walk speed from this type's CharaInfo, using the level-0 entry for hit points and attack, with a
 * collision size of 3.5. It also sizes the character from its skinned mesh and prepares animation
 * and AI. _CheckNearAttackObject accepts only targets in the same block row. inuOnAtkAction
 * damages the main target, then EngulfmentAttack applies the same damage to other characters and
 * facilities accepted by CheckHitPos. Both CheckHitPos and EngulfmentAttack depend on
 * m_pAttackObjectBaseClass being set.
 */
using UnityEngine;

/// <summary>
/// キャラクター
/// </summary>
public class reddragon : CharaBaseClass
{
	//==========================================================================
	// publicArea
	//==========================================================================
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public reddragon()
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

        // All three FindChild calls assume chr_skin and, inside it, character_root and a nested
        // chr_skin exist.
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

        m_pCollider = GetComponent<BoxCollider>();

        SetOffsetY(0.1f);

        //ブロックベースクラスの初期化
        initCollision(3.5f);

        // Registered after initCollision sets its 3.5 value.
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

        // An Animation that is already present is reused without _initAnimationParam; only a newly
        // added one is configured.
        if (m_pAnimation == null)
        {
            m_pAnimation = pCharaAnimationRoot.AddComponent<Animation>();
            _initAnimationParam(m_pAnimation);
        }

        _initAiParam(pCharaInfo);

        _initCharaBase();
    }

    /// <summary>
    /// 色チェンジ
    /// </summary>
    public override void ChangeModelColor(int iLevel)
    {
        CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
        TextureManager pTextureManager = CharacterManager.Instance.GetTextureManager();

        // Sets the level and applies that level's maximum hit points and attack; no texture is
        // touched.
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

        // Works through the single material property rather than a material slot, setting the
        // loaded texture and an opaque white tint.
        pRendeer.material.mainTexture = (Texture)pLoadData;
        pRendeer.material.color = new Color32(255, 255, 255, 255);
    }
    
    /// <summary>
    /// 攻撃オブジェクトの確認
    /// </summary>
    public override bool _CheckNearAttackObject(ModelBase pAttackObj)
    {
        //攻撃対象が距離に居ない場合は無視
        if(pAttackObj.GetBlockPos().y != GetBlockPos().y)
        {
            // A target in a different block row is never considered near, whatever its x.
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// 攻撃SEを再生
    /// </summary>
    public override void PlayAttackSE()
    {
        SoundManager.Instance.PlaySE(SE_LIST.ACTION_HERO_R);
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
		// A global stop ends the strike before any check, damage or effect.
		if(IsAllStop())
        {
			return;
		}
        
        //対象がすでに死んでる、または範囲外
        if(m_pAttackObjectBaseClass.IsDead() ||
           (!CheckHitPos(m_pAttackObjectBaseClass.GetBlockPos()) && !_checkCharaHitCollision(this, m_pAttackObjectBaseClass)))
        {
            // A live target is hit only while it still touches the dragon or its block is within
            // the flame's reach.
            m_pCharaThinkBase.InitThinkStatus();
            // The think status and state are reset only on this failure path, leaving the target
            // undamaged.
            SetThinkState();
            return;
        }
		
		//ダメージ
		m_pAttackObjectBaseClass.AddDamage(_GetAttackValue(), false, this);
		
		//施設の場合はリソースゲット
		if(	m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility)
		{
			FacilityBaseClass pFacility = (FacilityBaseClass)(m_pAttackObjectBaseClass);
			// Resources for a facility target equal the attack value just dealt.
			pFacility.GetResource(_GetAttackValue());
		}
        
        //巻き込み攻撃
        EngulfmentAttack();
			
		//エフェクト
		EffectType eEffectType;
		// By this point the splash damage from EngulfmentAttack has already been applied; the hit
		// effect still uses the main target's position.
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
        
		//炎演出
        vEffectPos = GetPosition();

        // The flame starts from the dragon's own position and moves 7 units toward the target's
        // side and 3 up; a target at equal x puts the flame to the right.
        if (m_pAttackObjectBaseClass.GetPosition().x < vEffectPos.x)
        {
            vEffectPos.x -= 7.0f;
            vEffectPos.y += 3.0f;
        }
        else
        {
            vEffectPos.x += 7.0f;
            vEffectPos.y += 3.0f;
        }

        // The flame effect is created after the sound, independently of the hit effect above.
        m_pEffMng.CreateEffect(EffectType.AttackFlame, vEffectPos, true, false, string.Empty);
	}
    
    /// <summary>
    /// 位置があってるかの確認
    /// </summary>
    public bool CheckHitPos(FacilityBlockPos vBlockPos)
    {
        // iHitX of 2 means offsets 0, 1 and 2 blocks are tested, three cells in total.
        int iHitX = 2;
        
        if(vBlockPos.y != GetBlockPos().y)
        {
            // Positions in another block row fail at once.
            return false;
        }
        
        int iLeftFlag;
        
        for(int i = 0;i < iHitX+1;i++)
        {
            // The direction comes from the current attack target, not from the position being
            // tested. With the dragon at block x 10 and the target to its left, only x 10, 9 and 8
            // pass.
            if(m_pAttackObjectBaseClass.GetPosition().x < GetPosition().x)
            {
                iLeftFlag = -1 * i;

            }
            else
            {
                iLeftFlag = 1 * i;
            }
            
            // Matches only the exact block column; the first matching offset returns true.
            if(vBlockPos.x == GetBlockPos().x + iLeftFlag)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// 巻き込み攻撃
    /// </summary>
    public void EngulfmentAttack()
    {
        // The character count and each lookup below use CharacterType.CHR_NONE.
        int iCharaCount = CharacterManager.Instance.GetCharaCount(CharacterType.CHR_NONE);
        CharaBaseClass pChara;
        
        for(int i = 0;i < iCharaCount;i++)
        {
            pChara = CharacterManager.Instance.GetChara(CharacterType.CHR_NONE, i);
        
            //HPがないものは無視
            if(pChara.IsDead())
            {
                // Skips are checked in order: dead, self, same team, out of reach, then the main
                // target.
                continue;
            }
            
            //自分は攻撃無効
            if(pChara == this)
            {
                continue;
            }
            
            //対象チーム
            if(pChara.GetCharacterMode() == m_eCharaMode)
            {
                continue;
            }
            
            //キャラ位置確認
            if(!CheckHitPos(pChara.GetBlockPos()))
            {
                continue;
            }
            
            //先に当たってるやつだったら飛ばす
            if(m_pAttackObjectBaseClass == pChara)
            {
                // The main target was already damaged in inuOnAtkAction, so this keeps it from
                // being hit twice.
                continue;
            }
            
            // Each remaining character takes the full attack value, not a reduced splash amount.
            pChara.AddDamage(_GetAttackValue(), false, this);
        }
        
        
        //施設攻撃
        FacilityBaseClass pFacility;
        
        // The loop bound comes from GetFacilityCount(FacilityType.None) and indexes
        // GetFacilityData directly.
        iCharaCount = MapManager.Instance.GetFacilityCount(FacilityType.None);
        
        for(int i = 0;i < iCharaCount;i++)
        {
            pFacility = MapManager.Instance.GetFacilityData(i);
        
            //HPがないものは無視
            if(pFacility.IsDead())
            {
                continue;
            }
            
            //施設位置確認
            if(!CheckHitPos(pFacility.GetBlockPos()))
            {
                continue;
            }
            
            //対象チーム
            if(pFacility.GetCharacterMode() == m_eCharaMode)
            {
                continue;
            }
            
            //先に当たってるやつだったら飛ばす
            if(m_pAttackObjectBaseClass == pFacility)
            {
                // The facility already struck as the main target is skipped here as well.
                continue;
            }
            
            //★ダンジョンの入り口は無敵にしておく
            if( pFacility.GetFacilityType() == FacilityType.FacilityStart ||
                pFacility.GetFacilityType() == FacilityType.StaircaseR)
            {
                // Facilities of type FacilityStart and StaircaseR take no splash damage.
                continue;
            }
            
            // Each facility hit also gives resources equal to the damage dealt.
            pFacility.AddDamage(_GetAttackValue(), false, this);
            pFacility.GetResource(_GetAttackValue());
        }
    }
}
