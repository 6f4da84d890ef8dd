/*
 * Queues HTTP requests and runs them one at a time from a persistent MonoBehaviour coroutine, with
 * request signing, cookies, a response cache and base classes for request types. An INetBase
 * subclass enqueues itself when constructed; the coroutine asks it for a ReqData, NetReqCommon
 * turns that into a signed WWWForm, BaseRequest sends it and waits, and NetReqCommon checks the
 * response signature and JSON header before the subclass callback sees the body. The resulting
 * RESULT_STATUS decides whether the link is dropped, retried, or the whole queue is parked in a
 * pool until Retry. Error state is shared through NetworkWork.Instance.responseId and
 * NetworkManager.suspend, which pauses the loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Collections;
using UnityEngine;
using LitJson;



/// <summary>
/// Describes one HTTP call: target URL, optional payload string and extra headers copied into the
/// request; a null or empty URL is reported as a URL error instead of being sent.
/// </summary>
public class ReqData
{
	public string m_url;
	public string m_data;
	public Hashtable m_headers;
}

/// <summary>
/// Status header of a response; id is cast to NETWORK_RESPONSE_ID and description carries an error
/// text or message.
/// </summary>
public class ResponseHeader
{
	public int id;
	public string description;
}

public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Pairs a request with the uid returned by Request; links are removed by reference, so
	/// inserting at the front while one is in flight does not disturb it.
	/// </summary>
	class LinkClass
	{
		public uint m_uid;
		public NetworkRequestInterface m_req;
	}
	/// <summary>
	/// Active queue; index 0 is the next or current request.
	/// </summary>
	List<LinkClass> m_inet_link;
	/// <summary>
	/// Links parked by a BREAK_END result; Retry moves them back, and any new Request discards
	/// them.
	/// </summary>
	List<LinkClass> m_inet_pool_link;
	/// <summary>
	/// Next uid to hand out; starts at 0 and is incremented per Request, wrapping on uint overflow.
	/// </summary>
	uint m_uidBase;
	/// <summary>
	/// True while BaseRequest is running, so the loop does not start another request.
	/// </summary>
	bool m_coroutine;

	/// <summary>
	/// Seconds BaseRequest waits for a response before treating it as a timeout.
	/// </summary>
	private static int TIME_OUT_TIME = 30;
	public int GET_TIME_OUT_TIME { get { return TIME_OUT_TIME; } }



	NetworkRequestCommonInterface m_reqCommon;

	NetworkCookie m_cookie;

	bool m_suspend;

	public static NetworkManager Instance
	{
		get { return s_m_instance; }
	}

	public NetworkRequestCommonInterface reqCommon
	{
		set { m_reqCommon = value; }
		get { return m_reqCommon; }
	}
	/// <summary>
	/// True only when nothing is queued and the loop is not suspended; pooled links are not
	/// counted.
	/// </summary>
	public bool isEnd
	{
		get { return (m_inet_link.Count == 0) && (m_suspend == false); }
	}

	public bool suspend
	{
		set { m_suspend = value; }
		get { return m_suspend; }
	}


	/// <summary>
	/// Appends pooled links after anything queued since the break and resets responseId, but leaves
	/// m_suspend unchanged, so nothing runs until suspend is set false.
	/// </summary>
	public void Retry()
	{
		m_inet_link.AddRange(m_inet_pool_link);
		m_inet_pool_link.Clear();
		NetworkWork.Instance.responseId = NETWORK_RESPONSE_ID.RESPONSE_OK;
	}
	/// <summary>
	/// Drops all queued and pooled requests and lets the loop run again.
	/// </summary>
	public void ClearRequest()
	{
		m_inet_link.Clear();
		m_inet_pool_link.Clear();
		m_suspend = false;
		NetworkWork.Instance.responseId = NETWORK_RESPONSE_ID.RESPONSE_OK;
	}

	/// <summary>
	/// Example: the first two calls return uids 0 and 1; a third with front true runs before uid 1,
	/// after any request already in flight completes.
	/// </summary>
	public uint Request(NetworkRequestInterface req, bool front = false)
	{
		LinkClass lnk = new LinkClass();
		lnk.m_uid = m_uidBase;
		lnk.m_req = req;
		m_uidBase++;
		if (front)
		{
			m_inet_link.Insert(0, lnk);
		}
		else
		{
			m_inet_link.Add(lnk);
		}
		// Queuing anything new discards pooled links, so a later Retry only restores what was
		// parked after this call.
		m_inet_pool_link.Clear();

		return lnk.m_uid;
	}



	static NetworkManager s_m_instance = null;

	/// <summary>
	/// The last instance to wake becomes the singleton; INetBase constructors use it, so this must
	/// run before any request is created.
	/// </summary>
	public void Awake()
	{
		s_m_instance = this;

		m_inet_link = new List<LinkClass>();
		m_inet_pool_link = new List<LinkClass>();
		// Keeps the manager and its queue alive across scene loads.
		DontDestroyOnLoad(this);
	}

	public void OnDestroy()
	{
		// Only clears the singleton if it still points here, so a newer instance is not cleared.
		if (s_m_instance == this)
		{
			s_m_instance = null;
		}
	}

	// Use this for initialization
	void Start()
	{
		StartCoroutine(Coroutine());
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Endless loop that each frame starts the head request if the manager is neither suspended nor
	/// busy, stepping BaseRequest inline so its yields pass through to Unity.
	/// </summary>
	IEnumerator Coroutine()
	{
		for (; ; )
		{
			if ((m_suspend == false) && (m_coroutine == false))
			{
				if ((m_inet_link != null) && (m_inet_link.Count != 0))
				{
					LinkClass lnk = m_inet_link[0];

					// Req is called on every attempt, including after RETRY, so the subclass
					// rebuilds its payload each time.
					ReqData reqData = lnk.m_req.Req();

					if (reqData != null)
					{
						WWWForm form = null;
						// CreateForm also resets responseId to RESPONSE_OK before each send.
						if (m_reqCommon != null)
						{
							form = m_reqCommon.CreateForm(reqData);
						}
						m_coroutine = true;
						IEnumerator ie = BaseRequest(lnk, reqData, form);
						while (ie.MoveNext())
						{
							yield return ie.Current;
						}
					}
					else
					{
						// A null ReqData drops the link without calling its callback.
						m_inet_link.Remove(lnk);
					}
				}
			}
			yield return null;
		}
	}


	/// <summary>
	/// Sends one request, waits up to TIME_OUT_TIME, turns the outcome into a RESULT_STATUS and
	/// applies it to the queue.
	/// </summary>
	IEnumerator BaseRequest(LinkClass lnk, ReqData req, WWWForm form)
	{
		// Stays NEXT when m_reqCommon is null, so the callback still runs, with a null header on
		// errors.
		RESULT_STATUS status = RESULT_STATUS.NEXT;
		ResponseHeader header = null;
		string dataText = null;
		WWW www = null;

		if ((req.m_url == null) || (req.m_url == string.Empty))
		{
			Debug.Log("URL エラー");
			// These two checks use m_reqCommon directly; the INetBase constructor installs a
			// NetReqCommon when none is set.
			status = m_reqCommon.ErrorResponseData(NETWORK_MANAGER_ERROR.URL, out header);
		}
		else if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("接続設定エラー");
			status = m_reqCommon.ErrorResponseData(NETWORK_MANAGER_ERROR.NOT_REACHABLE, out header);
		}
		else
		{
			Debug.Log(System.DateTime.Now + " URL:" + req.m_url);

			Hashtable headers = null;
			// A form is needed to carry custom headers, so one is created if CreateForm supplied
			// none.
			if (m_cookie != null || req.m_headers != null)
			{
				if (form == null)
				{
					form = new WWWForm();
				}
				headers = form.headers;
				if (m_cookie != null)
				{
					// Sends the cookies stored for this URL by earlier responses.
					headers["Cookie"] = m_cookie.GetRequestText(req.m_url);
				}
				if (req.m_headers != null)
				{
					foreach (DictionaryEntry dic in req.m_headers)
					{
						// Per-request headers are applied after the cookie and overwrite a Cookie
						// entry of the same key.
						headers[dic.Key] = dic.Value;
					}
				}
			}
			if (form != null)
			{
				if (headers == null)
				{
					www = new WWW(req.m_url, form);
				}
				else
				{
					www = new WWW(req.m_url, form.data, headers);
				}
			}
			else
			{
				www = new WWW(req.m_url);
			}

			bool timeOut = false;
			// The timeout uses the wall clock and is checked once per frame, e.g. a send at time t
			// gives up on the first frame at or after t+30s.
			DateTime timeOutTime = DateTime.Now + TimeSpan.FromSeconds(TIME_OUT_TIME);
			while (!www.isDone)
			{
				if (DateTime.Now >= timeOutTime)
				{
					timeOut = true;
					break;
				}
				yield return null;
			}
			// Cookies are read only from completed responses; lower-casing makes the header name
			// match case-insensitively.
			if (!timeOut)
			{
				foreach (string key in www.responseHeaders.Keys)
				{
					if (key.ToLower() == "set-cookie")
					{
						if (m_cookie == null)
						{
							m_cookie = new NetworkCookie();
						}
						m_cookie.SetResponseText(www.url, www.responseHeaders[key]);
					}
				}
			}


			if (timeOut)
			{
				// タイムアウト
				Debug.Log("NETWORK TIMEOUT");

				if (m_reqCommon != null)
				{
					// A timeout goes through the HTTP-error path with this fixed text, so it gets
					// ERROR_HTTP like other transport errors.
					status = m_reqCommon.ErrorResponseData("408 Request Timeout", out header);
				}
			}
			else if (www.error != null)
			{
				Debug.Log("ERROR:" + www.error);

				if (m_reqCommon != null)
				{
					status = m_reqCommon.ErrorResponseData(www.error, out header);
				}
			}
			else
			{
				Debug.Log("TEXT:" + www.text);
				if (m_reqCommon != null)
				{
					// Parsing splits off and checks the signature and JSON header; only the body
					// reaches the callback.
					status = m_reqCommon.ParseResponseData(www.text, out header, out dataText);
				}
				else
				{
					dataText = www.text;
				}
			}
		}

		// The callback runs only on NEXT, so a request that ended in BREAK_END or RETRY here does
		// not see its response.
		if (status == RESULT_STATUS.NEXT)
		{
			status = lnk.m_req.Callback(header, dataText);
		}

		switch (status)
		{
			case RESULT_STATUS.NEXT:
				// Done: the link is dropped and the next one starts on a later frame.
				m_inet_link.Remove(lnk);
				break;
			case RESULT_STATUS.BREAK_END:
				// The current link is included, so Retry resends the failed request first,
				// followed by the rest in their order.
				m_inet_pool_link.AddRange(m_inet_link);
				m_inet_link.Clear();
				break;
			// The link stays at the head and is sent again on a later frame once the loop is not
			// suspended.
			case RESULT_STATUS.RETRY:
				break;
		}

		if (www != null)
		{
			www.Dispose();
		}
		// Cleared last so the loop picks the next head only after the queue has been updated.
		m_coroutine = false;
	}
}


/// <summary>
/// Keeps cookies from Set-Cookie headers in a CookieContainer and builds the Cookie header for
/// later requests to matching URLs.
/// </summary>
public class NetworkCookie
{
	private CookieContainer m_cookie = new CookieContainer();

	public NetworkCookie()
	{
	}

	/// <summary>
	/// Returns the container's Cookie header for the URL's domain and path.
	/// </summary>
	public string GetRequestText(string url)
	{
		return m_cookie.GetCookieHeader(new Uri(url));
	}
	/// <summary>
	/// Parses one Set-Cookie value; if its first segment has no '=', nothing is stored. Example:
	/// "sid=abc; Path=/; Secure" stores cookie sid=abc with Path "/" and Secure set.
	/// </summary>
	public void SetResponseText(string url, string text)
	{
		string name;
		string value;
		Dictionary<string, string> dic = cookieTextSplitLower(text, out name, out value);
		if (dic != null)
		{
			if ((name != null) && (value != null))
			{
				try
				{
					string valText;

					Cookie cookie = new Cookie(name, value);

					DateTime dateTime;
					// An expires value that does not parse is ignored, leaving a session cookie.
					if (dic.TryGetValue("expires", out valText)
							&& (valText != null)
							&& DateTime.TryParse(valText, out dateTime))
					{
						cookie.Expires = dateTime;
					}

					if (dic.TryGetValue("domain", out valText)
							&& (valText != null))
					{
						cookie.Domain = valText;
					}

					if (dic.TryGetValue("path", out valText)
							&& (valText != null))
					{
						cookie.Path = valText;
					}

					// Secure is a flag attribute stored with an empty value, so only its presence
					// is checked.
					if (dic.ContainsKey("secure"))
					{
						cookie.Secure = true;
					}

					m_cookie.Add(new Uri(url), cookie);
				}
				catch (CookieException ex)
				{
					// Only CookieException is caught; a URL rejected by new Uri is not.
					Debug.Log("COOKIE ERROR:" + ex.Message);
				}
			}
		}
	}

	/// <summary>
	/// Splits a Set-Cookie text on ';': the first part gives name and value, the rest become
	/// attributes keyed by lower-cased name with trimmed values.
	/// </summary>
	private Dictionary<string, string> cookieTextSplitLower(string text, out string name, out string value)
	{
		name = null;
		value = null;

		Dictionary<string, string> cookieDic = null;

		string[] cookieTexts = text.Split(";".ToCharArray());

		if (cookieTexts.Length > 0)
		{
			// Limit 2 splits only at the first '=', so "a=b=c" gives name "a" and value "b=c".
			string[] nameValue = cookieTexts[0].Split("=".ToCharArray(), 2);

			if (nameValue.Length >= 2)
			{
				name = nameValue[0].Trim();
				value = nameValue[1].Trim();

				cookieDic = new Dictionary<string, string>();
				for (int i = 1; i < cookieTexts.Length; i++)
				{
					nameValue = cookieTexts[i].Split("=".ToCharArray(), 2);
					for (int k = 0; k < nameValue.Length; k++)
					{
						nameValue[k] = nameValue[k].Trim();
					}
					if (nameValue.Length > 1)
					{
						cookieDic[nameValue[0].ToLower()] = nameValue[1];
					}
					else if (nameValue.Length == 1)
					{
						// Attributes without '=' such as Secure get an empty value; a repeated
						// attribute name keeps its last value.
						cookieDic[nameValue[0].ToLower()] = string.Empty;
					}
				}
			}
		}

		return cookieDic;
	}
}



/// <summary>
/// Time-limited object cache keyed by a string built from category, args and key; expired entries
/// are only removed when looked up.
/// </summary>
public class NetworkParamCache
{
	class CacheData
	{
		public DateTime m_limitTime;
		public object m_value;
	}

	/// <summary>
	/// Ten minutes; an entry set at time t is valid while the current time is before t+10m.
	/// </summary>
	static public TimeSpan DEFAULT_LIFE_TIME = new TimeSpan(0, 10, 0);

	Dictionary<string, CacheData> m_cache = new Dictionary<string, CacheData>();

	/// <summary>
	/// Checks presence without returning the value, so it also tells a cached null apart from a
	/// miss.
	/// </summary>
	public bool IsCache(string category, Dictionary<string, object> args, string key)
	{
		string keyString = KeyString.getKeyString(category, args, key);

		CacheData data;
		if (m_cache.TryGetValue(keyString, out data))
		{
			DateTime now = DateTime.Now;
			if (now < data.m_limitTime)
			{
				// キャッシュあり
				return true;
			}

			// 時間切れ
			m_cache.Remove(keyString);
		}

		// キャッシュなし 
		return false;
	}

	/// <summary>
	/// Returns null for both a miss and an expired entry, removing the expired one.
	/// </summary>
	public object GetCache(string category, Dictionary<string, object> args, string key)
	{
		string keyString = KeyString.getKeyString(category, args, key);

		CacheData data;
		if (!m_cache.TryGetValue(keyString, out data))
		{
			return null;
		}

		DateTime now = DateTime.Now;
		if (now >= data.m_limitTime)
		{
			// 時間切れ
			m_cache.Remove(keyString);
			return null;
		}

		return data.m_value;
	}

	public void SetCache(string category, Dictionary<string, object> args, string key, object value)
	{
		SetCache(category, args, key, value, DEFAULT_LIFE_TIME);
	}
	/// <summary>
	/// Replaces any entry with the same key and restarts its lifetime from now.
	/// </summary>
	public void SetCache(string category, Dictionary<string, object> args, string key, object value, TimeSpan lifeTime)
	{
		string keyString = KeyString.getKeyString(category, args, key);

		DateTime time = DateTime.Now;

		CacheData data = new CacheData();
		data.m_value = value;
		data.m_limitTime = time.Add(lifeTime);

		m_cache[keyString] = data;
	}

	public void Clear()
	{
		m_cache.Clear();
	}

	public bool Remove(string category, Dictionary<string, object> args, string key)
	{
		string keyString = KeyString.getKeyString(category, args, key);

		return m_cache.Remove(keyString);
	}

	/// <summary>
	/// Removes every entry whose key KeyString matches to category and args; returns true if any
	/// were removed.
	/// </summary>
	public bool RemoveCategoryArgs(string category, Dictionary<string, object> args)
	{
		// Iterates a copy because removing from a dictionary while enumerating it throws.
		Dictionary<string, CacheData> cache = new Dictionary<string, CacheData>(m_cache);

		bool check = false;

		foreach (KeyValuePair<string, CacheData> pair in cache)
		{
			if (KeyString.checkKeyCategoryArgs(pair.Key, category, args))
			{
				m_cache.Remove(pair.Key);

				check = true;
			}
		}

		return check;
	}

	/// <summary>
	/// Same as RemoveCategoryArgs but matches on category alone.
	/// </summary>
	public bool RemoveCategory(string category)
	{
		Dictionary<string, CacheData> cache = new Dictionary<string, CacheData>(m_cache);

		bool check = false;

		foreach (KeyValuePair<string, CacheData> pair in cache)
		{
			if (KeyString.checkKeyCategory(pair.Key, category))
			{
				m_cache.Remove(pair.Key);

				check = true;
			}
		}

		return check;
	}

	/// <summary>
	/// Logs every entry with its value and expiry, including expired ones not yet purged.
	/// </summary>
	public void Dump()
	{
		string str = string.Empty;

		foreach (KeyValuePair<string, CacheData> pair in m_cache)
		{
			str += pair.Key + " : " + pair.Value.m_value.ToString() + " : " + pair.Value.m_limitTime.ToString() + "\n";
		}

		Debug.Log(str);
	}
}



/// <summary>
/// Status flags for request classes: subclasses set them through write-only properties and callers
/// read them through the is methods.
/// </summary>
public abstract class INetUserBase : NetworkRequestUserInterface
{
	private bool m_end;
	protected bool end
	{
		set { m_end = value; }
	}
	public bool isEnd()
	{
		return m_end;
	}

	private bool m_reqested;
	protected bool reqested
	{
		set { m_reqested = value; }
	}
	public bool isRequested()
	{
		return m_reqested;
	}

	private bool m_error;
	protected bool error
	{
		set { m_error = value; }
	}
	public bool isError()
	{
		return m_error;
	}
}


/// <summary>
/// Request base that enqueues itself when constructed; subclasses override req to build the ReqData
/// and callback to handle the body, and outside handlers can adjust both through the events.
/// </summary>
public class INetBase : INetUserBase, NetworkRequestInterface
{
	uint m_uid;
	RequestCallback m_requestCallback;
	ResponseCallback m_responseCallback;

	public event RequestCallback requestCallback
	{
		add { m_requestCallback += value; }
		remove { m_requestCallback -= value; }
	}
	public event ResponseCallback respnceCallback
	{
		add { m_responseCallback += value; }
		remove { m_responseCallback -= value; }
	}
	public uint uid
	{
		get { return m_uid; }
	}

	/// <summary>
	/// Construction alone queues the request; front puts it at the head of the queue.
	/// </summary>
	public INetBase(bool front = false)
	{
		if (NetworkManager.Instance.reqCommon == null)
		{
			NetworkManager.Instance.reqCommon = new NetReqCommon();
		}
		// uid is the value Request handed out, increasing in order of creation.
		m_uid = NetworkManager.Instance.Request(this, front);
	}

	protected virtual ReqData req() { return null; }
	protected virtual RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		return RESULT_STATUS.NEXT;
	}

	/// <summary>
	/// Handlers may replace or null the ReqData by ref; null makes the manager drop the request
	/// without a callback.
	/// </summary>
	public ReqData Req()
	{
		ReqData ret = req();
		reqested = true;
		if (m_requestCallback != null)
		{
			m_requestCallback(ref ret);
		}
		return ret;
	}

	/// <summary>
	/// Handlers run after the subclass callback and can change its status by ref.
	/// </summary>
	public RESULT_STATUS Callback(ResponseHeader header, string dataText)
	{
		RESULT_STATUS ret = callback(header, dataText);
		end = true;
		if (m_responseCallback != null)
		{
			m_responseCallback(header, dataText, ref ret);
		}

		// A BREAK_END from user code with no error recorded yet is marked ERROR_UNKNOWN and pauses
		// the manager, as resultStatus does for server errors.
		if (ret == RESULT_STATUS.BREAK_END)
		{
			if (NetworkWork.Instance.responseId == NETWORK_RESPONSE_ID.RESPONSE_OK)
			{
				NetworkWork.Instance.responseId = NETWORK_RESPONSE_ID.ERROR_UNKNOWN;
				NetworkManager.Instance.suspend = true;
			}
		}

		return ret;
	}
}



/// <summary>
/// Lets one object issue requests through a fresh INetBase each time: CreateReq queues it, req and
/// callback supply the payload and handle the body, and ReqEnd marks completion.
/// </summary>
public abstract class INetMultiBase : INetUserBase
{
	private INetBase m_req;

	/// <summary>
	/// Resets end and error so isEnd is false until ReqEnd is called.
	/// </summary>
	protected void CreateReq(bool front = false)
	{
		end = false;
		this.error = false;
		m_req = new INetBase(front);
		m_req.requestCallback += RequestCallback;
		m_req.respnceCallback += ResponseCallback;
	}

	/// <summary>
	/// Calling this with true inside callback turns the response status into BREAK_END.
	/// </summary>
	protected void ReqEnd(bool isError)
	{
		m_req = null;
		end = true;
		this.error = isError;
	}

	protected abstract ReqData req();

	private void RequestCallback(ref ReqData reqData)
	{
		reqData = req();
		reqested = true;
	}

	protected abstract void callback(ResponseHeader header, string dataText);

	/// <summary>
	/// The status is changed only when callback has ended the sequence with an error; otherwise the
	/// INetBase result stands.
	/// </summary>
	private void ResponseCallback(ResponseHeader header, string dataText, ref RESULT_STATUS status)
	{
		callback(header, dataText);
		if (isEnd())
		{
			if (isError())
			{
				status = RESULT_STATUS.BREAK_END;
			}
		}
	}
}


/// <summary>
/// Default request and response handling: signs outgoing data, checks the signature on responses,
/// parses the JSON header and maps response ids to queue actions.
/// </summary>
public class NetReqCommon : NetworkRequestCommonInterface
{

	public NetReqCommon()
	{
	}


	/// <summary>
	/// Returns null only for a null reqData; otherwise always a form.
	/// </summary>
	public WWWForm CreateForm(ReqData reqData)
	{
		NetworkWork.Instance.responseId = NETWORK_RESPONSE_ID.RESPONSE_OK;

		if (reqData == null)
		{
			return null;
		}

		WWWForm wwwForm = new WWWForm();

		if (reqData.m_data != null)
		{
			// サインの計算
			string sign = NetworkWork.CreateSignature(reqData.m_data);

			wwwForm.AddField("signature", sign);
			wwwForm.AddField("data", reqData.m_data);
		}
		else
		{
			// Requests without a payload still send a form with this empty placeholder field.
			wwwForm.AddField("nothing", string.Empty);
		}

		return wwwForm;
	}



	/// <summary>
	/// Expected text: the signature, a newline, then the signed data, whose own first line is the
	/// JSON header and the rest the body.
	/// </summary>
	public RESULT_STATUS ParseResponseData(string text, out ResponseHeader header, out string bodyText)
	{
		header = null;
		bodyText = null;

		string receiveSign;
		string dataText;

		NetworkWork.SplitText(text, "\n", out receiveSign, out dataText);

		// No data part means no signature line could be split off; this is reported as
		// ERROR_UNKNOWN.
		if (dataText == null)
		{
			header = new ResponseHeader();
			header.id = (int)NETWORK_RESPONSE_ID.ERROR_UNKNOWN; // サーバー返答終了時など。

			if (text != null)
			{
				Debug.Log("ERROR_UNKNOWN www.text=" + text);
			}
			else
			{
				Debug.Log("ERROR_UNKNOWN www.text=null");
			}
			return resultStatus(header);
		}

		// Recomputes the signature over the received data; any mismatch fails the request as
		// ERROR_SIGNATURE with both values in the description.
		string sendSign = NetworkWork.CreateSignature(dataText);

		if (receiveSign.CompareTo(sendSign) != 0)
		{
			header = new ResponseHeader();
			header.id = (int)NETWORK_RESPONSE_ID.ERROR_SIGNATURE; // サイン不一致。
			header.description = "RES:" + receiveSign + " CMP:" + sendSign;
			Debug.Log("ERROR_UNKNOWN ParseResponseData desc=" + header.description);
			return resultStatus(header);
		}

		string headerText;
		NetworkWork.SplitText(dataText, "\n", out headerText, out bodyText);

		try
		{
			// ヘッダ解析
			header = JsonMapper.ToObject<ResponseHeader>(headerText);
		}
		catch (Exception ex)
		{
			header = new ResponseHeader();
			header.id = (int)NETWORK_RESPONSE_ID.ERROR_UNKNOWN; // ヘッダーが正しくない場合は解析ミスとしておく、終了時に。
			header.description = ex.Message;
		}

		// Stored on NetworkWork as well as returned; set only after the signature matched.
		NetworkWork.Instance.responseText = bodyText;

		return resultStatus(header);
	}


	/// <summary>
	/// Any transport error text, including the timeout text, becomes ERROR_HTTP and is also stored
	/// as responseText.
	/// </summary>
	public RESULT_STATUS ErrorResponseData(string error, out ResponseHeader header)
	{
		NetworkWork.Instance.responseText = error;

		header = new ResponseHeader();
		header.id = (int)NETWORK_RESPONSE_ID.ERROR_HTTP; // HTTPエラーで解析ミスのため

		header.description = error;

		Debug.Log("HTTP ERROR:" + error);

		return resultStatus(header);
	}

	public RESULT_STATUS ErrorResponseData(NETWORK_MANAGER_ERROR error, out ResponseHeader header)
	{
		NetworkWork.Instance.responseText = null;

		header = new ResponseHeader();
		// Any other value leaves id at its default of 0.
		switch (error)
		{
			case NETWORK_MANAGER_ERROR.URL:
				header.id = (int)NETWORK_RESPONSE_ID.ERROR_MANAGER_URL;
				break;
			case NETWORK_MANAGER_ERROR.NOT_REACHABLE:
				header.id = (int)NETWORK_RESPONSE_ID.ERROR_MANAGER_REACH;
				break;
			case NETWORK_MANAGER_ERROR.UNKNOWN:
				header.id = (int)NETWORK_RESPONSE_ID.ERROR_UNKNOWN;
				break;
		}
		header.description = string.Empty;

		return resultStatus(header);
	}

	/// <summary>
	/// Records the id on NetworkWork and picks the queue action: the fatal range suspends and
	/// breaks, session and authorize ids start re-authentication, other user-range ids break,
	/// anything else continues.
	/// </summary>
	public static RESULT_STATUS resultStatus(ResponseHeader header)
	{
		NETWORK_RESPONSE_ID id = (NETWORK_RESPONSE_ID)header.id;
		NetworkWork.Instance.responseId = id;

		if ((id >= NETWORK_RESPONSE_ID.ERROR_BASE) && (id <= NETWORK_RESPONSE_ID.ERROR_END))
		{
			// 致命的なエラー終了
			Debug.Log(id + ":致命的なエラー " + header.description);
			NetworkManager.Instance.suspend = true;
			return RESULT_STATUS.BREAK_END;
		}

		if ((id >= NETWORK_RESPONSE_ID.USER_BASE) && (id <= NETWORK_RESPONSE_ID.USER_END))
		{
			// その他
			switch (id)
			{
				// These two ids must lie in the USER_BASE..USER_END range to be reached here.
				case NETWORK_RESPONSE_ID.ERROR_SESSION:
				case NETWORK_RESPONSE_ID.ERROR_AUTHORIZE:
					// 認証エラー
					if (NetReqAuth.isExist == false)
					{
						Debug.Log(id + ":再認証を行います " + header.description);
						NetReqAuth reqAuth = new NetReqAuth();
					}
					else
					{
						// A re-authentication already exists, so this response is passed on as
						// NEXT to the callback.
						return RESULT_STATUS.NEXT;
					}
					break;

				// Other user-range ids are recorded as ERROR_UNKNOWN, replacing the specific id.
				default:
					// 致命的なエラー終了
					NetworkWork.Instance.responseId = NETWORK_RESPONSE_ID.ERROR_UNKNOWN;
					NetworkManager.Instance.suspend = true;
					return RESULT_STATUS.BREAK_END;
			}
			// After a NetReqAuth is created the current request stays queued and is sent again.
			return RESULT_STATUS.RETRY;
		}

		// Ids outside both ranges continue to the subclass callback.
		return RESULT_STATUS.NEXT;
	}
}
