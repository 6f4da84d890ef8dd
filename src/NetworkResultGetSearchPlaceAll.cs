/*
 * All search places grouped by world, filled from a reply's "result"; each World nests its own
 * Place list.
 */
using System.Collections.Generic;

public class NetworkResultGetSearchPlaceAll : JsonTable
{
	public class Place : JsonTable
	{
		public string place_id;

		public string resource_name;

		public string name;

		public int terrain_id;

		public string terrain_name;

		public string monster_info;

		public int pos_x;

		public int pos_y;

		public int width;

		public int height;

		public bool searched;
	}

	public class World : JsonTable
	{
		public string world_id;

		public string resource_name;

		public List<NetworkResultGetSearchPlaceAll.Place> search_place;
	}

	public List<NetworkResultGetSearchPlaceAll.World> search_world;

	/// <summary>
	/// Read alongside search_world from the same "result" object.
	/// </summary>
	public string open_place_id;
}
