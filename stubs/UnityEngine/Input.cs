// Stand-in for the Unity engine: touch input and the on-screen keyboard, both fed by the host (EngineHost.SetTouches / TypeText).
using System;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		internal TouchPhase m_phase;
		internal Vector2 m_position;
		public TouchPhase phase { get { return m_phase; } }
		public Vector2 position { get { return m_position; } }
	}

	public static class Input
	{
		internal static Vector2[] hostPoints = new Vector2[0];
		static Vector2[] previous = new Vector2[0];
		static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return false; }

		/// <summary>Turns the host's touch points into this frame's touches: Began, then Moved or Stationary; Ended for one frame once lifted.</summary>
		internal static void BeginFrame()
		{
			Vector2[] now = hostPoints;
			if (now.Length == 0)
			{
				touches = new Touch[previous.Length];
				for (int i = 0; i < previous.Length; i++) touches[i] = new Touch { m_phase = TouchPhase.Ended, m_position = previous[i] };
			}
			else
			{
				touches = new Touch[now.Length];
				for (int i = 0; i < now.Length; i++)
				{
					TouchPhase p = i >= previous.Length ? TouchPhase.Began
						: (now[i].x != previous[i].x || now[i].y != previous[i].y) ? TouchPhase.Moved : TouchPhase.Stationary;
					touches[i] = new Touch { m_phase = p, m_position = now[i] };
				}
			}
			previous = (Vector2[])now.Clone();
		}

		internal static void ResetState() { hostPoints = new Vector2[0]; previous = new Vector2[0]; touches = new Touch[0]; }
	}

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	/// <summary>The open keyboard waits for the host: EngineHost.TypeText sets its text and closes it (done).</summary>
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_open;
		internal bool m_active = true, m_done;

		public string text;
		public bool active { get { return m_active; } set { m_active = value; if (!value && s_open == this) s_open = null; } }
		public bool done { get { return m_done; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
			bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			if (s_open != null) s_open.m_active = false;
			s_open = new TouchScreenKeyboard { text = text ?? "" };
			return s_open;
		}
	}
}
