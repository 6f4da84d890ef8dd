/*
 * Static holder with a single message label, EVENT_CAUTION_00, so MAX is 1.
 */
using UnityEngine;

public static class commonMessage
{
	public enum ELabels
	{
		EVENT_CAUTION_00,
		MAX
	}
}
