using UnityEngine;

// ボスアニメーションスプライトの連続再生状態
public enum BossAnmState
{
    NONE,               //　デフォルト
	ENTER,              //　被爆数に応じた登場アニメ
	FW,                 // "待機" loop再生
	AT01,
	AT02,
	AT03,
	AT04,
	DMG01,              // "被爆" ループ再生
	DMG02,
	DIE,                // "死亡" １回再生
	/// <summary>
	/// Kept last so it equals the number of states before it.
	/// </summary>
	MAX
};
