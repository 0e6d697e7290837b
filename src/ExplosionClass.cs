/*
 * Runs a staggered row of five blasts centred on the cast block, each damaging enemies on its own
 * block. InitAttack builds one ExplosionInfo per blast with its own countdown. Every Process call
 * ticks them all, starting a blast's effect when its count reaches zero, dealing damage fifteen
 * ticks later and releasing its effect once it has finished. The first blast also starts the sound
 * and a centre effect, which is torn down when all five report finished and m_bAllEnd is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 爆発クラス
/// </summary>
public class ExplosionClass : MagicBaseClass
{

    MapManager m_pMapManager;

    CharacterManager m_pCharaMAnager;

    List<ExplosionInfo> m_pEffectList;



    /// <summary>
    /// Must match the number of blasts InitAttack adds, since the magic ends only when this many
    /// report finished in one call.
    /// </summary>
    int m_iMaxBomNum = 5;

    int m_iFrame;

    EffectBaseClass m_pCenterExplosion = null;



    public ExplosionClass()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void InitAttack(MonoBehaviour obj)
    {
        int i, tarR;
        ExplosionInfo expInfo;

        FacilityBlockPos vPos;

        bool isHitAtk = false;
        m_pEffectList = new List<ExplosionInfo>();
        m_pMapManager = MapManager.Instance;
        m_pCharaMAnager = CharacterManager.Instance;

        int[] tarList = { 0, 1, 2 };

        // Offsets and start times: i=0 gives x+0 at 1; i=1 gives x+1 at 7 and x-1 at 8; i=2 gives
        // x+2 at 13 and x-2 at 15, so the blasts spread outward from the centre, five in all.
        for (i = 0; i < 3; ++i)
        {
            expInfo = new ExplosionInfo();
            expInfo.Initialize(i * 6 + 1, new FacilityBlockPos(m_sBlockPos.x + tarList[i], m_sBlockPos.y));
            m_pEffectList.Add(expInfo);

            if (i != 0)
            {
                expInfo = new ExplosionInfo();
                expInfo.Initialize(i * 7 + 1, new FacilityBlockPos(m_sBlockPos.x - tarList[i], m_sBlockPos.y));
                m_pEffectList.Add(expInfo);
            }
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public override void Process()
    {
        int i;
        // Recounted from zero every call; a finished blast keeps reporting finished, so the count
        // climbs to five and stays there.
        int iBomNum = 0;

        for (i = 0; i < m_pEffectList.Count; ++i)
        {
            ExplosionInfo tExpInfo = m_pEffectList[i];
            tExpInfo.Process();

            if (tExpInfo.IsEffectEnd())
            {
                iBomNum++;
                // ReleaseEffect clears the stored effect, so this release happens once per blast
                // even though IsEffectEnd stays true afterward.
                if (tExpInfo.GetEffect())
                {
                    tExpInfo.ReleaseEffect();
                }
            }
            else
            {
                if (tExpInfo.IsStartTime())
                {
                    Vector3 vEffPos = m_pMapManager.GetBlockPoint2WorldPos(tExpInfo.GetBlockPos());

                    EffectBaseClass pEffClass = EffectManager.Instance.CreateEffect(EffectType.MagicExplosion, vEffPos, false, false);
                    tExpInfo.SetEffect(pEffClass);
                    // The centre effect and sound start with the first blast (index 0), which
                    // is the only one that starts them.
                    if(i == 0)
                    {
                        SoundManager.Instance.PlaySE(SE_LIST.EFFECT_FIRE);
                        m_pCenterExplosion = EffectManager.Instance.CreateEffect(EffectType.MagicExplosionCenter, GetPosition(), false, true);
                    }
                }
                else if (tExpInfo.IsAttackEventTime())
                {
                    // Damage lands on the tick where the countdown reaches -15; this branch sits
                    // under the not-finished case, so it runs only while the blast has not yet
                    // reported finished.
                    FacilityBlockPos dPos = tExpInfo.GetBlockPos();

                    int tCount = m_pMapManager.GetFacilityCount(FacilityType.None);
                    int tCharaCount = m_pCharaMAnager.GetCharaCount(CharacterType.CHR_NONE);


                    for (int j = 0; j < tCount; ++j)
                    {
                        FacilityBaseClass pObj = m_pMapManager.GetFacilityData(j);
                        FacilityBlockPos tPos = pObj.GetBlockPos();
                        int tBlockSize = pObj.GetBlockSize();

                        if(pObj.IsDead())
                        {//死亡時、処理スキップ
                            continue;
                        }

                        if (pObj.GetCharacterMode() == m_eCharaMode)
                        {//攻撃モードが同じ時
                            continue;
                        }

                        // Start facilities and StaircaseR are never damaged.
                        if (pObj.GetFacilityType() == FacilityType.FacilityStart || pObj.GetFacilityType() == FacilityType.StaircaseR)
                        {
                            continue;
                        }

                        if (GetHitCheck(dPos, tPos, tBlockSize))
                        {
                            // Facilities take the damage and GetResource is then called with the
                            // same amount.
                            pObj.AddDamage(GetAddDamage(), true ,null);
                            pObj.GetResource(GetAddDamage());
                        }
                    }

                    for (int j = 0; j < tCharaCount; ++j)
                    {
                        CharaBaseClass pObj = m_pCharaMAnager.GetChara(CharacterType.CHR_NONE, j);
                        FacilityBlockPos tPos = pObj.GetBlockPos();
                        // Characters count as one block wide for the hit test.
                        int tBlockSize = 1;

                        if (pObj.IsDead())
                        {//死亡時、処理スキップ
                            continue;
                        }

                        if (pObj.GetCharacterMode() == m_eCharaMode)
                        {//攻撃モードが同じ時
                            continue;
                        }

                        // Characters off the ground are skipped, so a blast hits only those
                        // standing on its row.
                        if (!pObj.IsOnGround())
                        {
                            continue;
                        }

                        if (GetHitCheck(dPos, tPos, tBlockSize))
                        {
                            pObj.AddDamage(GetAddDamage(), true,null);
                        }
                    }
                }
            }
        }

        if (iBomNum >= m_iMaxBomNum)
        {
            m_bAllEnd = true;

            // Unity's object truth test is used here, so a centre effect already destroyed
            // elsewhere is skipped.
            if (m_pCenterExplosion)
            {
                EffectManager.Instance.ReleaseEffect(m_pCenterExplosion, false);

                if (m_pCenterExplosion.gameObject)
                {
                    Destroy(m_pCenterExplosion.gameObject);
                }
            }
            m_pCenterExplosion = null;
        }

        _Update();
    }

    /// <summary>
    /// True when eBlockPos is on the target's row and inside its width counted from its block x: a
    /// target at x=4 with size 3 covers x 4, 5 and 6.
    /// </summary>
    public bool GetHitCheck(FacilityBlockPos eBlockPos, FacilityBlockPos tBlockPos, int tBlockSize)
    {
        if (tBlockPos.y == eBlockPos.y
            && tBlockPos.x <= eBlockPos.x
            && eBlockPos.x < tBlockPos.x + tBlockSize)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Countdown state for one blast: iTime falls by one per Process, the effect starts at 0,
    /// damage comes at iAttackEventTime, and the blast is finished from -2 onward once its effect
    /// has ended or was never made.
    /// </summary>
    private class ExplosionInfo
    {
        private int iTime;

        private int iAttackEventTime = -15;

        private FacilityBlockPos blockPos;

        private EffectBaseClass pEffClass;

        public ExplosionInfo()
        {
        }

        public void Initialize(int time, FacilityBlockPos vPos)
        {
            iTime = time;
            blockPos = vPos;
        }

        public void Process()
        {
            iTime--;
        }

        public bool IsStartTime()
        {
            return iTime == 0;
        }

        public bool IsAttackEventTime()
        {
            return iTime == iAttackEventTime;
        }

        public bool IsEffectEnd()
        {
            // The start tick and the tick after it are never counted as finished.
            if (iTime >= -1)
            {
                return false;
            }

            if (pEffClass == null)
            {
                return true;
            }

            return pEffClass.IsEnd();
        }

        public void ReleaseEffect()
        {
            // Releases from the manager, destroys the GameObject, then clears the field so
            // GetEffect reports nothing and the release is not repeated.
            EffectManager.Instance.ReleaseEffect(pEffClass, false);
            Destroy(pEffClass.gameObject);
            pEffClass = null;
        }

        public FacilityBlockPos GetBlockPos()
        {
            return blockPos;
        }

        public void SetEffect(EffectBaseClass baseClass)
        {
            pEffClass = baseClass;
        }

        public EffectBaseClass GetEffect()
        {
            return pEffClass;
        }
    }
}
