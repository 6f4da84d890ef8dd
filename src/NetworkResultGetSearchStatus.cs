
/// <summary>
/// Holds a search status reply: the is_searching and is_end_search flags, the searcher and place
/// involved, and search_end_time; its nested Searcher and Place are distinct types from the
/// same-named ones in other result classes.
/// </summary>
public class NetworkResultGetSearchStatus : JsonTable
{
	public class Searcher : JsonTable
	{
		public string searcher_id;

		public string resource_name;

		public string name;

		public string description;

		public int item;

		public int item_rank_up;

		public int monster;

		public int monster_rank_up;

		public int gold;

		public int friend;

		public int item_max_num;

		public int search_time;

		public int sp_cost;

		public string favorite_terrain_name;
	}

	public class Place : JsonTable
	{
		public string place_id;

		public string resource_name;

		public string name;

		public string terrain_name;

		public string monster_info;
	}

	public bool is_searching;

	public bool is_end_search;

	public NetworkResultGetSearchStatus.Searcher searcher;

	public NetworkResultGetSearchStatus.Place place;

	public int search_end_time;
}
