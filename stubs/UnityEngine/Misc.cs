// Stand-in for the Unity engine: Application, Screen, Time, Debug, Social sign-in (not signed in), the Android Java bridge (no Java side, no other app installed), GUI (draws nothing).
using System;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		static string s_dataPath;
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>A folder under the system temp folder.</summary>
		public static string dataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					s_dataPath = Path.Combine(Path.GetTempPath(), "qrpg-data");
					Directory.CreateDirectory(s_dataPath);
				}
				return s_dataPath;
			}
		}
		/// <summary>At the end of the frame the scene the host registered under this name replaces the current one.</summary>
		public static void LoadLevel(string name) { Runtime.pendingLevel = name; }
		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void OpenURL(string url)
		{
			EngineHost.LastOpenedURL = url;
			if (EngineHost.URLOpened != null) EngineHost.URLOpened(url);
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1136;
		public static int height { get; set; } = 640;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Time
	{
		public static float deltaTime { get { return 1f / 30f; } }
		public static float time { get { return Runtime.frameCount / 30f; } }
		public static int frameCount { get { return Runtime.frameCount; } }
		public static float realtimeSinceStartup { get { return (float)Runtime.clock.Elapsed.TotalSeconds; } }
	}

	/// <summary>Writes to stderr only when env QRPG_LOG=1.</summary>
	public static class Debug
	{
		static bool On { get { return Environment.GetEnvironmentVariable("QRPG_LOG") == "1"; } }
		public static void Log(object message) { if (On) Console.Error.WriteLine(message); }
		public static void LogError(object message) { if (On) Console.Error.WriteLine("[error] " + message); }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return Environment.StackTrace; }
	}

	/// <summary>Sign-in answers not signed in; Active is whatever platform the game activated.</summary>
	public static class Social
	{
		static readonly LocalUser s_user = new LocalUser();
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active != null ? Active.localUser : s_user; } }
		public static void ShowAchievementsUI() { if (Active != null) Active.ShowAchievementsUI(); }

		sealed class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}
	}

	/// <summary>There is no Java side: calls do nothing; object results are blank Java objects, strings empty, other values default.
	/// No other app is installed on this host: the package manager's getLaunchIntentForPackage answers null.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		internal AndroidJavaObject() { }
		static T Blank<T>()
		{
			if (typeof(T) == typeof(string)) return (T)(object)"";
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
			return default(T);
		}
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return methodName == "getLaunchIntentForPackage" ? default(T) : Blank<T>(); }
		public T CallStatic<T>(string methodName, params object[] args) { return Blank<T>(); }
		public T GetStatic<T>(string fieldName) { return Blank<T>(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
	}

	/// <summary>Immediate-mode GUI: draws nothing; controls return the value they were given.</summary>
	public static class GUI
	{
		public static int depth;
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, Texture image, GUIStyle style) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
	}
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
	public interface IAchievement { }
}
