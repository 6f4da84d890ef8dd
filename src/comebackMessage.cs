/*
 * Static holder for fifteen comeback message labels, numbered 0 through 14.
 */
using UnityEngine;

public static class comebackMessage
{
	public enum ELabels
	{
		COMEBACK_00,
		COMEBACK_01,
		COMEBACK_02,
		COMEBACK_03,
		COMEBACK_04,
		COMEBACK_05,
		COMEBACK_06,
		COMEBACK_07,
		COMEBACK_08,
		COMEBACK_09,
		COMEBACK_10,
		COMEBACK_11,
		COMEBACK_12,
		COMEBACK_13,
		COMEBACK_14,
		/// <summary>
		/// MAX is 15, the label count.
		/// </summary>
		MAX
	}
}
