/*
 * Declares only MAX, fixed at 32, with no named flags.
 */
using UnityEngine;

public enum ServerFlagType
{
	MAX = 32
}
