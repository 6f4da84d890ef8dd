// Stand-in for UnityEngine.Renderer: holds the material. As in Unity, reading `material` first gives the
// renderer its own copy of the shared material, which is then the shared one too.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material m_sharedMaterial = new Material();
		private bool m_ownMaterial;

		public Material material
		{
			get
			{
				if (!m_ownMaterial && m_sharedMaterial != null)
				{
					m_sharedMaterial = new Material(m_sharedMaterial);
					m_ownMaterial = true;
				}
				return m_sharedMaterial;
			}
			set { m_sharedMaterial = value; m_ownMaterial = true; }
		}

		public Material sharedMaterial { get { return m_sharedMaterial; } }

		internal override void ResetEngineState(GameObject owner)
		{
			base.ResetEngineState(owner);
			m_ownMaterial = false;
		}
	}
}
