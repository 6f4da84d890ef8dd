/*
 * Wraps one load or bind request behind a shared error, isDone and result interface. The request
 * can be a CRI file system request, a WWW download or a synchronous Resources.Load. A caller sets
 * binder first for the CRI paths, starts one request, polls isDone, then reads the result with
 * GetLoadObject, GetLoadBytes or GetBindId, which pick the source by the recorded load type.
 * Dispose releases the CRI and WWW requests, while the Resources.Load error and done flag are
 * reset by ClearLoadLocalErrr.
 */
using UnityEngine;
using System;

// ファイル読み込み用ワーク
class FileLoadWork : System.IDisposable
{
	//----------------------------------------------------------------
	// 定数
	public enum LOAD_TYPE
	{
		NOTHING,
		FILE,
		ASSET_BUNDLE
	}
	/// <summary>
	/// Returned by GetBindId when no bind request result is available.
	/// </summary>
	public const uint ERROR_BIND_ID = uint.MaxValue;

	//----------------------------------------------------------------
	// フィールド
	private CriFsRequest	m_reqCri		= null;
	private CriFsBinder		m_binder		= null;
	private WWW				m_reqWWW		= null;
	private object			m_reqObj		= null;
	private string			m_reqObjError	= null;
	/// <summary>
	/// Set by every request method and decides which source the getters read; it defaults to
	/// NOTHING.
	/// </summary>
	private LOAD_TYPE		m_loadType;
	private bool			m_reqObjDone	= false;

	//----------------------------------------------------------------
	// プロパティ
	public CriFsBinder binder
	{
		set{ m_binder = value; }
	}

	public string error
	{
		get{
			// Sources are checked in a fixed order: CRI, then WWW, then the Resources.Load error;
			// the first non-null request answers, even if a request of another kind is also held.
			if( m_reqCri!=null )
			{
				return m_reqCri.error;
			}
			if( m_reqWWW!=null )
			{
				return m_reqWWW.error;
			}
			if( m_reqObjError!=null )
			{
				return m_reqObjError;
			}
			return null;
		}
	}

	public bool isDone
	{
		get{
			if( m_reqCri!=null )
			{
				return m_reqCri.isDone;
			}
			if( m_reqWWW!=null )
			{
				return m_reqWWW.isDone;
			}
			// With no CRI or WWW request, only LoadLocalFile sets this true.
			return m_reqObjDone;
		}
	}

	//----------------------------------------------------------------
	// 解放
	public void Dispose()
	{
		if( m_reqCri!=null )
		{
			m_reqCri.Dispose();
			m_reqCri = null;
		}
		if( m_reqWWW!=null )
		{
			m_reqWWW.Dispose();
			m_reqWWW = null;
		}
	}

	/// <summary>
	/// Resets only the Resources.Load error and done flag so the work can be reused; the loaded
	/// object stays.
	/// </summary>
	public void ClearLoadLocalErrr()
	{
		m_reqObjError = null;
		m_reqObjDone = false;
	}
	

	//----------------------------------------------------------------
	// リクエスト
	public void LoadFileWWW( string path, LOAD_TYPE loadType, bool isCache = false )
	{
		m_reqWWW = SystemIO.LoadFileWWW( path, isCache );
		m_loadType = loadType;
	}

	public void LoadLocalFile( string path, Type type )
	{
		// Resources.Load is synchronous, so the request counts as done as soon as it returns.
		m_reqObj = Resources.Load( path, type );
		if( m_reqObj == null )
		{
			m_reqObjError = "Resources.Load() error";
		}
		m_loadType = LOAD_TYPE.FILE;
		m_reqObjDone = true;
	}

	public void LoadFile( string path )
	{
		m_reqCri = CriFsUtility.LoadFile( m_binder, path );
		m_loadType = LOAD_TYPE.FILE;
	}

	/// <summary>
	/// With WWW caching the bundle is fetched through WWW, otherwise through the CRI binder; both
	/// paths record ASSET_BUNDLE.
	/// </summary>
	public void LoadAssetBundle( string path, bool isWWWCache )
	{
		if( isWWWCache == true )
		{
			LoadFileWWW( path, LOAD_TYPE.ASSET_BUNDLE, isWWWCache );
		}
		else
		{
			m_reqCri = CriFsUtility.LoadAssetBundle( m_binder, path );
			m_loadType = LOAD_TYPE.ASSET_BUNDLE;
		}
	}

