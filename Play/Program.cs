// The start: the part of the game that Unity's player does. It starts the server stand-in, builds scene 0 (LoadManager
// and the managers that every scene finds) and each scene the game loads with its driver object, runs the frames and
// feeds typed input, one command a line (see README).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Play
{
	public static class Program
	{
		// scene name -> (driver object name, driver type)
		static readonly Dictionary<string, KeyValuePair<string, Type>> s_drivers = new Dictionary<string, KeyValuePair<string, Type>>
		{
			{ "Load", new KeyValuePair<string, Type>("LoadManager", typeof(LoadManager)) },
			{ "Title", new KeyValuePair<string, Type>("TitleManager", typeof(TitleManager)) },
			{ "MapEditor", new KeyValuePair<string, Type>("MapEditorProcObj", typeof(MapEditorProc)) },
			{ "Battle", new KeyValuePair<string, Type>("BattleProcObj", typeof(BattleManager)) },
			{ "MapViewer", new KeyValuePair<string, Type>("MapViewerProcObj", typeof(MapViewerProc)) },
			{ "MapFullEditMode", new KeyValuePair<string, Type>("MapFullEditModeProcObj", typeof(MapFullEditModeProc)) },
		};

		// the managers of scene 0, each on its own object with its tag (kept across scenes by their own Awake)
		static readonly Type[] s_managers =
		{
			typeof(GlobalVariable), typeof(NetworkManager), typeof(MessageManager), typeof(SoundManager), typeof(FadeManager),
			typeof(InputManager), typeof(MapManager), typeof(CharacterManager), typeof(UnitManager), typeof(SkillManager),
			typeof(MagicManager), typeof(MonumentManager), typeof(SpecialDecoManager), typeof(TutorialManager),
			typeof(FacilityDataManager), typeof(FacilityItemManager), typeof(FacilityAutoUpload), typeof(EffectManager),
			typeof(EffectLoadManager), typeof(CollisionManager), typeof(BattleLogManager), typeof(SocialManager),
			typeof(FacebookManager), typeof(MatManager), typeof(NoahManager), typeof(FoxManager), typeof(QrpgStoreKitManager),
			typeof(AchievementManager), typeof(AssetBundleManager), typeof(SonyNpManager),
		};

		public static int Main(string[] args)
		{
			GameServer.Server server = null;
			if (Environment.GetEnvironmentVariable("QRPG_SERVER") == null)
			{
				if (Environment.GetEnvironmentVariable("QRPG_SERVER_STATE") == null) Environment.SetEnvironmentVariable("QRPG_SERVER_STATE", "ServerState.json");
				server = new GameServer.Server();
				server.Start();
				Environment.SetEnvironmentVariable("QRPG_SERVER", server.Url);
			}
			try
			{
				using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
					Run(input, Console.Out);
			}
			finally
			{
				if (server != null) server.Stop();
			}
			return 0;
		}

		/// <summary>Registers the scenes, loads scene 0 and runs the commands of <paramref name="input"/>.</summary>
		public static void Run(TextReader input, TextWriter output)
		{
			EngineHost.PrefabScript = Prefabs.ScriptOf;
			EngineHost.PlaceholderCollider = Prefabs.ColliderOf;
			// the browser is the host's: each address the game opens is shown
			EngineHost.URLOpened = delegate(string url) { output.WriteLine("url: " + url); };
			foreach (string name in s_drivers.Keys)
				EngineHost.RegisterScene(name, delegate { BuildScene(name); });
			EngineHost.LoadScene("Load");
			string line;
			while ((line = input.ReadLine()) != null && !EngineHost.QuitRequested)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				try { Execute(line, output); }
				catch (Exception e) { output.WriteLine("error: " + e.Message); }
			}
		}

		static void BuildScene(string name)
		{
			List<GameObject> objs = new List<GameObject>();
			if (name == "Load")
			{
				foreach (Type type in s_managers)
				{
					string objName = type == typeof(EffectManager) ? "EffectManagerObj" : type == typeof(EffectLoadManager) ? "EffectLoadManagerObj" : type.Name;
					objs.Add(Create(objName, type == typeof(GlobalVariable) ? "GlovalVariable" : type.Name, type));
				}
			}
			// the UI root stands apart from the world, behind the world camera, as its own layer would keep it: a ray of
			// either camera meets only its own objects
			GameObject ui = Create("UI", "Untagged", typeof(UIRootScale));
			ui.transform.position = new Vector3(0f, 0f, -1000f);
			objs.Add(ui);
			// NGUI's camera, as the menus take it for their physics rays: under the UI root (which scales the UI to two
			// units high), orthographic with size 1, its rays starting 10 before the widgets and seeing to 10 behind them
			Camera nguiCamera = ui.transform.Find("Camera").gameObject.AddComponent<Camera>();
			nguiCamera.orthographic = true;
			nguiCamera.orthographicSize = 1f;
			nguiCamera.nearClipPlane = -10f;
			nguiCamera.farClipPlane = 10f;
			// the world camera as the game's code takes it: orthographic (it zooms by orthographicSize alone) and at the
			// depth where the game itself puts it (z -10, BattleManager and the tutorial), since it reads the depth back
			GameObject camera = Create("Main Camera", "MainCamera", typeof(Camera));
			camera.GetComponent<Camera>().orthographic = true;
			camera.transform.position = new Vector3(0f, 0f, -10f);
			objs.Add(camera);
			objs.Add(EngineHost.CreatePlaceholder("bg"));
			// the battle's tap-to-start prompt, a world object of its own (BattleManager finds it as "TapIcon")
			if (name == "Battle") objs.Add(EngineHost.CreatePlaceholder("TapIcon"));
			KeyValuePair<string, Type> driver = s_drivers[name];
			objs.Add(Create(driver.Key, "Untagged", driver.Value));
			// every object of the scene exists before the first Awake runs, as in Unity
			foreach (GameObject go in objs) go.SetActive(true);
		}

		static GameObject Create(string name, string tag, Type component)
		{
			GameObject go = EngineHost.CreatePlaceholder(name);
			go.SetActive(false);
			go.tag = tag;
			go.AddComponent(component);
			return go;
		}

		static void Execute(string line, TextWriter output)
		{
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (w[0])
			{
			case "frames":
				for (int i = int.Parse(w[1]); i > 0 && !EngineHost.QuitRequested; i--) EngineHost.Frame();
				break;
			case "tap":
				Tap(w);
				break;
			case "type":
				EngineHost.TypeText(line.Substring(4).Trim());
				break;
			case "touch":
				if (w.Length == 2)
				{
					// touch PATH: where the object is drawn, through the UI camera for the UI, else the world camera
					Camera camera = w[1].StartsWith("UI/") ? Find("UI/Camera").GetComponent<Camera>() : Camera.main;
					Vector3 at = camera.WorldToScreenPoint(Find(w[1]).transform.position);
					EngineHost.SetTouches(new Vector2(at.x, at.y));
					break;
				}
				List<Vector2> points = new List<Vector2>();
				for (int i = 1; i + 1 < w.Length; i += 2) points.Add(new Vector2(float.Parse(w[i]), float.Parse(w[i + 1])));
				EngineHost.SetTouches(points.ToArray());
				break;
			case "release":
				EngineHost.SetTouches();
				break;
			case "labels":
				Labels(w.Length > 1 ? w[1] : "UI", output);
				break;
			case "scene":
				output.WriteLine("scene: " + EngineHost.CurrentScene);
				break;
			default:
				output.WriteLine("unknown command: " + w[0]);
				break;
			}
		}

		// tap PATH: what NGUI does on a tap (OnPress and OnClick to the object, so its UIButtonMessage sends its function);
		// tap PATH FUNCTION [TARGET]: the button's message wired in the scene: TARGET (default: the scene's driver)
		// receives FUNCTION with the button object as argument.
		static void Tap(string[] w)
		{
			GameObject button = Find(w[1]);
			if (w.Length == 2)
			{
				button.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				button.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return;
			}
			GameObject target = Find(w.Length > 3 ? w[3] : s_drivers[EngineHost.CurrentScene].Key);
			target.SendMessage(w[2], button, SendMessageOptions.DontRequireReceiver);
		}

		static GameObject Find(string path)
		{
			GameObject go = EngineHost.Find(path);
			if (go == null) throw new ArgumentException("no active object at " + path);
			return go;
		}

		static void Labels(string path, TextWriter output)
		{
			foreach (UILabel label in Find(path).GetComponentsInChildren<UILabel>())
				if (label.enabled && !string.IsNullOrEmpty(label.text)) output.WriteLine(EngineHost.PathOf(label.transform) + ": " + label.text);
		}
	}
}
