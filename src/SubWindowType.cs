/*
 * Sub-window kinds numbered from NONE at 0, where MAX, at 6, counts the entries before it.
 */
using UnityEngine;

public enum SubWindowType
{
	NONE,
	OK,
	YES_NO,
	OK_S,
	YES_NO_S,
	DOWNLOAD_DATA,
	MAX
}
