/*
 * Drives a character through a state machine on a block grid: it walks, falls under gravity,
 * climbs and descends staircases, waits, and attacks facilities or opposing characters. Initialize
 * fetches the manager singletons and helper components, then runs the virtual _Initialize hook,
 * which can call the protected helpers _initAiParam, _initAnimationParam and _initCharaBase. On
 * each _Update call, m_iThinkWaitTime counts down; when it runs out, the code branches on
 * m_eThinkState. SetThinkState asks CharaThinkBase for the next action and turns it into a speed,
 * a direction, a state and an animation. Trigger callbacks and AddDamage can switch the character
 * into Attack, and GetResource turns hits on resource facilities into gathered mana, gold or
 * resource.
 */
using UnityEngine;

/// <summary>
/// キャラクター基底クラス
/// </summary>
public class CharaBaseClass : CollisionBaseClass {
  #region キャラクター共通フィールド変数
    /// <summary>
    /// Manager references are filled by _AwakeInit, so any method that uses them needs Initialize
    /// to have run first.
    /// </summary>
    protected MapManager m_pMapMng = null;
    protected CharacterManager m_pCharaMng = null;
    protected CharaAnimeManager m_pAnimeMng = null;
    protected EffectManager m_pEffMng = null;
    protected SkillManager m_pSkillMng = null;
    protected CharaAnimeBaseClass m_pCharaAnime; 
    /// <summary>
    /// Either stop flag makes IsAllStop true, which freezes _Update after the animation helper tick
    /// and suppresses trigger checks; the two flags are set and cleared independently.
    /// </summary>
    protected bool m_bAllStop = false;           // 動き停まる
    protected bool m_bBreakDownAllStop = false;  // 崩壊状態の動き停まる

    /// <summary>
    /// Infomation makes _Update return early so the model only animates; None keeps the hero
    /// countdown text blank.
    /// </summary>
    protected CharaSceneType m_eSceneType = CharaSceneType.None;
    protected CharacterType m_eCharaType = CharacterType.CHR_NONE; // キャラ種別

    /// <summary>
    /// The gait chooses the foot height in _initCharaBase and, when not Normal, fixes the fall
    /// gravity at 0.5 instead of letting it grow.
    /// </summary>
    protected CharaGaitType m_eSkyMode = CharaGaitType.Normal;
    /// <summary>
    /// The current state selects the branch _Update runs once the think wait has expired.
    /// </summary>
    [SerializeField]
    protected CharaThinkState m_eThinkState = CharaThinkState.None; // 思考状態
    /// <summary>
    /// Holds a worker request that arrived during a staircase move; the staircase-end branches of
    /// _Update replay it through InitWorkerState and then reset it to None.
    /// </summary>
    [SerializeField]
    protected CharaThinkState m_eNextThinkState = CharaThinkState.None; // 次の思考状態
    protected CharaThinkBase m_pCharaThinkBase = null;   // キャラ思考クラス
    /// <summary>
    /// The facility paired with m_eNextThinkState; it is null when the deferred worker request had
    /// no target.
    /// </summary>
    protected FacilityBaseClass m_pNextFacilityBase = null;

    // 必要なもの
    protected GameObject m_pCharacterRoot = null;
    protected MeshRenderer m_pCorrectionIcon = null;
    protected Collider m_pCollider = null;
    protected Animation m_pAnimation = null;

    private string m_strCheckPlaying = string.Empty;
    /// <summary>
    /// Clip that damage and stun recovery return to, so it must be kept current whenever a looping
    /// state starts.
    /// </summary>
    private string m_strNowPlaying = string.Empty;
    /// <summary>
    /// The attack target is stored twice, as a GameObject and as a ModelBase; the attack code reads
    /// the ModelBase, and every assignment in this file sets both.
    /// </summary>
    protected GameObject m_pAttackObject = null;
    protected ModelBase m_pAttackObjectBaseClass = null;

    /// <summary>
    /// Effective per-tick displacement along m_vWalkVec; only SetWalkSpeed writes it, after the
    /// floor and speed-up factors have been applied.
    /// </summary>
    protected float m_fNowWalksSpeed = 0.0f; // 現在の歩く速さ

    // 重力
    protected float m_fGravity = 0.0f;
    // オフセット
    protected float m_fOffsetY = 0.0f;

    // ダメージ発生時の待機状態
    protected bool m_bDamageWaitState = false;
    // 状態変化時の待機状態
    protected bool m_bStunWaitState = false;
    // 状態変化時の終了後の待機状態
    protected bool m_bStunEndWaitState = false;

    // 次の思考までの時間
    protected int m_iThinkWaitTime = 0;
    /// <summary>
    /// Reloaded into m_iThinkWaitTime each time an attack swing starts, so it sets the ticks
    /// between swings.
    /// </summary>
    protected int m_iThinkMaxWaitTime = 0;
    // 次の思考を強制的に行うか
    private bool m_bThinkForce = false;

    /// <summary>
    /// When true, the Attack branch keeps swinging even after the target reports IsDead.
    /// </summary>
    protected bool m_bRecoveryType = false;
    protected bool m_bSkillUp = false;

    /// <summary>
    /// Block one column sideways and one row from the start of the stairs; the staircase branches
    /// snap to it when the move completes.
    /// </summary>
    protected FacilityBlockPos m_sStaircaseEndPos = new FacilityBlockPos();
    protected FacilityBlockPos m_sFallEndPos = new FacilityBlockPos();
    /// <summary>
    /// World-space target height of the current staircase move, including the foot offset; the
    /// climb ends once the character's Y reaches it.
    /// </summary>
    private Vector3 m_vStaircaseEndPos = new Vector3();
    /// <summary>
    /// Five-entry arrays indexed by CHARA_GRADE and filled by _initAiParam; the player pair goes to
    /// CharaThinkBase in _initCharaBase, and the enemy pair replaces it in _SetCharacterMode.
    /// </summary>
    protected int[] m_eAiParam_F = null;    // 城内のAI
    protected int[] m_eAiParam_C = null;    // 城外のAI
    protected int[] m_eEnemyAiParam_F = null;    // 城内のAI
    protected int[] m_eEnemyAiParam_C = null;    // 城外のAI
    protected bool m_bStairsPriority = false;       // 階段優先

    protected bool m_bWalkAroundMode = false;       // うろうろモード
    protected FacilityBlockPos m_sWalkAroundPos = new FacilityBlockPos();

    /// <summary>
    /// Set by the InitWorker* methods; after a landing it sends the character to WorkerInit, and in
    /// the Walk branch it enables the nearby-facility check.
    /// </summary>
    protected bool m_bWorkerMode = false;
    /// <summary>
    /// After landing, the character parks in Wait with a very large wait instead of choosing a next
    /// action.
    /// </summary>
    protected bool m_bSlimeWaitFlag = false;        // スライム待機特殊ゲームフラグ

    // 勇者系処理
    private bool m_bHeroType = false;     // 勇者状態
    private bool m_bSetSkill = false;     // スキルが発動したか？
    /// <summary>
    /// Countdown in _Update ticks; it is set from the hero level data and decremented once per tick
    /// by _CheackHeroActiveTime.
    /// </summary>
    private int m_iHeroActiveTime = 0;

    private HeroLevelDataInfo m_pHeroInfo = null;   // 勇者キャラデータ
    private HeroLevelDataItem m_pHeroItem = null;   // 勇者データ

    private TextMesh m_pHeroRestTime = null;
    private GameObject m_pHeroRestTimeObj = null;

    // 飛ばされ状態
    private bool m_bRoll = false;

    // 砲弾等で飛ばされたら用
    private bool m_bfly = false;
    /// <summary>
    /// Set on landing and cleared by SetFallBottom(false); while true, inuOnAiRenewal leaves the
    /// current state alone.
    /// </summary>
    private bool m_bBottom = false;
    private bool m_bFlyWait = false;
    /// <summary>
    /// When true, a flight ends by probing the map under the character for a landing block instead
    /// of trusting m_sFallEndPos.
    /// </summary>
    private bool m_bFlyEndPut = false;
    /// <summary>
    /// Horizontal speed reapplied every tick while the character rises after being launched.
    /// </summary>
    private float m_fFlyWalkSpeed = 0.0f;
    /// <summary>
    /// Damage and damage-wait flag stored by SetFlyingDamage and applied through AddDamage when the
    /// flight lands.
    /// </summary>
    private int m_iFlyDamage = 0;

    // 表示類・単一数値オブジェクトクラス
    protected HpBarClass m_pHpBarClass = null;
    protected TypeIconClass m_pTypeIconClass = null;
  #endregion

  #region 各キャラクラスで影響を受けるフィールド変数
    /// <summary>
    /// Shared playback speed that _SetAnimation reapplies to every clip it starts, so a speed
    /// change outlives clip switches.
    /// </summary>
    private float m_fAnimeSpeed = 1.0f;

    // 行動状態を計算するための構造体
    protected Vector3 m_vWalkVec = new Vector3(1.0f, 0.0f, 0.0f);    // 歩く方向
    /// <summary>
    /// Copy of the walk direction taken just before a walk turns into an attack.
    /// </summary>
    protected Vector3 m_vWalkVecBak = new Vector3(1.0f, 0.0f, 0.0f); // 歩く方向

    /// <summary>
    /// Base speed that SetWalkSpeed scales; the worker and walk-around initializers overwrite it.
    /// </summary>
    protected float m_fWalksSpeed = 0.6f; // 歩く速さ
    protected float m_fWalkSpeedUp = 1.0f;  // 歩く速さアップ倍率

    /// <summary>
    /// Raw attack power; _GetAttackValue scales it by floor, and the HeroDown monument lowers it in
    /// place.
    /// </summary>
    [SerializeField]    
    protected int m_iAttackValue = 5;                //  攻撃力
  #endregion

  #region 共通関数
    /// <summary>
    /// スレッド開始時にインスタンスと、プレハブ取得をする
    /// </summary>
    protected void _AwakeInit() {
      // 各シーンのインスタンスをとっときます
      m_pMapMng = MapManager.Instance;
      // The animation manager is taken from the CharacterManager's own GameObject rather than from
      // a singleton.
      m_pCharaMng = CharacterManager.Instance;
      m_pAnimeMng = CharacterManager.Instance.gameObject.GetComponent<CharaAnimeManager>();
      m_pEffMng = EffectManager.Instance;
      m_pSkillMng = SkillManager.Instance;

      // Both helpers are fetched or added so that every character carries exactly one of each,
      // even if its prefab lacks them.
      m_pCharaThinkBase = this.gameObject.GetComponent<CharaThinkBase>();
      if (m_pCharaThinkBase == null) {
        m_pCharaThinkBase = this.gameObject.AddComponent<CharaThinkBase>();
      }

      m_pCharaAnime = this.gameObject.GetComponent<CharaAnimeBaseClass>();
      if (m_pCharaAnime == null) {
        m_pCharaAnime = this.gameObject.AddComponent<CharaAnimeBaseClass>();
      }
    }

    /// <summary>
    /// Empty virtual hook for per-character work; nothing in this class calls it.
    /// </summary>
    public virtual void Process() {
    }

    // 止まる
    public void AllStop(bool bVal) {
      // Stopping forces the WAIT clip and zero speed; releasing only clears the flag, so the
      // previous speed is not restored until the next state change sets one.
      m_bAllStop = bVal;
      if (m_bAllStop) {
        m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
        _SetAnimation(m_strNowPlaying, false);
        SetWalkSpeed(0.0f);
      }

    }

    // 止まる
    public void BreakDownAllStop(bool bVal) {
      m_bBreakDownAllStop = bVal;
      if (m_bBreakDownAllStop) {
        m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
        _SetAnimation(m_strNowPlaying, false);
        SetWalkSpeed(0.0f);
      }
    }

    // 止まっているか
    public bool IsAllStop() {
      // True if either stop source is active; both must be cleared before the character moves
      // again.
      return (m_bAllStop || m_bBreakDownAllStop);
    }

    // 設備連結モードにする
    public void InitMapEditMode() {
      m_eSceneType = CharaSceneType.Edit;
    }

    // キャラクターモードの初期化
    public void InitBattleMode() {
      m_eSceneType = CharaSceneType.Battle;
    }

