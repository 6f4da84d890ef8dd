// Stand-in game server: missions and labyrinths (choice, map data, progress, result, retire, the
// battle-skip cost) and searches (searchers, places, start, status, result).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
	public sealed partial class GameServer
	{
		/// <summary>Labyrinth ids as DungeonNetwork reads them: world in bits 40-55, area in 24-39, labyrinth in 0-23.</summary>
		static long LabId(long world, long area = 0, long lab = 0) { return (world << 40) | (area << 24) | lab; }

		IEnumerable<(JsonNode World, JsonNode Area, JsonNode Lab, long Id)> Labyrinths()
		{
			foreach (JsonNode w in M["worlds"].AsArray())
				foreach (JsonNode a in w["areas"].AsArray())
					foreach (JsonNode l in a["labyrinths"].AsArray())
						yield return (w, a, l, LabId((long)w["world"], (long)a["area"], (long)l["labyrinth"]));
		}

		/// <summary>The first labyrinth is open; each next one opens when the one before it is cleared.</summary>
		List<long> OpenLabyrinths(Player p)
		{
			List<long> all = Labyrinths().Select(x => x.Id).ToList();
			return all.Where((id, i) => i == 0 || p.Cleared.Contains(all[i - 1])).ToList();
		}

		JsonNode Missions(Player p)
		{
			List<long> open = OpenLabyrinths(p);
			int Progress(IEnumerable<long> ids) { List<long> l = ids.ToList(); return l.Count == 0 ? 0 : 100 * l.Count(p.Cleared.Contains) / l.Count; }
			var all = Labyrinths().ToList();
			JsonArray worlds = Arr(M["worlds"].AsArray().Select(w => (JsonNode)new JsonObject {
				["world_id"] = LabId((long)w["world"]).ToString(), ["name"] = (string)w["name"], ["resource_name"] = (string)w["resource_name"],
				["progress"] = Progress(all.Where(x => x.World == w).Select(x => x.Id)),
				["area_data"] = Arr(w["areas"].AsArray().Where(a => all.Any(x => x.Area == a && open.Contains(x.Id))).Select(a => (JsonNode)new JsonObject {
					["area_id"] = LabId((long)w["world"], (long)a["area"]).ToString(), ["name"] = (string)a["name"], ["sort"] = (int)a["sort"],
					["progress"] = Progress(all.Where(x => x.Area == a).Select(x => x.Id)),
					["labyrinth_data"] = Arr(all.Where(x => x.Area == a && open.Contains(x.Id)).Select(x => (JsonNode)new JsonObject {
						["labyrinth_id"] = x.Id.ToString(), ["name"] = (string)x.Lab["name"], ["progress"] = p.Cleared.Contains(x.Id) ? 100 : 0,
						["power_cost"] = (int)x.Lab["power_cost"] })),
				})),
			}));
			return new JsonObject { ["world_data"] = worlds, ["event_area_data"] = new JsonArray() };
		}

		JsonNode LabyrinthDecision(Player p, JsonNode r)
		{
			long id = Num(r, "labyrinth_id");
			var found = Labyrinths().FirstOrDefault(x => x.Id == id);
			if (found.Lab == null || !OpenLabyrinths(p).Contains(id)) throw Fail(ERROR_DATA_NOT_EXIST, "labyrinth " + id);
			string friendId = Str(r, "friend_id");
			Player friend = string.IsNullOrEmpty(friendId) || friendId == "0" ? null : Other(p, r);
			int cost = (int)found.Lab["power_cost"];
			if (p.Power < cost) throw Fail(ERROR_COST_SHOTAGE, "not enough stamina");
			p.Power -= cost;
			if (friend != null) friend.BringCount++;
			p.Active = new Active { Labyrinth = found.Lab, LabyrinthId = id, Friend = friend };
			p.Active.Walked.Add(Cell(found.Lab, "startId"));
			return null;
		}

		/// <summary>The cell holding the marker, 1-based as the client counts walked points, battles and friends.</summary>
		static (int, int) Cell(JsonNode lab, string marker)
		{
			int i = lab["blocks"].AsArray().Select((b, n) => (b, n)).First(x => (int)(x.b[marker] ?? 0) > 0).n;
			return (i % (int)lab["width"] + 1, i / (int)lab["width"] + 1);
		}

		IEnumerable<long> Enemies(JsonNode lab, int partyId = -1)
		{
			return lab["parties"].AsArray().Where(x => partyId < 0 || (int)x["id"] == partyId).SelectMany(x => x["enemyIdList"].AsArray().Select(e => (long)e));
		}

		/// <summary>The exp an enemy gives: 5 a battle point.</summary>
		int EnemyExp(long enemy) { return 5 * (int)MasterMonster(enemy)["bp"]; }

		/// <summary>What beating a party drops: its first enemy, as the id of its json_drop_monster_data entry.</summary>
		JsonArray DropIds(JsonNode lab, int partyId)
		{
			List<long> enemies = Enemies(lab).Distinct().ToList();
			return new JsonArray(Enemies(lab, partyId).Take(1).Select(e => (JsonNode)(enemies.IndexOf(e) + 1)).ToArray());
		}

		/// <summary>The party fought on a cell (1-based): its battle's, else that of the boss on its block.</summary>
		static int? PartyAt(JsonNode lab, long x, long y)
		{
			JsonNode battle = lab["battles"].AsArray().FirstOrDefault(b => (int)b["x"] == x && (int)b["y"] == y);
			if (battle != null) return (int)battle["partyId"];
			int bossId = (int)(lab["blocks"][(int)((y - 1) * (int)lab["width"] + x - 1)]["bossId"] ?? 0);
			return (int?)lab["bosses"]?.AsArray().FirstOrDefault(b => (int)b["id"] == bossId)?["party_id"];
		}

		/// <summary>The ActiveLabyrinthInfo params (MapData.cs shapes) of the labyrinth in progress.</summary>
		JsonNode LabyrinthInfo(Player p, string param)
		{
			Active a = p.Active;
			JsonNode lab = a.Labyrinth;
			List<JsonObject> party = p.Party.Select(seq => p.Monsters.FirstOrDefault(m => m.Seq == seq)).Where(m => m != null).Select(m => Chara(p, m)).ToList();
			long[] enemies = Enemies(lab).Distinct().ToArray();
			switch (param) {
				case "json_map_data":
					return Arr(lab["blocks"].AsArray().Select(b => {
						JsonObject o = new JsonObject { ["panel"] = 0, ["arw"] = 0, ["stop"] = false, ["noEnemy"] = false, ["startId"] = 0, ["goalId"] = 0,
							["doorId"] = 0, ["bossId"] = 0, ["evtObjId"] = 0 };	// no eventId/afterEventId/warpId: the client reads null as none
						foreach (KeyValuePair<string, JsonNode> kv in b.AsObject()) o[kv.Key] = kv.Value.DeepClone();
						return (JsonNode)o;
					}));
				// totalStep: the blocks with arrows, the ones GetSearchPercent counts against it.
				case "json_map_info_data":
					return new JsonObject { ["width"] = (int)lab["width"], ["height"] = (int)lab["height"], ["world"] = a.LabyrinthId >> 40,
						["area"] = (a.LabyrinthId >> 24) & 0xFFFF, ["labyrinth"] = a.LabyrinthId & 0xFFFFFF, ["name"] = (string)lab["name"],
						["resource"] = (string)lab["resource"], ["footSe"] = (string)lab["footSe"],
						["totalStep"] = lab["blocks"].AsArray().Count(b => (int)(b["arw"] ?? 0) > 0), ["isRandomMap"] = false, ["eventList"] = new JsonArray() };
				case "json_event_data": return lab["events"]?.DeepClone() ?? new JsonArray();
				case "json_boss_data":
					return Arr((lab["bosses"]?.AsArray() ?? new JsonArray()).Select(b => { JsonNode o = b.DeepClone();
						o["resultMonsterIdList"] = DropIds(lab, (int)b["party_id"]); o["resultItemList"] = new JsonArray(); return o; }));
				case "json_friend_data": {
					Monster leader = a.Friend != null ? LeaderOf(a.Friend) : null;
					if (leader == null) return new JsonArray();
					(int x, int y) = Cell(lab, "startId");
					JsonObject c = Chara(a.Friend, leader);
					return new JsonArray(new JsonObject { ["x"] = x, ["y"] = y, ["player_id"] = a.Friend.Id.ToString(), ["resource_name"] = (string)c["resource_name"],
						["name"] = a.Friend.Nickname, ["lv"] = a.Friend.Lv, ["bp"] = (int)c["bp"] });
				}
				case "json_battle_data":
					return Arr(lab["battles"].AsArray().Select(b => (JsonNode)new JsonObject { ["x"] = (int)b["x"], ["y"] = (int)b["y"],
						["partyId"] = (int)b["partyId"], ["resultMonsterIdList"] = DropIds(lab, (int)b["partyId"]), ["resultItemList"] = new JsonArray() }));
				case "map_num": return 1;
				case "active_num": return a.Floor;
				case "json_party_data": return lab["parties"].DeepClone();
				case "json_monster_data": return Arr(enemies.Select(e => { JsonObject c = Chara(e, 1); c["id"] = e; c["exp"] = EnemyExp(e); return (JsonNode)c; }));
				case "json_player_monster_data": return Arr(party);
				case "json_skill_data":
					return Arr(enemies.Select(e => Chara(e, 1)).Concat(party).SelectMany(c => c["skill_id"].AsArray().Select(s => (int)s))
						.Distinct().Select(Skill).Where(s => s != null));
				case "json_drop_monster_data":
					return Arr(enemies.Select((e, i) => { JsonNode t = MasterMonster(e); return (JsonNode)new JsonObject { ["id"] = i + 1, ["monsterId"] = e,
						["rarity"] = (int)t["rarity"], ["name"] = (string)t["name"], ["resourceName"] = (string)t["resource_name"] }; }));
				case "json_item_data":
					return Arr(M["items"].AsArray().Select(i => (JsonNode)new JsonObject { ["id"] = long.Parse((string)i["itemId"]), ["name"] = (string)i["name"] }));
			}
			return null;
		}

		/// <summary>Stores what the client walked and the flags it set (ComeBackDungeonData).</summary>
		static void Progress(Player p, JsonNode r)
		{
			if (p.Active == null) throw Fail(ERROR_DATA_NOT_EXIST, "no labyrinth in progress");
			foreach (JsonNode w in r["walked"] as JsonArray ?? new JsonArray()) p.Active.Walked.Add(((int)Num(w, "x"), (int)Num(w, "y")));
			if (r["labyrinth_flag"] != null) p.Active.Flags = (uint)Num(r["labyrinth_flag"], "m_flags");
			if (r["global_flag"]?["m_list"] is JsonObject flags)
				foreach (KeyValuePair<string, JsonNode> f in flags) if (Flag(flags, f.Key)) p.GlobalFlags.Add(f.Key); else p.GlobalFlags.Remove(f.Key);
		}

		static JsonNode LabyrinthNext(Player p, JsonNode r)
		{
			Progress(p, r);
			p.Active.Floor++;
			return null;
		}

		/// <summary>Rewards: the labyrinth's exp and money, the gold of each money event (type 1) whose map flag (bit id - 1, the map script's mark) the walk set, plus, for each battle or boss won (no enemy left alive), the enemies' exp and gold and the drops its resultMonsterIdList names.</summary>
		JsonNode LabyrinthResult(Player p, JsonNode r)
		{
			Progress(p, r);
			Active a = p.Active;
			JsonNode lab = a.Labyrinth;
			List<int> won = (r["battle_result"] as JsonArray ?? new JsonArray()).Where(b => (b["is_alive"] as JsonArray ?? new JsonArray()).All(x => Val(x) == 0))
				.Select(b => PartyAt(lab, Num(b, "x"), Num(b, "y"))).Where(b => b != null).Select(b => b.Value).ToList();
			List<long> beaten = won.SelectMany(b => Enemies(lab, b)).ToList();
			long[] dropTable = Enemies(lab).Distinct().ToArray();
			int exp = (int)lab["exp"] + beaten.Sum(EnemyExp), money = (int)lab["money"] + beaten.Sum(e => (int)MasterMonster(e)["drop_gold"]);
			money += (lab["events"]?.AsArray() ?? new JsonArray()).Where(e => (int)e["type"] == 1 && (a.Flags >> ((int)e["id"] - 1) & 1) != 0).Sum(e => (int)e["arg"][0]);
			int fp = a.Friend != null ? ServerState[7] : 0;
			List<long> openBefore = OpenLabyrinths(p);
			bool complete = a.Walked.Contains(Cell(lab, "goalId"));
			if (complete) p.Cleared.Add(a.LabyrinthId);
			JsonArray drops = new JsonArray();
			foreach (JsonNode id in won.SelectMany(b => DropIds(lab, b))) {
				if (p.Monsters.Count >= ServerState[2]) break;
				Monster m = AddMonster(p, dropTable[(int)id - 1]);
				drops.Add(new JsonObject { ["id"] = m.Seq, ["resource"] = (string)MasterMonster(m.MasterId)["resource_name"] });
			}
			p.Gold = Math.Min(ServerState[0], p.Gold + money);
			p.Fp += fp;
			int ups = GainPlayerExp(p, exp);
			foreach (Monster m in p.Monsters.Where(m => Array.IndexOf(p.Party, m.Seq) >= 0)) GainMonsterExp(m, (int)MasterMonster(m.MasterId)["lv_max"], exp);
			p.Active = null;
			var opened = Labyrinths().Where(x => OpenLabyrinths(p).Contains(x.Id) && !openBefore.Contains(x.Id));
			return new JsonObject {
				["exp"] = exp, ["money"] = money, ["fp"] = fp, ["lv"] = p.Lv, ["lvup"] = ups, ["status_point"] = p.RemainPoint, ["drop"] = drops,
				["open_list"] = Arr(opened.Select(x => (JsonNode)new JsonObject { ["labyrinth_id"] = x.Id, ["world_name"] = (string)x.World["name"],
					["area_name"] = (string)x.Area["name"], ["labyrinth_name"] = (string)x.Lab["name"] })),
				["labyrint_name"] = (string)lab["name"], ["is_complete"] = complete, ["reward_item_list"] = new JsonArray(), ["eventData"] = new JsonObject(),
			};
		}

		JsonNode Greet(Player p, JsonNode r)
		{
			Player o = Other(p, r);
			o.BringCount++;
			if (p.Friends.Contains(o.Id)) p.Fp += ServerState[7];
			return null;
		}

		/// <summary>A battle skip costs one ticket (the item whose effect is "skip").</summary>
		JsonNode PayCost(Player p)
		{
			if (p.Active == null) throw Fail(ERROR_DATA_NOT_EXIST, "no labyrinth in progress");
			string id = (string)Find("items", "effect", "skip")["itemId"];
			if (p.Items.GetValueOrDefault(id) == 0) throw Fail(ERROR_COST_SHOTAGE, "no skip ticket");
			p.Items[id]--;
			return new JsonObject { ["item_id"] = id, ["havingCount"] = p.Items[id] };
		}

		// ---- searches: a searcher goes to a place for search_time minutes and brings back gold, items and monsters ----

		static JsonObject Fields(JsonNode src, string names)
		{
			return new JsonObject(Enum(names).Select(k => KeyValuePair.Create(k, src[k]?.DeepClone())));
		}

		JsonNode Place(Player p, JsonNode place)
		{
			JsonObject o = Fields(place, "place_id resource_name name terrain_id terrain_name monster_info pos_x pos_y width height");
			o["searched"] = p.Searched.Contains(Num(place, "place_id"));
			return o;
		}

		JsonNode Searchers(Player p)
		{
			return new JsonObject { ["result"] = new JsonObject { ["searcher"] = M["searchers"].DeepClone(),
				["expiration_date_time"] = Unix(DateTime.Today.AddDays(1)) } };
		}

		JsonNode SearchPlaces(Player p, JsonNode r)
		{
			IEnumerable<JsonNode> places = M["places"].AsArray().Where(x => Num(x, "world") == Num(r, "world"));
			return new JsonObject { ["result"] = new JsonObject { ["search_place"] = Arr(places.Select(x => Place(p, x))), ["page_num"] = 1, ["max_page"] = 1 } };
		}

		JsonNode SearchPlaceAll(Player p)
		{
			JsonArray worlds = Arr(M["worlds"].AsArray().Select(w => (JsonNode)new JsonObject { ["world_id"] = Str(w, "world"), ["resource_name"] = (string)w["resource_name"],
				["search_place"] = Arr(M["places"].AsArray().Where(x => Num(x, "world") == Num(w, "world")).Select(x => Place(p, x))) }));
			JsonNode next = M["places"].AsArray().FirstOrDefault(x => !p.Searched.Contains(Num(x, "place_id"))) ?? M["places"][0];
			return new JsonObject { ["result"] = new JsonObject { ["search_world"] = worlds, ["open_place_id"] = Str(next, "place_id") } };
		}

		JsonNode SearchDecision(Player p, JsonNode r)
		{
			if (p.Search != null) throw Fail(ERROR_COUNT_OVER, "already searching");
			JsonNode searcher = Find("searchers", "searcher_id", Str(r, "searcher_id") ?? string.Empty);
			JsonNode place = Find("places", "place_id", Str(r, "place_id") ?? Str(r, "area_id") ?? string.Empty);
			if (searcher == null || place == null) throw Fail(ERROR_DATA_NOT_EXIST, "searcher or place");
			if (p.Sp < (int)searcher["sp_cost"]) throw Fail(ERROR_COST_SHOTAGE, "not enough SP");
			p.Sp -= (int)searcher["sp_cost"];
			p.Search = new Search { Searcher = searcher, Place = place, End = DateTime.Now.AddMinutes((int)searcher["search_time"]) };
			return null;
		}

		JsonNode SearchStatus(Player p)
		{
			Search s = p.Search;
			if (s == null) return new JsonObject { ["result"] = new JsonObject { ["is_searching"] = false, ["is_end_search"] = false, ["search_end_time"] = 0 } };
			return new JsonObject { ["result"] = new JsonObject { ["is_searching"] = true, ["is_end_search"] = DateTime.Now >= s.End,
				["searcher"] = Fields(s.Searcher, "searcher_id resource_name name description item item_rank_up monster monster_rank_up gold friend item_max_num search_time sp_cost favorite_terrain_name"),
				["place"] = Fields(s.Place, "place_id resource_name name terrain_name monster_info"), ["search_end_time"] = Unix(s.End) } };
		}

		/// <summary>Gold is ten times the searcher's gold skill (doubled on its favourite terrain); items and a monster come by the searcher's percentages.</summary>
		JsonNode SearchResult(Player p)
		{
			Search s = p.Search ?? throw Fail(ERROR_DATA_NOT_EXIST, "not searching");
			if (DateTime.Now < s.End) throw Fail(ERROR_TIME_OVER, "search not finished");
			bool favourite = Num(s.Searcher, "favorite_terrain") == Num(s.Place, "terrain_id");
			int gold = (int)s.Searcher["gold"] * 10 * (favourite ? 2 : 1);
			int items = Enumerable.Range(0, (int)s.Searcher["item_max_num"]).Count(i => m_random.Next(100) < (int)s.Searcher["item"]);
			string item = (string)s.Place["item"];
			JsonArray monsters = new JsonArray();
			if (m_random.Next(100) < (int)s.Searcher["monster"] && p.Monsters.Count < ServerState[2])
				monsters.Add(Chara(p, AddMonster(p, (long)s.Place["monster"])));
			p.Gold = Math.Min(ServerState[0], p.Gold + gold);
			if (items > 0) p.Items[item] = p.Items.GetValueOrDefault(item) + items;
			p.Searched.Add(Num(s.Place, "place_id"));
			p.Search = null;
			return new JsonObject { ["result"] = new JsonObject { ["gold"] = gold, ["items"] = new JsonArray(new JsonObject { ["item_id"] = item, ["amount"] = items }),
				["monsters"] = monsters, ["monsters_list"] = Charas(p), ["player"] = PlayerData(p) } };
		}
	}
}
