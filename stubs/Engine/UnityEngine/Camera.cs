// Stand-in for UnityEngine.Camera: a camera component that renders nothing.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
	}
}
