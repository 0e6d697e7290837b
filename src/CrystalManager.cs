/*
 * Turns a remaining time or an asset amount into a crystal price by straight-line interpolation
 * between fixed table points. It also stores the last crystal price and payment kind for later
 * payment. The time price rounds down and starts at 0 for times already reached; the asset price
 * rounds up and is multiplied by 40 for Resource costs. GetCrystalToCompTime measures time from
 * the game's current time to a finish time.
 */
using UnityEngine;
using System;

public class CrystalManager
{
    private AssetCostKind m_eLastCost;    //最後に使ったリソース

    /// <summary>
    /// Stored in seconds despite the name: 300 is the same five minutes as SetParam's default.
    /// </summary>
    private int   m_iMinute = 300;
    private int   m_iPlusCrystal = 1;

    private int m_iLastCrystal = 1; // 最後に使用したクリスタル数


    /// <summary>
    /// 初期化
    /// </summary>
    public void Initalize()
    {
        m_iMinute = 300;
        m_iPlusCrystal = 1;

        m_iLastCrystal = 1;
    }

    /// <summary>
    /// どれくらいの時間で
    /// どのクリスタルを足すかを設定
    /// </summary>
    /// <param name="iMinute">分単位</param>
    /// <param name="iPlusCrystal"></param>
    public void SetParam(int iMinute = 5, int iPlusCrystal = 1)
    {
        // 渡された時間は分単位なので、秒に直す
        m_iMinute        = iMinute * 60;
        m_iPlusCrystal   = iPlusCrystal;
        // Setting the parameters also resets the stored last price to the per-interval amount.
        m_iLastCrystal = m_iPlusCrystal;
    }

    /*---------------------------------------------------------------------
                所定日時までに必要なクリスタル数
                引数：目標日時
                戻値：クリスタル
    ---------------------------------------------------------------------*/
    public int GetCrystal(TimeSpan tTime)
    {
        int iCrystalValue = 0;
        int iIndex;
        // 秒単位で区切ってある
        int[] Seconds = new int[]{0,60,3600,86400,604800,864000,1209600,1814400};
        // 一段階目のクリスタル時間
        int[] Values = new int[]{1,2,48,560,1920,2700,3680,5400};
        int iNowStage = 0;


        // インデックスを探す
        float now = (float)tTime.TotalSeconds;


        iNowStage = 0;
        if (now > 0)
        {
            // 調整
            for (iIndex = 0; iIndex < Seconds.Length - 1; ++iIndex)
            {
                // The search uses half-open ranges, so exactly 60 seconds falls in the second
                // range (60 to 3600).
                if (Seconds[iIndex] <= now && now < Seconds[iIndex + 1])
                {
                    iNowStage = iIndex;
                    break;
                }
            }

            float fValue1 = (now - (float)Seconds[iNowStage]);
            float fValue2 = ((float)Seconds[iNowStage + 1] - (float)Seconds[iNowStage]);
            float fValue3 = ((float)Values[iNowStage + 1] - (float)Values[iNowStage]);
            // Example: 90 seconds gives range 1, so 30 / (3540 / 46) + 2 ≈ 2.39, which rounds down
            // to 2 crystals.
            float fTemp = (fValue1) / (fValue2 / fValue3) + Values[iNowStage];
            //               実際の時間差 / （レベルの時間差）　                    + 基準値
            iCrystalValue = Mathf.FloorToInt(fTemp);
        }
        else // 時間差がマイナスなのでクリスタルは不要
        {
            // Zero or negative time means the finish time has passed, so nothing is charged.
            iCrystalValue = 0;
        }

        return iCrystalValue;

    }

    /*---------------------------------------------------------------------
                  所定送り値で消費するクリスタル数
                  引数：送り値
                        消費タイプ
                  戻値：クリスタル数
    ---------------------------------------------------------------------*/
    public int GetCrystal(int iValue, AssetCostKind eCostType)
    {
        int iCrystalValue = 0;
        // Stays -1 when iValue is zero or negative; the price is then 0 and the table is never
        // read.
        int iNowStage = -1;
        int iIndex;
        // アイテム数
        int[] Asset = new int[] { 0, 100, 1000, 10000, 100000, 1000000, 10000000 };
        // 一段階目のクリスタル数
        int[] Values = new int[] { 1, 6, 16, 60, 300, 1480, 9000 };


        // インデックスを探す
        if (iValue > 0)
        {
            for (iIndex = 0; iIndex < Asset.Length - 1; ++iIndex)
            {
                if (Asset[iIndex] <= iValue && iValue < Asset[iIndex + 1])
                {
                    iNowStage = iIndex;
                    break;
                }
            }

            float fValue1 = ((float)iValue - (float)Asset[iNowStage]);
            float fValue2 = ((float)Asset[iNowStage + 1] - (float)Asset[iNowStage]);
            float fValue3 = ((float)Values[iNowStage + 1] - (float)Values[iNowStage]);
            // Example: 250 gives range 1, so 150 / (900 / 10) + 6 ≈ 7.67, which rounds up to 8; a
            // Resource cost then becomes 320.
            float fTemp = (fValue1) / (fValue2 / fValue3) + Values[iNowStage];
                            
            //パーセント差 / （クリスタル差）　                       + 基準値
            iCrystalValue = Mathf.CeilToInt(fTemp);

            // 資源は40倍なのでその分
            if (eCostType == AssetCostKind.Resource)
            {
                float fCost = 40;
                // The multiplication gives a whole number, so this ceiling does not change it.
                iCrystalValue = Mathf.CeilToInt(iCrystalValue * fCost);
            }
        }

        return iCrystalValue;

    }


    /*------------------------------------------------
            指定日時までに必要なクリスタル取得
        
        引数　指定終了日時
    ------------------------------------------------*/
    public int GetCrystalToCompTime(DateTime tCompTime)
    {
        // Uses the game's current time from GlobalVariable, not the device clock, so the price
        // follows the game's own time.
        TimeSpan tTime = tCompTime.Subtract(GlobalVariable.Instance.GetNowTime());
        return this.GetCrystal(tTime);

    }

    /*---------------------------------------------------------------------
                後払いする用のクリスタル計算結果取得
    ---------------------------------------------------------------------*/
    public void SetLastCrystal(int iValue)
    {
        m_iLastCrystal = iValue;
    }
    public int GetLastCrystal()
    {
        return m_iLastCrystal;
    }

    /*---------------------------------------------------------------------
                        どのタイプで支払われるのかを記録
    ---------------------------------------------------------------------*/
    public void SetLastCost(AssetCostKind eType)
    {
        m_eLastCost = eType;
    }

    public AssetCostKind GetLastCost()
    {
        return m_eLastCost;
    }

}
