// Stands in for UnityEngine.WWWForm: url-encoded form fields to POST with WWW.
using System;
using System.Collections;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly StringBuilder m_fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_fields.Length > 0) m_fields.Append('&');
			// A null value is sent as an empty field in this stub; Unity's WWWForm throws when it
			// encodes a null value.
			m_fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public byte[] data { get { return Encoding.UTF8.GetBytes(m_fields.ToString()); } }
	}
}
