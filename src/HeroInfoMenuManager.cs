/*
 * Drives a hero detail panel: Initialize fills a stats page and a skill page from character, level
 * and skill data, and shows one action button chosen by the menu type. Update runs each frame and
 * applies the page flips, re-summon and rest-timer refresh that the button handlers request
 * through flags. InuOnButtonClick only records which button was pressed, so the work happens on a
 * later Update. The rest-shortening button opens a confirmation dialog, which Update polls to
 * spend crystals and queue and send save data, or to swap in an error dialog that offers the shop.
 * Callers read IsClose, IsBack, IsRecast and IsShop to decide what to do with the panel.
 */
using UnityEngine;
using System;

public class HeroInfoMenuManager : MonoBehaviour
{
    //チュートリアルハンドル
    TutorialManager m_pTutorial;

    //タイトル
    UILabel m_pTitle;
    //ステータス画像
    GameObject m_pPramInfo;
    //スキル解説
    GameObject m_pSkillInfo;
    //スキル効果
    GameObject m_pEffectInfo;
    //スキル変更
    GameObject m_pSkillChange;
    //EXP
    GameObject m_pEXP;

    //ボタン
    GameObject m_pButton;

    //ボタン
    GameObject[] m_pButtonType;

    /// <summary>
    /// Cached in Awake. InuOnButtonClick finds out which button was pressed by comparing its
    /// GameObject argument against these by reference, so each must be the same object that is
    /// passed in.
    /// </summary>
    GameObject m_pCloseBtnObj;
    GameObject m_pBackBtnObj;
    GameObject m_pRightBtnObj;
    GameObject m_pLeftBtnObj;
    GameObject m_pRecastBtnObj;
    GameObject m_pWaitTimeBtnObj;

    private MessageManager m_pMessageManager;

    /// <summary>
    /// Request flags, all five reset to false by Initialize. Update clears right and left once it
    /// has applied them; close, back and recast are read by callers through the Is accessors.
    /// </summary>
    private bool m_bClose;
    private bool m_bBack;
    private bool m_bRight;
    private bool m_bLeft;
    private bool m_bRecast;

    /// <summary>
    /// Menu mode passed to Initialize. It picks the visible action button, decides whether the EXP
    /// bar shows, and decides whether Update runs the rest-timer refresh.
    /// </summary>
    private HeroBaseMenuType m_eType;
    private CharacterType m_eCharacterType;
    private GlobalVariable m_pGlobalVal;

    private HeroBaseClass m_pHeroBaseClass;
    /// <summary>
    /// Rank index used for every level-data lookup; the title displays this value plus one.
    /// </summary>
    private int m_iHeroLevel;
    private CharaInfo m_pCharaInfo;
    private UpgradeHeroData m_pUpgradeHeroData;
    /// <summary>
    /// Crystal price fixed when the rest-shortening button is pressed and charged later in Update
    /// if the player confirms, so the quoted price and the charged amount are the same number.
    /// </summary>
    private int m_iCrystalNum;

    /// <summary>
    /// Set only when the shop is chosen in the insufficient-crystal error dialog, always together
    /// with m_bClose.
    /// </summary>
    private bool m_bGotoShop;

    private CrystalManager m_pCrystalManager;


    /// <summary>
    /// While this is not None, Update only services the dialog box and InuOnButtonClick ignores
    /// every press.
    /// </summary>
    enum DialogMode
    {

        None,
        Confirmation,   // 確認ダイアログ表示中（いいえ、はい）
        Error,          // エラーメッセージ表示中
    };
    private DialogMode m_eDialogMode;
    private AssetCostKind m_eCostType;

