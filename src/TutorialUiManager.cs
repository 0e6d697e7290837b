/*
 * Controls the tutorial overlay: maid and knight figures, speech bubbles that reveal text one
 * character per frame, a "next" prompt that waits for a touch, a pointer arrow, and a screenshot
 * window. Initialize must run first, since it looks up every child object the other methods use,
 * and it ends by hiding everything through AllOff. A caller starts an effect, then polls the
 * matching Is… method. Update advances the text reveal and the button wait from InputManager touch
 * state. Arrow targets on the map or in battle are handed to whichever of MapEditorProc or
 * BattleManager has been set.
 */
using UnityEngine;

public class TutorialUiManager : MonoBehaviour
{
    /// <summary>
    /// Text reveal phases: DispText appends characters, Wait holds the full text for a few frames,
    /// and None means Update leaves the bubble text alone.
    /// </summary>
    private enum TextState
    {
        None,
        DispText,
        Wait,
    }
    
    // +-------------+
    // |  Variable   |          
    // +-------------+
    private InputManager m_pInputMng;
    
    /// <summary>
    /// Set through SetMapEditor and SetBattleManager. InitYajirushi uses the editor if both are
    /// set, but YajirushiOff releases the arrow on both.
    /// </summary>
    private MapEditorProc  m_pEditorProc;   // エディタ
    private BattleManager  m_pBattleMng;    // バトル
    
    private GameObject m_pMaidObj;
    private MaidManager m_pMaidManager;
    private GameObject m_pMaidFukidashi;
    private UILabel    m_pMaidFukidashiLabel;
    
    private GameObject m_pKnightObj;
    private MaidManager m_pKnightManager;
    private GameObject m_pKnightFukidashi;
    private UILabel    m_pKnightFukidashiLabel;
    
    private GameObject m_pKnight2Obj;
    private MaidManager m_pKnight2Manager;
    
    private GameObject m_pNextUIObj;
    
    private GameObject m_pYajirushiObj;
    private GameObject m_pYajirushiParentObj;
    
    private GameObject m_pScreenWindow;
    private UITexture m_pScreenTexture;
    private UILabel   m_pScreenWindowTitle;
    
    
    /// <summary>
    /// Text reveal state, shared by the maid and knight bubbles. Only one reveal can run at a time,
    /// because each Start…TextAnime call overwrites it.
    /// </summary>
    private bool m_bTextAnimation;
    private TextState m_eTextState;
    /// <summary>
    /// Full text being revealed. m_iTextIndex is how many characters are already shown.
    /// </summary>
    private string m_strLabelBack;
    /// <summary>
    /// Frames left before the next character appears. m_iTextDispWaitCount counts the hold after
    /// the last one.
    /// </summary>
    private int m_iTextDispCount;
    private int m_iTextDispWaitCount;
    private int m_iTextIndex;
    private int m_iTextLen;
    /// <summary>
    /// True while the next prompt waits for a touch. Update clears it.
    /// </summary>
    private bool m_bPushButton;
    
