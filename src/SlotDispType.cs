/*
 * Slot display types, numbered 0 through 3 in declaration order.
 */
using UnityEngine;

public enum SlotDispType
{
	Model,
	SimpleBord,
	Player,
	Boss
}
