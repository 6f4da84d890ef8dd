// Stands in for UnityEngine.TextAsset: the bytes of a text or binary resource file.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }

		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Resources.DecodeText(m_bytes); } }
	}
}
