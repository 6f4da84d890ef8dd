/// <summary>
/// Languages numbered from zero with JAPANESE first; MAX equals the count, 6.
/// </summary>
public enum ELanguage
{
	JAPANESE,
	ENGLISH,
	FRENCH,
	ITALIAN,
	SPANISH,
	GERMAN,
	MAX
}