    //*********************************************************
    // 初期化
    //*********************************************************
    public void Initialize() 
    {
        // Cached here because Update reads touch state every frame.
        m_pInputMng = InputManager.Instance;

        // These child paths must exist in the prefab, or the lookup fails with a null reference
        // here and not later.
        m_pMaidObj          = transform.FindChild("Maid/Panel/Maid").gameObject;
        m_pMaidManager      = m_pMaidObj.GetComponent<MaidManager>();
        m_pMaidFukidashi    = transform.FindChild("Maid/Panel/MaidFukidashi").gameObject;
        m_pMaidFukidashiLabel = m_pMaidFukidashi.transform.FindChild("Label").GetComponent<UILabel>();
        
        m_pKnightObj         = transform.FindChild("Knight/Panel/Knight").gameObject;
        m_pKnightManager     = m_pKnightObj.GetComponent<MaidManager>();
        m_pKnightFukidashi   = transform.FindChild("Knight/Panel/KnightFukidashi").gameObject;
        m_pKnightFukidashiLabel = m_pKnightFukidashi.transform.FindChild("Label").GetComponent<UILabel>();
        
        m_pKnight2Obj       = transform.FindChild("Knight2/Panel").gameObject;
        m_pKnight2Manager   = m_pKnight2Obj.GetComponent<MaidManager>();
        
        m_pNextUIObj        = transform.FindChild("NextUI/Panel/NextUI").gameObject;
        
        m_pYajirushiObj     = transform.FindChild("Yajirushi").gameObject;
        // The arrow's original parent is kept so InitYajirushi can reattach it after a battle case
        // has moved it under a battle UI object.
        m_pYajirushiParentObj  = m_pYajirushiObj.transform.parent.gameObject;
        
        m_pScreenWindow     = transform.FindChild("ScreenWindow").gameObject;
        m_pScreenTexture    = m_pScreenWindow.transform.FindChild("Texture").GetComponent<UITexture>();
        m_pScreenWindowTitle= m_pScreenWindow.transform.FindChild("Title").GetComponent<UILabel>(); 
        // This label is cleared once and never stored, so nothing else in this class writes to it.
        m_pScreenWindow.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty; 
        
        // Starts with every element hidden. The arrow release calls are skipped here unless
        // SetMapEditor or SetBattleManager ran before Initialize.
        AllOff();
    }
    
    public void SetMapEditor(MapEditorProc pEditor)
    {
        m_pEditorProc = pEditor;
    }
    
    public void SetBattleManager(BattleManager pBtlMng)
    {
        m_pBattleMng = pBtlMng;
    }
    
    //*********************************************************
    // Maid
    //*********************************************************
    // カラー設定
    public void InitMaidColor(MaidColor eColor)
    {
        m_pMaidManager.ChangeColor(eColor);
    }
    
    // アニメ初期化
    public void InitMaidAnime()
    {
        // Only makes the figure visible. The animation itself starts in StartMaindAnime.
        m_pMaidObj.SetActive(true);
    }

    // アニメ開始
    public void StartMaindAnime(bool bForward)
    {
        // The maid alone gets a fixed 0.75 duration, set right after play starts. The knight
        // figures keep whatever duration their MaidManager has.
        m_pMaidManager.Play(bForward);
        m_pMaidManager.SetDuration(0.75f);
    }

    // アニメチェック
    public bool IsMaidAnime()
    {
        return m_pMaidManager.IsPlaying();
    }
    
    //--------------------------------------------------
    // 吹き出し
    //--------------------------------------------------
    
    // アニメ初期化
    public void InitMaidFukidashiAnime()
    {
        // Showing the bubble happens here. The Start method below only handles hiding it.
        m_pMaidFukidashi.SetActive(true);
    }
    
    // アニメ開始
    public void StartMaidFukidashiAnime(bool bForward)
    {
        // Forward means closing: text is cleared and the bubble and next prompt are hidden at
        // once. A false argument does nothing.
        if (bForward) {
            m_pMaidFukidashiLabel.text = string.Empty;
            m_pMaidFukidashi.SetActive(false);
            m_pNextUIObj.SetActive(false); 
        }
    }

    // アニメチェック
    public bool IsMaidFukidashiAnime()
    {
        // There is no bubble animation to wait on, so callers polling this move on at once.
        return false;
    }
    
    public void StartMaidFukidashiTextAnime(string text)
    {
        // Update appends every character to both bubble labels, so the other speaker's label is
        // disabled to keep only this one visible.
        m_pKnightFukidashiLabel.enabled = false;
        m_pMaidFukidashiLabel.enabled = true;
        m_pMaidFukidashiLabel.text = string.Empty;
        m_strLabelBack  = text;
        m_iTextLen  = m_strLabelBack.Length;
        m_bTextAnimation = true;
        m_eTextState = TextState.DispText;
        // Trace for "Hi": the first character appears on the 5th Update, "i" on the 6th, then Wait
        // holds for 15 more frames before IsMaidFukidashiTextAnime turns false.
        m_iTextDispCount = 5;
        m_iTextDispWaitCount = 15;
        m_iTextIndex = 0;
    }
    
