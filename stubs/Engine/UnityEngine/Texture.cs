// Stand-in for UnityEngine.Texture and UnityEngine.Texture2D: image assets. Art is missing, so these are
// blank placeholders.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal Texture() { }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D() { }
	}
}
