/*
 * Applies a timed attack and walk-speed boost to allied characters standing near the cast point.
 * On its first Process call SetEffect drops the cast position to the floor row and spawns the
 * effect. Every call after that counts a frame and walks all characters, boosting those of this
 * magic's character mode inside CheckPos's strip and restoring those outside it, or all of them
 * once time runs out. IsOtherMagic keeps a character boosted while another running ClockUp still
 * covers its position, and the IsSkillUp flag stops a boost from being applied twice.
 */
using UnityEngine;

/// <summary>
/// 時間加速クラス
/// </summary>
public class ClockUpClass : MagicBaseClass
{

    /// <summary>
    /// Half-width of the covered strip in blocks; CheckPos and IsOtherMagic both use it, so a cast
    /// at x=10 covers x 7 to 13 on one row.
    /// </summary>
    private int m_iRangeX = 3;

    private EffectManager m_pEffectManager;
    private CharacterManager m_pCharacterManager;

    MagicTypeLevelInfo m_pMagicTypeLevelInfo;

    private int m_iFrame;
    private int m_iEndFrame;
    private bool m_bEffect = false;
    EffectBaseClass m_pEffBaseClass;




    public ClockUpClass()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void InitAttack(MonoBehaviour obj)
    {
        int iFPS = 30;
        MagicManager tMagicManager = MagicManager.Instance;
        m_pEffectManager = EffectManager.Instance;
        m_pCharacterManager = CharacterManager.Instance;
        MagicType tType = MagicType.ClockUp;
        int iLevel = GetLevel();
        MagicTypeInfo tMagicTypeInfo = tMagicManager.GetMagicTypeInfo(tType);
        m_pMagicTypeLevelInfo = tMagicTypeInfo.GetMagicTypeLevelInfo(iLevel);
        iFPS = 30;
        // Duration is PramB seconds at 30 frames each, e.g. PramB 10 gives 300 frames of Process
        // calls.
        m_iEndFrame = m_pMagicTypeLevelInfo.GetPramB() * iFPS;

    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public override void Process()
    {
        // Must run before the end check below, which uses m_pEffBaseClass, and SetEffect creates
        // that on the first call.
        SetEffect();
        m_iFrame++;

        if (m_iEndFrame <= m_iFrame)
        {
            // Once set, the loop below sends every matching character down the reset branch in
            // this same call.
            m_bAllEnd = true;
            m_pEffBaseClass.SetForceDestroy(true);
        }

        int num = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);
        for (int i = 0; i < num; i++)
        {
            CharaBaseClass tChara = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);
            FacilityBlockPos tCharaPos = tChara.GetBlockPos();
            if (tChara.IsDead())
            {
                continue;
            }
            // Only characters on the caster's own side are touched.
            if (tChara.GetCharacterMode() != m_eCharaMode)
            {
                continue;
            }

            CharaInfo tInfo = m_pCharacterManager.GetCharaInfo(tChara.GetCharaType());
            CharaLevelItem tCharaLevel = tInfo.GetLevelItem(tChara.GetLevel());

            bool tIsOther = IsOtherMagic(tCharaPos);
            if (!CheckPos(tCharaPos) || m_bAllEnd)
            {
                // A character still inside another ClockUp's strip keeps its boost, so the end of
                // one cast does not undo an overlapping one.
                if (!tIsOther)
                {
                    // Reset puts attack back to the level's base value and the speed multiplier
                    // back to 1.
                    tChara.ChangeAttackValue(tCharaLevel.GetAttackPoint());
                    tChara.SetWalkSpeedUp(1f);
                    tChara.SetSkillUp(false);
                }
                else
                {
                    //他の職業に重複して支援をかけた時
                }
            }
            else if (CheckPos(tCharaPos) && (tChara.IsSkillUp() == false))
            {
                // The IsSkillUp check makes this run once per entry into the strip; the flag is
                // cleared only by the reset branch above.
                int tAttack = UpgradePram(tCharaLevel.GetAttackPoint());
                tChara.ChangeAttackValue(tAttack);

                float tSpeed = UpgradePram(tInfo.GetWalkSpeed());
                tChara.SetWalkSpeedUp(tSpeed);
                tChara.SetSkillUp(true);
            }
        }