    //!< 初期化.
    void Awake()
    {
        // Caches singletons and child objects once. The paths must match the prefab hierarchy:
        // FindChild returns null for a missing child, and the .gameObject or GetComponent access
        // on it would then throw.
        m_pGlobalVal = GlobalVariable.Instance;

        m_pMessageManager = MessageManager.Instance;
        m_pTutorial = TutorialManager.Instance;

        // Each panel owns its own CrystalManager. Initialize, Update and InuOnButtonClick all use
        // it to turn a remaining rest TimeSpan into a crystal count.
        m_pCrystalManager = new CrystalManager();
        m_pCrystalManager.Initalize();

        //タイトル
        m_pTitle = transform.FindChild("Window/Title").GetComponent<UILabel>();

        // ステータス
        m_pPramInfo = transform.FindChild("PramInfo").gameObject;
        // スキル解説
        m_pSkillInfo = transform.FindChild("SkillInfo").gameObject;
        // スキル効果
        m_pEffectInfo = transform.FindChild("EffectInfo").gameObject;
        // スキル変更
        m_pSkillChange = transform.FindChild("SkillChange").gameObject;
        // EXP
        m_pEXP = transform.FindChild("EXP").gameObject;

        //ボタン
        m_pButton = transform.FindChild("Button").gameObject;

        // Button slots are indexed by HeroBaseMenuType; the array size of 3 assumes WAIT, SET
        // and REST all fall below 3.
        m_pButtonType = new GameObject[3];

        // The Recast slot holds the re-summon button, SetNow the already-placed label, and Wait
        // the rest timer with its shortening button, matching the button paths cached below.
        m_pButtonType[(int)HeroBaseMenuType.WAIT] = m_pButton.transform.FindChild("Recast").gameObject;
        m_pButtonType[(int)HeroBaseMenuType.SET] = m_pButton.transform.FindChild("SetNow").gameObject;
        m_pButtonType[(int)HeroBaseMenuType.REST] = m_pButton.transform.FindChild("Wait").gameObject;

        m_pCloseBtnObj = transform.FindChild("Window/CloseBtn").gameObject;
        m_pBackBtnObj = transform.FindChild("Window/BackBtn").gameObject;
        m_pRightBtnObj = transform.FindChild("RightBtn").gameObject;
        m_pLeftBtnObj = transform.FindChild("LeftBtn").gameObject;
        m_pRecastBtnObj = transform.FindChild("Button/Recast/Button").gameObject;
        m_pWaitTimeBtnObj = transform.FindChild("Button/Wait/Btn").gameObject;


        // The Recast slot's title is set only here. Initialize and Update rewrite the titles of
        // the SET and REST slots instead.
        UILabel pTitleLabel =
            transform.FindChild("Button/Recast/Title").GetComponent<UILabel>();
        pTitleLabel.text = m_pMessageManager.GetText(Msg.IFO_GUIDE_HERO_TITLE);
    }

