// Stand-in for the Unity engine: Resources (data files from the resources folder as TextAssets; blank textures, sounds, shaders and materials; placeholder prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string root;

		/// <summary>env QRPG_RESOURCES, else the first folder named Resources walking up from the current directory, then from the program's folder.</summary>
		internal static string Root
		{
			get
			{
				if (root != null) return root;
				string env = Environment.GetEnvironmentVariable("QRPG_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return root = env;
				root = Search(Directory.GetCurrentDirectory()) ?? Search(AppContext.BaseDirectory) ?? "";
				return root;
			}
		}
		static string Search(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				if (d.Name == "Resources") return d.FullName;
				string sub = Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(sub)) return sub;
			}
			return null;
		}

		internal static void ClearCache() { cache.Clear(); root = null; }

		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + (systemTypeInstance == null ? "" : systemTypeInstance.FullName);
			Object o;
			if (cache.TryGetValue(key, out o) && o) return o;
			o = Make(path, systemTypeInstance);
			if (o != null) cache[key] = o;
			return o;
		}

		static Object Make(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string lower = path.ToLowerInvariant();
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				foreach (string ext in new[] { ".txt", ".json" })
				{
					string file = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar) + ext);
					if (File.Exists(file)) return new TextAsset { name = name, m_text = Encoding.UTF8.GetString(File.ReadAllBytes(file)) };
				}
				if (type == typeof(TextAsset) || lower.StartsWith("data/")) return null;
			}
			// Unity's Resources.Load returns null for a path with no asset. Here, a path that is
			// not under data/ and has no .txt or .json file still yields a blank object or
			// placeholder prefab, its type guessed from the path.
			if (type == null || type == typeof(Object))
			{
				if (lower.Contains("/prefabs/")) type = typeof(GameObject);
				else if (lower.StartsWith("design/character/anime/")) type = typeof(AnimationClip);
				else if (lower.StartsWith("design/")) type = typeof(Texture2D);
				else if (lower.StartsWith("sound/")) type = typeof(AudioClip);
				else if (lower.StartsWith("shader/")) type = typeof(Shader);
				else if (lower.Contains("material") || lower.Contains("matrial")) type = typeof(Material);
				else type = typeof(GameObject);
			}
			Object made;
			if (type == typeof(GameObject)) made = new GameObject(name, true, true) { m_prefab = path };
			else if (type.IsAssignableFrom(typeof(Texture2D))) made = new Texture2D(2, 2);
			else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(type))
				made = (Object)Activator.CreateInstance(type);
			else return null;
			made.name = name;
			return made;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(cache))
				if ((object)kv.Value == (object)assetToUnload) cache.Remove(kv.Key);
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
