/*
 * One page of search places for a world, filled from a reply's "result"; page_num and max_page
 * give the position within the pages.
 */
using System.Collections.Generic;

public class NetworkResultGetSearchPlace : JsonTable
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

	public List<NetworkResultGetSearchPlace.Place> search_place;

	public int page_num;

	public int max_page;
}
