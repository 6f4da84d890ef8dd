// Stands in for CRI File System's CriFsBinder. A binder holds bindings; a binding is a plain folder, or an
// archive ("CPK": a zip file, read into memory when bound). Bind ids are global, as in CRI: SetPriority and
// Unbind take the id. A path is looked up in the binder's bindings, highest priority first.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

public class CriFsBinder : IDisposable
{
	class Binding
	{
		public CriFsBinder owner;
		public string folder;
		public Dictionary<string, byte[]> files;
		public int priority;
	}

	static readonly Dictionary<uint, Binding> s_bindings = new Dictionary<uint, Binding>();
	static uint s_nextId = 1;

	static string key(string path)
	{
		return path.Replace('\\', '/').TrimStart('/');
	}

	internal uint Bind(string srcPath)
	{
		Binding b = new Binding { owner = this };
		if (Directory.Exists(srcPath)) {
			b.folder = srcPath;
		} else {
			b.files = new Dictionary<string, byte[]>();
			using (ZipArchive zip = ZipFile.OpenRead(srcPath)) {
				foreach (ZipArchiveEntry entry in zip.Entries) {
					if (entry.FullName.EndsWith("/")) { continue; }
					using (Stream s = entry.Open())
					using (MemoryStream m = new MemoryStream()) {
						s.CopyTo(m);
						b.files[key(entry.FullName)] = m.ToArray();
					}
				}
			}
		}
		uint id = s_nextId++;
		s_bindings[id] = b;
		return id;
	}

	// The binding that holds the file (highest priority first, then the earliest bound), or null.
	Binding find(string k)
	{
		foreach (KeyValuePair<uint, Binding> pair in s_bindings.OrderByDescending(p => p.Value.priority).ThenBy(p => p.Key)) {
			Binding b = pair.Value;
			if (b.owner == this && (b.files != null ? b.files.ContainsKey(k) : File.Exists(Path.Combine(b.folder, k)))) { return b; }
		}
		return null;
	}

	internal byte[] Read(string path)
	{
		string k = key(path);
		Binding b = find(k);
		if (b == null) { return null; }
		return b.files != null ? b.files[k] : File.ReadAllBytes(Path.Combine(b.folder, k));
	}

	public long GetFileSize(string path)
	{
		string k = key(path);
		Binding b = find(k);
		if (b == null) { return -1; }
		return b.files != null ? b.files[k].Length : new FileInfo(Path.Combine(b.folder, k)).Length;
	}

	public static void SetPriority(uint bindId, int priority)
	{
		Binding b;
		if (s_bindings.TryGetValue(bindId, out b)) { b.priority = priority; }
	}

	public static void Unbind(uint bindId)
	{
		s_bindings.Remove(bindId);
	}

	public void Dispose()
	{
		foreach (uint id in new List<uint>(s_bindings.Keys)) {
			if (s_bindings[id].owner == this) { s_bindings.Remove(id); }
		}
	}
}
