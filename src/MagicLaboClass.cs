/*
 * Runs a facility that turns queued production entries into stock of a magic type over time, and
 * saves and restores that queue. In the edit scene, _Process polls every frame. While the queue
 * has entries, it shows a countdown and a type icon for entry 0, then repeatedly calls
 * _CulcProductionNum. That call turns time elapsed since the entry's last update into whole units
 * added through GlobalVariable, and the entry is erased once its remaining capacity reaches zero.
 * UpdateMaxIcon compares the capacity of all labs against the cost-weighted stock and sets m_bMax,
 * which _Process turns into a max icon. ToJsonString and LoadFromJsonString round-trip level, hit
 * points, type, completion date, making flag and the production data under version 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*===============================================================
 * 
 * QXF[gɕۑf[^ 
 * 
 *==============================================================*/
public class MagicLaboClass : FacilityBaseClass
{
    /// <summary>
    /// Production queue: _Initialize creates an empty one, and LoadFromJsonString and
    /// SetMagicEmployData replace it with a new reference; GetMagicEmployData hands out this same
    /// reference.
    /// </summary>
    public MagicProductionData m_pMagicProductionData;            // 봵̓f[^Nbv
    /// <summary>
    /// Read and written through GetCharaCompleteDate and SetCharaCompleteDate and compared with the
    /// current game time in _IsCharaCompleteDate.
    /// </summary>
    private DateTime m_tCompleteDate;                                // Ypꕶʏ𐶐Yǉ
    private TextMesh m_pCompleteText;                                // Ypꕶ

    /// <summary>
    /// Created by SetEffect and destroyed by _Process once the queue is empty.
    /// </summary>
    private GameObject m_pEffectObj = null;                          // 烁[^̖
    
    /// <summary>
    /// Per-lab capacity taken from the level row's param A in _Initialize.
    /// </summary>
    private int m_pCapacityMax;
    /// <summary>
    /// Countdown text for queue entry 0; this and the two objects below are created together the
    /// first time the queue is non-empty in the edit scene.
    /// </summary>
    private TextMesh m_pEmplyTime;          // 봵̎cԕ\GWFNg
    private GameObject m_pEmpltTimeObj;        // 봵̎cԕ\GWFNg
    private GameObject m_pEmplyIconObj;     // 봵̃A^bVAC R
    private FacilityIcon m_pEmplyIconMng;   // 봵̃A^bVAC R
    private MagicType m_eEmplyMagicType;    // 봵̖
    /// <summary>
    /// Last type shown on the icon; the icon is re-initialised only when entry 0's type differs
    /// from this, not every frame.
    /// </summary>
    private MagicType m_ePrevEmplyMagicType;// 봵̖

    /// <summary>
    /// Set only by UpdateMaxIcon when total capacity is used up, and read by _Process to show or
    /// remove m_pMaxIcon.
    /// </summary>
    private bool m_bMax;
    private GameObject m_pMaxIcon;

    // 烁[^
    /*===============================================================
     * 
     * QXF[gɕۑf[^ 
     * 
     *==============================================================*/
    private class MagicLaboSaveData : FacilityBaseSaveData
    {
        /// <summary>
        /// Serialised by LitJson as a nested object alongside the base save fields.
        /// </summary>
        public MagicProductionData magicData;  //  
    }

    /// <summary>
    /// Ver is written as 1, the only version LoadFromJsonString applies; Date goes out as the
    /// DateTime.ToBinary value in text form so it can be parsed back with long.Parse and
    /// FromBinary.
    /// </summary>
    public override string ToJsonString()
    {
        // :NpɃ}WbN^Cvǉ 2021/03/31
        string jsonData = "";
        MagicLaboSaveData saveData = new MagicLaboSaveData();

        saveData.Ver = 1;
        
        saveData.Hp = m_iHitPoint.GetValue();
        saveData.Lv = m_iLevel;
        saveData.Type = (int)m_eFacilityType;
        saveData.Date = this.m_completeDate.ToBinary().ToString();
        saveData.Make = this.m_iMakingFlag;
        saveData.magicData = this.m_pMagicProductionData;

        jsonData = LitJson.JsonMapper.ToJson(saveData);
        return jsonData;
    }

