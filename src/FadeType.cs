/// <summary>
/// Fade kinds numbered from zero, MASTER first; MAX equals the count, 4.
/// </summary>
public enum FadeType
{
	MASTER,
	HALF,
	UNDER_MENU,
	MASTER_WHITE,
	MAX
}
