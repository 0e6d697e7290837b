/*
 * Runs full-screen colour fades and a three-stage scene-transition animation from one per-frame
 * state machine, in a singleton that survives scene loads. A colour fade moves m_cCurColor toward
 * m_cEndColor by a per-second delta in Update and paints it into a 1x1 texture, which OnGUI draws
 * over the screen. Transitions need Initialize first, which builds the In, Wait and Out prefab
 * instances under the UI anchor. StartTransitionIn, StartTransitionWait and EndTransition then
 * step through the stages, while a coroutine spins the wait panel and counts frames, and Update
 * hides and shows the stages. Release destroys the instances and returns the state to None.
 */
using UnityEngine;
using System.Collections;

public class FadeManager : MonoBehaviour 
{
	////////////////////////////////////////////////////////////////////////////////

	protected static FadeManager instance;

	////////////////////////////////////////////////////////////////////////////////

	private FadeState m_eState;

	/// <summary>
	/// The current overlay colour. OnGUI draws the overlay only while its alpha is above zero.
	/// </summary>
	private Color m_cCurColor    = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	private Color m_cEndColor    = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	/// <summary>
	/// Change per second for each channel, multiplied by Time.deltaTime and added every frame.
	/// </summary>
	private Color m_cDeltaColor  = new Color(0.0f, 0.0f, 0.0f, 0.0f);

	/// <summary>
	/// A 1x1 texture used as the GUIStyle background, so one pixel's colour fills the whole
	/// overlay.
	/// </summary>
	private Texture2D m_pFadeColorTex;
	private GUIStyle m_pBgGuiStyle = new GUIStyle();

	private GameObject m_pTransitionBase;
	private GameObject m_pTransitionIn;
	private GameObject m_pTransitionWait;
	private GameObject m_pTransitionOut;
	/// <summary>
	/// The Panel child that the wait coroutine spins. It is pointed at the Out prefab's Panel when
	/// the Out stage starts.
	/// </summary>
	private GameObject m_pTransitionRotationPanel;
	private float m_fPanelRot;
	private Quaternion m_vRotation;

	private bool m_bEndTransition;

	/// <summary>
	/// Frame counter: it counts down from 45 during the In and Out stages and counts up from 0, in
	/// the coroutine, during Wait.
	/// </summary>
	private int m_iCount;

	/// <summary>
	/// Lower GUI.depth values are drawn on top, so -100 keeps the overlay above OnGUI drawing that
	/// uses a higher depth.
	/// </summary>
	private int m_iGuiDepth = -100;

	////////////////////////////////////////////////////////////////////////////////