    public bool IsMaidFukidashiTextAnime()
    {
        // Same flag as IsKnightFukidashiTextAnime, since both bubbles share one reveal state.
        return m_bTextAnimation;
    }
    
    
    //*********************************************************
    // Knight
    //*********************************************************
    
    // アニメ初期化
    public void InitKnightAnime()
    {
        m_pKnightObj.SetActive(true);
    }

    // アニメ開始
    public void StartKnightAnime(bool bForward)
    {
        // No duration is set here, unlike the maid animation.
        m_pKnightManager.Play(bForward);
    }
    
    // アニメチェック
    public bool IsKnightAnime()
    {
        return m_pKnightManager.IsPlaying();
    }
    
    //--------------------------------------------------
    // knight2
    //--------------------------------------------------
    
    // アニメ初期化
    public void InitKnight2Anime()
    {
        m_pKnight2Obj.SetActive(true);
    }

    // アニメ開始
    public void StartKnight2Anime(bool bForward)
    {
        m_pKnight2Manager.Play(bForward);
    }
    
    // アニメチェック
    public bool IsKnight2Anime()
    {
        return m_pKnight2Manager.IsPlaying();
    }
    
    
    //--------------------------------------------------
    // 吹き出し
    //--------------------------------------------------
    
    // アニメ初期化
    public void InitKnightFukidashiAnime()
    {
        m_pKnightFukidashi.SetActive(true);
    }
    
    // アニメ開始
    public void StartKnightFukidashiAnime(bool bForward)
    {
        // Same closing behaviour as the maid bubble. It also hides the shared next prompt.
        if (bForward) {
            m_pKnightFukidashiLabel.text = string.Empty;
            m_pKnightFukidashi.SetActive(false);
            m_pNextUIObj.SetActive(false);        
        }
    }

    // アニメチェック
    public bool IsKnightFukidashiAnime()
    {
        return false;
    }
    
    public void StartKnightFukidashiTextAnime(string text)
    {
        // Mirror of StartMaidFukidashiTextAnime with the labels swapped. Both write the same
        // shared reveal fields.
        m_pMaidFukidashiLabel.enabled = false;
        m_pKnightFukidashiLabel.enabled = true;
        m_pKnightFukidashiLabel.text = string.Empty;
        m_strLabelBack  = text;
        m_iTextLen  = m_strLabelBack.Length;
        m_bTextAnimation = true;
        m_eTextState = TextState.DispText;
        m_iTextDispCount = 5;
        m_iTextDispWaitCount = 15;
        m_iTextIndex = 0;
    }
    
    public bool IsKnightFukidashiTextAnime()
    {
        return m_bTextAnimation;
    }
    
    
    //*********************************************************
    // ボタン移行待ち
    //*********************************************************
    public void StartButtonWait()
    {
        // Shows the prompt and arms the wait. The next touch that reaches Ended in Update clears
        // both.
        m_pNextUIObj.SetActive(true);
        m_bPushButton = true;
    }

    public bool IsButtonWait()
    {
        return m_bPushButton;
    }
    
