// Stands in for Prime31.Utils (the plug-ins' debug helper).
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(obj);
		}
	}
}
