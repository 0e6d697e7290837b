/*
 * Tracks how many of each magic type are in production and turns production times into countdown
 * text. MagicProductionInfo holds one type's count, its running peak, its last update and
 * completion times and a sort index. MagicProductionData keeps a list of them with lookup by
 * position, by reference and by type, and ProductionMagicInfoComparer orders that list by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicProductionInfo
{
    //生産
    private int m_iIndex = 0;
    /// <summary>
    /// Current count; it can fall below the peak kept in m_iMaxCapacityNum.
    /// </summary>
    public int m_iCapacityNum;
    public MagicType m_eType;
    public DateTime m_tLastUpdateTime;
    public DateTime m_tComplleteTime;

    /// <summary>
    /// Peak count: set by the three-argument Initialize and raised by AddCapacityNum, never lowered
    /// by SubCapacityNum.
    /// </summary>
    private int m_iMaxCapacityNum = 0;

    public MagicProductionInfo()
    {
    }

    /// <summary>
    /// Sets only the type; count, peak and times keep their defaults.
    /// </summary>
    public void Initialize(MagicType eType)
    {
        m_eType = eType;
    }

    public void Initialize(int iNum, MagicType eType, DateTime tTime)
    {
        m_iCapacityNum = iNum;
        m_iMaxCapacityNum = iNum;
        m_eType = eType;
        m_tLastUpdateTime = tTime;
    }

    /// <summary>
    /// インデックス設定
    /// </summary>
    public void SetIndex(int iIndex)
    {
        m_iIndex = iIndex;
    }

    /// <summary>
    /// インデックス取得
    /// </summary>
    public int GetIndex()
    {
        return m_iIndex;
    }

    public MagicType GetMagicType()
    {
        return m_eType;
    }

    /// <summary>
    /// 生産数を取得
    /// </summary>
    public int GetCapacityNum()
    {
        return m_iCapacityNum;
    }

    /// <summary>
    /// 最大生産数を取得
    /// </summary>
    public int GetMaxCapacityNum()
    {
        return m_iMaxCapacityNum;
    }

    /// <summary>
    /// 生産数を加算
    /// </summary>
    public void AddCapacityNum(int num)
    {
        m_iCapacityNum += num;
        // Peak example: count 3 and peak 3, adding 2 gives 5 and 5; subtracting 4 and then adding
        // 1 gives count 2 with the peak still 5.
        m_iMaxCapacityNum = Mathf.Max(m_iMaxCapacityNum, m_iCapacityNum);
    }

    /// <summary>
    /// 生産数を減算
    /// </summary>
    public void SubCapacityNum(int num)
    {
        // With the count at or below zero, both time strings return empty.
        m_iCapacityNum -= num;
    }

    /// <summary>
    /// 時刻を設定
    /// </summary>
    public void SetLastUpdateTime(DateTime tTime)
    {
        m_tLastUpdateTime = tTime;
    }

    /// <summary>
    /// 時刻を取得
    /// </summary>
    public DateTime GetLastUpdateTime()
    {
        return m_tLastUpdateTime;
    }

    /// <summary>
    /// 完成時間を設定
    /// </summary>
    public void SetCompleteTime(DateTime tTime)
    {
        m_tComplleteTime = tTime;
    }

    /// <summary>
    /// 完成時間を取得
    /// </summary>
    public DateTime GetCompleteTime()
    {
        return m_tComplleteTime;
    }

    /// <summary>
    /// 完成までの残り時間を返還
    /// </summary>
    public string GetLastUpdateTimeString()
    {
        string tStr = string.Empty;
        // Empty when nothing is in production or when the completion time is now or past.
        if (m_iCapacityNum > 0)
        {
            DateTime tNow = GlobalVariable.Instance.GetNowTime();
            TimeSpan tTime = m_tComplleteTime.Subtract(tNow);
            if (tTime.Ticks > 0)
            {
                // The span's ticks become a DateTime counted from its zero point, so its hour,
                // minute and second fields read the span: 1h 5m 3s shows 01:05:03 and 4m 30s shows
                // 04:30.
                DateTime tDateTime = new DateTime(tTime.Ticks);
                string tsStr = "HH:mm:ss";
                if (tDateTime.Hour == 0)
                {
                    tsStr = "mm:ss";
                }

                tStr = tDateTime.ToString(tsStr);
            }
        }

        return tStr;
    }

    public string GetCreateTimeString()
    {
        string tStr = string.Empty;
        if (m_iCapacityNum > 0)
        {
            // Uses the production time for the type's current magic level, not the time remaining.
            int lv = MagicManager.Instance.GetMagicLevel(m_eType);
            MagicTypeInfo tMagicInfo = MagicManager.Instance.GetMagicTypeInfo(m_eType);
            MagicTypeLevelInfo tLevel = tMagicInfo.GetMagicTypeLevelInfo(lv);

            TimeSpan tTime = new TimeSpan(0);
            DateTime tDateTime = new DateTime(tLevel.GetTime().Ticks);

            string tsStr = "HH:mm:ss";
            if (tDateTime.Hour == 0)
            {
                tsStr = "mm:ss";
            }
            tStr = tDateTime.ToString(tsStr);
        }

        return tStr;
    }

}

public class MagicProductionData
{

    public List<MagicProductionInfo> m_pProductionMagic;

    public MagicProductionData()
    {
        m_pProductionMagic = new List<MagicProductionInfo>();
    }

    /// <summary>
    /// The duplicate check is by reference: adding an object already listed returns it without a
    /// second entry, while a different object of the same type is still added.
    /// </summary>
    public MagicProductionInfo AddEmployMagic(MagicProductionInfo magicInfo)
    {
        MagicProductionInfo tUnit = null;
        // 重複チェック
        tUnit = GetProductionMagic(magicInfo);
        if (tUnit != null)
        {
            return tUnit;
        }

        m_pProductionMagic.Add(magicInfo);
        return magicInfo;
    }

    public int GetMagicProductionCount()
    {
        return m_pProductionMagic.Count;
    }

    public void EraseProductionUnit(MagicProductionInfo pItem)
    {
        int pos = m_pProductionMagic.IndexOf(pItem);
        if (pos >= 0)
        {
            m_pProductionMagic.RemoveAt(pos);
        }
    }

    public MagicProductionInfo GetProductionMagic(int index)
    {
        // An out-of-range index gives null rather than an exception.
        if (index < 0 || index >= GetMagicProductionCount())
        {
            return null;
        }

        return m_pProductionMagic[index];
    }

    public MagicProductionInfo GetProductionMagic(MagicProductionInfo magicInfo)
    {
        int tUnitMax = GetMagicProductionCount();
        for (int i = 0; i < tUnitMax; ++i)
        {
            MagicProductionInfo tUnit = GetProductionMagic(i);
            if (magicInfo == tUnit)
            {
                return tUnit;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first entry of the type in list order, or null.
    /// </summary>
    public MagicProductionInfo GetProductionUnit(MagicType eType)
    {
        int tUnitMax = GetMagicProductionCount();
        MagicProductionInfo tUnit = null;
        for (int i = 0; i < tUnitMax; ++i)
        {
            tUnit = GetProductionMagic(i);
            if (tUnit.GetMagicType() == eType)
            {
                return tUnit;
            }

        }
        return null;
    }



    /// <summary>
    /// List.Sort is not stable, so entries sharing an index may change order.
    /// </summary>
    public void SortProductionMagicList()
    {
        ProductionMagicInfoComparer tComparer = new ProductionMagicInfoComparer();
		
		m_pProductionMagic.Sort(tComparer);
    }

    public void ClearProductionMagicList()
    {
        m_pProductionMagic.Clear();
    }

}

public class ProductionMagicInfoComparer : IComparer<MagicProductionInfo>
{
    public ProductionMagicInfoComparer()
    {
    }

    /// <summary>
    /// Null sorts before any entry; otherwise entries go in ascending GetIndex order.
    /// </summary>
    public int Compare(MagicProductionInfo x, MagicProductionInfo y)
    {
        if (x == null && y == null)
        {
            return 0;
        }

        if (x == null)
        {
            return -1;
        }
        if (y == null)
        {
            return 1;
        }

        // インデックス順
        if (x.GetIndex() < y.GetIndex())
        {
            return -1;
        }

        if (x.GetIndex() > y.GetIndex())
        {
            return 1;
        }

        return 0;
    }
}
