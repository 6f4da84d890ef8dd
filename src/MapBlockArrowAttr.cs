/// <summary>
/// Arrow directions are single bits, so one value can hold several, combined with OR.
/// </summary>
public enum MapBlockArrowAttr
{
	UP_ARROW = 1,
	RIGHT_ARROW = 2,
	DOWN_ARROW = 4,
	LEFT_ARROW = 8
}