    //*********************************************************
    // 矢印
    //*********************************************************
    public void InitYajirushi(TutorialParam eParam)
    {
        // Logs which tutorial target the arrow is being set up for.
        DebugLog.Log(eParam.ToString());
        
        // Every call first returns the arrow to its own parent with no offset or rotation, so a
        // previous battle case's reparenting or rotation does not carry over. Visibility is not
        // reset here.
        m_pYajirushiObj.transform.parent = m_pYajirushiParentObj.transform;
        m_pYajirushiObj.transform.localPosition = new Vector3(0f,0f,0f);
        m_pYajirushiObj.transform.localRotation = Quaternion.Euler(0f,0f,0f);
        
        switch (eParam)
        {
        // Local positions in these cases are offsets in the original parent's space, laid out for
        // the shop button grid.
        case TutorialParam.SHOP_DECO_BTN: 
            m_pYajirushiObj.SetActive(true); 
            m_pYajirushiObj.transform.localPosition = new Vector3(320f,200f,0f);
            break;
        case TutorialParam.SHOP_FACTORY_BTN: 
            m_pYajirushiObj.SetActive(true); 
            m_pYajirushiObj.transform.localPosition = new Vector3(0f,200f,0f);
            break;
        case TutorialParam.SHOP_OFFENSE_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(-320f,-40f,0f);
            break;
        case TutorialParam.SHOP_DIFENSE_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(0f,-40f,0f);
            break;
        case TutorialParam.SHOP_SPECIAL_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(320f,-40f,0f);
            break;
                
        // All confirmation dialogs share one layout, so their yes buttons take the same arrow
        // offset.
        case TutorialParam.GOLDPOMP_DIALOG_YES_BTN:
        case TutorialParam.MANAPOMP_DIALOG_YES_BTN:
        case TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN:
        case TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN: 
        case TutorialParam.HEROBASE_DIALOG_YES_BTN: 
        case TutorialParam.DORMANT_HERO_DIALOG_YES_BTN: 
        case TutorialParam.MAINBASE_DIALOG_YES_BTN: 
        case TutorialParam.ARCHERTOWER_DIALOG_YES_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(156f,-30f,0f);
            break;
            
        // No arrow action: position and rotation are reset, but the arrow keeps its previous
        // visibility.
        case TutorialParam.KOYOU_KNIGHT_BTN: 
        case TutorialParam.KOYOU_ARCHER_BTN: 
            break;
            
        case TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN: 
        case TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(410f,150f,0f);
            break;
            
        case TutorialParam.INFO_UPGRADE_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(3f,-150f,0f);
            break;
            
        case TutorialParam.BUY_WORKER_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(160f,-30f,0f);
            break;

        case TutorialParam.HERO_NEXT_PAGE_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(486f,90f,0f);
            break;

        case TutorialParam.DORMANT_HERO_CRYSTAL_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(-270f,-130f,0f);
            break;
            
        case TutorialParam.RECALL_BTN: 
        case TutorialParam.HERO_BASE_SETTING_BTN:  
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(-266f,-130f,0f);
            break;
            
        case TutorialParam.INFO_OK_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(70f,-170f,0f);
            // This case also turns the arrow by -90 degrees around z to point sideways at the
            // button.
            m_pYajirushiObj.transform.localRotation = Quaternion.Euler(0f,0f,-90f);
            break;
            
        case TutorialParam.RANK_EASY_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(-320f,260f,0f);
            break;
            
        case TutorialParam.BATTLE_BACK_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(-355f,-60f,0f);
            break;
            
        case TutorialParam.FRIEND_OK_BUTTON: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(156f,30f,0f);
            break;
            
        case TutorialParam.FRIEND_END_BUTTON: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(0,30f,0f);
            break;
            
        // These targets are map models, world objects or scene buttons outside this overlay. The
        // local arrow is left untouched and the editor or battle manager draws its own. If neither
        // is set, nothing is shown.
        case TutorialParam.SHOP_BTN:
        case TutorialParam.BRIDGE_MODEL:
        case TutorialParam.LEFT_BLOCK_MODEL:
        case TutorialParam.GARNESTONE:
        case TutorialParam.GOLDPOMP_MODEL:
        case TutorialParam.MONEY_FUKIDASHI:
        case TutorialParam.MANAPOMP_MODEL:
        case TutorialParam.MANA_FUKIDASHI:
        case TutorialParam.SAKABA_MODEL:
        case TutorialParam.BATTLE_BTN:
        case TutorialParam.SINGLE_BTN:
        case TutorialParam.HEROBASE_MODEL:
        case TutorialParam.TAP_START:
        case TutorialParam.SLIME_MODEL:
        case TutorialParam.SHIELD_ICON:
        case TutorialParam.MAINBASE_MODEL:
        case TutorialParam.ARCHERTOWER_MODEL:
        case TutorialParam.ARCHERTOWER_BLOCK_MODEL:
        case TutorialParam.EXIT_BTN: 
        case TutorialParam.TAP_START_2: 
        case TutorialParam.REPLAY_BTN: 
        case TutorialParam.SETTING_BTN: 
        case TutorialParam.CAMP_MODEL: 
            if (m_pEditorProc != null) {
                m_pEditorProc.InitTutorialArrow(eParam);
            } else if (m_pBattleMng != null) {
                m_pBattleMng.InitTutorialArrow(eParam);
            }
            break;
        // Battle UI cases look up the menu under "UI/Camera/Anchor" at call time and parent the
        // arrow to the target. The local offset is then relative to that icon, so the arrow
        // follows it.
        case TutorialParam.ARCHER_ICON: 
        {
            var pBMenuMng = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleMenuManager>();
            var pIcon = pBMenuMng.GetIcon(CharacterType.PC_ARCHER);
            
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.parent = pIcon.transform;
            m_pYajirushiObj.transform.localPosition = new Vector3(0f,64f,0f);
            // Raises the arrow sprite's depth so it draws over the icon it is now parented to.
            m_pYajirushiObj.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            break;
        }
            
        // No arrow action, as with the hire buttons above.
        case TutorialParam.TAP_5: 
            break;
            
        case TutorialParam.ENEMY_SHIGEN: 
        {
            var pMenuMng = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleInfomationMenuManager>();
            var pObj     = pMenuMng.transform.FindChild("Enemy/ManaNumUI").gameObject;
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.parent = pObj.transform;
            m_pYajirushiObj.transform.localPosition = new Vector3(150f,0f,0f);
            // Rotations turn the arrow toward its target: -90 and 90 point sideways from the right
            // and left, and 180 flips it for targets above.
            m_pYajirushiObj.transform.localRotation = Quaternion.Euler(0f,0f,-90f);
            break;
        }
        case TutorialParam.MY_HERO_RANK: 
        {
            var pMenuMng = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleInfomationMenuManager>();
            var pObj     = pMenuMng.transform.FindChild("PlayerInfo/HeroLevelUI").gameObject;
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.parent = pObj.transform;
            m_pYajirushiObj.transform.localPosition = new Vector3(-150f,0f,0f);
            m_pYajirushiObj.transform.localRotation = Quaternion.Euler(0f,0f,90f);
            break;
        }
            
        case TutorialParam.BATTLE_HERO_RANK: 
        {
            var pMenuMng = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleInfomationMenuManager>();
            var pObj     = pMenuMng.transform.FindChild("HeroPoint").gameObject;
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.parent = pObj.transform;
            m_pYajirushiObj.transform.localPosition = new Vector3(92f,0f,0f);
            m_pYajirushiObj.transform.localRotation = Quaternion.Euler(0f,0f,-90f);
            break;
        }

        case TutorialParam.TIMER: 
        {
            var pMenuMng = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleInfomationMenuManager>();
            var pObj     = pMenuMng.transform.FindChild("TimerLabel").gameObject;
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.parent = pObj.transform;
            m_pYajirushiObj.transform.localPosition = new Vector3(0f,-64f,0f);
            m_pYajirushiObj.transform.localRotation = Quaternion.Euler(0f,0f,180f);
            break;
        }
            
        case TutorialParam.NEXT_MATCHING: 
        {
            var pMenuMng = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleInfomationMenuManager>();
            var pObj     = pMenuMng.transform.FindChild("Battle/NextMatchingBtn").gameObject;
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.parent = pObj.transform;
            m_pYajirushiObj.transform.localPosition = new Vector3(0f,-40f,0f);
            m_pYajirushiObj.transform.localRotation = Quaternion.Euler(0f,0f,180f);
            break;
        }
            
        case TutorialParam.HERO_ICON: 
        {
            var pBMenuMng = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleMenuManager>();
            // The false and true arguments pick the own hero icon here and the rental hero icon in
            // the next case.
            var pIcon = pBMenuMng.GetHeroIcon(false);
            
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.parent = pIcon.transform;
            m_pYajirushiObj.transform.localPosition = new Vector3(0f,64f,0f);
            m_pYajirushiObj.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            break;
        }
            
        case TutorialParam.RENTAL_HERO_ICON:
        {
            var pBMenuMng = GameObject.Find("UI/Camera/Anchor").GetComponentInChildren<BattleMenuManager>();
            var pIcon = pBMenuMng.GetHeroIcon(true);
            
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.parent = pIcon.transform;
            m_pYajirushiObj.transform.localPosition = new Vector3(0f,64f,0f);
            m_pYajirushiObj.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            break;
        }

        case TutorialParam.DEFENSE_REPLAY_BTN: 
            m_pYajirushiObj.SetActive(true);
            m_pYajirushiObj.transform.localPosition = new Vector3(420,150f,0f);
            break;
        }
    }
    
