/*
 * Batches query calls into one RC4-encrypted request to the ACCESS URL and keeps returned table
 * values in a static cache shared by all instances. m_accessTable holds one entry per index: a
 * name string added by request(), or an AccessTable added by beginTable(). For a table the order
 * is beginTable, then setTableArg and getRequest, then endTable. That builds the body entry for
 * the index unless every get was already answered from the cache. callback() writes replies into
 * m_resultTable under the same keys the getResult methods read. ShareNetReqParam hands out the
 * most recently constructed instance until its req() runs, so callers can add to a batch that has
 * not been sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetReqParam : INetBase
{
	/// <summary>
	/// Collects, for one table, the identifying args, the values to set and the names to fetch. Its
	/// index matches its position in m_accessTable.
	/// </summary>
	private class AccessTable {
		private string m_tableName;
		private Dictionary<string, object> m_args;
		private Dictionary<string, object> m_setTable;
		private HashSet<string> m_getTable;
		private int m_index;

		public AccessTable(string name, int index)
		{
			m_tableName = name;
			m_args = new Dictionary<string, object>();
			m_setTable = new Dictionary<string, object>();
			m_getTable = new HashSet<string>();
			m_index = index;
		}

		public string tableName { get { return m_tableName; } }
		/// <summary>
		/// Args alone do not count; at least one queued set or get is needed for endTable to send
		/// anything.
		/// </summary>
		public bool isParam { get { if (m_setTable.Count > 0) return true; if (m_getTable.Count > 0) return true; return false; } }
		public Dictionary<string, object> args { get { return m_args; } }
		public int index { get { return m_index; } }

		/// <summary>
		/// The first value given for a name wins; a duplicate returns false and leaves the stored
		/// value unchanged.
		/// </summary>
		public bool AddArg(string name, object value) { if (m_args.ContainsKey(name)) return false; m_args[name] = value; return true; }
		/// <summary>
		/// HashSet.Add returns false when the name is already queued.
		/// </summary>
		public bool GetRequest(string paramName) { return m_getTable.Add(paramName); }

		public string GetReqName() { return m_tableName; }
		public JsonTable GetArgs() {
			JsonTable result = new JsonTable(FUNC_TYPE_ARG_NAME, FUNC_TYPE_ACCESSOR);
			foreach (KeyValuePair<string, object> item in m_args) {
				result.SetValue(item.Key, item.Value);
			}
			if (m_setTable.Count >= 0)
				result.SetValue(FUNC_SET_ARG_NAME, GetJsonSets());
			if (m_getTable.Count >= 0)
				result.SetValue(FUNC_GET_ARG_NAME, GetJsonGets());
			return result;
		}
		private JsonTable GetJsonSets()
		{
			JsonTable table = new JsonTable();
			foreach (KeyValuePair<string, object> item in m_setTable) {
				table.SetValue(item.Key, item.Value);
			}
			return table;
		}
		private JsonTable GetJsonGets()
		{
			JsonTable table = new JsonTable();
			foreach (string item in m_getTable) {
				table.SetValue(item, 0);
			}
			return table;
		}
	}

	const int FUNC_TYPE_NONE = 0;
	const int FUNC_TYPE_ACCESSOR = 1;
	
	/// <summary>
	/// Protocol keys start with '@'. In replies, top-level '@' keys are commands, and '@' parameter
	/// names are stored as results but never cached.
	/// </summary>
	const string FUNC_NAME_ARG_NAME = "@name";
	const string FUNC_TYPE_ARG_NAME = "@type";
	const string FUNC_SET_ARG_NAME = "@set";
	const string FUNC_GET_ARG_NAME = "@get";
	
	const string FUNC_RETURN = "@ret";
	const string FUNC_GET_RETURN = "@ret_get";
	const string FUNC_SET_RETURN = "@ret_set";
	const string FUNC_RETURN_DATA = "@data";

	// クライアントキャッシュ削除コマンド：args
	const string FUNC_REMOVE_APP_CACHE_ARGS = "@args";
	// クライアントキャッシュ削除コマンド：keys
	const string FUNC_REMOVE_APP_CACHE_KEYS = "@keys";
	// クライアントキャッシュ削除コマンド
	const string FUNC_REMOVE_APP_CACHE = "@rmc";
	
	/// <summary>
	/// The m_request table.
	/// Access table
	/// </summary>
	private JsonTable m_requestTable;

	/// <summary>
	/// The m_result table.
	/// </summary>
	private JsonTable m_resultTable;

	/// <summary>
	/// The m_access table.
	/// </summary>
	private ArrayList m_accessTable;

	/// <summary>
	/// The m_before request object.
	/// </summary>
	private static NetReqParam m_beforeRequestObj;

	/// <summary>
	/// Makes a new instance on NetworkRequest.
	/// </summary>
	/// @param none
	public NetReqParam() : base(false)
	{
		// The newest instance becomes the shared pending batch. The cache is created once and
		// outlives every instance until it is cleared.
		m_beforeRequestObj = this;

		m_requestTable = new JsonTable();
		m_resultTable = new JsonTable();
		m_accessTable = new ArrayList();
		if (m_cache == null) {
			m_cache = new NetworkParamCache();
		}
	}

	/// <summary>
	/// The m_args list.
	/// </summary>
	Dictionary<string, Dictionary<string, object>> m_argsList;
	
	//-----
	//Cacheに使用するスタティックなオブジェクト郡
	//-----
	static NetworkParamCache m_cache;
	/// <summary>
	/// Each cache helper does nothing while no instance has created the cache yet.
	/// </summary>
	public static void ClearCache() { if(m_cache != null) m_cache.Clear(); }
	public static void RemoveCache(string table, Dictionary<string, object> args, string name) { if(m_cache != null) m_cache.Remove(table, args, name); }
	public static void RemoveCache(string table, Dictionary<string, object> args) { if(m_cache != null) m_cache.RemoveCategoryArgs(table, args); }
	public static void RemoveCache(string table) { if(m_cache != null) m_cache.RemoveCategory(table); }

	public static void DumpCache() { if (m_cache != null) m_cache.Dump(); }

	
	//-----
	/// <summary>
	/// Shares the net req param.
	/// </summary>
	/// <returns>The net req param.</returns>
	/// @param none
	/// @return Instance
	//-----
	public static NetReqParam ShareNetReqParam()
	{
		// Reuses the pending unsent batch if there is one; otherwise starts a new instance, which
		// then becomes the shared one.
		if (m_beforeRequestObj != null)
			return m_beforeRequestObj;
		else
			return new NetReqParam();
	}
	
	/// <summary>
	/// Request the specified name.
	/// </summary>
	/// @param name  Name
	/// @return int
	public int request(string name) { return request(name, null); }
	public int request(string name, string argName, object argValue) { return request(name, new JsonTable(argName, argValue)); }
	/// <summary>
	/// Adds the name to m_accessTable; the returned id is its position, and getResult(id) later
	/// reads the result stored under that name.
	/// </summary>
	public int request(string name, JsonTable args) { return requestLocal(name, args, -1); }

	/// <summary>
	/// Begins the table.
	/// </summary>
	/// <returns>The table.</returns>
	/// <param name="tableName">Table name.</param>
	/// @return int
	public int beginTable(string tableName)
	{
		// Only reserves an index; nothing enters m_requestTable until endTable.
		int res = m_accessTable.Count;
		m_accessTable.Add(new AccessTable(tableName, res));
		return res;
	}

	/// <summary>
	/// Ends the table.
	/// </summary>
	/// <returns><c>true</c>, if table was ended, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public bool endTable(int id)
	{
		// Rejects ids past the end or ids that belong to a request() string entry.
		if (id >= m_accessTable.Count) return false;
		if (m_accessTable[id].GetType() != typeof(AccessTable)) return false;
		AccessTable tblData = (AccessTable)m_accessTable[id];
		// When no sets or gets remain, the index gets no body entry here; req() later fills it
		// with an empty string.
		if (tblData.isParam) {
			requestLocal(tblData.GetReqName(), tblData.GetArgs(), tblData.index);
		}
		return true;
	}

	public bool setTableArg(int id, string argName, object argParam){
		if (id >= m_accessTable.Count) return false;
		if (m_accessTable[id].GetType() != typeof(AccessTable)) return false;
		AccessTable tblData = (AccessTable)m_accessTable[id];

		return tblData.AddArg(argName, argParam);
	}

	public bool getRequest(int id, string paramName, bool force = false)
	{
		if (id >= m_accessTable.Count) return false;
		if (m_accessTable[id].GetType() != typeof(AccessTable)) return false;
		AccessTable tblData = (AccessTable)m_accessTable[id];

		// Unless forced, a cached value is copied into m_resultTable under the key callback()
		// would use, and the name is not sent. isResult(id, name) is then true before any traffic.
		if (!force) {
			object chackcache = m_cache.GetCache(tblData.tableName, tblData.args, paramName);

			if (chackcache != null) {
				m_resultTable.SetValue(KeyString.getKeyString(tblData.tableName, tblData.args, paramName), chackcache);
				return true;
			}
		}

		return tblData.GetRequest(paramName);
	}

	/// <summary>
	/// Determines whether this instance is result the specified id.
	/// </summary>
	/// <returns><c>true</c> if this instance is result the specified id; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	/// @return bool
	public bool isResult(int id) { return m_resultTable.IsKey(getResultName(id)); }
	/// <summary>
	/// These read results of request() entries by their plain name; for an AccessTable id the
	/// lookup key is null.
	/// </summary>
	public T getResult<T>(int id) { return m_resultTable.GetObject<T>(getResultName(id)); }
	public bool getResultBool(int id) { return m_resultTable.GetObject<bool>(getResultName(id)); }
	public int getResultInt(int id) { return m_resultTable.GetObject<int>(getResultName(id)); }
	public double getResultDouble(int id) { return m_resultTable.GetObject<double>(getResultName(id)); }
	public string getResultString(int id) { return m_resultTable.GetObject<string>(getResultName(id)); }

	public bool isResult(int id, string name) { return m_resultTable.IsKey(getResultName(id, name)); }
	public T getResult<T>(int id, string name) { return m_resultTable.GetObject<T>(getResultName(id, name)); }
	public bool getResultBool(int id, string name) { return m_resultTable.GetObject<bool>(getResultName(id, name)); }
	public int getResultInt(int id, string name) { return m_resultTable.GetObject<int>(getResultName(id, name)); }
	public double getResultDouble(int id, string name) { return m_resultTable.GetObject<double>(getResultName(id, name)); }
	public string getResultString(int id, string name) { return m_resultTable.GetObject<string>(getResultName(id, name)); }

	public string getReturnValue(int id) { return m_resultTable.GetObject<string>(getResultName(id) + FUNC_RETURN); }
	public bool getTableGetReturnValue(int id) { return getResultBool(id, FUNC_GET_RETURN); }
	
	/// <summary>
	/// Makes a new instance on NetworkRequest.
	/// </summary>
	/// @param none
	/// @return Instance
	protected override ReqData req()
	{
		// Detaching on send makes later ShareNetReqParam calls start a fresh batch instead of
		// adding to one already in flight.
		if (m_beforeRequestObj == this) m_beforeRequestObj = null;

		//送る必要がなければ通信しない
		if (m_requestTable.Empty) {
			Debug.Log("NetReqParam:通信の必要がないので終了します");
			end = true;
			return null;
		}

		NetworkWork work = NetworkWork.Instance;

		// Fills every index that has no body entry with an empty string. For example, with three
		// entries where index 1 was a fully cached table, key 1 is sent as "".
		if (m_requestTable.Count < m_accessTable.Count) {
			for (int i = 0; i < m_accessTable.Count; ++i) {
				if (!m_requestTable.IsKey(i)) m_requestTable.SetValue(i, string.Empty);
			}
		}

		string paramsString = m_requestTable.CreateJsonText(true);
		Debug.Log(paramsString);
		paramsString = work.EncryptRc4Text( paramsString ) ;

		return new ReqData(){ m_url = work.GetUrl(NETWORK_URL.ACCESS), m_data = paramsString};
	}

	/// <summary>
	/// Callback the specified header and dataText.
	/// </summary>
	/// <param name="header">Header.</param>
	/// <param name="dataText">Data text.</param>
	/// @param data  Data
	/// @param text   Text
	/// @return result status
	protected override RESULT_STATUS callback( ResponseHeader header, string dataText )
	{
		// Any non-null body is processed and gives NEXT, whatever header.id is; a null body gives
		// BREAK_END.
		if (dataText != null) {
			NetworkWork work=NetworkWork.Instance;
			string dataTextDec=work.DecryptRc4Text(dataText);
			Debug.Log(dataTextDec);
			JsonTable subtable = new JsonTable(dataTextDec);
			foreach (KeyValuePair<string, object> item in subtable) {
				if (item.Key[0] != '@') {
					//クエリ結果
					int index = 0;
					// Keys that are not numbers, or that fall outside m_accessTable, are ignored.
					if (!int.TryParse(item.Key, out index)) continue;
					if (index < 0 || index >= m_accessTable.Count) continue;

					if (m_accessTable[index].GetType() == typeof(AccessTable)) {
						AccessTable tmpAccess = (AccessTable)m_accessTable[index];
						JsonTable accessTable = new JsonTable(item.Value);
						foreach (KeyValuePair<string, object> tmp in accessTable) {
							string paramName = tmp.Key;
							// Every returned parameter becomes readable through getResult(id,
							// name); only names without a leading '@' go into the cache.
							m_resultTable.SetValue(KeyString.getKeyString(tmpAccess.GetReqName(), tmpAccess.args, paramName), tmp.Value);
							//こっからキャッシュ
							if (paramName[0] != '@') {
								m_cache.SetCache(tmpAccess.GetReqName(), tmpAccess.args, paramName, tmp.Value);
							}
						}
					} else {
						// For a request() entry, "@ret" is stored under the name plus "@ret", and
						// "@data" is stored under the name itself.
						string res = (string)m_accessTable[index];
						JsonTable funcTable = new JsonTable(item.Value);
						if (funcTable.IsKey(FUNC_RETURN)) {
							m_resultTable.SetValue(res + FUNC_RETURN, funcTable.GetValue(FUNC_RETURN));
						}
						if (funcTable.IsKey(FUNC_RETURN_DATA)) {
							m_resultTable.SetValue(res, funcTable.GetValue(FUNC_RETURN_DATA));
						}
					}
				} else {
					//コマンド系の命令
					if (item.Key == FUNC_REMOVE_APP_CACHE) {
						//キャッシュ削除コマンド
						JsonTable removeTables = new JsonTable(item.Value);
						// Each key is a table name. Without "@args" the whole table is dropped
						// from the cache; with "@args" but no "@keys", every entry for those args
						// is dropped; otherwise only the listed key names are dropped.
						foreach (KeyValuePair<string, object> tmp in removeTables) {
							string tmpTable = tmp.Key;
							JsonTable removeOps = new JsonTable(tmp.Value);
							if (!removeOps.IsKey(FUNC_REMOVE_APP_CACHE_ARGS)) {
								//CacheのTable以下すべて削除
								RemoveCache(tmpTable);
							} else {
								JsonTable removeArgss = new JsonTable(removeOps.GetValue(FUNC_REMOVE_APP_CACHE_ARGS));
								Dictionary<string, object> tmpArgs = removeArgss.ConvertObject<Dictionary<string, object>>();
								if (!removeOps.IsKey(FUNC_REMOVE_APP_CACHE_KEYS)) {
									RemoveCache(tmpTable, tmpArgs);
								} else {
									JsonTable removeKeys = new JsonTable(removeOps.GetValue(FUNC_REMOVE_APP_CACHE_KEYS));
									foreach (KeyValuePair<string, object> removeTmps in removeKeys) {
										RemoveCache(tmpTable, tmpArgs, removeTmps.Key);
									}
								}
							}
						}
					}
				}
			}
			return RESULT_STATUS.NEXT;
		}
		return RESULT_STATUS.BREAK_END;
	}

	private int requestLocal(string name, JsonTable args, int reqIndex)
	{
		if (reqIndex < 0) {
			reqIndex = m_accessTable.Count;
			m_accessTable.Add(name);
		}

		if (args == null) {
			args = new JsonTable(FUNC_NAME_ARG_NAME, name);
		} else {
			args.SetValue(FUNC_NAME_ARG_NAME, name);
		}

		m_requestTable.SetValue(reqIndex, args);

		return reqIndex;
	}

	/// <summary>
	/// Returns null for ids past the end or for table entries.
	/// </summary>
	private string getResultName(int id)
	{
		if (id >= m_accessTable.Count) return null;
		object item = m_accessTable[id];
		if (item.GetType() != typeof(string)) return null;
		return (string)item;
	}

	/// <summary>
	/// Returns null unless the id is a table entry; otherwise it returns the same key that
	/// callback() and the cache use.
	/// </summary>
	private string getResultName(int id, string key)
	{
		if (id >= m_accessTable.Count) return null;
		if (m_accessTable[id].GetType() != typeof(AccessTable)) return null;
		AccessTable tmp = (AccessTable)m_accessTable[id];
		return KeyString.getKeyString(tmp.GetReqName(), tmp.args, key);
	}
}
