using UnityEngine;

/// <summary>
/// 魔法データクラス
/// </summary>
public class MagicInfo
{
    public MagicType m_eMagicType;
    public int m_iNum;
    /// <summary>
    /// This is the index into an external array. It is set separately from the type/count overload
    /// of Initialize.
    /// </summary>
    private int m_iIndex;       // 外部の配列格納場所.
    private int m_iMaxNum;      // この魔法の最大数.

    public MagicInfo()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="index">インデックス</param>
    public void Initialize(int index)
    {
        m_iIndex = index;
    }

    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="eMagicType">種類</param>
    /// <param name="iNum">個数</param>
    public void Initialize(MagicType eMagicType, int iNum)
    {
        // The cap is set to the same count, so a new entry starts full.
        m_eMagicType = eMagicType;
        m_iNum = iNum;
        // MAXとして自身の数を格納しておく.
        m_iMaxNum = iNum;
    }

    /// <summary>
    /// 現在の所持数を魔法のMAX所持数に反映させます.
    /// </summary>
    public void SetMaxCapacity()
    {
        // The current count becomes the cap, so any earlier higher cap is lost.
        m_iMaxNum = m_iNum;
    }

    /// <summary>
    /// 魔法の種類を返却.
    /// 戻り値	MagicType	返却する魔法の種類.
    /// </summary>
    public MagicType GetMagicType()
    {
        return m_eMagicType;
    }

    /// <summary>
    /// 魔法の個数を返却.
    /// 戻り値	int	返却する魔法の個数.
    /// </summary>
    public int GetCapacityNum()
    {
        return m_iNum;
    }

    /// <summary>
    /// この魔法を持てる最大の数を返却.
    /// 戻り値	int	返却する魔法の個数.
    /// </summary>
    public int GetMaxCapacityNum()
    {
        return m_iMaxNum;
    }

    /// <summary>
    /// 魔法の個数をセット.
    /// 引数	int	セットしたい魔法の個数.
    /// </summary>
    public void SetCapacityNum(int iVal)
    {
        // Setting or adding a count also resets the cap to the new count, so the cap follows
        // increases and decreases made here.
        m_iNum = iVal;
        m_iMaxNum = m_iNum;
    }

    /// <summary>
    /// 魔法の個数をセット.
    /// 引数	int	追加したい魔法の個数.
    /// </summary>
    public void AddCapacityNum(int iVal)
    {
        m_iNum += iVal;
        m_iMaxNum = m_iNum;
    }

    /// <summary>
    /// 魔法の個数をセット.
    /// 引数	int	引きたい魔法の個数.
    /// </summary>
    public void SubCapacityNum(int iVal)
    {
        // Subtracting leaves the cap unchanged, so after a subtraction m_iNum is below m_iMaxNum.
        // Nothing here stops the count going negative.
        m_iNum -= iVal;
    }

    /// <summary>
    /// インデックスをセット.
    /// 引数	int	セットしたいインデックス.
    /// </summary>
    public void SetIndex(int iVal)
    {
        m_iIndex = iVal;
    }

    /// <summary>
    /// インデックスを取得します.
    /// 戻り値	int	インデックス.
    /// </summary>
    public int GetIndex()
    {
        return m_iIndex;
    }
}
