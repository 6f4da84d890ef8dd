// Stands in for NGUI 2.x NGUITools (only the helper that src/ calls).
using UnityEngine;

public static class NGUITools
{
	// Both bounds included.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}
