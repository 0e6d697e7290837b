/*
 * Tracks one cast magic through two phases driven by repeated Process calls. First the entry
 * effect is kept for a fixed count, and then the magic itself runs until it reports that it has
 * ended. MagicManager creates one of these per cast and calls Process on every update, and this
 * object queues its own removal back to MagicManager.
 */
using UnityEngine;

/// <summary>
/// 魔法の発動しているエフェクトの情報.
/// </summary>
public class MagicExecInfo
{
    private MagicBaseClass m_pMagic;
    private EffectBaseClass m_pFirstEffect;
    private int m_iFirstEffectCount;

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public MagicExecInfo()
    {
        m_pMagic = null;
        m_pFirstEffect = null;
    }

    /// <summary>
    /// 魔法情報の初期化.
    /// </summary>
    public void InitMagicInfo(MagicBaseClass pMagic, EffectBaseClass pEffect)
    {
        m_pMagic = pMagic;
        m_pFirstEffect = pEffect;
        // 入口側の演出の経過時間を格納します.
        m_iFirstEffectCount = 45;
    }

    /// <summary>
    /// 魔法の取得.
    /// </summary>
    public MagicBaseClass GetMagicBaseClass()
    {
        return m_pMagic;
    }

    /// <summary>
    /// 入口側の演出の取得.
    /// </summary>
    public EffectBaseClass GetFirstEffect()
    {
        return m_pFirstEffect;
    }

    /// <summary>
    /// 更新.
    /// </summary>
    public void Process()
    {
        // The counter starts at 45 in InitMagicInfo, so the entry effect is torn down and
        // StartAction runs on the 45th Process call; InitMagicInfo must run before the first
        // Process.
        if (m_iFirstEffectCount > 0)
        {
            // エフェクトの時間を減らす.
            if (--m_iFirstEffectCount == 0)
            {
                // 入口側のエフェクトはここで殺す.
                EffectManager.Instance.ReleaseEffect(m_pFirstEffect);
                if (m_pFirstEffect.gameObject != null)
                {
                    MonoBehaviour.Destroy(m_pFirstEffect.gameObject);
                }
                m_pFirstEffect = null;

                // 出口側を開始.
                m_pMagic.StartAction();
            }
        }
        else if (m_pMagic)
        {
            // 出口側の処理.
            m_pMagic.Process();
            // Removal is only queued here, and MagicManager drops this entry after its update
            // loop, so its list is not changed while it is being iterated.
            if (m_pMagic.IsEnd())
            {
                // 発射したものが見えなくなったら廃棄.
                MagicManager.Instance.ReleaseMagic(this);
                MonoBehaviour.Destroy(m_pMagic.gameObject);
                m_pMagic = null;
            }
        }
    }
}
