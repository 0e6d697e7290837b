/*
 * Turns Unity touch input into one per-frame touch state for the game, and forwards gamepad and
 * on-screen keyboard queries. Each Update first advances the owned Joystick, then steps a state
 * machine from None to Begin to Moved, into Pinch while a second finger is down, and through Ended
 * back to None. Along the way it stores the first touch's screen position and a camera-relative
 * copy, which callers read through getters between frames. One object is kept across scene loads
 * and reached through Instance.
 */
using UnityEngine;

// @brief 入力を仲介します。
public class InputManager : MonoBehaviour{

	// ========================================
	// @public enum
	public enum State{
		// 何もなし
		None,
		// タッチした瞬間
		Begin,
		// 現在タッチ中
		Moved,
		// タッチ終了
		Ended,
		// ピンチ中
		Pinch
	}

	// ========================================
	// @protected var
	protected static InputManager   instance = null;
	// タッチの上下左右 [0,0] ~ [960,540]
	private Vector3 m_Pos;
	// カメラで見ているタッチ解像度 [-960,-540] ~ [960,540]
	private Vector3 m_CameraPos;
	// パッド操作で移動するポインタ static[0,0] ~ static[960,540]
	private Vector3 m_PointerPos;
	// ピンチ開始時にピンチ化するかどうか
	private bool m_bTouchToPinchFlag;
	// ピンチを開始した距離
	private float m_fPinchStartDistance;
	// ピンチでの距離を中心に拡大率を返す
	private float m_fPinchDistance;
	// 現在のタッチ状態
	private State m_State;
	// タッチがGUIに行ったかどうか
	private bool m_bTouchGUI;
	// iOSキーボード
	private TouchScreenKeyboard m_pKeyboard = null;

	/// <summary>
	/// Owned pad state, advanced at the top of every Update before touch handling; the GetJoystick
	/// and GetDPad methods below only forward to it.
	/// </summary>
	private Joystick m_Joystick = new Joystick();


	// ========================================
	// @property
	// インスタンスを取得
	public static InputManager Instance{
		// Looks up the scene's InputManager on first use and caches it; if none exists it logs an
		// error and returns null, and the lookup is tried again on the next access.
		get{	if(instance == null){
					instance = (InputManager)FindObjectOfType(typeof(InputManager));
					if(instance == null){
							DebugLog.LogError("InputManager Instance Error");
					}
				}
				return instance;
			}
	}

	// 現在のタッチ状態を取得
	public State GetState(){
		return m_State;
	}

	// ハードウェアの操作をしているかどうか？
	public bool IsHardwareState(){
		bool bRet = false;
		return bRet;
	}

	// タッチしているかどうか
	public bool IsTouch(){
		return !(m_State == State.None);
	}

	// タッチ座標を取得
	// [0,0] ~ [960,540]
	public Vector3 GetTouchPos(){
		return m_Pos;
	}

	// タップした座標をカメラから見ゆ画面に変化した座標値
	// カメラの描画サイズが 960x540固定, 中央に0,0座標がきます。
	public Vector3 GetCameraPos(){
		return m_CameraPos;
	}

	// ========================================
	// @public function
	private void Awake(){
		GameObject[] obj = GameObject.FindGameObjectsWithTag("InputManager");
		// Uses the tag to count copies: when another object tagged InputManager already exists
		// this one is destroyed, otherwise it survives scene loads.
		if(obj.Length > 1){ Destroy(gameObject); }
		else{ DontDestroyOnLoad(gameObject); }

		m_bTouchToPinchFlag		= false;
		m_fPinchStartDistance	= 0.0f;
		if(m_bTouchToPinchFlag || m_fPinchStartDistance == 0.0f){
			m_fPinchStartDistance = 0.0f;
		}
		m_Pos.Set(0,0,0);
		m_PointerPos.Set(480.0f, 272.0f, 0);
		m_State				= State.None;
	}

	// Use this for initialization
	void Start(){}

