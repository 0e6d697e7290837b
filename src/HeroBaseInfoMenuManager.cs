/*
 * Drives the hero base facility's pop-up menu in two modes. The information view shows the
 * assigned hero's rental income, rental count and the block and height HP bonuses. The upgrade
 * view shows the next level's HP gain, costs, build time and the heroes that unlock next. Awake
 * caches child objects and fills fixed labels, so Initialize must come after it; Initialize fills
 * the chosen view and spawns a preview model under FactoryBase. Button clicks only set flags,
 * which an outside caller polls through the Is... methods and clears with Reset or SetUpgrade, and
 * Release destroys the preview model.
 */
using UnityEngine;

public class HeroBaseInfoMenuManager : MonoBehaviour
{
    /// <summary>
    /// Read in InuOnButtonClick to ignore clicks during one tutorial step.
    /// </summary>
    private TutorialManager m_pTutorial;

    //==============================================
    // メニュー全体
    //==============================================
    private UILabel m_pTitleLabel;
    private GameObject m_pCloseBtnObj;

    private GameObject m_pInfomationObj;
    private GameObject m_pUpgradeObj;
    private GameObject m_pUpgradeInfoObj;
    private GameObject m_pHeroMesObj;

    private GameObject m_pCorrection;

    /// <summary>
    /// There are three enabled and three disabled upgrade buttons, indexed by the next level's cost
    /// count minus one, so a level with two cost entries uses UpgradeBtn01 and UpgradeDisable01.
    /// </summary>
    private GameObject[] m_pUpgradeBtnObj;
    private GameObject[] m_pUpgradeBtnDisObj;

    /// <summary>
    /// These are the buttons picked for the current next level; click handling identifies upgrade
    /// clicks by comparing against them.
    /// </summary>
    private GameObject m_pActiveUpgradeBtn;
    private GameObject m_pActiveUpgradeDisBtn;

    //==============================================
    // 情報ウインドウ
    //==============================================
    private HeroBaseInfoMenuItem m_pGetPointItem;
    private HeroBaseInfoMenuItem m_pRentalCntItem;

    //==============================================
    // 施設情報
    //==============================================
    private GameObject m_pModelObject;
    private FacilityItem m_pFacilityItem;

    private FacilityLevelInfo m_pFacilityLevelInfo;
    private FacilityLevelItem m_pFacilityLevelItem;
    private FacilityLevelItem m_pFacilityNextLevelItem;

    private FacilityType m_eFacilityType;



    //==============================================
    // 汎用
    //==============================================
    private bool m_bClose;      // 閉じるボタン

    /// <summary>
    /// While true, IsUpgrade and IsUpgradeDis report false whatever their own flags hold.
    /// </summary>
    private bool m_bCloseBtn;

    private bool m_bUpgrade;    // アップグレード

    private bool m_dUpgradeDis; // アップグレード不可ボタン

    private bool m_bCrystal;

    /// <summary>
    /// Set when an upgrade button is clicked but no worker is free.
    /// </summary>
    private bool m_bWorker;

    private CharacterType m_eCharacterType;

    private HeroInfoMenuType m_eModeType;

    /// <summary>
    /// For each cost slot, these hold the amount and kind the player cannot afford; affordable
    /// slots stay 0 and None.
    /// </summary>
    private int[] m_iUpgradeCostValue;
    private AssetCostKind[] m_eUpgradeCostType;

    /// <summary>
    /// Optional in Initialize, but both upgrade button clicks call it to count free workers.
    /// </summary>
    private MapEditorProc m_pMapEditor;

    //==============================================
    // アンロックリスト
    //==============================================
    private int m_iUnlockListNum;
    private GameObject m_pUnlockListObj;
    private GameObject m_pUnlockBaseItem;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public HeroBaseInfoMenuManager()
    {
    }

