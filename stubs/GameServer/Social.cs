// Stand-in game server: friends (lists, search, requests and their answers, ignore, detail), the
// friend choice for the dungeon and each player's BBS.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
	public sealed partial class GameServer
	{
		static string Time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss"); }

		Player Other(Player p, JsonNode r, string key = "friend_id")
		{
			Player o = PlayerById(Str(r, key));
			if (o == null || o == p) throw Fail(ERROR_DATA_NOT_EXIST, "player " + Str(r, key));
			return o;
		}

		JsonObject FriendData(Player o)
		{
			Monster leader = LeaderOf(o);
			return new JsonObject { ["friendId"] = o.Id, ["level"] = o.Lv, ["lastLoginTime"] = Unix(o.LastLogin), ["bringCount"] = o.BringCount,
				["nickname"] = o.Nickname, ["monsterImgResourceName"] = leader != null ? (string)MasterMonster(leader.MasterId)["resource_name"] : string.Empty };
		}

		JsonNode FriendList(Player p, JsonNode r, HashSet<uint> set)
		{
			int start = (int)Num(r, "start_index"), end = (int)Num(r, "end_index");
			IEnumerable<Player> list = set.OrderBy(id => id).Select(id => m_players.FirstOrDefault(o => o.Id == id)).Where(o => o != null).Skip(start);
			if (end > start) list = list.Take(end - start);
			return new JsonObject {
				["friendDataArray"] = Arr(list.Select(o => (JsonNode)FriendData(o))), ["friendCount"] = p.Friends.Count,
				["unansweredCount"] = p.Unanswered.Count, ["requestingCount"] = p.Requesting.Count, ["ignoreFriendCount"] = p.Ignored.Count,
				["maxFriendCount"] = MaxFriends, ["removeFriendCount"] = p.RemovedToday,	// removals made today; the menu counts its own on top (MyPageFriendMenu.NetEndRemoveFriend)
			};
		}

		/// <summary>SearchFriendResult: 0 ok, 1 not exist, 2 already friend, 3 already applying, 4 already applied, 5 full, 6 ignored.</summary>
		static int RequestResult(Player p, Player o)
		{
			if (o == null || o == p) return 1;
			if (p.Friends.Contains(o.Id)) return 2;
			if (p.Requesting.Contains(o.Id)) return 3;
			if (p.Unanswered.Contains(o.Id)) return 4;
			if (p.Ignored.Contains(o.Id) || o.Ignored.Contains(p.Id)) return 6;
			if (p.Friends.Count + p.Requesting.Count >= MaxFriends || o.Friends.Count >= MaxFriends) return 5;
			return 0;
		}

		JsonNode FriendRequest(Player p, JsonNode r)
		{
			JsonArray states = new JsonArray();
			int success = 0;
			foreach (string id in List(r, "friend_id_array")) {
				Player o = PlayerById(id);
				int result = RequestResult(p, o);
				if (result == 0) {
					p.Requesting.Add(o.Id);
					o.Unanswered.Add(p.Id);
					success++;
				}
				states.Add(new JsonObject { ["friendId"] = id, ["searchResult"] = result });
			}
			return new JsonObject { ["successCount"] = success, ["friendState"] = states };
		}

		JsonNode CanRequest(Player p, JsonNode r)
		{
			Player o = PlayerById(Str(r, "friend_id"));
			int result = RequestResult(p, o);
			JsonObject answer = new JsonObject { ["searchResult"] = result };
			if (result == 0) answer["nickname"] = o.Nickname;
			return answer;
		}

		static void Unlink(Player a, Player b)
		{
			a.Requesting.Remove(b.Id); a.Unanswered.Remove(b.Id);
			b.Requesting.Remove(a.Id); b.Unanswered.Remove(a.Id);
		}

		JsonNode Answer(Player p, JsonNode r, string kind)
		{
			Player o = Other(p, r);
			HashSet<uint> needed = kind == "cancel" ? p.Requesting : kind == "remove" ? p.Friends : p.Unanswered;
			if (!needed.Contains(o.Id)) throw Fail(ERROR_DATA_NOT_EXIST, kind + " " + o.Id);
			if (kind == "allow" && (p.Friends.Count >= MaxFriends || o.Friends.Count >= MaxFriends)) throw Fail(ERROR_COUNT_OVER, "friend list full");
			if (kind == "remove" && p.RemovedToday >= ServerState[1]) throw Fail(ERROR_COUNT_OVER, "removed too many friends today");
			Unlink(p, o);
			if (kind == "allow") {
				p.Friends.Add(o.Id); o.Friends.Add(p.Id);
				p.FriendSince[o.Id] = o.FriendSince[p.Id] = DateTime.Now;
			} else if (kind == "remove") {
				p.Friends.Remove(o.Id); o.Friends.Remove(p.Id);
				p.RemovedToday++;
			}
			return null;
		}

		JsonNode Ignore(Player p, JsonNode r)
		{
			Player o = Other(p, r);
			if (Flag(r, "is_ignore")) {
				p.Ignored.Add(o.Id);
				Unlink(p, o);
			} else {
				p.Ignored.Remove(o.Id);
			}
			return null;
		}

		JsonNode AutoSearch(Player p, JsonNode r)
		{
			IEnumerable<Player> found = m_players.Where(o => RequestResult(p, o) == 0).OrderBy(o => Math.Abs(o.Lv - p.Lv)).Take((int)Num(r, "get_count", 10));
			return new JsonObject { ["friendDataArray"] = Arr(found.Select(o => (JsonNode)FriendData(o))) };
		}

		JsonNode FriendDetail(Player p, JsonNode r)
		{
			Player o = Other(p, r);
			JsonObject d = FriendData(o);
			d.Remove("monsterImgResourceName");
			List<JsonObject> party = o.Party.Select(seq => o.Monsters.FirstOrDefault(m => m.Seq == seq)).Where(m => m != null).Select(m => Chara(o, m)).ToList();
			d["canFriendRequest"] = RequestResult(p, o) == 0;
			d["friendState"] = p.Friends.Contains(o.Id) ? 1 : p.Requesting.Contains(o.Id) ? 2 : p.Unanswered.Contains(o.Id) ? 3 : 0;
			d["remainingBattleCount"] = 0;
			for (int i = 0; i < 6; i++) d["monsterImgResourceName" + (i + 1)] = i < party.Count ? (string)party[i]["resource_name"] : string.Empty;
			d["monsterLeaderLocation"] = o.Leader;
			d["partyStatusAtk"] = party.Sum(c => (int)c["atk"]);
			d["partyStatusDef"] = party.Sum(c => (int)c["def"]);
			d["partyStatusHp"] = party.Sum(c => (int)c["hpMax"]);
			d["partyStatusBp"] = party.Sum(c => (int)c["bp"]);
			d["maxBp"] = o.BpMax;
			d["friendCount"] = o.Friends.Count;
			d["monsterCount"] = o.Monsters.Count;
			d["monsterMaxCount"] = ServerState[2];
			d["monsterCollectCount"] = o.Collected.Count;
			foreach (string k in Enum("atkWinCount atkLoseCount defWinCount defLoseCount atkPerformancePoint")) d[k] = 0;
			d["blackList"] = p.Ignored.Contains(o.Id);
			d["blackListed"] = o.Ignored.Contains(p.Id);
			d["prComment"] = string.Empty;
			return new JsonObject { ["friendDetailData"] = d };
		}

		/// <summary>MissionNetworkData.FriendSelectData: the friends, then a few strangers at half strength, to take into a labyrinth.</summary>
		JsonNode FriendSelect(Player p)
		{
			IEnumerable<Player> strangers = m_players.Where(o => o != p && !p.Friends.Contains(o.Id) && !p.Ignored.Contains(o.Id)).Take(3);
			JsonArray list = Arr(m_players.Where(o => p.Friends.Contains(o.Id)).Concat(strangers).Select(o => {
				Monster leader = LeaderOf(o);
				bool friend = p.Friends.Contains(o.Id);
				return (JsonNode)new JsonObject { ["friend_id"] = o.Id.ToString(), ["nickname"] = o.Nickname,
					["bring_last_at"] = Time(o.LastLogin), ["became_friend_at"] = Time(p.FriendSince.GetValueOrDefault(o.Id)),
					["is_friend"] = friend, ["is_param_half"] = !friend, ["monster"] = leader != null ? Chara(o, leader) : null };
			}));
			return new JsonObject { ["friendData"] = list, ["friendNum"] = p.Friends.Count, ["friendMaxNum"] = MaxFriends };
		}

		// ---- BBS: every player has a board; its owner and friends write on it ----

		JsonNode Bbs(Player p, JsonNode r)
		{
			Player owner = PlayerById(Str(r, "friend_id")) ?? throw Fail(ERROR_DATA_NOT_EXIST, "board");
			IEnumerable<BbsMessage> page = owner.Board.OrderByDescending(m => m.Seq).Skip((int)Num(r, "start_index")).Take((int)Num(r, "get_count", 20));
			return new JsonObject {
				["messageList"] = Arr(page.Select(m => (JsonNode)new JsonObject { ["seq_id"] = m.Seq, ["writer_id"] = m.Writer.Id.ToString(),
					["writer_nickname"] = m.Writer.Nickname, ["body"] = m.Body, ["created_at"] = Time(m.At) })),
				["messageCount"] = owner.Board.Count,
			};
		}

		JsonNode BbsWrite(Player p, JsonNode r)
		{
			Player owner = PlayerById(Str(r, "friend_id")) ?? throw Fail(ERROR_DATA_NOT_EXIST, "board");
			string body = Str(r, "message");
			if (string.IsNullOrWhiteSpace(body) || body.Length > 200) throw Fail(ERROR_SEND_PARAMETER, "message");
			if (owner != p && !owner.Friends.Contains(p.Id)) throw Fail(ERROR_DATA_NOT_EXIST, "not a friend");
			owner.Board.Add(new BbsMessage { Seq = m_counter++, Writer = p, Body = body, At = DateTime.Now });
			return null;
		}

		JsonNode BbsDelete(Player p, JsonNode r)
		{
			Player owner = PlayerById(Str(r, "friend_id")) ?? throw Fail(ERROR_DATA_NOT_EXIST, "board");
			BbsMessage m = owner.Board.FirstOrDefault(x => x.Seq.ToString() == Str(r, "message_id"));
			if (m == null || (m.Writer != p && owner != p)) throw Fail(ERROR_DATA_NOT_EXIST, "message");
			owner.Board.Remove(m);
			return null;
		}
	}
}
