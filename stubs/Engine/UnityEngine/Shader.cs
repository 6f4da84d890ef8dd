// Stand-in for UnityEngine.Shader: a named shader handle. Find gives a shader of that name; there is no GPU.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		internal Shader() { }

		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
