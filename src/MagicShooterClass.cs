/*
 * Runs a defensive facility that, in battle, watches a small block-shaped zone around itself and
 * launches MagicShooter effects at the nearest qualifying enemy character. _Process plays the
 * opening clip, then calls UpdateWatching once battle has started and m_iMakingFlag is zero.
 * UpdateWatching advances a frame counter and switches between Wait and Attack. The zone is three
 * rows tall: the rows above and below use half-widths from m_iHitWidthA and its own row uses
 * m_iHitWidthB, indexed by the current state. _CheckCharacter tests whether a character is inside
 * it, and CreateAttackZoneZoc writes the Attack-state zone into a grid.
 */
using UnityEngine;
using System.Collections.Generic;

/*===============================================================
 * 
 * QXF[gɕۑf[^ 
 * 
 *==============================================================*/
public class MagicShooterClass : FacilityBaseClass
{
    private CharacterManager m_pCharacterManager;
    /// <summary>
    /// Set only when a shot is fired; IsHitCharacter keeps choosing this character while it still
    /// passes _CheckCharacter.
    /// </summary>
    private CharaBaseClass m_pAttackCharak;                           // ߐ
    private float m_fAttackSpeed = 1;
    /// <summary>
    /// Incremented on every battle call to UpdateWatching and reset to 0 only after an Attack-state
    /// interval has elapsed.
    /// </summary>
    private int m_iFrame;                                // do߂Ă
    private int m_iAddDamage;
    /// <summary>
    /// Number of frames between shots, taken from the item's Param2.
    /// </summary>
    private int m_iAttackIntervalTimer;
    /// <summary>
    /// Name of the clip currently selected; ChengeAnime and UpdateAnimation both key off it.
    /// </summary>
    private string m_sAnimName = "Init";                          // 
    /// <summary>
    /// Stays false until the Init clip stops playing, and until then UpdateAnimation does nothing.
    /// </summary>
    private bool m_bInitAnime;
    /// <summary>
    /// Half-widths for the rows above and below, indexed by Status; the arrays have only Wait and
    /// Attack slots.
    /// </summary>
    private int[] m_iHitWidthA;
    private int[] m_iHitWidthB;
    private Status m_eStatus;

    /// <summary>
    /// Values double as indexes into the hit-width arrays, so Max must not be used as an index.
    /// </summary>
    enum Status
    {
        Wait,                                 // ҋ@
        Attack,                               // U
        Max,
    }

    protected override void _Initialize()
    {
        m_pCharacterManager = CharacterManager.Instance;

        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.MagicShooter);        // ̃}[N
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
        
        //{fBݒ
        m_pRootObj = transform.FindChild("offset").gameObject;

        var pModel = m_pRootObj.transform.FindChild("chr_skin").gameObject;
        m_pRenderer = new List<Renderer>();

        // QXvbVԒݒ(qɂ݉悤ɂ邽߃R[hɏ)
        {
            // Collects a MeshRenderer from each direct child of the model rather than from the
            // model object itself.
            MeshRenderer pMeshRendeer;
            for (int i = 0; i < pModel.transform.childCount; i++)
            {
                pMeshRendeer = pModel.transform.GetChild(i).GetComponent<MeshRenderer>();
                m_pRenderer.Add(pMeshRendeer);
            }
        }

        //ߏ蔻@킪͂ݏoȂ悤ɕݒ肷
        m_pCollider = GetComponent<BoxCollider>();
        m_vCenterPos = m_pCollider.bounds.center;
        m_vSize = m_pCollider.bounds.extents;

        //AjR[hݒ
        m_pAnimation = pModel.GetComponent<Animation>();

        m_iBlockSize = pItem.GetBlockSize();
        m_iZocSize = pItem.GetZocSize();

        InitHitPoint(pItem.GetHP(m_iLevel));

        m_eMenuMode = OperationMenuMode.Default;        // 핆[

