/*
 * Holds input-related state in one place: a cursor index per menu, a pointer position per context,
 * button flags and a pinch value. Each lives in an array sized by its enum's MAX and is reached
 * through static get/set pairs on the base class's instance field, so a live instance must exist
 * before those calls. Awake removes extra copies of the component and keeps the surviving object
 * across scene loads; Start then centers every pointer and sets pointerSpeed. SimpleScroll and
 * IsPointerActive return false whatever their arguments.
 */
using UnityEngine;

public class QrpgHardwareManager : SingletonMonoBehaviourBase<QrpgHardwareManager>
{
    public enum BUTTON_KIND
    {
        SUB_EDITOR_MENU_MANAGER_OPEN_OR_CLOSE = 0,
        MAX
    }

	public enum CURSOR_KIND
	{
		SHOP_MENU = 0,
        FACILITY_MENU,
        SINGLE_MAP_MENU_PAGE,
        SINGLE_MAP_MENU_INDEX,
        MAX
	}
	
    public enum CURSOR_OBJECT_KIND
    {
        FINGER = 0,
        MAX
    }
    public enum POINTER_KIND
    {
        MAP_EDITOR_STANDBY = 0,
        BATTLE_MANAGER_PLAYING,
        MAX
    }

    public bool showDebugMenu = false;

    private float m_DisplayWidth;
    private float m_DisplayHeight;
    /// <summary>
    /// Every array is indexed by (int) of its enum, and MAX equals its length, so passing MAX
    /// throws IndexOutOfRangeException.
    /// </summary>
    private int[] m_CursorIndex = new int[(int)CURSOR_KIND.MAX];
    private Vector3[] m_Pointer = new Vector3[(int)POINTER_KIND.MAX];
    private bool[] m_bButtonFlag = new bool[(int)BUTTON_KIND.MAX];
    private float m_PinchValue = 0.0f;
    private bool m_bDisablePointerMove = false;
    private GameObject[] m_PointerObjList = new GameObject[(int)CURSOR_OBJECT_KIND.MAX];
    private bool[] m_bPointerObjTouchDisableList = new bool[(int)CURSOR_OBJECT_KIND.MAX];

    // 最後に触ったオブジェクト
    private GameObject m_PrevGameObject;
    private Rect tmpRect1;
    private Vector2 tmpVec2;
    public float pointerSpeed { get; set; }

    public void Awake()
    {
        // 既にインスタンスが出来ていたら消えるやで
        if (this != SingletonMonoBehaviourBase<QrpgHardwareManager>.Instance)
        {
            // Destroy(this) removes only this component, so the rest of its GameObject stays in
            // the scene.
            Destroy(this);
            return;
        }

         DontDestroyOnLoad(gameObject);
    }

    /**
     * 起動時に値を適当定義
     */
    void Start()
    {
        for (int i = 0; i < (int)POINTER_KIND.MAX; ++i)
        {
            // Set works on the array slot itself because array elements are variables; on a
            // 960x544 screen each pointer becomes (480, 272, 0).
            m_Pointer[i].Set(Screen.width / 2f, Screen.height / 2f, 0);
        }
        pointerSpeed = 1.8f;

        // VitaDebugMenuがうざいと思ったので
        if (showDebugMenu)
        {
            // showDebugMenu is read once, in Start, so changing it later does not add or remove
            // the menu.
            gameObject.AddComponent<VitaDebugMenu>();
        }
    }


    void Update()
    {
    }

    /**
     * 表示域の広さを更新する
     * displayWidth int 横
     * displayHeight int 縦
     */
    public void CreatePointer(float displayWidth = 960, float displayHeight = 544)
    {
    }

    /*
     * スクロールビューをボタン操作対応にする
     * scrollView UIScrollView 操作対象
     * axis Joystick.AXIS AXIS_X or AXIS_Y
     * stick Joystick.STICK
     * scrollWheelFactor スクロール量
     * slack スクロール量の最小値を絞る
     */
    public bool SimpleScroll(UIScrollView scrollView, Joystick.AXIS axis, Joystick.STICK stick, float scrollWheelFactor, float slack = 0.0f)
    {
        bool bScroll = false;
        return bScroll;
    }

