// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that decodes the game's request form
// (uid, sid, cipher, comp, data) with the game's own NetworkManager/Zipper code and answers with the
// envelope {"result","code","cipher":0,"comp":0,"data":Base64(inner JSON)} that the Result classes read.
// The answers are computed from the state in Game.cs, kept for the server's run.
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LitJson;

namespace GameServer
{
	public class Server
	{
		/// <summary>The port setting: env QRPG_SERVER_PORT, default 8089.</summary>
		public static int PortSetting()
		{
			int port;
			return int.TryParse(Environment.GetEnvironmentVariable("QRPG_SERVER_PORT"), out port) ? port : 8089;
		}

		readonly HttpListener m_listener = new HttpListener();
		readonly Game m_game = new Game();
		Task m_loop;

		public int Port { get; private set; }
		/// <summary>The address to put in env QRPG_SERVER, where the game's WWW sends its requests.</summary>
		public string Url { get { return "http://127.0.0.1:" + Port; } }

		public Server() : this(PortSetting()) { }
		public Server(int port)
		{
			Port = port;
			m_listener.Prefixes.Add(Url + "/");
			m_game.Address = Url + "/";
		}

		public void Start()
		{
			m_listener.Start();
			m_loop = Task.Run(Loop);
		}

		public void Stop()
		{
			m_listener.Stop();
			m_listener.Close();
			if (m_loop != null) m_loop.Wait(TimeSpan.FromSeconds(5));
		}

		async Task Loop()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await m_listener.GetContextAsync().ConfigureAwait(false); }
				catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e) { Console.Error.WriteLine("[server] " + e); ctx.Response.StatusCode = 500; }
				try { ctx.Response.Close(); } catch (Exception) { }
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			string api = path.Substring(path.LastIndexOf('/') + 1);
			string body;
			using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			var form = System.Web.HttpUtility.ParseQueryString(body);

			string inner;
			string code;
			if (api == "")
			{
				// NoticeManager's News mode posts to the bare address: a plain answer with no data.
				code = "0000";
				inner = null;
			}
			else
			{
				JsonData data = null;
				string text = Decode(form["data"], form["cipher"] == "1", form["comp"] == "1");
				if (text != null) data = LitJson.JsonMapper.ToObject(text);
				JsonData reply = m_game.Call(api, form["uid"], form["sid"], data);
				if (reply == null)
				{
					ctx.Response.StatusCode = 404;
					return;
				}
				code = (string)reply["code"];
				inner = Json(reply);
			}

			JsonData env = new JsonData();
			env["result"] = code == "0000" ? "OK" : "NG";
			env["code"] = code;
			env["cipher"] = 0;
			env["comp"] = 0;
			env["data"] = inner == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(inner));
			byte[] bytes = Encoding.UTF8.GetBytes(Json(env));
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		// The game's own decoding: NetworkManager's AES with its key (its methods use no instance state,
		// so an instance is made without running any engine code), and Zipper's BZip2 with length prefix.
		static readonly NetworkManager s_cipher = (NetworkManager)RuntimeHelpers.GetUninitializedObject(typeof(NetworkManager));

		static string Decode(string data, bool cipher, bool comp)
		{
			if (data == null) return null;
			if (cipher) return comp ? Zipper.UnzipString(s_cipher.DecodeDecryptToMemory(data)) : s_cipher.DecodeDecrypt(data);
			return comp ? Zipper.UnzipString(data) : Encoding.UTF8.GetString(Convert.FromBase64String(data));
		}

		/// <summary>JSON text of a tree, written afresh (JsonData.ToJson() caches its first text).</summary>
		internal static string Json(JsonData d)
		{
			StringWriter sw = new StringWriter();
			d.ToJson(new JsonWriter(sw));
			return sw.ToString();
		}
	}
}
