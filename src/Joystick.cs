/*
 * Holds gamepad state in fixed tables sized by the MAX member of each enum: button flags indexed
 * by state row and button, the same for eight stick directions treated as buttons, per-button
 * repeat counters and two axis pairs. Clear, run by the constructor, empties every table and sets
 * the repeat counters to -1. Getters read the tables directly, while GetDPad and GetDPadRepeat
 * merge the D-pad buttons with the left and right stick directions for whichever sources the
 * caller enables.
 */
using UnityEngine;



public class Joystick{

	public enum DPAD {
		UP = 0,
		RIGHT,
		DOWN,
		LEFT,
		MAX,
	}

	public enum AXIS {
		X = 0,
		Y,
		MAX,
	}


	public enum STICK {
		LEFT = 0,
		RIGHT,
		MAX,
	}

	public enum STICK_BUTTON {
		L_UP = 0,
		L_RIGHT,
		L_DOWN,
		L_LEFT,
		R_UP,
		R_RIGHT,
		R_DOWN,
		R_LEFT,
		MAX,
	}

	/// <summary>
	/// MAX gives the column count of m_bButton and the length of m_ButtonRepeatFrame, so new
	/// buttons go before it.
	/// </summary>
	public enum BUTTON {
		CROSS,
		CIRCLE,
		SQUARE,
		TRIANGLE,
		L_SHOULDER,
		R_SHOULDER,
		SELECT,
		START,
		UP,
		RIGHT,
		DOWN,
		LEFT,
		MAX,
	}

	public enum BUTTON_STATE{
		PRESSED,
		UP,
		DOWN,
		MAX,
	}


	/// <summary>
	/// Axis pair for one stick, indexed in m_Stick by STICK; Clear zeroes both axes so an idle
	/// stick reads 0.
	/// </summary>
	private struct StickParam{
		public float	XAxis;
		public float	YAxis;

		public void Clear(){
			XAxis = 0.0f;
			YAxis = 0.0f;
		}
	};

	//
	private bool[,]	m_bButton				= new bool[(int)BUTTON_STATE.MAX, (int)BUTTON.MAX];
	/// <summary>
	/// Rows are BUTTON_STATE and columns STICK_BUTTON, the four directions of the left stick
	/// followed by the four of the right.
	/// </summary>
	private bool[,]	m_bStickButton			= new bool[(int)BUTTON_STATE.MAX, (int)STICK_BUTTON.MAX];
	private bool[]	m_bCurrentStickButton	= new bool[(int)STICK_BUTTON.MAX];
	private bool[]	m_bPrevStickButton		= new bool[(int)STICK_BUTTON.MAX];
	/// <summary>
	/// Repeat counters per button; GetDPadRepeat fires only when a counter is exactly 0, and Clear
	/// starts them at -1, so a freshly cleared pad reports no repeat.
	/// </summary>
	private int[]	m_ButtonRepeatFrame		= new int[(int)BUTTON.MAX];
	private int[]	m_StickButtonRepeatFrame= new int[(int)STICK_BUTTON.MAX];
	private StickParam[] m_Stick			= new StickParam[(int)STICK.MAX];

	public Joystick(){
		Clear();
	}

	/// <summary>
	/// Must run before any getter, which the constructor ensures; afterwards every flag is false
	/// and every axis is 0.
	/// </summary>
	private void Clear(){
		// ボタンの初期化
		for(int iState = 0; iState < (int)BUTTON_STATE.MAX; ++iState){
			for(int iButton = 0; iButton < (int)BUTTON.MAX; ++iButton){
				m_bButton[iState,iButton] = false;
			}
		}
		// スティックボタンの初期化
		for(int iState=0; iState < (int)BUTTON_STATE.MAX; ++iState){
			for(int iButton = 0; iButton < (int)STICK_BUTTON.MAX; ++iButton){
				m_bStickButton[iState, iButton] = false;
			}
		}
		for(int iButton = 0; iButton < (int)STICK_BUTTON.MAX; ++iButton){
			m_bCurrentStickButton[iButton] = false;
			m_bPrevStickButton[iButton] = false;
			m_StickButtonRepeatFrame[iButton] = -1;
		}

		// スティックの初期化
		for(int i = 0; i < (int)STICK.MAX; ++i){
			m_Stick[i].Clear();
		}

		// リピートの初期化
		for(int iButton=0; iButton < (int)BUTTON.MAX; ++iButton){
			m_ButtonRepeatFrame[iButton] = -1;
		}
	}

