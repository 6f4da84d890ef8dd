/*
 * Holds the parsed "result" object of the combo collection request: the combo entries with their
 * stats and a collected count.
 */
using System.Collections.Generic;

public class NetResultComboCollectionData : JsonTable
{
	public class ComboData : JsonTable
	{
		public string	name;
		public string	description;
		public int		hp;
		public int		attack;
		public int		defence;
	}

	public List<ComboData> collectionData;
	public int collectCount;
}
