/// <summary>
/// Which side, if either, attacks first; None is zero and thus the default.
/// </summary>
internal enum FirstAttack
{
	None,
	Player,
	Enemy
}
