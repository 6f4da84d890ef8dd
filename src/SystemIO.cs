/*
 * Loads game resources and downloads update files into the local cache, driven by coroutines on a
 * persistent MonoBehaviour. Each load is registered by path as a reference-counted entry with a
 * UniqueID, then queued and processed by resourceLoad within half a frame's time budget. Each
 * entry is read from a local file, a bound CPK archive, or the download URL, depending on its
 * location and whether the binder can see the file. Callers poll GetRequestPhase until OPEN, read
 * the result through a typed getter, and call Release, which schedules an asset unload in
 * LateUpdate. Downloads run separately through DownloadStart, writing each file plus a ".v" marker
 * holding its check id so later loads can tell stale data apart.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System;
using UnityEngine;

public class SystemIO : MonoBehaviour {

	//--publicメソッド----------------------------------

	// static
	public static string GetDataFolder ()
	{
		return NetworkWork.Instance.GetUrl(NETWORK_URL.DOWNLOAD);
	}

	public static string GetCacheFolder ()
	{
		return Application.temporaryCachePath;
	}

	public static string GetAssetBundleURL ()
	{
		return GetDataFolder();
	}

	/// <summary>
	/// Joins a relative path onto the cache folder with "/", e.g. "UI/Title" becomes
	/// temporaryCachePath + "/UI/Title".
	/// </summary>
	public static string GetCachePath (string filePath)
	{
		return GetCacheFolder() + "/" + filePath;
	}

	public static UnityEngine.Object ResourceLoad (string path)
	{
		return Resources.Load(path);
	}

	// ロケーションの取得
	public static EResourceLocation GetResidentDataLocation (string filePath)
	{
		if (ExistsResidentVertionFile(filePath))
		{
			return EResourceLocation.ASSET_LIST;
		}
		
		if (ResourcePath.IsAssetList(filePath))
		{
			CreateResidentVertionFile(filePath);
			return EResourceLocation.ASSET_LIST;
		}
		return EResourceLocation.LOCAL;
	}

	/// <summary>
	/// True only if both the cached "&lt;path&gt;.assetbundle" and the marker "&lt;path&gt;_" +
	/// NetworkWork.version exist in the cache; an I/O exception is logged and counts as false.
	/// </summary>
	public static bool ExistsResidentVertionFile (string filePath)
	{
		try {
			if (File.Exists(GetCachePath(filePath + ".assetbundle")))
			{
				if (File.Exists(GetCachePath(filePath) + "_" + NetworkWork.version))
				{
					return true;
				}
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log (e.Message);
		}

		return false;
	}

	/// <summary>
	/// Writes the version marker that ExistsResidentVertionFile checks for. It first deletes every
	/// "&lt;name&gt;_*" marker in the same folder so that only the current version remains. Returns
	/// true if any step threw, false when all succeeded.
	/// </summary>
	public static bool CreateResidentVertionFile (string filePath)
	{
	  	bool bError = false;

	  	string path = GetCachePath(filePath);
		string dirName = Path.GetDirectoryName(path);
		
		// An existing folder may hold markers for older versions; a missing folder is created so
		// the write below has somewhere to go.
		if (Directory.Exists(dirName)) {
			string fileName = Path.GetFileName(path); 
			
			try {
			  foreach (var file in Directory.GetFiles(dirName, fileName + "_*"))
			  {
			    File.Delete (file);
			  }
			}
			catch (Exception e) {
				UnityEngine.Debug.Log (e.Message);
				bError = true;
			}
		}
		else
		{
			try {
				Directory.CreateDirectory(dirName);
			} 
			catch (Exception e)
			{
				UnityEngine.Debug.Log (e.Message);
				bError = true;
			}
		}
			
		try {
			File.WriteAllText(path + "_" + NetworkWork.version, NetworkWork.version);
		}
		catch (Exception e) {
			UnityEngine.Debug.Log (e.Message);
			bError = true;
		}
		
		return bError;
	}

	public static void DeleteDirectory (string dirPath)
	{
		if (Directory.Exists(dirPath)) { DeleteDirectory(new DirectoryInfo(dirPath)); }
	}

	/// <summary>
	/// Recursive delete that first clears read-only flags on files and on the folder itself, since
	/// Delete(true) may refuse read-only entries.
	/// </summary>
	public static void DeleteDirectory (DirectoryInfo dirInfo)
	{   // 属性、削除対象のフォルダを探索
		foreach (FileInfo fileInfo in dirInfo.GetFiles())
		{	fileInfo.Attributes = (fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly ? FileAttributes.Normal : fileInfo.Attributes; }

		foreach (DirectoryInfo _dirInfo in dirInfo.GetDirectories())
		{	DeleteDirectory(_dirInfo);	}

		// 対象のフォルダ削除処理を実行
		dirInfo.Attributes = (dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly ? FileAttributes.Directory : dirInfo.Attributes;
		dirInfo.Delete(true); 
	}

	/// <summary>
	/// Removes the extracted content folders under the cache and the root-level "Asset*.v" marker
	/// files, which forces those files to be downloaded again. The first exception is logged and
	/// skips the remaining deletions.
	/// </summary>
	public static void DeleteNoCpkData ()
	{
		try {
			//最終的に展開されるディレクトリ
			string dir = GetCacheFolder();
	
			DeleteDirectory(dir + "/2DChara"  );
			DeleteDirectory(dir + "/3DChara"  );
			DeleteDirectory(dir + "/3DMap"    );
			DeleteDirectory(dir + "/Effect"   );
			DeleteDirectory(dir + "/LightBgParam");
			DeleteDirectory(dir + "/Message"  );
			DeleteDirectory(dir + "/Res"      );
			DeleteDirectory(dir + "/Sound"    );
			DeleteDirectory(dir + "/UIData"   );
			
			//直下のdatファイルを削除
			foreach (var file in Directory.GetFiles(dir, "Asset*.v"))
			{
				File.Delete (file);
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError(e.Message);	
		}
	}

	public static string ConvWWWPath (string path)
	{
		// A leading 'h' or 'f' that does not begin the full scheme falls through to the rooted or
		// relative handling below.
		if (path[0] == 'h')
		{
			if (path.IndexOf ("http") == 0) 
			{
				return path;
			}
		}
		else if (path[0] == 'f')
		{
			if (path.IndexOf ("file:") == 0) 
			{
				return path;
			}
		}
		
		if(Path.IsPathRooted(path))
		{
			 return "file://" + path;
		}
		else
		{
			return "file://" + GetCacheFolder() + "/" + path;
		}
	}

	public static WWW LoadFileWWW (string path, bool isCache = false)
	{
		if (isCache)
		{
			if (path[0] == 'h')
			{
				if (path.IndexOf ("http") == 0) 
				{
					return WWW.LoadFromCacheOrDownload(path,1);
				}
			}
		}
		return new WWW(ConvWWWPath(path));
	}

	/// <summary>
	/// LUA files use ".bytes" and the other listed asset types use ".assetbundle"; types not
	/// listed, such as CPK and DIRECTORY, get an empty string, so their path is used as given.
	/// </summary>
	public static string GetFileTypeExtension (EResourceDataType type)
	{
		string ext = string.Empty;

		switch (type)
		{
		case EResourceDataType.ASSET_BUNDLE: 	ext = ".assetbundle";	break;
		case EResourceDataType.PREFAB: 			ext = ".assetbundle";	break;
		case EResourceDataType.LUA:				ext = ".bytes";	break;
		case EResourceDataType.TEXTURE:			ext = ".assetbundle";	break;
		case EResourceDataType.TEXT:		 	ext = ".assetbundle";	break;
		case EResourceDataType.ANIMATION_CLIP: 	ext = ".assetbundle";	break;
		case EResourceDataType.SOUND: 			ext = ".assetbundle";	break;
		default:break;
		}
		return ext;
	}

	/// <summary>
	/// Handle for a registered entry, compared by its number alone; 0 means invalid, and numbers
	/// handed out by createLoadObj start at 1.
	/// </summary>
	public struct UniqueID
	{
		public const uint UID_INVALID = 0;

		public uint m_uid;

		public UniqueID(uint uid)
		{ m_uid = uid; }

		public uint uid { get { return m_uid; } set { m_uid = value; } }
		public static UniqueID invalid { get { return new UniqueID(UID_INVALID); } }

		public override bool Equals(object o)
		{
			if (o.GetType() == typeof(SystemIO.UniqueID))
			{ return this == (SystemIO.UniqueID)o; }
			return false;
		}

		public override int GetHashCode()
		{ return m_uid.GetHashCode(); }

		public bool IsValid()
		{ return m_uid == UID_INVALID ? false : true; }

		public void setInvalid()
		{ m_uid = UID_INVALID; }

		public static bool operator ==(UniqueID c1, UniqueID c2)
		{ return (c1.m_uid == c2.m_uid); } 

		public static bool operator !=(UniqueID c1, UniqueID c2)
		{ return !(c1 == c2); } 
	}

	/// <summary>
	/// Registration record shared by the entry and by callers of GetFileInfo; location may be
	/// rewritten to LOCAL during loading when a texture is found locally instead.
	/// </summary>
	public class SFileInfo
	{
		public UniqueID uid;
		public string path;
		public EResourceDataType type;
		public EResourceLocation location;
		public bool		bResident;

		public SFileInfo()
		{
		}

	}

	//--publicメソッド----------------------------------
	// flow
	public SystemIO.UniqueID RequestLoad (string path, EResourceDataType type, EResourceLocation location, bool bResident = false)
	{
		if (location == EResourceLocation.OVER_RIDE)
		{
			if (m_binder.GetFileSize(path + GetFileTypeExtension(type)) >= 0) {
				location = EResourceLocation.ASSET_LIST; }
			else {
				location = EResourceLocation.LOCAL; }
		}

		UniqueID uid = AppendFileInfo(path, type, location, bResident);
		if (!uid.IsValid())
		{	return UniqueID.invalid;	}

		if (!RequestLoad(uid))
		{	return UniqueID.invalid; }
	
		return uid;
	}

	/// <summary>
	/// Resolves the path and type through ResourcePath and always loads from ASSET_LIST; an entry
	/// without a path yields the invalid id.
	/// </summary>
	public UniqueID RequestLoad (EResourceID resourceId, uint dataIndex, bool bResident = false)
	{
		SResourceData data = ResourcePath.Get(resourceId, dataIndex);
		if (data.path == null)
		{	return UniqueID.invalid;	}

		EResourceDataType type = data.type;

		UniqueID uid = RequestLoad(data.path, type, EResourceLocation.ASSET_LIST, bResident);
		
		return uid;
	}

	/// <summary>
	/// Only NOT_OPEN entries are queued. An entry already queued or open returns true without being
	/// added again, so repeated requests for one path do not load it twice.
	/// </summary>
	public bool RequestLoad (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return false;	}

		if (obj.phase != ERequestPhase.NOT_OPEN)
		{	return true; }

		obj.phase = ERequestPhase.REQUEST_LOAD;
		m_RequestList.Add(obj);
	
		return true;
	}

	public ERequestPhase GetRequestPhase (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return ERequestPhase.NOT_REGIST;	}

		return obj.phase;
	}

	/// <summary>
	/// A loaded object is read as a TextAsset's bytes, while the raw binary is used only when no
	/// object was loaded; a non-text object gives null.
	/// </summary>
	public byte[] GetBinary (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null; }


		
		if (obj.loadObject != null)
		{
			TextAsset  text = obj.loadObject as TextAsset;
			if (text != null)
			{	return text.bytes;	}
		}
		else if (obj.binary != null)
		{	return obj.binary;	}
		
		return null;
	}

	public string GetText (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null; }

		if (obj.loadObject != null)
		{
			TextAsset  text = obj.loadObject as TextAsset;
			if (text != null)
			{	return text.text;	}
		}
		else if (obj.binary != null)
		{	
			// Raw bytes, as stored for LUA entries, are decoded as UTF-8.
			return System.Text.Encoding.UTF8.GetString(obj.binary);
		}
		
		return null;
	}

	public byte[] GetLua (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null; }

		if (obj.binary != null)
		{	return obj.binary;	}
		
		return null;
	}


	public UnityEngine.Object GetPrefab (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null;	}
		
		if (obj.loadObject != null)
		{	return obj.loadObject;	}
		
		return null;
	}

	/// <summary>
	/// Creates at most one hidden instance per entry and caches it in instanceObject. It survives
	/// scene changes and is destroyed only by releaseData.
	/// </summary>
	public GameObject GetPrefabHideInstance (UniqueID uid)
	{	// 隠すインスタンスはDontDestroyOnLoadする
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null;	}
		
		if (obj.loadObject != null)
		{
			if (obj.instanceObject == null)
			{
				obj.instanceObject = UnityEngine.Object.Instantiate(obj.loadObject) as GameObject;
				DontDestroyOnLoad(obj.instanceObject);
			}

			return obj.instanceObject;	
		}
		
		return null;
	}

	/// <summary>
	/// The UITexture's material is replaced by a copy before the texture is assigned, so other
	/// widgets sharing the original material keep their own texture. Returns false if there is no
	/// texture or no UITexture.
	/// </summary>
	public bool  GetTexture (UniqueID uid, GameObject texObject)
	{
		Texture tex = GetTextureInstantiate(uid);
		if (tex)
		{
			//マテリアルのコピー
			UITexture uitex = texObject.GetComponent<UITexture>();
			if (uitex)
			{
				uitex.material = new Material( uitex.material );		
				uitex.material.mainTexture = tex;
				return true;	
			}
		}
		return false;
	}

	/// <summary>
	/// Returns a fresh clone on each call; the clone is not tracked by the entry, so the caller
	/// owns it.
	/// </summary>
	public Texture GetTextureInstantiate (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null;	}

		if (obj.loadObject)
		{	
			//テクスチャ用
			return UnityEngine.Object.Instantiate(obj.loadObject) as Texture2D;	
		}

		return null;
	}
	
	public Texture GetTexture (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null;	}
		
		if (obj.loadObject)
		{	
			return obj.loadObject as Texture2D;	
		}
		
		return null;
	}

	public UnityEngine.AnimationClip GetAnimationClip (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null;	}

		if (obj.loadObject != null)
		{	return obj.loadObject as AnimationClip;	}
		
		return null;
	}

	public UnityEngine.AudioClip GetAudioClip (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null;	}
		
		if (obj.loadObject != null)
		{	return obj.loadObject as AudioClip;	}
		
		return null;
	}

	/// <summary>
	/// uint.MaxValue marks "no binding", both for unknown ids and for entries that were never
	/// bound; SetBindPriority ignores that value.
	/// </summary>
	public uint GetBindId (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return uint.MaxValue;	}

		return obj.bindId;
	}

	public static void SetBindPriority (uint bindId, int priority)
	{
		if (bindId == uint.MaxValue)
		{	return;	}
		CriFsBinder.SetPriority(bindId, priority);
	}

	// xml管理
	public SFileInfo GetFileInfo (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return null;	}

		return obj.fileInfo;
	}

	public SFileInfo GetFileInfo (string path)
	{
		SLoadObj obj = getLoadObj(path);
		if (obj == null)
		{	return null;	}
		
		return obj.fileInfo;
	}

	public SFileInfo GetFileInfo (EResourceID resourceId, uint dataIndex)
	{
		SResourceData data = ResourcePath.Get(resourceId, dataIndex);
		if (data.path == null)
		{	return null;	}
		
		return GetFileInfo(data.path);
	}

	// リストからの登録
	private UniqueID AppendFileInfo (string path, EResourceDataType type, EResourceLocation location, bool bResident)
	{
		SLoadObj obj = getLoadObj(path);
		if (obj != null)
		{
			if (type != obj.fileInfo.type)
			{	return UniqueID.invalid;	}

			obj.refCnt++;
			return new UniqueID(obj.fileInfo.uid.m_uid);
		}

		obj = createLoadObj(path, type, location, bResident);
		m_LoadObjList.Add(obj);

		return obj.fileInfo.uid;
	}

	// xml管理
	public bool RemoveFileInfo (UniqueID uid)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return true;	}

		if (obj.phase == ERequestPhase.NOT_OPEN)
		{
			m_LoadObjList.Remove(obj);
			return true;
		}
		return false;
	}

	// リストからの取得
	public UniqueID GetUid (string path)
	{
		SFileInfo xml= GetFileInfo(path);
		if (xml == null)
		{	return UniqueID.invalid;	}
		
		return xml.uid;
	}

	public UniqueID GetUid (EResourceID resourceId, uint dataIndex)
	{
		SFileInfo xml = GetFileInfo(resourceId, dataIndex);
		if (xml == null)
		{	return UniqueID.invalid;	}
		
		return xml.uid;
	}
	
	/// <summary>
	/// Queues a single file without the check_id query and without setting bAssetBundle; it is
	/// fetched on the next DownloadStart.
	/// </summary>
	public void  RequestDownLoad (string filePath, long checkId, long fileSize)
	{
		SDownLoadObj obj = new SDownLoadObj();
		obj.downLoadPath = GetAssetBundleURL() + "/" + filePath;
		obj.savePath = GetCachePath(filePath);
		obj.bAssetBundle = false;
		obj.checkId = checkId;
		obj.fileSize = fileSize;
		m_DownLoadList.Add(obj);
	}
	
	/// <summary>
	/// Rebuilds the byte counter and queues every entry of ResourcePath.updateList. The URL has the
	/// form base + "/" + path + extension + "?check_id=" + checkId, and the file is saved at the
	/// same relative path in the cache.
	/// </summary>
	public void  RequestDownLoad ()
	{
		
		m_downLoadByte = 0;

		List<SResourceData> updateList = ResourcePath.updateList;
		if (updateList == null)
		{	return ;	}

		foreach (var data in updateList)
		{
			SDownLoadObj obj = new SDownLoadObj();
		
			switch (data.type)
			{
			case EResourceDataType.ASSET_BUNDLE: 	
			case EResourceDataType.PREFAB: 		
			case EResourceDataType.LUA:
			case EResourceDataType.TEXTURE:		
			case EResourceDataType.TEXT: 			 
			case EResourceDataType.ANIMATION_CLIP: 
			case EResourceDataType.SOUND: 		
			{	
				string filePath = data.path + GetFileTypeExtension(data.type);
				obj.downLoadPath = GetAssetBundleURL() + "/" + filePath + "?check_id=" + data.checkId;
				obj.savePath = GetCachePath(filePath);
				obj.checkId = data.checkId;
				obj.fileSize = data.fileSize;
			
				obj.bAssetBundle = true;
				m_DownLoadList.Add(obj);
				break;
			}		
			default:
			{
				string filePath = data.path + GetFileTypeExtension(data.type);
				obj.downLoadPath = GetAssetBundleURL() + "/" + filePath + "?check_id=" + data.checkId;
				obj.savePath = GetCachePath(filePath);
				obj.checkId = data.checkId;
				obj.fileSize = data.fileSize;
			
				obj.bAssetBundle = false;
				m_DownLoadList.Add(obj);
				break;		
			}
			} // switch
		}
	}
	
	/// <summary>
	/// A set load error also counts as pending, so a caller waiting for this to turn false keeps
	/// waiting until ClearErrorLoad.
	/// </summary>
	public bool RequestExist ()
	{
		if (m_bErrorLoad)
		{	return true;	}
		if (m_RequestList.Count > 0)
		{	return true;	}
		if (m_ResourceLoadWorkList.Count > 0)
		{	return true;	}

		return false;
	}
	
	public bool RequestExistNoError ()
	{
		if (m_RequestList.Count > 0)
		{	return true;	}
		if (m_ResourceLoadWorkList.Count > 0)
		{	return true;	}
		return false;
	}
	
	public bool  DownLoadRequestExist ()
	{
		if (m_DownLoadList.Count > 0)
		{	return true;	}
		
		if (m_bErrorDownload)
		{	// ダウンロードでエラーが起こっている
			return true;	}
		if (m_bErrorDownloadWrite)
		{	// ダウンロードでエラーが起こっている
			return true;	}
		
		return false;
	}
	
	public int GetNumDownLoadRequest ()
	{
		return m_DownLoadList.Count;
	}
	
	public long GetDownLoadRequestByte ()
	{
		long byt = 0 ;
		foreach (var obj in m_DownLoadList)
		{
			byt += obj.fileSize;
		}
		return byt;
	}
	
	public int GetNumRetryDownLoadRequest ()
	{
		return m_DownLoadRetryList.Count;
	}
	
	public long GetRetryDownLoadRequestByte ()
	{
		long byt = 0 ;
		foreach (var obj in m_DownLoadRetryList)
		{
			byt += obj.fileSize;
		}
		return byt;
	}
	
	public long GetDownLoadByte ()
	{
		return m_downLoadByte;
	}
	
	/// <summary>
	/// Estimated bytes of the current file, e.g. a 2,000,000-byte file at progress 0.25 gives
	/// 500,000.
	/// </summary>
	public long GetNowDownLoadByte ()
	{
		return (long)((float)m_downloadSize * m_downloadProgress);
	}
	
	/// <summary>
	/// When refCnt reaches 0 the entry leaves its loaded list and is released. A loaded entry frees
	/// its data, and an entry still queued is flagged so the loader drops it.
	/// </summary>
	public void  Release (UniqueID uid, bool removeFileInfo = true)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return;	}
			
		obj.refCnt--;
		if (obj.refCnt == 0)
		{
			if (obj.fileInfo.bResident) { m_ResidentResourceList.Remove(obj); }
			else 						{ m_ResourceList.Remove(obj); }
			release(obj, removeFileInfo);
			uid.setInvalid();
		}
	}
	
	/// <summary>
	/// Setting refCnt to 1 makes the following Release reach 0 regardless of how many holders
	/// remain.
	/// </summary>
	public void  ReleaseForce (UniqueID uid, bool removeFileInfo = true)
	{
		SLoadObj obj = getLoadObj(uid);
		if (obj == null)
		{	return;	}
		
		obj.refCnt = 1;
		Release(uid, removeFileInfo);
	}
	
	public void  ReleaseAll ()
	{
		foreach (var obj in m_LoadObjList)
		{
			obj.refCnt = 1;
			release(obj, false);
		}
		
		m_ResidentResourceList.Clear();
		m_ResourceList.Clear();
		m_LoadObjList.Clear();
	}
	
	/// <summary>
	/// Released slots are set to null and removed after the loop, so indices stay valid while
	/// iterating; resident entries stay registered and loaded.
	/// </summary>
	public void  ReleaseAllNoResident ()
	{
		for (int i = 0; i < m_LoadObjList.Count; i++)
		{
			SLoadObj obj = m_LoadObjList[i];
			
			if (!obj.fileInfo.bResident)
			{
				obj.refCnt = 1;
				release(obj, false);
				m_LoadObjList[i] = null;
			}
		}
		m_ResourceList.Clear();
		m_LoadObjList.RemoveAll(obj => obj == null);
	}
	
	/// <summary>
	/// Retry flags are set only when something is waiting: a queued load, or a download that failed
	/// or was skipped. download() consumes m_bRetryDownLoad when it next starts.
	/// </summary>
	public void  Retry ()
	{
		if (m_RequestList.Count > 0)		{	m_bRetryLoad = true;		}
		if (m_DownLoadRetryList.Count > 0)	{	m_bRetryDownLoad = true;	}
	}
	
	public bool  IsError ()
	{
		bool rtn = m_bErrorLoad;
		if (m_bErrorDownload)		{	rtn = true;	}
		if (m_bErrorDownloadWrite)	{	rtn = true;	}
		return rtn;
	}
	
	public bool  IsLoadError ()
	{
		return m_bErrorLoad;
	}
	
	public bool  IsDownloadError ()
	{
		return m_bErrorDownload;
	}

	public bool  IsDownloadWriteError ()
	{
		return m_bErrorDownloadWrite;
	}

	public void  ClearErrorLoad ()
	{	m_bErrorLoad = false;	}

	public void  ClearErrorDownload ()
	{	m_bErrorDownload = false;	}
	
	public void ClearErrorDownloadWrite ()
	{	m_bErrorDownloadWrite = false;	}
	
	/// <summary>
	/// Scenes are loaded additively one at a time, in request order, by the sceneLoad coroutine.
	/// </summary>
	public void  ReqLoadScene (string sceneName, string objName)
	{
		SSceneLoadObj obj = new SSceneLoadObj();
		obj.sceneName = sceneName;
		obj.objName = objName;
		
		m_SceneLoadList.Add(obj);
	}

	public bool IsReqLoadSceneEnd ()
	{
		if (m_SceneLoadList.Count == 0)
		{	return true;	}
		return false;
	}
	
	//--privateメンバ変数------------------------------
	public enum ERequestPhase
	{
		NOT_REGIST,
		NOT_OPEN,
		REQUEST_LOAD,
		CHILD_LOAD,
		OPEN,
	}
	
	private class SLoadObj
	{
		/// <summary>
		/// Number of holders; each successful RequestLoad for the same path adds one and each
		/// Release removes one.
		/// </summary>
		public int refCnt;

		public SFileInfo fileInfo;
		public ERequestPhase phase ;
		public byte[] binary ;
		public uint bindId;

		/// <summary>
		/// Set when an entry is released while queued or loading; queued entries with this flag are
		/// skipped, and one that finishes loading is released at once.
		/// </summary>
		public bool bKillReq;
		public UnityEngine.Object loadObject ;
		public bool bAssetBundle;
		public GameObject instanceObject;
	}

	private struct SDownLoadObj
	{
		public string downLoadPath;
		public string savePath;
		public long checkId;
		public long fileSize;
		public bool bAssetBundle;
	}

	private class SSceneLoadObj
	{
		public string 	sceneName;
		public string 	objName;
		public bool 	resident;
	}

	/// <summary>
	/// Frames LateUpdate waits after the last release before calling UnloadUnusedAssets.
	/// </summary>
	private const int RELEASE_ASSET_BUNDLE_DELAY_FRAME = 2; 
	/// <summary>
	/// A load batch may fail this many times in a row; the next failure stops all loading and sets
	/// m_bErrorLoad.
	/// </summary>
	private const int ERROR_LOAD_RETRY_COUNT = 5;

	private CriFsBinder m_binder;

	private uint m_uniqueId = 1;
	/// <summary>
	/// Every registered entry, loaded or not; getLoadObj searches it linearly by id or path.
	/// </summary>
	private List<SLoadObj> m_LoadObjList ;
	
	/// <summary>
	/// FIFO of entries waiting to load; failed loads are appended again for another attempt.
	/// </summary>
	private List<SLoadObj> m_RequestList;
	private List<SResourceLoadWork> m_ResourceLoadWorkList;

	/// <summary>
	/// Loaded entries, split by residency so ReleaseAllNoResident can clear only the non-resident
	/// list.
	/// </summary>
	private List<SLoadObj> m_ResourceList;
	private List<SLoadObj> m_ResidentResourceList;

	
	private List<SDownLoadObj> m_DownLoadList;
	/// <summary>
	/// Downloads that failed or were skipped after an earlier error; Retry moves them back into
	/// m_DownLoadList on the next download().
	/// </summary>
	private List<SDownLoadObj> m_DownLoadRetryList;

	/// <summary>
	/// Progress of the file currently being downloaded, from 0 to 1, paired with m_downloadSize for
	/// GetNowDownLoadByte.
	/// </summary>
	private float  m_downloadProgress;
	private long   m_downloadSize;
	
	private bool  m_bErrorLoad;
	private bool  m_bErrorDownload;
	private bool  m_bErrorDownloadWrite;
	private bool  m_bRetryLoad;
	private bool  m_bRetryDownLoad;
	
	private long m_downLoadByte;
	private List<SSceneLoadObj> m_SceneLoadList;
	
	private bool  m_bReleaseAssetBundle = false;
	private int m_releaseAssetBundleDelay = 0;
	private bool m_enableUnloadAsset = true;
	
	private int m_errorLoadCount = 0;

	//--コルーチン----------------------------------
	private IEnumerator resourceLoad ()
	{
		// Time budget per frame is half a frame at the target rate, e.g. a target of 30 gives 1/30
		// * 0.5, about 0.0167 seconds.
		float fWaitTime = 1f / Application.targetFrameRate * 0.5f;

		bool bLoadError = false;
		bool bLoadEnd = false;
		

		while (true)
		{
			float fTime = Time.realtimeSinceStartup;
			// Each pass starts at most one new load and checks all running ones; passes repeat
			// until the budget runs out or nothing is in flight.
			while (Time.realtimeSinceStartup < (fTime + fWaitTime))
			{
				//以下を1フレーム内で繰り返して読み込みをさせる
				int errorCount = m_errorLoadCount;
				// While in the load-error state, newly queued requests are dropped at the start of
				// every pass.
				if (m_bErrorLoad)
				{
					// 全停止
					m_RequestList.Clear();
				}	
				
				m_bRetryLoad = false;
				bLoadError = false;
				bLoadEnd = false;

				// リクエストから読み込みオブジェクトを作成
				SResourceLoadWork work = resourceLoadStart();
				if (work != null)
				{	m_ResourceLoadWorkList.Add(work); }
				
				//読み込みオブジェクトがなければ抜ける
				if (m_ResourceLoadWorkList.Count <= 0)
				{ break; }

				//読み込みオブジェクトの処理終了のチェック
				foreach (var obj in m_ResourceLoadWorkList)
				{
					// Completed works are handled here: a read error or an empty result puts the
					// entry back in the request queue. A read error also deletes its version
					// marker so the file is downloaded again.
					if (obj.reqWork.isDone)
					{
						bLoadEnd = true;
						if (obj.reqWork.error != null)
						{
							if (Debug.isDebugBuild)
							{	Debug.LogError("Load Error : " + obj.reqWork.error + "(" +obj.obj.fileInfo.path+")"); }
							m_RequestList.Add(obj.obj);		// 再び読み込み覚え
							DeleteVersionFile(obj.obj.fileInfo.path);
							obj.reqWork.Dispose();
							bLoadError = true;
						}
						else if (!resourceLoadDone(obj))
						{
							m_RequestList.Add(obj.obj);		// 再び読み込み覚え
							bLoadError = true;
						}

						obj.end = true;
					}
				}
				// Finished works are removed after the loop, because the list cannot change during
				// the foreach.
				m_ResourceLoadWorkList.RemoveAll(DeleteResourceLoadWork);

				//読み込みが全て終わったらエラー処理
				if (bLoadEnd)
				{
					if (!bLoadError)
					{
						//エラーが無ければカウントリセット
						m_errorLoadCount = 0;
						continue ;
					}
					else
					{
						// Consecutive failing passes are counted. The sixth failure clears the
						// queue and sets the error flag; any earlier one waits a frame and
						// restarts the time budget before retrying.
						m_errorLoadCount++;
						if (m_errorLoadCount > ERROR_LOAD_RETRY_COUNT)
						{
							// 全停止
							m_RequestList.Clear();
							m_bErrorLoad = true;
						}
						else
						{
							// 何エラーだろうが最後なら再度リトライ
							Debug.Log("Load Retry");
							yield return null;
							fTime = Time.realtimeSinceStartup;	
						}
					}
				}
			} //while (Time.realtimeSinceStartup < (fTime + fWaitTime))
			yield return null;
		}
	}

	private SResourceLoadWork resourceLoadStart ()
	{
		// Killed requests at the head of the queue are discarded before the next entry is taken.
		while (m_RequestList.Count > 0 && m_RequestList[0].bKillReq)
		{	m_RequestList.RemoveAt(0); }

		if (m_RequestList.Count <= 0)
		{	return null;	}

		SResourceLoadWork workObj = new SResourceLoadWork();
		workObj.obj = m_RequestList[0];
		m_RequestList.RemoveAt(0);
		
		workObj.reqWork = new FileLoadWork();
		workObj.reqWork.binder = m_binder;
		
		SLoadObj obj = workObj.obj;
		
		string filePath = null;
		bool bWWW=false;
		bool bTextureFlag = false;
		
		switch (obj.fileInfo.location)
		{
		case EResourceLocation.LOCAL: 
			
			filePath = obj.fileInfo.path;
			
			break;
		case EResourceLocation.ASSET_LIST: 
		{
			string typeExtension = GetFileTypeExtension( obj.fileInfo.type );
			filePath = obj.fileInfo.path + typeExtension;
			if (m_binder.GetFileSize(filePath) < 0) {	// in Cpkにある？
				if (obj.fileInfo.type == EResourceDataType.TEXTURE)
				{
					workObj.reqWork.LoadLocalFile(obj.fileInfo.path, typeof(Texture2D));
					if (workObj.reqWork.error == null)
					{	//InAssetListに存在しないのでInLocalにあるものを読み込む
						bTextureFlag = true;
						filePath = obj.fileInfo.path;
						
						//InAssetListに存在しない場合はLOCAL
						obj.fileInfo.location = EResourceLocation.LOCAL;
					}
				}

				if (!bTextureFlag)
				{	// No: WebCdn
					// Without a binder the work reads from the URL instead of the CPK.
					workObj.reqWork.binder = null;
					filePath = GetAssetBundleURL() + "/" + obj.fileInfo.path + typeExtension;
					bWWW =true;
				}
			}
			break;
		}
		default:break;
		}

		// LOCAL entries and CPK-visible ASSET_LIST entries always have a path here, so this is
		// reached only for other locations. The entry is already removed from the queue and is not
		// requeued; only the error count rises.
		if (filePath == null)
		{
			if (Debug.isDebugBuild)
			{	Debug.LogError("Load Error (" + obj.fileInfo.path + ")" + obj.fileInfo.location); }
			m_errorLoadCount++;
			return null;
		}

		// ASSET_LIST entries load as asset bundles. Other locations load the file directly with
		// the type that matches the entry; CPK and DIRECTORY entries are bound instead of loaded.
		switch (obj.fileInfo.type)
		{
		case EResourceDataType.ASSET_BUNDLE: 	workObj.reqWork.LoadAssetBundle(filePath, bWWW);	break;
		case EResourceDataType.PREFAB: 			
		{	if (obj.fileInfo.location == EResourceLocation.ASSET_LIST) 
			{	workObj.reqWork.LoadAssetBundle(filePath, bWWW); }
			else 
			{	workObj.reqWork.LoadLocalFile(filePath, typeof(GameObject)); }
			break;
		}
		case EResourceDataType.LUA: 	 			
		{	if (obj.fileInfo.location == EResourceLocation.ASSET_LIST) 
			{	workObj.reqWork.LoadAssetBundle(filePath, bWWW); }
			else 
			{	workObj.reqWork.LoadLocalFile(filePath, typeof(TextAsset)); }
			break;
		}		
		case EResourceDataType.TEXTURE:			
		{	if (obj.fileInfo.location == EResourceLocation.ASSET_LIST) 
			{	workObj.reqWork.LoadAssetBundle(filePath, bWWW); }
			else if (!bTextureFlag) //すでにLoadLocalで読み込んでいないかチェック
			{	workObj.reqWork.LoadLocalFile(filePath, typeof(Texture2D)); }
			break;
		}
		case EResourceDataType.TEXT: 		 	
		{	if (obj.fileInfo.location == EResourceLocation.ASSET_LIST) 
			{	workObj.reqWork.LoadAssetBundle(filePath, bWWW); }
			else 
			{	workObj.reqWork.LoadLocalFile(filePath, typeof(TextAsset)); }
			break;
		}
		case EResourceDataType.ANIMATION_CLIP: 	
		{	if (obj.fileInfo.location == EResourceLocation.ASSET_LIST) 
			{	workObj.reqWork.LoadAssetBundle(filePath, bWWW); }
			else 
			{	workObj.reqWork.LoadLocalFile(filePath, typeof(AnimationClip)); }
			break;
		}
		case EResourceDataType.SOUND: 			
		{	if (obj.fileInfo.location == EResourceLocation.ASSET_LIST) 
			{	workObj.reqWork.LoadAssetBundle(filePath, bWWW); }
			else 
			{	workObj.reqWork.LoadLocalFile(filePath, typeof(AudioClip)); }
			break;
		}
		case EResourceDataType.CPK: 			workObj.reqWork.BindCpk(filePath);		break;
		case EResourceDataType.DIRECTORY: 		workObj.reqWork.BindDirectory(filePath);		break;
		default:break;
		}

		return workObj;
	}

	/// <summary>
	/// Copies the result into the entry by type: bytes for LUA, a bind id for CPK and DIRECTORY, a
	/// loaded object for the rest. Returns false when nothing was obtained, after deleting the
	/// version marker so the next download pass fetches the file again.
	/// </summary>
	private bool resourceLoadDone (SResourceLoadWork work)
	{
		SLoadObj obj = work.obj;
		obj.bAssetBundle = work.reqWork.IsAssetBundle();
		
		bool bResult = true;
		bool bBind = false;
		switch (obj.fileInfo.type)
		{
		case EResourceDataType.ASSET_BUNDLE: 
			obj.loadObject = work.reqWork.GetLoadObject();
			bResult = true;
		break;
		case EResourceDataType.PREFAB: 			
			obj.loadObject = work.reqWork.GetLoadObject();
			bResult = true;
			break;
		case EResourceDataType.LUA: 		
			obj.binary = work.reqWork.GetLoadBytes();
			bResult = true;
			break;
		case EResourceDataType.TEXTURE:			
			obj.loadObject = work.reqWork.GetLoadObject();
			bResult = true;
			break;
		case EResourceDataType.TEXT: 		 	
			obj.loadObject = work.reqWork.GetLoadObject();
			bResult = true;
			break;
		case EResourceDataType.ANIMATION_CLIP: 	
			obj.loadObject = work.reqWork.GetLoadObject();
			bResult = true;
			break;
		case EResourceDataType.SOUND: 			
			obj.loadObject = work.reqWork.GetLoadObject();
			bResult = true;
			break;
		case EResourceDataType.CPK: 			
			obj.bindId = work.reqWork.GetBindId();
			bBind = true;
			break;
		case EResourceDataType.DIRECTORY: 		
			obj.bindId = work.reqWork.GetBindId();
			bBind = true;
			break;
		default:break;
		}
		
		if (bBind || obj.binary != null || obj.loadObject != null)
		{	//リストに登録
			obj.phase = ERequestPhase.OPEN;
			
			// A release requested during loading is honoured now that data exists, so the entry
			// does not enter the loaded lists.
			if (obj.bKillReq)
			{	// 終了要請がきていた
				release(obj, false);
			}
			else
			{
				if (obj.fileInfo.bResident)	{ m_ResidentResourceList.Add(obj); }
				else 						{ m_ResourceList.Add(obj); }
				
				if (Debug.isDebugBuild)
				{	Debug.Log(obj.fileInfo.path + " Load Done"); }
			}
			work.reqWork.Dispose();
		}
		else
		{	//存在ない
			if (Debug.isDebugBuild)
			{	Debug.Log("Couldn't Load Resource " + obj.fileInfo.path + ":" + work.reqWork.error); }
			
			DeleteVersionFile(obj.fileInfo.path);
			
			work.reqWork.Dispose();
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Deletes the ".v" marker that download() wrote for this file. For path "3DChara/foo" it
	/// removes cache + "/3DChara/foo.v", the same name download() builds from cache +
	/// "/3DChara/foo.assetbundle". The saved asset list version is cleared as well.
	/// </summary>
	private void DeleteVersionFile (string filePath)
	{
		if (!string.IsNullOrEmpty(filePath))
		{
			//ファイルの再ダウンロードを実行させるためにバージョンファイルを削除
			string folderPath = System.IO.Path.GetDirectoryName(filePath);
			string filePathVersion = GetCacheFolder() + "/" + folderPath + "/" + Path.GetFileNameWithoutExtension(filePath);  //拡張子を抜く
			filePathVersion += ".v";		//versionの拡張子を追加
			if (System.IO.File.Exists(filePathVersion))
			{
				System.IO.File.Delete(filePathVersion);
			}
			ResourcePath.DeleteListVersion();
		}
	}
	
	//非同期にダウンロード処理を行う
	private IEnumerator download()
	{
		if (m_bRetryDownLoad)
		{
			//リトライする場合はダウンロードリストに追加してリトライ用リストをクリア
			m_bRetryDownLoad = false;
			foreach (var obj in m_DownLoadRetryList)
			{	m_DownLoadList.Add(obj);	}
			m_DownLoadRetryList.Clear();
		}
		
		foreach (var obj in m_DownLoadList)
		{
			if (m_bErrorDownload || m_bErrorDownloadWrite)
			{	// ダウンロード出来ていない
				if (Debug.isDebugBuild)
				{	Debug.Log("Download Error");	}
				m_DownLoadRetryList.Add(obj);
			}
			else
			{
				if (Debug.isDebugBuild)
				{	Debug.Log(obj.downLoadPath + " Download");	}

				//ダウンロード先のディレクトリが存在しなければ作る
				string dirName = Path.GetDirectoryName(obj.savePath);
				try{
					if(!Directory.Exists(dirName))
					{	Directory.CreateDirectory(dirName);	}
				}
				catch (Exception e)
				{	Debug.Log (e.Message);		}
				
				// タイムアウト
				int downloadTimeOutTime = Common.GlobalWork.GetServerState(ServerStateType.DOWNLOAD_TIMEOUT_TIME);
				bool timeOut = false;
				DateTime timeOutTime = DateTime.Now + TimeSpan.FromSeconds(downloadTimeOutTime);
				
				m_downloadProgress = 0;
				m_downloadSize     = obj.fileSize;

				CriFsInstallRequest req = CriFsUtility.Install(null, obj.downLoadPath, obj.savePath);
				
				// 終わるまで待つ
				while (!req.isDone)
				{
					//一定時間ダウンロードが進んでいなければタイムアウトとする
					float _tmp_progress = req.progress;
					if (m_downloadProgress != _tmp_progress)
					{
						m_downloadProgress = _tmp_progress;
						timeOutTime = DateTime.Now + TimeSpan.FromSeconds(downloadTimeOutTime);
					}
					
					if(downloadTimeOutTime >0 && DateTime.Now >= timeOutTime)
					{
						timeOut = true;
						break;
					}
					
					yield return null;
				}
				
				if (req.error != null || timeOut)
				{
					if (Debug.isDebugBuild)
					{	Debug.Log("DownLoad Error " + req.error + "(" + obj.downLoadPath + ")") ;}
					
					m_DownLoadRetryList.Add(obj);
					m_bErrorDownload = true;
					m_downloadProgress = 0;
					req.Dispose();
				}
				else
				{
					m_downloadProgress = 1;
					req.Dispose();
					
					try {
					string savePath2 = obj.savePath;
					// 何らかの原因で書き込みでエラーが起きている場合は書き出しを行わない
					if (!m_bErrorDownloadWrite)
					{
						// The marker name drops the file's extension and appends ".v", e.g.
						// ".../foo.assetbundle" gets ".../foo.v" holding the check id;
						// DeleteVersionFile relies on this naming.
						if (!String.IsNullOrEmpty(Path.GetExtension(savePath2)))
						{
							savePath2 = dirName + "/" + Path.GetFileNameWithoutExtension(savePath2);
						}
						savePath2 += ".v";
						
						//ダウンロードしたファイルが保存されていれば書き込みを実行
						if (File.Exists(obj.savePath))
							File.WriteAllText(savePath2, obj.checkId.ToString());
					}
					}
					catch(Exception e){
						Debug.Log(e.Message);
						m_bErrorDownloadWrite = true;
					}
					
					// 書き込みエラーが起きていればリトライ用リストに追加
					if (!m_bErrorDownloadWrite)
					{
						if (Debug.isDebugBuild)
						{	Debug.Log(obj.downLoadPath + " Download Done"); }
						
						m_downloadProgress = 0;
						m_downLoadByte += obj.fileSize;
					}
					else
					{
						if (Debug.isDebugBuild)
						{	Debug.Log("Download Write Error: " + obj.savePath); }
						
						m_DownLoadRetryList.Add(obj);
					} 
				} 	// if req.error
			} 	// if error
		} 	// foreach

		// ダウンロードリスト保存
		if (!m_bErrorDownload && m_DownLoadList.Count > 0)
		{
			ResourcePath.Save();
			if (Debug.isDebugBuild)
			{	Debug.Log("Save Local AssetList"); }
		}

		m_DownLoadList.Clear();
		m_downLoadByte = 0;
		yield return null;
	}

	/// <summary>
	/// Endless coroutine that takes the head scene request, waits for its additive load, and only
	/// then removes it, so IsReqLoadSceneEnd stays false until the last scene finishes.
	/// </summary>
	private IEnumerator sceneLoad()
	{
		while (true)
		{
			if (m_SceneLoadList.Count != 0)
			{
				SSceneLoadObj data = m_SceneLoadList[0];
				
				
				AsyncOperation sync = Application.LoadLevelAdditiveAsync(data.sceneName) ;
				
				if (sync != null)
				{	//終了を待つ
					while(!sync.isDone)
					{
						yield return sync;
					}
				}
				m_SceneLoadList.Remove(data);
			}
			yield return null;
		}
	}
	
	private SLoadObj getLoadObj (UniqueID uid)
	{	// UniqueIDからデータ取得
		foreach (var obj in m_LoadObjList)
		{
			if (obj.fileInfo.uid == uid)
			{	return obj;	}
		}

		return null;
	}

	private SLoadObj getLoadObj (string path)
	{	// パスからデータ取得
		foreach (var obj in m_LoadObjList)
		{
			if (obj.fileInfo.path == path)
			{	return obj;	}
		}
		
		return null;
	}

	/// <summary>
	/// Builds a NOT_OPEN entry with refCnt 1 and no data, and takes the next id from m_uniqueId.
	/// The caller adds the entry to m_LoadObjList.
	/// </summary>
	private SLoadObj createLoadObj (string path, EResourceDataType type, EResourceLocation location, bool bResident)
	{
		SFileInfo xml = new SFileInfo();
		
		// データの作成
		xml.uid = new UniqueID(m_uniqueId);

		xml.path = path;
		xml.type = type;
		xml.location = location;
		xml.bResident = bResident;
		
		SLoadObj obj = new SLoadObj();
		obj.fileInfo = xml;
		obj.phase = SystemIO.ERequestPhase.NOT_OPEN;
		obj.binary = null;
		obj.bindId = uint.MaxValue;
		obj.bKillReq = false;
		obj.loadObject = null;
		obj.bAssetBundle = false;
		obj.instanceObject = null;
		
		obj.refCnt = 1;
		
		m_uniqueId++;

		return obj;
	}
	
	/// <summary>
	/// Frees the data of an OPEN entry and returns it to NOT_OPEN. Asset bundle memory is not freed
	/// here; instead LateUpdate is scheduled to unload unused assets after the frame delay, and
	/// each release restarts that delay.
	/// </summary>
	private void releaseData (SLoadObj obj)
	{
		if (obj.instanceObject != null)
		{
			GameObject.Destroy(obj.instanceObject);
			obj.instanceObject = null;
		}
		if (obj.bAssetBundle)
		{
			m_bReleaseAssetBundle = true;
			m_releaseAssetBundleDelay = RELEASE_ASSET_BUNDLE_DELAY_FRAME;
		}

		if (obj.loadObject)
		{	
			obj.loadObject = null;
		}

		if(obj.fileInfo.type == EResourceDataType.CPK || obj.fileInfo.type == EResourceDataType.DIRECTORY)
		{	CriFsBinder.Unbind(obj.bindId);	}

		obj.phase = ERequestPhase.NOT_OPEN;
	}

	/// <summary>
	/// Only OPEN entries free data; queued entries are flagged for the loader to skip. Passing
	/// removeFileInfo also unregisters the entry, which invalidates its id for every getter.
	/// </summary>
	private void  release (SLoadObj obj, bool removeFileInfo)
	{
		switch (obj.phase)
		{
		case ERequestPhase.OPEN:
			releaseData(obj);
			break;
		case ERequestPhase.REQUEST_LOAD:
			obj.bKillReq = true;
			break;
		default:break;
		}
		
		if (removeFileInfo)
		{	m_LoadObjList.Remove (obj);	}
	}

	private void setActiveRecursivelyGameObject(string name, bool flag)
	{
		GameObject findGameObject = GameObject.Find(name);
		findGameObject.SetActive(flag);
	}
	
	private bool DeleteResourceLoadWork (SResourceLoadWork work)
	{	return work.end;	}

	private class SResourceLoadWork 
	{
		public SLoadObj obj;
		public FileLoadWork reqWork;
		public bool end;
	}
	
	/// <summary>
	/// Downloads run only when started here; the queue should be filled through RequestDownLoad
	/// first.
	/// </summary>
	public void DownloadStart ()
	{
		StartCoroutine(download()) ;	//ダウンロード開始
	}

	//--unityの関数----------------------------------
	public void Awake ()
	{	
		// 初期化
		m_LoadObjList = new List<SLoadObj>();
		m_RequestList = new List<SLoadObj>();
		m_ResourceLoadWorkList = new List<SResourceLoadWork>();
		m_ResourceList = new List<SLoadObj>();
		m_ResidentResourceList = new List<SLoadObj>();
	
		m_DownLoadList = new List<SDownLoadObj>();
		m_DownLoadRetryList = new List<SDownLoadObj>();
	
		m_bErrorLoad = false;
		m_bErrorDownload = false;
		m_bErrorDownloadWrite = false;
		m_bRetryLoad = false;
		m_bRetryDownLoad = false;
		
		m_SceneLoadList = new List<SSceneLoadObj>();
	
		m_binder = new CriFsBinder();
		
		//消えないオブジェクトに設定
		DontDestroyOnLoad(this);
	}

	public void Start ()
	{
		StartCoroutine(resourceLoad()) ;
		StartCoroutine(sceneLoad()) ;
	}

	/// <summary>
	/// Unloading waits until the delay has expired and no load is queued or running; otherwise it
	/// is retried on a later frame. When enableUnloadAsset is false the pending unload waits until
	/// it is enabled again.
	/// </summary>
	public void LateUpdate ()
	{
		if (!m_enableUnloadAsset)
		{	return; }

		//アセットバンドルの消去
		if (m_bReleaseAssetBundle)
		{
			--m_releaseAssetBundleDelay;
			if (m_releaseAssetBundleDelay <= 0)
			{
				if (m_RequestList.Count <= 0 && m_ResourceLoadWorkList.Count <= 0)
				{
					Resources.UnloadUnusedAssets();
					m_bReleaseAssetBundle = false;
				}
			}
		}
	}
	
	/// <summary>
	/// All entries are released before the binder is disposed, since CPK and directory entries
	/// unbind through their bind ids.
	/// </summary>
	private void OnDestroy ()
	{
		ReleaseAll();
		m_binder.Dispose();
		m_binder = null;
	}
	
	public int  GetUnloadAssetListCount()
	{
		return 0;
	}
	
	/// <summary>
	/// Write-only switch; false stops LateUpdate from unloading assets while keeping any pending
	/// unload request.
	/// </summary>
	public bool enableUnloadAsset {
		set {	m_enableUnloadAsset = value; }
	}
}