	public static FadeManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Finds and caches the scene instance on first use. If there is none, it logs an
				// error and returns null.
				instance = (FadeManager)FindObjectOfType(typeof(FadeManager));
				if (instance == null) 
				{
					DebugLog.LogError("FadeManager Instance Error");
				}
			}
			return instance;
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("FadeManager");
		// A second tagged copy destroys itself, so the first one and its overlay persist across
		// scene loads.
		if (objs.Length > 1)
		{
			Destroy(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
		}

		//---------------------------------
		// フェード設定
		//---------------------------------

		m_pFadeColorTex = new Texture2D(1, 1);
		// Whatever pixel SetScreenColor writes becomes the background of the label that OnGUI
		// draws.
		m_pBgGuiStyle.normal.background = m_pFadeColorTex;
	}

	////////////////////////////////////////////////////////////////////////////////

	public void Initialize()
	{
		//---------------------------------
		// 遷移演出設定
		//---------------------------------

		// 遷移演出追加
		m_pTransitionBase = new GameObject("Transition");
		// Requires an object at UI/Camera/Anchor in the current scene. Otherwise GameObject.Find
		// returns null and reading .transform throws.
		m_pTransitionBase.transform.parent = GameObject.Find("UI/Camera/Anchor").transform;
		m_pTransitionBase.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pTransitionBase.transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);

		// Each prefab is loaded from Resources and instantiated once. All three stages sit under
		// the Transition parent at zero offset and unit scale.
		m_pTransitionIn   = (GameObject)Instantiate((GameObject)Resources.Load("Prefab/UI/TransitionIn3"));
		m_pTransitionOut  = (GameObject)Instantiate((GameObject)Resources.Load("Prefab/UI/TransitionOut2"));
		m_pTransitionWait = (GameObject)Instantiate((GameObject)Resources.Load("Prefab/UI/TransitionWait2"));

		m_pTransitionIn.transform.parent = m_pTransitionBase.transform;
		m_pTransitionIn.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pTransitionIn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		m_pTransitionWait.transform.parent = m_pTransitionBase.transform;
		m_pTransitionWait.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pTransitionWait.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		m_pTransitionOut.transform.parent = m_pTransitionBase.transform;
		m_pTransitionOut.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_pTransitionOut.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		// The Wait prefab must have a child named Panel, or reading .gameObject throws.
		m_pTransitionRotationPanel = m_pTransitionWait.transform.FindChild("Panel").gameObject;

		m_vRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		// All stages start hidden until StartTransitionIn or StartTransitionWait shows them.
		m_pTransitionIn.SetActive(false);
		m_pTransitionWait.SetActive(false);
		m_pTransitionOut.SetActive(false);
		m_pTransitionWait.transform.FindChild("TipsContainer/Tips/TipsWindow/Label").GetComponent<UILabel>().text = string.Empty;
	}

	////////////////////////////////////////////////////////////////////////////////

	public void Release()
	{
		//---------------------------------
		// 遷移演出設定
		//---------------------------------

		if (m_pTransitionIn != null)
		{
			// The stage objects are destroyed along with the base that holds them.
			Destroy(m_pTransitionIn);
		}

		if (m_pTransitionWait != null)
		{
			Destroy(m_pTransitionWait);
		}

		if (m_pTransitionOut != null)
		{
			Destroy(m_pTransitionOut);
		}

		if (m_pTransitionBase != null)
		{
			Destroy(m_pTransitionBase);
		}

		m_pTransitionIn   = null;
		m_pTransitionWait = null;
		m_pTransitionOut  = null;
		m_pTransitionBase = null;
		// Returning to None makes Update skip all work. A running wait coroutine also exits at its
		// next loop check.
		m_eState = FadeState.None;
	}
	////////////////////////////////////////////////////////////////////////////////

	public void StartTransitionIn()
	{
		// Needs Initialize to have run, because m_pTransitionIn is null before Initialize and
		// after Release.
		m_pTransitionIn.SetActive(true);

		m_eState = FadeState.TransitionIn;
		// Update counts this down by one per frame, so the In stage lasts 45 frames unless
		// StartTransitionWait takes over first.
		m_iCount = 45;
	}

	////////////////////////////////////////////////////////////////////////////////

	public void StartTransitionWait()
	{
		if(m_cCurColor.a >0.0f)
        {	
			// Hides the colour overlay by zeroing its alpha so OnGUI stops drawing it during the
			// wait. The texture pixel itself is left unchanged.
			m_cCurColor.a = 0.0f;
		}

        // Random.Range with int bounds excludes the upper bound, so this picks a number from 1236
        // to 1293. 1291 is then replaced by 1292.
        int l_iMsgNo = Random.Range(1236, 1294);
        if( l_iMsgNo == 1291)
        {
            l_iMsgNo = 1292;
        }
    
		m_pTransitionWait.SetActive(true);
		// The number is cast to Msg, and the text MessageManager returns for it is shown in the
		// wait window's label.
		m_pTransitionWait.transform.FindChild("TipsContainer/Tips/TipsWindow/Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText( (Msg)l_iMsgNo );

		m_eState = FadeState.TransitionWait;

		m_fPanelRot = 0.0f;
		// The coroutine counts frames up from zero, and IsFade holds the wait stage for at least
		// 60 of them.
		m_iCount = 0;
		m_bEndTransition = false;
		// The coroutine ends on its own once the state leaves TransitionWait.
		StartCoroutine(_TransitionUpdateProc(this));
	}

	////////////////////////////////////////////////////////////////////////////////

	public void EndTransition()
	{
		// Ignored outside the wait stage. The flag is reset each time StartTransitionWait runs.
		m_bEndTransition = true;
	}

	////////////////////////////////////////////////////////////////////////////////

	void Update()
	{
		if(m_eState == FadeState.None)
		{
			return;
		}

		float l_fDelta;
		switch(m_eState)
		{
		case FadeState.TransitionIn:
		case FadeState.TransitionOut:
			// 演出消去
			if (--m_iCount <= 0)
			{
				m_eState = FadeState.None;
				m_pTransitionOut.SetActive(false);
			}
			break;

		case FadeState.TransitionWait:
			// 遷移準備演出
			if(m_pTransitionIn != null)
			{
				// The In stage is hidden on the first frame of the wait.
				m_pTransitionIn.SetActive(false);
			}
			// For example, if EndTransition is called 10 frames into the wait, the switch to Out
			// still waits until the coroutine has counted 60 frames.
			if (m_bEndTransition && !IsFade())
			{
				m_pTransitionWait.SetActive(false);

				m_pTransitionOut.SetActive(true);

				m_pTransitionRotationPanel = m_pTransitionOut.transform.FindChild("Panel").gameObject;
				// The Out panel starts from m_vRotation, the zero rotation set in Initialize,
				// rather than from the angle the wait panel had reached.
				m_pTransitionRotationPanel.transform.localRotation = m_vRotation;

				m_eState = FadeState.TransitionOut;
				m_iCount = 45;
			}
			break;

		case FadeState.FadeOut:
			// One frame's alpha step. When the remaining gap is smaller than the step, the colour
			// snaps to the end value instead of overshooting. For example, a 0.5 s fade gives an
			// alpha delta of 2 per second, so at deltaTime 0.016 each frame adds 0.032.
			l_fDelta = m_cDeltaColor.a * Time.deltaTime;
			if(Mathf.Abs(m_cCurColor.a - m_cEndColor.a) < Mathf.Abs(l_fDelta))
			{
				m_eState = FadeState.None;
				SetScreenColor(m_cEndColor);
			}
			else
			{
				SetScreenColor(m_cCurColor + m_cDeltaColor * Time.deltaTime);
			}
			break;

		case FadeState.FadeIn:
			// Same stepping as FadeOut, with alpha falling toward 0.
			l_fDelta = m_cDeltaColor.a * Time.deltaTime;
			if(Mathf.Abs(m_cCurColor.a - m_cEndColor.a) < Mathf.Abs(l_fDelta))
			{
				m_eState = FadeState.None;
				SetScreenColor(m_cEndColor);
			}
			else
			{
				SetScreenColor(m_cCurColor + m_cDeltaColor * Time.deltaTime);
			}
			break;
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	public bool IsFade()
	{
		if(m_eState == FadeState.TransitionWait)
		{
			// During the wait stage the transition counts as fading until m_iCount reaches 60,
			// which is 45 plus 15 frames.
			if (m_iCount < (45+15) )
			{
				return true;
			}
			return false;
		}
		// Every other state except None counts as fading, including the In and Out stages and both
		// colour fades.
		return m_eState != FadeState.None;
	}

	////////////////////////////////////////////////////////////////////////////////

	public float GetAlphaValue()
	{
		return m_cCurColor.a;
	}

	////////////////////////////////////////////////////////////////////////////////

	private void SetScreenColor(Color color)
	{
		// Updates both the cached colour and the texture pixel. Apply uploads the pixel so the
		// next OnGUI shows it.
		m_cCurColor = color;
		m_pFadeColorTex.SetPixel(0,0,m_cCurColor);
		m_pFadeColorTex.Apply();
	}

	////////////////////////////////////////////////////////////////////////////////

	// The colour applied at once: a running colour fade stops, so it does not cover the colour again.
	private void SetScreenColorAtOnce(Color color)
	{
		SetScreenColor(color);
		if(m_eState == FadeState.FadeIn || m_eState == FadeState.FadeOut)
		{
			m_eState = FadeState.None;
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	public void StartBlackFadeOut(float time)
	{
		// A fade-out starts transparent in the given RGB and ends opaque. A fade-in starts opaque
		// and ends transparent.
		StartFadeOut(new Color(0.0f,0.0f,0.0f,0.0f),time);
	}

	////////////////////////////////////////////////////////////////////////////////

	public void StartWhiteFadeOut(float time)
	{
		StartFadeOut(new Color(1.0f,1.0f,1.0f,0.0f),time);
	}

	////////////////////////////////////////////////////////////////////////////////

	public void StartBlackFadeIn(float time)
	{
		StartFadeIn(new Color(0.0f,0.0f,0.0f,1.0f),time);
	}

	////////////////////////////////////////////////////////////////////////////////

	public void StartWhiteFadeIn(float time)
	{
		StartFadeIn(new Color(1.0f,1.0f,1.0f,1.0f),time);
	}

	////////////////////////////////////////////////////////////////////////////////

	public void StartFadeOut(Color setColor, float time)
	{
		// Only a negative time applies the colour instantly, at the end alpha of 1. A running
		// colour fade is stopped in that case.
		if(time < 0.0f)
		{
			setColor.a = 1.0f;
			SetScreenColorAtOnce(setColor);
		}
		else
		{
			// The fade starts from setColor's own alpha rather than the current overlay, and it
			// ends at alpha 1. For example, StartBlackFadeOut(2) runs alpha from 0 to 1 at 0.5 per
			// second.
			m_cEndColor = m_cCurColor = setColor;
			m_cEndColor.a = 1.0f;
			m_cDeltaColor = (m_cEndColor - m_cCurColor) / time;

			m_eState = FadeState.FadeOut;
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	public void StartFadeIn(Color setColor, float time)
	{
		if(time < 0.0f)
		{
			setColor.a = 0.0f;
			SetScreenColorAtOnce(setColor);
		}
		else
		{
			// Mirror of StartFadeOut: the fade starts at setColor's alpha and ends at 0.
			m_cEndColor = m_cCurColor = setColor;
			m_cEndColor.a = 0.0f;
			m_cDeltaColor = (m_cEndColor - m_cCurColor) / time;

			m_eState = FadeState.FadeIn;
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	void OnGUI()
	{
		if(m_cCurColor.a > 0.0f)
		{
			GUI.depth = m_iGuiDepth;
			// The rectangle's origin is -15,-15, so the label starts past the top-left corner of
			// the screen.
			GUI.Label(new Rect(-15.0f, -15.0f, Screen.width+15, Screen.height+15),m_pFadeColorTex,m_pBgGuiStyle);
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	//画面遷移中の演出
	////////////////////////////////////////////////////////////////////////////////

	public FadeState GetFadeState()
	{
		return m_eState;
	}
	
	/// <summary>
	/// Turns the panel by one more degree of negative z each frame and increments m_iCount, which
	/// IsFade reads to decide when the wait stage may end.
	/// </summary>
	private IEnumerator _TransitionUpdateProc(FadeManager pManager)
	{
		#region 文字用回転更新
		while(m_eState == FadeState.TransitionWait)
		{
			Quaternion l_vRotation = Quaternion.Euler(0, 0, m_fPanelRot);
			m_pTransitionRotationPanel.transform.localRotation = l_vRotation;
			m_fPanelRot -= 1.0f;
			m_iCount++;
			
			yield return null;
		}
		#endregion
		yield return null;
	}
}
