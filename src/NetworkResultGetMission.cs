/*
 * Response shape for mission data. Worlds contain areas, and areas contain labyrinths. Event areas
 * are listed separately at the top level, each with its own labyrinths.
 */
using System.Collections.Generic;
using LitJson;

public class NetworkResultGetMission : JsonTable
{
	public List<World> world_data;
	public List<Area> event_area_data;

	public class Labyrinth : JsonTable
	{
		public string labyrinth_id;
		public string name;
		public int progress;
		public int power_cost;
	}

	public class Area : JsonTable
	{
		public string area_id;
		public string name;
		public int progress;
		public int sort;
		public List<Labyrinth> labyrinth_data;
	}
	public class World : JsonTable
	{
		public string world_id;
		public string name;
		public string resource_name;
		public int progress;
		public List<Area> area_data;
	}
}
