// Stand-in game server: the in-memory state behind the answers (accounts, players, monsters,
// friends, items, labyrinth and search progress) and the JSON shapes the client reads from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
	sealed class Session { public byte[] Key; public Account Account; }

	sealed class Account { public string Id; public string DeviceId; public Player Player; }

	sealed class Monster { public long Seq; public long MasterId; public int Lv = 1; public int Exp; public int[] SkillLv; }

	sealed class BbsMessage { public int Seq; public Player Writer; public string Body; public DateTime At; }

	sealed class Active
	{
		public JsonNode Labyrinth; public long LabyrinthId; public Player Friend; public int Floor;
		public HashSet<(int, int)> Walked = new HashSet<(int, int)>(); public uint Flags;
	}

	sealed class Search { public JsonNode Searcher, Place; public DateTime End; }

	sealed class Present { public int Id; public string Type; public long Target; public int Amount; public string Message; }

	sealed class Player
	{
		public uint Id; public string Nickname; public string Password, LinkedId;
		public int Lv = 1, Exp, Gold = 1000, Power = 10, PowerMax = 10, Bp = 3, BpMax = 3, RemainPoint, Sp = 10, Fp;
		public List<Monster> Monsters = new List<Monster>();
		public long[] Party = { -1, -1, -1, -1, -1, -1 };	// six places, as the client's formation (MyPageFormationMenu: FORMATION_NUM_MAX)
		public int Leader, FriendSlot = -1;
		public HashSet<uint> Friends = new HashSet<uint>(), Requesting = new HashSet<uint>(), Unanswered = new HashSet<uint>(), Ignored = new HashSet<uint>();
		public Dictionary<uint, DateTime> FriendSince = new Dictionary<uint, DateTime>();
		public int RemovedToday, BringCount, PendingPurchase;
		public List<BbsMessage> Board = new List<BbsMessage>();
		public Dictionary<string, int> Items = new Dictionary<string, int>();
		public Dictionary<string, int> Tutorial = new Dictionary<string, int>();
		public Dictionary<string, bool> Options = new Dictionary<string, bool> { { "is_notification", true }, { "is_twitter", false }, { "is_facebook", false } };
		public HashSet<long> Collected = new HashSet<long>(), Cleared = new HashSet<long>(), Searched = new HashSet<long>();
		public HashSet<string> GlobalFlags = new HashSet<string>();
		public Active Active; public Search Search;
		public List<Present> Presents = new List<Present>();
		public DateTime LastLogin = DateTime.MinValue; public int LoginDays;
		public DateTime PowerAt, BpAt;	// when power and BP last changed or came back (Recover)
		// ACCESS answers given (table, args, param → the answer's JSON), for telling the client which went stale (@rmc).
		public Dictionary<string, (string Table, JsonObject Args, string Param, string Json)> Sent = new Dictionary<string, (string, JsonObject, string, string)>();
	}

	public sealed partial class GameServer
	{
		static readonly string[] UrlKeys = Enum("AUTH_RESOURCE PLAYER_CREATE PLAYER_MIGRATION PLAYER_DELETE PARTY_UPDATE PLAYER_HOME_INFO " +
			"PLAYER_HOME_LOGIN PLAYER_LOGIN_ATEAMID ACCESS OPTION_SET OPTION_GET SUMMON GET_HOME_FRIEND_DATA GET_UNANSWERED_FRIEND_DATA " +
			"GET_REQUESTING_FRIEND_DATA AUTO_SEARCH_FRIEND GET_FRIEND_DETAIL_DATA FRIEND_REQUEST CANCEL_FRIEND_REQUEST CAN_REQUEST_FRIEND " +
			"ALLOW_FRIEND_REQUEST DENIAL_FRIEND_REQUEST REMOVE_FRIEND SET_IGNORE_FRIEND GET_BBS_MESSAGE WRITE_BBS_MESSAGE DELETE_BBS_MESSAGE " +
			"GET_SACRIFICE_COST_BONUS GET_SACRIFICE_EXPECTED_PARAM EXECUTE_SACRIFICE LABYRINTH_DECISION LABYRINTH_NEXT_RANDOM " +
			"LABYRINTH_RESULT LABYRINTH_GREET LABYRINTH_RETIRE LABYRINTH_PAY_COST MONSTER_SELL GET_MONSTER_SALE_GOLD GET_HAVING_ITEM_DATA " +
			"MONSTER_TRADE " +
			"USE_ITEM ITEM_PACKAGE DISTRIBUTE_STATUS_POINT PURCHASE_REQUEST PURCHASE_PROCESS PURCHASE_COMPLETE GET_INFORMATION_DATA " +
			"INFORMATION_INDEX DOWNLOAD HELP WEB_VIEW GET_MONSTER_COLLECTION_DATA GET_COMBO_COLLECTION_DATA GET_TITLE_COLLECTION_DATA " +
			"GET_SEARCHER_LIST GET_SEARCH_PLACE GET_SEARCH_PLACE_ALL SEARCH_DECISION GET_SEARCH_STATUS SEARCH_RESULT SHOP_ITEM_ALL " +
			"PURCHASE_ITEM GET_PACKAGE_LIST GET_PACK_ITEM_ID PURCHASE_PACK_ITEM GET_DUNGEON_ITEM_DATA PRESENT_BOX_INDEX PRESENT_BOX_RECEIVE " +
			"PURCHASE_INDEX GET_MISSION_DATA GET_TUTORIAL_FLAG GET_TUTORIAL_FLAG_ALL SET_TUTORIAL_FLAG AUTH_RESIST_ASSET_LIST_VERSION");

		static readonly string[] TutorialNames = Enum("home mission dungeon_result dungeon_game_flow dungeon_warp dungeon_battle_boss " +
			"dungeon_battle_boss_defeat search_decision search_end summon limited_summon formation sacrifice profile present_box collection battle");

		// server_state (ServerStateType.cs): money max, removable friends a day, monster box, four tribe boxes,
		// friend point for meeting a friend, download timeout.
		static readonly int[] ServerState = { 9999999, 5, 100, 25, 25, 25, 25, 10, 0 };
		const int MaxFriends = 20;
		// The id service consumer secret of the client build (AteamIdManager.createConfig).
		const string IdConsumerSecret = "YOUR_CONSUMER_SECRET";

		static string[] Enum(string names) { return names.Split(' '); }

		readonly JsonNode M = LoadMaster();
		readonly Random m_random = new Random(1);
		List<Account> m_accounts => m_world.Accounts;
		List<Player> m_players => m_world.Players;
		HashSet<string> m_orders => m_world.Orders;
		ref long m_seq => ref m_world.Seq;
		ref int m_counter => ref m_world.Counter;

		static JsonNode LoadMaster()
		{
			using (Stream s = typeof(GameServer).Assembly.GetManifestResourceStream("master.json"))
				return JsonNode.Parse(s);
		}

		/// <summary>The other players a new player meets: friend candidates for search, requests and the dungeon.</summary>
		void SeedWorld()
		{
			foreach (JsonNode bot in M["bots"].AsArray()) {
				Player p = NewPlayer((string)bot["nickname"], (long)bot["monster"]);
				p.Lv = (int)bot["lv"];
				p.LastLogin = DateTime.Now;
			}
		}

		Player NewPlayer(string nickname, long firstMonster)
		{
			Player p = new Player { Id = (uint)(1000 + m_players.Count + 1), Nickname = nickname };
			Monster m = AddMonster(p, firstMonster);
			p.Party[0] = m.Seq;
			foreach (string name in TutorialNames) p.Tutorial[name] = 0;
			m_players.Add(p);
			return p;
		}

		Monster AddMonster(Player p, long masterId)
		{
			if (p.Monsters.Count >= ServerState[2]) throw Fail(ERROR_COUNT_OVER, "monster box full");
			Monster m = new Monster { Seq = m_seq++, MasterId = masterId, SkillLv = MasterMonster(masterId)["skill_lv"].AsArray().Select(n => (int)n).ToArray() };
			p.Monsters.Add(m);
			p.Collected.Add(masterId);
			return m;
		}

		// ---- master lookups ----

		JsonNode Find(string table, string key, object value)
		{
			string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			return M[table].AsArray().FirstOrDefault(n => Str(n, key) == text);
		}

		JsonNode MasterMonster(long id) { return Find("monsters", "monster_id", id) ?? throw Fail(ERROR_DATA_NOT_EXIST, "monster " + id); }

		Player PlayerById(string id)
		{
			return uint.TryParse(id, out uint pid) ? m_players.FirstOrDefault(p => p.Id == pid) : null;
		}

		static Player Me(Session s)
		{
			if (s.Account?.Player == null) throw Fail(ERROR_PLAYER_NOT_CREATED, "no player");
			return s.Account.Player;
		}

		static Monster Owned(Player p, string seq)
		{
			return p.Monsters.FirstOrDefault(m => m.Seq.ToString() == seq) ?? throw Fail(ERROR_DATA_NOT_EXIST, "monster " + seq);
		}

		// ---- rules ----

		static int NeedExp(int lv) { return lv * 100; }

		static int Grow(JsonNode t, string key, int lv) { return (int)t[key] * (9 + lv) / 10; }

		int SaleGold(Monster m) { return (int)MasterMonster(m.MasterId)["drop_gold"] * m.Lv; }

		/// <summary>Adds experience to a player: every level up gives 3 status points and refills stamina.</summary>
		static int GainPlayerExp(Player p, int exp)
		{
			int ups = 0;
			for (p.Exp += exp; p.Exp >= NeedExp(p.Lv); ups++) {
				p.Exp -= NeedExp(p.Lv);
				p.Lv++;
				p.RemainPoint += 3;
				p.Power = p.PowerMax;
			}
			return ups;
		}

		int RecoverTime(string gauge) { return (int)M["recover"][gauge]; }

		/// <summary>Power and BP come back one point per interval (master "recover") since their last change, up to their maximum.</summary>
		void Recover(Player p)
		{
			DateTime now = DateTime.Now;
			Regain(ref p.Power, p.PowerMax, ref p.PowerAt, RecoverTime("power"), now);
			Regain(ref p.Bp, p.BpMax, ref p.BpAt, RecoverTime("bp"), now);
		}

		static void Regain(ref int value, int max, ref DateTime at, int interval, DateTime now)
		{
			if (value < max) {
				long points = (long)(now - at).TotalSeconds / interval;
				value = (int)Math.Min(max, value + points);
				at = at.AddSeconds(points * interval);
			}
			if (value >= max) at = now;
		}

		/// <summary>Seconds until a gauge is full: the rest of the running interval, then one interval a missing point.</summary>
		static int RestTime(int value, int max, DateTime at, int interval)
		{
			return value >= max ? 0 : (max - value) * interval - (int)(DateTime.Now - at).TotalSeconds;
		}

		static void GainMonsterExp(Monster m, int lvMax, int exp)
		{
			for (m.Exp += exp; m.Lv < lvMax && m.Exp >= NeedExp(m.Lv); m.Lv++) m.Exp -= NeedExp(m.Lv);
			if (m.Lv >= lvMax) m.Exp = 0;
		}

		// ---- JSON shapes the client converts ----

		/// <summary>CharaData (CharaBattle.cs) of a monster at a level.</summary>
		JsonObject Chara(long masterId, int lv, long seq = 0, int exp = 0)
		{
			JsonNode t = MasterMonster(masterId);
			JsonObject c = new JsonObject {
				["id"] = seq, ["monster_id"] = masterId, ["name"] = (string)t["name"], ["description"] = (string)t["description"],
				["species"] = (int)t["species"], ["species_name"] = (string)M["species"][Str(t, "species")],
				["rarity"] = (int)t["rarity"], ["tribe"] = (int)t["tribe"], ["tribe_name"] = (string)M["tribe"][Str(t, "tribe")],
				["resource_name"] = (string)t["resource_name"], ["location"] = -1, ["is_leader"] = false,
				["bp"] = (int)t["bp"], ["exp"] = exp, ["maxExp"] = NeedExp(lv), ["lv"] = lv, ["lv_max"] = (int)t["lv_max"],
				["drop_gold"] = (int)t["drop_gold"], ["is_sellable"] = true, ["effect"] = "", ["se"] = "", ["voice"] = "",
			};
			foreach (string k in Enum("hpMax atk def spd")) c[k] = Grow(t, k, lv);
			foreach (string k in Enum("luck hit dog cri aiType atk_rate def_rate none_rate skill_id skill_lv skill_rate")) c[k] = t[k].DeepClone();
			SkillSlots(c);
			return c;
		}

		// Three skill slots, parallel in skill_id and skill_lv: 0 for none, at level 1 (CharaData).
		static void SkillSlots(JsonObject c)
		{
			for (JsonArray skills = c["skill_id"].AsArray(); skills.Count < 3; ) skills.Add(0);
			for (JsonArray levels = c["skill_lv"].AsArray(); levels.Count < 3; ) levels.Add(1);
		}

		JsonObject Chara(Player owner, Monster m)
		{
			JsonObject c = Chara(m.MasterId, m.Lv, m.Seq, m.Exp);
			int slot = Array.IndexOf(owner.Party, m.Seq);
			c["location"] = slot;
			c["is_leader"] = slot >= 0 && slot == owner.Leader;
			c["is_sellable"] = slot < 0;
			JsonNode trade = TradeOf(m);
			c["is_tradable"] = trade != null;
			c["amount"] = trade == null ? 0 : (int)trade["amount"];
			c["skill_lv"] = Arr(m.SkillLv.Select(l => (JsonNode)l));
			SkillSlots(c);
			return c;
		}

		JsonArray Charas(Player p) { return new JsonArray(p.Monsters.Select(m => (JsonNode)Chara(p, m)).ToArray()); }

		Monster LeaderOf(Player p)
		{
			long seq = p.Party[Math.Clamp(p.Leader, 0, p.Party.Length - 1)];
			return p.Monsters.FirstOrDefault(m => m.Seq == seq) ?? p.Monsters.FirstOrDefault();
		}

		// recover*Time: the seconds a point (PlayerData.UpdatePower); bonusRestTime: until the next day's first login (HomeLogin).
		JsonObject PlayerData(Player p)
		{
			return new JsonObject {
				["nickname"] = p.Nickname, ["lv"] = p.Lv, ["exp"] = p.Exp, ["gold"] = p.Gold, ["power"] = p.Power, ["powerMax"] = p.PowerMax,
				["recoverPowerTime"] = RecoverTime("power"), ["recoverPowerMaxRestTime"] = RestTime(p.Power, p.PowerMax, p.PowerAt, RecoverTime("power")),
				["bp"] = p.Bp, ["bpMax"] = p.BpMax, ["recoverBpTime"] = RecoverTime("bp"), ["recoverBpMaxRestTime"] = RestTime(p.Bp, p.BpMax, p.BpAt, RecoverTime("bp")),
				["remainPoint"] = p.RemainPoint,
				["bonusRestTime"] = p.LastLogin.Date == DateTime.Today ? (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds : 0,
			};
		}

		static long Unix(DateTime t) { return t == DateTime.MinValue ? 0 : new DateTimeOffset(t).ToUnixTimeSeconds(); }

		static JsonArray Arr(IEnumerable<JsonNode> items) { return new JsonArray(items.ToArray()); }
	}
}