    // JSONɏo
    public override void LoadFromJsonString(string data)
    {
        // Any version other than 1 leaves the facility untouched.
        MagicLaboSaveData saveData = LitJson.JsonMapper.ToObject<MagicLaboSaveData>(data);
        
        if (saveData.Ver == 1)
        {
            SetLevel(saveData.Lv);
            SetHitPoint(saveData.Hp);
            SetFacilityType((FacilityType)saveData.Type);
            // The Date text must be a long in decimal form, because long.Parse throws on empty or
            // non-numeric text.
            m_completeDate = DateTime.FromBinary(long.Parse(saveData.Date));
            this.m_iMakingFlag = saveData.Make;
            this.m_pMagicProductionData = saveData.magicData;

            // The effect is recreated on load only in the edit scene and only if production is
            // still queued; _Process destroys it once the queue empties.
            if ((0 < m_pMagicProductionData.GetMagicProductionCount()) &&
                (m_eSceneType == FactorySceneType.Edit))
            {                // 꿯Džo^obNł΁C\
                SetEffect();
            }
        }
    }

    /// <summary>
    /// Reads the level row for the current m_iLevel, so the level must already be set before this
    /// runs.
    /// </summary>
    protected override void _Initialize()
    {
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.MagicLabo);        // ̃}[N
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
        FacilityLevelItem pLevelItem = pLevelInfo.GetItem(m_iLevel);

        //{fBݒ
        m_pRootObj = transform.FindChild("offset").gameObject;

        var pModel = m_pRootObj.transform.FindChild("chr_skin").gameObject;
        m_pRenderer = new List<Renderer>();

        //bVvbVԒݒ
        MeshRenderer pMeshRendeer = pModel.GetComponent<MeshRenderer>();
        m_pRenderer.Add(pMeshRendeer);

        //ߏ蔻@킪͂ݏoȂ悤ɕݒ肷
        m_pCollider = GetComponent<BoxCollider>();
        m_vCenterPos = m_pCollider.bounds.center;
        m_vSize = m_pCollider.bounds.extents;

        //AjR[hݒ
        m_pAnimation = pModel.GetComponent<Animation>();

        m_pCapacityMax = pLevelItem.GetPramA();

        m_iBlockSize = pItem.GetBlockSize();
        m_iZocSize = pItem.GetZocSize();

        InitHitPoint(pItem.GetHP(m_iLevel));

        m_eMenuMode = OperationMenuMode.Magic;        // j[[h

        _initFacilityBase();