    /*!
   * @brief   初期化.
   */
    public void Initialize(
    HeroBaseClass pHeroBaseClass,
    CharacterType charaType,
    HeroBaseMenuType eType,
    int iLevel = -1)
    {
        //ステータス
        m_pPramInfo.SetActive(true);
        // Every call starts on the stats page with only the right arrow shown, so reopening the
        // panel returns to the first page.
        m_pSkillInfo.SetActive(false);
        m_pEffectInfo.SetActive(false);
        m_pRightBtnObj.SetActive(true);
        m_pLeftBtnObj.SetActive(false);
        m_pSkillChange.SetActive(false);
        m_eType = eType;
        m_eCharacterType = charaType;

        // With a null hero base the previous upgrade data is kept, but m_pHeroBaseClass is still
        // set to null below. The REST branch and Update's rest and recast paths call into it, so
        // those modes need a non-null hero base.
        if (pHeroBaseClass != null)
        {
            m_pUpgradeHeroData = pHeroBaseClass.GetUpgradeData();
        }

        m_pHeroBaseClass = pHeroBaseClass;


        //タイトル
        m_pTitle.text = m_pMessageManager.GetText(Msg.ADV_NO_TITLE);

        // パラメータの初期化
        InitParamText();

        // ボタンを全て非表示に.
        for (int i = 0; i < m_pButtonType.Length; i++)
        {
            // Hides all three slots first, so a slot shown by an earlier Initialize with a
            // different type does not stay visible.
            m_pButtonType[i].SetActive(false);
        }

        // INFO has no action button; every other type shows the single button whose slot matches
        // its enum value, which relies on WAIT, SET and REST indexing this three-element array.
        if (m_eType != HeroBaseMenuType.INFO)
        {
            m_pButtonType[(int)m_eType].SetActive(true);
        }

        //閉じるボタン
        m_pBackBtnObj.SetActive(true);

        // The upgrade sub-panel is hidden here and again after the character data is filled.
        // GetHeroBaseMenuTypeUpgrade returns false, and nothing in this class shows the sub-panel.
        GameObject pObj = 
        transform.FindChild("PramInfo/Upgread").gameObject;

        pObj.SetActive(false);

        m_pEXP.SetActive(false);
        // Depends on m_eType, which must already be assigned above.
        if (this.GetEXPActiveMode() == true)
        {
            m_pEXP.SetActive(true);
        }

        // Clearing these lets a reused panel start with no pending close, back, page or recast
        // request.
        m_bClose = false;
        m_bBack = false;
        m_bRight = false;
        m_bLeft = false;
        m_bRecast = false;

        // With no character, the panel keeps the placeholder title and the blanks from
        // InitParamText. It also skips the SET/REST button setup and the tutorial arrow below.
        if (m_eCharacterType == CharacterType.CHR_NONE)
        {
            return;
        }

        // 本来起動の際にCharacterTypeではなくレベルも渡す
        {
            // The default of -1 means no level was supplied, so the unit's current level is looked
            // up; any other value is used as given.
            m_iHeroLevel = iLevel;

            if (iLevel == -1)
            {
                m_iHeroLevel = CharacterManager.Instance.GetUnitLevel(m_eCharacterType);
            }
            m_pCharaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharacterType);

            //---

            CharaLevelItem pCharaLevelItem = m_pCharaInfo.GetLevelItem(m_iHeroLevel);

            HeroLevelDataInfo pLevelData = CharacterManager.Instance.GetHeroLevelInfo(m_eCharacterType);
            HeroLevelDataItem pHeroLevelDataItem = pLevelData.GetHeroLevelItem(m_iHeroLevel);
            // The next rank's item supplies the EXP target. For example, at index 2 this reads
            // index 3, and its EXP becomes the denominator of the bar below.
            HeroLevelDataItem pHeroLevelDataItemNext = pLevelData.GetHeroLevelItem(m_iHeroLevel + 1);

            // アクティブスキル(効果含む)
            SkillInfo pSkillInfo = SkillManager.Instance.GetSkillInfo(pLevelData.GetSkillType());

            //---

            //ヒーロー名
            m_pTitle.text = m_pCharaInfo.GetName() + " (" +
                m_pMessageManager.GetText(Msg.ADV_RANK) + (m_iHeroLevel + 1) + ")";

            // The result of GetPossessHeroData is used as the owned hero's data; when it is null
            // the EXP labels and bar are left untouched.
            HeroInfo pHeroInfo = m_pGlobalVal.GetPossessHeroData(m_eCharacterType);

            if (pHeroInfo != null)
            {
                // The text labels are filled only below the maximum rank and otherwise keep "---".
                // For example, with a max rank of 10, index 8 (shown as rank 9) gives 9 < 10 and
                // fills them; index 9 gives 10 < 10 and does not.
                if ((m_iHeroLevel + 1) < pLevelData.GetMaxRank())
                {
                    UILabel pEXPLabel = (UILabel)m_pEXP.transform.FindChild("NowEXP").GetComponent<UILabel>();
                    pEXPLabel.text = pHeroInfo.GetEXP().ToString();
                    pEXPLabel = (UILabel)m_pEXP.transform.FindChild("NextEXP").GetComponent<UILabel>();
                    pEXPLabel.text = pHeroLevelDataItemNext.GetEXP().ToString();
                }

                pObj = m_pEXP.transform.FindChild("Foreground").gameObject;
                UISlider pEXPBar = pObj.GetComponent<UISlider>();
                // Unlike the labels, the bar is set at every rank, as current EXP over the next
                // rank's EXP. For example, 30 of 120 gives 0.25.
                pEXPBar.value = (float)pHeroInfo.GetEXP() / (float)pHeroLevelDataItemNext.GetEXP();

            }

            //レベルによってステータスを更新
            String pInfoIconFilePath = CharacterManager.Instance.GetInfoIconFileName(m_eCharacterType, m_iHeroLevel);
            // The icon file name depends on both character and level, so the picture changes with
            // rank. Resources.Load returns null when no asset exists at the path, which leaves the
            // texture empty.
            Texture2D pInfoIcon = (Texture2D)Resources.Load("design/UI/CharaIcon/InfoIcon/" + pInfoIconFilePath);
            transform.FindChild("Character/InfoIcon").GetComponent<UITexture>().mainTexture = pInfoIcon;

            transform.FindChild("Character/Label").gameObject.SetActive(false);

            pObj = transform.FindChild("PramInfo").gameObject;

            // Each numbered row gets a localized title and a value. The row named 0_Cost is filled
            // with HP.
            HeroInfoMenuItem pItem = pObj.transform.FindChild("0_Cost").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_HP));
            pItem.SetLabelValue(pCharaLevelItem.GetHP());

            pItem = pObj.transform.FindChild("1_AttackPoint").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_ATTACK));
            pItem.SetLabelValue(pCharaLevelItem.GetAttackPoint());

            pItem = pObj.transform.FindChild("2_AttackSpeed").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_ATTACK_SPEED));
            // The attack interval is turned into text here, while HP and attack point are passed
            // to SetLabelValue as returned.
            pItem.SetLabelValue(pCharaLevelItem.GetAttackInterval().ToString());

            pItem = pObj.transform.FindChild("3_Speed").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_MOVE_SPEED));
            pItem.SetLabelValue(m_pCharaInfo.GetWalkSpeedText());

            pItem = pObj.transform.FindChild("4_Special").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_SPECIAL));
            pItem.SetLabelValue(m_pCharaInfo.GetDesc());

            pItem = pObj.transform.FindChild("5_AttackType").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_ATTACK_TYPE));
            pItem.SetLabelValue(m_pCharaInfo.GetAttackType());

            pItem = pObj.transform.FindChild("6_AttackTarget").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_ATTACK_TARGET));
            pItem.SetLabelValue(m_pCharaInfo.GetAttackTarget());

            pItem = pObj.transform.FindChild("7_Time").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_TIME));
            pItem.SetLabelValue(pHeroLevelDataItem.GetActiveTimeToString());

            pItem = pObj.transform.FindChild("8_WaitTime").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_WAIT_TIME));
            // The wait time comes from the rank formula in GetWaitTime, not from the level data
            // that feeds the 7_Time row.
            pItem.SetLabelValue(GetWaitTime(m_iHeroLevel));


            //スキル
            pItem = transform.FindChild("SkillInfo").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_SKILL));
            pItem.SetLabelValue(pSkillInfo.GetSkillName());
            pItem.SetTextValue(pSkillInfo.GetSkillText());


            //スキル効果
            pItem = transform.FindChild("EffectInfo").GetComponent<HeroInfoMenuItem>();
            pItem.SetTitle(m_pMessageManager.GetText(Msg.ADV_EFFECT));
            // The effect page shows "---" with empty text for every hero.
            pItem.SetLabelValue("---");
            pItem.SetTextValue(string.Empty);
        }

        if (m_eType == HeroBaseMenuType.SET)
        {
            UILabel pLabel = m_pButtonType[(int)m_eType].transform.FindChild("Title").GetComponent<UILabel>();
            pLabel.text = m_pMessageManager.GetText(Msg.ADV_SET_NOW);
        }
        else if (m_eType == HeroBaseMenuType.REST)
        {
            // Remaining rest time is computed with the hero base's boost value. The same TimeSpan
            // feeds both the time label and the crystal count, so the two describe one moment.
            TimeSpan pTime =
                CharacterManager.Instance.GetWaitTimeDate(m_eCharacterType, pHeroBaseClass.GetBoostValue());

            m_pCrystalManager.SetParam(5, 1);
            //休憩時間
            UILabel pLabel = m_pButtonType[(int)m_eType].transform.FindChild("Title").GetComponent<UILabel>();
            pLabel.text = m_pMessageManager.GetText(Msg.ADV_SLEEP_TIME);

            pLabel = m_pButtonType[(int)HeroBaseMenuType.REST].transform.FindChild("Time/Time").GetComponent<UILabel>();
            pLabel.text = m_pGlobalVal.GetTimeStr(pTime);

            pLabel = m_pButtonType[(int)HeroBaseMenuType.REST].transform.FindChild("Btn/Num").GetComponent<UILabel>();
            pLabel.text = m_pCrystalManager.GetCrystal(pTime).ToString();
        }

        // Re-fetched by path because pObj was rebound to other objects above.
        pObj = transform.FindChild("PramInfo/Upgread").gameObject;
        pObj.SetActive(false);


        if (m_pTutorial.GetNowAction() == TutorialAction.WAIT &&
            m_pTutorial.GetNowParam() == TutorialParam.HERO_BUY_BTN)
        {
            pObj.SetActive(false);
        }

        // 図鑑解説後画面
        if (m_pTutorial.GetNowParam() == TutorialParam.HERO_BUY_BTN)
        {
            // No WAIT check is made here. Update later moves the arrow on again when the player
            // flips to the skill page.
            m_pTutorial.SetArrow(TutorialParam.HERO_NEXT_PAGE_BTN);
        }
    }

    //!< パラメータの初期化
    public void InitParamText()
    {
        // Blanks every value the panel can show: the EXP labels get "---", while stat rows,
        // comment, skill and effect text get an empty string. Initialize calls this before
        // filling, so a field it skips, such as the EXP labels at max rank, shows no value left
        // over from the previous hero.
        UILabel pLabel;
        GameObject pObj;
        HeroInfoMenuItem pItem;
        // EXPは"---"で初期化
        string strText = "---";

        pLabel = m_pEXP.transform.FindChild("NowEXP").GetComponent<UILabel>();
        pLabel.text = strText;
        pLabel = m_pEXP.transform.FindChild("NextEXP").GetComponent<UILabel>();
        pLabel.text = strText;

        // From here on every field is blanked with an empty string instead of "---".
        strText = string.Empty;

        pObj = transform.FindChild("PramInfo").gameObject;

        pItem = pObj.transform.FindChild("0_Cost").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem = pObj.transform.FindChild("1_AttackPoint").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem = pObj.transform.FindChild("2_AttackSpeed").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem = pObj.transform.FindChild("3_Speed").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem = pObj.transform.FindChild("4_Special").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem = pObj.transform.FindChild("5_AttackType").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem = pObj.transform.FindChild("6_AttackTarget").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem = pObj.transform.FindChild("7_Time").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem = pObj.transform.FindChild("8_WaitTime").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);

        // コメント
        pLabel = transform.FindChild("Comment/Text").GetComponent<UILabel>();
        pLabel.text = string.Empty;

        // スキル解説
        pItem = transform.FindChild("SkillInfo").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem.SetTextValue(strText);

        // スキル効果
        pItem = transform.FindChild("EffectInfo").GetComponent<HeroInfoMenuItem>();
        pItem.SetLabelValue(strText);
        pItem.SetTextValue(strText);
    }

    void Update()
    {
        // While a dialog is open, only the dialog is serviced and the method returns early. Page
        // flips, recast and the rest-timer refresh wait until the dialog closes.
        if (m_eDialogMode != DialogMode.None)
        {
            GlobalVariable gv = GlobalVariable.Instance;
            DialogBoxManager dbox = gv.GetDialogBoxManager();
            switch (m_eDialogMode)
            {
                case DialogMode.Confirmation:
                    {

                        // In the tutorial step that expects the Yes button, a close without OK is
                        // discarded by clearing the dialog flags. The else-if below then never
                        // sees the close, and the mode stays Confirmation.
                        if (m_pTutorial.GetNowAction() == TutorialAction.WAIT &&
                            m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO_DIALOG_YES_BTN &&
                            !dbox.IsOk() && dbox.IsClose())
                        {
                            dbox.AllFlagOff();
                        }
                        
                        if (dbox.IsOk() == true)
                        {
                            // はい 選択
                            if (m_eType == HeroBaseMenuType.REST)
                            {
                                // Checked against m_iCrystalNum, the price fixed when the button
                                // was pressed, not a price recomputed from the current remaining
                                // time.
                                if (gv.IsSufficientAssetCost(AssetCostKind.Crystal, m_iCrystalNum) == true)
                                {
                                    gv.UseAssetCost(AssetCostKind.Crystal, m_iCrystalNum);

                                    //ここに休養開始の処理
                                    if (m_eType == HeroBaseMenuType.REST)
                                    {
                                        // Rest start is stored as the current time on the owned
                                        // hero's data. The result is used without a null check, so
                                        // this path needs the hero to be possessed.
                                        HeroInfo pHeroInfo = m_pGlobalVal.GetPossessHeroData(m_eCharacterType);
                                        pHeroInfo.SetWaitTime(gv.GetNowTime());
                                    }


                                    // The crystal spend, magic and unit save data and an update
                                    // for the hero base's block are all queued first, then sent
                                    // together by SendAllData, so every item must be added before
                                    // that call.
                                    FacilityAutoUpload.Instance.AddSyncUseCrystal(m_iCrystalNum);

                                    // ヒーローたちのデータを更新
                                    FacilityAutoUpload.Instance.AddSyncMagicSaveData();

                                    // 時間データを更新
                                    FacilityAutoUpload.Instance.AddSyncUnitSaveData();

                                    // ヒーローのタイマーを更新
                                    FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pHeroBaseClass.GetBlockPos(), m_pHeroBaseClass);

                                    // サーバーへゴー
                                    FacilityAutoUpload.Instance.SendAllData();

                                    // ダイアログモード無し
                                    m_eDialogMode = DialogMode.None;
                                    gv.CloseDialog();

                                    // A successful purchase also requests the panel close through
                                    // IsClose.
                                    m_bClose = true;
                                }
                                else
                                {
                                    // コストが足りなかった。
                                    dbox.Initialize(BtnType.ShopBtn,
                                        m_pMessageManager.GetText(Msg.DLG_HERO_SHOTEN_ERROR_TITLE),
                                        m_pMessageManager.GetText(Msg.DLG_HERO_SHOTEN_ERROR_MSG),
                                        false, 0, BtnItemType.Crystal);
                                    // Reuses the same dialog box with a shop button; the Error
                                    // case below then waits for shop or close.
                                    m_eDialogMode = DialogMode.Error;
                                }
                            }
                        }
                        else if (dbox.IsClose() == true)
                        {
                            // A close without OK ends the dialog without spending crystals.
                            GlobalVariable.Instance.CloseDialog();
                            m_eDialogMode = DialogMode.None;
                        }
                    }
                    break;

                //--------------------------------------------
                case DialogMode.Error:
                    {
                        // The shop choice sets both m_bGotoShop and m_bClose, so a caller checking
                        // IsClose must also check IsShop to tell a shop visit from a plain close.
                        if (dbox.IsShop() == true)
                        {
                            // ショップ訪問
                            m_bGotoShop = true;
                            m_bClose = true;
                            GlobalVariable.Instance.CloseDialog();
                            m_eDialogMode = DialogMode.None;
                        }
                        else if (dbox.IsClose() == true)
                        {
                            // 閉じる
                            GlobalVariable.Instance.CloseDialog();
                            m_eDialogMode = DialogMode.None;
                        }
                    }
                    break;
            }
            return;
        }

        // The back key is treated as a press of the on-screen back button, so it passes through
        // the same dialog and tutorial guards in InuOnButtonClick.
        if (GlobalVariable.Instance.IsPressBackKey() == true)
        {
            InuOnButtonClick(m_pBackBtnObj);
            return;
        }


        // Set only in the recast branch, so unit save data is queued after the chain and only on a
        // frame that re-summoned.
        bool bRecast = false;

        // One else-if chain in priority order: right flip, left flip, recast, then the rest
        // refresh. At most one runs per frame, and the REST refresh runs on every frame where
        // nothing else is pending.
        if (m_bRight == true)
        {
            //ステータス
            m_pPramInfo.SetActive(false);
            m_pSkillInfo.SetActive(true);
            m_pEffectInfo.SetActive(true);
            m_pRightBtnObj.SetActive(false);
            m_pLeftBtnObj.SetActive(true);
            m_bRight = false;

            // 図鑑解説後画面
            if (m_pTutorial.GetNowAction() == TutorialAction.WAIT &&
                    m_pTutorial.GetNowParam() == TutorialParam.HERO_BUY_BTN)
            {
                // Flipping to the skill page during this step moves the tutorial arrow on to the
                // base setting button.
                m_pTutorial.SetArrow(TutorialParam.HERO_BASE_SETTING_BTN);
            }
        }
        else
            if (m_bLeft == true)
            {
                //左ボタン
                m_pPramInfo.SetActive(true);
                m_pSkillInfo.SetActive(false);
                m_pEffectInfo.SetActive(false);
                m_pRightBtnObj.SetActive(true);
                m_pLeftBtnObj.SetActive(false);
                m_bLeft = false;
            }
            else
                if (m_bRecast == true)
                {
                    //再召還

                    m_pGlobalVal.AddPossessHeroData(m_pGlobalVal.GetHeroData(m_eCharacterType));
                    // Re-summon first adds the hero data to the possessed list and then tries to
                    // change to it. If ChangeHeroData returns false, one employed unit of this
                    // type is added instead. The hero base is then set to this character and the
                    // panel requests close.
                    if (m_pGlobalVal.ChangeHeroData(m_eCharacterType) == false)
                    {
                        m_pGlobalVal.AddEmployUnit(m_eCharacterType, 1);
                    }
                    m_pHeroBaseClass.SetHeroType(m_eCharacterType);

                    m_bClose = true;
                    bRecast = true;
                }
                else
                    if (m_eType == HeroBaseMenuType.REST)
                    {
                        //休憩

                        TimeSpan pTime =
                        CharacterManager.Instance.GetWaitTimeDate(
                        m_eCharacterType, m_pHeroBaseClass.GetBoostValue());

                        // The timer and crystal labels are recomputed from the current remaining
                        // time on every frame, so they count down while the panel is open.
                        UILabel pLabel = m_pButtonType[(int)HeroBaseMenuType.REST].transform.FindChild("Time/Time").GetComponent<UILabel>();
                        pLabel.text = m_pGlobalVal.GetTimeStr(pTime);

                        pLabel = m_pButtonType[(int)HeroBaseMenuType.REST].transform.FindChild("Btn/Num").GetComponent<UILabel>();
                        pLabel.text = m_pCrystalManager.GetCrystal(pTime).ToString();

                        // Tests only the seconds component of the span, which ranges from -59 to
                        // 59, not TotalSeconds. A span of -3 seconds passes, while a span of
                        // exactly -60 seconds has a component of 0 and does not.
                        if (pTime.Seconds < 0)
                        {
                            // 起床できる状態
                            m_pButtonType[(int)m_eType].SetActive(false);
                            // If the hero base already holds this character, the SET slot is
                            // shown; otherwise the WAIT slot with the re-summon button is shown.
                            // The REST slot was hidden just above in both cases.
                            if (m_eCharacterType == m_pHeroBaseClass.GetHeroType())
                            {
                                    pLabel = m_pButtonType[(int)m_eType].transform.FindChild("Title").GetComponent<UILabel>();
                                    pLabel.text = m_pMessageManager.GetText(Msg.ADV_SET_NOW);
                                    m_pButtonType[(int)HeroBaseMenuType.SET].SetActive(true);
                            }
                            else
                            {
                                //再召還が使用できる
                                m_pButtonType[(int)HeroBaseMenuType.WAIT].SetActive(true);
                            }
                        }
                    }

        // Only queued here; unlike the purchase path, SendAllData is not called.
        if (bRecast == true)
        {
            FacilityAutoUpload.Instance.AddSyncUnitSaveData();
        }
    }

    //をアップグレードタイムを設置
    public void SetCompUpgradeTime(HeroInfo heroInfo)
    {
        // Completion time is now plus the next rank's create time. For example, a create time of 2
        // hours at 10:00 gives 12:00. It reads m_iHeroLevel, so Initialize must have set the level
        // for the same hero first.
        DateTime nowDateTime = GlobalVariable.Instance.GetNowTime();
        DateTime pUpdateDateTime = GlobalVariable.Instance.GetNowTime();

        CharaLevelInfo pInfo = CharacterManager.Instance.GetCharaLevelInfo(heroInfo.GetCharacterType());
        pUpdateDateTime = nowDateTime.Add(pInfo.GetItem(m_iHeroLevel + 1).GetCreateTime());

        heroInfo.SetCompTime(pUpdateDateTime);
    }

    /// <summary>
    /// Turns a rank index into a cool-down number. The index is made 1-based; ranks 1 to 10 give 5
    /// per rank, ranks 11 to 20 give 50 plus 10 per rank above 10, and anything higher keeps 150.
    /// For example, index 0 gives 5, index 14 gives 50 + 5*10 = 100, index 25 gives 150, and index
    /// -1 gives 0.
    /// </summary>
    public string GetWaitTime(int iLevel)
    {
        int iCoolTime = 150;

        iLevel++;

        if (iLevel <= 10)
        {
            iCoolTime = iLevel * 5;
        }
        else if ((10 < iLevel) && (iLevel <= 20))
        {
            iCoolTime = 50 + (iLevel - 10) * 10;
        }
        // The number is passed as the argument of a localized message, which supplies the
        // surrounding text.
        return MessageManager.Instance.GetText(Msg.IFO_TIME_STRING_02, iCoolTime.ToString());
    }

    /// <summary>
    /// EXP shows for WAIT, never for INFO or REST, and for any other type only when the hero is
    /// possessed, because the upgrade check below returns false.
    /// </summary>
    public bool GetEXPActiveMode()
    {
        if (m_eType == HeroBaseMenuType.WAIT)
        {
            return true;
        }
        else if (m_eType == HeroBaseMenuType.INFO)
        {
            // 他ヒーローの場合
            return false;
        }
        else if (m_eType == HeroBaseMenuType.REST)
        {
            return false;
        }
        else
        {
            if (this.GetHeroBaseMenuTypeUpgrade() == false)
            {
                HeroInfo pHeroInfo = m_pGlobalVal.GetPossessHeroData(m_eCharacterType);
                if (pHeroInfo != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false, so GetEXPActiveMode always goes on to its possessed-hero check.
    /// </summary>
    public bool GetHeroBaseMenuTypeUpgrade()
    {
        
        return false;
    }

    public HeroBaseMenuType GetMenuType()
    {
        return m_eType;
    }

    /// <summary>
    /// None of these accessors clears its flag, so a true value stays until the next Initialize.
    /// m_bGotoShop is not among the flags Initialize resets.
    /// </summary>
    public bool IsClose()
    {
        return m_bClose;
    }

    public bool IsBack()
    {
        return m_bBack;
    }

    public bool IsRecast()
    {
        return m_bRecast;
    }

    public bool IsShop()
    {
        return m_bGotoShop;
    }

    /// <summary>
    /// Compares obj by reference with the cached buttons and only records the request; Update, or
    /// the caller reading the flags, does the work. Presses are ignored while a dialog is open, and
    /// the tutorial guards run before any flag is set.
    /// </summary>
    public void InuOnButtonClick( GameObject obj )
    {
        if (m_eDialogMode != DialogMode.None)
        {
            return;
        }

        // In the recall step, every button except re-summon is ignored. In the other listed steps,
        // only close, or close and back, are blocked, and other buttons pass through.
        if (m_pTutorial.GetNowAction() == TutorialAction.WAIT &&
            m_pTutorial.GetNowParam() == TutorialParam.RECALL_BTN)
        {
            // 増殖復活ボタン
            if (m_pRecastBtnObj != obj)
            {
                return;
            }
        }
        else if (m_pTutorial.GetNowAction() == TutorialAction.WAIT &&
            m_pTutorial.GetNowParam() == TutorialParam.HERO_BUY_BTN)
        {
            // アーサー設定説明
            if(m_pCloseBtnObj == obj)
            // 閉じるボタン
            {
                return;
            }
        }
        else if (m_pTutorial.GetNowAction() == TutorialAction.WAIT &&
            m_pTutorial.GetNowParam() == TutorialParam.HERO_BASE_SETTING_BTN) 
        {
            // アーサー再配置説明
            if(m_pCloseBtnObj == obj || m_pBackBtnObj == obj )
            // 閉じる、戻るボタン
            {
                return;
            }
        }
        else if (m_pTutorial.GetNowAction() == TutorialAction.WAIT &&
            m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO_CRYSTAL_BTN)
        {
            // 眠りのガス説明
            if (m_pCloseBtnObj == obj || m_pBackBtnObj == obj)
            // 閉じる、戻るボタン
            {
                return;
            }
        }

        if (m_pCloseBtnObj == obj )
        {
            //閉じる
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        else if (m_pBackBtnObj == obj)
        {
            m_bBack = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        else if (m_pRightBtnObj == obj)
        {
            m_bRight = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
        }
        else if (m_pLeftBtnObj == obj)
        {
            m_bLeft = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
        }
        else if (m_pRecastBtnObj == obj)
        {
            m_bRecast = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
        }
        else
        if (m_pWaitTimeBtnObj == obj)
        {
            // Opens a Yes/No dialog whose price is computed here with a boost value of 1. The
            // price is stored in m_iCrystalNum so Update charges the same amount if Yes is chosen.
            m_eDialogMode = DialogMode.Confirmation;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
            TimeSpan pTime =
            CharacterManager.Instance.GetWaitTimeDate(m_eCharacterType, 1);
            m_iCrystalNum = m_pCrystalManager.GetCrystal(pTime);
            GlobalVariable.Instance.ShowDialog(
                BtnType.SelectBtn,
                m_pMessageManager.GetText(Msg.DLG_HERO_WAITTIME_SHOTEN_TITLE),
                m_pMessageManager.GetText(Msg.DLG_HERO_WAITTIME_SHOTEN_MSG, m_iCrystalNum.ToString()), false);


            m_pCrystalManager.SetLastCrystal(m_iCrystalNum);

            // In the step that points at this button, the arrow is removed and the tutorial
            // advances, after the dialog has already been shown.
            if (m_pTutorial.GetNowAction() == TutorialAction.WAIT &&
                m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO_CRYSTAL_BTN)
            {
                m_pTutorial.YajirushiOff();
                m_pTutorial.NextStep();
            }
        }
    }

    /// <summary>
    /// Back and close entry points route through InuOnButtonClick, so the same dialog and tutorial
    /// guards apply to them.
    /// </summary>
    public void OnBackButtonClick()
    {
        InuOnButtonClick(m_pBackBtnObj);
    }

    public void OnCloseButtonClick()
    {
        InuOnButtonClick(m_pCloseBtnObj);
    }
}