    /// <summary>
    /// 起動時処理
    /// </summary>
    void Awake()
    {
        // The tutorial manager is cached once so each click can check the current tutorial step.
        m_pTutorial = TutorialManager.Instance;

        m_pTitleLabel = transform.FindChild("Window/Title").GetComponent<UILabel>();
        m_pCloseBtnObj = transform.FindChild("Window/CloseBtn").gameObject;
        m_pInfomationObj = transform.FindChild("HeroInfo").gameObject;
        m_pUpgradeObj = transform.FindChild("Upgrade").gameObject;
        m_pUpgradeInfoObj = transform.FindChild("AttackInfo/Upgrade").gameObject;
        m_pHeroMesObj = transform.FindChild("HeroMessage").gameObject;
        m_pCorrection = transform.FindChild("Window/Correction").gameObject;
        // These are the correction panel labels; _OnBlockHpBonus later fills its numbers.
        m_pCorrection.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.ADV_HP_BONUS_LABEL); ;
        m_pCorrection.transform.FindChild("BlockLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.ADV_BLOCK_LABEL); ;
        m_pCorrection.transform.FindChild("HeightLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.ADV_HEIGHT_LABEL); 

        // Lookups use two-digit names, so i = 1 finds UpgradeBtn01 and UpgradeDisable01.
        m_pUpgradeBtnObj = new GameObject[3];
        m_pUpgradeBtnDisObj = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            m_pUpgradeBtnObj[i] = m_pUpgradeObj.transform.FindChild("UpgradeBtn" + i.ToString("d2")).gameObject;
            m_pUpgradeBtnDisObj[i] = m_pUpgradeObj.transform.FindChild("UpgradeDisable" + i.ToString("d2")).gameObject;
        }

        m_pUnlockListObj = transform.FindChild("Upgrade/NextList").gameObject; ;
        m_pUnlockBaseItem = m_pUnlockListObj.transform.FindChild("Grid/item").gameObject;
        // The template stays hidden until _SetUnlockList has at least one hero to show.
        m_pUnlockBaseItem.SetActive(false);

        transform.FindChild("AttackInfo/Endurance/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.ADV_HP);
        m_pUpgradeObj.transform.FindChild("UpgradingMessage/Message1").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.FCT_HERO_BASE_DESC);
        transform.FindChild("HeroMessage/Message1").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.FCT_HERO_BASE_DESC);
        transform.FindChild("HeroMessage/Message2").gameObject.SetActive(false);

        transform.FindChild("HeroInfo/RentalInfo/GetPoint/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.FCT_HERO_BASE_RESOURCE_NUM);
        transform.FindChild("HeroInfo/RentalInfo/RentalCnt/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.FCT_HEROBASE_RENTAL_NUM);

        transform.FindChild("HeroInfo/SetHero/Text").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.ADV_SET_NOW);
    }