        // Collision radius is block size × map block width × 0.3; for example, block size 3 and
        // width 10 give 9.
        initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);

        // ߏcW[ɓo^
        AddCollision();
        // Group mask 2 is also what MagicShooterClass assigns itself; the shooter ignores
        // characters whose mask equals its own.
        SetGroupMask(2);

        //G[^
        m_pMagicProductionData = new MagicProductionData();
    }

    public override bool IsStorageType()
    {
        // Always true for this facility.
        return true;
    }

    /// <summary>
    /// True only when a queue exists and is empty and the capacities summed over every global magic
    /// data entry come to zero; an empty queue while one type still holds 3 returns false.
    /// </summary>
    public override bool IsStorageDisp()
    {
        if (m_pMagicProductionData == null)
        {
            return false;
        }
        if (0 < m_pMagicProductionData.GetMagicProductionCount())
        {            // \to
            return false;
        }
        int iMagicDataMax;
        MagicInfo pMagicDataInfo;
        int iProductionMagicAll = 0;
        iMagicDataMax = GlobalVariable.Instance.GetMagicDataNum();
        for (int i = 0; i < iMagicDataMax; ++i)
        {
            pMagicDataInfo = GlobalVariable.Instance.GetMagicData(i);
            iProductionMagicAll += pMagicDataInfo.GetCapacityNum();
        }
        if (0 < iProductionMagicAll)
        {            // \to
            return false;
        }

        // \oΏۂɂȂ
        return true;
    }

    // X[v
    protected override void _Process()
    {
        if (m_bAllStop)
        {
            return;
        }

        // All countdown, production and icon work happens only in the edit scene.
        if (m_eSceneType == FactorySceneType.Edit)
        {
            int iLength;
            MagicProductionInfo pMagicProductionInfo;
            bool bAddMagicFlag = false;
            iLength = m_pMagicProductionData.GetMagicProductionCount();
            if (0 < iLength)
            {
                // Text and icon are instantiated once and then reused on later frames until the
                // queue empties.
                if (m_pEmpltTimeObj == null)
                {
                    var obj = (GameObject)GameObject.Instantiate(m_pMapMng.GetTimeFontObject());
                    obj.SetActive(true);
                    obj.name = "EmplyTime";
                    obj.transform.parent = this.transform;
                    m_pEmplyTime = obj.GetComponent<TextMesh>();
                    m_pEmplyTime.transform.localPosition = new Vector3(0, 3, -15);
                    m_pEmpltTimeObj = obj;

                    // AC R
                    m_pEmplyIconObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/FacilityIcon"));
                    m_pEmplyIconObj.name = "EmplyIcon";
                    m_pEmplyIconObj.transform.parent = this.transform;
                    m_pEmplyIconObj.transform.localPosition = new Vector3(0, 1, -15);
                    m_pEmplyIconObj.SetActive(true);
                }
                // Remaining time = entry 0's completion time minus now; this can go negative once
                // the completion time has passed and before the entry is processed.
                TimeSpan sa = m_pMagicProductionData.GetProductionMagic(0).GetCompleteTime().Subtract(GlobalVariable.Instance.GetNowTime());
                m_pEmplyTime.text = GlobalVariable.Instance.GetTimeStr(sa, GlobalVariable.Instance.IsDispTimeSecond(sa));
                m_eEmplyMagicType = m_pMagicProductionData.GetProductionMagic(0).GetMagicType();

                // ނ̕ς؂ւ̂ÃR  Xov|[g
                if (m_eEmplyMagicType != m_ePrevEmplyMagicType)
                {
                    m_pEmplyIconMng = m_pEmplyIconObj.GetComponent<FacilityIcon>();
                    m_pEmplyIconMng.Initalize();
                    m_pEmplyIconMng.SetIcon(m_eEmplyMagicType);
                    m_ePrevEmplyMagicType = m_eEmplyMagicType;
                }

                // vZ
                while (true)
                {
                    // ʂ@̂
                    pMagicProductionInfo = m_pMagicProductionData.GetProductionMagic(0);
                    // Each pass looks at the current head; a true result means the entry was
                    // drained and must be erased, which lets the next entry catch up in the same
                    // frame, while false ends the loop.
                    if (_CulcProductionNum(pMagicProductionInfo))
                    {                // poボ勭
                        m_pMagicProductionData.EraseProductionUnit(pMagicProductionInfo);
                        bAddMagicFlag = true;
                        continue;
                    }
                    break;
                }
                if (bAddMagicFlag)
                {                // poボɂȂꍇ͈v[h
                    // The facility is queued for sync and the map upgrade icons are refreshed only
                    // when at least one entry was erased this frame.
                    FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);       // ݂̍̏󋵂QXɓo^
                    MapManager.Instance.UpdateFacilityUpgradeIcon();
                }
            }
            else
            {
                // With an empty queue, the effect, countdown and icon are removed, and both type
                // fields go back to None so the icon is set again when production resumes.
                if (m_pEffectObj != null)
                {                // obĂ̂Ȃl
                    GameObject.Destroy(m_pEffectObj);
                    m_pEffectObj = null;
                }
                if (m_pEmpltTimeObj != null)
                {
                    GameObject.Destroy(m_pEmpltTimeObj);
                    m_pEmpltTimeObj = null;
                    GameObject.Destroy(m_pEmplyIconObj);
                    m_pEmplyIconObj = null;
                    m_pEmplyIconMng = null;
                    m_eEmplyMagicType = MagicType.None;
                    m_ePrevEmplyMagicType = MagicType.None;
                }
            }
            // m_bMax is only set by UpdateMaxIcon; this loop creates the icon and removes it once
            // the flag clears.
            if (m_bMax)
            {                // }bNAC R
                // The max icon is instantiated once and placed just below the facility's origin.
                if(m_pMaxIcon == null)
                {
                    var obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/MaxIcon"));
                    obj.name = "MaxIcon";
                    obj.transform.parent = this.transform;
                    m_pMaxIcon = obj.gameObject;
                    m_pMaxIcon.transform.localPosition = new Vector3(0, -2, 0);
                }
            }
            else if (m_pMaxIcon != null)
            {
                GameObject.Destroy(m_pMaxIcon);
                m_pMaxIcon = null;
            }
        }
    }

    // GɂĂf[^擾
    public MagicProductionData GetMagicEmployData()
    {
        // Returns the field reference itself, so callers see and change the live queue.
        return m_pMagicProductionData;
    }
    public void SetMagicEmployData(MagicProductionData pData)
    {
        m_pMagicProductionData = pData;
    }

    /// <summary>
    /// The effect is created at the world position raised by 6, then parented and given local
    /// position (0, 6, -5) and a zero z scale, which replaces the first placement.
    /// </summary>
    public void SetEffect()
    {
        // QXf[^瑘뒷֘AKvȂf[^
        Vector3 vEffectPos = GetPosition();
        vEffectPos.y += 6.0f;
        EffectBaseClass pEffectBaseClass = EffectManager.Instance.CreateEffect(EffectType.MagicLabo, vEffectPos, false, false, string.Empty);

        m_pEffectObj = pEffectBaseClass.transform.gameObject;
        m_pEffectObj.transform.parent = this.transform;
        m_pEffectObj.transform.localPosition = new Vector3(0, 6, -5);
        m_pEffectObj.transform.localScale = new Vector3(1, 1, 0);
    }

    // OŃL^N^[
    public DateTime GetCharaCompleteDate()
    {
        return m_tCompleteDate;
    }
    public void SetCharaCompleteDate(DateTime time)
    {
        m_tCompleteDate = time;
    }
    private bool _IsCharaCompleteDate()
    {
        // Inclusive comparison: true from the exact completion instant onward.
        if (GlobalVariable.Instance.GetNowTime() >= m_tCompleteDate)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Places its text higher than the production countdown (local y 10 against 3) and tints it a
    /// pale blue.
    /// </summary>
    private void _CreateCharaCompleteDate()
    {
        var obj = (GameObject)GameObject.Instantiate(m_pMapMng.GetTimeFontObject());
        obj.SetActive(true);
        obj.name = "Time";
        obj.transform.parent = this.transform;
        m_pCompleteText = obj.GetComponent<TextMesh>();
        m_pCompleteText.transform.localPosition = new Vector3(0, 10, -15);
        m_pCompleteText.text = GetCharaCompleteDateString();
        m_pCompleteText.color = new Color(0.9f, 0.9f, 1.0f);
    }
    public string GetCharaCompleteDateString()
    {
        // Negative once the completion date has passed; GetDateString formats the span.
        TimeSpan sa = m_tCompleteDate.Subtract(GlobalVariable.Instance.GetNowTime());
        return GetDateString(sa);
    }
    
    // }gɊi[
    public void SetEmployMagic()
    {
        // Moves the full remaining capacity of every non-null entry into global stock at once,
        // without any time check, then empties the queue.
        int iProductionMax;
        MagicProductionInfo pMagicProductionInfo;
        iProductionMax = m_pMagicProductionData.GetMagicProductionCount();
        for (int i = 0; i < iProductionMax; ++i)
        {
            pMagicProductionInfo = m_pMagicProductionData.GetProductionMagic(i);
            if (pMagicProductionInfo == null)
            {
                continue;
            }
            GlobalVariable.Instance.AddMagicNum(pMagicProductionInfo.GetMagicType(), pMagicProductionInfo.GetCapacityNum());
        }
        m_pMagicProductionData.ClearProductionMagicList();
    }

    // pŎ
    private bool _CulcProductionNum(MagicProductionInfo productionMagicInfo)
    {
        // Example: last update 10:00:00, now 10:02:30, unit time 60 s gives 150 / 60 = 2.5,
        // truncated to 2; with capacity 5 it adds 2, leaving 3, and returns false; with capacity 1
        // it adds 1, leaving 0, and returns true.
        int iProductionNum;
        TimeSpan oTimeDif;
        TimeSpan oTimeCompDif;
        DateTime vProductionCompTime;
        DateTime vBuffTime;
        DateTime vNowTime;
        double fResultSecond = 0.0f;
        double fCompleteTimeSecond = 0.0f;

        MagicTypeLevelInfo pMagicTypeLevelInfo;
        if (productionMagicInfo == null)
        {
            return false;
        }
        MagicTypeInfo pMagicTypeInfo = MagicManager.Instance.GetMagicTypeInfo(productionMagicInfo.GetMagicType());
        int iMagicLevel = MagicManager.Instance.GetMagicLevel(productionMagicInfo.GetMagicType());
        pMagicTypeLevelInfo = pMagicTypeInfo.GetMagicTypeLevelInfo(iMagicLevel);
        if (pMagicTypeInfo == null)
        {
            return false;
        }

        vBuffTime = productionMagicInfo.GetLastUpdateTime();
        vNowTime = GlobalVariable.Instance.GetNowTime();

        oTimeDif = vNowTime.Subtract(vBuffTime);
        fResultSecond = oTimeDif.TotalSeconds;
        fCompleteTimeSecond = pMagicTypeLevelInfo.GetTime().TotalSeconds;     // ؂~ߍṼ~b

        // The cast truncates toward zero, so a partial unit, or a now that is earlier than the
        // last update, produces nothing this call.
        iProductionNum = (int)(fResultSecond / fCompleteTimeSecond);
        if (0 < iProductionNum)
        {
            int iAddValue = iProductionNum;
            if (productionMagicInfo.GetCapacityNum() < iAddValue)
            {            // ̑𑫂ꍇ sɒӂ
                // The amount added is clamped to the capacity still left, so an entry never yields
                // more than it holds.
                iAddValue = productionMagicInfo.GetCapacityNum();
            }
            GlobalVariable.Instance.AddMagicNum(productionMagicInfo.GetMagicType(), iAddValue);        // 烁[^
            productionMagicInfo.SubCapacityNum(iAddValue);          // ύX f^ɔf
            // Last update jumps to now instead of advancing by the units consumed, so the leftover
            // partial time (30 s in the example above) is not carried forward.
            productionMagicInfo.SetLastUpdateTime(vNowTime);        // グîׂ̂ߓǌg

            // Ai[Ǝc鎞Ԃ
            if (0 < productionMagicInfo.GetCapacityNum())
            {            // pŎcB
                // Next completion = now + one unit time in whole seconds; with a 60 s unit at
                // 10:02:30, that is 10:03:30.
                oTimeCompDif = new TimeSpan(0);
                long lSecond = (long)pMagicTypeLevelInfo.GetTime().TotalSeconds;
                oTimeCompDif = oTimeCompDif.Add(new TimeSpan(0, 0, (int)lSecond));
                vProductionCompTime = vNowTime.Add(oTimeCompDif);
                productionMagicInfo.SetCompleteTime(vProductionCompTime);           // sIŎݒ
            }

            // ̓G[R}oGff[^XV
            FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);       // ݂̍̏󋵂QXɓo^
            FacilityAutoUpload.Instance.AddSyncMagicSaveData();          // I 烁[^f[^sꍇ͕ۑB

            // True tells _Process to erase this entry from the queue.
            if (productionMagicInfo.GetCapacityNum() <= 0)
            {            // 0ȂԂ݂o
                return true;
            }
        }
        return false;
    }

    // }bNAC RXVK v 쐬
    public override void UpdateMaxIcon()
    {
        // Capacity = this lab's param A for its level + param A for every other MagicLabo on the
        // map; stock = Σ count × type cost. Example: two labs at 20 each give 40, and 5 units at
        // cost 4 plus 10 at cost 2 also give 40, so m_bMax becomes true.
        int iMagicDataMax;
        int iFacilityMax;
        int iProductionMagicAll;
        int iCapacityMax;
        FacilityBaseClass pFacility;
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.MagicLabo);        // ̃}[N
        FacilityLevelInfo oLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
        FacilityLevelItem oLevelItem;
        MagicInfo pMagicDataInfo;
        MagicTypeInfo pOriginalMagicInfo;

        iProductionMagicAll = 0;

        oLevelItem = oLevelInfo.GetItem(GetLevel());
        iCapacityMax = oLevelItem.GetPramA();

        // f^݊̈ʔv[h
        iFacilityMax = MapManager.Instance.GetFacilityDataCount();
        for (int i = 0; i < iFacilityMax; ++i)
        {
            pFacility = MapManager.Instance.GetFacilityData(i);
            if (pFacility == null)
            {        //  
                continue;
            }
            // This lab is skipped because its own level was already counted above.
            if (pFacility == this)
            {        //  GȂ@̂́AȂ
                continue;
            }
            if (pFacility.GetFacilityType() != FacilityType.MagicLabo)
            {  
                continue;
            }

            oLevelItem = oLevelInfo.GetItem(pFacility.GetLevel());
            iCapacityMax += oLevelItem.GetPramA();    // bNő}bNeʂɉZB
        }

        // \̖
        iMagicDataMax = GlobalVariable.Instance.GetMagicDataNum();
        for (int i = 0; i < iMagicDataMax; ++i)
        {
            pMagicDataInfo = GlobalVariable.Instance.GetMagicData(i);
            if (pMagicDataInfo == null)
            {
                continue;
            }
            pOriginalMagicInfo = MagicManager.Instance.GetMagicTypeInfo(pMagicDataInfo.GetMagicType());

            iProductionMagicAll += pMagicDataInfo.GetCapacityNum() * pOriginalMagicInfo.GetCost();
        }
        
        // Equality already counts as full.
        if (iCapacityMax <= iProductionMagicAll)
        {            // \ő𒴂Ƃ͂AC R\B
            m_bMax = true;
        } else
        {
            m_bMax = false;
        }
    }

    // S̃bNԂhLbNȂ
    public override void _Unlock()
    {
        // Uses the highest level among all labs of this type, including this one, to decide which
        // magic types are unlocked.
        FacilityBaseClass pFacility; 
        int iFacilityMax;
        int iMaxLevel = GetLevel();
        MagicType eMagicType;

        FacilityItemManager pFacilityItemManager = FacilityItemManager.Instance;

        //U錻݂郌xłőÑ̂H
        iFacilityMax = m_pMapMng.GetFacilityNum(GetFacilityType());
        for (int i = 0; i < iFacilityMax; ++i)
        {
            pFacility = m_pMapMng.GetFacilityData(GetFacilityType(), i);
            if (iMaxLevel < pFacility.GetLevel())
            {
                iMaxLevel = pFacility.GetLevel();
            }
        }

        // Every type below MagicType.Max is either registered in global stock with a zero add or
        // removed through SubEmployMagic, depending on the unlock check.
        for (int i = 0; i < (int)MagicType.Max; ++i)
        {
            eMagicType = (MagicType)i;
            if (pFacilityItemManager.IsUnlock(iMaxLevel, eMagicType) == true)
            {
                GlobalVariable.Instance.AddMagicNum(eMagicType, 0);
            }
            else
            {
                GlobalVariable.Instance.SubEmployMagic(eMagicType);
            }
        }

    }

}