    /// <summary>
    /// Hides the local arrow but leaves its current parent. The next InitYajirushi reattaches it.
    /// </summary>
    public void YajirushiOff()
    {
        m_pYajirushiObj.SetActive(false);
        // Both managers are released when set, even though InitYajirushi only used one of them.
        if (m_pEditorProc != null) {
            m_pEditorProc.ReleaseTutorialArrow();
        }
        if (m_pBattleMng != null) {
            m_pBattleMng.ReleaseTutorialArrow();
        }
    }
    
    
    //*********************************************************
    // 画像ウィンドウ
    //*********************************************************
    public void InitScreenWindowAnime()
    {
        m_pScreenWindow.SetActive(true);
    }
    
    /// <summary>
    /// Forward closes the window. Opening is done by InitScreenWindowAnime.
    /// </summary>
    public void StartScreenWindowAnime(bool bForward)
    {
        if (bForward) {
            m_pScreenWindow.SetActive(false);
        }
    }
    
    public bool IsScreenWindowAnime()
    {
        // Always false, so callers never wait on the window.
        return false;
    }
    
    public void ChangeScreenWindowTexture(string fileName)
    {
        // The file name gets a language suffix: "_j" by default and "_e" for English. For example,
        // "screenshot_008" in English loads "design/UI/Tutorial/screenshot_008_e".
        var lang = "_j";
        
        if (GlobalVariable.Instance.GetSystemData().GetLanguage() == LanguageType.English) {
            lang = "_e";
        }
        // These three images have no language variants, so they load with no suffix.
        if (fileName == "single_sp_0026" || fileName == "single_sp_0027" || fileName == "single_sp_0028") {
            lang = string.Empty;
        }
        
        // 一旦開放
        Resources.UnloadUnusedAssets();

        Texture pTex = (Texture)Resources.Load ("design/UI/Tutorial/"+fileName+lang);
        // If no image is found under that path, the previous texture and title stay as they were.
        if (pTex == null) return;
        m_pScreenTexture.mainTexture = pTex;
        
        // TITLE_1 is the default. The checks below switch to TITLE_2, TITLE_3 or an empty title
        // for specific image names.
        m_pScreenWindowTitle.text = MessageManager.Instance.GetText(Msg.TUTORIAL_SCREENSHOT_TITLE_1);
        
        if (fileName == "screenshot_008" || fileName == "screenshot_009") {
            m_pScreenWindowTitle.text = MessageManager.Instance.GetText(Msg.TUTORIAL_SCREENSHOT_TITLE_2);
        } else if (fileName == "screenshot_006" || fileName == "screenshot_010" || fileName == "screenshot_007") {
            m_pScreenWindowTitle.text = MessageManager.Instance.GetText(Msg.TUTORIAL_SCREENSHOT_TITLE_3);
        } else if (fileName == "screenshot_015"){
            m_pScreenWindowTitle.text = string.Empty;
        } else if (fileName == "single_sp_0026" || fileName == "single_sp_0027" || fileName == "single_sp_0028"){
            m_pScreenWindowTitle.text = string.Empty;
        }
        
    }
    
