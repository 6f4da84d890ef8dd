// Stand-in for the game's server: an HTTP server on 127.0.0.1 that speaks the client's protocol
// (NetworkManager/NetworkWork/NetReqAuth: signed frames, RC4 bodies, RSA-OAEP key exchange, a
// session cookie) and answers every endpoint from the in-memory state in State.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace LocalServer
{
	/// <summary>An answer other than RESPONSE_OK: the id and its body (RC4, or plain for the ids the client reads as plain text).</summary>
	public sealed class ApiError : Exception
	{
		public readonly int Id;
		public readonly JsonNode Body;
		public readonly bool Plain;
		public ApiError(int id, string description, JsonNode body = null, bool plain = false) : base(description) { Id = id; Body = body; Plain = plain; }
	}

	public sealed partial class GameServer : IDisposable
	{
		// The client's constants (NetworkWork.cs SIGNATURE_KEY/APP_VERSION, PlatformConstraint.URL_PLATFORM).
		public const string SignatureKey = "YOUR_SIGNATURE_KEY";
		public const string AppVersion = "1.02.01";
		public const string PlatformUrl = "http://app.example/en/android/index.php";
		const string PathRoot = "/en/android/index.php/";

		// Response ids (NETWORK_RESPONSE_ID.cs).
		public const int OK = 0, ERROR_SIGNATURE = 101, ERROR_SEND_PARAMETER = 102, ERROR_APP_VERSION = 103,
			ERROR_ASSET_LIST_VERSION = 108, ERROR_SESSION = 200, ERROR_PLAYER_NOT_CREATED = 400,
			ERROR_MIGRATION_FAILED = 401, ERROR_TIME_OVER = 402, ERROR_COST_SHOTAGE = 403, ERROR_GET_PARAMETER = 404,
			ERROR_ACCOUNT = 405, ERROR_DATA_NOT_EXIST = 407, ERROR_COUNT_OVER = 409;

		readonly HttpListener m_listener = new HttpListener();
		readonly object m_lock = new object();
		readonly Dictionary<string, Session> m_sessions = new Dictionary<string, Session>();
		readonly Dictionary<string, Func<Session, JsonNode, JsonNode>> m_handlers;

		/// <summary>Where the server listens, e.g. "http://127.0.0.1:5123" (the value for GAME_SERVER_URL).</summary>
		public string BaseUrl { get; private set; }
		/// <summary>The base of the URLs handed out in the URL table. The client's own host by default, which the engine's WWW maps to BaseUrl.</summary>
		public string PublicBase { get; set; } = PlatformUrl;
		/// <summary>Files served under the DOWNLOAD URL (asset lists in AssetList.cs's format; a header version of 5000 or less lists nothing to fetch).</summary>
		public readonly Dictionary<string, string> Files = new Dictionary<string, string> {
			{ "AssetList.txt", "1,0\n" }, { "AssetMessageList.txt", "1,0\n" } };
		/// <summary>Binary files (archives) served under the DOWNLOAD URL beside Files.</summary>
		public readonly Dictionary<string, byte[]> Data = new Dictionary<string, byte[]>();
		/// <summary>A file of the folder named by GAME_DOWNLOADS (served in front of Data and Files, read anew on each call), or null.</summary>
		static byte[] Download(string name)
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DOWNLOADS");
			return !string.IsNullOrEmpty(dir) && File.Exists(Path.Combine(dir, name)) ? File.ReadAllBytes(Path.Combine(dir, name)) : null;
		}
		public bool EnablePurchase { get; set; } = true;
		/// <summary>Error paths: the next call of a route ("auth/init", "ACCESS", ...) is answered with this id and plain body instead; an id of 500 or more fails the HTTP call itself.</summary>
		public readonly System.Collections.Concurrent.ConcurrentDictionary<string, (int Id, string Body)> FailNext = new System.Collections.Concurrent.ConcurrentDictionary<string, (int Id, string Body)>();

		GameServer()
		{
			m_handlers = Handlers();
			SeedWorld();
			// The battle's placeholders: the 2D enemy's board (with the renderer it colours), its shadow and
			// the skills' effects and sounds.
			Files["3DChara/zako_plane/zako_plane.assetbundle"] = "# prefab\n.: Renderer";
			Files["3DChara/shadow/shadow.assetbundle"] = "# prefab\n.:";
			foreach (JsonNode skill in M["skills"].AsArray()) {
				foreach (string effect in new[] { (string)skill["effect"], (string)skill["healEffect"] })
					if (!string.IsNullOrEmpty(effect)) Files["Effect/" + effect + ".assetbundle"] = "# prefab\n.:";
				if (!string.IsNullOrEmpty((string)skill["se"])) Files["Sound/SE/" + (string)skill["se"] + ".assetbundle"] = "# AudioClip";
			}
			// The dungeon's: each labyrinth's map and footsteps (left and right), the event objects and the
			// music the dungeon scripts load.
			foreach (var x in Labyrinths()) {
				Files["3DMap/BattleStage/" + (string)x.Lab["resource"] + "/all.assetbundle"] = "# prefab\n.:";
				foreach (string foot in new[] { "L", "R" }) Files["Sound/SE/" + (string)x.Lab["footSe"] + foot + ".assetbundle"] = "# AudioClip";
			}
			Files["3DMap/event_obj/evt_all.assetbundle"] = "# prefab\n.:";
			// The bosses': each boss enemy's model (a camera rig holding the model and its clips) and the boss stage of its map.
			foreach (var x in Labyrinths().Where(x => x.Lab["bosses"] != null)) {
				foreach (JsonNode boss in x.Lab["bosses"].AsArray())
					foreach (long e in Enemies(x.Lab, (int)boss["party_id"]))
						Files["3DChara/Boss/" + (string)MasterMonster(e)["resource_name"] + ".assetbundle"] = "# prefab\n.:\ncamera: BossCamera, Animation camera_default\n"
							+ "camera/model: BossChara, Animation enter fw at_01 at_02 dmg_01 dmg_02 die";
				Files["3DMap/BossStage/" + (string)x.Lab["resource"] + "/stage.assetbundle"] = "# prefab\n.:";
			}
			foreach (string bgm in new[] { "bgm_dungeon", "bgm_battle", "bgm_boss" }) Files["Sound/BGM/" + bgm + ".assetbundle"] = "# AudioClip";
		}

		/// <summary>Starts a server whose state is kept in the folder (see Load).</summary>
		public static GameServer Start(string folder = null)
		{
			GameServer server = new GameServer();
			server.Load(folder);
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server.BaseUrl = "http://127.0.0.1:" + port;
			server.m_listener.Prefixes.Add(server.BaseUrl + "/");
			server.m_listener.Start();
			Task.Run(server.Loop);
			return server;
		}

		public void Dispose()
		{
			if (m_listener.IsListening) m_listener.Stop();
			m_listener.Close();
		}

		/// <summary>Drops every session: the next call of each client is answered ERROR_SESSION.</summary>
		public void ExpireSessions()
		{
			lock (m_lock) m_sessions.Clear();
		}

		async Task Loop()
		{
			while (m_listener.IsListening) {
				HttpListenerContext ctx;
				try { ctx = await m_listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			try {
				string path = ctx.Request.Url.AbsolutePath;
				string route = path.StartsWith(PathRoot) ? path.Substring(PathRoot.Length) : null;
				if (route != null && route.StartsWith("dl/") && (Download(route.Substring(3)) is byte[] data || Data.TryGetValue(route.Substring(3), out data))) {
					ctx.Response.ContentLength64 = data.Length;
					ctx.Response.OutputStream.Write(data, 0, data.Length);
					ctx.Response.Close();
				} else if (route != null && route.StartsWith("dl/") && Files.TryGetValue(route.Substring(3), out string file)) {
					Write(ctx, "text/plain", file);
				} else if (route != null && route.StartsWith("page/")) {
					Write(ctx, "text/html", "<html><body>" + WebUtility.HtmlEncode(route.Substring(5)) + "</body></html>");
				} else if (route != null && FailNext.TryRemove(route, out (int Id, string Body) fail)) {
					if (fail.Id < 500) Write(ctx, "text/plain", Frame(fail.Id, "failed", fail.Body ?? string.Empty));
					else { ctx.Response.StatusCode = fail.Id; ctx.Response.Close(); }
				} else if (route != null && ctx.Request.HttpMethod == "POST") {
					Dictionary<string, string> form = ReadForm(ctx.Request);
					string text;
					lock (m_lock) {
						try {
							text = route == "auth/init" ? AuthInit(ctx, form) : Call(ctx, route, form);
						} catch (Exception e) {
							text = Frame(ERROR_SEND_PARAMETER, e.Message, string.Empty);
						}
						Save();
					}
					Write(ctx, "text/plain", text);
				} else {
					ctx.Response.StatusCode = 404;
					ctx.Response.Close();
				}
			} catch (Exception e) {
				Console.Error.WriteLine("GameServer: " + e);
				try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
			}
		}

		static void Write(HttpListenerContext ctx, string type, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			ctx.Response.ContentType = type + "; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		static Dictionary<string, string> ReadForm(HttpListenerRequest req)
		{
			string body;
			using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				string[] kv = pair.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
			}
			return form;
		}

		// ---- framing (NetReqCommon.ParseResponseData) ----

		public static string Sign(string text)
		{
			using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(SignatureKey)))
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
		}

		static string Frame(int id, string description, string body)
		{
			JsonObject header = new JsonObject { ["id"] = id, ["description"] = description ?? string.Empty };
			string rest = header.ToJsonString() + "\n" + body;
			return Sign(rest) + "\n" + rest;
		}

		/// <summary>RC4 as RC4.cs does it: KSA + PRGA, fresh state per message.</summary>
		public static byte[] Rc4(byte[] key, byte[] data)
		{
			byte[] s = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
			for (int i = 0, j = 0; i < 256; i++) {
				j = (j + s[i] + key[i % key.Length]) & 255;
				(s[i], s[j]) = (s[j], s[i]);
			}
			byte[] output = new byte[data.Length];
			for (int x = 0, i = 0, j = 0; x < data.Length; x++) {
				i = (i + 1) & 255;
				j = (j + s[i]) & 255;
				(s[i], s[j]) = (s[j], s[i]);
				output[x] = (byte)(data[x] ^ s[(s[i] + s[j]) & 255]);
			}
			return output;
		}

		static string Encrypt(byte[] key, JsonNode body)
		{
			return Convert.ToBase64String(Rc4(key, Encoding.UTF8.GetBytes(body.ToJsonString())));
		}

		/// <summary>Reads a request body; strings holding JSON (JsonTable.CreateJsonText(true) nests that way) become containers.</summary>
		static JsonNode Unnest(JsonNode node)
		{
			if (node is JsonObject obj) {
				foreach (string k in obj.Select(p => p.Key).ToList()) obj[k] = Unnest(obj[k]?.DeepClone());
			} else if (node is JsonArray arr) {
				for (int i = 0; i < arr.Count; i++) arr[i] = Unnest(arr[i]?.DeepClone());
			} else if (node is JsonValue v && v.TryGetValue(out string s) && s.Length > 0 && (s[0] == '{' || s[0] == '[')) {
				try { return Unnest(JsonNode.Parse(s)); } catch (Exception) { }
			}
			return node;
		}

		// ---- handshake (NetReqAuth INIT) and every other call ----

		string AuthInit(HttpListenerContext ctx, Dictionary<string, string> form)
		{
			if (!form.TryGetValue("data", out string data) || !form.TryGetValue("signature", out string sign) || Sign(data) != sign)
				return Frame(ERROR_SIGNATURE, "signature", string.Empty);
			JsonNode req = JsonNode.Parse(data);
			if ((string)req["ver"] != AppVersion)
				return Frame(ERROR_APP_VERSION, "version", new JsonObject { ["message"] = PublicBase + "/page/STORE" }.ToJsonString());
			Session session = new Session { Key = RandomNumberGenerator.GetBytes(16) };
			string sid = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
			m_sessions[sid] = session;
			ctx.Response.AppendHeader("Set-Cookie", "SID=" + sid + "; path=/");
			using RSA rsa = RSA.Create();
			rsa.FromXmlString((string)req["pk"]);
			JsonObject body = new JsonObject {
				["hash"] = Convert.ToBase64String(rsa.Encrypt(session.Key, RSAEncryptionPadding.OaepSHA1)),
				["url"] = Url("AUTH_AUTH"),
				["create"] = Url("AUTH_CREATE_ACCOUNT"),
			};
			return Frame(OK, string.Empty, body.ToJsonString());
		}

		string Call(HttpListenerContext ctx, string key, Dictionary<string, string> form)
		{
			Cookie cookie = ctx.Request.Cookies["SID"];
			if (cookie == null || !m_sessions.TryGetValue(cookie.Value, out Session session))
				return Frame(ERROR_SESSION, "session", string.Empty);
			JsonNode req = new JsonObject();
			if (form.TryGetValue("data", out string data)) {
				if (!form.TryGetValue("signature", out string sign) || Sign(data) != sign)
					return Frame(ERROR_SIGNATURE, "signature", string.Empty);
				try {
					req = data.Length == 0 ? new JsonObject()
						: Unnest(JsonNode.Parse(Encoding.UTF8.GetString(Rc4(session.Key, Convert.FromBase64String(data)))));
				} catch (Exception) {
					return Frame(ERROR_SEND_PARAMETER, "data", string.Empty);
				}
			}
			if (!m_handlers.TryGetValue(key, out Func<Session, JsonNode, JsonNode> handler))
				return Frame(ERROR_GET_PARAMETER, "unknown " + key, Encrypt(session.Key, new JsonObject()));
			if (session.Account?.Player != null) Recover(session.Account.Player);
			try {
				return Frame(OK, string.Empty, Encrypt(session.Key, handler(session, req) ?? new JsonObject()));
			} catch (ApiError e) {
				string body = e.Plain ? e.Body.ToJsonString() : Encrypt(session.Key, e.Body ?? new JsonObject());
				return Frame(e.Id, e.Message, body);
			}
		}

		string Url(string key)
		{
			switch (key) {
				case "DOWNLOAD": return PublicBase + "/dl";
				case "HELP": case "INFORMATION_INDEX": case "WEB_VIEW": return PublicBase + "/page/" + key;
				default: return PublicBase + "/" + key;
			}
		}

		// ---- request readers ----

		static string Str(JsonNode req, string key) { return Text(req is JsonObject o ? o[key] : null); }

		static string Text(JsonNode n)
		{
			if (n == null) return null;
			return n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString();
		}

		static long Num(JsonNode req, string key, long fallback = 0) { return Val(req is JsonObject o ? o[key] : null, fallback); }

		static long Val(JsonNode n, long fallback = 0)
		{
			string s = Text(n);
			if (s == null) return fallback;
			if (bool.TryParse(s, out bool b)) return b ? 1 : 0;
			return long.TryParse(s, out long l) ? l : (long)double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
		}

		static bool Flag(JsonNode req, string key) { return Num(req, key) != 0; }

		static IEnumerable<string> List(JsonNode req, string key)
		{
			JsonNode n = req is JsonObject o ? o[key] : null;
			if (n is JsonArray a) return a.Select(Text);
			return Enumerable.Empty<string>();
		}

		static ApiError Fail(int id, string description) { return new ApiError(id, description); }
	}
}
