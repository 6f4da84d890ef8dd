/// <summary>
/// Four values from 1 to 4. The default value 0 names no member.
/// </summary>
public enum tribeId
{
	IMPULSE = 1,
	COVERT = 2,
	PSYCHO = 3,
	CYPHER = 4
}
