using UnityEngine;

/// <summary>
/// 魔法のレベルの情報格納.
/// </summary>
public class MagicTypeLevelInfo
{
    /// <summary>
    /// The values are filled in only through Initialize. A default-constructed instance, which
    /// GetMagicTypeLevelInfo returns for an out-of-range level, holds zeros and None.
    /// </summary>
    private int m_iMana;                // 必要なマナ.
    private System.TimeSpan m_tTime;    // 必要な時間
    private AssetCostKind m_eCostType;      // 必要とするリソースの種類
    private int m_iCostNum;             // 必要とするリソースの数
    private System.TimeSpan m_tDeveTime;// 魔法をアップグレードするに当たって必要な時間
    private int m_iCrystal;             // アップグレードに必要なガーネストン数
    private int m_iPower;               // 実行効果（ダメージ量）

    // イベントで設定する魔法の特殊効果.
    private int m_iPramA;
    private int m_iPramB;
    private int m_iPramC;
    private float m_fPramD;

    public MagicTypeLevelInfo()
    {
        
    }
    
    /// <summary>
    /// 初期化する.
    /// </summary>
    public void Initialize(int iMana, System.TimeSpan tTime, AssetCostKind eType, int iCostNum, 
                           System.TimeSpan tDeveTime, int iCrystal, int iPower, int iPramA, int iPramB, int iPramC, float fPramD)
    {
        m_iMana = iMana; m_tTime = tTime; m_eCostType = eType;
        m_iCostNum = iCostNum; m_tDeveTime = tDeveTime; m_iCrystal = iCrystal;
        m_iPower = iPower; m_iPramA = iPramA; m_iPramB = iPramB; m_iPramC = iPramC; m_fPramD = fPramD;
    }

    /// <summary>
    /// 魔法で必要とするマナ量を入手
    /// </summary>
    /// <returns>
    /// 必要とするマナ量.
    /// </returns>
    public int GetMana()
    {
        return m_iMana;
    }

    /// <summary>
    /// 必要時間の入手
    /// </summary>
    /// <returns>
    /// 必要時間.
    /// </returns>
    public System.TimeSpan GetTime()
    {
        return m_tTime;
    }

    /// <summary>
    /// 魔法を実行するために必要とする対価の入手
    /// </summary>
    /// <returns>
    /// 対価の種類
    /// </returns>
    public AssetCostKind GetCostType()
    {
        return m_eCostType;
    }

    /// <summary>
    /// 魔法を実行するために必要とする対価の個数の入手
    /// </summary>
    /// <returns>
    /// 対価の個数
    /// </returns>
    public int GetCostNum()
    {
        return m_iCostNum;
    }

    /// <summary>
    /// 魔法のアップグレードに必要とする時間の入手
    /// </summary>
    /// <returns>
    /// 魔法のアップグレードに必要とする時間
    /// </returns>
    public System.TimeSpan GetDevelopTime()
    {
        return m_tDeveTime;
    }
    
    /// <summary>
    /// 魔法のアップグレードに必要とするガーネストンの入手
    /// </summary>
    /// <returns>
    /// 必要とするガーネストン
    /// </returns>
    public int GetCrystal()
    {
        return m_iCrystal;
    }

    /// <summary>
    /// 魔法のダメージ量の入手
    /// </summary>
    /// <returns>
    /// 魔法のダメージ量.
    /// </returns>
    public int GetPower()
    {
        return m_iPower;
    }

    /// <summary>
    /// 魔法の特殊効果Aの入手
    /// </summary>
    /// <returns>
    /// 効果量　または　効果時間.
    /// </returns>
    public int GetPramA()
    {
        return m_iPramA;
    }

    /// <summary>
    /// 魔法の特殊効果Bの入手
    /// </summary>
    /// <returns>
    /// 効果量　または　効果時間.
    /// </returns>
    public int GetPramB()
    {
        return m_iPramB;
    }

    /// <summary>
    /// 魔法の特殊効果Cの入手
    /// </summary>
    /// <returns>
    /// 効果量　または　効果時間.
    /// </returns>
    public int GetPramC()
    {
        return m_iPramC;
    }

    /// <summary>
    /// 魔法の特殊効果Dの入手
    /// </summary>
    /// <returns>
    /// 効果量　または　効果時間.
    /// </returns>
    public float GetPramD()
    {
        return m_fPramD;
    }
}