    // 図鑑用のモードにする
    public void InitInfomationMode() {
      // The information view also swaps to the translucent information shader.
      m_eSceneType = CharaSceneType.Infomation;
      SetInfomationShader();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(CharacterType eCharaType) {
      // The order matters: the stop flags are cleared, managers and helpers are fetched before
      // _Initialize can use them, and the default shader is applied last so it replaces any
      // material state the prefab or subclass set.
      m_bAllStop = false;
      m_bBreakDownAllStop = false;
      _AwakeInit();
      m_eCharaType = eCharaType;
      _Initialize();
      SetDefaultShader();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected virtual void _Initialize() {

    }

    /// <summary>
    /// キャラ共通の初期化
    /// </summary>
    protected void _initCharaBase() {
      // Level 0 and the Character object type are set first because later code filters collisions
      // and targets on the object type.
      SetLevel(0);
      SetObjType(ObjType.Character);

      m_pCharaAnime.Initialize(m_eCharaType);

      // キャラ操作初期化
      m_pCharaThinkBase.InitThinkStatus(this, m_eAiParam_F, m_eAiParam_C);

      // The HpBar, TypeIcon and RestTime children are created only when missing, so running this
      // again reuses them instead of duplicating them.
      GameObject obj;
      Vector3 vLocalPos;

      // HpBar生成
      if (transform.FindChild("HpBar") == null) {
        obj = (GameObject)Instantiate(GlobalVariable.Instance.GetHpBarObject());
        obj.name = "HpBar";
        obj.transform.parent = transform;
      }

      // Bars sit 3 units above the model height and 5 units forward; with a model height of 6 the
      // HP bar's local position is (0, 9, 5).
      vLocalPos = new Vector3(0.0f, GetModelSize().y + 3.0f, 5.0f);
      obj = transform.FindChild("HpBar").gameObject;
      obj.SetActive(true);
      m_pHpBarClass = obj.GetComponent<HpBarClass>();
      m_pHpBarClass.Initialize(m_iHitPoint);
      m_pHpBarClass.SetPosition(vLocalPos);
      m_pHpBarClass.SetRotation(new Vector3(0.0f, 180.0f, 0.0f));


      // Icon生成
      if (transform.FindChild("TypeIcon") == null) {
        obj = (GameObject)Instantiate(GlobalVariable.Instance.GetTypeIconObject());
        obj.name = "TypeIcon";
        obj.transform.parent = transform;
      }

      vLocalPos = new Vector3(2.0f, GetModelSize().y + 3.3f, 0.0f);
      obj = transform.FindChild("TypeIcon").gameObject;
      obj.SetActive(true);
      m_pTypeIconClass = obj.GetComponent<TypeIconClass>();
      m_pTypeIconClass.Initalize();
      m_pTypeIconClass.SetPosition(vLocalPos);

      // The collider starts disabled; of the methods here, only the worker initializers touch it
      // again.
      if (m_pCollider) {
        m_pCollider.enabled = false;
      }

      // Heroes read their level entry using the unit level and take their active time from it; the
      // RestTime text shows what is left of that time.
      if (m_pCharaMng.IsHeroType(m_eCharaType)) {
        int iItemLevel = m_pCharaMng.GetUnitLevel(m_eCharaType);

        m_pHeroInfo = m_pCharaMng.GetHeroLevelInfo(m_eCharaType);
        m_pHeroItem = m_pHeroInfo.GetHeroLevelItem(iItemLevel);
        m_bHeroType = true;
        m_iHeroActiveTime = m_pHeroItem.GetActiveTime();        

        // Player heroes gain the HeroTimeUp decoration bonus here; CheckActiveTime subtracts the
        // same bonus from enemy heroes.
        if (GetCharacterMode() == CharacterMode.Player) {
          int iValue = SpecialDecoManager.Instance.GetSpDecoEffectValue(SpecialDecoType.HeroTimeUp);
          m_iHeroActiveTime += iValue;
        }

        // 残り時間オブジェクト生成
        if (transform.FindChild("RestTime") == null) {
          obj = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
          obj.SetActive(true);
          obj.name = "RestTime";
          obj.transform.parent = transform;
          obj.transform.localRotation = new Quaternion();
          obj.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
          obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
          // A new RestTime object has its Window child hidden, so only the text shows.
          obj.transform.FindChild("Window").gameObject.SetActive(false);

          
        }

        obj = transform.FindChild("RestTime").gameObject;
        m_pHeroRestTime = obj.GetComponent<TextMesh>();
        m_pHeroRestTime.transform.localPosition = new Vector3(0.0f, 8.0f, -10.0f);
        m_pHeroRestTimeObj = obj;
        m_pHeroRestTime.text = string.Empty;
      }


      // 足元高さ設定
      float fFootHeight = 0.1f;
      // Foot height by gait is Normal 0.1, Floating 2 and Fly 4; SetPosition adds it to every
      // placement, and the fall and stair code subtract it again when comparing with block
      // heights.
      switch (GetSkyMode()) {
        case CharaGaitType.Normal:
          fFootHeight = 0.1f;
          break;
        case CharaGaitType.Floating:
          fFootHeight = 2.0f;
          break;
        case CharaGaitType.Fly:
          fFootHeight = 4.0f;
          break;
      }
      SetOffsetY(fFootHeight);


      // This assumes the prefab has a CorrectionIcon child with a MeshRenderer; the icon starts
      // hidden until CorrectionIconSetting decides.
      m_pCorrectionIcon = transform.FindChild("CorrectionIcon").GetComponent<MeshRenderer>();
      m_pCorrectionIcon.enabled = false;


      m_bAllStop = false;
      m_bBreakDownAllStop = false;
    }

    /// <summary>
    /// キャラ共通のAI初期化
    /// </summary>
    protected void _initAiParam(CharaInfo info) {
      // Each array gets one slot per grade S to D; the F and C halves of a slot come from the same
      // CharaAiParam value through _SetAiParam.
      m_eAiParam_F = new int[5];
      m_eAiParam_C = new int[5];
      m_eEnemyAiParam_F = new int[5];
      m_eEnemyAiParam_C = new int[5];

      _SetAiParam(info.GetAiParamS(), out m_eAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.S], out m_eAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.S]);
      _SetAiParam(info.GetAiParamA(), out m_eAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.A], out m_eAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.A]);
      _SetAiParam(info.GetAiParamB(), out m_eAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.B], out m_eAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.B]);
      _SetAiParam(info.GetAiParamC(), out m_eAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.C], out m_eAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.C]);
      _SetAiParam(info.GetAiParamD(), out m_eAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.D], out m_eAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.D]);

      _SetAiParam(info.GetEnemyAiParamS(), out m_eEnemyAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.S], out m_eEnemyAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.S]);
      _SetAiParam(info.GetEnemyAiParamA(), out m_eEnemyAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.A], out m_eEnemyAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.A]);
      _SetAiParam(info.GetEnemyAiParamB(), out m_eEnemyAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.B], out m_eEnemyAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.B]);
      _SetAiParam(info.GetEnemyAiParamC(), out m_eEnemyAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.C], out m_eEnemyAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.C]);
      _SetAiParam(info.GetEnemyAiParamD(), out m_eEnemyAiParam_F[(int)CharaStaticParameterData.CHARA_GRADE.D], out m_eEnemyAiParam_C[(int)CharaStaticParameterData.CHARA_GRADE.D]);


      // The stairs-priority flag is copied as is and exposed through IsStairsPriority.
      m_bStairsPriority = info.GetStairsPriority();
    }


    /// <summary>
    /// AI設定
    /// </summary>
    private void _SetAiParam(CharaAiParam eParam, out int outAiParamF, out int outAiParamC) {
      // Defaults for None or any unlisted value: F is 23 and C is 0. Each case overrides only one
      // of the two, so for example ENEMY_ETC yields F 23 and C 44.
      outAiParamF = 23;
      outAiParamC = 0;

      switch (eParam) {
        case CharaAiParam.None:
        default:
          // 変更なし
          break;
        case CharaAiParam.ENEMY_ETC:
          // なんでも
          outAiParamC = 44;
          break;
        case CharaAiParam.FACTORY_ETC:
          // なんでも
          outAiParamF = 0;
          break;
        case CharaAiParam.TANK_POMP_ETC:
          // なんでも
          outAiParamF = 18;
          break;
        case CharaAiParam.ATTACK_FACTORY:
          // 工場以外なんでも
          outAiParamF = 19;
          break;
        case CharaAiParam.WALL:
          // 囮壁
          outAiParamF = 20;
          break;
        case CharaAiParam.FACTORY_AND_WALL:
          // 工場以外なんでも/ 囮壁
          outAiParamF = 21;
          break;
      }
    }

    /// <summary>
    /// アニメーションパラメーターの設定
    /// </summary>
    protected void _initAnimationParam(Animation pAnime) {
      // For each of the six clip types, the cached clip item is reused, or it is created once and
      // cached by the manager, and then added to this Animation under its clip name.
      m_pAnimeMng = CharacterManager.Instance.GetComponent<CharaAnimeManager>();
      AnimeClipItem pAnimeClip;
      string animeName;

      CharaAnimeInfo charaAnimInfo = CharacterManager.Instance.GetCharaAnimInfo(m_eCharaType);

      // WAIT
      animeName = charaAnimInfo.GetAnimeName(AnimationType.WAIT);
      pAnimeClip = m_pAnimeMng.GetClipItem(animeName);
      if (pAnimeClip == null) pAnimeClip = m_pAnimeMng.CreateClipItem(animeName);
      pAnime.AddClip(pAnimeClip.GetClipData(), pAnimeClip.GetClipName());

      // WALK
      animeName = charaAnimInfo.GetAnimeName(AnimationType.WALK);
      pAnimeClip = m_pAnimeMng.GetClipItem(animeName);
      if (pAnimeClip == null) pAnimeClip = m_pAnimeMng.CreateClipItem(animeName);
      pAnime.AddClip(pAnimeClip.GetClipData(), pAnimeClip.GetClipName());

      // ATTACK
      animeName = charaAnimInfo.GetAnimeName(AnimationType.ATTACK);
      pAnimeClip = m_pAnimeMng.GetClipItem(animeName);
      if (pAnimeClip == null) pAnimeClip = m_pAnimeMng.CreateClipItem(animeName);
      pAnime.AddClip(pAnimeClip.GetClipData(), pAnimeClip.GetClipName());

      // DAMAGE
      animeName = charaAnimInfo.GetAnimeName(AnimationType.DAMAGE);
      pAnimeClip = m_pAnimeMng.GetClipItem(animeName);
      if (pAnimeClip == null) pAnimeClip = m_pAnimeMng.CreateClipItem(animeName);
      pAnime.AddClip(pAnimeClip.GetClipData(), pAnimeClip.GetClipName());

      // STUN
      animeName = charaAnimInfo.GetAnimeName(AnimationType.STUN);
      pAnimeClip = m_pAnimeMng.GetClipItem(animeName);
      if (pAnimeClip == null) pAnimeClip = m_pAnimeMng.CreateClipItem(animeName);
      pAnime.AddClip(pAnimeClip.GetClipData(), pAnimeClip.GetClipName());

      // STUN_RECOVER
      animeName = charaAnimInfo.GetAnimeName(AnimationType.STUN_RECOVER);
      pAnimeClip = m_pAnimeMng.GetClipItem(animeName);
      if (pAnimeClip == null) pAnimeClip = m_pAnimeMng.CreateClipItem(animeName);
      pAnime.AddClip(pAnimeClip.GetClipData(), pAnimeClip.GetClipName());

      // AttackEvent転送クラス
      pAnime.gameObject.AddComponent("AttackEventControler");
    }

    /// <summary>
    /// テストモード用の状態にする
    /// </summary>
    public void InitWorkerFallState(Vector3 vPos, FacilityBlockPos blockPos) {
      // Like InitFallState, but the character also enters worker mode with no target and walks at
      // its catalogue walk speed once it lands.
      SetPosition(vPos);
      SetFallEndPos(blockPos);

      m_fGravity = 0.8f;
      SetWalkSpeed(0.0f);

      m_pCharaThinkBase.InitWorkerMode(null);
      m_pAttackObject = null;
      m_pAttackObjectBaseClass = null;
      m_bWorkerMode = true;

      if (m_pCollider.enabled) {
        m_pCollider.enabled = true;  // テスト用の時は敵に当たらない
      }

      m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
      _SetAnimation(m_strNowPlaying, false);

      CharaInfo charaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);

      // The walk speed is stored but not applied here; the landing code in _Update calls
      // SetWalkSpeed(0.0f), so movement starts when a later state uses m_fWalksSpeed.
      m_fWalksSpeed = charaInfo.GetWalkSpeed();

      m_eThinkState = CharaThinkState.Fall;
    }

    /// <summary>
    /// テストモード用の状態にする
    /// </summary>
    public void InitWorkerState() {
      // While on stairs the request is only queued; the staircase-end branch of _Update calls
      // InitWorkerState(null), which lands here again once the character is on a floor.
      if (IsStaircase()) {
        m_eNextThinkState = CharaThinkState.WorkerInit;
        m_pNextFacilityBase = null;

        m_pAttackObject = null;
        m_pAttackObjectBaseClass = null;
        return;
      }

      // Worker mode with no target clears any attack target and waits for WorkerInit to ask
      // CharaThinkBase for an action.
      m_pCharaThinkBase.InitWorkerMode(null);
      m_pAttackObject = null;
      m_pAttackObjectBaseClass = null;
      m_bWorkerMode = true;

      if (m_pCollider.enabled) {
        m_pCollider.enabled = true;  // テスト用の時は敵に当たらない
      }

      m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
      _SetAnimation(m_strNowPlaying, false);

      CharaInfo charaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);

      m_fWalksSpeed = charaInfo.GetWalkSpeed();

      m_eThinkState = CharaThinkState.WorkerInit;
    }

    /// <summary>
    /// テストモード用の状態にする
    /// </summary>
    public void InitWorkerState(FacilityBaseClass facilityBase) {
      // A null facility falls back to the targetless overload.
      if (facilityBase == null) {
        InitWorkerState();
        return;
      }

      // A deferred request keeps the facility in m_pNextFacilityBase so it can be replayed once
      // the stairs are done.
      if (IsStaircase()) {
        m_eNextThinkState = CharaThinkState.WorkerInit;
        m_pNextFacilityBase = facilityBase;
        return;
      }

      m_pCharaThinkBase.InitWorkerMode(facilityBase);
      m_pAttackObject = facilityBase.gameObject;
      m_pAttackObjectBaseClass = facilityBase;
      m_bWorkerMode = true;

      if (m_pCollider.enabled) {
        m_pCollider.enabled = false;
      }

      CharaInfo charaInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
      // Workers heading to a facility use the VeryFast speed tier instead of the default walk
      // speed.
      m_fWalksSpeed = charaInfo.GetWalkSpeed(CharaWalkSpeedType.VeryFast);

      m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
      _SetAnimation(m_strNowPlaying, false);
      m_eThinkState = CharaThinkState.WorkerInit;
    }

    /// <summary>
    /// テストモード用の状態にする
    /// </summary>
    public void InitWorkerState(FacilityBaseClass facilityBase, FacilityBlockPos blockPos) {
      // Teleports the character to the block, sets its block position and targets the facility
      // without the staircase deferral; facilityBase must not be null here.
      Vector3 vPos = m_pMapMng.GetBlockPoint2WorldPos(blockPos);

      SetPosition(vPos);
      SetBlockPos(blockPos);

      m_pCharaThinkBase.InitWorkerMode(facilityBase);
      m_pAttackObject = facilityBase.gameObject;
      m_pAttackObjectBaseClass = facilityBase;
      m_bWorkerMode = true;

      m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
      _SetAnimation(m_strNowPlaying, false);
      m_eThinkState = CharaThinkState.WorkerInit;
    }

    /// <summary>
    /// スライム設置フラグ
    /// </summary>
    public void InitSlimeWaitFlag() {
      m_bSlimeWaitFlag = true;
    }

    ///////////////////////////////////////////////////////////////////////////
    // 降ってくるモード
    public void InitFallState(Vector3 vPos, FacilityBlockPos blockPos) {
      // Starts a fall from vPos toward blockPos with gravity 0.8 and no horizontal speed; the Fall
      // branch of _Update accelerates and lands it.
      SetPosition(vPos);
      SetFallEndPos(blockPos);
      
      m_fGravity = 0.8f;
      SetWalkSpeed(0.0f);

      m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
      _SetAnimation(m_strNowPlaying, false);

      m_eThinkState = CharaThinkState.Fall;
    }  

    // 城内をうろうろする
    public void InitWalkAroundState(FacilityBlockPos blockPos) {
      // If the character is mid-fall or on stairs, the current move finishes first; otherwise it
      // picks a new action at once.
      float fSpeed = 0.1f;
      m_bWalkAroundMode = true;
      m_sWalkAroundPos = blockPos;
      m_pCharaThinkBase.InitWalkAroundStatus(m_sWalkAroundPos);

      if (m_eThinkState != CharaThinkState.Fall &&
          m_eThinkState != CharaThinkState.StaircaseLeftWait &&
          m_eThinkState != CharaThinkState.StaircaseRightWait &&
          m_eThinkState != CharaThinkState.StaircaseLeftUp &&
          m_eThinkState != CharaThinkState.StaircaseLeftDown &&
          m_eThinkState != CharaThinkState.StaircaseRightUp &&
          m_eThinkState != CharaThinkState.StaircaseRightDown) 
      {
        SetThinkState();
      }

      // Requesting 0.1 makes the floor clamp in SetWalkSpeed return exactly 0.1 on any floor,
      // since for example 0.1 × 0.75 = 0.075 is raised back to 0.1 when the speed-up factor is 1.
      m_fWalksSpeed = 0.1f;
      SetWalkSpeed(fSpeed);
    }

    // 通常のモデル用
    public void SetDefaultShader() {
      // Walks every material of every renderer; the default look is opaque white, the information
      // look uses alpha 0, and the "coming" look is half-grey and opaque.
      for (int i = 0; i < m_pRenderer.Count; i++) {
        for (int j = 0; j < m_pRenderer[i].materials.Length; j++) {
          m_pRenderer[i].materials[j].shader = m_pCharaMng.GetDefaultShader();
          m_pRenderer[i].materials[j].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
      }
    }

    // 図鑑用のモデル
    public void SetInfomationShader() {
      for (int i = 0; i < m_pRenderer.Count; i++) {
        for (int j = 0; j < m_pRenderer[i].materials.Length; j++) {
          m_pRenderer[i].materials[j].shader = m_pCharaMng.GetInfomationShader();
          m_pRenderer[i].materials[j].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
      }
    }

    // 図鑑用のモデルで来ている
    public void SetComingShader() {
        for (int i = 0; i < m_pRenderer.Count; i++) {
            for (int j = 0; j < m_pRenderer[i].materials.Length; j++) {
                m_pRenderer[i].materials[j].shader = m_pCharaMng.GetInfomationShader();
                m_pRenderer[i].materials[j].color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
        }
    }

    // キャラ種別を返す
    public CharacterType GetCharaType() {
      return m_eCharaType;
    }

    // 舞いのようにとんでる状態か
    public CharaGaitType GetSkyMode() {
      return m_eSkyMode;
    }
    public bool IsSkyMode() {
      // Floating and Fly both count as sky mode.
      return (m_eSkyMode != CharaGaitType.Normal);
    }

    // 地面の上を歩いているか
    public bool IsOnGround() {
      // StaircaseEnd is not listed, so it counts as on the ground here even though IsStaircase
      // treats it as stairs; Fall is not on the ground but is not stairs.
      if (m_eThinkState == CharaThinkState.Fall || 
          m_eThinkState == CharaThinkState.StaircaseLeftWait ||
          m_eThinkState == CharaThinkState.StaircaseRightWait ||
          m_eThinkState == CharaThinkState.StaircaseLeftUp ||
          m_eThinkState == CharaThinkState.StaircaseLeftDown ||
          m_eThinkState == CharaThinkState.StaircaseRightUp ||
          m_eThinkState == CharaThinkState.StaircaseRightDown
      ) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// 落下先座標を設定
    /// </summary>
    public void SetFallEndPos(FacilityBlockPos blockPos) {
      m_sFallEndPos = blockPos;
    }

    /// <summary>
    /// 落下先座標を返す
    /// </summary>
    public FacilityBlockPos GetFallEndPos() {
      return m_sFallEndPos;
    }

    /// <summary>
    /// 回復系か
    /// </summary>
    public bool IsRecoveryType() {
      return m_bRecoveryType;
    }

    /// <summary>
    /// 勇者か
    /// </summary>
    public bool IsHero() {
      return m_pCharaMng.IsHeroType(m_eCharaType);
    }

    /// <summary>
    /// 攻撃ターゲットを返す
    /// </summary>
    public virtual ModelBase GetAttackObj() {
      return m_pAttackObjectBaseClass;
    }

    /// <summary>
    /// 現在位置からブロック座標を算出する
    /// </summary>
    public override void CulcBlockPos(out FacilityBlockPos pos) {
      FacilityBlockPos blockPos;
      // The grid block that contains the position is lowered by one row, the same y-- the stair
      // checks use to compare against m_sBlockPos.
      m_pMapMng.GetWorldPos2BlockPoint(GetPosition(), false, new Vector3(), out blockPos);
      blockPos.y--;
      pos = blockPos;
    }

    // 座標を返す
    public override Vector3 GetPosition() {
      return transform.localPosition;
    }

    // 座標設定（足元の高さを加える）
    public override void SetPosition(Vector3 pos) {
      // Callers pass floor-level coordinates, and the foot offset is added here; GetPosition
      // returns the raised value, so code that converts back subtracts GetOffsetY.
      pos.y += GetOffsetY();
      transform.localPosition = pos;
    }

    /// <summary>
    /// 攻撃力を変更する
    /// </summary>
    public void ChangeAttackValue(int iValue) {
      // A new attack value is immediately reduced by any active HeroDown monument that applies to
      // this character.
      m_iAttackValue = iValue;
      _SetMonumentEffect(false, true, false);
      _SetAttackPowerUp();
    }

    /// <summary>
    /// スタン状態にする
    /// </summary>
    public void SetStunMode(int iTime) {
      // Stun reuses the think wait: when iTime ticks expire, _Update plays STUN_RECOVER for the
      // recover clip's length and then blends back into m_strNowPlaying.
      m_bStunWaitState = true;
      m_iThinkWaitTime = iTime;
      _SetAnimation(m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.STUN), true);
    }

    /// <summary>
    /// 毎フレームの更新処理
    /// </summary>
    protected void _Update() {
      // _Update runs in this order: animation tick, stop and info early exits, hero countdown, HP
      // bar refresh, death handling, wait countdown, stun and damage waits, movement, then the
      // state switch.
      Vector3 vPos;
      Vector3 vWorPos;
      Vector3 vWalkVec;
      Vector3 vZero = new Vector3(0.0f, 0.0f, 0.0f);
      FacilityBlockPos blockPos;
      int iBlockShift;

      // The animation helper ticks even while stopped or rolling, so animations keep playing while
      // movement is frozen.
      m_pCharaAnime._Update();

      if (IsAllStop() || m_bRoll) {
        return;
      }

      if (m_eSceneType == CharaSceneType.Infomation) {
        return;
      }

      // 勇者の残り時間
      if (m_bHeroType && !IsDead()) {
        // The countdown runs only in Edit and Battle scenes; when it expires, the skill fires once
        // and the hero removes itself through _HeroEnabled.
        if (m_eSceneType != CharaSceneType.None) {
          if (_CheackHeroActiveTime()) {
            if (!m_bSetSkill) {
              _HeroSetSkill();
            }
            _HeroEnabled();

            if (m_pHeroRestTimeObj != null) {
              Destroy(m_pHeroRestTimeObj);
              m_pHeroRestTimeObj = null;
            }
            return;
          }

          // Remaining ticks divided by 30, kept below 60; 1830 ticks shows "01" and 900 shows
          // "30".
          int iRestTime = m_iHeroActiveTime / 30 % 60;
          m_pHeroRestTime.text = iRestTime.ToString("d2");
        } else {
          m_pHeroRestTime.text = string.Empty;
        }
      }

      if (m_pHpBarClass != null) {
        m_pHpBarClass.UpdateHpBar();
      }

      // 死亡時は非表示にする
      if (IsDead()) {
        // The first renderer's enabled flag marks whether death was already processed, so hiding,
        // collision removal and the dead voice happen once.
        if (m_pRenderer[0].enabled) {
          for (int i = 0; i < m_pRenderer.Count; i++) {
            m_pRenderer[i].enabled = false;
          }

          m_pCollider.enabled = false;
          m_pHpBarClass.DispOff();
          m_pTypeIconClass.DispOff();
          m_pCorrectionIcon.enabled = false;
          RemoveCollision();
          _PlayDeadVoice();

          if (m_bHeroType) {
            m_pHeroRestTime.text = string.Empty;
          }
        }
        return;
      }

      // 攻撃対象が倒れたら待たない
      if (m_eThinkState == CharaThinkState.Attack && m_pCharaAnime.IsEndFrame() &&
          m_pAttackObjectBaseClass != null && m_pAttackObjectBaseClass.IsDead()) {
        // If the target died by the end of a swing, the remaining wait is dropped so the character
        // re-thinks this tick.
        m_iThinkWaitTime = 0;
      }

      if (m_iInvincibleTime > 0) {
        m_iInvincibleTime--;
      }

      // During the wait, an attacking character fires the attack event on each tick the helper
      // reports as an event frame.
      m_iThinkWaitTime--;
      if (m_iThinkWaitTime > 0) {
        if (m_eThinkState == CharaThinkState.Attack && m_pCharaAnime.IsEvtFrame()) {
          m_pCharaAnime.SetAttackEvent();
        }
        return;
      }

      // スタンからの復帰
      if (m_bStunWaitState || m_bStunEndWaitState) {
        // Stun recovery uses two passes of the wait: the first expiry starts STUN_RECOVER and sets
        // its length, and the second restores the saved clip and clears both flags.
        if (m_bStunWaitState) {
          _SetAnimation(m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.STUN_RECOVER), false);
          m_iThinkWaitTime = m_pAnimeMng.GetStunToRecoverNameEndFrame();
          m_bStunWaitState = false;
          m_bStunEndWaitState = true;
        } else {
          _SetAnimation(m_strNowPlaying, true);
          m_bStunWaitState = false;
          m_bStunEndWaitState = false;
        }
      }

      // ダメージアニメーションの終了待ち
      if (m_bDamageWaitState) {
        // Movement is held until the damage clip reaches its end frame, then the saved clip
        // resumes.
        if (!m_pCharaAnime.IsEndFrame()) {
          return;
        }
        _SetAnimation(m_strNowPlaying, false);
        m_bDamageWaitState = false;
      }

      // 移動
      vPos = transform.localPosition;
      // Walk movement and gravity are applied before the state switch, so falling and stair motion
      // happen even in branches that change state.
      vPos += m_fNowWalksSpeed * m_vWalkVec;
      vPos.y -= m_fGravity;
      transform.localPosition = vPos;

      // 飛ばされて上昇中
      if (m_fGravity < 0.0f && m_bfly) {
        // While a launched character rises (negative gravity), gravity climbs by 0.25 per tick;
        // starting at -1.0 it takes four ticks to reach 0, and then the state becomes Fall.
        m_fGravity += 0.25f;
        if (0.0f <= m_fGravity) {
          m_eThinkState = CharaThinkState.Fall;
        }
        SetWalkSpeed(m_fFlyWalkSpeed);
        return;
      }

      switch (m_eThinkState) {
        case CharaThinkState.None:
          break;

        // A worker attacks only when its action is done and it stands on the facility's block;
        // otherwise it asks for the next action.
        case CharaThinkState.WorkerInit:
          if (m_pCharaThinkBase.IsEndAction(m_sBlockPos) && m_pAttackObject != null &&
              m_pAttackObjectBaseClass.GetBlockPos() == m_sBlockPos) {
            SetAttackState();
          } else {
            SetThinkState();
          }
          CorrectionIconSetting();
          break;

        case CharaThinkState.Fall:
          vPos = transform.localPosition;
          vPos.y -= GetOffsetY();

          // 飛ばされ終了後は着地先を探す
          if (m_bFlyEndPut) {
            // After a launch that ends with landing lookup, a landing block is found under the
            // current position; an empty cell keeps the character falling.
            FacilityBlockPos landPos;
            m_pMapMng.GetWorldPos2BlockPoint(vPos, false, new Vector3(0.0f, 0.0f, 0.0f), out landPos);
            if (landPos.y < m_pMapMng.GetWorldBlockHeightNum()) {
              if (m_pMapMng.GetBlockTable()[landPos.y, landPos.x] == 0) {
                m_fGravity += 0.25f;
                if (IsSkyMode()) {
                  m_fGravity = 0.5f;
                }
                _UpdateSetting();
                break;
              }

              m_sFallEndPos = landPos;
              // If the found block is more than two rows above the character's block, the landing
              // row is lowered by one.
              if (2 < m_sFallEndPos.y - GetBlockPos().y) {
                m_sFallEndPos.y--;
              }
            }
          }

          // Falling gravity grows by 0.25 each tick, so the drop per tick is 0.8, 1.05, 1.3 and so
          // on after InitFallState; sky-mode characters fall at a fixed 0.5.
          if (m_pMapMng.IsCharacterFalling(vPos, m_sFallEndPos)) {
            // 落下中
            m_fGravity += 0.25f;
            if (IsSkyMode()) {
              m_fGravity = 0.5f;
            }
            _UpdateSetting();
            break;
          }

          // 着地
          bool bNextAction = true;
          // On landing, the walk direction is snapped to ±1 horizontally, and Y is set to the
          // landing block's height plus the foot offset.
          SetFallBottom(false);
          m_fGravity = 0.0f;
          _UpdateSetting();

          vWalkVec = GetWalkVector();
          if (vWalkVec.x > 0.0f) {
            vWalkVec.x = 1.0f;
          } else {
            vWalkVec.x = -1.0f;
          }
          vWalkVec.y = 0.0f;
          SetWalkVector(vWalkVec);

          vWorPos = m_pMapMng.GetBlockPoint2WorldPos(m_sFallEndPos.x, m_sFallEndPos.y);
          vPos.y = vWorPos.y;
          SetPosition(vPos);

          // A launched character takes its stored flight damage on landing and re-thinks from
          // scratch, which skips the usual next-action step below.
          if (m_bfly) {
            m_bfly = false;
            AddDamage(m_iFlyDamage, m_bFlyWait, this, false);
            m_pCharaThinkBase.InitThinkStatus();
            SetThinkState();
            bNextAction = false;
          }

          if (m_pMapMng.GetWorldPos2BlockPoint(vPos, false, vZero, out blockPos)) {
            m_sBlockPos = blockPos;
          }
          CorrectionIconSetting();

          // Landing in another column (and not after a lookup landing) queues a walk back to the
          // target column; otherwise workers resume WorkerInit, slime waiters park, and the rest
          // take their next action.
          if (m_sBlockPos.x != m_sFallEndPos.x && !m_bFlyEndPut) {
            m_pCharaThinkBase.CreateWalk(m_sFallEndPos);
            SetThinkState();
          } else if (m_bWorkerMode) {
            m_eThinkState = CharaThinkState.WorkerInit;
          } else {
            if (m_bSlimeWaitFlag) {
              m_eThinkState = CharaThinkState.Wait;
              m_iThinkWaitTime = 18144000;
              SetWalkSpeed(0.0f);
              SetAnimation();
              return;
            }

            if (bNextAction) {
              m_pCharaThinkBase.SetNextAction();
              SetThinkState();
            }
          }
          break;

        // Wait is reached only after the wait counter expires, so it immediately picks the next
        // action.
        case CharaThinkState.Wait:
          m_pCharaThinkBase.SetNextAction();
          SetThinkState();
          break;

        case CharaThinkState.Walk:
          vPos = transform.localPosition;
          // The map reports when the character reaches a point where it should decide, giving that
          // block; it is also asked to trigger traps there.
          if (m_pMapMng.IsCharacterThinkingPos(vPos, m_vWalkVec, m_sBlockPos, m_bThinkForce, out blockPos)) {
            m_pMapMng.FacilityTrapStartRequest(blockPos, this);

            if (_CheckAttackObject()) {
              m_vWalkVecBak = m_vWalkVec;
              SetAttackState();
              break;
            }

            // In worker mode, the facility at that block is checked, or failing that, the facility
            // touched in the map editor if it sits on that same block.
            if (m_bWorkerMode) {
              FacilityBaseClass pFacility = m_pMapMng.GetFacilityData(blockPos.x, blockPos.y, false);
              if (pFacility == null) {
                // 編集中の設備を対象にする
                GameObject pEditorObj = GameObject.Find("MapEditorProcObj");
                if (pEditorObj) {
                  MapEditorProc pEditor = pEditorObj.GetComponent<MapEditorProc>();
                  if (pEditor != null) {
                    pFacility = pEditor.GetTouchObject();
                    if (pFacility != null &&
                        (pFacility.GetBlockPos().x != blockPos.x || pFacility.GetBlockPos().y != blockPos.y)) {
                      pFacility = null;
                    }
                  }
                }
              }

              if (_CheckNearAttackObject(pFacility)) {
                SetAttackState();
                break;
              }
            }

            // Entering a new block or a forced think updates the block position; a new action is
            // chosen only when the current action is complete at this column.
            if (m_sBlockPos != blockPos || m_bThinkForce) {
              m_bThinkForce = false;
              m_sBlockPos = blockPos;
              if (m_pCharaThinkBase.IsEndAction(m_sBlockPos.x)) {
                m_pCharaThinkBase.SetNextAction();
                SetThinkState();
              }
            }
          }
          break;

        case CharaThinkState.StaircaseLeftWait:
        case CharaThinkState.StaircaseRightWait:
          int iDir;
          float fCheckOffset;
          CharaThinkState eNextState;
          // While waiting at stairs, the code probes 3 units ahead in the climb direction; until
          // that point falls in the current block, the character keeps its current motion and
          // stays in the wait state.
          if (m_eThinkState == CharaThinkState.StaircaseLeftWait) {
            iDir = 1;
            fCheckOffset = 3.0f;
            eNextState = CharaThinkState.StaircaseLeftUp;
          } else {
            iDir = -1;
            fCheckOffset = -3.0f;
            eNextState = CharaThinkState.StaircaseRightUp;
          }

          vPos = transform.localPosition;
          vPos.x += fCheckOffset;
          m_pMapMng.GetWorldPos2BlockPoint(vPos, false, new Vector3(0.0f, 0.0f, 0.0f), out blockPos);
          blockPos.y--;
          if (blockPos != m_sBlockPos) {
            return;
          }

          // A left-stair climb ends one column to the right and one row up; a right-stair climb
          // ends one column to the left and one row up.
          m_sStaircaseEndPos.x = m_sBlockPos.x + 1 * iDir;
          m_sStaircaseEndPos.y = m_sBlockPos.y + 1;
          vWalkVec = GetWalkVector();
          vWalkVec.Set(1.0f * iDir, 0.0f, 0.0f);
          SetWalkVector(vWalkVec);
          SetWalkSpeed(m_fWalksSpeed);
          m_eThinkState = eNextState;

          SetStaircaseMode();
          return;

        case CharaThinkState.StaircaseLeftUp:
        case CharaThinkState.StaircaseRightUp:
          vPos = transform.localPosition;
          // The climb ends when Y reaches the stored target; Y is clamped, then re-based on the
          // end block, and the block position moves to the end block.
          if (m_vStaircaseEndPos.y <= vPos.y) {
            vPos.y = m_vStaircaseEndPos.y;
            transform.localPosition = vPos;

            // 階段を上りきった
            m_pMapMng.FacilityTrapStartRequest(GetBlockPos(), this);
            vPos = GetPosition();
            vWorPos = m_pMapMng.GetBlockPoint2WorldPos(m_sStaircaseEndPos.x, m_sStaircaseEndPos.y);
            vPos.y = vWorPos.y;
            SetPosition(vPos);
            m_sBlockPos = m_sStaircaseEndPos;

            if (m_pCharaThinkBase.IsEndAction(m_sStaircaseEndPos)) {
              m_pCharaThinkBase.SetNextAction();
              SetThinkState();
            }

            // After a climb or descent, the direction becomes flat ±1 and the block x is shifted
            // one column against it, with m_bThinkForce set so the Walk branch re-evaluates on the
            // next tick.
            iBlockShift = -1;
            vWalkVec = new Vector3(1.0f, 0.0f, 0.0f);
            if (m_vWalkVec.x < 0.0f) {
              vWalkVec.x = -1.0f;
              iBlockShift = 1;
            }
            SetWalkVector(vWalkVec);
            m_sBlockPos.x += iBlockShift;
            CorrectionIconSetting();
            m_bThinkForce = true;

            // Any worker request deferred during the stair move is replayed here, after the
            // character is back on a floor.
            if (m_eNextThinkState != CharaThinkState.None) {
              InitWorkerState(m_pNextFacilityBase);
              m_eNextThinkState = CharaThinkState.None;
              m_pNextFacilityBase = null;
            }
          }
          break;

        case CharaThinkState.StaircaseLeftDown:
        case CharaThinkState.StaircaseRightDown:
          vPos = transform.localPosition;
          // Descent recomputes the target height each tick and finishes once GetPosition's Y is at
          // or below it.
          if (m_pMapMng.GetWorldPos2BlockPoint(vPos, false, vZero, out blockPos)) {
            blockPos.y--;
            vWorPos = m_pMapMng.GetBlockPoint2WorldPos(m_sStaircaseEndPos.x, m_sStaircaseEndPos.y);
            m_vStaircaseEndPos = new Vector3(vWorPos.x, vWorPos.y + GetOffsetY(), vWorPos.z);

            if (GetPosition().y <= m_vStaircaseEndPos.y) {
              // 階段を下りきった
              m_pMapMng.FacilityTrapStartRequest(blockPos, this);
              vPos = GetPosition();
              vPos.y = m_vStaircaseEndPos.y - GetOffsetY();
              SetPosition(vPos);
              m_sBlockPos = m_sStaircaseEndPos;

              if (m_pCharaThinkBase.IsEndAction(m_sStaircaseEndPos)) {
                m_pCharaThinkBase.SetNextAction();
                SetThinkState();
              }

              iBlockShift = -1;
              vWalkVec = new Vector3(1.0f, 0.0f, 0.0f);
              if (GetWalkVector().x < 0.0f) {
                vWalkVec.x *= -1.0f;
                iBlockShift = 1;
              }
              SetWalkVector(vWalkVec);
              m_sBlockPos.x += iBlockShift;
              CorrectionIconSetting();
              m_bThinkForce = true;

              if (m_eNextThinkState != CharaThinkState.None) {
                InitWorkerState(m_pNextFacilityBase);
                m_eNextThinkState = CharaThinkState.None;
                m_pNextFacilityBase = null;
              }
            }
          }
          break;

        case CharaThinkState.Attack:
          // A swing starts only when the animation helper reports its initial frame, which
          // SetAttackState prepares by marking the end frame.
          if (!m_pCharaAnime.IsInitFrame()) {
            return;
          }

          // Healers keep swinging at fallen targets; other characters re-think once the target is
          // dead.
          if (IsRecoveryType() || !m_pAttackObjectBaseClass.IsDead()) {
            m_pGlobalVariable.DebugOutput("AttackAnimation " + name);
            m_strCheckPlaying = m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.ATTACK);
            m_pAnimation.Stop();
            _SetAnimation(m_strNowPlaying, false);
            _InitAttackAction();
            m_pCharaAnime.InitFrame(m_eCharaType, m_strNowPlaying);
          } else {
            // 攻撃対象が倒れた
            m_pCharaThinkBase.InitThinkStatus();
            SetThinkState();
            break;
          }

          // The swing sets the wait, so the next swing or re-think happens after
          // m_iThinkMaxWaitTime ticks.
          m_iThinkWaitTime = m_iThinkMaxWaitTime;
          return;
      }
    }

    // 足元の高さを返す
    public float GetOffsetY() {
      return m_fOffsetY;
    }

    // 足元の高さを設定
    public void SetOffsetY(float fVal) {
      m_fOffsetY = fVal;
    }

    // キャラモード設定
    protected override void _SetCharacterMode(CharacterMode eMode) {
      // Enemies switch to the enemy AI parameters and a green HP bar and show their type icon; the
      // icon shows Offence in Recovery play or Defence replay.
      m_eCharaMode = eMode;
      HpBarColor eHpBarColor = HpBarColor.Blue;
      IconType eIconType = IconType.Defence;
      if (m_eCharaMode == CharacterMode.Enemy) {
        m_pCharaThinkBase.InitThinkStatus(this, m_eEnemyAiParam_F, m_eEnemyAiParam_C);
        eHpBarColor = HpBarColor.Green;
        if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Recovery ||
          GlobalVariable.Instance.GetReplayType() == ReplayType.Defence) { // 防衛戦スタート
          eIconType = IconType.Offence;
        }
        m_pTypeIconClass.DispOn();
      }

      m_pHpBarClass.ChangeColor(eHpBarColor);
      m_pTypeIconClass.SetIcon(eIconType);
    }

    /// <summary>
    /// 階段優先フラグを返す
    /// </summary>
    public bool IsStairsPriority() {
      return m_bStairsPriority;
    }

    public void _UpdateSetting() {
      // 重力の更新
      Vector3 vGravity = m_vWalkVec * m_fNowWalksSpeed;
      vGravity.y -= m_fGravity;
    }

    // キャラ歩く速さ
    public void SetWalkSpeed(float fVal) {
      float fHeightRate = 1.0f; // 高さによる係数

      // Speed = request × floor factor × speed-up, where rows 3 to 6 use 0.75 and row 7 and above
      // use 0.5; 0.6 on row 4 gives 0.45.
      if (m_sBlockPos.y >= 7) {
        fHeightRate = 0.5f;
      } else if (m_sBlockPos.y >= 3) {
        fHeightRate = 0.75f;
      }

      m_fNowWalksSpeed = (fVal * fHeightRate) * m_fWalkSpeedUp;

      // Any positive result under 0.1 is raised to 0.1; a zero request stays zero, so stopping
      // still works.
      if (m_fNowWalksSpeed > 0.0f && m_fNowWalksSpeed < 0.1f) {
        m_fNowWalksSpeed = 0.1f; // いくらなんでも0.1f以下は認めん
      }

      _UpdateSetting();
    }

    // キャラ歩く速さ
    public float GetWalkSpeed() {
      return m_fNowWalksSpeed;
    }

    // キャラ歩く速さアップ
    public void SetWalkSpeedUp(float fValue) {
      // The recomputation is skipped during Attack so the character stays still; it runs at the
      // next state change.
      if (m_fWalkSpeedUp == fValue) return;

      m_fWalkSpeedUp = fValue;
      if (m_eThinkState != CharaThinkState.Attack) {
        SetWalkSpeed(m_fWalksSpeed);
      }
    }

    // スキル効果フラグ設定
    public void SetSkillUp(bool bFlag) {
      m_bSkillUp = bFlag;
    }

    // スキル効果フラグ取得
    public bool IsSkillUp() {
      return m_bSkillUp;
    }

    // 歩く方向設定
    public void SetWalkVector(float fVal) {
      if (m_bfly) return; // 飛ばされ中

      // The direction is multiplied in place; passing -1 reverses it.
      m_vWalkVec *= fVal;
      _SetModelTextureDirection();
      _UpdateSetting();
    }

    // 歩く方向設定
    public void SetWalkVector(Vector3 vec) {
      if (m_bfly) return; // 飛ばされ中
      // A request with zero horizontal component is ignored, so the previous facing and motion are
      // kept.
      if (vec.x == 0.0f) return; // y方向は一度も加算されない、この場合は更新しない

      if (vec.x != 0.0f) {
        m_vWalkVec = vec;
      }

      _SetModelTextureDirection();

      _UpdateSetting();
    }

    // 歩く方向取得
    public Vector3 GetWalkVector() {
      return m_vWalkVec;
    }

    // テクスチャ面用モデルデータの左右設定
    private void _SetModelTextureDirection() {
      // モデルの向きを変える
      Vector3 vRot;
      vRot = new Vector3(0.0f, 0.0f, 0.0f);
      // Facing right uses no rotation and Z scale -1; facing left rotates 180° and uses Z scale 1;
      // the mirror keeps the textured faces oriented.
      if (m_vWalkVec.x >= 0.0f) {
        m_pCharacterRoot.transform.localRotation = Quaternion.Euler(vRot);
        m_pCharacterRoot.transform.localScale = new Vector3(1.0f, 1.0f, -1.0f);
      } else {
        vRot = new Vector3(0.0f, 180.0f, 0.0f);
        m_pCharacterRoot.transform.localRotation = Quaternion.Euler(vRot);
        m_pCharacterRoot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      }
    }

    /// <summary>
    /// 階段を上っているか
    /// </summary>
    public bool IsStaircase() {
      // StaircaseEnd counts as stairs here, which blocks damage and targeting in AddDamage and
      // inuOnTriggerStay.
      if (m_eThinkState == CharaThinkState.StaircaseLeftWait ||
          m_eThinkState == CharaThinkState.StaircaseRightWait ||
          m_eThinkState == CharaThinkState.StaircaseLeftUp ||
          m_eThinkState == CharaThinkState.StaircaseRightUp ||
          m_eThinkState == CharaThinkState.StaircaseLeftDown ||
          m_eThinkState == CharaThinkState.StaircaseRightDown ||
          m_eThinkState == CharaThinkState.StaircaseEnd
      ) {
        return true;
      }
      return false;
    }

    // 状態を返す
    public CharaThinkState GetThinkState() {
      return m_eThinkState;
    }

    public void SetThinkState(CharaThinkState eState) {
      m_eThinkState =  eState;
    }

    // 次の行動を取得して状態を設定する
    public void SetThinkState() {
      // The switch prepares speed, direction and positions for the chosen action; the final
      // assignment of stAction.m_eParam to m_eThinkState then decides the state, so a changed
      // m_eParam here changes the resulting state.
      _ACTION_VALUE_ stAction = new _ACTION_VALUE_();
      Vector3 vWalkVec = new Vector3(); // 歩く方向ベクトル
      stAction = m_pCharaThinkBase.GetAction();
      switch (stAction.m_eParam) {
        case CharaThinkState.Fall:
          m_fGravity = 0.8f;
          SetWalkSpeed(0.0f);
          break;
        case CharaThinkState.Wait:
          m_iThinkWaitTime = stAction.m_iTime;
          SetWalkSpeed(0.0f);
          break;
        case CharaThinkState.Walk:
          // The walk direction comes from the block column difference; with the same column, world
          // X decides, and equal X leaves a zero vector that SetWalkVector ignores, keeping the
          // old facing.
          if (stAction.m_sPos.x - m_sBlockPos.x > 0) {
            vWalkVec.Set(1.0f, 0.0f, 0.0f);
          } else if (stAction.m_sPos.x - m_sBlockPos.x < 0) {
            vWalkVec.Set(-1.0f, 0.0f, 0.0f);
          } else {
            // 同じブロック内ならワールド座標で向きを決める
            m_bThinkForce = true;
            Vector3 vMyPos = GetPosition();
            Vector3 vTargetPos = m_pMapMng.GetBlockPoint2WorldPos(stAction.m_sPos);
            if (vTargetPos.x - vMyPos.x > 0.0f) {
              vWalkVec.Set(1.0f, 0.0f, 0.0f);
            } else if (vTargetPos.x - vMyPos.x < 0.0f) {
              vWalkVec.Set(-1.0f, 0.0f, 0.0f);
            }
          }
          SetWalkSpeed(m_fWalksSpeed);
          SetWalkVector(vWalkVec);
          break;
        case CharaThinkState.StaircaseLeftUp:
        Vector3 curPos;
        FacilityBlockPos curBlockpos;
        // A left climb requested while facing left first probes 3 units to the right; if that
        // point is in another block, the action becomes StaircaseLeftWait and no climb is set up
        // yet.
        if (GetWalkVector().x < 0f){
            // 向きと進行方向が違ったら階段に上がれないので調整
          curPos = this.transform.localPosition;
          curPos.x += 3.0f;
          m_pMapMng.GetWorldPos2BlockPoint(curPos, false, new Vector3(0f,0f,0f), out curBlockpos);
          curBlockpos.y -= 1;
          if (curBlockpos != m_sBlockPos)
          {
            stAction.m_eParam = CharaThinkState.StaircaseLeftWait;
            // 逆向きなら左右待ちに移行して、新しい階段に向かう
            break;
          }
        }
          m_sStaircaseEndPos.x = m_sBlockPos.x + 1;
          m_sStaircaseEndPos.y = m_sBlockPos.y + 1;
          vWalkVec = GetWalkVector();
          vWalkVec.Set(1.0f, 0.0f, 0.0f);
          SetWalkVector(vWalkVec);
          SetWalkSpeed(m_fWalksSpeed);
          stAction.m_eParam = CharaThinkState.StaircaseLeftUp;

          SetStaircaseMode();
          break;
        case CharaThinkState.StaircaseRightUp:
          // The right-stair case mirrors the left one: it probes 3 units to the left when facing
          // right, and the climb ends one column to the left.
          if (0 < GetWalkVector().x)
          {          
            curPos = this.transform.localPosition;
            curPos.x -= 3.0f;
            m_pMapMng.GetWorldPos2BlockPoint(curPos, false, new Vector3(0f,0f,0f), out curBlockpos);
            curBlockpos.y -= 1;
            if (curBlockpos != m_sBlockPos)
            {
              stAction.m_eParam = CharaThinkState.StaircaseRightWait;
              // 逆向きなら左右待ちに移行して、新しい階段に向かう
              break;
            }
          }
          m_sStaircaseEndPos.x = m_sBlockPos.x - 1;
          m_sStaircaseEndPos.y = m_sBlockPos.y + 1;
          vWalkVec = GetWalkVector();
          vWalkVec.Set(-1.0f, 0.0f, 0.0f);
          SetWalkVector(vWalkVec);
          SetWalkSpeed(m_fWalksSpeed);
          stAction.m_eParam = CharaThinkState.StaircaseRightUp;

          SetStaircaseMode();
          break;
        case CharaThinkState.StaircaseLeftDown:
        case CharaThinkState.StaircaseRightDown:
          // The character is lowered by 0.5 before descending: the foot offset subtracted here is
          // added back by SetPosition.
          Vector3 vPos = this.transform.localPosition;
          vPos.y -= 0.5f;
          vPos.y -= GetOffsetY();
          SetPosition(vPos);

          float fAngle;
          // A left descent targets the action's block; a right descent targets one column right
          // and one row down. The direction is the angle to that block, turned by a small fixed
          // amount.
          if (stAction.m_eParam == CharaThinkState.StaircaseLeftDown) {
            m_sStaircaseEndPos = stAction.m_sPos;

            Vector3 vWorPos = m_pMapMng.GetBlockPoint2WorldPos(m_sStaircaseEndPos.x, m_sStaircaseEndPos.y);
            fAngle = Mathf.Atan2(vWorPos.y - vPos.y, vWorPos.x - vPos.x) - 0.08726646f;
          } else {
            m_sStaircaseEndPos.x = m_sBlockPos.x + 1;
            m_sStaircaseEndPos.y = m_sBlockPos.y - 1;

            Vector3 vWorPos = m_pMapMng.GetBlockPoint2WorldPos(m_sStaircaseEndPos.x, m_sStaircaseEndPos.y);
            fAngle = Mathf.Atan2(vWorPos.y - vPos.y, vWorPos.x - vPos.x) + 0.08726646f;
          }

          vWalkVec.x = Mathf.Cos(fAngle);
          vWalkVec.y = Mathf.Sin(fAngle);

          SetWalkVector(vWalkVec);
          SetWalkSpeed(m_fWalksSpeed);
          m_eThinkState = stAction.m_eParam;
          break;
        case CharaThinkState.Attack:
          SetAttackState();
          break;
      }

      m_eThinkState = stAction.m_eParam;
      SetAnimation();
    }

    /// <summary>
    /// キャラクター思考とアニメーションを連携させる
    /// </summary>
    public void SetAnimation() {
      // The state maps to a clip: None and Fall play WAIT; Wait blends into WAIT; walking and all
      // four stair moves play WALK; Jump and Attack change nothing here.
      switch (m_eThinkState) {
        case CharaThinkState.None:
          m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
          _SetAnimation(m_strNowPlaying, false);
          break;
        case CharaThinkState.Fall:
          m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
          _SetAnimation(m_strNowPlaying, false);
          break;
        case CharaThinkState.Wait:
          m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WAIT);
          _SetAnimation(m_strNowPlaying, true);
          break;
        case CharaThinkState.Walk:
        case CharaThinkState.StaircaseLeftUp:
        case CharaThinkState.StaircaseRightUp:
        case CharaThinkState.StaircaseLeftDown:
        case CharaThinkState.StaircaseRightDown:
          m_strNowPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.WALK);
          _SetAnimation(m_strNowPlaying, false);
          break;
        case CharaThinkState.Jump:
          break;
        case CharaThinkState.Attack:
          // セットアタックでやっちゃってくだされ
          break;
      }      
    }

    // キャラの攻撃状態を実行
    public void SetAttackState() {
      // Stopping and facing the target come first; the state becomes Attack, and the next _Update
      // swing starts once the animation reaches its initial frame.
      m_pGlobalVariable.DebugOutput("SetAttackState " + name);
      _SetAttackMode();
      m_pCharaAnime.SetEndFrame();
      m_eThinkState = CharaThinkState.Attack;
    }

    private void _SetAttackMode() {
      SetWalkSpeed(0.0f);

      if (m_pAttackObjectBaseClass) {
        Vector3 myPos = GetPosition();
        Vector3 tPos = m_pAttackObjectBaseClass.GetPosition();
        Vector3 vWalkVec = new Vector3();

        vWalkVec.Set(1.0f, 0.0f, 0.0f);

        // The character faces the target by X only; if it stands exactly on the target's X, it
        // faces right.
        if (myPos.x > tPos.x) {
          vWalkVec.Set(-1.0f, 0.0f, 0.0f);
        }

        SetWalkVector(vWalkVec);
      }
    }

    // 近くに攻撃対象を発見した
    public virtual bool _CheckNearAttackObject(ModelBase pAttackObj) {
      // Base versions find no target, so the triggers, worker and walk checks never start an
      // attack unless a subclass overrides them.
      return false;
    }

    // 攻撃時のアニメーション、エフェクトの初期化
    public virtual void _InitAttackAction() {

    }

    // 攻撃開始直前チェック
    public virtual bool _CheckAttackObject() {
      return false;
    }

    // 攻撃モーションの初期化
    public virtual bool _CheckAfterAttackAction() {
      return false;
    }

    /// <summary>
    /// キャラ色設定
    /// </summary>
    public virtual void ChangeModelColor(int iLevel) {
    }
  #endregion

  #region 死亡
    public override void AddDamage(int iVal, bool bDamageWait, ModelBase pAttackPlayer = null, bool bSettlement = false) {
      // Settlement damage ignores stair immunity and invincibility frames; hero expiry relies on
      // this.
      if (!bSettlement) {
        // 冒険設定中はダメージを受けない。
        if (IsStaircase()) {
          return;
        }

        if (m_iInvincibleTime > 0) {
          return; // 無敵時間中はダメージ食らわない
        }
      }

      // HP is floored at 0, and the bar is refreshed immediately.
      m_iHitPoint.SubValue(iVal);
      if (m_iHitPoint.GetValue() < 0) {
        m_iHitPoint.SetValue(0);
      }
      m_pHpBarClass.UpdateHpBar();

      // Heroes never play the damage clip; others freeze in _Update until it ends.
      if (bDamageWait && !m_pCharaMng.IsHeroType(m_eCharaType)) {
        // ダメージアニメーションを再生します
        m_bDamageWaitState = true;
        m_strCheckPlaying = m_pCharaMng.GetCharaAnimInfo(m_eCharaType).GetAnimeName(AnimationType.DAMAGE);
        m_pCharaAnime.InitFrame(m_eCharaType, m_strCheckPlaying);
        _SetAnimation(m_strCheckPlaying, false);
      }
      
      // Every damage that gets through restarts invincibility at its maximum, even if that damage
      // was zero.
      m_iInvincibleTime = m_iInvincibleMaxTime;

      // 攻撃対象の対象にならない
      if (m_pAttackObjectBaseClass != null && m_pAttackObjectBaseClass.GetObjType() == ObjType.Character) {
        return;
      }

      // 攻撃されたらそっちを攻撃に変える
      if (pAttackPlayer != null && pAttackPlayer.GetObjType() == ObjType.Character) {
        // A character fights back only if it is not already fighting a character and the attacker
        // is on the same row within two columns: at x 10 an attacker at 12 is answered, but one at
        // 13 is ignored.
        if (pAttackPlayer.GetBlockPos().y != GetBlockPos().y) {
          return; // 攻撃してくるキャラがいる階が違う。
        }

        if (GetBlockPos().x - 3 >= pAttackPlayer.GetBlockPos().x || // 攻撃してくるキャラは、自分から3ブロック以上離れてたら諦める
          pAttackPlayer.GetBlockPos().x >= GetBlockPos().x + 3) {
          return;
        }

        m_pAttackObject = pAttackPlayer.gameObject;
        m_pAttackObjectBaseClass = pAttackPlayer;
        SetAttackState();
      }
    }

    // 回復
    public override void RecoveryHitPoint(int iVal) {
      // Healing adds to HP without a cap here.
      m_iHitPoint.AddValue(iVal);
      m_pHpBarClass.UpdateHpBar();
    }
  #endregion

  #region 衝突判定系
    // 衝突判定
    public override void inuOnTriggerEnter(GameObject collision) {
    }

    // 衝突判定
    public override void inuOnTriggerStay(GameObject collision) {
      // Runs a chain of filters that rules out stopped or attacking self, same side, same group
      // mask, dead targets, falling, stairs and targets the subclass rejects, then asks
      // CharaThinkBase whether the character or facility type is a target.
      GameObject eObject = collision.gameObject;
      ModelBase collisionModelBase = collision.gameObject.GetComponent<ModelBase>();
      FacilityBaseClass collisionFacilityBase = null;
      CharaBaseClass collisionCharaBase = null;

      // 自分が停止中は判定しない
      if (IsAllStop()) {
        return;
      }

      if (m_eThinkState == CharaThinkState.Attack) {
        return; // 攻撃中は判定を呼ばない
      }

      // Characters are compared by mode; anything else is treated as a facility.
      if (collisionModelBase.GetObjType() == ObjType.Character) {
        collisionCharaBase = collision.gameObject.GetComponent<CharaBaseClass>();

        // 同じ団体は判定できない
        if (GetCharacterMode() == collisionCharaBase.GetCharacterMode()) {
          return;
        }
      } else {
        collisionFacilityBase = collision.gameObject.GetComponent<FacilityBaseClass>();
      }

      // 同じグループ同士は判定できない
      if (GetGroupMask() == collisionModelBase.GetGroupMask()) {
        return;
      }

      // 崩壊済みは判定できない
      if (collisionModelBase.IsDead()) {
        return;
      }

      // 落下中は無視
      if (m_eThinkState == CharaThinkState.Fall) {
        return;
      }
      // 冒険設定中は敵を発見できない
      if (IsStaircase()) {
        return;
      }

      if (!_CheckNearAttackObject(collisionModelBase)) {
        return;
      }

      if (collisionCharaBase != null) {
        if (collisionCharaBase.IsStaircase()) {
          return;
        }

        if (m_pCharaThinkBase.IsTargetChara(collisionCharaBase.GetCharaType())) {
          m_pAttackObject = eObject;
          m_pAttackObjectBaseClass = collisionModelBase;
          SetAttackState();
        }
      } else if (collisionFacilityBase != null)  {
        if (m_pCharaThinkBase.IsTargetFacility(collisionFacilityBase.GetFacilityType())) {
          m_pAttackObject = eObject;
          m_pAttackObjectBaseClass = collisionModelBase;
          SetAttackState();
        }
      }
    }

    public virtual void PlayAttackSE() {
      // 攻撃時の効果音鳴らしま
    }

    // 攻撃アニメーションの最初でやりたい処理
    // 行ったら戻って来ないなら開始命令。
    public virtual void inuOnAtkAction() {
      if (IsAllStop()) {
        return;
      }
    }

    /// <summary>
    /// 資源を取る処理
    /// </summary>
    public virtual void GetResource() {
      // シングルプレイでは演出のみ
      if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay) {
        // Single play only plays the sound and spawns the effect over the hit facility; resources
        // change only in multiplayer.
        if (m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility) {
          FacilityType eType;
          FacilityBaseClass pAttackObjectFClass = (FacilityBaseClass)m_pAttackObjectBaseClass;

          eType = pAttackObjectFClass.GetFacilityType();
          if (eType == FacilityType.ManaPomp || eType == FacilityType.ManaTank) {
            SoundManager.Instance.PlaySE(SE_LIST.EFFECT_MANA);

            EffectBaseClass pEffect;
            Vector3 vPos;
            vPos = new Vector3();
            vPos.y = pAttackObjectFClass.GetModelSize().y;
            pEffect = m_pEffMng.CreateEffect(EffectType.GetMana, vPos, true);
            pEffect.gameObject.transform.parent = pAttackObjectFClass.transform;
            pEffect.SetPosition(vPos);
          } else if (eType == FacilityType.GoldPomp || eType == FacilityType.GoldTank) {
            SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD);

            EffectBaseClass pEffect;
            Vector3 vPos;
            vPos = new Vector3();
            vPos.y = pAttackObjectFClass.GetModelSize().y;
            pEffect = m_pEffMng.CreateEffect(EffectType.GetGold, vPos, true);
            pEffect.gameObject.transform.parent = pAttackObjectFClass.transform;
            pEffect.SetPosition(vPos);
          } else if (eType == FacilityType.Fortress) {
            SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD);

            EffectBaseClass pEffect;
            Vector3 vPos;
            vPos = new Vector3();
            vPos.y = pAttackObjectFClass.GetModelSize().y;
            pEffect = m_pEffMng.CreateEffect(EffectType.GetResource, vPos, true);
            pEffect.gameObject.transform.parent = pAttackObjectFClass.transform;
            pEffect.SetPosition(vPos);
          }

        }

        return;
      }

      // Multiplay
      if (m_pAttackObjectBaseClass.GetObjType() == ObjType.Facility) {
        // Each multiplayer hit yields share × attack ÷ facility max HP, rounded, with a cap for
        // the whole battle checked in _GetResourceCheck.
        int iGetValue;              // 得られる資源値
        int iMaxResourceValue = 0;  // 最大で得られる資源値(資源の本数　＊　資源の満タン値＝被害マスに最大値おいて得られる値)
        int iDevasteValue;          // 被害マス内の基礎値
        float fGetResoursePar = 0f; // 攻撃毎に得られる資源

        FacilityBaseClass pAttackObjectFClass = (FacilityBaseClass)m_pAttackObjectBaseClass;
        PlayerSaveData pEnemyInfo = GlobalVariable.Instance.GetEnemyInfo();

        // 通常の攻撃力
        iGetValue = m_iAttackValue;

        // リザードマンは、体力が削られるほど攻撃力が落ちるので、現在の攻撃力を参照
        if (GetCharaType() == CharacterType.PC_DRAGONAR) {
          // The PC_DRAGONAR type reads its current attack from its subclass instead of
          // m_iAttackValue.
          lizard pClass = (lizard)this;
          iGetValue = pClass.GetAttackValue();
        }

        // For a pump, the share is half of its stored amount: 1000 stored, attack 5 and max HP 100
        // give 1000 × 0.5 × 5 ÷ 100 = 25, with a cap of 500.
        if (pAttackObjectFClass.GetFacilityType() == FacilityType.ManaPomp) {
          ManaPompClass pClass = (ManaPompClass)pAttackObjectFClass;

          // の50％
          iMaxResourceValue = pClass.GetManaValue().GetValue();
          iDevasteValue = iMaxResourceValue;

          // 攻撃した工場が満タン状態ならGetValueが与えるダメージ値
          fGetResoursePar = iDevasteValue * 0.5f * (float)iGetValue / (float)pAttackObjectFClass.GetMaxHitPoint();

          iDevasteValue = (int)((float)iDevasteValue * 0.5f);

          iDevasteValue = _GetResourceCheck(fGetResoursePar, iDevasteValue, AssetCostKind.Mana);

          GlobalVariable.Instance.GetManaValue().AddValue(iDevasteValue);
          GlobalVariable.Instance.GetBattleMaterial().AddMana(iDevasteValue);
          SoundManager.Instance.PlaySE(SE_LIST.EFFECT_MANA);

          EffectBaseClass pEffect;
          Vector3 vPos;
          vPos = new Vector3();
          vPos.y = pAttackObjectFClass.GetModelSize().y;
          pEffect = m_pEffMng.CreateEffect(EffectType.GetMana, vPos, true);
          pEffect.gameObject.transform.parent = pAttackObjectFClass.transform;
          pEffect.SetPosition(vPos);

        } else if (pAttackObjectFClass.GetFacilityType() == FacilityType.ManaTank) {
          int iBuildingValue;
          int iGetMaxValue;

          // For a tank, a quarter of the enemy's total split across that type's tanks: 2000 mana,
          // 4 tanks, attack 5 and max HP 100 give 500 × 0.25 × 5 ÷ 100 = 6.25, rounded to 6; the
          // cap is 500.
          iBuildingValue = m_pMapMng.GetFacilityDataNum(FacilityType.ManaTank, true);
          iDevasteValue = pEnemyInfo.sMana.GetValue();
          fGetResoursePar = ((float)iDevasteValue / (float)iBuildingValue) * 0.25f * (float)iGetValue / (float)pAttackObjectFClass.GetMaxHitPoint();

          iGetMaxValue = (int)((float)iDevasteValue * 0.25f);


          iDevasteValue = _GetResourceCheck(fGetResoursePar, iGetMaxValue, AssetCostKind.Mana);
          GlobalVariable.Instance.GetManaValue().AddValue(iDevasteValue);
          GlobalVariable.Instance.GetBattleMaterial().AddMana(iDevasteValue);
          SoundManager.Instance.PlaySE(SE_LIST.EFFECT_MANA);

          EffectBaseClass pEffect;
          Vector3 vPos;
          vPos = new Vector3();
          vPos.y = pAttackObjectFClass.GetModelSize().y;
          pEffect = m_pEffMng.CreateEffect(EffectType.GetMana, vPos, true);
          pEffect.gameObject.transform.parent = pAttackObjectFClass.transform;
          pEffect.SetPosition(vPos);

        } else if (pAttackObjectFClass.GetFacilityType() == FacilityType.GoldPomp) {
          GoldPompClass pClass = (GoldPompClass)pAttackObjectFClass;

          // の50％
          iMaxResourceValue = pClass.GetGoldValue().GetValue();
          iDevasteValue = iMaxResourceValue;

          // 攻撃した工場が満タン状態ならGetValueが与えるダメージ値
          fGetResoursePar = iDevasteValue * 0.5f * (float)iGetValue / (float)pAttackObjectFClass.GetMaxHitPoint();

          iDevasteValue = (int)((float)iDevasteValue * 0.5f);

          iDevasteValue = _GetResourceCheck(fGetResoursePar, iDevasteValue, AssetCostKind.Gold);
          GlobalVariable.Instance.GetGoldValue().AddValue(iDevasteValue);
          GlobalVariable.Instance.GetBattleMaterial().AddGold(iDevasteValue);
          SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD);

          EffectBaseClass pEffect;
          Vector3 vPos;
          vPos = new Vector3();
          vPos.y = pAttackObjectFClass.GetModelSize().y;
          pEffect = m_pEffMng.CreateEffect(EffectType.GetGold, vPos, true);
          pEffect.gameObject.transform.parent = pAttackObjectFClass.transform;
          pEffect.SetPosition(vPos);
        } else if (pAttackObjectFClass.GetFacilityType() == FacilityType.GoldTank) {
          int iBuildingValue;
          int iGetMaxValue;

          iBuildingValue = m_pMapMng.GetFacilityDataNum(FacilityType.GoldTank, true);
          iDevasteValue = pEnemyInfo.sGold.GetValue();
          fGetResoursePar = ((float)iDevasteValue / (float)iBuildingValue) * 0.25f * (float)iGetValue / (float)pAttackObjectFClass.GetMaxHitPoint();

          iGetMaxValue = (int)((float)iDevasteValue * 0.25f);

          iDevasteValue = _GetResourceCheck(fGetResoursePar, iGetMaxValue, AssetCostKind.Gold);
          GlobalVariable.Instance.GetGoldValue().AddValue(iDevasteValue);
          GlobalVariable.Instance.GetBattleMaterial().AddGold(iDevasteValue);
          SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD);

          EffectBaseClass pEffect;
          Vector3 vPos;
          vPos = new Vector3();
          vPos.y = pAttackObjectFClass.GetModelSize().y;
          pEffect = m_pEffMng.CreateEffect(EffectType.GetGold, vPos, true);
          pEffect.gameObject.transform.parent = pAttackObjectFClass.transform;
          pEffect.SetPosition(vPos);

        } else if (pAttackObjectFClass.GetFacilityType() == FacilityType.Fortress) {
          // For the fortress, 13% of the map's brave points: 2000 points, attack 5 and max HP 100
          // give 13, with a cap of 260.
          iDevasteValue = m_pMapMng.GetBravePoint();
          fGetResoursePar = iDevasteValue * 0.13f * (float)iGetValue / (float)pAttackObjectFClass.GetMaxHitPoint();
          iDevasteValue = (int)((float)iDevasteValue * 0.13f);

          iDevasteValue = _GetResourceCheck(fGetResoursePar, iDevasteValue, AssetCostKind.Resource);
          GlobalVariable.Instance.GetResourceInfoValue().AddValue(iDevasteValue);
          GlobalVariable.Instance.GetBattleMaterial().AddResource(iDevasteValue);
          SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD);

          EffectBaseClass pEffect;
          Vector3 vPos;
          vPos = new Vector3();
          vPos.y = pAttackObjectFClass.GetModelSize().y;
          pEffect = m_pEffMng.CreateEffect(EffectType.GetResource, vPos, true);
          pEffect.gameObject.transform.parent = pAttackObjectFClass.transform;
          pEffect.SetPosition(vPos);
        }
      }
    }

    /// <summary>
    /// 資源取得上限チェック
    /// </summary>
    private int _GetResourceCheck(float fValue, int iMaxValue, AssetCostKind eType) {
      // Rounds the gain and trims it so the battle total does not pass the cap: with 90 collected,
      // a cap of 100 and a gain of 20, it returns 10.
      int iMyValue = 0;
      int iCheckValue = 0;

      // 小数点の場合も整数ととりたい
      iMyValue = (int)Mathf.Round(fValue);

      // チェック前の取得する前の値を比較してあと何個取ることができるか算出する
      if (eType == AssetCostKind.Mana) {
        iCheckValue = (int)GlobalVariable.Instance.GetBattleMaterial().GetMana();
      } else if (eType == AssetCostKind.Gold) {
        iCheckValue = (int)GlobalVariable.Instance.GetBattleMaterial().GetGold();
      } else if (eType == AssetCostKind.Resource) {
        iCheckValue = (int)GlobalVariable.Instance.GetBattleMaterial().GetResource();
      }

      // Trimming happens only when the total starts at or below the cap; if it already exceeds the
      // cap, the full gain is returned.
      if (iCheckValue <= iMaxValue && iMaxValue < (iCheckValue + iMyValue)) {
        // 最大値を超えた分の取得値を取る
        iMyValue -= (iCheckValue + iMyValue) - iMaxValue;
      }

      return iMyValue;
    }

    // キャラ同士の判定処理
    protected bool _checkCharaHitCollision(ModelBase chara0, ModelBase chara1) {
      // Overlap test on X and Y only, with Z ignored; a non-positive radius on either side never
      // hits.
      Vector3 chara0_pos = chara0.GetPosition();
      Vector3 chara1_pos = chara1.GetPosition();

      float chara0_rad = chara0.GetRadius();
      float chara1_rad = chara1.GetRadius();

      if (chara0_rad <= 0.0f || chara1_rad <= 0.0f) {
        return false;
      }

      float fX = Mathf.Abs(chara0_pos.x - chara1_pos.x);
      float fY = Mathf.Abs(chara0_pos.y - chara1_pos.y);

      // Touching counts as a hit: radii 2 and 3 at offsets 3 and 4 give 25, which is not greater
      // than 25.
      if ((fX * fX) + (fY * fY) > (chara0_rad + chara1_rad)*(chara0_rad + chara1_rad)) {
        return false;
      }

      return true;
    }
  #endregion

  #region 状態制御
    // 止まれ
    public void inuOnAllStop() {
      AllStop(true);
    }

    // 停止状態解除
    public void inuOnResetAllStop() {
      AllStop(false);
    }

    // 止まれ
    public void inuOnBreakDownAllStop() {
      BreakDownAllStop(true);
    }

    // 停止状態解除
    public void inuOnResetBreakDownAllStop() {
      BreakDownAllStop(false);
    }

    // 攻撃モードから戻る
    public void inuOnAiRenewal() {
      // Clears the current action, then either starts a fall (on stairs, already falling, or
      // standing on an empty block, if a fall position exists) or re-thinks in place.
      m_pCharaThinkBase.DeleteAction(); // アクションタスク削除
      
      // A character that has landed after a launch and not yet been cleared is left untouched.
      if (IsFallBottom()) {
        return; // 飛ばされ中
      }

      if (IsStaircase() || 
          m_eThinkState == CharaThinkState.Fall || 
          m_pMapMng.GetBlockPosToBlockType(GetBlockPos().x, GetBlockPos().y) == FacilityType.None // 足場が消えてる
      ) {
        FacilityBlockPos pos;
        if (m_pMapMng.GetCharacterFallPos(GetPosition(), out pos, true, m_pCharaMng.IsFlyType(m_eCharaType))) {
          InitFallState(GetPosition(), pos);
          return;
        }
      }

      m_pCharaThinkBase.InitThinkStatus(); 
      SetThinkState();
    }

    /// <summary>
    /// 戻らず落下へ移行する場合
    /// </summary>
    public void inuOnAiRenewalToFall() {
      // Unlike inuOnAiRenewal, the action is cleared only when the floor block has vanished and a
      // fall is possible; otherwise nothing changes.
      if (m_pMapMng.GetBlockPosToBlockType(GetBlockPos().x, GetBlockPos().y) == FacilityType.None) {
        m_pCharaThinkBase.DeleteAction(); // アクションタスク削除

        FacilityBlockPos pos;
        if (m_pMapMng.GetCharacterFallPos(GetPosition(), out pos, true, m_pCharaMng.IsFlyType(m_eCharaType))) {
          InitFallState(GetPosition(), pos);
          return;
        }
      }
    }

    // 補正アイコン表示
    public void CorrectionIconSetting() {
      Texture pTexture = null;

      // The icon shows only for non-enemies in battle; floors map in pairs to five textures, and
      // the basement shows none.
      if (m_pMapMng.GetSceneMode() != SceneMode.Battle) {
        // バトルシーン以外では使わない
        m_pCorrectionIcon.enabled = false;
        return;
      }

      if (GetCharacterMode() == CharacterMode.Enemy) {
        m_pCorrectionIcon.enabled = false;
        return;
      }
      m_pCorrectionIcon.enabled = true;

      switch (m_sBlockPos.y) {
      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.BASEMENT: // 地下
        m_pCorrectionIcon.enabled = false;
        return;

      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.FIRST_FLOOR: // 1階
      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.SECOND_FLOOR: // 2階
        pTexture = m_pMapMng.GetCorrectionIconTexture(0);
        break;

      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.THIRD_FLOOR: // 3階
      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.FOURTH_FLOOR: // 4階
        pTexture = m_pMapMng.GetCorrectionIconTexture(1);
        break;

      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.FIFTH_FLOOR: // 5階
      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.SIXTH_FLOOR: // 6階
        pTexture = m_pMapMng.GetCorrectionIconTexture(2);
        break;

      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.SEVENTH_FLOOR: // 7階
      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.EIGHTH_FLOOR: // 8階
        pTexture = m_pMapMng.GetCorrectionIconTexture(3);
        break;

      case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.NINTH_FLOOR: // 9階
        pTexture = m_pMapMng.GetCorrectionIconTexture(4);
        break;
     }

      if (pTexture) {
        m_pCorrectionIcon.enabled = true;
        m_pCorrectionIcon.material.mainTexture = pTexture;
      }
    }
    /// <summary>
    /// 勇者の発動時間を調整する
    /// </summary>
    public void CheckActiveTime() {
      // 勇者の発動時間を減らす
      if (GetCharacterMode() == CharacterMode.Enemy) {
        // Shortens enemy heroes by the same decoration bonus that player heroes gain.
        int iValue = SpecialDecoManager.Instance.GetSpDecoEffectValue(SpecialDecoType.HeroTimeUp);
        if (iValue > 0) {
          m_iHeroActiveTime -= iValue;
        }
      }
    }

    /// <summary>
    /// ヒーローの残り時間が0ならば。trueを返す
    /// </summary>
    private bool _CheackHeroActiveTime() {
      // Decrements first, so a value of 1 expires on this call.
      m_iHeroActiveTime--;

      if (m_iHeroActiveTime <= 0) {
        return true;
      }
      return false;
    }

    public void SetAbilitySkill() {
    }

    /// <summary>
    /// スキルが発動したか？
    /// </summary>
    public bool GetHeroSkillFlag() {
      return m_bSetSkill;
    }

    /// <summary>
    /// スキルを発動させる
    /// </summary>
    public void _HeroSetSkill() {
      // The skill spawns at the model's mid-height, and its level grows with how much active time
      // has passed.
      Vector3 vPos = GetPosition();
      vPos.y += GetModelSize().y / 2.0f; // キャラの中心に生成してください。

      // 発生する権能の強さを求める
      int iMaxTime = m_pHeroItem.GetActiveTime();

      if (GetCharacterMode() == CharacterMode.Player) {
        iMaxTime += SpecialDecoManager.Instance.GetSpDecoEffectValue(SpecialDecoType.HeroTimeUp);
      }

      // The level is elapsed time ÷ (max ÷ 30): a max of 900 with 300 left gives 600 ÷ 30 = 20,
      // and a full expiry gives 30, which is lowered to 29.
      int iDevideValue = iMaxTime / 30;
      int iRestValue = iMaxTime - m_iHeroActiveTime;
      int iSkillLv = iRestValue / iDevideValue;

      if (iSkillLv >= 30) {
        iSkillLv--;
      }

      m_bSetSkill = true;

      // 指定パワーでスキルを発動させる生成処理
      SkillBaseClass skill = m_pSkillMng.CreateSkill(m_pHeroInfo.GetSkillType(), vPos);
      // The skill inherits this character's side and block, and InitSkill receives this character.
      skill.SetHeroMode(m_eCharaMode);
      skill.SetBlockPos(this.GetBlockPos());
      skill.SetSkillLevel(iSkillLv);
      skill.InitSkill(this);
    }

    /// <summary>
    /// 勇者の強制消滅処理
    /// </summary>
    private void _HeroEnabled() {
      // Hides and disables the hero just as death handling does, then zeroes its HP with
      // settlement damage so stair immunity or invincibility cannot block it, and plays the aura
      // effect.
      for (int i = 0; i < m_pRenderer.Count; i++) {
        m_pRenderer[i].enabled = false;
      }

      m_pCollider.enabled = false;
      m_pHpBarClass.DispOff();
      m_pTypeIconClass.DispOff();

      m_pCorrectionIcon.enabled = false;
      RemoveCollision();

      // HPを0に
      AddDamage(GetMaxHitPoint(), true, this, true);

      // 効果を出す。
      m_pEffMng.CreateEffect(EffectType.HeroAura, GetPosition(), true);
    }
  #endregion

  #region 飛ばされ処理
    /// <summary>
    /// 飛ばされ状態の設定
    /// </summary>
    public void SetRoll(bool bFlag) {
      m_bRoll = bFlag;
    }

    /// <summary>
    /// 飛ばされ状態になっているか
    /// </summary>
    public bool IsRoll() {
      return m_bRoll;
    }

    /// <summary>
    /// 飛ばされ状態
    /// </summary>
    public void InitCharaFly(float fGravity, FacilityBlockPos blockPos, float fWalkSpeed = 0.0f, bool bPutFlag = false) {
      // Flight state is set before inuOnAiRenewal so its fly-aware paths see it; the fall end is
      // set afterwards, so blockPos replaces any landing target InitFallState chose.
      m_fGravity = fGravity;
      m_bfly = true;
      m_fFlyWalkSpeed = fWalkSpeed;

      m_bFlyEndPut = bPutFlag;

      inuOnAiRenewal();
      SetFallEndPos(blockPos);

      SetWalkSpeed(m_fFlyWalkSpeed);
    }

    /// <summary>
    /// 飛ばされ終了後のダメージと状態を設定します
    /// </summary>
    public void SetFlyingDamage(int iValue, bool bFlag) {
      // Store these before the landing; the Fall branch applies them through AddDamage when the
      // launched character touches down.
      m_iFlyDamage = iValue;
      m_bFlyWait = bFlag;
    }

    /// <summary>
    /// 飛ばされ中か？
    /// </summary>
    public bool IsFlying() {
      return m_bfly;
    }

    /// <summary>
    /// 飛ばされ中に穴落ちフラグを設定
    /// </summary>
    public void SetFallBottom(bool bFlag) {
      m_bBottom = bFlag;
    }
    public bool IsFallBottom() {
      return m_bBottom;
    }
  #endregion

  #region Animation関連
    /// <summary>
    /// アニメーション速度調整
    /// </summary>
    public void SetAnimationSpeed(float fVal) {
      // Changes the speed of the current clip and of every clip started later.
      SetAnimationSpeed(m_strNowPlaying, fVal);
    }

    /// <summary>
    /// アニメーション速度調整
    /// </summary>
    public void SetAnimationSpeed(string animName, float fVal) {
      m_fAnimeSpeed = fVal;
      m_pAnimation[animName].speed = m_fAnimeSpeed;
    }

    /// <summary>
    /// キャラクターアニメーションを更新、設定する
    /// </summary>
    private void _SetAnimation(string animName, bool blend = false) {
      // Without blend, Play switches to the clip; with blend, the clip is weighted in alongside
      // the ones already playing.
      if (blend == false) {
        m_pAnimation.Play(animName);
      } else {
        m_pAnimation.Blend(animName);
      }
      m_pAnimation[animName].speed = m_fAnimeSpeed;
    }

    /// <summary>
    /// 階段モードへの移行
    /// </summary>
    private void SetStaircaseMode() {
      // Sets the climb target height and turns the walk vector toward it; nothing happens if the
      // character is not in the block it believes it occupies.
      float fAngle;
      Vector3 vPos = this.transform.localPosition;
      Vector3 vWorPos;

      FacilityBlockPos blockPos;

      if (m_pMapMng.GetWorldPos2BlockPoint(vPos, false, new Vector3(0.0f, 0.0f, 0.0f), out blockPos)) {
        blockPos.y--;
        if (m_sBlockPos != blockPos) {
          // なんか変だな・・・と思ったら抜けます
          return;
        }
        m_pMapMng.FacilityTrapStartRequest(blockPos, this);

        vWorPos = m_pMapMng.GetBlockPoint2WorldPos(m_sStaircaseEndPos.x, m_sStaircaseEndPos.y);
        // The target includes the foot offset so it can be compared directly with the raw local Y
        // in the climb branch.
        m_vStaircaseEndPos = new Vector3(vWorPos.x, vWorPos.y + GetOffsetY(), vWorPos.z);

        // The angle to the target is shifted by one of two fixed amounts chosen by facing, then
        // its sine and cosine give the X and Y of the climb direction.
        if (m_vWalkVec.x > 0.0f) {
          fAngle = Mathf.Atan2(m_vStaircaseEndPos.y - vPos.y, m_vStaircaseEndPos.x - vPos.x) - 0.6457718f;
        } else {
          fAngle = Mathf.Atan2(m_vStaircaseEndPos.y - vPos.y, m_vStaircaseEndPos.x - vPos.x) - 2.5132742f;
        }

        Vector3 vWalkVec = new Vector3();
        vWalkVec.x = Mathf.Sin(fAngle); // 角度から移動方向を算出
        vWalkVec.y = Mathf.Cos(fAngle);
        SetWalkVector(vWalkVec);
      }
    }

    /// <summary>
    /// 死亡音の再生
    /// </summary>
    protected virtual void _PlayDeadVoice() {

    }
  #endregion

  #region MISC
    /// <summary>
    /// 強制的に判定を行わせる
    /// </summary>
    public void WalkCheckThink() {
      // Makes the next Walk tick re-evaluate at the current position even if the block has not
      // changed.
      m_bThinkForce = true; // 現在のポジションで処理
    }

    /// <summary>
    /// HPの最大値を設定する
    /// </summary>
    public override void SetMaxHitPoint(int iVal) {
      // Sets the maximum and fills HP to it, then resets the bar's previous value so the change
      // does not animate as damage.
      m_iHitPoint.SetMaxValue(iVal);
      m_iHitPoint.SetValue(iVal);

      if (m_pHpBarClass) {
        // 更新
        m_pHpBarClass.UpdateOldHp(iVal);
      }
    }

    /// <summary>
    /// 攻撃力の補正係数を返す
    /// </summary>
    protected float _GetAttackCorrectValue() {
      // Player characters lose attack on deeper floors, from 0.98 on the first floor down to 0.2
      // on the ninth and below; enemies and the basement keep 1.0.
      if (GetCharacterMode() == CharacterMode.Enemy) {
        // 敵が補正かけてもしょうがない
        return 1.0f;
      }

      switch (m_sBlockPos.y) {
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.BASEMENT:
          return 1.0f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.FIRST_FLOOR:
          return 0.98f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.SECOND_FLOOR:
          return 0.95f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.THIRD_FLOOR:
          return 0.9f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.FOURTH_FLOOR:
          return 0.8f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.FIFTH_FLOOR:
          return 0.7f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.SIXTH_FLOOR:
          return 0.6f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.SEVENTH_FLOOR:
          return 0.5f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.EIGHTH_FLOOR:
          return 0.4f;
        case (int)FacilityStaticParameterData.FACILITY_BLOCK_MAX.NINTH_FLOOR:
          return 0.2f;
      }
      return 0.2f; // 最大深度超えたら最小値にしとこう・・・
    }

    /// <summary>
    /// 補正値を基にした攻撃力を返す
    /// </summary>
    protected int _GetAttackValue() {
      // The scaled attack is truncated: 5 × 0.9 = 4.5 becomes 4.
      return (int)(m_iAttackValue * _GetAttackCorrectValue());
    }

    /// <summary>
    /// モニュメント効果を適用させる
    /// </summary>
    /// <param name="bHp">HP増加モニュメントは機能したか</param>
    /// <param name="bAttack">攻撃力増加モニュメントは機能したか</param>
    /// <param name="bSpeed">移動速度増加モニュメントは機能したか</param>
    private void _SetMonumentEffect(bool bHp, bool bAttack, bool bSpeed) {
      // Applies only in battle; monuments that are missing, not monuments or expired are skipped.
      if (m_pMapMng.GetSceneMode() != SceneMode.Battle) {
        return;
      }

      int iFacilityMax = m_pMapMng.GetFacilityDataCount();

      // 設置設備を走査
      for (int i = 0; i < iFacilityMax; i++) {
        FacilityBaseClass facility = m_pMapMng.GetFacilityData(i);

        if (facility == null) {
          continue;
        }

        if (facility.IsMonumentObject() == false) {
          continue;
        }

        MonumentClass monument = (MonumentClass)facility;

        if (monument.IsEndTime()) {
          continue;
        }

        MonumentInfo monumentInfo = MonumentManager.Instance.GetMonumentInfo(monument.GetMonumentType());

        float fRate;
        int iAddObj;

        switch (monument.GetMonumentType()) {
          case MonumentType.HeroDown:
            if (bAttack == false) {
              continue;
            }
            if (IsHero() == false) {
              continue;
            }
            if (GetCharacterMode() != CharacterMode.Enemy) {
              continue;
            }

            // HeroDown lowers an enemy hero's attack by its power percentage: power 20 on attack
            // 50 removes 10, leaving 40.
            fRate = (float)monumentInfo.GetPower() / 100.0f;
            iAddObj = (int)((float)m_iAttackValue * fRate);

            m_iAttackValue -= iAddObj;
            break;
        }
      }
    }

    /// <summary>
    /// 攻撃力アップモニュメント効果を適用する
    /// </summary>
    private void _SetAttackPowerUp() {
    }
      #endregion
}
