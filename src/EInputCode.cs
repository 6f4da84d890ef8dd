/*
 * Input codes are single bits, so values combine with OR and test by mask.
 */
using System;

[Flags]
public enum EInputCode
{
	RIGHT = 1,
	LEFT = 2,
	UP = 4,
	DOWN = 8,
	DECISION = 0x10,
	ANDROID_BACK = 0x20,
	DEBUG = 0x80
}