        // Damage per shot comes from the item's attack point for the current level.
        m_iAddDamage = pItem.GetAttackPoint(m_iLevel);
        m_iAttackIntervalTimer = pItem.GetParam2();

        _initFacilityBase();

        initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);

        // ߏcW[ɓo^
        AddCollision();
        SetGroupMask(2);

        m_iHitWidthA = new int[2];
        m_iHitWidthB = new int[2];

        // The Wait zone is wider than the Attack zone: 9 blocks in the side rows and 11 in its own
        // row while waiting, against 5 and 7 while attacking.
        m_iHitWidthA[(int)Status.Wait] = 4;
        m_iHitWidthA[(int)Status.Attack] = 2;

        m_iHitWidthB[(int)Status.Wait] = 5;
        m_iHitWidthB[(int)Status.Attack] = 3;

}

    public override bool IsStorageType()
    {
        return true;
    }

    // X[v
    protected override void _Process()
    {
        if (m_bAllStop)
        {
            return;
        }

        if (IsDead() == true)
        {
            return;
        }

        // Runs once: when the Init clip ends, the facility switches to Wait and marks
        // initialisation done.
        if (m_bInitAnime == false && !m_pAnimation.IsPlaying("Init"))
        {
            ChengeAnime("Wait");
            m_bInitAnime = true;
        }

        // Clip transitions keep running before battle starts and while the making flag is set.
        UpdateAnimation();

        if (m_bBattleStart == false)
        {
            return;
        }

        // :QXiݒuԒj2020/02/05
        if (m_iMakingFlag != 0)
        {            // ł͂Ȃ͇s킹Ȃ
            // A nonzero making flag stops all targeting and firing.
            return;
        }
        UpdateWatching();
    }

    // ߂͈̓Zbg tableȂ΃XV
    public override void CreateAttackZoneZoc(ref int[,] zocOutTable)            // ZOC̍č\z(SetUpZocp)
    {
        // Always uses the Attack widths whatever the current state. For a block at (10,5), rows 4
        // and 6 mark x 8..12 and row 5 marks x 7..13. Coordinates beyond the map are clamped to
        // the edge cell rather than skipped. The end columns are marked without the gait filter
        // that _CheckCharacter applies.
        int iPosX;
        int iPosY = GetBlockPos().y - 1;        // ʍ̋

        for (int j = 0; j < 3; ++j)
        {
            int iWidthLoop;
            int iWidthPos;
            int iCalcPosY;
            iCalcPosY = iPosY + j;      // 3

            if (GetBlockPos().y != iCalcPosY)
            {
                iPosX = GetBlockPos().x - m_iHitWidthA[(int)Status.Attack];
                iWidthLoop = (m_iHitWidthA[(int)Status.Attack] * 2 + 1);
            }
            else
            {
                iPosX = GetBlockPos().x - m_iHitWidthB[(int)Status.Attack];
                iWidthLoop = (m_iHitWidthB[(int)Status.Attack] * 2 + 1);
            }

            for (int i = 0; i < iWidthLoop; ++i)
            {            // 5
                iWidthPos = iPosX + i;
                if (iWidthPos < 0)
                {
                    iWidthPos = 0;
                }
                if (iWidthPos >= m_pMapMng.GetWorldBlockWidthNum())
                {
                    iWidthPos = m_pMapMng.GetWorldBlockWidthNum() - 1;
                }

                if (iCalcPosY < 0)
                {
                    iCalcPosY = 0;
                }
                if (iCalcPosY >= m_pMapMng.GetWorldBlockHeightNum())
                {
                    iCalcPosY = m_pMapMng.GetWorldBlockHeightNum() - 1;
                }
                zocOutTable[iCalcPosY, iWidthPos] = 1;
            }
        }
    }

    // Ď콯󋵊Ď i　3
    public void UpdateWatching()
    {
        // Does nothing outside the battle scene, so the frame counter does not advance there.
        if(m_eSceneType != FactorySceneType.Battle)
        {
            return;
        }

        m_iFrame++;
        // While waiting, the wider Wait zone is checked every frame, and a hit switches to Attack
        // and plays Open.
        if (m_eStatus == Status.Wait)
        {
            CharaBaseClass oHitCharaInfo;
            if (IsHitCharacter(out oHitCharaInfo) == true)
            {
                m_eStatus = Status.Attack;
                ChengeAnime("Open");
            }
        }
        else
        {
            // Because m_iFrame keeps growing during Wait, the first shot after switching to Attack
            // can come on the very next frame.
            if (m_iAttackIntervalTimer <= m_iFrame)
            {
                CharaBaseClass oHitCharaInfo;
                if (IsHitCharacter(out oHitCharaInfo) == true)
                {
                    // Each shot is a new effect carrying this facility's damage, speed and
                    // character mode, aimed at the chosen target.
                    EffectBaseClass oEffect = EffectManager.Instance.CreateEffect(EffectType.MagicShooter, GetPosition(), false, false, string.Empty);
                    oEffect.SetPosition(GetPosition());
                    oEffect.SetAddDamage(m_iAddDamage);
                    oEffect.SetAttackSpeed(m_fAttackSpeed);
                    oEffect.SetCharacterMode(m_eCharaMode);
                    oEffect.InitAttack(oHitCharaInfo);
                    m_pAttackCharak = oHitCharaInfo;
                }
                else if (m_eStatus == Status.Attack)
                {    // U͈͊Ô߂
                    // The state drops to Wait before re-checking because _CheckCharacter reads the
                    // widths for m_eStatus; a character found in the wider Wait zone keeps Attack
                    // without playing Close.
                    m_eStatus = Status.Wait;
                    if (IsHitCharacter(out oHitCharaInfo) == true)
                    {
                        m_eStatus = Status.Attack;
                    } else
                    {
                        ChengeAnime("Close");
                    }
                }
                m_iFrame = 0;
            }
        }
    }

    // U͈͓ɃL邩H vۂƕԂ@ΏۃL
    public bool IsHitCharacter(out CharaBaseClass retCharaBase)
    {
        int iCharaMax;
        float fWidthPoint;
        float fHeightPos;
        float fBuffVal;
        // Starting bound on squared distance: a character at squared distance 50000 or more (about
        // 223.6 units) is never chosen.
        float fNowNearVal = 50000f;      // OɂԋߎgTCY傫sȏȏȉɎݒB

        CharaBaseClass pCharaBase;
        CharaBaseClass pBuffCharaBase = null;

        // XŃLGĂΓďo
        if (m_pAttackCharak != null && _CheckCharacter(m_pAttackCharak) == true)
        {
            // The previous target wins over any nearer character while it still qualifies.
            retCharaBase = m_pAttackCharak;
            return true;
        }

        iCharaMax = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);
        for (int i = 0; i < iCharaMax; ++i)
        {
            pCharaBase = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);
            if (_CheckCharacter(pCharaBase) == true)
            {  // >>>>
                // Distance uses only x and y, compared as squared values without a square root.
                fWidthPoint = Mathf.Abs(pCharaBase.GetPosition().x - GetPosition().x);         //  PCtW-PFWb̗vZB}C|Cgg[(^|+ΜύWXYZ`Ԍߎ̚a)
                fHeightPos = Mathf.Abs(pCharaBase.GetPosition().y - GetPosition().y);
                fBuffVal = (fWidthPoint * fWidthPoint) + (fHeightPos * fHeightPos);
                if (fBuffVal < fNowNearVal)
                {
                    fNowNearVal = fBuffVal;
                    pBuffCharaBase = pCharaBase;
                }
            }
        }
        // Null with false when no character qualified.
        retCharaBase = pBuffCharaBase;
        if (retCharaBase == null)
        {
            return false;
        }
        return true;
    }

    // L͍U͈͓ɂł݂
    private bool _CheckCharacter(CharaBaseClass charaBaseClass)
    {
        // Dead characters, characters not on the ground, and characters sharing this facility's
        // group mask are rejected before the zone test.
        if (charaBaseClass.IsDead() == true)
        {            // S͏Έ
            return false;
        }

        if (charaBaseClass.IsOnGround() == false)
        {            // nʂɂȂ͏Έ
            return false;
        }

        if (GetGroupMask() == charaBaseClass.GetGroupMask())
        {            // ݉ƌL͏Έ
            return false;
        }

        int iPosX;
        int iPosY;       // ʍg p
        int iBlockWidth;
        int iBlockHeight;
        int iBlockPosX;
        FacilityBlockPos oCharaPos = charaBaseClass.GetBlockPos();
        FacilityBlockPos oTargetPos;

        iPosY = GetBlockPos().y - 1;        // ʍ̋

        for (int j = 0; j < 3; ++j)
        {
            iBlockHeight = iPosY + j;      // 3
            if (iBlockHeight != GetBlockPos().y)
            {
                // Widths follow the current state, so the same character can qualify while waiting
                // and not while attacking.
                iPosX = GetBlockPos().x - m_iHitWidthA[(int)m_eStatus];
                iBlockWidth = (m_iHitWidthA[(int)m_eStatus] * 2 + 1);
            }
            else
            {
                iPosX = GetBlockPos().x - m_iHitWidthB[(int)m_eStatus];
                iBlockWidth = (m_iHitWidthB[(int)m_eStatus] * 2 + 1);
            }
            for (int i = 0; i < iBlockWidth; ++i)
            {            // 5
                iBlockPosX = iPosX + i;
                // End columns are gait-filtered: in the row at higher y, flying characters are
                // ignored, and in the row at lower y, normal walkers are ignored; for Attack at
                // (10,5), that affects x 8 and 12 in rows 6 and 4.
                if (i == 0 || i == (iBlockWidth - 1))
                {
                    if (GetBlockPos().y < iBlockHeight)
                    {
                        if (charaBaseClass.GetSkyMode() == CharaGaitType.Fly)
                        {
                            continue;
                        }
                    } else if (iBlockHeight < GetBlockPos().y)
                    {
                        if (charaBaseClass.GetSkyMode() == CharaGaitType.Normal)
                        {
                            continue;
                        }
                    }
                }
                oTargetPos = new FacilityBlockPos(iBlockPosX, iBlockHeight);
                if (oCharaPos == oTargetPos)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // Ԃ̃At[V
    public void UpdateAnimation()
    {
        // When the current clip ends, Open chains to Attack and Close to Wait, and any other clip
        // is replayed.
        if (m_bInitAnime == true && !m_pAnimation.IsPlaying(m_sAnimName))
        {
            if (m_sAnimName == "Open")
            {
                ChengeAnime("Attack");
            }
            else if (m_sAnimName == "Close")
            {
                ChengeAnime("Wait");
            }
            else
            {
                m_pAnimation.Play(m_sAnimName);
            }
        }
    }

    // Ԃ̃ANVCUbg
    protected override void _SetInitAnimation(bool bLoopAnime)
    {
        // Restarts Init and clears the flag so _Process switches to Wait again once Init finishes;
        // the loop argument is not used.
        m_pAnimation.Play("Init");
        m_bInitAnime = false;
    }

    // Anei̐؂芷
    public void ChengeAnime(string sAnimName)
    {
        // Asking for the clip already selected does nothing, so repeated requests do not restart
        // it.
        if (m_sAnimName != sAnimName)
        {
            m_sAnimName = sAnimName;
            m_pAnimation.Play(m_sAnimName);
        }
    }


    public bool IsInitAnime()
    {
        return m_bInitAnime;
    }

    // ߑ
    public override float GetAttackSpeed()
    {
        return m_fAttackSpeed;
    }

    public override int GetAttackPower()
    {
        return m_iAddDamage;
    }
    // Gȃ_WSGȂߐݒ肳ȂKv
    public override void SetAttackPower(int Value)
    {
        // Changes the damage that later shots will carry.
        m_iAddDamage = Value;
    }
}
