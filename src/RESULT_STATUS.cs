/*
 * Outcome values a ResponseCallback writes back through its ref status parameter.
 */
using UnityEngine;

public enum RESULT_STATUS
{
	NEXT,
	BREAK_END,
	RETRY
}
