/*
 * Fires a straight shot from 6 units above its spawn point toward the vertical middle of a target
 * character, then damages every live opposing character in a three-block strip. InitAttack must
 * run first: it records the end point, end block, unit direction and hit frame. _Proc steps the
 * shot, and on the hit frame it deals damage through CheckPos, spawns the impact effect and flags
 * itself for destruction.
 */
using UnityEngine;

/// <summary>
/// 目標に向かって飛び、着弾点周辺の敵にダメージを与えるエフェクト
/// </summary>
public class EffMagicShooterClass : EffectBaseClass
{
    private CharaBaseClass m_pCharaBaseClass;
    private CharacterManager m_pCharacterManager;
    private ModelBase m_pModelBaseClass;

    private Vector3 m_vModelSize;
    private Vector3 m_vStartPos;
    private Vector3 m_vEndPos;
    private Vector3 m_vNormal = new Vector3();

    private FacilityBlockPos m_pEndBlockPos;

    private int m_iFrame;
    private int m_iHitFrame;

    private float m_fArrowLength;

    public EffMagicShooterClass()
    {
    }

    /// <summary>
    /// 攻撃に必要な情報を初期化
    /// </summary>
    /// <param name="obj">攻撃対象がObjの場合</param>
    public override void InitAttack(MonoBehaviour obj)
    {
        this.m_pCharaBaseClass = (CharaBaseClass)obj;
        this.m_pCharacterManager = CharacterManager.Instance;

        // The same object is used as both character and model, so the target must be a
        // CharaBaseClass.
        this.m_pModelBaseClass = (ModelBase)obj;
        this.m_vStartPos = this.GetPosition();

        this.m_vEndPos = this.m_pCharaBaseClass.GetPosition();
        // The end block is taken from the target's base position before the half-height lift, and
        // is then moved to row y - 1.
        MapManager.Instance.GetWorldPos2BlockPoint(m_vEndPos, false, new Vector3(), out this.m_pEndBlockPos);

        this.m_vStartPos.y += 6f;

        this.SetPosition(this.m_vStartPos);

        this.m_vModelSize = this.m_pModelBaseClass.GetModelSize();
        this.m_vEndPos.y += this.m_vModelSize.y / 2;

        this.m_pEndBlockPos.y -= 1;

        float rot = Mathf.Atan2(
                (this.m_vEndPos.y - this.m_vStartPos.y),
                (this.m_vEndPos.x - this.m_vStartPos.x)
                );

        this.m_vNormal.y = Mathf.Sin(rot);
        this.m_vNormal.x = Mathf.Cos(rot);

        float difX = Mathf.Abs(this.m_vEndPos.x - this.m_vStartPos.x);
        float difY = Mathf.Abs(this.m_vEndPos.y - this.m_vStartPos.y);
        this.m_fArrowLength = difX * difX + difY * difY;
        this.m_fArrowLength = Mathf.Sqrt(this.m_fArrowLength);

        // Distance over speed, truncated. Start (0,6) and end (30,46) give 50, so at speed 5 the
        // hit comes after 10 frames of one speed step each, ending at about the end point.
        this.m_iHitFrame = (int)(this.m_fArrowLength / this.m_fSpeed);
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected override void _Proc()
    {
        this.m_iFrame++;
        Vector3 pos = this.GetPosition();
        pos += this.m_vNormal * this.m_fSpeed;

        this.SetPosition(pos);

        // The counter is raised first, so the hit runs on the m_iHitFrame-th call. Characters
        // sharing this effect's mode are skipped.
        if (this.m_iHitFrame <= this.m_iFrame)
        {
            //-------------------
            // 範囲内の敵検索
            //-------------------
            int iCount = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);
            CharaBaseClass targetChara;
            FacilityBlockPos targetBlockPos;
            for (int i = 0; i < iCount; i++)
            {
                targetChara = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);
                targetBlockPos = targetChara.GetBlockPos();

                if (targetChara.IsDead())
                {
                    continue;
                }

                if (targetChara.GetCharacterMode() == m_eCharaMode)
                {
                    continue;
                }

                if (!CheckPos(targetBlockPos))
                {
                    continue;
                }

                // Every qualifying character takes the full damage, with no falloff.
                targetChara.AddDamage(GetAddDamage(), true, null, false);
            }

            // 爆発エフェクト
            EffectManager.Instance.CreateEffect(
                EffectType.MagicThunder00,
                m_vEndPos,
                true,
                false,
                "04"
                );

            // 音再生
            SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SHOOT, false);

            m_bForceDestroy = true;
        }
    }

    /// <summary>
    /// 当たり判定
    /// </summary>
    /// <param name="vBlockPos"></param>
    /// <returns></returns>
    public bool CheckPos(FacilityBlockPos vBlockPos)
    {
        int iX, iY, iCount;
        //  UnitPosは足元から既定の位置X
        //  生成する左の座標を求めたいから
        iCount = m_pEndBlockPos.x - 1;

        // Tests the end block and its left and right neighbours on one row, so end block x 7
        // covers 6, 7 and 8.
        for (int i = 0; i < 3; i++)
        {
            iX = iCount + i;
            FacilityBlockPos vPos = new FacilityBlockPos(iX, m_pEndBlockPos.y);

            if (vBlockPos == vPos)
            {
                return true;
            }
        }

        return false;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
