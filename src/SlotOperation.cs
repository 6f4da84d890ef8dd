/*
 * Slot operations numbered 0 through 8, with Skl1 through Skl5 taking 4 through 8.
 */
using UnityEngine;

public enum SlotOperation
{
	Atk,
	Def,
	Wait,
	System,
	Skl1,
	Skl2,
	Skl3,
	Skl4,
	Skl5
}
