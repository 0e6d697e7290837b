/*
 * Draws an on-screen debug panel that the Start button shows or hides. The panel sets the hardware
 * manager's pointer speed with a slider and toggles the showInfo flag in the global system data.
 */
using UnityEngine;

/// <summary>
/// Vita用デバッグメニュー
/// </summary>
public class VitaDebugMenu : MonoBehaviour
{
    /// <summary>
    /// ポインタースピード
    /// </summary>
    public enum POINTER_SPEED
    {
        /// <summary>
        /// 最小
        /// </summary>
        MIN = 1,
        /// <summary>
        /// 最大
        /// </summary>
        MAX = 5,
    }

    bool ShowGUI = true;

	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (InputManager.Instance.GetJoystickKeyDown(Joystick.BUTTON.START))
        {
            // Each Start press flips visibility; Update handles the input, and OnGUI only draws.
            ShowGUI = (ShowGUI) ? false : true;
        }
	}

    void OnGUI()
    {
        // Vita用のデバッグメニュー
        // Startボタンで表示非表示を切り替えます
        if (!ShowGUI)
        {
            return;
        }

        GUI.Box(new Rect(5, 5, 310, 120), string.Empty);

        int x = 10;
        int y = 10;
        GUI.Label(new Rect(x, y, 100, 20), "Pointer Speed");
        y += 20;
        // The slider writes back to pointerSpeed on every GUI pass, held between MIN 1 and MAX 5,
        // and the label shows the value to one decimal place, such as x2.5.
        SingletonMonoBehaviourBase<QrpgHardwareManager>.Instance.pointerSpeed = GUI.HorizontalSlider(new Rect(x, y, 200, 40), SingletonMonoBehaviourBase<QrpgHardwareManager>.Instance.pointerSpeed, (int)POINTER_SPEED.MIN, (int)POINTER_SPEED.MAX);
        GUI.Label(new Rect(x + 220, y - 5, 100, 20), "x" + SingletonMonoBehaviourBase<QrpgHardwareManager>.Instance.pointerSpeed.ToString("0.0"));

        y += 40;
        // showInfo is stored as 1 or 0. Any value other than 1 reads as off, and after the toggle
        // it is written back as exactly 1 or 0.
        bool isInfoBar = (GlobalVariable.Instance.GetSystemData().showInfo == 1) ? true : false;
        string onOff = (isInfoBar) ? "ON" : "OFF";
        isInfoBar = GUI.Toggle(new Rect(x, y, 160, 30), isInfoBar, "Information " + onOff, "Button");
        y += 30;
        if (isInfoBar)
        {
            GlobalVariable.Instance.GetSystemData().showInfo = 1;
        }
        else
        {
            GlobalVariable.Instance.GetSystemData().showInfo = 0;
        }
    }
}
