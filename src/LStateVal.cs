/// <summary>
/// Internal state values from zero: main, end window, battle start, win, loss, boss win.
/// </summary>
internal enum LStateVal
{
	LStateMain,
	LStateGotoEndWindow,
	LStateBattleStart,
	LStateBattleWon,
	LStateBattleLost,
	LStateBattleWonBoss
}
