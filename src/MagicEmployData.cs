using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 使用する魔法配列格納エリア情報.
/// </summary>
public class MagicEmployData
{
    private List<MagicInfo> m_pEmployMagicData;     // 使用済み魔法の配列格納エリア情報

    /// <summary>
    /// This is a plain class, not a MonoBehaviour, so Awake, Start and Update are never called by
    /// Unity.
    /// </summary>
    public MagicEmployData()
    {
        m_pEmployMagicData = new List<MagicInfo>();
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
    
    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法配列格納数取得します.
    /// 戻り値	int	返却する配列格納数.
    /// </summary>
    public int GetEmployMagicNum()
    {
        return m_pEmployMagicData.Count;
    }

    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法 追加.
    /// 戻り値	MagicInfo	返却する魔法の情報.
    /// 引数	MagicInfo	セットしたい魔法の情報.
    /// </summary>
    public MagicInfo AddEmployMagic(MagicInfo magicInfo)
    {
        // データチェック.
        if (GetEmployMagicData(magicInfo) != null)
        {
            // すでに追加されている.
            return magicInfo;
        }
        m_pEmployMagicData.Add(magicInfo);
        return magicInfo;	
    }

    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法 追加.
    /// 戻り値	MagicInfo	返却する魔法の情報.
    /// 引数	MagicType	追加したい形にの種類.
    /// </summary>
    public MagicInfo AddEmployMagic(MagicType eType)
    {
        // データチェック.
        MagicInfo pGlobal = null;
        pGlobal = GetEmployMagicData(eType);
        // There is at most one entry per type through this path. An existing entry is returned
        // unchanged.
        if (pGlobal != null)
        {
            return pGlobal;
        }
        MagicInfo info = new MagicInfo();
        // 所持数ゼロの状態で初期化.
        info.Initialize(eType, 0);
        m_pEmployMagicData.Add(info);
        return info;
    }

    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法 取得.
    /// 戻り値	MagicInfo	返却する魔法の情報.
    /// 引数	int	取得するインデックス.
    /// </summary>
    public MagicInfo GetEmployMagicData(int iIndex) 
    {
        if (iIndex < 0 || GetEmployMagicNum() <= iIndex)
        {
            return null;
        }
      return m_pEmployMagicData[iIndex];
    }

    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法 取得.
    /// 戻り値	MagicInfo	返却する魔法の情報.
    /// 引数	MagicInfo	該当する魔法.
    /// </summary>
    public MagicInfo GetEmployMagicData(MagicInfo magicInfo) 
    {
        for (int i = 0; i < GetEmployMagicNum (); i++) 
        {
            MagicInfo pGetInfo = GetEmployMagicData (i);
            if (magicInfo == pGetInfo)
            {
                return pGetInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法 取得.
    /// 戻り値	MagicInfo	返却する魔法の情報.
    /// 引数	MagicType	取得する種類.
    /// </summary>
    public MagicInfo GetEmployMagicData(MagicType eType) 
    {
        for (int i = 0; i < GetEmployMagicNum (); i++)
        {
            MagicInfo pGetInfo = GetEmployMagicData(i);
            // The first entry with a matching type is returned.
            if (eType == pGetInfo.GetMagicType())
            {
                return pGetInfo;
            }
        }
        return null;	
    }
}
