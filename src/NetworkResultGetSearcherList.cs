/*
 * Searcher list reply, filled by NetworkRequestGetSearcherList from a "result" object: one
 * Searcher entry per searcher plus expiration_date_time.
 */
using System.Collections.Generic;

public class NetworkResultGetSearcherList : JsonTable
{
	public class Searcher : JsonTable
	{
		public string searcher_id;

		public string resource_name;

		public string name;

		public string description;

		public int item;

		public int monster;

		public int gold;

		public int friend;

		public int item_max_num;

		public int search_time;

		public int sp_cost;

		public int favorite_terrain;

		public string favorite_terrain_name;

		/// <summary>
		/// An int, unlike the bool flags in the other result types.
		/// </summary>
		public int is_twice_terrain_effect;
	}

	public List<NetworkResultGetSearcherList.Searcher> searcher;

	public int expiration_date_time;
}