    /*
     * ポインタの描画状態
     * flag bool
     */
    public void SetPointerActive(bool flag, CURSOR_OBJECT_KIND index = 0)
    {
    }

    /*
     * ポインタの描画状態を返す
     * return bool false or true
     */
    public bool IsPointerActive(CURSOR_OBJECT_KIND index)
    {
        bool bActive = false;
        return bActive;
    }

    /*
     * ポインタのタッチ無効化フラグをセットする
     * flag bool
     */
    public void SetDisablePointerTouch(CURSOR_OBJECT_KIND index, bool flag)
    {
        // The flag is only stored; none of the methods here read it back.
        m_bPointerObjTouchDisableList[(int)index] = flag;
    }

    /*
     * ポインタの移動制限を行うフラグをセット
     * flag bool
     */
    public void SetDisablePointerMove(bool flag)
    {
        m_bDisablePointerMove = flag;
    }

    /*
     * pointerの移動を制限しているか
     * return bool false or true
     */
    public bool DisablePointerMove()
    {
        return m_bDisablePointerMove;
    }

    /*
     * カーソルのゲームオブジェクトを返す
     * return GameObject or null
     */
    public GameObject GetPointerObject(CURSOR_OBJECT_KIND index)
    {
        return m_PointerObjList[(int)index];
    }

    /*
     * カーソルのインデックス値を返す
     * kind int
     * return
     */
    public static int GetCursorIndex(CURSOR_KIND kind)
    {
        // Static accessors go through the base class's instance field rather than an object
        // reference, so callers need no reference to this component.
        return SingletonMonoBehaviourBase<QrpgHardwareManager>.instance.m_CursorIndex[(int)kind];
    }

    /*
     * カーソルのインデックス値を入力する
     * kind int
     * index int
     * return
     */
    public static void SetCursorIndex(CURSOR_KIND kind, int index)
    {
        SingletonMonoBehaviourBase<QrpgHardwareManager>.instance.m_CursorIndex[(int)kind] = index; 
    }

    /*
     * Vector3
     */
    public static Vector3 GetPointer(POINTER_KIND kind)
    {
        return SingletonMonoBehaviourBase<QrpgHardwareManager>.instance.m_Pointer[(int)kind];
    }
    public static void SetPointer(POINTER_KIND kind, Vector3 value)
    {
        SingletonMonoBehaviourBase<QrpgHardwareManager>.instance.m_Pointer[(int)kind] = value; 
    }

    /*
     * 入力フラグ
     */
    public static bool IsButtonActive(BUTTON_KIND kind)
    {
        return SingletonMonoBehaviourBase<QrpgHardwareManager>.instance.m_bButtonFlag[(int)kind];
    }

    public static void SetButtonActive(BUTTON_KIND kind, bool bActive)
    {
        SingletonMonoBehaviourBase<QrpgHardwareManager>.instance.m_bButtonFlag[(int)kind] = bActive;
    }

    public static float GetPinchValue()
    {
        return SingletonMonoBehaviourBase<QrpgHardwareManager>.instance.m_PinchValue;
    }

    public static void SetPinchValue(float value)
    {
        SingletonMonoBehaviourBase<QrpgHardwareManager>.instance.m_PinchValue = value;
    }

    /*
     * 描画キューを入力する
     */
    public enum RENDER_QUEUE
    {
        /// <summary>
        /// These values become a UIPanel's starting render queue, so a higher value such as POINTER
        /// (3070) is drawn after DIALOG_BOX (3040).
        /// </summary>
        TEST_SHADER = 3020,
        DIALOG_BOX  = 3040,
        ERROR_DIALOG_BOX = 3050,
        POINTER     = 3070
    }
    //任意のオブジェクトのRenderQueueを設定する
    public static void SetRenderQueue(GameObject obj, RENDER_QUEUE renderQueue)
    {
        UIPanel uiPanel = obj.GetComponent<UIPanel>();

        //uiPanelがアタッチされていなければreturn
        if(uiPanel == null)return;

        // StartAt mode makes the panel number its draw calls from startingRenderQueue instead of
        // choosing automatically.
        uiPanel.renderQueue = UIPanel.RenderQueue.StartAt;
        uiPanel.startingRenderQueue = ((int)renderQueue);
    }
}
