// Stands in for CRI File System's CriFsUtility: load, bind and install calls that start a request.
public static class CriFsUtility
{
	public static CriFsLoadFileRequest LoadFile(CriFsBinder binder, string path)
	{
		return new CriFsLoadFileRequest(binder, path);
	}

	public static CriFsLoadAssetBundleRequest LoadAssetBundle(CriFsBinder binder, string path)
	{
		return new CriFsLoadAssetBundleRequest(binder, path);
	}

	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
	{
		return new CriFsBindRequest(targetBinder, srcPath);
	}

	public static CriFsBindRequest BindDirectory(CriFsBinder targetBinder, string srcPath)
	{
		return new CriFsBindRequest(targetBinder, srcPath);
	}

	// Only downloads are installed here (the game passes no source binder): srcPath is a URL.
	public static CriFsInstallRequest Install(CriFsBinder srcBinder, string srcPath, string dstPath)
	{
		return new CriFsInstallRequest(srcPath, dstPath);
	}
}
