// Stand-in game server: its state kept in one file ("GameServer.json") of the folder the host hands it,
// read at start and written after each call, so that accounts, players and their labyrinths outlive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LocalServer
{
	/// <summary>All that the handlers keep, written whole: what is added to it, or to the objects it holds, is kept too.</summary>
	sealed class World
	{
		public List<Account> Accounts = new List<Account>();
		public List<Player> Players = new List<Player>();
		public HashSet<string> Orders = new HashSet<string>();
		public long Seq = 1;
		public int Counter = 1;
	}

	public sealed partial class GameServer
	{
		static readonly JsonSerializerOptions SaveOptions = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };

		World m_world = new World();
		string m_file;

		/// <summary>Keeps the state in the folder (none: in memory only); a state kept there before replaces the new world.</summary>
		void Load(string folder)
		{
			if (string.IsNullOrEmpty(folder)) return;
			Directory.CreateDirectory(folder);
			m_file = Path.Combine(folder, "GameServer.json");
			if (File.Exists(m_file)) m_world = JsonSerializer.Deserialize<World>(File.ReadAllText(m_file), SaveOptions);
		}

		void Save()
		{
			if (m_file != null) File.WriteAllText(m_file, JsonSerializer.Serialize(m_world, SaveOptions));
		}
	}
}
