using UnityEngine;

public enum AdvanceDir
{
	/// <summary>
	/// Declaration order fixes the values, FRONT 0 through NONE 3.
	/// </summary>
	FRONT,		// 正面
	LEFT,		// 左から出てくる
	RIGHT,		// 右から出てくる
	NONE,		// 出てこない
};
