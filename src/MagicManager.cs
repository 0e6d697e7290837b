/*
 * Keeps a single manager for magic that survives scene loads: it loads per-type definitions from
 * text resources, builds the list of magic the character can use from global data, and spawns,
 * updates and retires active casts. Initialize must run before CreateMagic or Process, because it
 * creates the active list, the pending-removal list and the type table. CreateEmployMagicList must
 * run before the GetEmployMagic accessors, and SetMagicLevelInfo before GetMagicLevel. Each cast
 * is wrapped in a MagicExecInfo that Process advances on every call, and finished casts report
 * back through ReleaseMagic.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 魔法管理.
/// </summary>
public class MagicManager : MonoBehaviour
{
    // インスタンス生成
    protected static MagicManager instance;

    private List<MagicExecInfo> m_pMagicList;         // 魔法配列格納

    /// <summary>
    /// Holds entries that ReleaseMagic queues while Process is iterating m_pMagicList; Process
    /// removes them from m_pMagicList after its loop and then empties this list.
    /// </summary>
    private List<MagicExecInfo> m_pEraseList;         // 削除予定の魔法配列格納

    private List<MagicTypeInfo> m_pMagicTypeInfoList; // 魔法のタイプ格納

    /// <summary>
    /// Indexed directly by (int)MagicType, so the array is expected to hold one entry for each type
    /// below MagicType.Max.
    /// </summary>
    private MagicLevelInfo[] m_pMagicLevelList;       // 持っている魔法のレベル格納

    private MagicEmployData m_pMagicEmployData;       // 使用する魔法の配列格納.

    public static MagicManager Instance
    {
        get
        {
            // Found lazily with FindObjectOfType on first access and then cached; if no manager is
            // in the scene, an error is logged, null is returned, and the lookup is tried again on
            // the next access.
            if (instance == null)
            {
                // インスタンスを取得
                instance = (MagicManager)FindObjectOfType(typeof(MagicManager));
                // シーンに存在しない場合
                if (instance == null)
                {
                    DebugLog.LogError("MagicManager Instance Error");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake()
    {
        // MagicManagerを検索
        var objs = GameObject.FindGameObjectsWithTag("MagicManager");
        // Relies on the object carrying the MagicManager tag: when another tagged object already
        // exists, this one destroys itself, and otherwise it is kept across scene loads.
        if (objs.Length > 1)
        {
            // 複数生成されている場合はここで自分を消す
            Destroy(this.gameObject);
        }
        else
        {
            // クロスシーンに設定
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// フィールド初期化.
    /// </summary>
    public void Initialize() 
    {
        m_pMagicList = new List<MagicExecInfo>();       // 魔法配列格納
        m_pEraseList = new List<MagicExecInfo>();       // 削除予定の魔法配列格納
        m_pMagicTypeInfoList = new List<MagicTypeInfo>(); // 魔法の情報格納

        // ファイルから読み込む
        for (int i = 0; i < (int)MagicType.Max; i++ )
        {
            MagicType eType = (MagicType)i;
            // Each type loads its own resource, whose path is the fixed prefix plus the enum name,
            // so Explosion reads data/Magic/MagicDataExplosion. Types without a file are skipped,
            // so the table can hold fewer entries than MagicType.Max.
            TextAsset pData = (TextAsset)GlobalVariable.ResourceLoad("data/Magic/MagicData" + eType.ToString());

            if (pData==null)
            {
                continue;
            }
            
            // 文字列分割する.
            string[] item_data = pData.text.Split(new string[] { "," }, StringSplitOptions.None);
            // The whole file is one comma-separated record, and MagicTypeInfo.Initialize parses
            // its fields by position.
            MagicTypeInfo info = new MagicTypeInfo();
            info.Initialize(item_data);
            
            m_pMagicTypeInfoList.Add(info);
        }
    }

    /// <summary>
    /// キャラクターの使う魔法リストを作成します.
    /// </summary>
    public void CreateEmployMagicList()
    {
        GlobalVariable pGlobal = GlobalVariable.Instance;
        m_pMagicEmployData = null;
        m_pMagicEmployData = new MagicEmployData();
        
        // 魔法を持っているかどうか判断して格納していきます.
        int iMaxMagic = pGlobal.GetMagicDataNum();
        for (int i = 0; i < iMaxMagic; i++)
        {
            // グローバル変数の持っている魔法リストを取得.
            MagicInfo pChekc = pGlobal.GetMagicData(i);
            // If the global list holds the same type twice, the later entry's count replaces the
            // earlier one rather than adding to it, because SetCapacityNum overwrites both the
            // current and the maximum count.
            MagicInfo pInfo = m_pMagicEmployData.GetEmployMagicData(pChekc.GetMagicType());
            // まだ配列に追加されていない魔法もあるので追加.
            if (pInfo == null)
            {
                // 魔法情報を配列に格納する.
                pInfo = m_pMagicEmployData.AddEmployMagic(pChekc.GetMagicType());
            }
            // リストに格納する.
            pInfo.SetCapacityNum(pChekc.GetCapacityNum());
            // MAXにも格納しておきます.
            pInfo.SetMaxCapacity();
        }
    }

    /// <summary>
    /// Gets the m_p magic type info.
    /// </summary>
    /// <returns>The m_p magic type info.</returns>
    /// <param name="eType">E type.</param>
    public MagicTypeInfo GetMagicTypeInfo(MagicType eType)
    {
        // Linear search over the loaded types, returning null when a type had no data file.
        for (int i = 0; i < m_pMagicTypeInfoList.Count; i++)
        {
            var result = m_pMagicTypeInfoList[i];

            if (result.GetMagicType() == eType)
            {
                return result;
            }
        }

        return null;
    }
    /// <summary>
    /// 魔法を発動する.
    /// </summary>
    /// <param name="eType">種類.</param>
    /// <param name="pos">設置位置.</param>
    public MagicBaseClass CreateMagic(MagicType eType, Vector3 pos, int iLevel = -1)
    {
        // Maps the type to the name of the component class to attach; the new GameObject is
        // positioned, given its type and initialized before damage and level are applied.
        string sClassName = string.Empty;
        switch (eType)
        {
        case MagicType.Explosion:
            sClassName = "ExplosionClass";
            break;
        case MagicType.FreshFlash:
            sClassName = "FreshFlashClass";
            break;
        case MagicType.ClockUp:
            sClassName = "ClockUpClass";
            break;
        case MagicType.Rolling:
            sClassName = "RollingClass";
            break;
        case MagicType.Typhoon:
            sClassName = "TyphoonClass";
            break;
        case MagicType.Fever:
            sClassName = "FeverClass";
            break;
        }
        GameObject effectObj = new GameObject("Magic");
        MagicBaseClass pMagic = (MagicBaseClass)effectObj.AddComponent(sClassName);
        pMagic.SetPosition(pos);
        pMagic.SetMagicType(eType);
        pMagic.Initialize();

        // 魔法の追加ダメージをロードして格納しておく.
        if (iLevel == -1)
        {
            // レベル指定なしはドアがスコープアウトしたとき.
            iLevel = GetMagicLevel(eType);
        }
        
        // ひとつ下のプロックの座標を格納しておく.
        FacilityBlockPos sBlock;
        // A level of -1 means none was passed, so the stored level for this type is used instead.
        // The level then selects the per-level row, and an out-of-range level yields a fresh
        // MagicTypeLevelInfo whose power is 0.
        MagicTypeInfo info = GetMagicTypeInfo(eType);
        MagicTypeLevelInfo infoLevel = info.GetMagicTypeLevelInfo(iLevel);
        pMagic.SetAddDamage(infoLevel.GetPower());
        pMagic.SetLevel(iLevel);
        MapManager.Instance.GetWorldPos2BlockPoint(pos, false, new Vector3(0f, 0f), out sBlock);
        // Worked case: a position that resolves to block y=3 stores y=2 in SetBlockPos.
        sBlock.y--;
        pMagic.SetBlockPos(sBlock);
        
        // 演出を出します.
        EffectBaseClass pEffect = EffectManager.Instance.CreateEffect(EffectType.MagicSquare, pos, false, true);
        
        // MAGIC　SE
        SoundManager.Instance.PlaySE(SE_LIST.EFFECT_MAGIC, false);

        // The magic-square effect created above becomes the wrapper's entry effect, which it keeps
        // until it calls the magic's StartAction; the magic is returned so the caller can
        // configure it further.
        MagicExecInfo pMagicInfo = new MagicExecInfo();
        pMagicInfo.InitMagicInfo(pMagic, pEffect);
        m_pMagicList.Add(pMagicInfo);       // 生成した魔法を存在テーブルに登陸
        
        return pMagic;
    }
    /// <summary>
    /// Creates the name of the icon file.
    /// </summary>
    /// <returns>The icon file name.</returns>
    /// <param name="eMagicType">E magic type.</param>
    /// <param name="iLevel">I level.</param>
    public string CreateIconFileName(MagicType eMagicType, int iLevel)
    {
        // Returns the icon resource name for a type, and a type with no case yields an empty
        // string.
        string sFileName = string.Empty;
        switch (eMagicType)
        {
        case MagicType.Explosion:
            sFileName = "icon_0080";
            break;
        case MagicType.FreshFlash:
            sFileName = "icon_0085";
            break;
        case MagicType.ClockUp:
            sFileName = "icon_0083";
            break;
        case MagicType.Rolling:
            sFileName = "icon_0081";
            break;
        case MagicType.Typhoon:
            sFileName = "icon_0084";
            break;
        case MagicType.Fever:
            sFileName = "icon_0082";
            break;
        }
        return sFileName;
    }
    /// <summary>
    /// 更新.
    /// </summary>
    public void Process()
    {
        // 発動中の魔法をそれぞれ更新します
        for (int i = 0; i < m_pMagicList.Count; i++)
        {
            // A MagicExecInfo may call ReleaseMagic during its Process, but it stays in
            // m_pMagicList until the removal pass below, so indices do not shift during this loop.
            var result = m_pMagicList[i];
            result.Process();
        }

        // 削除
        if (m_pEraseList.Count > 0)
        {
            for (int i = 0; i < m_pEraseList.Count; i++)
            {
                var result = m_pEraseList[i];
                m_pMagicList.Remove(result);
            }

            m_pEraseList.Clear();
        }
    }
    /// <summary>
    /// 魔法を開放する。
    /// </summary>
    /// <param name="magicInfo">魔法の情報。</param>
    public void ReleaseMagic(MagicExecInfo magicInfo)
    {
        // リストに入れて削除
        m_pEraseList.Add(magicInfo);
    }

    /// <summary>
    /// 魔法を全開放する。
    /// </summary>
    public void ReleaseMagic()
    {
        if (m_pMagicList.Count > 0)
        {
            m_pMagicList.Clear();
        }
    }

    /// <summary>
    /// 発動している魔法の配列格納数返します.
    /// 戻り値	int	返却する配列格納数.
    /// </summary>
    public int GetMagicExecDataNum()
    {
        return m_pMagicList.Count;
    }

    /// <summary>
    /// 発動している魔法の配列格納取得します.
    /// 戻り値	MagicExecInfo	返却するされている魔法の配列格納.
    /// 引数	int	取得するインデックス.
    /// </summary>
    public MagicExecInfo GetMagicExecData(int index)
    {
        if (m_pMagicList.Count <= index)
        {
            return null;
        }
        return m_pMagicList[index];
    }

    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法.
    /// 戻り値	int	返却する個数.
    /// </summary>
    public int GetEmployMagicNum()
    {
        return m_pMagicEmployData.GetEmployMagicNum();
    }

    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法 取得.
    /// 戻り値	MagicInfo	返却する魔法の情報.
    /// 引数	int	取得するインデックス.
    /// </summary>
    public MagicInfo GetEmployMagic(int index)
    {
        return m_pMagicEmployData.GetEmployMagicData(index);
    }

    /// <summary>
    /// グローバル変数から情報をコピっ作成する魔法 取得.
    /// 戻り値	MagicInfo	返却する魔法の情報.
    /// 引数	MagicType	取得する種類.
    /// </summary>
    public MagicInfo GetEmployMagic(MagicType eType)
    {
        return m_pMagicEmployData.GetEmployMagicData(eType);
    }

    /// <summary>
    /// 魔法のレベル情報をセットします.
    /// 引数	MagicLevelInfo[]	セットする情報.
    /// </summary>
    public void SetMagicLevelInfo(MagicLevelInfo[] pVal)
    {
        m_pMagicLevelList = pVal;
    }

    /// <summary>
    /// 魔法レベル取得.
    /// 戻り値	int	取得したレベル.
    /// 引数	MagicType	取得する魔法の種類.
    /// </summary>
    public int GetMagicLevel(MagicType eType)
    {
        // MagicType.Max is a count marker rather than a real type, so it gives level 0 here and
        // AddMagicLevel ignores it.
        if (eType == MagicType.Max)
        {
            return 0;
        }
        return m_pMagicLevelList[(int)eType].GetLevel();
    }

    /// <summary>
    /// 魔法レベル加算.
    /// 引数	MagicType	加算する魔法の種類.
    /// </summary>
    public void AddMagicLevel(MagicType eType)
    {
        if (eType == MagicType.Max)
        {
            return;
        }
        // Raises the stored level by one, so later CreateMagic calls that pass no explicit level
        // pick up the new value.
        m_pMagicLevelList[(int)eType].AddLevel(1);
    }
}