	// Update is called once per frame
	void Update(){
		// 入力情報を更新
		m_Joystick.Update();
		// パッドで動いた位置を更新
		UpdatePointer();
		//タッチ情報の取得
		switch(m_State){
		// 何もない状態
		case State.None:{
			// Only the first touch is examined, so a touch that is already moving or held when
			// first seen also starts the Begin state.
			if(Input.touchCount > 0){
				Touch touch = Input.GetTouch(0);
				switch(touch.phase){
				case TouchPhase.Began:
				case TouchPhase.Moved:
				case TouchPhase.Stationary:{
					m_State = State.Begin;
					_SetPosition(touch.position.x,touch.position.y,0.0f);
					}break;
				}
			}
			}break;
		// 初めてタッチしたとき
		case State.Begin:
		case State.Moved:{
			if(Input.touchCount > 0){
				// Begin is reported for exactly one Update; the next frame that still has touches
				// turns it into Moved.
				if(m_State == State.Begin){ m_State = State.Moved; }

				Touch touch = Input.GetTouch(0);
				switch(touch.phase){
				case TouchPhase.Began:
				case TouchPhase.Moved:
				case TouchPhase.Stationary:{
					// A second finger switches to Pinch and records the finger gap as the
					// reference distance; the break leaves only the inner switch, so the stored
					// position is not updated on this frame.
					if(Input.touchCount >= 2){
						Touch touch0	= Input.GetTouch(0);
						Touch touch1	= Input.GetTouch(1);
						Vector2 vec;
						vec.x = Mathf.Abs(touch1.position.x - touch0.position.x);
						vec.y = Mathf.Abs(touch1.position.y - touch0.position.y);				
						m_fPinchStartDistance = Mathf.Sqrt(vec.x*vec.x + vec.y*vec.y);
						m_fPinchDistance = 1.0f;
						m_bTouchToPinchFlag = true;
	 					m_State = State.Pinch;
						break;
					}
					_SetPosition(touch.position.x, touch.position.y, 0.0f);
					}break;
				// A cancelled touch ends without updating the position, unlike a normal release.
				case TouchPhase.Canceled:{
					m_State = State.Ended;
					}break;
				// 終了
				case TouchPhase.Ended:{
					m_State = State.Ended;
					_SetPosition(touch.position.x,touch.position.y,0.0f);
					}break;
				}
			}else{
				m_State = State.Ended;
			}
			}break;
		// ピンチ中
		case State.Pinch:{
			if(Input.touchCount >= 2){
				Touch touch0	= Input.GetTouch(0);
				Touch touch1	= Input.GetTouch(1);
				
				Vector2 vec;
				vec.x = Mathf.Abs(touch1.position.x - touch0.position.x);
				vec.y = Mathf.Abs(touch1.position.y - touch0.position.y);				
				float fNewDistance = Mathf.Sqrt(vec.x*vec.x + vec.y*vec.y);
				// Reference gap over current gap: starting at 200 and spreading to 400 gives 0.5,
				// and pinching to 100 gives 2.0; touches at the same point divide by zero and
				// yield infinity, or NaN if the reference gap was also zero.
				m_fPinchDistance = m_fPinchStartDistance / fNewDistance;
				break;
			}else if(Input.touchCount == 1){
				m_State = State.Moved;
				break;
			}
			m_State = State.Ended;
			}break;
		// 終了
		case State.Ended:{
			// Ended lasts one Update; a new two-finger touch in that frame goes straight to Pinch
			// without measuring a new reference gap, otherwise the pinch values reset to 1 and the
			// GUI flag clears.
			if(Input.touchCount >= 2){
				m_bTouchToPinchFlag = true;
				m_State = State.Pinch;
				break;
			}
			m_bTouchGUI				= false;
			m_bTouchToPinchFlag		= false;
			m_fPinchDistance		= 1.0f;
			m_fPinchStartDistance	= 1.0f;
			m_State					= State.None;
			}break;
		}
	}

	// タップ座標からカメラから見える座標に変換する処理
	private void _SetPosition(float x,float y,float z){
		m_Pos.Set(x,y,z);

		// The screen position is unprojected with the main camera, so a camera tagged MainCamera
		// must exist; GetPoint(0) is the ray origin, the world point under the touch.
		Ray ray = Camera.main.ScreenPointToRay(m_Pos);
		Vector3 pos = ray.GetPoint(0);
		// Shifts and flips into a top-left origin: world (0,0) becomes (960,540) and world
		// (-960,540) becomes (0,0).
		m_CameraPos.Set(pos.x + 960.0f, 540.0f - pos.y, 0);
	}

