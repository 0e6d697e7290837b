/// <summary>
/// Per-level values for one character: supply and crystal cost, build time, a second cost and time
/// set kept under the Labo fields, and combat stats. As a struct it is copied on every return from
/// a getter.
/// </summary>
public struct CharaLevelItem
{
    // 物資コストの種類
    public AssetCostKind    m_eCostKind;
    // 物資コストの数
    public int              m_iCostNum;
    // 結晶コストの数
    public int              m_iCrystalNum;
    // 作成時間
    public System.TimeSpan  m_tCreateTime;
    // 物資コストの種類
    public AssetCostKind    m_eLaboCostKind;
    // 物資コストの数
    public int              m_iLaboCostNum;
    // 作成時間
    public System.TimeSpan  m_tLaboCreateTime;
    // HP
    public int              m_iHP;
    // 攻撃力
    public int              m_iAttackPoint;
    // 攻撃速度
    public float            m_fAttackInterval;
    // EXP
    public int              m_iEXP;
    // 攻撃エフェクトタイプ
    public int              m_iEffType;

    /// <summary>
    /// キャラ情報初期化
    /// </summary>
	/// <param name="eCostKind">物資コストの種類</param>
	/// <param name="iCostNum">物資コストの数</param>
	/// <param name="iCrystalNum">結晶コストの数</param>
	/// <param name="tCreateTime">作成時間</param>
	/// <param name="eLaboCostKind">物資コストの種類</param>
	/// <param name="iLaboCostNum">物資コストの数</param>
	/// <param name="tLaboCreateTime">作成時間</param>
	/// <param name="iHP">HP</param>
	/// <param name="iAttackPoint">攻撃力</param>
    /// <param name="fAttackInterval">攻撃速度</param>
    /// <param name="iEffType">攻撃エフェクトタイプ</param>
	/// <returns>void</returns>
    public void Initialize(AssetCostKind eCostKind, int iCostNum, int iCrystalNum, System.TimeSpan tCreateTime,
                           AssetCostKind eLaboCostKind, int iLaboCostNum, System.TimeSpan tLaboCreateTime,
                           int iHP, int iAttackPoint, float fAttackInterval, int iEffType)
    {
        // Only this method writes the fields; a default instance has zero costs, TimeSpan.Zero
        // times and a zero attack interval.
        m_eCostKind = eCostKind;
        m_iCostNum = iCostNum;
        m_iCrystalNum = iCrystalNum;
        m_tCreateTime = tCreateTime;

        // The Labo cost and time are kept apart from the normal cost and time, so callers must
        // pick the pair that matches the kind of build.
        m_eLaboCostKind = eLaboCostKind;
        m_iLaboCostNum = iLaboCostNum;
        m_tLaboCreateTime = tLaboCreateTime;
        m_iHP = iHP;
        m_iAttackPoint = iAttackPoint;
        // Stored in seconds as read; CharaInfo.GetAttackTime multiplies by 30 to turn it into
        // frames.
        m_fAttackInterval = fAttackInterval;
        m_iEffType = iEffType;
    }

    /// <summary>
    /// 移譲物資の種類を取得する
    /// </summary>
    /// <returns>物資の種類</returns>
    public AssetCostKind GetCostKind()
    {
        return m_eCostKind;
    }

    /// <summary>
    /// 移譲物資の数を取得する
    /// </summary>
    /// <returns>物資の個数</returns>
    public int GetCostNum()
    {
        return m_iCostNum;
    }

    /// <summary>
    /// 結晶の数を取得する
    /// </summary>
    /// <returns>結晶の個数</returns>
    public int GetCrystalNum()
    {
        return m_iCrystalNum;
    }

    /// <summary>
    /// 作成時間を取得する
    /// </summary>
    /// <returns>作成時間</returns>
    public System.TimeSpan GetCreateTime()
    {
        return m_tCreateTime;
    }

    /// <summary>
    /// 移譲物資の種類を取得する
    /// </summary>
    /// <returns>物資の種類</returns>
    public AssetCostKind GetLaboCostKind()
    {
        return m_eLaboCostKind;
    }
    
    /// <summary>
    /// 移譲物資の数を取得する
    /// </summary>
    /// <returns>物資の個数</returns>
    public int GetLaboCostNum()
    {
        return m_iLaboCostNum;
    }

    /// <summary>
    /// 作成時間を取得する
    /// </summary>
    /// <returns>作成時間</returns>
    public System.TimeSpan GetLaboCreateTime()
    {
        return m_tLaboCreateTime;
    }

    /// <summary>
    /// HPを取得する
    /// </summary>
    /// <returns>HP</returns>
    public int GetHP()
    {
        return m_iHP;
    }

    /// <summary>
    /// 攻撃力を取得する
    /// </summary>
    /// <returns>攻撃力</returns>
    public int GetAttackPoint()
    {
        return m_iAttackPoint;
    }

    /// <summary>
    /// 攻撃速度を取得する
    /// </summary>
    /// <returns>攻撃速度</returns>
    public float GetAttackInterval()
    {
        return m_fAttackInterval;
    }

    /// <summary>
    /// 攻撃エフェクトタイプを取得
    /// </summary>
    /// <returns>攻撃エフェクトタイプ</returns>
    public int GetEffectType()
    {
        return m_iEffType;
    }
}
