// Stands in for CRI File System's request classes (CriFsRequest and the load, bundle, bind and install requests).
// Loads and binds finish at once; an install finishes when its download does.
using System;
using System.IO;
using UnityEngine;

public class CriFsRequest : IDisposable
{
	public virtual bool isDone { get { return true; } }
	public string error { get; protected set; }

	public virtual void Dispose() { }
}

public class CriFsLoadFileRequest : CriFsRequest
{
	public byte[] bytes { get; private set; }

	internal CriFsLoadFileRequest(CriFsBinder binder, string path)
	{
		bytes = binder == null ? null : binder.Read(path);
		if (bytes == null) { error = "file not found: " + path; }
	}
}

public class CriFsLoadAssetBundleRequest : CriFsRequest
{
	public AssetBundle assetBundle { get; private set; }

	internal CriFsLoadAssetBundleRequest(CriFsBinder binder, string path)
	{
		byte[] bytes = binder == null ? null : binder.Read(path);
		if (bytes == null) { error = "file not found: " + path; return; }
		assetBundle = AssetBundle.FromFile(path, bytes);
	}
}

public class CriFsBindRequest : CriFsRequest
{
	public uint bindId { get; private set; }

	internal CriFsBindRequest(CriFsBinder binder, string srcPath)
	{
		bindId = uint.MaxValue;
		try {
			bindId = binder.Bind(srcPath);
		} catch (Exception e) {
			error = "bind failed: " + srcPath + ": " + e.Message;
		}
	}
}

// Downloads srcPath through the engine's WWW and writes the answer to dstPath once it is complete.
public class CriFsInstallRequest : CriFsRequest
{
	WWW m_www;
	readonly string m_dstPath;
	bool m_done;

	public float progress { get { return m_done ? 1f : 0f; } }

	public override bool isDone
	{
		get {
			if (!m_done && m_www != null && m_www.isDone) {
				error = m_www.error;
				if (error == null) {
					try { File.WriteAllBytes(m_dstPath, m_www.bytes); }
					catch (Exception e) { error = e.Message; }
				}
				m_www.Dispose();
				m_www = null;
				m_done = true;
			}
			return m_done;
		}
	}

	internal CriFsInstallRequest(string srcPath, string dstPath)
	{
		m_dstPath = dstPath;
		m_www = new WWW(srcPath);
	}

	public override void Dispose()
	{
		if (m_www != null) { m_www.Dispose(); m_www = null; }
	}
}
