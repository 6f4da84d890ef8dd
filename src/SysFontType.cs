/*
 * System font types, where MAX, at 3, equals the number of entries before it.
 */
using UnityEngine;

public enum SysFontType
{
	TYPE_0,
	TYPE_0_L,
	TYPE_0_S,
	MAX
}
