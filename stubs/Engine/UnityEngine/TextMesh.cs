// Stand-in for UnityEngine.TextMesh: 3D text; keeps its text.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}
}
