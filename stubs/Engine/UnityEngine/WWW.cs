// Stands in for UnityEngine.WWW: real HTTP with HttpClient (GET, or POST when there is post data), run in
// the background and done from a later frame on (EngineLoop polls it). A URL starting with
// "http://app.example" (the game's server host) is sent to the GAME_SERVER_URL setting instead; loopback
// URLs go as they are; file:// URLs read the local file; any other URL fails (no outside traffic).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		const string GameHost = "http://app.example";
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true });

		readonly string m_url;
		bool m_done, m_isBundle;
		byte[] m_bytes = new byte[0];
		string m_error;
		AssetBundle m_bundle;
		readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
		internal readonly Task m_task;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			m_url = url;
			m_task = Fetch(url, postData, headers);
			EngineLoop.AddRequest(this);
		}

		// Downloads the bundle file (no cache is kept); assetBundle holds the asset the file describes.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url) { m_isBundle = true };
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_done; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public string text { get { return m_done ? Resources.DecodeText(m_bytes) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_headers : new Dictionary<string, string>(); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (!m_done || m_error != null || !m_isBundle) return null;
				return m_bundle ?? (m_bundle = new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(m_url).AbsolutePath), m_bytes));
			}
		}

		public void Dispose() { }

		internal void Complete() { m_done = true; }

		async Task Fetch(string url, byte[] postData, Hashtable headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring("file://".Length));
					if (File.Exists(path)) m_bytes = await File.ReadAllBytesAsync(path);
					else m_error = "Couldn't open file " + path;
					return;
				}
				string target = Target(url);
				if (target == null)
				{
					m_error = "Blocked: " + url + " is not on this machine (GAME_SERVER_URL unset or outside host)";
					return;
				}
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (DictionaryEntry h in headers)
					{
						string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
						if (req.Content != null && key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							req.Content.Headers.TryAddWithoutValidation(key, value);
						else
							req.Headers.TryAddWithoutValidation(key, value);
					}
				using (HttpResponseMessage res = await s_client.SendAsync(req))
				{
					m_bytes = await res.Content.ReadAsByteArrayAsync();
					m_headers["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var h in res.Headers.Concat(res.Content.Headers))
						m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if ((int)res.StatusCode >= 400) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}

		// The URL to send to: the game's host goes to GAME_SERVER_URL; loopback stays; anything else: null.
		static string Target(string url)
		{
			if (url.StartsWith(GameHost, StringComparison.OrdinalIgnoreCase))
			{
				string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
				if (string.IsNullOrEmpty(server)) return null;
				url = server.TrimEnd('/') + url.Substring(GameHost.Length);
			}
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return null;
			return uri.IsLoopback ? url : null;
		}
	}
}
