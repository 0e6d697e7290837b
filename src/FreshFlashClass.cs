/*
 * Heals allied characters standing near the cast point once a second for a fixed time. The first
 * Process call drops the cast point to the floor row and creates the aura. Later calls count
 * frames, heal by Power every 30th frame those characters of this magic's mode within two columns
 * on that row, and end the magic after PramA seconds.
 */
using UnityEngine;

/// <summary>
/// フレッシュフラッシュ
/// </summary>
public class FreshFlashClass : MagicBaseClass
{

    private EffectManager m_pEffectManager;
    private CharacterManager m_pCharacterManager;
    MagicTypeLevelInfo m_pMagicTypeLevelInfo;

    private int m_iFPS;             //1秒間に動く数
    private int m_iFrame;
    private int m_iEndFrame;
    private bool m_bEffct = false;
    EffectBaseClass m_pEffBaseClass;

    public FreshFlashClass()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void InitAttack(MonoBehaviour obj)
    {
        int iLevel;
        MagicManager tMagicManager = MagicManager.Instance;
        m_pEffectManager = EffectManager.Instance;
        m_pCharacterManager = CharacterManager.Instance;
        MagicType tType = MagicType.FreshFlash;
        iLevel = GetLevel();
        MagicTypeInfo tMagicTypeInfo = tMagicManager.GetMagicTypeInfo(tType);
        m_pMagicTypeLevelInfo = tMagicTypeInfo.GetMagicTypeLevelInfo(iLevel);
        m_iFPS = 30;
        // PramA seconds at 30 frames each; with PramA 5 this is 150, and heals land at frames 30,
        // 60, 90, 120 and 150, five in all, since the heal runs before the end check in the same
        // call.
        m_iEndFrame = m_pMagicTypeLevelInfo.GetPramA() * m_iFPS;
        m_iFrame = 0;

    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public override void Process()
    {
        // Must come before the end check, which uses m_pEffBaseClass, created here on the first
        // call.
        SetEffect();
        m_iFrame++;

        if (m_iFrame % (m_iFPS) == 0)
        {
            int num = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);
            for (int i = 0; i < num; i++)
            {
                CharaBaseClass tChara = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);
                FacilityBlockPos tBlocPos = tChara.GetBlockPos();
                if (tChara.IsDead())
                {
                    continue;
                }
                if (tChara.GetCharacterMode() != m_eCharaMode)
                {
                    continue;
                }
                //横２マスのチェック
                if (!CheckPos(tBlocPos))
                {
                    continue;
                }

                // One Heal effect is created per character healed.
                tChara.RecoveryHitPoint(m_pMagicTypeLevelInfo.GetPower());
                m_pEffectManager.CreateEffect(EffectType.Heal, tChara.GetPosition(), true, false);
            }
        }


        if (m_iEndFrame <= m_iFrame)
        {
            m_bAllEnd = true;
            m_pEffBaseClass.SetForceDestroy(true);
        }

        _Update();
    }

    /// <summary>
    /// エフェクト設定
    /// </summary>
    public void SetEffect()
    {
        if (m_bEffct == true)
        {
            return;
        }

        Vector3 vEffectPos;
        FacilityBlockPos blockPos;
        MapManager.Instance.GetWorldPos2BlockPoint(GetPosition(), false, new Vector3(0, 0, 0), out blockPos);
        // Drops to the first solid block below the cast point so the aura sits on the floor row, or to
        // the lowest row when there is none.
        blockPos.y -= 1;
        while (0 < blockPos.y && MapManager.Instance.GetBlockPosToBlockType(blockPos.x, blockPos.y) == FacilityType.None)
        {
            blockPos.y -= 1;
        }
        vEffectPos = MapManager.Instance.GetBlockPoint2WorldPos(blockPos);
        vEffectPos.x = GetPosition().x;
        SetPosition(vEffectPos);
        // CheckPos measures against this floor row, not the original cast height.
        SetBlockPos(blockPos);
        m_bEffct = true;
        m_pEffBaseClass = m_pEffectManager.CreateEffect(EffectType.MagicFresh, vEffectPos, false, false);

    }

    /// <summary>
    /// 横２マスのチェック
    /// </summary>
    public bool CheckPos(FacilityBlockPos charaBlockPos)
    {
        // Covers five columns: a cast at x=10 heals on x 8 to 12.
        int MAX_WIDTH = 2;

        if (m_sBlockPos.y == charaBlockPos.y
            && m_sBlockPos.x - MAX_WIDTH <= charaBlockPos.x
            && charaBlockPos.x <= m_sBlockPos.x + MAX_WIDTH)
        {
            return true;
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