	public void Update(){
	}

	/// 現在の入力状態を取得する (押している)
	public bool GetKey(BUTTON v){
		// Indices come straight from the enum cast, so passing BUTTON.MAX is out of range and
		// throws.
		return m_bButton[(int)BUTTON_STATE.PRESSED, (int)v];
	}

	/// 現在の入力状態を取得する (離した)
	public bool GetKeyUp(BUTTON v){
		return m_bButton[(int)BUTTON_STATE.UP, (int)v];
	}

	/// 現在の入力状態を取得する (押した)
	public bool GetKeyDown(BUTTON v){
		return m_bButton[(int)BUTTON_STATE.DOWN, (int)v];
	}




	//! スティックの X 軸方向の量を取得する
	/** @param v スティック種別
	 * @return      スティックの軸の量. -1.0f から 1.0f の範囲で, 傾けていない時は 0.0f, 傾けると -1.0f ~ 1.0f の範囲の値となります. */
	public float GetXAxis(STICK v){
		return m_Stick[(int)v].XAxis;
	}

	//! スティックの Y 軸方向の量を取得する
	/** @param v スティック種別
	 * @return      スティックの軸の量. -1.0f から 1.0f の範囲で, 傾けていない時は 0.0f, 傾けると -1.0f ~ 1.0f の範囲の値となります. */
	public float GetYAxis(STICK v){
		return m_Stick[(int)v].YAxis;
	}
	
	//! スティックを一定以上の量を動かしているかどうか
	/** @param[in] v スティック種別
	 * @param[in]  range Stickの判定範囲
	 * @return      スティックが一定以上動いていたら true, 動いていなかったら false. */
	public bool IsMoveAxis(STICK v, float range=0.0f){
		bool bRet = false;
		// Either axis reaching range is enough: with range 0.5, X 0.3 and Y -0.6 give true; with
		// the default range 0 any value passes, including an idle 0.
		if(Mathf.Abs(GetXAxis(v)) >= range || Mathf.Abs(GetYAxis(v)) >= range){
			bRet = true;
		}
		return bRet;
	}


	/// <summary>
	/// Each enabled source is OR-ed in, so UP with bNormal and bLStick is true if either the D-pad
	/// up button or left stick up is set in the chosen state row; a MAX pad or no enabled source
	/// gives false.
	/// </summary>
	public bool GetDPad(DPAD pad, BUTTON_STATE state, bool bNormal, bool bLStick, bool bRStick){
		bool bRet = false;
		if(pad == DPAD.UP){
			bRet =		 bNormal	&& m_bButton[(int)state, (int)BUTTON.UP];
			bRet |=	 bLStick	&& m_bStickButton[(int)state, (int)STICK_BUTTON.L_UP];
			bRet |=	 bRStick	&& m_bStickButton[(int)state, (int)STICK_BUTTON.R_UP];
		}else if(pad == DPAD.DOWN){
			bRet =		 bNormal	&& m_bButton[(int)state, (int)BUTTON.DOWN];
			bRet |=	 bLStick	&& m_bStickButton[(int)state, (int)STICK_BUTTON.L_DOWN];
			bRet |=	 bRStick	&& m_bStickButton[(int)state, (int)STICK_BUTTON.R_DOWN];
		}else if(pad == DPAD.LEFT){
			bRet =		 bNormal	&& m_bButton[(int)state, (int)BUTTON.LEFT];
			bRet |=	 bLStick	&& m_bStickButton[(int)state, (int)STICK_BUTTON.L_LEFT];
			bRet |=	 bRStick	&& m_bStickButton[(int)state, (int)STICK_BUTTON.R_LEFT];
		}else if(pad == DPAD.RIGHT){
			bRet =		 bNormal	&& m_bButton[(int)state, (int)BUTTON.RIGHT];
			bRet |=	bLStick	&& m_bStickButton[(int)state, (int)STICK_BUTTON.L_RIGHT];
			bRet |=	bRStick	&& m_bStickButton[(int)state, (int)STICK_BUTTON.R_RIGHT];
		}
		return bRet;
	}


