// Stands in for UnityEngine.AssetBundle: a downloaded file holding one asset (see Resources.cs for the
// plain format of bundle files).
namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Object m_mainAsset;

		internal AssetBundle(string name, byte[] data) { this.name = name; m_mainAsset = Resources.FromBundleBytes(name, data); }

		// A bundle read from a file (CRI binder): named after the file.
		internal static AssetBundle FromFile(string path, byte[] data) { return new AssetBundle(System.IO.Path.GetFileNameWithoutExtension(path), data); }

		public Object mainAsset { get { return m_destroyed ? null : m_mainAsset; } }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_mainAsset != null) m_mainAsset.m_destroyed = true;
			m_destroyed = true;
		}
	}
}
