/*
 * Labels for eleven battle challenge messages, nested in a static class that holds nothing else.
 */
using UnityEngine;

public static class battlechallengeMessage
{
	public enum ELabels
	{
		BATTLE_CHALLENGE_00,
		BATTLE_CHALLENGE_01,
		BATTLE_CHALLENGE_02,
		BATTLE_CHALLENGE_03,
		BATTLE_CHALLENGE_04,
		BATTLE_CHALLENGE_05,
		BATTLE_CHALLENGE_06,
		BATTLE_CHALLENGE_07,
		BATTLE_CHALLENGE_08,
		BATTLE_CHALLENGE_09,
		BATTLE_CHALLENGE_10,
		/// <summary>
		/// MAX is 11, one past BATTLE_CHALLENGE_10, so it equals the label count.
		/// </summary>
		MAX
	}
}