    /// <summary>
    /// This can be called again for another base, because it destroys the previous preview model
    /// and clears every click flag at the end.
    /// </summary>
    public void Initialize(HeroBaseClass pHeroBaseClass, HeroInfoMenuType eModeType, MapEditorProc pMapEditor = null)
    {
        // iAngle is passed to CreateFacility: information mode sets it to the current level and
        // upgrade mode to the next level.
        int iAngle = 0;
        float fOfsetY = 0.0f;

        m_eModeType = eModeType;
        m_eCharacterType = CharacterType.CHR_NONE;
        m_eFacilityType = pHeroBaseClass.GetFacilityType();
        m_pMapEditor = pMapEditor;

        // The hero type is copied only when a hero is set; otherwise it stays CHR_NONE.
        if (pHeroBaseClass.GetHeroType() != CharacterType.CHR_NONE)
        {
            m_eCharacterType = pHeroBaseClass.GetHeroType();
        }

        // Levels are zero-based here, and titles show iLevel + 1, so level 0 appears as 1.
        int iLevel = pHeroBaseClass.GetLevel();

        m_pFacilityItem = FacilityItemManager.Instance.GetItem(m_eFacilityType);
        m_pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(m_pFacilityItem.GetItemID() );
        m_pFacilityLevelItem = m_pFacilityLevelInfo.GetItem(iLevel);

        if (m_pFacilityItem == null)
        {
            return;
        }

        GameObject pChildObj = transform.FindChild("AttackInfo").gameObject;

        HeroBaseInfoMenuItem pItem;
        pItem = pChildObj.transform.FindChild("Endurance").GetComponent<HeroBaseInfoMenuItem>();
        // Endurance shows the current level's HP in both modes.
        pItem.SetValue(m_pFacilityLevelItem.GetHP());

        // The correction panel is hidden here, and only the information path turns it back on
        // through _OnBlockHpBonus.
        m_pCorrection.SetActive( false );

        bool bEn = false;

        if (m_eModeType == HeroInfoMenuType.INFOMATION)
        {
            int iLevel2 = 0;
            int iRentalCnt = 0;
            int iRentalGetPoint = 0;
            m_pInfomationObj.SetActive(true);
            m_pUpgradeObj.SetActive(false);
            m_pUpgradeInfoObj.SetActive(false);
            m_pHeroMesObj.SetActive(true);

            // With no hero set, level, rental count and income all stay 0, and the "set" text
            // stays hidden.
            if (m_eCharacterType != CharacterType.CHR_NONE)
            {
                HeroInfo pInfo = GlobalVariable.Instance.GetHeroData(m_eCharacterType);
                iLevel2 = CharacterManager.Instance.GetUnitLevel(m_eCharacterType);
                iRentalCnt = GlobalVariable.Instance.GetHeroRentalCount(m_eCharacterType);

                HeroLevelDataInfo pInfo2 = CharacterManager.Instance.GetHeroLevelInfo(m_eCharacterType);

                iRentalGetPoint = pInfo2.GetHeroLevelItem(iLevel2).GetRentalMoney();

                bEn = true;
            }

            // For example, iLevel 2 gives "Name (<level label>3)".
            m_pTitleLabel.text = m_pFacilityItem.GetName() + " (" + MessageManager.Instance.GetText(Msg.IFO_LEVEL_NAME) + (iLevel + 1) + ")";
            iAngle = pHeroBaseClass.GetLevel();

            transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("Window/Text").GetComponent<UILabel>().text = string.Empty;

            pChildObj = transform.FindChild("HeroInfo/RentalInfo").gameObject;
            pItem = pChildObj.transform.FindChild("GetPoint").GetComponent<HeroBaseInfoMenuItem>();
            pItem.SetValue(iRentalGetPoint);

            pItem = pChildObj.transform.FindChild("RentalCnt").GetComponent<HeroBaseInfoMenuItem>();
            pItem.SetValue(iRentalCnt);

            pChildObj = transform.FindChild("HeroInfo/SetHero").gameObject;

            UITexture pTexture;
            pTexture = pChildObj.transform.FindChild("Image").GetComponent<UITexture>();

            // The icon name comes from hero type and hero level; the loaded texture is
            // instantiated as a copy before it is assigned.
            string strIconFileName = CharacterManager.Instance.CreateIconFileName(m_eCharacterType, iLevel2);
            pTexture.mainTexture = (Texture2D)Instantiate(Resources.Load("design/UI/CharaIcon/" + strIconFileName));

            pChildObj.transform.FindChild("Level").GetComponent<UILabel>().text = (iLevel2 + 1).ToString();

            pChildObj = pChildObj.transform.FindChild("Text").gameObject;
            pChildObj.SetActive(bEn);

            // The HeroBaseClass is passed where a FacilityBaseClass is expected.
            _OnBlockHpBonus(pHeroBaseClass);
        }
        else
		if (m_eModeType == HeroInfoMenuType.UPGRADE)
        {
            m_pInfomationObj.SetActive(false);
            m_pUpgradeObj.SetActive(true);
            m_pUpgradeInfoObj.SetActive(true);
            m_pHeroMesObj.SetActive(false);


            // The title is left without its closing parenthesis here; Window/Text adds the next
            // level and the ")". For example, iLevel 2 gives "Name (<label>3 → 4)".
            m_pTitleLabel.text = m_pFacilityItem.GetName() + " (" + MessageManager.Instance.GetText(Msg.IFO_LEVEL_NAME) + (iLevel + 1);

            UILabel pLabel;

            // fArrowOfs is the title's x plus half its width. For example, x 0 and width 200 give
            // 100, so the arrow sits at 105 and the next-level text at 105 + 32 + 5 = 142.
            float fTitleOfsetX = transform.FindChild("Window/Title").gameObject.transform.localPosition.x;
            float fHafTitle = m_pTitleLabel.width / 2.0f;
            float fArrowOfs = fTitleOfsetX + fHafTitle;

            iAngle = pHeroBaseClass.GetLevel() + 1;


            transform.FindChild("Window/ArrowText").gameObject.SetActive(true);
            transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = "→";

            Vector3 vec = transform.FindChild("Window/ArrowText").gameObject.transform.localPosition;
            vec.x = fArrowOfs + 5.0f;
            transform.FindChild("Window/ArrowText").gameObject.transform.localPosition = vec;

            transform.FindChild("Window/Text").GetComponent<UILabel>().text = (iLevel + 2).ToString() + ")";

            vec = transform.FindChild("Window/Text").gameObject.transform.localPosition;
            vec.x = fArrowOfs + 5.0f + 32.0f + 5.0f;
            transform.FindChild("Window/Text").gameObject.transform.localPosition = vec;



            // A level entry must exist at iLevel + 1, and the HP label shows only the gain: next
            // HP minus current HP.
            m_pFacilityNextLevelItem = m_pFacilityLevelInfo.GetItem(iLevel + 1);
            pItem = m_pUpgradeInfoObj.transform.FindChild("Endurance").GetComponent<HeroBaseInfoMenuItem>();
            pItem.SetValue(m_pFacilityNextLevelItem.GetHP() - m_pFacilityLevelItem.GetHP() );

            // All variants are hidden first so that at most one button is shown later.
            for (int i = 0; i < 3; i++)
            {
                m_pUpgradeBtnObj[i].SetActive( false );
                m_pUpgradeBtnDisObj[i].SetActive( false );
            }

            // GetCostCount picks the button variant, so it must lie between 1 and 3 for these
            // arrays.
            m_pActiveUpgradeBtn = m_pUpgradeBtnObj[m_pFacilityNextLevelItem.GetCostCount() - 1];
            m_pActiveUpgradeDisBtn = m_pUpgradeBtnDisObj[m_pFacilityNextLevelItem.GetCostCount() - 1];

            // Costs, the button and the unlock list are filled only for complete data; the build
            // time below is shown either way.
            if (pHeroBaseClass.IsCompleteData() == true)
            {
                int iCost;
                int iNeedLv;
                AssetCostKind eAsset;

                UIButtonMessage pMessage;

                // The fortress level decides whether the required level is reached.
                FacilityBaseClass pFortress = MapManager.Instance.GetFacilityData( FacilityType.Fortress );

                // These arrays are rebuilt on each pass, so shortfalls from an earlier Initialize
                // never carry over.
                m_iUpgradeCostValue = new int[m_pFacilityNextLevelItem.GetCostKind().Length];
                m_iUpgradeCostValue[0] = 0;
                m_iUpgradeCostValue[1] = 0;
                m_iUpgradeCostValue[2] = 0;

                m_eUpgradeCostType = new AssetCostKind[m_pFacilityNextLevelItem.GetCostKind().Length];
                m_eUpgradeCostType[0] = AssetCostKind.None;
                m_eUpgradeCostType[1] = AssetCostKind.None;
                m_eUpgradeCostType[2] = AssetCostKind.None;


                iNeedLv = m_pFacilityNextLevelItem.GetNeedLevel();

                // This is the colour of the cost numbers; it switches to red once any single cost
                // is unaffordable and then applies to every cost number.
                Color cobt = new Color(255.0f, 255.0f, 255.0f);

                transform.FindChild("Upgrade/UpgradeInfo/BarBlue").gameObject.SetActive( true );
                transform.FindChild("Upgrade/UpgradeInfo/BarRed").gameObject.SetActive( false );

                pLabel = transform.FindChild("Upgrade/UpgradeInfo/Label").GetComponent<UILabel>();
                pLabel.text = MessageManager.Instance.GetText(Msg.FCT_UPGRADE_INFO_00);

                // Upgrading is allowed when every non-None cost is affordable and the required
                // level is at most the fortress level + 1. For example, a requirement of 4 with
                // fortress level 3 gives 4 <= 4, so it is allowed.
                if (_IsCostCheck( m_pFacilityNextLevelItem ) == true && iNeedLv <= pFortress.GetLevel() + 1 )
                {
                    pMessage = null;
                    pChildObj = m_pActiveUpgradeBtn;
                }
                else
                {
                    pChildObj = m_pActiveUpgradeDisBtn;
                    // The disabled button's message component is switched on so that clicks on it
                    // still reach InuOnButtonClick.
                    pMessage = m_pActiveUpgradeDisBtn.GetComponent<UIButtonMessage>();
                    pMessage.enabled = true;

                    for (int i = 0; i < m_pFacilityNextLevelItem.GetCostKind().Length; i++)
                    {
                        iCost = m_pFacilityNextLevelItem.GetCostNum()[i];
                        eAsset = m_pFacilityNextLevelItem.GetCostKind()[i];
                        
                        // なしの場合はスキップ
                        if (eAsset == AssetCostKind.None)
                        {
                            continue;
                        }

                        // Only unaffordable costs are recorded, at their own slot index.
                        if (GlobalVariable.Instance.IsSufficientAssetCost(eAsset, iCost) == false)
                        {
                            m_iUpgradeCostValue[i] = iCost;
                            m_eUpgradeCostType[i] = eAsset;
                            cobt = new Color(255.0f, 0.0f, 0.0f);
                        }
                    }

                    // When the fortress level is too low, the bar turns red, the message names the
                    // required level, and the disabled button's message component is switched off.
                    if (pFortress.GetLevel() + 1 < iNeedLv)
                    {
                        transform.FindChild("Upgrade/UpgradeInfo/BarBlue").gameObject.SetActive( false );
                        transform.FindChild("Upgrade/UpgradeInfo/BarRed").gameObject.SetActive( true );

                        pLabel.text = MessageManager.Instance.GetText(Msg.FCT_UPGRADE_INFO_01, iNeedLv.ToString() );
                        pMessage.enabled = false;

                    }
                }

                pChildObj.SetActive(true);

                // iCostKindNum packs the non-None costs into consecutive Item00, Item01 slots. For
                // example, a cost list whose first kind is None fills Item00 and Item01 from
                // entries 1 and 2.
                int iCostKindNum = 0;
                for (int i = 0; i < m_pFacilityNextLevelItem.GetCostKind().Length; i++)
                {
                    int iCostNum = m_pFacilityNextLevelItem.GetCostNum()[i];
                    AssetCostKind eAsset2 = m_pFacilityNextLevelItem.GetCostKind()[i];
                    
                    // なしの場合はスキップ
                    if (eAsset2 == AssetCostKind.None)
                    {
                        continue;
                    }

                    pChildObj.transform.FindChild("Item" + iCostKindNum.ToString("d2") + "/Num").GetComponent<UILabel>().text = GlobalVariable.Instance.NumberSpacing(iCostNum, true);
                    pChildObj.transform.FindChild("Item" + iCostKindNum.ToString("d2") + "/Num").GetComponent<UILabel>().color = cobt;

                    // In each slot, every per-kind icon child, named after the enum value, is
                    // hidden, and only the one matching this cost is shown again; None is skipped.
                    for (int j = 0; j < (int)AssetCostKind.Max; j++)
                    {
                        AssetCostKind eAsset3 = (AssetCostKind)j;
                        
                        // なしの場合はスキップ
                        if (eAsset3 == AssetCostKind.None)
                        {
                            continue;
                        }

                        pChildObj.transform.FindChild("Item" + iCostKindNum.ToString("d2") + "/" + eAsset3.ToString()).gameObject.SetActive(false);
                        if (eAsset2 == (AssetCostKind)j)
                        {
                            pChildObj.transform.FindChild("Item" + iCostKindNum.ToString("d2") + "/" + eAsset2.ToString()).gameObject.SetActive(true);
                        }
                    }

                    iCostKindNum++;
                }

                _SetUnlockList(pHeroBaseClass);

            }

            // 建築時間
            pLabel = m_pUpgradeObj.transform.FindChild("Time/Title").GetComponent<UILabel>();
            pLabel.text = MessageManager.Instance.GetText(Msg.IFO_UPGRADE_TIME_TITLE);
            pLabel = m_pUpgradeObj.transform.FindChild("Time/Num").GetComponent<UILabel>();
            pLabel.text = GlobalVariable.Instance.GetTimeStr(m_pFacilityNextLevelItem.GetTimeSpan(), true, false, false, false, false);

        }

        // The preview from an earlier Initialize is destroyed so that only one model exists.
        if (m_pModelObject != null)
        {
            Destroy(m_pModelObject);
        }

        // The model is created at the origin and then reparented under FactoryBase with zero
        // offset and unit scale; InitInfomationMode puts it into display-only use.
        m_pModelObject = MapManager.Instance.CreateFacility(0.0f, 0.0f, m_eFacilityType, iAngle, true, false);
        m_pModelObject.name = "InfoMenu";

        m_pModelObject.transform.parent = transform.FindChild("FactoryBase").gameObject.transform;
        m_pModelObject.transform.localPosition = new Vector3(0.0f, fOfsetY, 0.0f);
        m_pModelObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        FacilityBaseClass pClass = m_pModelObject.GetComponent<FacilityBaseClass>();
        pClass.InitInfomationMode();

        m_pModelObject.SetActive(true);

        // Click flags are cleared so that stale requests from the previous view are not reported.
        m_bClose = false;
        m_bCloseBtn = false;
        m_bUpgrade = false;
        m_bCrystal = false;
		m_dUpgradeDis = false;
        m_bWorker = false;
    }

