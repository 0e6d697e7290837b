// Stand-in for the Unity engine: WWW / WWWForm over real HTTP (server address from env QRPG_SERVER), asset bundles (none), caching, and PlayerPrefs kept in a JSON file (env QRPG_PREFS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>
	/// A request to the server set in env QRPG_SERVER (its scheme and host:port replace those of the URL; the path is kept).
	/// Without QRPG_SERVER nothing is sent and the request ends with an error.
	/// </summary>
	public class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<WWW> pending = new List<WWW>();

		readonly Task m_task;
		volatile bool m_done;
		string m_text = "", m_error;
		public readonly string url;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string server = Environment.GetEnvironmentVariable("QRPG_SERVER");
			Uri target;
			if (string.IsNullOrEmpty(server)) { Fail("no server address set (QRPG_SERVER)"); return; }
			try
			{
				Uri u = new Uri(url), s = new Uri(server);
				target = new UriBuilder(s.Scheme, s.Host, s.Port, u.AbsolutePath, u.Query).Uri;
			}
			catch (UriFormatException e) { Fail(e.Message); return; }
			m_task = Send(target, form);
			lock (pending) pending.Add(this);
		}
		WWW(string error, bool unused) { Fail(error); }

		void Fail(string error) { m_error = error; m_done = true; }

		async Task Send(Uri target, WWWForm form)
		{
			try
			{
				HttpResponseMessage r = form == null
					? await client.GetAsync(target).ConfigureAwait(false)
					: await client.PostAsync(target, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				m_text = Encoding.UTF8.GetString(body);
				if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { m_error = e.Message; }
			finally { m_done = true; }
		}

		public bool isDone { get { return m_done; } }
		public string text { get { return m_done ? m_text : ""; } }
		public string error { get { return m_done ? m_error : null; } }
		public AssetBundle assetBundle { get { return null; } }
		public void Dispose() { lock (pending) pending.Remove(this); }

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW("no asset bundle host for " + url, true); }

		/// <summary>Waits (at most 10 s in all) for the requests started before this frame.</summary>
		internal static void WaitForPending()
		{
			List<Task> tasks = new List<Task>();
			lock (pending)
			{
				pending.RemoveAll(w => w.m_done);
				foreach (WWW w in pending) tasks.Add(w.m_task);
			}
			if (tasks.Count > 0) Task.WaitAll(tasks.ToArray(), TimeSpan.FromSeconds(10));
		}
		internal static void AbandonPending() { lock (pending) pending.Clear(); }
	}

	public class AssetBundle : Object
	{
		public Object Load(string name) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	/// <summary>Kept in a JSON file: env QRPG_PREFS, default PlayerPrefs.json in the current directory. Loaded at first use, written on every Set and on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				string env = Environment.GetEnvironmentVariable("QRPG_PREFS");
				file = Path.GetFullPath(string.IsNullOrEmpty(env) ? "PlayerPrefs.json" : env);
				values = File.Exists(file)
					? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
					: new Dictionary<string, string>();
				return values;
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void Save()
		{
			Dictionary<string, string> v = Values;
			string dir = Path.GetDirectoryName(file);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(file, JsonSerializer.Serialize(v, new JsonSerializerOptions { WriteIndented = true }));
		}
		internal static void Forget() { values = null; file = null; }
	}
}
