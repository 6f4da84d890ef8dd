// Stand-in for UnityEngine.Material: shader, colour, main texture and named colour properties ("_Color" is
// the main colour). Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

		internal Material() { m_colors["_Color"] = Color.white; }

		/// <summary>A copy of source (a blank material when source is null).</summary>
		public Material(Material source) : this()
		{
			if (source == null) { return; }
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			m_colors = new Dictionary<string, Color>(source.m_colors);
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public Color color { get { return m_colors["_Color"]; } set { m_colors["_Color"] = value; } }

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.m_colors = new Dictionary<string, Color>(m_colors);
			return copy;
		}
	}
}