	public bool GetDPadRepeat(DPAD pad, bool bNormal, bool bLStick, bool bRStick){
		bool bRet = false;
		if(pad == DPAD.UP){
			// Needs both a zero repeat counter and the held flag for the same key; the sources are
			// OR-ed as in GetDPad.
			bRet =	 bNormal	&& m_ButtonRepeatFrame[(int)BUTTON.UP] == 0 && m_bButton[(int)BUTTON_STATE.PRESSED, (int)BUTTON.UP];
			bRet |=	 bLStick	&& m_StickButtonRepeatFrame[(int)STICK_BUTTON.L_UP] == 0 && m_bStickButton[(int)BUTTON_STATE.PRESSED, (int)STICK_BUTTON.L_UP];
			bRet |=	 bRStick	&& m_StickButtonRepeatFrame[(int)STICK_BUTTON.R_UP] == 0 && m_bStickButton[(int)BUTTON_STATE.PRESSED, (int)STICK_BUTTON.R_UP];
		}
		else if(pad == DPAD.DOWN){
			bRet =	 bNormal	&& m_ButtonRepeatFrame[(int)BUTTON.DOWN] == 0 && m_bButton[(int)BUTTON_STATE.PRESSED, (int)BUTTON.DOWN];
			bRet |=	 bLStick	&& m_StickButtonRepeatFrame[(int)STICK_BUTTON.L_DOWN] == 0 && m_bStickButton[(int)BUTTON_STATE.PRESSED, (int)STICK_BUTTON.L_DOWN];
			bRet |=	 bRStick	&& m_StickButtonRepeatFrame[(int)STICK_BUTTON.R_DOWN] == 0 && m_bStickButton[(int)BUTTON_STATE.PRESSED, (int)STICK_BUTTON.R_DOWN];
		}
		else if(pad == DPAD.LEFT){
			bRet =	 bNormal	&& m_ButtonRepeatFrame[(int)BUTTON.LEFT] == 0 && m_bButton[(int)BUTTON_STATE.PRESSED, (int)BUTTON.LEFT];
			bRet |=	 bLStick	&& m_StickButtonRepeatFrame[(int)STICK_BUTTON.L_LEFT] == 0 && m_bStickButton[(int)BUTTON_STATE.PRESSED, (int)STICK_BUTTON.L_LEFT];
			bRet |=	 bRStick	&& m_StickButtonRepeatFrame[(int)STICK_BUTTON.R_LEFT] == 0 && m_bStickButton[(int)BUTTON_STATE.PRESSED, (int)STICK_BUTTON.R_LEFT];
		}
		else if(pad == DPAD.RIGHT){
			bRet =	 bNormal	&& m_ButtonRepeatFrame[(int)BUTTON.RIGHT] == 0 && m_bButton[(int)BUTTON_STATE.PRESSED, (int)BUTTON.RIGHT];
			bRet |=	 bLStick	&& m_StickButtonRepeatFrame[(int)STICK_BUTTON.L_RIGHT] == 0 && m_bStickButton[(int)BUTTON_STATE.PRESSED, (int)STICK_BUTTON.L_RIGHT];
			bRet |=	 bRStick	&& m_StickButtonRepeatFrame[(int)STICK_BUTTON.R_RIGHT] == 0 && m_bStickButton[(int)BUTTON_STATE.PRESSED, (int)STICK_BUTTON.R_RIGHT];
		}
		return bRet;
	}

} // Joystick