    /// <summary>
    /// Callback form for an asynchronous load. Only the second argument is used, and it must be a
    /// Texture or the cast throws.
    /// </summary>
    public void LoadCallback(Object pObject, Object pLoadData)
    {
        m_pScreenTexture.mainTexture = (Texture)pLoadData;
    }
    
    void Update()
    {
        if (m_bTextAnimation) {
            if (m_eTextState == TextState.DispText) {
                // スキップ
                if (m_pInputMng.GetState() == InputManager.State.Ended) {
                    m_pMaidFukidashiLabel.text += m_strLabelBack.Substring(m_iTextIndex, m_iTextLen - m_iTextIndex);
                    m_pKnightFukidashiLabel.text += m_strLabelBack.Substring(m_iTextIndex, m_iTextLen - m_iTextIndex);
                    m_iTextIndex = m_iTextLen;
                    m_iTextDispWaitCount = 15;
                    m_eTextState = TextState.Wait;
                    // Returning here means the same touch cannot also complete a pending button
                    // wait in this frame.
                    return;
                }
                // 文字送り
                if (--m_iTextDispCount <= 0) {
                    m_pMaidFukidashiLabel.text += m_strLabelBack.Substring(m_iTextIndex, 1);
                    m_pKnightFukidashiLabel.text += m_strLabelBack.Substring(m_iTextIndex, 1);
                    // Only the first character waits 5 frames. From here the counter is 1, so each
                    // later frame reveals one more character.
                    m_iTextDispCount = 1;
                    m_iTextIndex++;
                    if (m_iTextIndex >= m_iTextLen) {
                        m_iTextDispWaitCount = 15;
                        m_eTextState = TextState.Wait;
                    }
                }
            } else if (m_eTextState == TextState.Wait) {
                // After the hold, IsMaidFukidashiTextAnime and IsKnightFukidashiTextAnime report
                // false.
                if (--m_iTextDispWaitCount <= 0) {
                    m_bTextAnimation = false;
                    m_eTextState = TextState.None;
                }
            }
        }
        
        // 待ち
        if (m_bPushButton)
        {
            // Any touch release on screen ends the wait. No particular button has to be hit.
            if (m_pInputMng.GetState() == InputManager.State.Ended) {
                InuOnButtonClick (m_pNextUIObj);
                return;
            }
        }
    }
    
