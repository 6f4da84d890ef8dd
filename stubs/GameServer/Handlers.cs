// Stand-in game server: the handshake, player, monster, item, shop and collection endpoints and the
// batched ACCESS call. Each handler reads the decrypted request and the state and returns the body.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace LocalServer
{
	public sealed partial class GameServer
	{
		Dictionary<string, Func<Session, JsonNode, JsonNode>> Handlers()
		{
			return new Dictionary<string, Func<Session, JsonNode, JsonNode>> {
				{ "AUTH_CREATE_ACCOUNT", CreateAccount }, { "AUTH_AUTH", Auth }, { "AUTH_RESOURCE", Resource },
				{ "AUTH_RESIST_ASSET_LIST_VERSION", (s, r) => AssetListVersion(r) },
				{ "PLAYER_CREATE", PlayerCreate }, { "PLAYER_DELETE", PlayerDelete },
				{ "PLAYER_MIGRATION", Migrate }, { "PLAYER_LOGIN_ATEAMID", IdLogin },
				{ "PLAYER_HOME_LOGIN", (s, r) => HomeLogin(Me(s)) }, { "PLAYER_HOME_INFO", (s, r) => HomeInfo(Me(s)) },
				{ "OPTION_GET", (s, r) => Options(Me(s)) }, { "OPTION_SET", (s, r) => SetOptions(Me(s), r) },
				{ "GET_TUTORIAL_FLAG_ALL", (s, r) => new JsonObject(Me(s).Tutorial.Select(t => KeyValuePair.Create(t.Key, (JsonNode)t.Value))) },
				{ "GET_TUTORIAL_FLAG", (s, r) => Tutorial(Me(s), r, false) }, { "SET_TUTORIAL_FLAG", (s, r) => Tutorial(Me(s), r, true) },
				{ "DISTRIBUTE_STATUS_POINT", (s, r) => Distribute(Me(s), r) },
				{ "PARTY_UPDATE", (s, r) => PartyUpdate(Me(s), r) }, { "SUMMON", (s, r) => Summon(Me(s), r) },
				{ "GET_MONSTER_SALE_GOLD", (s, r) => SaleGoldList(Me(s)) }, { "MONSTER_SELL", (s, r) => Sell(Me(s), r) },
				{ "GET_SACRIFICE_COST_BONUS", (s, r) => new JsonObject { ["bonusRate"] = BonusRate(Me(s)) } },
				{ "GET_SACRIFICE_EXPECTED_PARAM", (s, r) => Sacrifice(Me(s), r, false) }, { "EXECUTE_SACRIFICE", (s, r) => Sacrifice(Me(s), r, true) },
				{ "GET_HAVING_ITEM_DATA", (s, r) => new JsonObject { ["result"] = Arr(HavingItems(Me(s), false)) } },
				{ "GET_DUNGEON_ITEM_DATA", (s, r) => new JsonObject { ["result"] = Arr(HavingItems(Me(s), true)) } },
				{ "USE_ITEM", (s, r) => UseItem(Me(s), r) },
				{ "SHOP_ITEM_ALL", (s, r) => ShopList(Me(s), Str(r, "shop_type")) }, { "PURCHASE_ITEM", (s, r) => Purchase(Me(s), r) },
				{ "PURCHASE_INDEX", (s, r) => new JsonObject { ["list"] = M["products"].DeepClone() } },
				{ "PURCHASE_REQUEST", (s, r) => PurchaseRequest(Me(s), r) }, { "PURCHASE_PROCESS", (s, r) => PurchaseProcess(Me(s)) },
				{ "PURCHASE_COMPLETE", (s, r) => PurchaseComplete(Me(s), r) },
				{ "PRESENT_BOX_INDEX", (s, r) => PresentBox(Me(s)) }, { "PRESENT_BOX_RECEIVE", (s, r) => ReceivePresents(Me(s), r) },
				{ "MONSTER_TRADE", (s, r) => Trade(Me(s), r) },
				{ "GET_INFORMATION_DATA", (s, r) => new JsonObject { ["result"] = M["information"].DeepClone() } },
				{ "GET_MONSTER_COLLECTION_DATA", (s, r) => MonsterCollection(Me(s), r) },
				{ "GET_COMBO_COLLECTION_DATA", (s, r) => ComboCollection(Me(s), r) },
				{ "GET_TITLE_COLLECTION_DATA", (s, r) => TitleCollection(Me(s)) },
				{ "ACCESS", (s, r) => Access(Me(s), r) },
				{ "GET_HOME_FRIEND_DATA", (s, r) => FriendList(Me(s), r, Me(s).Friends) },
				{ "GET_UNANSWERED_FRIEND_DATA", (s, r) => FriendList(Me(s), r, Me(s).Unanswered) },
				{ "GET_REQUESTING_FRIEND_DATA", (s, r) => FriendList(Me(s), r, Me(s).Requesting) },
				{ "AUTO_SEARCH_FRIEND", (s, r) => AutoSearch(Me(s), r) }, { "GET_FRIEND_DETAIL_DATA", (s, r) => FriendDetail(Me(s), r) },
				{ "FRIEND_REQUEST", (s, r) => FriendRequest(Me(s), r) }, { "CAN_REQUEST_FRIEND", (s, r) => CanRequest(Me(s), r) },
				{ "CANCEL_FRIEND_REQUEST", (s, r) => Answer(Me(s), r, "cancel") }, { "ALLOW_FRIEND_REQUEST", (s, r) => Answer(Me(s), r, "allow") },
				{ "DENIAL_FRIEND_REQUEST", (s, r) => Answer(Me(s), r, "deny") }, { "REMOVE_FRIEND", (s, r) => Answer(Me(s), r, "remove") },
				{ "SET_IGNORE_FRIEND", (s, r) => Ignore(Me(s), r) },
				{ "GET_BBS_MESSAGE", (s, r) => Bbs(Me(s), r) }, { "WRITE_BBS_MESSAGE", (s, r) => BbsWrite(Me(s), r) },
				{ "DELETE_BBS_MESSAGE", (s, r) => BbsDelete(Me(s), r) },
				{ "GET_MISSION_DATA", (s, r) => Missions(Me(s)) },
				{ "LABYRINTH_DECISION", (s, r) => LabyrinthDecision(Me(s), r) }, { "LABYRINTH_NEXT_RANDOM", (s, r) => LabyrinthNext(Me(s), r) },
				{ "LABYRINTH_RESULT", (s, r) => LabyrinthResult(Me(s), r) }, { "LABYRINTH_RETIRE", (s, r) => { Me(s).Active = null; return null; } },
				{ "LABYRINTH_GREET", (s, r) => Greet(Me(s), r) }, { "LABYRINTH_PAY_COST", (s, r) => PayCost(Me(s)) },
				{ "GET_SEARCHER_LIST", (s, r) => Searchers(Me(s)) }, { "GET_SEARCH_PLACE", (s, r) => SearchPlaces(Me(s), r) },
				{ "GET_SEARCH_PLACE_ALL", (s, r) => SearchPlaceAll(Me(s)) }, { "SEARCH_DECISION", (s, r) => SearchDecision(Me(s), r) },
				{ "GET_SEARCH_STATUS", (s, r) => SearchStatus(Me(s)) }, { "SEARCH_RESULT", (s, r) => SearchResult(Me(s)) },
			};
		}

		// ---- handshake ----

		JsonNode CreateAccount(Session s, JsonNode r)
		{
			Account a = new Account { Id = (m_accounts.Count + 1).ToString(), DeviceId = Str(r, "device_id") };
			m_accounts.Add(a);
			s.Account = a;
			return new JsonObject { ["account_id"] = a.Id };
		}

		JsonNode Auth(Session s, JsonNode r)
		{
			string id = Str(r, "account_id");
			s.Account = m_accounts.FirstOrDefault(a => a.Id == id) ?? throw Fail(ERROR_ACCOUNT, "no account " + id);
			if (s.Account.Player == null)
				throw new ApiError(ERROR_PLAYER_NOT_CREATED, "no player", new JsonObject {
					["resources"] = Url("AUTH_RESOURCE"), ["url"] = Url("PLAYER_CREATE"), ["migration"] = Url("PLAYER_MIGRATION") });
			return new JsonObject { ["resources"] = Url("AUTH_RESOURCE"), ["pid"] = s.Account.Player.Id.ToString() };
		}

		int ListVersion(string name) { return int.Parse((Download(name) is byte[] b ? Encoding.UTF8.GetString(b) : Files[name]).Split('\n')[0].Split(',')[0]); }

		JsonNode Resource(Session s, JsonNode r)
		{
			if (s.Account == null) throw Fail(ERROR_ACCOUNT, "not authorised");
			string[] lists = { "AssetList.txt", "AssetMessageList.txt" };
			return new JsonObject {
				["url"] = new JsonObject(UrlKeys.Select(k => KeyValuePair.Create(k, (JsonNode)Url(k)))),
				["server_state"] = Arr(ServerState.Select(v => (JsonNode)v)), ["server_flags"] = 0,
				["asset_list"] = Arr(lists.Select(n => (JsonNode)n)), ["asset_list_ver"] = Arr(lists.Select(n => (JsonNode)ListVersion(n))),
				["download_msg"] = string.Empty, ["species"] = M["species"].DeepClone(), ["tribe"] = M["tribe"].DeepClone(),
				["social"] = new JsonObject(), ["enable_purchase"] = EnablePurchase,
			};
		}

		/// <summary>A client holding an older list than the server's is told to download again (id 108).</summary>
		JsonNode AssetListVersion(JsonNode r)
		{
			JsonNode stale = (r["asset_list"] as JsonArray ?? new JsonArray()).FirstOrDefault(e =>
				Files.ContainsKey(Str(e, "filename") ?? string.Empty) && Num(e, "version") != ListVersion(Str(e, "filename")));
			if (stale == null) return null;
			string[] lists = Files.Keys.Where(k => k.EndsWith("List.txt")).ToArray();
			throw new ApiError(ERROR_ASSET_LIST_VERSION, "asset list", new JsonObject {
				["asset_list"] = Arr(lists.Select(n => (JsonNode)n)), ["asset_list_ver"] = Arr(lists.Select(n => (JsonNode)ListVersion(n))),
				["download_msg"] = string.Empty }, false);
		}

		// ---- player ----

		JsonNode PlayerCreate(Session s, JsonNode r)
		{
			if (s.Account == null || s.Account.Player != null) throw Fail(ERROR_SEND_PARAMETER, "player exists");
			string nickname = Str(r, "nickname");
			int[] starters = M["starters"].AsArray().Select(n => (int)n).ToArray();
			int first = (int)Num(r, "first_monster", -1);
			long monster = starters.Contains(first) ? first : first >= 0 && first < starters.Length ? starters[first] : -1;
			if (string.IsNullOrEmpty(nickname) || monster < 0) throw Fail(ERROR_SEND_PARAMETER, "nickname or first_monster");
			Player p = NewPlayer(nickname, monster);
			p.Password = Str(r, "migrated_pass");
			p.Presents.Add(new Present { Id = m_counter++, Type = "gold", Amount = 500, Message = "Welcome" });
			p.Presents.Add(new Present { Id = m_counter++, Type = "item", Target = 1, Amount = 3, Message = "Welcome" });
			p.Presents.Add(new Present { Id = m_counter++, Type = "monster", Target = 104, Amount = 1, Message = "Welcome" });
			Player invitor = PlayerById(Str(r, "invitor"));
			if (invitor != null) invitor.Presents.Add(new Present { Id = m_counter++, Type = "sp", Amount = 1, Message = "Invited " + nickname });
			s.Account.Player = p;
			return new JsonObject { ["pid"] = p.Id.ToString() };
		}

		JsonNode PlayerDelete(Session s, JsonNode r)
		{
			Player p = Me(s);
			if (Str(r, "player_id") != p.Id.ToString()) throw Fail(ERROR_SEND_PARAMETER, "player_id");
			foreach (Player o in m_players) foreach (HashSet<uint> set in new[] { o.Friends, o.Requesting, o.Unanswered, o.Ignored }) set.Remove(p.Id);
			m_players.Remove(p);
			s.Account.Player = null;
			return null;
		}

		/// <summary>The id service's signed JSON: {"id", "issued_at", "signature": base64 HMAC-SHA256 of "id:issued_at" keyed by the app's consumer secret}.</summary>
		static string SignedId(JsonNode r)
		{
			JsonNode signed = r["signed_json"];
			string id = Str(signed, "id"), text = id + ":" + Str(signed, "issued_at");
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(IdConsumerSecret)))
				if (id == null || Str(signed, "signature") != Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))))
					throw Fail(ERROR_MIGRATION_FAILED, "bad signed json");
			return id;
		}

		/// <summary>Signing in with the id links it to this account's player, or (no player yet) takes over the player linked to it.</summary>
		JsonNode IdLogin(Session s, JsonNode r)
		{
			if (s.Account?.Player == null) return Migrate(s, r);
			string id = SignedId(r);
			if (m_players.Any(p => p.LinkedId == id && p != s.Account.Player)) throw Fail(ERROR_COUNT_OVER, "id linked to another player");
			s.Account.Player.LinkedId = id;
			return null;
		}

		/// <summary>A new device takes over the player linked to the id; the old account is left without one.</summary>
		JsonNode Migrate(Session s, JsonNode r)
		{
			string id = SignedId(r);
			Player p = m_players.FirstOrDefault(x => x.LinkedId == id) ?? throw Fail(ERROR_MIGRATION_FAILED, "no player linked to " + id);
			if (s.Account == null || s.Account.Player != null) throw Fail(ERROR_SEND_PARAMETER, "account has a player");
			foreach (Account a in m_accounts) if (a.Player == p) a.Player = null;
			s.Account.Player = p;
			return new JsonObject { ["pid"] = p.Id.ToString() };
		}

		JsonNode HomeLogin(Player p)
		{
			bool first = p.LastLogin.Date != DateTime.Now.Date;
			if (first) {
				p.LoginDays++;
				p.Gold = Math.Min(ServerState[0], p.Gold + 100);
				p.RemovedToday = 0;
				p.Power = p.PowerMax;
				p.Bp = p.BpMax;
			}
			p.LastLogin = DateTime.Now;
			return new JsonObject { ["is_first_login_today"] = first, ["login_days"] = p.LoginDays, ["bonus_gold"] = first ? 100 : 0, ["player"] = PlayerData(p) };
		}

		JsonNode HomeInfo(Player p)
		{
			Monster leader = LeaderOf(p);
			return new JsonObject {
				["player"] = PlayerData(p), ["sp"] = p.Sp, ["leader"] = leader != null ? Chara(p, leader) : null, ["friend_count"] = p.Friends.Count,
				["unanswered_count"] = p.Unanswered.Count, ["present_count"] = p.Presents.Count, ["information_count"] = M["information"].AsArray().Count,
			};
		}

		static JsonNode Options(Player p)
		{
			JsonObject o = new JsonObject(p.Options.Select(x => KeyValuePair.Create(x.Key, (JsonNode)x.Value)));
			o["is_zaltevik_id"] = false;
			return o;
		}

		static JsonNode SetOptions(Player p, JsonNode r)
		{
			foreach (string k in p.Options.Keys.ToList()) if (Str(r, k) != null) p.Options[k] = Flag(r, k);
			return null;
		}

		static JsonNode Tutorial(Player p, JsonNode r, bool set)
		{
			string name = Str(r, "name");
			if (name == null || !p.Tutorial.ContainsKey(name)) throw Fail(ERROR_SEND_PARAMETER, "tutorial " + name);
			if (set) p.Tutorial[name] = (int)Num(r, "value");
			return set ? null : new JsonObject { [name] = p.Tutorial[name] };
		}

		JsonNode Distribute(Player p, JsonNode r)
		{
			int power = (int)Num(r, "to_power"), bp = (int)Num(r, "to_battle_point");
			if (power < 0 || bp < 0 || power + bp == 0) throw Fail(ERROR_SEND_PARAMETER, "points");
			if (power + bp > p.RemainPoint) throw Fail(ERROR_COST_SHOTAGE, "not enough status points");
			p.RemainPoint -= power + bp;
			p.PowerMax += power; p.Power += power;
			p.BpMax += bp; p.Bp += bp;
			return PlayerData(p);
		}

		// ---- monsters ----

		static JsonNode PartyUpdate(Player p, JsonNode r)
		{
			long[] ids = List(r, "monster_seq_id").Select(long.Parse).ToArray();
			int leader = (int)Num(r, "leader_location"), friend = (int)Num(r, "deck_friend_location", -1);
			if (ids.Length == 0 || ids.Length > p.Party.Length || ids.Where(i => i >= 0).GroupBy(i => i).Any(g => g.Count() > 1))
				throw Fail(ERROR_SEND_PARAMETER, "monster_seq_id");
			foreach (long id in ids.Where(i => i >= 0)) Owned(p, id.ToString());
			if (leader < 0 || leader >= ids.Length || ids[leader] < 0) throw Fail(ERROR_SEND_PARAMETER, "leader_location");
			p.Party = Enumerable.Range(0, p.Party.Length).Select(i => i < ids.Length ? ids[i] : -1).ToArray();
			p.Leader = leader;
			p.FriendSlot = friend;
			return null;
		}

		JsonNode Summon(Player p, JsonNode r)
		{
			string type = Str(r, "summon_type");
			int num = (int)Num(r, "summon_num");
			JsonNode summon = type != null ? M["summon"][type] : null;
			if (summon == null || num < 1 || num > 10) throw Fail(ERROR_SEND_PARAMETER, "summon");
			int gold = (int)(summon["gold"] ?? 0) * num, sp = (int)(summon["sp"] ?? 0) * num;
			if (p.Gold < gold || p.Sp < sp) throw Fail(ERROR_COST_SHOTAGE, "summon cost");
			if (p.Monsters.Count + num > ServerState[2]) throw Fail(ERROR_COUNT_OVER, "monster box full");
			p.Gold -= gold;
			p.Sp -= sp;
			JsonArray pool = summon["pool"].AsArray();
			List<Monster> got = Enumerable.Range(0, num).Select(i => AddMonster(p, (long)pool[m_random.Next(pool.Count)])).ToList();
			return new JsonObject { ["summon_monster_list"] = Arr(got.Select(m => (JsonNode)Chara(p, m))), ["monsters_list"] = Charas(p) };
		}

		JsonNode SaleGoldList(Player p)
		{
			return new JsonObject { ["result"] = Arr(p.Monsters.Where(m => Array.IndexOf(p.Party, m.Seq) < 0)
				.Select(m => (JsonNode)new JsonObject { ["monsterSeqId"] = m.Seq, ["saleGold"] = SaleGold(m) })) };
		}

		List<Monster> Sellable(Player p, IEnumerable<string> seqs)
		{
			List<Monster> list = seqs.Distinct().Select(seq => Owned(p, seq)).ToList();
			if (list.Count == 0 || list.Any(m => Array.IndexOf(p.Party, m.Seq) >= 0)) throw Fail(ERROR_SEND_PARAMETER, "monster in party");
			return list;
		}

		JsonNode Sell(Player p, JsonNode r)
		{
			List<Monster> sold = Sellable(p, List(r, "sell_monster_sequential_id_array"));
			int gold = sold.Sum(SaleGold);
			p.Monsters.RemoveAll(sold.Contains);
			p.Gold = Math.Min(ServerState[0], p.Gold + gold);
			return new JsonObject { ["sale_gold"] = gold, ["gold"] = p.Gold };
		}

		static int BonusRate(Player p) { return Math.Min(50, p.Friends.Count * 10); }

		/// <summary>Feeding monsters to another: 50 exp a level of each (double for the same species), 100 gold a level less the bonus rate, half again on a great success (1 in 10); a skill that a fed monster also has goes up a level.</summary>
		JsonNode Sacrifice(Player p, JsonNode r, bool execute)
		{
			Monster target = Owned(p, Str(r, "powerup_monster_sequential_id"));
			List<Monster> fed = Sellable(p, List(r, "sacrificed_monster_sequential_id_array"));
			if (fed.Contains(target)) throw Fail(ERROR_SEND_PARAMETER, "powerup monster fed to itself");
			JsonNode t = MasterMonster(target.MasterId);
			int species = (int)t["species"];
			bool same = fed.All(m => (int)MasterMonster(m.MasterId)["species"] == species);
			bool great = execute && m_random.Next(10) == 0;
			int exp = fed.Sum(m => m.Lv * 50 * ((int)MasterMonster(m.MasterId)["species"] == species ? 2 : 1)) * (great ? 3 : 2) / 2;
			int cost = fed.Sum(m => m.Lv * 100) * (100 - BonusRate(p)) / 100;
			if (p.Gold < cost) throw Fail(ERROR_COST_SHOTAGE, "sacrifice cost");
			Monster after = new Monster { Seq = target.Seq, MasterId = target.MasterId, Lv = target.Lv, Exp = target.Exp };
			GainMonsterExp(after, (int)t["lv_max"], exp);
			JsonObject c = Chara(after.MasterId, after.Lv, after.Seq, after.Exp);
			JsonObject result = new JsonObject { ["name"] = (string)c["name"], ["resource_name"] = (string)c["resource_name"], ["lv"] = after.Lv,
				["hp"] = (int)c["hpMax"], ["atk"] = (int)c["atk"], ["def"] = (int)c["def"], ["bp"] = (int)c["bp"] };
			if (execute) {
				p.Gold -= cost;
				p.Monsters.RemoveAll(fed.Contains);
				target.Lv = after.Lv;
				target.Exp = after.Exp;
				int[] skills = t["skill_id"].AsArray().Select(n => (int)n).ToArray();
				for (int i = 0; i < skills.Length; i++)
					if (fed.Any(m => MasterMonster(m.MasterId)["skill_id"].AsArray().Any(n => (int)n == skills[i])))
						target.SkillLv[i] = Math.Min(target.SkillLv[i] + 1, Skill(skills[i])["param"].AsArray().Count);
				result["sacrificeType"] = same ? 1 : 0;
				result["successType"] = great ? 2 : 1;
				result["species"] = species;
				result["lv_max"] = (int)t["lv_max"];
				result["exp"] = after.Exp;
				result["skillIdArray"] = c["skill_id"].DeepClone();
				result["skillLevelArray"] = Arr(target.SkillLv.Select(l => (JsonNode)l));
				result["levelNeedExpArray"] = Arr(Enumerable.Range(1, (int)t["lv_max"]).Select(l => (JsonNode)NeedExp(l)));
			}
			return new JsonObject { ["result"] = result };
		}

		// ---- items and shop ----

		IEnumerable<JsonNode> HavingItems(Player p, bool dungeon)
		{
			foreach (JsonNode item in M["items"].AsArray()) {
				int count = p.Items.GetValueOrDefault((string)item["itemId"]);
				if (count == 0 && (dungeon || !(bool)item["isAlwayVisible"])) continue;
				JsonObject o = item.DeepClone().AsObject();
				o.Remove("effect");
				o["havingCount"] = count;
				yield return o;
			}
		}

		JsonNode UseItem(Player p, JsonNode r)
		{
			string id = Str(r, "item_id") ?? string.Empty;
			JsonNode item = Find("items", "itemId", id);
			if (item == null || p.Items.GetValueOrDefault(id) == 0) throw Fail(ERROR_DATA_NOT_EXIST, "item " + id);
			switch ((string)item["effect"]) {
				case "power": p.Power = p.PowerMax; break;
				case "bp": p.Bp = p.BpMax; break;
				default: throw Fail(ERROR_SEND_PARAMETER, "item not usable here");
			}
			p.Items[id]--;
			return new JsonObject { ["replaceItemName"] = p.Items[id] > 0 ? (string)item["name"] : string.Empty, ["player"] = PlayerData(p) };
		}

		JsonNode ShopList(Player p, string shopType)
		{
			JsonArray list = Arr(M["shop"].AsArray().Where(s => (string)s["shop_type"] == shopType).Select(s => {
				JsonObject o = s.DeepClone().AsObject();
				o.Remove("shop_type");
				o["having_item_amount"] = p.Items.GetValueOrDefault((string)o["item_id"]);
				foreach (JsonNode pack in o["package_list"].AsArray()) pack["having_item_amount"] = p.Items.GetValueOrDefault((string)pack["item_id"]);
				return (JsonNode)o;
			}));
			return new JsonObject { ["result"] = new JsonObject { ["shop_list"] = list } };
		}

		JsonNode Purchase(Player p, JsonNode r)
		{
			string type = Str(r, "shop_type"), id = Str(r, "package_id");
			JsonNode pack = M["shop"].AsArray().Where(s => (string)s["shop_type"] == type)
				.SelectMany(s => s["package_list"].AsArray()).FirstOrDefault(x => (string)x["package_id"] == id);
			if (pack == null) throw Fail(ERROR_DATA_NOT_EXIST, "package " + id);
			if (p.Sp < (int)pack["sp"]) throw Fail(ERROR_COST_SHOTAGE, "not enough SP");
			p.Sp -= (int)pack["sp"];
			string item = (string)pack["item_id"];
			p.Items[item] = p.Items.GetValueOrDefault(item) + (int)pack["amount"];
			JsonNode list = ShopList(p, type);
			list["sp"] = p.Sp;
			return list;
		}

		JsonNode PurchaseRequest(Player p, JsonNode r)
		{
			if (Find("products", "product_id", Str(r, "product_id") ?? string.Empty) == null) throw Fail(ERROR_DATA_NOT_EXIST, "product");
			p.PendingPurchase = m_counter++;
			return new JsonObject { ["sequence_id"] = p.PendingPurchase.ToString() };
		}

		/// <summary>A store receipt (the billing plug-in's data and its SHA-256 signature) for the pending request credits its SP once.</summary>
		JsonNode PurchaseComplete(Player p, JsonNode r)
		{
			string data = Str(r, "inapp_purchase_data") ?? string.Empty;
			using (SHA256 sha = SHA256.Create())
				if (Str(r, "inapp_data_signature") != Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(data))))
					throw Fail(ERROR_DATA_NOT_EXIST, "receipt signature");
			JsonNode receipt = JsonNode.Parse(data);
			JsonNode product = Find("products", "product_id", Str(receipt, "productId") ?? string.Empty);
			string order = Str(receipt, "orderId");
			if (product == null || Str(receipt, "developerPayload") != p.PendingPurchase.ToString() || Num(receipt, "purchaseState") != 0
				|| order == null || !m_orders.Add(order))
				throw Fail(ERROR_DATA_NOT_EXIST, "receipt");
			p.Sp += (int)product["sp"];
			p.PendingPurchase = 0;
			return new JsonObject { ["sequence_id"] = Str(receipt, "developerPayload"), ["product_id"] = (string)product["product_id"],
				["transaction_id"] = order, ["purchase_at"] = Num(receipt, "purchaseTime") / 1000, ["sp"] = p.Sp };
		}

		static JsonNode PurchaseProcess(Player p)
		{
			return new JsonObject { ["sequence_id"] = p.PendingPurchase > 0 ? p.PendingPurchase.ToString() : string.Empty };
		}

		// ---- present box ----

		JsonNode PresentBox(Player p)
		{
			JsonArray list = Arr(p.Presents.Select(x => {
				JsonObject o = new JsonObject { ["present_id"] = x.Id.ToString(), ["type"] = x.Type, ["amount"] = x.Amount, ["message"] = x.Message };
				if (x.Type == "item") o["item_id"] = x.Target.ToString();
				if (x.Type == "monster") o["monster"] = Chara(x.Target, 1);
				return (JsonNode)o;
			}));
			return new JsonObject { ["list"] = list, ["receivable_monster_count"] = ServerState[2] - p.Monsters.Count };
		}

		JsonNode ReceivePresents(Player p, JsonNode r)
		{
			string id = Str(r, "present_id");
			foreach (Present x in p.Presents.Where(x => id == null || x.Id.ToString() == id).ToList()) {
				if (x.Type == "monster" && p.Monsters.Count >= ServerState[2]) continue;
				switch (x.Type) {
					case "gold": p.Gold = Math.Min(ServerState[0], p.Gold + x.Amount); break;
					case "sp": p.Sp += x.Amount; break;
					case "item": p.Items[x.Target.ToString()] = p.Items.GetValueOrDefault(x.Target.ToString()) + x.Amount; break;
					case "monster": AddMonster(p, x.Target); break;
				}
				p.Presents.Remove(x);
			}
			JsonNode box = PresentBox(p);
			box["monsters_list"] = Charas(p);
			return box;
		}

		/// <summary>A tradable monster's entry in the master's trades: the present it is worth (type, target, amount).</summary>
		JsonNode TradeOf(Monster m) { return Find("trades", "monster_id", m.MasterId); }

		/// <summary>Trades monsters for the presents they are worth (into the present box); one in the party (the leader too) or not tradable refuses the whole trade.</summary>
		JsonNode Trade(Player p, JsonNode r)
		{
			List<Monster> traded = (r["trade_monster_sequential_id_array"] as JsonArray ?? new JsonArray()).Select(n => Val(n)).Distinct()
				.Select(seq => Owned(p, seq.ToString())).ToList();
			if (traded.Count == 0 || traded.Any(m => Array.IndexOf(p.Party, m.Seq) >= 0 || TradeOf(m) == null))
				throw Fail(ERROR_GET_PARAMETER, "monster not tradable");
			foreach (Monster m in traded) {
				JsonNode t = TradeOf(m);
				p.Presents.Add(new Present { Id = m_counter++, Type = (string)t["type"], Target = (long?)t["target"] ?? 0, Amount = (int)t["amount"],
					Message = "Traded " + (string)MasterMonster(m.MasterId)["name"] });
			}
			p.Monsters.RemoveAll(traded.Contains);
			return new JsonObject { ["monsters_list"] = Charas(p) };
		}

		// ---- collections ----

		JsonNode MonsterCollection(Player p, JsonNode r)
		{
			int tribe = (int)Num(r, "get_tribe");
			IEnumerable<JsonNode> all = M["monsters"].AsArray().Where(m => tribe == 0 || (int)m["tribe"] == tribe);
			JsonArray list = Arr(all.Skip((int)Num(r, "start_index")).Take((int)Num(r, "get_count", 100)).Select(m => (JsonNode)new JsonObject {
				["id"] = (int)m["monster_id"], ["isCollected"] = p.Collected.Contains((long)m["monster_id"]),
				["charaData"] = Chara((long)m["monster_id"], 1), ["illustrator"] = new JsonObject { ["name"] = (string)m["illustrator"] } }));
			return new JsonObject { ["monsterArray"] = list, ["collectedCount"] = all.Count(m => p.Collected.Contains((long)m["monster_id"])) };
		}

		/// <summary>The combos a set of monsters makes: enough of one tribe, or enough different tribes (tribe 0).</summary>
		IEnumerable<JsonNode> Combos(IEnumerable<long> monsterIds)
		{
			int[] tribes = monsterIds.Select(id => (int)MasterMonster(id)["tribe"]).ToArray();
			return M["combos"].AsArray().Where(c => (int)c["tribe"] == 0
				? tribes.Distinct().Count() >= (int)c["count"] : tribes.Count(t => t == (int)c["tribe"]) >= (int)c["count"]);
		}

		JsonNode ComboCollection(Player p, JsonNode r)
		{
			HashSet<JsonNode> owned = Combos(p.Monsters.Select(m => m.MasterId)).ToHashSet();
			JsonArray list = Arr(M["combos"].AsArray().Skip((int)Num(r, "start_index")).Take((int)Num(r, "get_count", 100)).Select(c => (JsonNode)new JsonObject {
				["name"] = owned.Contains(c) ? (string)c["name"] : "???", ["description"] = (string)c["description"],
				["hp"] = (int)c["hp"], ["attack"] = (int)c["attack"], ["defence"] = (int)c["defence"] }));
			return new JsonObject { ["result"] = new JsonObject { ["collectionData"] = list, ["collectCount"] = owned.Count } };
		}

		JsonNode TitleCollection(Player p)
		{
			return new JsonObject { ["result"] = Arr(M["titles"].AsArray().Select(t => {
				int now = (string)t["stat"] switch { "monsters" => p.Monsters.Count, "friends" => p.Friends.Count, _ => p.Cleared.Count };
				return (JsonNode)new JsonObject { ["name"] = (string)t["name"], ["achieveCount"] = now >= (int)t["targetValue"] ? 1 : 0,
					["nowValue"] = now, ["targetValue"] = (int)t["targetValue"], ["conditions"] = (string)t["conditions"], ["reward"] = (string)t["reward"] };
			})) };
		}

		// ---- ACCESS (NetReqParam) ----

		/// <summary>Answers a batch: table entries ("@type":1) get the params listed in "@get"; functions get an empty answer.</summary>
		JsonNode Access(Player p, JsonNode r)
		{
			JsonObject result = new JsonObject();
			// Answers given earlier that have changed since: the client drops them from its cache (a table, or its args' keys).
			JsonObject stale = new JsonObject();
			foreach (var sent in p.Sent.ToList()) {
				if (TableValue(p, sent.Value.Table, sent.Value.Args, sent.Value.Param)?.ToJsonString() == sent.Value.Json) continue;
				p.Sent.Remove(sent.Key);
				stale[sent.Value.Table] = stale.ContainsKey(sent.Value.Table) ? new JsonObject()
					: new JsonObject { ["@args"] = sent.Value.Args.DeepClone(), ["@keys"] = new JsonObject { [sent.Value.Param] = 0 } };
			}
			foreach (KeyValuePair<string, JsonNode> entry in r.AsObject()) {
				if (!(entry.Value is JsonObject e)) continue;
				JsonObject answer = new JsonObject();
				if (Num(e, "@type") == 1) {
					IEnumerable<string> gets = e["@get"] is JsonObject g ? g.Select(x => x.Key) : Enumerable.Empty<string>();
					JsonObject args = new JsonObject(e.Where(x => x.Key[0] != '@').Select(x => KeyValuePair.Create(x.Key, x.Value?.DeepClone())));
					foreach (string param in gets) {
						JsonNode value = TableValue(p, Str(e, "@name"), e, param);
						if (value == null) continue;
						answer[param] = value;
						p.Sent[Str(e, "@name") + args.ToJsonString() + param] = (Str(e, "@name"), args, param, value.ToJsonString());
					}
					answer["@ret_get"] = answer.Count > 0;
				}
				result[entry.Key] = answer;
			}
			if (stale.Count > 0) result["@rmc"] = stale;
			return result;
		}

		JsonNode TableValue(Player p, string table, JsonNode args, string param)
		{
			switch (table) {
				case "PlayerData": return PlayerData(p);
				case "SummonMonsters": {
					Player owner = Str(args, "player_id") != null ? PlayerById(Str(args, "player_id")) : p;
					if (owner == null) return null;
					if (param != "leader") return Charas(owner);
					Monster leader = LeaderOf(owner);
					return leader == null ? new JsonArray() : new JsonArray(Chara(owner, leader));
				}
				case "PartyCombos": {
					long[] seqs = JsonNode.Parse(param).AsArray().Select(n => (long)n).ToArray();
					return Arr(Combos(p.Monsters.Where(m => seqs.Contains(m.Seq)).Select(m => m.MasterId)).Select(c => (JsonNode)new JsonObject {
						["combo_id"] = (int)c["combo_id"], ["name"] = (string)c["name"], ["description"] = (string)c["description"],
						["hp"] = (int)c["hp"], ["attack"] = (int)c["attack"], ["defence"] = (int)c["defence"] }));
				}
				case "MonsterSkill": return Skill((int)Num(args, "skill_id"));
				case "MonsterCommonSkillList": return Arr(M["skills"].AsArray().Where(s => s["common"] != null).Select(s => Skill((int)s["id"])));
				case "TutorialRewards": return M["tutorial_rewards"].DeepClone();
				case "ActiveLabyrinthInfo": return p.Active == null ? null : LabyrinthInfo(p, param);
				case "DungeonProgressActive":
					if (p.Active == null) return null;
					return param == "flags" ? p.Active.Flags
						: Arr(p.Active.Walked.Select(w => (JsonNode)new JsonObject { ["x"] = w.Item1, ["y"] = w.Item2 }));
				case "LabyrinthGlobalFlagList": return Arr(p.GlobalFlags.Select(f => (JsonNode)f));
				case "FriendSelect": return FriendSelect(p);
			}
			return null;
		}

		JsonNode Skill(int id)
		{
			JsonNode skill = Find("skills", "id", id)?.DeepClone();
			skill?.AsObject().Remove("common");
			return skill;
		}
	}
}