	// 拡大率を取得
	public float GetPinchValue(){
		return m_fPinchDistance;
	}

	// タッチがGUIに行ったかどうかを設定
	public void SetTouchGUI(bool bVal){
		m_bTouchGUI = bVal;
	}

	// タッチがGUIに行ったかどうかを取得
	public bool IsTouchGUI(){
		return m_bTouchGUI;
	}

	// コントローラで動いたポインタ座標を更新
	private void UpdatePointer(){
	}

	// ポインタのX座標を取得する
	public float GetPointerPosX(){
		return m_PointerPos.x;}
	// ポインタのY座標を取得する
	public float GetPointerPosY(){
		return m_PointerPos.y;}
	// ポインタ座標を取得する
	public Vector3 GetPointerPos(){
		return m_PointerPos;}
	// ポインタ座標の設定
	public void SetPointerPos(float x, float y){
		m_PointerPos.x = x;
		m_PointerPos.y = y;
	}


	// キーボードを表示する
	public void ShowKeyboard(string inputText, TouchScreenKeyboardType eKeyboardType = TouchScreenKeyboardType.Default){
		m_pKeyboard = TouchScreenKeyboard.Open(inputText, eKeyboardType);
	}
	// キーボードを表示しているかどうかを取得
	public bool IsShowingKeyboard(){
		if (null == m_pKeyboard){
			return false;
		}
		// True only between ShowKeyboard and the keyboard reporting done; false when none was
		// opened.
		return m_pKeyboard.done == false;
	}
	// キーボードで取得した文字列を取得
	public string GetKeyboardString(){
		if (null == m_pKeyboard){
			return null;
		}
		return m_pKeyboard.text;
	}
	// キーボードを閉じる
	public void ReleaseKeyboard(){
		if (null != m_pKeyboard){
			m_pKeyboard.active = false;
		}
		// Dropping the reference makes IsShowingKeyboard false and GetKeyboardString null until
		// the next ShowKeyboard.
		m_pKeyboard = null;
	}

	public bool GetJoystickKey(Joystick.BUTTON v){
		return m_Joystick.GetKey(v);
	}
	public bool GetJoystickKeyUp(Joystick.BUTTON v){
		return m_Joystick.GetKeyUp(v);
	}
	public bool GetJoystickKeyDown(Joystick.BUTTON v){
		return m_Joystick.GetKeyDown(v);
	}
	public float GetJoystickXAxis(Joystick.STICK v){
		return m_Joystick.GetXAxis(v);
	}
	public float GetJoystickYAxis(Joystick.STICK v){
		return m_Joystick.GetYAxis(v);
	}
	public bool IsJoystickMoveAxis(Joystick.STICK v, float range=0.0f){
		return m_Joystick.IsMoveAxis(v, range);
	}

	// @brief 十字キーの入力を判定
	// @param[in] Joystick.DPAD		判定キーを指定
	// @param[in] bool				通常入力に対応しているかどうか
	// @param[in] bool				LStickの入力に対応しているかどうか
	// @param[in] bool				RStickの入力に対応しているかどうか
	public bool GetDPad(Joystick.DPAD v, bool bNormal, bool bLStick, bool bRStick){
		return m_Joystick.GetDPad(v, Joystick.BUTTON_STATE.PRESSED, bNormal, bLStick, bRStick);
	}
	public bool GetDPadUp(Joystick.DPAD v, bool bNormal, bool bLStick, bool bRStick){
		return m_Joystick.GetDPad(v, Joystick.BUTTON_STATE.UP, bNormal, bLStick, bRStick);
	}
	public bool GetDPadDown(Joystick.DPAD v, bool bNormal, bool bLStick, bool bRStick){
		return m_Joystick.GetDPad(v, Joystick.BUTTON_STATE.DOWN, bNormal, bLStick, bRStick);
	}
	public bool GetDPadRepeat(Joystick.DPAD v, bool bNormal, bool bLStick=false, bool bRStick=false){
		return m_Joystick.GetDPadRepeat(v, bNormal, bLStick, bRStick);
	}


}