    /// <summary>
    /// Returns false at the first non-None cost the player cannot afford; a list that is empty or
    /// all None returns true.
    /// </summary>
    private bool _IsCostCheck( FacilityLevelItem pItem )
    {
        // コストチェック

        int[] iCostNum = pItem.GetCostNum();
        AssetCostKind[] iCostKind = pItem.GetCostKind();

        for (int i = 0; i < iCostKind.Length; i++)
        {
            // なしの場合はスキップ
            if (iCostKind[i] == AssetCostKind.None)
            {
                continue;
            }

            if (GlobalVariable.Instance.IsSufficientAssetCost(iCostKind[i], iCostNum[i]) == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// アンロックリスト設定
    /// </summary>
    private void _SetUnlockList(HeroBaseClass pBase)
    {
        int iHeroDataNum = GlobalVariable.Instance.GetHeroDataNum();
        int iLevel = pBase.GetLevel();

        string strIconFileName;
        Texture2D pTexture;
        UIGrid pGrid;
        GameObject pChildObj;

        HeroInfo pInfo;
        CharacterType eType;
        HeroLevelDataInfo pInfo2;

        // Clones from the last fill start at item001 and are destroyed; index 0 is the template
        // itself, which is only hidden and reused.
        for (int i = 1; i < m_iUnlockListNum; i++)
        {
            pChildObj = m_pUnlockListObj.transform.FindChild("Grid/item" + i.ToString("d3")).gameObject;
            Destroy(pChildObj);
        }
        m_iUnlockListNum = 0;
        m_pUnlockBaseItem.SetActive(false);

        pGrid = m_pUnlockListObj.transform.FindChild("Grid").GetComponent<UIGrid>();

        for (int j = 0; j < iHeroDataNum; j++)
        {
            pInfo = GlobalVariable.Instance.GetHeroData(j);
            if (pInfo == null)
            {
                continue;
            }

            eType = pInfo.GetCharacterType();
            pInfo2 = CharacterManager.Instance.GetHeroLevelInfo(eType);

            // アンロック可
            if (pInfo2.GetBaseRank() <= iLevel + 1)
            {
                continue;
            }

            // ここまで来たらNextLockハンドリング
            if (pInfo2.GetBaseRank() > iLevel + 2)
            {
                continue;
            }

            // The first entry reuses the template instead of cloning it, which is why the cleanup
            // loop starts at 1.
            if (m_iUnlockListNum == 0)
            {
                pChildObj = m_pUnlockBaseItem;
            }
            else
            {
                pChildObj = (GameObject)Instantiate(m_pUnlockBaseItem);
            }

            pChildObj.SetActive(true);
            // Each entry is named from the running count so that the next call can find and
            // destroy it by name.
            pChildObj.name = "item" + m_iUnlockListNum.ToString("d3");
            pChildObj.transform.parent = pGrid.transform;
            pChildObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            pChildObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            // それぞれアイコン取得して表示
            strIconFileName = CharacterManager.Instance.CreateIconFileName(eType, 0);
            // Icons use hero level 0, and here the loaded texture is assigned directly without
            // making a copy.
            pTexture = (Texture2D)Resources.Load("design/UI/CharaIcon/" + strIconFileName);
            pChildObj.transform.FindChild("image").GetComponent<UITexture>().mainTexture = pTexture;

            pChildObj.transform.FindChild("Label").GetComponent<UILabel>().text = "NEXT";


            m_iUnlockListNum++;
        }

        UIScrollView pView = m_pUnlockListObj.GetComponent<UIScrollView>();

        // With fewer than 3 entries, scrolling is off and the grid is centred; with 3 or more,
        // scrolling is on and the grid is anchored top-left.
        if (m_iUnlockListNum < 3)
        {
            pView.enabled = false;
        }
        else
        {
            pView.enabled = true;
        }

        pGrid.pivot = UIWidget.Pivot.Center;

        if (3 <= m_iUnlockListNum)
        {
            pGrid.pivot = UIWidget.Pivot.TopLeft;
        }

        // This asks UIGrid to lay out the new children again.
        pGrid.repositionNow = true;

    }

    /// <summary>
    /// ブロックボーナス計算
    /// </summary>
    private void _OnBlockHpBonus(FacilityBaseClass pBaseClass)
    {
        int i, x, size;

        int iBonus = 0;
        int iBonus2 = 0;

        // 横ボーナス
        size = pBaseClass.GetBlockSize();
        FacilityBlockPos pos = pBaseClass.GetBlockPos();
        for (i = 0; i < size; i++)
        {
            x = pos.x + i;

            int num = MapManager.Instance.GetBlockDataCount();

            for (int j = 0; j < num; j++)
            {
                FacilityBaseClass pClass = MapManager.Instance.GetBlockData(j);

                // 違う高さは関係ない
                if (pClass.GetBlockPos().y != pos.y)
                {
                    continue;
                }
                if (x < pClass.GetBlockPos().x)
                {
                    continue;
                }
                if (pClass.GetBlockPos().x + pClass.GetBlockSize() <= x)
                {
                    continue;
                }

                FacilityItem pItem = FacilityItemManager.Instance.GetItem(pClass.GetBlockType());
                FacilityLevelInfo pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
                FacilityLevelItem pFacilityLevelItem = pFacilityLevelInfo.GetItem(pClass.GetLevel());
                iBonus += pFacilityLevelItem.GetHP();
            }


            // 縦ボーナス
            iBonus2 += (pBaseClass.GetMaxHitPoint() / 100) * (5 * (pos.y + 1) );
        }


        m_pCorrection.SetActive(true);
        // Both bonuses are shown with a leading "+", even when they are 0.
        m_pCorrection.transform.FindChild("BlockNum").GetComponent<UILabel>().text = "+" + iBonus.ToString();
        m_pCorrection.transform.FindChild("HeightNum").GetComponent<UILabel>().text = "+" + iBonus2.ToString();

    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    
    /// <summary>
    /// Clears the click flags without rebuilding the menu, so the caller can poll again.
    /// </summary>
    public void Reset()
    {
        m_bClose = false;
        m_bCloseBtn = false;
        m_bUpgrade = false;
        m_bCrystal = false;
		m_dUpgradeDis = false;
        m_bWorker = false;
    }


    /// <summary>
    /// Destroys the preview model that Initialize created.
    /// </summary>
    public void Release()
    {
        Destroy(m_pModelObject);
    }

    public bool IsClose()
    {
        return m_bClose;
    }

    /// <summary>
    /// An upgrade request is reported only while m_bCloseBtn is false.
    /// </summary>
    public bool IsUpgrade()
    {
        if (m_bCloseBtn == true)
        {
            return false;
        }


        return m_bUpgrade;
    }

    /// <summary>
    /// Lets the caller set or clear the upgrade request after handling it.
    /// </summary>
    public void SetUpgrade( bool bFlag )
    {
        m_bUpgrade = bFlag;
    }


	public bool IsUpgradeDis()
	{
        if (m_bCloseBtn == true)
        {
            return false;
        }

		return m_dUpgradeDis;
	}

    public bool IsCrystal()
    {
        return m_bCrystal;
    }

    public bool IsWorker()
    {
        return m_bWorker;
    }

    /// <summary>
    /// Returns the arrays built by the last complete-data upgrade Initialize; until then the fields
    /// hold null.
    /// </summary>
    public int[] GetUpgradeCostvalue()
    {
        return m_iUpgradeCostValue;
    }

    public AssetCostKind[] GetUpgradeCostType()
    {
        return m_eUpgradeCostType;
    }


    /// <summary>
    /// Counts the slots with a recorded shortfall. For example, kinds None, X, None give 1.
    /// </summary>
    public int GetEnoughCostCount()
    {
        int iCount = 0;
        for (int i = 0; i < m_eUpgradeCostType.Length; i++)
        {
            if (m_eUpgradeCostType[i] == AssetCostKind.None)
            {
                continue;
            }

            iCount++;
        }

        return iCount;
    }


    /// <summary>
    /// ボタンクリック
    /// </summary>
    public void InuOnButtonClick(GameObject obj)
    {
        // チュートリアルで特定のボタン押すまで反応しない
        if (m_pTutorial.GetNowParam() == TutorialParam.HERO_ITEM_BTN)
        {
            if (m_pActiveUpgradeBtn != obj)
            {
                return;
            }
        }

        // 閉じる
        if (m_pCloseBtnObj == obj)
        {
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        else
        // アップグレード
        if (m_pActiveUpgradeBtn == obj)
        {
            // Both upgrade buttons need a free worker first; with none free, only m_bWorker is
            // set, no sound plays, and the upgrade flag stays false.
            if (m_pMapEditor.GetFreeWorkerNum(false) <= 0)
            {
                m_bWorker = true;
                return;
            }
            m_bUpgrade = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
        }
        else
        // アップグレード不可ボタン
        if (m_pActiveUpgradeDisBtn == obj)
        {
            if (m_pMapEditor.GetFreeWorkerNum(false) <= 0)
            {
                m_bWorker = true;
                return;
            }
            // A blocked upgrade only raises the flag and plays no sound; the caller reads the
            // shortfall through GetUpgradeCostvalue and GetUpgradeCostType.
            m_dUpgradeDis = true;
        }
    }

}