	public void BindCpk( string path )
	{
		m_reqCri = CriFsUtility.BindCpk( m_binder, path );
		// Bind requests produce no data, so the type is NOTHING, the only case in which GetBindId
		// returns a real id.
		m_loadType = LOAD_TYPE.NOTHING;
	}

	public void BindDirectory( string path )
	{
		m_reqCri = CriFsUtility.BindDirectory( m_binder, path );
		m_loadType = LOAD_TYPE.NOTHING;
	}

	//----------------------------------------------------------------
	// データ取得
	public UnityEngine.Object GetLoadObject()
	{
		// In FILE mode only a Resources.Load result is returned here; CRI and WWW file loads yield
		// bytes through GetLoadBytes instead.
		switch( m_loadType )
		{
		case LOAD_TYPE.NOTHING:
			break;
		case LOAD_TYPE.FILE:
			if( m_reqObj != null )
			{
				return m_reqObj as UnityEngine.Object;
			}
			break;
		case LOAD_TYPE.ASSET_BUNDLE:
			return getAssetBundleObject();
		}
		return null;
	}

	public byte[] GetLoadBytes()
	{
		switch( m_loadType )
		{
		case LOAD_TYPE.NOTHING:
			break;
		case LOAD_TYPE.FILE:
			if( m_reqCri != null )
			{
				// The as cast yields null for a CRI request that is not a file load, so the WWW
				// and Resources.Load results are tried next.
				CriFsLoadFileRequest req = m_reqCri as CriFsLoadFileRequest;
				if( req != null )
				{
					return req.bytes;
				}
			}
			if( m_reqWWW != null )
			{
				return m_reqWWW.bytes;
			}
			if( m_reqObj != null )
			{
				TextAsset obj = m_reqObj as TextAsset;
				if( obj != null )
				{
					return obj.bytes;
				}
			}
			break;
		case LOAD_TYPE.ASSET_BUNDLE:
			{
				UnityEngine.Object ab =	getAssetBundleObject();
				if( ab != null )
				{
					TextAsset obj = ab as TextAsset;
					if( obj != null )
					{
						return obj.bytes;
					}
				}
				// Falls back to a Resources.Load text asset when the bundle gives no TextAsset.
				if( m_reqObj != null )
				{
					TextAsset obj = m_reqObj as TextAsset;
					if( obj != null )
					{
						return obj.bytes;
					}
				}
				break;
			}
		}
		return null;
	}

	public uint GetBindId()
	{
		switch( m_loadType )
		{
		case LOAD_TYPE.NOTHING:
			if( m_reqCri != null )
			{
				CriFsBindRequest req = m_reqCri as CriFsBindRequest;
				if( req != null )
				{
					return req.bindId;
				}
			}
			break;
		case LOAD_TYPE.FILE:
			break;
		case LOAD_TYPE.ASSET_BUNDLE:
			break;
		}
		return ERROR_BIND_ID;
	}

	public bool IsAssetBundle()
	{
		return (m_loadType == LOAD_TYPE.ASSET_BUNDLE);
	}

	private UnityEngine.Object getAssetBundleObject()
	{
		AssetBundle ab = null;
		if( m_loadType == LOAD_TYPE.ASSET_BUNDLE )
		{
			if( m_reqCri != null )
			{
				CriFsLoadAssetBundleRequest req = m_reqCri as CriFsLoadAssetBundleRequest;
				if( req != null )
				{
					ab = req.assetBundle;
				}
			}
			// If both a CRI and a WWW request are held, the WWW bundle wins because it is read
			// last.
			if( m_reqWWW != null )
			{
				ab = m_reqWWW.assetBundle;
			}
		}
		if( ab == null )
		{
			return null;
		}

		// Only the bundle's main asset is returned, marked not editable.
		UnityEngine.Object obj = ab.mainAsset;
		if( obj != null )
		{
			obj.hideFlags = HideFlags.NotEditable;
		}
		// Unload(false) releases the bundle while keeping objects already loaded from it, so the
		// returned asset stays usable.
		ab.Unload( false );

		return obj;
	}
}
