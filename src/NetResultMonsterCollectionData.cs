/*
 * Holds one monster collection entry: its id, whether it is collected, its character data and its
 * illustrator.
 */
using UnityEngine;

public class NetResultMonsterCollectionData : JsonTable
{
	public class IllustratorData : JsonTable
	{
		public string	name;
	}

	public int		id;
	public bool		isCollected;
	public CharaData	charaData;
	public IllustratorData	illustrator;
}