    private void InuOnButtonClick(GameObject obj)
    {
        m_bPushButton = false;
        m_pNextUIObj.SetActive(false);
    }
    
    /// <summary>
    /// The arrow may currently be parented under a battle UI object if a battle case ran last.
    /// </summary>
    public GameObject GetArrowObject()
    {
        return m_pYajirushiObj;
    }
    
    /// <summary>
    /// Hides every overlay element and releases the arrow on both managers. It is called at the end
    /// of Initialize and can be called again to clear the screen.
    /// </summary>
    public void AllOff()
    {
        YajirushiOff();
        
        m_pMaidObj.SetActive(false);
        m_pMaidFukidashi.SetActive(false);
        m_pMaidFukidashiLabel.text = string.Empty;
        
        m_pKnightObj.SetActive(false);
        m_pKnight2Obj.SetActive(false);
        m_pKnightFukidashi.SetActive(false);
        m_pKnightFukidashiLabel.text = string.Empty;

        m_pNextUIObj.SetActive(false);
        
        m_pYajirushiObj.SetActive(false);

        m_pScreenWindow.SetActive(false);
        m_pScreenWindowTitle.text = string.Empty;
        
        // Only the phase goes to None, which stops Update from changing bubble text.
        // m_bTextAnimation and m_bPushButton keep their values until the next Start or touch.
        m_eTextState = TextState.None;
    }


    /// <summary>
    /// Returns whatever SetMapEditor stored, which may be null.
    /// </summary>
    public MapEditorProc GetMapEditorProc()
    {
        return m_pEditorProc;
    }

    
}