        _Update();
    }

    /// <summary>
    /// エフェクト設定
    /// </summary>
    public void SetEffect()
    {
        if (m_bEffect == true)
        {
            return;
        }

        Vector3 vEffectPos;
        FacilityBlockPos blockPos;
        MapManager.Instance.GetWorldPos2BlockPoint(GetPosition(), false, new Vector3(0, 0, 0), out blockPos);
        // Moves down from the block under the cast point until a non-empty block is found, so the
        // effect sits on the floor; with none below, it stops at the lowest row.
        blockPos.y -= 1;
        while (0 < blockPos.y && MapManager.Instance.GetBlockPosToBlockType(blockPos.x, blockPos.y) == FacilityType.None)
        {
            blockPos.y -= 1;
        }
        vEffectPos = MapManager.Instance.GetBlockPoint2WorldPos(blockPos);
        vEffectPos.x = GetPosition().x;
        SetPosition(vEffectPos);
        // Stores the floor row so CheckPos compares characters against it rather than against the
        // raw cast height.
        SetBlockPos(blockPos);
        m_bEffect = true;
        m_pEffBaseClass = m_pEffectManager.CreateEffect(EffectType.MagicClockUp, vEffectPos, true, false);

    }

    /// <summary>
    /// 座標チェック
    /// </summary>
    public bool CheckPos(FacilityBlockPos pCharaPos)
    {
        if (m_sBlockPos.y == pCharaPos.y
            && m_sBlockPos.x - m_iRangeX <= pCharaPos.x
            && pCharaPos.x <= m_sBlockPos.x + m_iRangeX)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds Power percent of the value, truncated toward zero: base 100 with Power 25 gives 125,
    /// base 10 with Power 25 gives 12.
    /// </summary>
    public int UpgradePram(int iPram)
    {
        int iReturn = 0;

        float fCent = m_pMagicTypeLevelInfo.GetPower() / 100.0f;
        iReturn = (int)(iPram * fCent);

        iReturn = iPram + iReturn;

        return iReturn;
    }

    /// <summary>
    /// The result comes from PramA alone as a multiplier, e.g. PramA 20 gives 1.2, on the same
    /// scale as the 1f that the reset branch in Process uses for no boost.
    /// </summary>
    public float UpgradePram(float fPram)
    {
        float fReturn = 1.0f + m_pMagicTypeLevelInfo.GetPramA() / 100.0f;

        return fReturn;
    }


    /// <summary>
    /// 他の職業の魔法によりクロックアップされているかどうか
    /// </summary>
    public bool IsOtherMagic(FacilityBlockPos pCharaPos)
    {
        // Looks through the magics MagicManager is running for a ClockUp other than this one whose
        // strip, measured with this instance's m_iRangeX, holds the given position.
        int iExeMagicSum = MagicManager.Instance.GetMagicExecDataNum();
        for (int i = 0; i < iExeMagicSum; ++i)
        {
            MagicExecInfo tExeMagicInfo = MagicManager.Instance.GetMagicExecData(i);
            MagicBaseClass tMagicBase = tExeMagicInfo.GetMagicBaseClass();

            if (tMagicBase == null)
            {//保持しているのに実行前だと値がない
                continue;
            }
            if (this == tMagicBase)
            {
                continue;
            }
            if (tMagicBase.GetMagicType() == MagicType.ClockUp)
            {
                FacilityBlockPos tBlockPos = tMagicBase.GetBlockPos();
                if (tBlockPos.y == pCharaPos.y
               && tBlockPos.x - m_iRangeX <= pCharaPos.x
               && pCharaPos.x <= tBlockPos.x + m_iRangeX)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public override void SetEffectPosition(Vector3 pos)
    {
        m_pEffBaseClass.SetPosition(pos);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
