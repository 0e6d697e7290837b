/*
 * Runs the hero forward base. It saves and restores its assigned hero, rank-up queue and boost
 * state as JSON, and its per-frame _Process behaves differently by scene. In battle it waits until
 * a living character of another group stands on its row within reach, then spawns its assigned
 * hero once as an enemy unit. In the edit scene it keeps one wandering copy of the assigned hero
 * alive outside that hero's wait time. It also counts down queued rank-ups, raising unit levels as
 * they expire, and ends a boost once its end time passes. SetBoost and EndBoost rescale the wait
 * times of heroes still waiting by the boost value and push the changes through
 * FacilityAutoUpload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 勇者の前線基地クラス
/// </summary>
public class HeroBaseClass : FacilityBaseClass
{
    //=============================================
    // クラス
    //=============================================
    /// <summary>
    /// セーブデータ
    /// </summary>
    private class LaboSaveData : FacilityBaseSaveData
    {
        /// <summary>
        /// Stored as an int and cast back to CharacterType when loading.
        /// </summary>
        public int m_iHeroID;
        /// <summary>
        /// Serialized by LitJson as a nested object; a save without it loads as null and is
        /// replaced by an empty UpgradeHeroData.
        /// </summary>
        public UpgradeHeroData m_pHeroData;
        public bool m_bUpgrade;
        /// <summary>
        /// Holds a DateTime.ToBinary value written as a decimal string, in the same way as the base
        /// Date field.
        /// </summary>
        public string m_sBoostEndTime;
        public bool m_bBoost;
    }

    //=============================================
    // プライベート変数
    //=============================================
    private bool m_bUpgradeFlag;
    /// <summary>
    /// Multiplier read from the facility item's third parameter in _Initialize. SetBoost divides
    /// wait times by it and EndBoost multiplies by it, so it has to be nonzero.
    /// </summary>
    private int m_iBoost = 1;
    /// <summary>
    /// Hero assigned to this base. CHR_NONE stops the edit-scene walker from spawning, and it makes
    /// SetEnemyHero finish without a spawn.
    /// </summary>
    private CharacterType m_eSetHeroType;
    /// <summary>
    /// Queue of pending rank-ups; the timer text and icon in _Process always describe entry 0.
    /// </summary>
    private UpgradeHeroData m_pUpgradeHeroData;
    /// <summary>
    /// Portal effect created as a child in _Initialize; shop mode, information mode and death stop
    /// it but do not destroy it.
    /// </summary>
    private EffectBaseClass m_pPortal_02;
    private CharacterManager m_pCharacterManager;
    /// <summary>
    /// Upgrade aura created by SetEffect while rank-ups are queued; it is force-destroyed once the
    /// queue empties or is cancelled.
    /// </summary>
    private EffectBaseClass m_pEffect;
    private GameObject m_pBoostEffectObj;
    private GameObject m_pWaitTimeEffectObj;
    private bool m_bEnemyHeroActive; // 敵前線基地キャラを使用したかどうか
    /// <summary>
    /// Reach in blocks to the left (index 0) and right (index 1) that _IsHitCharacter uses;
    /// _Initialize sets both to 3.
    /// </summary>
    private int[] m_iAttackCollisionSize;
    private TextMesh m_pRankCompTime;
    private GameObject m_pRankTimeObj;
    private GameObject m_pHeroIconObj;
    private FacilityIcon m_pHeroIconMng;
    private CharacterType m_eRankUpHeroType;
    /// <summary>
    /// Edit-scene wandering copies of the assigned hero. _Process only inspects index 0, and
    /// _DataTransfer can make another base share this same list object.
    /// </summary>
    private List<CharaBaseClass> m_pWalkAroundUnitList = new List<CharaBaseClass>();

    //===============================================
    //! メソッド
    //===============================================
    /// <summary>
    /// セーブ用にjson文字列に変換
    /// </summary>
    public override string ToJsonString()
    {
        // The completion date is stored as its ToBinary long in string form, which keeps the
        // DateTime kind on the round trip; LoadFromJsonString reverses it with long.Parse and
        // FromBinary.
        string sDate = m_completeDate.ToBinary().ToString();
        LaboSaveData pSaveObject = new LaboSaveData()
        {
            Ver = 1,
            Hp = m_iHitPoint.GetValue(),
            Lv = m_iLevel,
            Type = (int)m_eFacilityType,
            Date = sDate,
            Make = m_iMakingFlag,
            m_iHeroID = (int)m_eSetHeroType,
            m_pHeroData = m_pUpgradeHeroData,
            m_bUpgrade = m_bUpgradeFlag,
            m_sBoostEndTime = m_tBoostEndTime.ToBinary().ToString(),
            m_bBoost = m_bBoost,
        };
        string jsonString = JsonMapper.ToJson(pSaveObject);
        return jsonString;
    }

    /// <summary>
    /// json文字列から読み込み
    /// </summary>
    /// <param name="data">セーブデータのjson文字列</param>
    public override void LoadFromJsonString(string data)
    {
        // Data whose Ver is anything other than 1 is ignored, leaving the state set up by
        // _Initialize unchanged.
        LaboSaveData pSaveObject = JsonMapper.ToObject<LaboSaveData>(data);
        if (pSaveObject.Ver == 1)
        {
            SetLevel(pSaveObject.Lv);
            SetHitPoint(pSaveObject.Hp);
            SetFacilityType((FacilityType)pSaveObject.Type);
            m_completeDate = DateTime.FromBinary(long.Parse(pSaveObject.Date));
            m_iMakingFlag = pSaveObject.Make;
            m_eSetHeroType = (CharacterType)pSaveObject.m_iHeroID;
            m_pUpgradeHeroData = pSaveObject.m_pHeroData;
            if (m_pUpgradeHeroData == null)
            {
                m_pUpgradeHeroData = new UpgradeHeroData();
            }
            m_bUpgradeFlag = pSaveObject.m_bUpgrade;
            // A save without a boost end time keeps the current m_tBoostEndTime rather than
            // passing null to long.Parse.
            if (pSaveObject.m_sBoostEndTime != null)
            {
                m_tBoostEndTime = DateTime.FromBinary(long.Parse(pSaveObject.m_sBoostEndTime));
            }
            m_bBoost = pSaveObject.m_bBoost;
            // Effects and the global registration are only set up in the Edit scene. Battle
            // loads restore data only.
            if (m_eSceneType == FactorySceneType.Edit)
            {
                // 加速エフェクト
                if (m_bBoost)
                {
                    // Recreates the boost effect that SetBoost makes, parented to the base so it
                    // follows it, with the same z offset of -5 and zero z scale.
                    EffectBaseClass pEff = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false, true);
                    m_pBoostEffectObj = pEff.transform.gameObject;
                    // 親に設定
                    m_pBoostEffectObj.transform.parent = this.transform;
                    m_pBoostEffectObj.transform.localPosition = new Vector3(0, 0, -5);
                    m_pBoostEffectObj.transform.localScale = new Vector3(1, 1, 0);
                }

                // Restores the upgrade aura when rank-ups were still queued at save time.
                if (0 < m_pUpgradeHeroData.GetUpgradeHeroNum())
                {
                    SetEffect();
                }

                // 召喚待ち時間中
                if (CharacterManager.Instance.IsHeroWaitTime(m_eSetHeroType))
                {
                    // エフェクト用
                    EffectBaseClass pEff = m_pEffMng.CreateEffect(EffectType.HeroWaitTime, GetPosition(), false, false);
                    // Marks that the assigned hero is still in its wait time; _Process destroys
                    // this object on the first edit-scene frame after the wait ends.
                    m_pWaitTimeEffectObj = pEff.transform.gameObject;
                    // 親に設定
                    m_pWaitTimeEffectObj.transform.parent = this.transform;
                    m_pWaitTimeEffectObj.transform.localPosition = new Vector3(0, 2, -5);
                    m_pWaitTimeEffectObj.transform.localScale = new Vector3(1, 1, 0);
                }

                // Global registration happens only for edit-scene loads; battle loads restore data
                // alone.
                GlobalVariable.Instance.SetHeroBeseInfo(this);
            }
        }
    }

    /// <summary>
    /// 継承先の初期化
    /// </summary>
    protected override void _Initialize()
    { 
        // アイテムパラメータ取得
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.HeroBase);
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
        
        // ルートオブジェクト
        m_pRootObj = base.transform.FindChild("offset").gameObject;
        
        // レンダラーセット
        MeshRenderer pRenderer = m_pRootObj.transform.FindChild("chr_skin").GetComponent<MeshRenderer>();
        // The base has a single renderer, the chr_skin mesh under the offset child.
        m_pRenderer = new List<Renderer>();
        m_pRenderer.Add(pRenderer);
        
        // あたり判定                
        m_pCollider = GetComponent<BoxCollider>();
        // Bounds values are in world space, and extents is half the box size, so m_vSize holds
        // half-widths.
        m_vCenterPos = m_pCollider.bounds.center;
        m_vSize = m_pCollider.bounds.extents;
        
        // アニメーションセット
        m_pAnimation = m_pRootObj.GetComponent<Animation>();

        // 経験値倍率
        m_iBoost = pItem.GetParam3();
        // ブロックサイズ
        m_iBlockSize = pItem.GetBlockSize();
        // ZOCサイズ
        m_iZocSize = pItem.GetZocSize();

        // HP
        InitHitPoint(pItem.GetHP(m_iLevel));

        // メニューモードセット
        m_eMenuMode = OperationMenuMode.Hero;

       // 共通初期化
       _initFacilityBase();

        //初期衝突判定を生成
        initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.4f);

        // あたり判定を追加
        AddCollision();
        //グループマスクを設定
        SetGroupMask(2);

        // 召喚済みのキャラデータ
        m_pUpgradeHeroData = new UpgradeHeroData();

        // The portal sits at the base's local origin as a child object, so it moves with the base.
        m_pPortal_02 = EffectManager.Instance.CreateEffect(EffectType.Portal_02, new Vector3(0, 0, 0), false, true);
        m_pPortal_02.gameObject.name = "Portal_02";
        m_pPortal_02.gameObject.transform.parent = this.transform;
        m_pPortal_02.SetPosition(new Vector3(0, 0, 0));

        // Cached here because _Process, SetEnemyHero, the boost methods and _IsHitCharacter all go
        // through it.
        m_pCharacterManager = CharacterManager.Instance;

        m_iAttackCollisionSize = new int[2] { 3, 3 };
    }

    /// <summary>
    /// メニューモード取得
    /// </summary>
    public override OperationMenuMode GetOperationMenuMode()
    {
        // 覇王石があるか
        bool bFlag = true;
        // アイテムパラメータ取得
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.HeroBase);
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
        FacilityLevelItem pLevelItem = pLevelInfo.GetItem(m_iLevel);
        // The boost menu needs the current level's C parameter above zero. With PramC 0 this
        // returns Hero even when the global boost menu is on.
        if (pLevelItem.GetPramC() <= 0)
        {
            bFlag = false;
        }

        if (GlobalVariable.Instance.IsBoostMenu() && bFlag)
        {
            return OperationMenuMode.BoostHero;
        } 
        return OperationMenuMode.Hero; // デフォルトのモード
    }

    /// <summary>
    /// 継承先のデータ転送
    /// </summary>
    /// <param name="pSrcData">転送元</param>
    public override void _DataTransfer(FacilityBaseClass pSrcData)
    {
        // The cast throws InvalidCastException if the source is not a HeroBaseClass. Only the
        // walker list is carried over, and it is assigned by reference, so both bases then share
        // one list.
        HeroBaseClass pItem = (HeroBaseClass)pSrcData;

        m_pWalkAroundUnitList = pItem.GetWalkAroundUnitList();
    }

    /// <summary>
    /// ショップモードに変更されたとき
    /// </summary>
    protected override void _InitShopMode()
    {
        m_pPortal_02.Stop();
    }

    /// <summary>
    /// 情報モードに変更されたとき
    /// </summary>
    protected override void _InitInfomationMode()
    {
        m_pPortal_02.Stop();
    }

    /// <summary>
    /// 継承先更新
    /// </summary>
    protected override void _Process()
    {
        // 止める場合には止める
        if (m_bAllStop)
        {
            return;
        }

        // In battle the base acts only as an enemy hero spawner, and it does not spawn while
        // production is running.
        if (m_eSceneType == FactorySceneType.Battle)
        {
            // 生産中は召喚しない
            if (m_iMakingFlag != 0)
            {
                return;
            }

            SetEnemyHero();
        }

        // Everything below runs only in the edit scene.
        if (m_eSceneType != FactorySceneType.Edit)
        {
            return;
        }

        // The edit-scene logic also waits until the map reports a positive computed height length.
        if (MapManager.Instance.GetCulcHeightLength() <= 0)
        {
            return;
        }

        // A boost whose end time has passed is ended once; the m_bBoost check keeps EndBoost and
        // its uploads from running on every later frame.
        if (!IsEndBoost())
        {

        }
        else if (m_bBoost)
        {
            EndBoost();
        }

        // ユニットがいないかチェック
        if (m_pCharacterManager.IsHeroWaitTime(m_eSetHeroType))
        {
            // キャラがいれば削除
            if (0 < m_pWalkAroundUnitList.Count)
            {
                // While the assigned hero is in its wait time, every walker is released back to
                // CharacterManager and the list is replaced by a new empty one.
                for (int i = 0; i < m_pWalkAroundUnitList.Count; i++)
                {
                    CharaBaseClass cItem = m_pWalkAroundUnitList[i];
                    m_pCharacterManager.ReleaseCharacter(cItem);
                    m_pWalkAroundUnitList[i] = null;
                }
                m_pWalkAroundUnitList = null;
                m_pWalkAroundUnitList = new List<CharaBaseClass>();
            }
        }
        else
        {
            // ユニットを召喚するかどうか
            if (m_eSetHeroType != CharacterType.CHR_NONE)
            {
                // bFlag becomes true only when a walker of the assigned type already exists. A
                // walker of another type, such as one left after SetHeroType changed the hero, is
                // released so that a fresh one spawns below.
                bool bFlag = false;
                if (m_pWalkAroundUnitList.Count != 0)
                {
                    CharacterType eType;
                    CharaBaseClass pItem = m_pWalkAroundUnitList[0];
                    eType = pItem.GetCharaType();
                    if (eType != m_eSetHeroType)
                    {
                        // 消す
                        m_pCharacterManager.ReleaseCharacter(pItem);
                        m_pWalkAroundUnitList[0] = null;
                        m_pWalkAroundUnitList = null;
                        m_pWalkAroundUnitList = new List<CharaBaseClass>();
                    }
                    else
                    {
                        bFlag = true;
                    }
                }

                // 召喚
                if (!bFlag)
                {
                    // 召喚
                    Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(m_sBlockPos);
                    // The spawn point is one block above the base, and GetCharacterFallPos finds
                    // the landing block. If no position is found, nothing spawns and the attempt
                    // repeats on the next frame.
                    vPos.y += 1;
                    FacilityBlockPos sSetBlockPos;
                    if (m_pMapMng.GetCharacterFallPos(vPos, out sSetBlockPos, true, false))
                    {
                        GameObject pCharaObject = m_pCharacterManager.Create(m_eSetHeroType, "Chara");
                        CharaBaseClass pChara = pCharaObject.GetComponent<CharaBaseClass>();
                        pChara.Initialize(m_eSetHeroType);
                        // シェーダー変更
                        pChara.SetDefaultShader();
                        // Model color follows the player's current unit level for this hero.
                        pChara.ChangeModelColor(m_pCharacterManager.GetUnitLevel(m_eSetHeroType));

                        pChara.InitMapEditMode();
                        pChara.InitFallState(vPos, sSetBlockPos);
                        pChara.InitWalkAroundState(m_sBlockPos);
                        // Walkers get mask 1, which differs from the base's own mask 2.
                        pChara.SetGroupMask(1);
                        pChara.SetCharacterMode(CharacterMode.Player);

                        // リストに保持
                        m_pWalkAroundUnitList.Add(pChara);

                        HeroInfo pData = GlobalVariable.Instance.GetPossessHeroData(m_eSetHeroType);
                        if (pData != null)
                        {
                            pData.SetWaitTime(GlobalVariable.Instance.GetNowTime());
                        }
                        // エフェクト生成
                        EffectManager.Instance.CreateEffect(EffectType.HeroAura, vPos, true);

                        SoundManager.Instance.PlaySE(SE_LIST.EFFECT_HERO_CALL,false);
                    }
                }
            }

            // Once the wait time is over, the wait-time marker created in LoadFromJsonString is
            // removed.
            if (m_pWaitTimeEffectObj != null)
            {
                Destroy(m_pWaitTimeEffectObj);
                m_pWaitTimeEffectObj = null;
            }
        }

        // 昇格
        if (0 < m_pUpgradeHeroData.GetUpgradeHeroNum())
        {
            if (m_pEffect != null)
            {
                // The aura is moved to the base's position on every frame while rank-ups are
                // queued.
                m_pEffect.SetPosition(GetPosition());
            }

            // 昇格待ちUI生成
            if (m_pRankTimeObj == null)
            {
                // The timer text and hero icon are built once, as children of the base, and reused
                // until the queue empties.
                GameObject pObj = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
                pObj.SetActive(true);
                pObj.name = "EmplyTime";
                pObj.transform.parent = this.transform;
                m_pRankCompTime = pObj.GetComponent<TextMesh>();
                m_pRankCompTime.transform.localPosition = new Vector3(0, 3, -5);

                m_pRankTimeObj = pObj;

                // アイコン
                m_pHeroIconObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/FacilityIcon"));
                m_pHeroIconObj.name = "HeroIcon";
                m_pHeroIconObj.transform.parent = this.transform;
                m_pHeroIconObj.transform.localPosition = new Vector3(0, 1, 0);
                m_pHeroIconObj.SetActive(true);
                // The icon takes the hero of entry 0 when it is created and is not refreshed while
                // the UI exists.
                m_eRankUpHeroType = m_pUpgradeHeroData.GetUpgradeHeroData(0).GetCharacterType();
                m_pHeroIconMng = m_pHeroIconObj.GetComponent<FacilityIcon>();
                m_pHeroIconMng.Initalize();
                m_pHeroIconMng.SetIcon(m_eRankUpHeroType);
            }

            // 残り時間
            HeroInfo pData = null;
            pData = m_pUpgradeHeroData.GetUpgradeHeroData(0);
            // Remaining time for entry 0 is its stored completion date (a ToBinary string) minus
            // now; IsDispTimeSecond decides whether seconds appear in the text.
            TimeSpan cSpan = DateTime.FromBinary(long.Parse(pData.GetCompTimeStr())).Subtract(GlobalVariable.Instance.GetNowTime());
            m_pRankCompTime.text = GlobalVariable.Instance.GetTimeStr(cSpan, GlobalVariable.Instance.IsDispTimeSecond(cSpan));

            // 経過時間チェック
            for (int i = 0; i < m_pUpgradeHeroData.GetUpgradeHeroNum(); i++)
            {
                pData = m_pUpgradeHeroData.GetUpgradeHeroData(i);

                DateTime cRankTime = DateTime.FromBinary(long.Parse(pData.GetCompTimeStr()));
               if (GlobalVariable.Instance.GetNowTime() >= cRankTime)
               {
                   // レベルを上げる
                   CharacterManager.Instance.AddUnitLevel(pData.GetCharacterType());
                   // 昇格データを消す
                   m_pUpgradeHeroData.DeleteData(pData);
               }
            }
        }
        else
        {
            // With no rank-ups queued, the aura and the timer UI are torn down, and the icon's
            // hero type is reset to CHR_NONE so the next queue starts clean.
            if (m_pEffect != null)
            {
                m_pEffect.SetForceDestroy(true);
                m_pEffect = null;
            }
            
            // 昇格時の時間UI
            if (m_pRankTimeObj != null)
            {
                Destroy(m_pRankTimeObj);
                m_pRankTimeObj = null;
                Destroy(m_pHeroIconObj);
                m_pHeroIconObj = null;
                m_pHeroIconMng = null;
                m_eRankUpHeroType = CharacterType.CHR_NONE;
            }
        }

        // 昇格フラグが立っている場合、生産が完了したら倒す
        if (m_bUpgradeFlag)
        {
            // The upgrade flag stays set until the base reports its production complete.
            if (IsCompleteData())
            {
                m_bUpgradeFlag = false;
            }
           
        }
    }

    /// <summary>
    /// 死亡状態処理
    /// </summary>
    protected override void _DeadInit()
    {
        if (m_pPortal_02 != null)
        {
            m_pPortal_02.Stop();
        }
    }

    /// <summary>
    /// 勇者タイプ取得
    /// </summary>
    public CharacterType GetHeroType()
    {
        return m_eSetHeroType;
    }

    /// <summary>
    /// 勇者タイプセット
    /// </summary>
    /// <param name="eType">勇者タイプ</param>
    public void SetHeroType(CharacterType eType)
    {
        // Changing the type makes _Process replace a walker of the old type on the next edit-scene
        // frame.
        m_eSetHeroType = eType;
    }

    /// <summary>
    /// アップグレードデータ取得
    /// </summary>
    public UpgradeHeroData GetUpgradeData()
    {
        return m_pUpgradeHeroData;
    }

    /// <summary>
    /// アップグレードデータセット
    /// </summary>
    /// <param name="pData">アップグレードデータ</param>
    public void SetUpgradeData(UpgradeHeroData pData)
    {
        m_pUpgradeHeroData = pData;
    }

    /// <summary>
    /// エフェクトセット
    /// </summary>
    public void SetEffect()
    {
        // Creates the upgrade aura at the base's current position; _Process then keeps it there
        // and destroys it when the queue empties.
        m_pEffect = EffectManager.Instance.CreateEffect(EffectType.HeroBase, GetPosition(), false, false);
    }

    /// <summary>
    /// 昇格予約取り消し
    /// </summary>
    public void CanselHeroUpgrade()
    {
        // Each queued entry is refunded the cost of the level after the hero's current one. A hero
        // at level 3 refunds the kind and amount listed for level 4.
        for (int i = 0; i < m_pUpgradeHeroData.GetUpgradeHeroNum(); i++)
        {
            HeroInfo pHeroData = m_pUpgradeHeroData.GetUpgradeHeroData(i);
            CharaLevelInfo eCharaInfo = m_pCharacterManager.GetCharaLevelInfo(pHeroData.GetCharacterType());
            CharaLevelItem pLevelItem = eCharaInfo.GetItem(m_pCharacterManager.GetUnitLevel(pHeroData.GetCharacterType()) + 1);
            GlobalVariable.Instance.AddAssetCost(pLevelItem.GetCostKind(), pLevelItem.GetCostNum());
        }

        // Clears the whole queue; the timer UI and icon are removed by the next edit-scene
        // _Process.
        m_pUpgradeHeroData.DeleteData();

        if (m_pEffect != null)
        {
            m_pEffect.SetForceDestroy(true);
            m_pEffect = null;
        }
    }

    /// <summary>
    /// 勇者の昇格をしているかどうか
    /// </summary>
    public bool IsHeroUpgrade()
    {
        return 0 < m_pUpgradeHeroData.GetUpgradeHeroNum();
    }

    /// <summary>
    /// アップグレードフラグセット
    /// </summary>
    /// <param name="bFlag">フラグ</param>
    public void SetUpgradeFlag(bool bFlag)
    {
        m_bUpgradeFlag = bFlag;
    }

    /// <summary>
    /// アップグレードフラグ取得
    /// </summary>
    public bool GetUpgradeFlag()
    {
        return m_bUpgradeFlag;
    }

    /// <summary>
    /// 使用中のユニットリスト取得
    /// </summary>
    public List<CharaBaseClass> GetWalkAroundUnitList()
    {
        // Returns the live list rather than a copy, so callers see and change this base's walkers.
        return m_pWalkAroundUnitList;
    }

    /// <summary>
    /// スタート
    /// </summary>
    private void Start()
    {

    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {

    }

    /// <summary>
    /// ブースト値取得
    /// </summary>
    public int GetBoostValue()
    {
        return m_iBoost;
    }

    /// <summary>
    /// ブーストセット
    /// </summary>
    public override void SetBoost()
    {
        m_bBoost = true;

        DateTime cNow = GlobalVariable.Instance.GetNowTime();
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.HeroBase);
        // The boost lasts the item's boost time from now; _Process compares this end time with the
        // current time through IsEndBoost.
        m_tBoostEndTime = cNow.Add(pItem.GetBoostTime());

        // エフェクト生成
        EffectBaseClass pEff = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false, true);
        // The same effect setup is used when restoring a boosted base in LoadFromJsonString.
        m_pBoostEffectObj = pEff.transform.gameObject;
        // 親に設定
        m_pBoostEffectObj.transform.parent = this.transform;
        m_pBoostEffectObj.transform.localPosition = new Vector3(0, 0, -5);
        m_pBoostEffectObj.transform.localScale = new Vector3(1,1,0);

			// 召喚中の勇者の時間を加速
        {
			    // For each possessed hero still in its wait time, the wait is reset to now plus
			    // the GetWaitTimeDate span divided by m_iBoost. With 600 seconds and a boost of 2,
			    // that is now plus 300 seconds.
			    int iPossessHeroNum = GlobalVariable.Instance.GetPossessHeroDataNum ();
			    for (int i = 0; i < iPossessHeroNum; i++) {

				    HeroInfo cInfo = GlobalVariable.Instance.GetPossessHeroData (i);
				    if (m_pCharacterManager.IsHeroWaitTime (cInfo.GetCharacterType ())) {

					    // 必要時間を計算
					    TimeSpan span = m_pCharacterManager.GetWaitTimeDate (cInfo.GetCharacterType (), 1);
					    // The cast applies before the division, so whole seconds are divided with
					    // integer division and the remainder is dropped: 601 seconds with a boost
					    // of 2 gives 300.
					    int iTime = (int)span.TotalSeconds / m_iBoost;
					    cInfo.SetWaitTime (GlobalVariable.Instance.GetNowTime ().Add (new TimeSpan (0, 0, iTime)));

					    // ユニットデータを同期
					    FacilityAutoUpload.Instance.AddSyncUnitSaveData ();
					    FacilityAutoUpload.Instance.SendAllData ();
				    }
			    }
        }

        // データを同期
        FacilityAutoUpload.Instance.AddSyncUnitSaveData();
        // Queues this base under SYNC_DATA_TYPE.MOVE at its block position alongside the unit
        // data, then sends everything queued.
        FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.MOVE, GetBlockPos(), this);
        FacilityAutoUpload.Instance.SendAllData();
    }

    /// <summary>
    /// ブースト終了
    /// </summary>
    public void EndBoost()
    {
        m_bBoost = false;

        // エフエクト削除
        if (m_pBoostEffectObj != null)
        {
            Destroy(m_pBoostEffectObj);
            m_pBoostEffectObj = null;
        }

        // 召喚中の勇者は時間を戻す
        {
            // Waits of heroes still waiting are reset to now plus the GetWaitTimeDate span
            // multiplied by m_iBoost. With 300 seconds and a boost of 2, that is now plus 600
            // seconds.
            int iPossessHeroNum = GlobalVariable.Instance.GetPossessHeroDataNum();
            for (int i = 0; i < iPossessHeroNum; i++)
            {

                HeroInfo cInfo = GlobalVariable.Instance.GetPossessHeroData(i);
                if (m_pCharacterManager.IsHeroWaitTime(cInfo.GetCharacterType()))
                {

                    // 必要時間を計算
                    TimeSpan span = m_pCharacterManager.GetWaitTimeDate(cInfo.GetCharacterType(), 1);
                    int iTime = (int)span.TotalSeconds * m_iBoost;
                    cInfo.SetWaitTime(GlobalVariable.Instance.GetNowTime().Add(new TimeSpan(0, 0, iTime)));
                 }
            }
        }
        // データを同期
        FacilityAutoUpload.Instance.AddSyncUnitSaveData();
        FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.MOVE, GetBlockPos(), this);
        FacilityAutoUpload.Instance.SendAllData();
    }

    /// <summary>
    /// ブースト終了してるか
    /// </summary>
    public bool IsEndBoost()
    {
        // True only once the end time is strictly in the past.
        return m_tBoostEndTime < GlobalVariable.Instance.GetNowTime();
    }

    /// <summary>
    /// 敵前線基地の使用勇者セット
    /// </summary>
    public void SetEnemyHero()
    {
        // An enemy hero spawns at most once per base: m_bEnemyHeroActive is set when it spawns, or
        // straight away when no hero is assigned.
        if (IsDead())
        {
            return;
        }

        if (m_bEnemyHeroActive)
        {
            return;
        }

        // Spawning waits until a living character of another group stands within reach of the
        // base.
        if (!_IsHitCharacter())
        {
            return;
        }

        CharacterType eType = m_eSetHeroType;
        DateTime cTime = GlobalVariable.Instance.GetNowTime();

        if (eType == CharacterType.CHR_NONE)
        {
            // 設定なし
            m_bEnemyHeroActive = true;
            return;
        }

        if (cTime <= GlobalVariable.Instance.GetNowTime())
        {
            Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(m_sBlockPos);
            vPos.y += 1;
            FacilityBlockPos sSetBlockPos;
            // If no landing block is found, the flag stays false and the next battle frame tries
            // again.
            if (m_pMapMng.GetCharacterFallPos(vPos, out sSetBlockPos, true, false))
            {
                m_bEnemyHeroActive = true;
                GameObject pCharaObject = m_pCharacterManager.Create(eType, "EnemyHero");
                CharaBaseClass pChara = pCharaObject.GetComponent<CharaBaseClass>();
                pChara.Initialize(eType);
                // Enemy heroes are colored by GetEnemyUnitLevel and take mask 2, the base's own
                // mask, so _IsHitCharacter skips them.
                pChara.ChangeModelColor(m_pCharacterManager.GetEnemyUnitLevel(eType));
                pChara.InitBattleMode();
                pChara.InitFallState(vPos, sSetBlockPos);
                pChara.SetGroupMask(2);
                pChara.SetCharacterMode(CharacterMode.Enemy);
                pChara.CheckActiveTime();
            }
        }
    }

    /// <summary>
    /// 衝突しているキャラがいるかどうか
    /// </summary>
    private bool _IsHitCharacter()
    {
        // Dead characters and characters sharing this base's group mask are skipped; any other one
        // in range is enough.
        int iCharaCount = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);
        for (int i = 0; i < iCharaCount; i++)
        {
            CharaBaseClass pChara = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);
            if (pChara.IsDead())
            {
                continue;
            }
            // グループマスクによる判定
            if (this.GetGroupMask() == pChara.GetGroupMask())
            {
                continue;
            }
            FacilityBlockPos cCharaBlockPos;
            pChara.CulcBlockPos(out cCharaBlockPos);

            // キャラチェック
            bool bHit = false;
            int end, start;
            // Makes three checks on the base's row: j 0 covers from x-1-reach to x-1, j 1 covers
            // from x+1 to x+1+reach, and j 2 covers the base block itself. With the base at x 10
            // and reach 3 on both sides, any x from 6 to 14 on the same y is a hit; characters on
            // other rows never are.
            for (int j = 0, max = 3; j < max; j++)
            {
                if (j == 0)
                {
                    if (cCharaBlockPos.y == m_sBlockPos.y)
                    {
                        end = m_sBlockPos.x - 1 - m_iAttackCollisionSize[j];
                        start = m_sBlockPos.x - 1;
                        if ((end <= cCharaBlockPos.x) && (start >= cCharaBlockPos.x))
                        {
                            bHit = true;
                            break;
                        }
                    }
                }
                else if (j == 1)
                {
                    if (cCharaBlockPos.y == m_sBlockPos.y)
                    {
                        end = m_sBlockPos.x + 1;
                        start = m_sBlockPos.x + 1 + m_iAttackCollisionSize[j];
                        if ((end <= cCharaBlockPos.x) && (start >= cCharaBlockPos.x))
                        {
                            bHit = true;
                            break;
                        }
                    }
                }
                else if (j == 2)
                {
                    if (cCharaBlockPos.y == m_sBlockPos.y)
                    {
                         if (cCharaBlockPos.x == m_sBlockPos.x)
                        {
                            bHit = true;
                            break;
                        }
                    }
                }
            }

            // The first character found in range ends the scan.
            if (bHit)
            {
                return true;
            }
        }

        return false;
    }
}
