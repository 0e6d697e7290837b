/*
 * Adds a press-message component at wake-up so that pressing the object calls InuOnButtonPush,
 * which tells the input manager a GUI touch happened and records a Begin touch state. Each Update
 * clears that state, so IsTouch and IsTouchBegin report a press only until this object's next
 * Update runs. Subclasses that declare their own Awake or Update must call _Awake and _Update to
 * keep this behaviour.
 */
using UnityEngine;

// UI用のボタン管理
public class ButtonBaseClass : UiBaseClass
{
    // 初期化
    private bool m_bInitialize;


    // タッチ状態設定
    private enum TouchState
    {
        None,    // 無し
        Begin,   // (指を)押した時
        End,     // (指を)放した時
    }
    private TouchState m_eTouchState = TouchState.None;

    //--コンストラクタ--//
    public ButtonBaseClass()
    {
    }



    //変数の初期化
    private void Awake()
    {
        _Awake();
    }

    //変数の初期化
    protected void _Awake()
    {
        //押された時に呼ばれる関数を追加
        UIButtonMessage pAddButtonMessage = (UIButtonMessage)this.gameObject.AddComponent("UIButtonMessage");
        // The target, function name and trigger are set only when the added component came back as
        // a UIButtonMessage.
        if (pAddButtonMessage != null)
        {
            
            pAddButtonMessage.target = this.gameObject;
            // The component calls this method by its name on the target object, so renaming
            // InuOnButtonPush without changing this string stops presses from being recorded.
            pAddButtonMessage.functionName = "InuOnButtonPush";
            pAddButtonMessage.trigger = UIButtonMessage.Trigger.OnPress;
        }

        // Set only after the message component is wired, so IsInitialize also means presses will
        // reach this object.
        m_bInitialize = true;
    }
    



    // 更新
    private void Update()
    {
        _Update();

    }

    /// <summary>
    /// Resetting here limits a recorded press to one frame, so callers poll the state once and do
    /// not see the same press again on later frames.
    /// </summary>
    protected void _Update()
    {
        //クリアしておく

        m_eTouchState = TouchState.None;
    }
    
   
    /*------------------------------------------------
	    初期化してあるかどうか
	------------------------------------------------*/
    public bool IsInitialize()
    {
        return m_bInitialize;
    }
    /*------------------------------------------------
        タッチ状態取得
        戻値　タッチしているかどうか
    ------------------------------------------------*/
    public bool IsTouch()
    {
        // True for either recorded state; only None counts as untouched.
        return (m_eTouchState == TouchState.Begin || m_eTouchState == TouchState.End);
    }
    /*------------------------------------------------
        タッチ状態取得
        戻値　タッチしたかどうか
    ------------------------------------------------*/
    public bool IsTouchBegin()
    {
        return (m_eTouchState == TouchState.Begin);
    }
    /*------------------------------------------------
        タッチ状態取得
        戻値　タッチして離したかどうか
    ------------------------------------------------*/
    public bool IsTouchEnd()
    {
        return (m_eTouchState == TouchState.End);
    }

    /// <summary>
    /// Lets a caller consume a press before the per-frame reset, so other code polling in the same
    /// frame does not handle it twice.
    /// </summary>
    public void CanselTouchState()
    {
        m_eTouchState = TouchState.None;
    }



    /*********************************************************************

                    メッセージ関数

     *******************************************************************/
    //リセット
    private void inuOnResetMessage()
    {
        m_eTouchState = TouchState.None;
    }



    

    // 入力画面
    public virtual void InuOnButtonClick()
    {
        

    }

    /// <summary>
    /// Overrides should keep this behaviour, because the input-manager flag and the Begin state are
    /// what IsTouch and IsTouchBegin read.
    /// </summary>
    public virtual void InuOnButtonPush()
    {
        InputManager.Instance.SetTouchGUI(true);
        m_eTouchState = TouchState.Begin;
    }

    


}
