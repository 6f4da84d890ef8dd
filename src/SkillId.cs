/*
 * Skill identifiers, with negative values for wait and deffence.
 */
using UnityEngine;

public enum SkillId
{
	wait = -2,
	/// <summary>
	/// deffence takes -1, one past wait, and none restarts the count at 0.
	/// </summary>
	deffence,
	none = 0,
	param_wait = 10001,
	param_deffence = 10002
}
