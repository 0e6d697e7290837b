/*
 * Holds one magic type's definition, parsed from a flat array of comma-split fields, and exposes
 * it to MagicManager. Initialize reads eight header fields by position, then reads one block of
 * m_iItemNum fields per rank into a list of MagicTypeLevelInfo. The name, description and property
 * texts are looked up through MessageManager while parsing, so MessageManager must already be
 * available. A malformed number or a short array makes the parsing throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 魔法のタイプ情報格納.
/// </summary>
public class MagicTypeInfo
{
    private MagicType m_eType;
    private string m_sName;
    private string m_sDesc;
    private string m_sRange;
    private string m_sProperty;
    private int m_iCost;
    private int m_iRankMax;
    private int m_iItemNum;
    private List<MagicTypeLevelInfo> m_pMagicTypeLevelList;
    static Dictionary<string, int> ee;

    public MagicTypeInfo()
    {
        
    }

    /// <summary>
    /// Initialize the specified itemData.
    /// </summary>
    public void Initialize(string[] itemData)
    {
        // 格納していくための変数 
        int iMana = 0;
        System.TimeSpan tTime = new System.TimeSpan();
        AssetCostKind eType = AssetCostKind.None;
        int iCostNum = 0;
        System.TimeSpan tDevelopTime = new System.TimeSpan();
        int iCrystal = 0;
        
        // Parameters A to D stay 0 when m_iItemNum is too small to include them, because
        // m_iItemNum is the same for every rank.
        int iPower = 0;
        int iPramA = 0;
        int iPramB = 0;
        int iPramC = 0;
        float fPramD = 0;
        
        // 順番に格納していく.
        m_eType = SetMagicType(itemData[0]);     
        m_sName = SetMessage(itemData[1]);      
        m_sDesc = SetMessage(itemData[2]);      
        // The range text is stored as written, unlike the other text fields, which are treated as
        // message IDs and looked up.
        m_sRange = itemData[3];                 
        m_sProperty = SetMessage(itemData[4]);  
        m_iCost = int.Parse(itemData[5]);        
        // m_iRankMax sets how many rank blocks follow and m_iItemNum how many fields each block
        // holds; both must match the file, or the indexing runs past the end of the array.
        m_iRankMax = int.Parse(itemData[6]);    
        m_iItemNum = int.Parse(itemData[7]);    
        m_pMagicTypeLevelList = new List<MagicTypeLevelInfo>();
        // ランク分加算させます.
        for (int i = 0; i < m_iRankMax; i++)
        {
            // Rank blocks begin after the eight header fields, at 8 + i * m_iItemNum; with 11
            // fields per rank, rank 0 reads fields 8 to 18 and rank 1 starts at 19.
            int iPram = 8 + (i * m_iItemNum);
            iMana = int.Parse(itemData[iPram]);
            tTime = System.TimeSpan.Parse(itemData[iPram + 1]);
            eType = SetCostType(itemData[iPram + 2]);
            iCostNum = int.Parse(itemData[iPram + 3]);
            tDevelopTime = _SetTimeSpan(itemData[iPram + 4]);
            iCrystal = int.Parse(itemData[iPram + 5]);
            iPower = int.Parse(itemData[iPram + 6]);
            // The first seven fields of a block are always read, while fields eight to eleven are
            // read only when m_iItemNum reaches that count; for example, m_iItemNum 9 reads A and
            // B and leaves C and D at 0.
            if (8 <= m_iItemNum)
            {
                iPramA = int.Parse(itemData[iPram + 7]);
            }
            if (9 <= m_iItemNum)
            {
                iPramB = int.Parse(itemData[iPram + 8]);
            }
            if (10 <= m_iItemNum)
            {
                iPramC = int.Parse(itemData[iPram + 9]);
            }
            if (11 <= m_iItemNum)
            {
                // InvariantCulture makes the decimal point '.' whatever the device locale is.
                fPramD = float.Parse(itemData[iPram + 10], System.Globalization.CultureInfo.InvariantCulture);
            }
            // ここで格納していきます
            MagicTypeLevelInfo info = new MagicTypeLevelInfo();
            info.Initialize(iMana, tTime, eType, iCostNum, tDevelopTime, iCrystal, iPower, iPramA, iPramB, iPramC, fPramD);
            m_pMagicTypeLevelList.Add(info);
        }
    }

    /// <summary>
    /// Compares the text exactly, and case-sensitively, with each enum name below MagicType.Max,
    /// and returns MagicType.None when nothing matches.
    /// </summary>
    public MagicType SetMagicType(string data)
    {
        // 該当するものがあれば返却.
        for (int i = 0; i < (int)MagicType.Max; i++)
        {
            MagicType eType = (MagicType)i;
            if (eType.ToString() == data)
            {
                return eType;
            }
        }
        return MagicType.None;
    }

    /// <summary>
    /// Sets the type of the cost.
    /// 文字列で表された費用の種類を実行時enumに変換する
    /// </summary>
    /// <returns>The cost type.</returns>
    /// <param name="data">Data.</param>
    public AssetCostKind SetCostType(string data)
    {
        AssetCostKind type = AssetCostKind.None;
        // A label that matches none of the four cases falls through to AssetCostKind.None.
        switch(data)
        {
            case("マナ"):
                type = AssetCostKind.Mana;
                break;
            case("ゴールド"):
                type = AssetCostKind.Gold;
                break;
            case("ブレイブコイズ"):
                type = AssetCostKind.Resource;
                break;
            case("ガーネストン"):
                type = AssetCostKind.Crystal;
                break;
        }
        
        return type;
    }

    /// <summary>
    /// 魔法の種類返却.
    /// 戻り値	MagicType	返却する魔法の種類.
    /// </summary>
    public MagicType GetMagicType()
    {
        return m_eType;
    }

    /// <summary>
    /// ファイルに保存してあるレベルの情報を返却.
    /// 戻り値	MagicTypeLevelInfo	返却する構造体のデータ.
    /// 引数	int	希望するレベル.
    /// </summary>
    public MagicTypeLevelInfo GetMagicTypeLevelInfo(int iLevel)
    {
        MagicTypeLevelInfo info = new MagicTypeLevelInfo();
        // An out-of-range level returns a new MagicTypeLevelInfo with every value 0 instead of
        // null, so callers such as CreateMagic can read GetPower directly.
        if (iLevel < 0 || m_pMagicTypeLevelList.Count <= iLevel)
        {
            return info;
        }
        info = m_pMagicTypeLevelList[iLevel];
        
        return info;
    }

    /// <summary>
    /// 引数のメッセージIDを返却.
    /// 戻り値	Msg	メッセージ値.
    /// 引数	string	メッセージID.
    /// </summary>
    public string SetMessage(string data)
    {
        // The field holds a message ID, and what is stored is the text MessageManager returns for
        // it at parse time.
        Msg MsgID = MessageManager.Instance.GetTextID(data);
        return MessageManager.Instance.GetText(MsgID);
    }

    /// <summary>
    /// 魔法の名前を返却.
    /// 戻り値	string	返却する魔法の名前.
    /// </summary>
    public string GetMagicName()
    {
        return m_sName;
    }

    /// <summary>
    /// 魔法の説明を返却.
    /// 戻り値	string	返却する魔法の説明.
    /// </summary>
    public string GetMagicDesc()
    {
        return m_sDesc;
    }

    /// <summary>
    /// 魔法の範囲を返却.
    /// 戻り値	string	返却する魔法の範囲.
    /// </summary>
    public string GetMagicRange()
    {
        return m_sRange;
    }

    /// <summary>
    /// 魔法の特製文章を返却.
    /// 戻り値	string	返却する魔法の特製.
    /// </summary>
    public string GetMagicProperty()
    {
        return m_sProperty;
    }
    
    /// <summary>
    /// 魔法の費用を返却.
    /// 戻り値	int	返却する魔法の費用.
    /// </summary>
    public int GetCost()
    {
        return m_iCost;
    }

    /// <summary>
    /// 魔法の最大レベルを返却.
    /// 戻り値	int	返却する魔法の最大レベル.
    /// </summary>
    public int GetRankMax()
    {
        return m_iRankMax;
    }

    /// <summary>
    /// 魔法のランクごとの情報数返却.
    /// 戻り値	int	返却するランク情報数.
    /// </summary>
    public int GetItemNum()
    {
        return m_iItemNum;
    }

    /// <summary>
    /// 日、時間、分を文字列から生成だす.
    /// 文字列の形：2日11時間1分
    /// </summary>
    /// <returns>
    /// 生成したTimeSpan.
    /// </returns>
    private System.TimeSpan _SetTimeSpan(string data)
    {
        // 日と時間、分だけを取り出します.
        System.TimeSpan ts;
        // Splits on the day, hour and minute markers in turn; for example, 0日3時間30分 gives 0, 3 and
        // 30, which become 3 hours 30 minutes with 0 seconds. A missing marker causes an index or
        // parse error.
        string[] dayArray = data.Split(new string[]{ "日" },StringSplitOptions.None);
        string[] hourArray = dayArray[1].Split(new string[]{ "時間" },StringSplitOptions.None);
        string[] minArray = hourArray[1].Split(new string[]{ "分" },StringSplitOptions.None);
       
        ts = new System.TimeSpan(int.Parse(dayArray[0]),int.Parse(hourArray[0]),int.Parse(minArray[0]),0);
        return ts;
    }
}
