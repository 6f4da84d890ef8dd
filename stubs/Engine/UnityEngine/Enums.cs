// Stands in for UnityEngine's enums SendMessageOptions, HideFlags, RuntimePlatform and NetworkReachability
// (the members src/ names, plus the value the stand-in reports).
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public enum HideFlags
	{
		None = 0,
		NotEditable = 8,
	}

	public enum RuntimePlatform
	{
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2,
	}
}
