// Stand-in for UnityEngine.KeyCode: the keys the code reads (values as Unity's).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		D = 100
	}
}
