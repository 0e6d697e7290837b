/*
 * Sets up a rolling-attack effect that carries the damage itself, and exposes level values for
 * other code to read. InitAttack creates the effect and hands it this magic, its damage and its
 * character mode. Process only runs the base update, and the magic ends when MagicDestroy is
 * called.
 */
using UnityEngine;

/// <summary>
/// ローリングアタッククラス
/// </summary>
public class RollingClass : MagicBaseClass
{
    private EffectManager m_pEffectManager;

    private int m_iFPS; //1秒間に動く数

    MagicTypeLevelInfo m_pMagicTypeLevelInfo;


    EffectBaseClass m_pEffectBaseClass;

    public RollingClass()
	{
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void InitAttack(MonoBehaviour obj)
    {
        string tNumber;
        MagicManager tMagicManager = MagicManager.Instance;
        m_pEffectManager = EffectManager.Instance;
        MagicType tType = MagicType.Rolling;
        m_iLevel = GetLevel();
        MagicTypeInfo tMagicTypeInfo = tMagicManager.GetMagicTypeInfo(tType);
        m_pMagicTypeLevelInfo = tMagicTypeInfo.GetMagicTypeLevelInfo(m_iLevel);
        m_iFPS = 30;

        // Picks the effect variant by level band: with RankMax 20, index is 4, so levels 1 to 3
        // give 01, 4 to 7 give 02 and 8 to 11 give 03.
        int index = tMagicTypeInfo.GetRankMax() / 5;
        tNumber = ((m_iLevel + index) / index).ToString("d2");
        m_pEffectBaseClass = m_pEffectManager.CreateEffect(EffectType.MagicRolling, GetPosition(), false, false, tNumber);
        m_pEffectBaseClass.InitAttack(this);
        m_pEffectBaseClass.SetAddDamage(GetAddDamage());

        m_pEffectBaseClass.SetCharacterMode(m_eCharaMode);
    }

    public override void SetEffectPosition(Vector3 pos)
    {
        // Keeps the effect's own x and takes only y from pos.
        Vector3 tPos =  m_pEffectBaseClass.GetPosition();
        tPos.y = pos.y;
        m_pEffectBaseClass.SetPosition(tPos);
    }
    /// <summary>
    /// 更新処理
    /// </summary>
    public override void Process()
    {
        _Update();
    }

    /// <summary>
    /// マジックを破棄する
    /// </summary>
    public void MagicDestroy()
    {
        m_bAllEnd = true;
    }

    /// <summary>
    /// 延長処理フレームを返還
    /// </summary>
    public int GetExFrame()
    {
        // PramA seconds at 30 frames each, e.g. PramA 4 gives 120.
        return m_pMagicTypeLevelInfo.GetPramA() * m_iFPS;
    }

    /// <summary>
    /// 最大動物上限上昇
    /// </summary>
    public int GetUnitMax()
    {
        return m_pMagicTypeLevelInfo.GetPramB();
    }

    /// <summary>
    /// 更新キャラの最大値
    /// </summary>
    public int GetUnitLevelMax()
    {
        return m_pMagicTypeLevelInfo.GetPramC();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

}
