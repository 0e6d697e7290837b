// Stand-in for the game's server: its state (players, bases, friends, presents, battle logs, rankings),
// kept for the server's run (and in the QRPG_SERVER_STATE file when that is set), and the answer to every API name
// the game sends. Field names and types follow the Result classes that read them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using LitJson;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
	class Game
	{
		class Player
		{
			public string Guid, Uid, Sid, Pid, Name, Platform, OnlineId, Snsid = "", FacebookId = "";
			public JsonData Base;
			public DateTime LastLogin, ShieldEnd, BattleEnd;
			public int OldHeroPoint, TotalRankSeen, PeriodRankSeen, PeriodPoint, AtkWins, DefWins, LendNum, BorrowNum;
			public string LastMatched;
			public readonly HashSet<string> Friends = new HashSet<string>(), Applied = new HashSet<string>();
			public readonly List<Present> Presents = new List<Present>();
			public readonly Dictionary<int, int> RentalCount = new Dictionary<int, int>();
			public readonly Dictionary<string, NpcMap> Maps = new Dictionary<string, NpcMap>();
		}
		class Present { public int Seq, Num; public string Id, Headline; }
		class NpcMap { public JsonData Base; public int Mana, Gold, Resource; }
		/// <summary>The special event: its version (the client's event id) and its dates.</summary>
		class SpecialEvent { public int Ver; public DateTime Start, End; }
		/// <summary>A stage of the special event: a row of data/NpcDataList, its stamina cost and the item it may give.</summary>
		class Stage { public string Id; public string[] Row; public int Stamina, Item; }
		class BattleLog
		{
			public int Seq;
			public string OffPid, DefPid, Result, Percent, Point, Mana, Gold, Resource, MaxMana, MaxGold, MaxResource;
			public string History, Random, OffPre, DefPre, HeroData, MagicData = "", UnitData, StartDate, Date;
			public int DefHeroBefore, DefHeroAfter;
			public bool Unread = true, Recovered, Rematch;
		}

		static readonly HashSet<string> Apis = new HashSet<string> {
			"regist", "login", "payment_verify_play_signature", "status_resume", "status_cycle", "battle_end_check",
			"matching_cost", "matching_search", "matching_cancel", "rematch_start", "battle_play", "battle_start",
			"recovery_start", "battle_result_reflection", "rematch_result_reflection", "recovery_result_reflection",
			"map_result_reflection", "map_data", "map_special_list", "map_special_data", "battle_info", "hero_rental_data",
			"profile_data", "profile_other_data", "profile_map", "friend_list_data", "friend_request_data",
			"friend_during_apply_data", "friend_search", "friend_apply_cancel", "friend_apply_approve", "friend_apply_reject",
			"friend_cancel", "friend_apply", "present_data", "present_get", "capture_data", "ranking_period_data",
			"ranking_total_data", "name_change", "snsid_set", "unregist_snsid_clean", "facebookid_set", "facebookid_clear",
			"tutorial_skip", "payment_monthly_check" };

		// Fields of PlayerSaveData: the keys that a status_cycle payload may set in a base.
		static readonly HashSet<string> BaseFields = new HashSet<string>(typeof(PlayerSaveData).GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name));

		const string NotFound = "0001";
		static readonly TimeSpan PeriodLength = TimeSpan.FromDays(7);
		static readonly TimeSpan BattleTime = TimeSpan.FromMinutes(3);
		static readonly int[] PeriodReward = { 100, 50, 30 };	// crystals for period ranks 1 to 3
		static readonly TimeSpan StaminaTime = TimeSpan.FromHours(4);	// a stamina point back, as the base counts it (MapEditorProc.Update)
		const int StaminaMax = 3;		// StaminaClass's full stamina
		const int SpecialNpcIndex = 100;	// the special stages' entries in the NPC table (150 long), past the normal maps'
		const int RematchCrystal = 20;	// the rematch's price: the result page offers it from 20 crystals on

		readonly object m_lock = new object();
		readonly List<Player> m_players = new List<Player>();
		readonly List<BattleLog> m_logs = new List<BattleLog>();
		DateTime m_start = DateTime.Now;
		SpecialEvent m_event;
		int m_nextPid = 100001, m_nextSeq = 1, m_period;
		/// <summary>The stand-in's own address, sent wherever login sends an address (the notice page).</summary>
		internal string Address;

		/// <summary>The inner reply (holding "code") for an API name, or null for a name the game does not use.</summary>
		public JsonData Call(string api, string uid, string sid, JsonData data)
		{
			if (!Apis.Contains(api)) return null;
			if (data == null) data = Obj();
			lock (m_lock)
			{
				JsonData r = Dispatch(api, uid, sid, data);
				SaveState();
				return r;
			}
		}

		JsonData Dispatch(string api, string uid, string sid, JsonData data)
		{
				DateTime now = DateTime.Now;
				RollPeriod(now);
				RollEvent(now);
				if (api == "regist") return Regist(uid, data, now);
				if (api == "login") return Login(uid, data, now);
				Player p = uid == null ? null : m_players.Find(x => x.Uid == uid);
				if (p == null || sid == null || p.Sid != sid) return Fail("0013");
				return Handle(api, p, data, now);
		}

		// The state outlives the server's run when env QRPG_SERVER_STATE names a file: read at the start, written after each call.
		static readonly string StateFile = Environment.GetEnvironmentVariable("QRPG_SERVER_STATE");
		class SavedState { public List<Player> Players = new List<Player>(); public List<BattleLog> Logs = new List<BattleLog>(); public int NextPid, NextSeq, Period; public DateTime Start; public SpecialEvent Event; }
		static readonly JsonSerializerOptions StateJson = new JsonSerializerOptions { IncludeFields = true, PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate, Converters = { new JsonDataConverter() } };
		class JsonDataConverter : JsonConverter<JsonData>
		{
			public override JsonData Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
			{
				using (JsonDocument doc = JsonDocument.ParseValue(ref reader)) return LitJson.JsonMapper.ToObject(doc.RootElement.GetRawText());
			}
			public override void Write(Utf8JsonWriter writer, JsonData value, JsonSerializerOptions options) { writer.WriteRawValue(Server.Json(value)); }
		}

		public Game()
		{
			if (StateFile == null || !File.Exists(StateFile)) return;
			SavedState state = JsonSerializer.Deserialize<SavedState>(File.ReadAllText(StateFile), StateJson);
			m_players.AddRange(state.Players);
			m_logs.AddRange(state.Logs);
			m_nextPid = state.NextPid;
			m_nextSeq = state.NextSeq;
			m_period = state.Period;
			if (state.Start != default(DateTime)) m_start = state.Start;
			m_event = state.Event;
		}

		void SaveState()
		{
			if (StateFile == null) return;
			SavedState state = new SavedState { Players = m_players, Logs = m_logs, NextPid = m_nextPid, NextSeq = m_nextSeq, Period = m_period, Start = m_start, Event = m_event };
			File.WriteAllText(StateFile, JsonSerializer.Serialize(state, StateJson));
		}

		JsonData Handle(string api, Player p, JsonData d, DateTime now)
		{
			JsonData r = Ok();
			switch (api)
			{
			case "payment_verify_play_signature":
				// No receipt can be verified here, so nothing is bought: the answer is a refusal code that
				// the title accepts as handled, with the player's crystals unchanged.
				r = Fail("0160");
				r["crystal"] = I(p.Base, "iFreeCrystal") + I(p.Base, "iCrystal");
				r["freecrystal"] = I(p.Base, "iFreeCrystal");
				r["paycrystal"] = I(p.Base, "iCrystal");
				return r;
			case "status_resume":
			{
				Stamina(p, now);
				r["fielddata"] = p.Base;
				JsonData notice = Obj();
				notice["battle"] = m_logs.Count(l => l.DefPid == p.Pid && l.Unread);
				notice["present"] = p.Presents.Count;
				notice["capture"] = 0;
				notice["friend"] = Incoming(p).Count;
				r["notice"] = notice;
				JsonData counts = Arr();
				foreach (KeyValuePair<int, int> kv in p.RentalCount)
				{
					JsonData c = Obj();
					c["id"] = kv.Key.ToString();
					c["count"] = kv.Value.ToString();
					counts.Add(c);
				}
				r["rentalcount"] = counts;
				return r;
			}
			case "status_cycle":
			{
				JsonData logs = LitJson.JsonMapper.ToObject(S(d, "CycleLog") ?? "[]");
				for (int i = 0; i < logs.Count; i++) Apply(p, I(logs[i], "dataType"), LitJson.JsonMapper.ToObject(S(logs[i], "data") ?? "{}"));
				r["cnt"] = logs.Count;
				JsonData n = Obj();
				n["friend"] = Incoming(p).Count;
				r["notice"] = n;
				r["addpaycrystal"] = 0;
				return r;
			}
			case "battle_end_check":
				r["battle"] = p.BattleEnd > now ? "1" : "0";
				r["battle_expected"] = p.BattleEnd.ToBinary().ToString();
				return r;
			case "matching_cost":
			{
				// Gold per search grows with the fortress level sent.
				int rank = I(d, "baserank") + 1;
				r["costeasy"] = (rank * 50).ToString();
				r["costnormal"] = (rank * 100).ToString();
				r["costhard"] = (rank * 200).ToString();
				return r;
			}
			case "matching_search":
				return Match(p, d, now);
			case "matching_cancel":
				p.LastMatched = S(d, "cancelpid");
				return r;
			case "rematch_start":
			{
				BattleLog log = m_logs.LastOrDefault(l => l.OffPid == p.Pid);
				if (log == null) return Fail(NotFound);
				UseCrystal(p.Base, RematchCrystal);
				r["offpredata"] = log.OffPre;
				r["deffpredata"] = log.DefPre;
				r["deffpid"] = log.DefPid;
				return r;
			}
			case "battle_play":
			{
				BattleLog log = Log(S(d, "replayseq"));
				if (log == null) return Fail(NotFound);
				r["offpredata"] = log.OffPre;
				r["deffpredata"] = log.DefPre;
				r["historydata"] = log.History;
				r["randomvariable"] = log.Random;
				r["herodata"] = log.HeroData;
				r["magicdata"] = log.MagicData;
				return r;
			}
			case "battle_start":
			{
				// Attacking ends the attacker's shield; the defender is under attack until the result.
				p.ShieldEnd = now;
				Player def = ByPid(S(d, "deffpid"));
				if (def != null) def.BattleEnd = now + BattleTime;
				return r;
			}
			case "recovery_start":
				return Log(S(d, "replayseq")) == null ? Fail(NotFound) : r;
			case "battle_result_reflection":
			case "rematch_result_reflection":
				Reflect(p, d, now, api == "rematch_result_reflection");
				return r;
			case "recovery_result_reflection":
			{
				BattleLog log = Log(S(d, "replayseq"));
				if (log == null) return Fail(NotFound);
				log.Recovered = true;
				log.MagicData = S(d, "magicdata") ?? "";
				// The game sends what the attacker took again in the recovery battle: the defender wins back the
				// rest of the logged loot, and no hero points (the result shows 0; heropoint is the logged loss).
				Add(p.Base, "sMana", Math.Max(0, int.Parse(log.Mana) - I(d, "mana")));
				Add(p.Base, "sGold", Math.Max(0, int.Parse(log.Gold) - I(d, "gold")));
				Add(p.Base, "sResource", Math.Max(0, int.Parse(log.Resource) - I(d, "resource")));
				p.Base["iFreeCrystal"] = I(p.Base, "iFreeCrystal") + I(d, "garnestone");
				return r;
			}
			case "map_result_reflection":
			{
				NpcMap m = Map(p, S(d, "mapid"));
				string after = S(d, "mapdata");
				if (!string.IsNullOrEmpty(after)) m.Base = LitJson.JsonMapper.ToObject(after);
				m.Mana = Math.Max(0, m.Mana - I(d, "mana"));
				m.Gold = Math.Max(0, m.Gold - I(d, "gold"));
				m.Resource = Math.Max(0, m.Resource - I(d, "resource"));
				p.Base["iFreeCrystal"] = I(p.Base, "iFreeCrystal") + I(d, "garnestone");
				// A special stage played costs its stamina; the stage's item that the result reports won (a special decoration) is the player's.
				Stage st = Stages(S(d, "eventid")).Find(x => x.Id == S(d, "mapid"));
				if (st == null) return r;
				JsonData sta = Stamina(p, now);
				if (I(sta, "staminaNum") >= StaminaMax) sta["m_tLastTime"] = now.ToBinary().ToString();
				sta["staminaNum"] = Math.Max(0, I(sta, "staminaNum") - st.Stamina);
				if (I(d, "itemid") == st.Item) AddSpDeco(p.Base, st.Item);
				return r;
			}
			case "map_data":
			case "map_special_data":
			{
				string id = S(d, "mapid");
				Stage st = Stages(m_event.Ver.ToString()).Find(x => x.Id == id);
				if (api == "map_special_data" && st == null) return Fail(NotFound);
				NpcMap m = Map(p, id);
				string[] row = NpcRow(id);
				r["eventid"] = st != null ? m_event.Ver.ToString() : "0";
				r["mapid"] = id;
				r["mapname"] = B64(row != null ? row[1] : id);
				if (api == "map_special_data") r["mapdesc"] = B64("");
				r["mapdata"] = m.Base;
				r["mana"] = m.Mana.ToString();
				r["gold"] = m.Gold.ToString();
				r["resource"] = m.Resource.ToString();
				r["garnestone"] = "0";
				r["recoverydate"] = "";
				if (api == "map_special_data")
				{
					r["itemid"] = Arr();
					r["itemid"].Add(st.Item);
				}
				return r;
			}
			case "map_special_list":
			{
				// The stages of the event asked for (none once it is over).
				JsonData list = Obj(), stages = Arr();
				foreach (Stage st in Stages(S(d, "eventid")))
				{
					JsonData e = Obj();
					e["StageId"] = st.Id;
					e["StageName"] = B64(st.Row[1]);
					e["iStageStamina"] = st.Stamina;
					stages.Add(e);
				}
				list["iStartIndex"] = SpecialNpcIndex;
				list["iStageNum"] = stages.Count;
				list["StageList"] = stages;
				r["SpecialMapList"] = list;
				return r;
			}
			case "battle_info":
			{
				JsonData def = Arr(), off = Arr();
				foreach (BattleLog l in Enumerable.Reverse(m_logs))
				{
					if (l.DefPid == p.Pid) { def.Add(LogData(l, l.OffPid)); l.Unread = false; }
					else if (l.OffPid == p.Pid) off.Add(LogData(l, l.DefPid));
				}
				r["deffencelog"] = def;
				r["offencelog"] = off;
				return r;
			}
			case "hero_rental_data":
			{
				JsonData list = Arr();
				foreach (Player q in m_players.Where(q => q != p && LentHero(q) != 0).OrderBy(q => p.Friends.Contains(q.Pid) ? 0 : 1).Take(20))
				{
					JsonData h = Summary(q, now, "pid", "lv", "name", "unitid", "unitrank");
					h["borrownum"] = q.LendNum.ToString();
					h["friendflg"] = p.Friends.Contains(q.Pid) ? "1" : "0";
					list.Add(h);
				}
				if (list.Count == 0) return Fail("0150");
				r["list"] = list;
				return r;
			}
			case "profile_data":
			{
				JsonData h = MainHero(p);
				r["pid"] = p.Pid;
				r["name"] = p.Name;
				r["lv"] = Level(p);
				r["heropoint"] = HeroPoint(p).ToString();
				r["heroid"] = I(h, "m_eType").ToString();
				r["herorank"] = HeroRank(p).ToString();
				Stats(r, p);
				int done = 0;
				JsonData open = p.Base["sAchieveOpen"];
				for (int i = 0; open != null && i < open.Count; i++) if ((int)open[i] == 1) done++;
				r["achievementdata"] = done;
				return r;
			}
			case "profile_other_data":
			{
				Player q = ByPid(S(d, "otherpid"));
				if (q == null) return Fail(NotFound);
				r["mypid"] = p.Pid;
				r["myname"] = p.Name;
				r["otherpid"] = q.Pid;
				r["othername"] = q.Name;
				r["otheronlineid"] = q.OnlineId;
				r["otherlv"] = Level(q);
				r["heropoint"] = HeroPoint(q).ToString();
				r["heroid"] = I(MainHero(q), "m_eType").ToString();
				r["herorank"] = HeroRank(q).ToString();
				Stats(r, q);
				r["friendstatus"] = p.Friends.Contains(q.Pid) ? 2 : p.Applied.Contains(q.Pid) ? 1 : 0;
				return r;
			}
			case "profile_map":
			{
				Player q = ByPid(S(d, "otherpid"));
				if (q == null) return Fail(NotFound);
				r["fielddata"] = q.Base;
				return r;
			}
			case "friend_list_data":
				return FriendList(p, now);
			case "friend_request_data":
				return ApplyList(p, Incoming(p), now);
			case "friend_during_apply_data":
				return ApplyList(p, p.Applied.Select(ByPid).Where(q => q != null).ToList(), now);
			case "friend_search":
			{
				Player q = ByPid(S(d, "searchpid"));
				List<Player> found = new List<Player>();
				if (q != null && q != p && !p.Friends.Contains(q.Pid)) found.Add(q);
				return ApplyList(p, found, now);
			}
			case "friend_apply":
			{
				Player q = ByPid(S(d, "applypid"));
				bool ok = q != null && q != p && !p.Friends.Contains(q.Pid);
				// Refused: one's own friend list full, the other's full, a request already made.
				if (ok && p.Friends.Count >= I(p.Base, "iFriendMax")) return Fail("0130");
				if (ok && q.Friends.Count >= I(q.Base, "iFriendMax")) return Fail("0131");
				if (ok && p.Applied.Contains(q.Pid)) return Fail("0132");
				if (ok && q.Applied.Remove(p.Pid)) MakeFriends(p, q);
				else if (ok) p.Applied.Add(q.Pid);
				r["pid"] = p.Pid;
				r["applypid"] = S(d, "applypid");
				r["success"] = ok ? "1" : "0";
				return r;
			}
			case "friend_apply_cancel":
				p.Applied.Remove(S(d, "applypid") ?? "");
				return ApplyList(p, p.Applied.Select(ByPid).Where(q => q != null).ToList(), now);
			case "friend_apply_approve":
			case "friend_apply_reject":
			{
				Player q = ByPid(S(d, "applypid"));
				if (q != null && q.Applied.Remove(p.Pid) && api == "friend_apply_approve") MakeFriends(p, q);
				return ApplyList(p, Incoming(p), now);
			}
			case "friend_cancel":
			{
				Player q = ByPid(S(d, "friendpid"));
				p.Friends.Remove(S(d, "friendpid") ?? "");
				if (q != null) q.Friends.Remove(p.Pid);
				return FriendList(p, now);
			}
			case "present_data":
			{
				JsonData list = Arr();
				foreach (Present x in p.Presents)
				{
					JsonData e = Obj();
					e["presentseq"] = x.Seq.ToString();
					e["receipttimeflg"] = "1";
					e["limittime"] = "0";
					e["headline"] = x.Headline;
					e["presentid"] = x.Id;
					e["presentnum"] = x.Num.ToString();
					e["paycrystalflg"] = 0;
					list.Add(e);
				}
				r["pid"] = p.Pid;
				r["presentcnt"] = p.Presents.Count.ToString();
				r["presentdata"] = list;
				return r;
			}
			case "present_get":
			{
				Present x = p.Presents.Find(e => e.Seq.ToString() == S(d, "presentseq"));
				if (x == null) return Fail(NotFound);
				p.Presents.Remove(x);
				if (x.Id == "4") p.Base["iFreeCrystal"] = I(p.Base, "iFreeCrystal") + x.Num;
				else Add(p.Base, x.Id == "2" ? "sGold" : x.Id == "3" ? "sResource" : "sMana", x.Num);
				return r;
			}
			case "capture_data":
				// No guide sites are registered on this server.
				r["capturedata"] = Arr();
				return r;
			case "ranking_period_data":
			{
				r["countdate"] = PeriodLeft(now).ToString();
				r["rankingdata"] = Ranking(p, m_players.OrderByDescending(q => q.PeriodPoint).ThenBy(q => q.Pid).ToList(), "2", q => q.PeriodPoint, null);
				JsonData reward = Arr();
				for (int i = 0; i < PeriodReward.Length; i++)
				{
					JsonData e = Obj();
					e["rewardid"] = "3";
					e["rewardnum"] = PeriodReward[i].ToString();
					e["rankingstart"] = (i + 1).ToString();
					e["rankingend"] = (i + 1).ToString();
					reward.Add(e);
				}
				r["reward"] = reward;
				r["getreward"] = Arr();
				return r;
			}
			case "ranking_total_data":
			{
				HashSet<string> fb = new HashSet<string>();
				string ids = S(d, "facebookids");
				if (!string.IsNullOrEmpty(ids))
				{
					JsonData list = LitJson.JsonMapper.ToObject(ids)["pFacebookids"];
					for (int i = 0; list != null && i < list.Count; i++) if (list[i] != null && (string)list[i] != "") fb.Add((string)list[i]);
				}
				r["remaintaime"] = PeriodLeft(now).ToString();
				r["rankingdata"] = Ranking(p, ByTotal(), "1", HeroPoint, fb);
				return r;
			}
			case "name_change":
				SetName(p, S(d, "name") ?? "");
				return r;
			case "snsid_set":
				p.Snsid = S(d, "snsid") ?? "";
				return r;
			case "unregist_snsid_clean":
				p.Snsid = "";
				return r;
			case "facebookid_set":
				p.FacebookId = S(d, "facebookid") ?? "";
				return r;
			case "facebookid_clear":
				p.FacebookId = "";
				return r;
			case "tutorial_skip":
				// The main tutorial is marked as run through: the index after the ending, as the
				// tutorial manager sets it when the ending finishes.
				p.Base["sTutorial"][0] = (int)Tutorial.First;
				p.Base["iTutorialStep"] = 0;
				return r;
			case "payment_monthly_check":
				// Nothing is ever bought through this server, so the month's total is 0.
				r["total"] = 0;
				return r;
			}
			return null;
		}

		// ---------- account ----------

		JsonData Regist(string guid, JsonData d, DateTime now)
		{
			if (string.IsNullOrEmpty(guid) || m_players.Exists(x => x.Guid == guid)) return Fail("0100");
			Player p = new Player();
			p.Guid = guid;
			p.Uid = guid;	// the client logs in with its GUID as the uid (TitleManager ServerProcState.None)
			p.Pid = (m_nextPid++).ToString();
			p.Platform = S(d, "platformtype") ?? "0";
			p.OnlineId = S(d, "onlineid") ?? "";
			p.LastLogin = p.ShieldEnd = p.BattleEnd = now;
			p.Base = DefaultBase(now);
			SetName(p, S(d, "sName") ?? "");
			p.OldHeroPoint = HeroPoint(p);
			m_players.Add(p);
			p.TotalRankSeen = TotalRank(p);
			p.PeriodRankSeen = PeriodRank(p);
			JsonData r = Ok();
			r["registnum"] = m_players.Count.ToString();
			r["uid"] = p.Uid;
			return r;
		}

		JsonData Login(string uid, JsonData d, DateTime now)
		{
			if (string.IsNullOrEmpty(uid)) return Fail("0012");
			Player p = m_players.Find(x => x.Uid == uid);
			if (p == null) return Fail("0011");
			p.Sid = System.Guid.NewGuid().ToString("N");
			if (!string.IsNullOrEmpty(S(d, "snsid"))) p.Snsid = S(d, "snsid");

			JsonData r = Ok();
			r["sid"] = p.Sid;
			r["uid"] = p.Uid;
			r["pid"] = p.Pid;
			r["battle"] = p.BattleEnd > now ? "1" : "0";
			r["battle_expected"] = p.BattleEnd.ToBinary().ToString();
			r["shield"] = p.ShieldEnd > now ? "1" : "0";
			r["shield_expected"] = p.ShieldEnd.ToBinary().ToString();

			JsonData defense = Obj();
			defense["oldheropoint"] = p.OldHeroPoint.ToString();
			defense["heropoint"] = HeroPoint(p).ToString();
			JsonData list = Arr();
			foreach (BattleLog l in m_logs.Where(l => l.DefPid == p.Pid && l.Unread))
			{
				Player off = ByPid(l.OffPid);
				JsonData e = Obj();
				e["name"] = off != null ? off.Name : "";
				e["changepoint"] = (l.DefHeroAfter - l.DefHeroBefore).ToString();
				e["btldate"] = l.Date;
				e["unreadflg"] = "1";
				e["vspid"] = l.OffPid;
				e["lv"] = off != null ? Level(off) : "0";
				e["heropoint"] = l.DefHeroAfter.ToString();
				e["oldheropoint"] = l.DefHeroBefore.ToString();
				list.Add(e);
			}
			defense["list"] = list;
			r["defense"] = defense;
			r["gameconfig"] = Config();
			r["time"] = now.ToBinary().ToString();
			r["forcenotice"] = 0;
			JsonData info = Obj(), items = Arr();
			info["iVer"] = m_event.Ver;
			info["StartDate"] = m_event.Start.ToBinary().ToString();
			info["EndDate"] = m_event.End.ToBinary().ToString();
			r["specialmapinfo"] = info;
			// The event's items (special decorations) are in season for the event's time.
			foreach (int item in Stages(m_event.Ver.ToString()).Select(x => x.Item).Distinct())
			{
				JsonData e = Obj();
				e["Itemid"] = item;
				e["StartDate"] = info["StartDate"];
				e["EndDate"] = info["EndDate"];
				items.Add(e);
			}
			r["iteminfo"] = items;

			int total = TotalRank(p), period = PeriodRank(p);
			r["countdate"] = PeriodLeft(now).ToString();
			r["totalranknow"] = total.ToString();
			r["totalrankold"] = p.TotalRankSeen.ToString();
			r["periodranknow"] = period.ToString();
			r["periodrankold"] = p.PeriodRankSeen.ToString();

			p.TotalRankSeen = total;
			p.PeriodRankSeen = period;
			p.OldHeroPoint = HeroPoint(p);
			p.LastLogin = now;
			return r;
		}

		/// <summary>The server's game settings sent at login (slime spawns, break-rush cost, boost prices, the notice page's address).</summary>
		JsonData Config()
		{
			JsonData c = Obj();
			c["iSlimeInterval"] = 3;
			c["sNoticeUrl"] = Address;
			c["dSlimeEncount"] = 10.0;
			c["iSlimeGarnestone"] = 1.0;
			c["iSlimeMax"] = 3;
			c["iRedSlimeInterval"] = 6;
			c["dRedSlimeEncount"] = 10.0;
			c["iRedSlimeGarnestone"] = 1.5;
			c["iRedSlimeMax"] = 1;
			c["iGoldSlimeInterval"] = 12;
			c["dGoldSlimeEncount"] = 10.0;
			c["iGoldSlimeGarnestone"] = 2.0;
			c["iGoldSlimeMax"] = 1;
			c["dBreakRushGarnestone"] = 1.0;
			// Crystal price of a boost, one entry per facility level.
			foreach (string key in new[] { "iBoostManaPonp", "iBoostGoldPit", "iBoostBraveTavern", "iBoostHeroBase" })
			{
				JsonData a = Arr();
				for (int i = 0; i < 30; i++) a.Add(10);
				c[key] = a;
			}
			return c;
		}

		/// <summary>
		/// A new player's base, with the content of the game's first save (GlobalVariable._SetDefaultSaveData over
		/// the PlayerSaveData constructor). Those two need the running scene (GlobalVariable.Instance), so the same
		/// content is set here field by field; the facilities come from FacilityDataManager.CreateDefaultSaveData,
		/// which uses no instance state, and the shape from the classes themselves through the game's JsonMapper.
		/// </summary>
		static JsonData DefaultBase(DateTime now)
		{
			PlayerSaveData s = (PlayerSaveData)RuntimeHelpers.GetUninitializedObject(typeof(PlayerSaveData));
			s.iVer = 0;
			s.sLevel = new NumberInfo(1, 999);
			s.sHero = new NumberInfo(100, 100);
			s.sGold = new NumberInfo(0, 500);
			s.sMana = new NumberInfo(500, 500);
			s.sResource = new NumberInfo(69, 1000);
			s.iExp = 0;
			s.iFreeCrystal = 350;
			s.iCrystal = 0;

			s.pUnitLevel = new UnitLevelInfo[(int)CharacterType.Max];
			for (int i = 0; i < s.pUnitLevel.Length; i++)
			{
				s.pUnitLevel[i] = new UnitLevelInfo();
				s.pUnitLevel[i].Initialize((CharacterType)i, 0);
			}
			s.pUnit = new List<UnitInfo>();
			foreach (CharacterType t in new[] { CharacterType.PC_KNIGHT, CharacterType.PC_ARCHER, CharacterType.PC_SUCCUBUS, CharacterType.PC_GOLEM,
				CharacterType.PC_WIZARD, CharacterType.PC_DRAGONAR, CharacterType.PC_FAIRY, CharacterType.PC_CARBUNCLE })
			{
				UnitInfo u = new UnitInfo();
				u.Initialize(t, 0, 0, false);
				s.pUnit.Add(u);
			}
			s.pEmployUnit = new List<EmploymentUnitInfo>();
			s.pHero = new List<HeroInfo>();
			CharacterType[] heroes = { CharacterType.HERO_MASTERKNIGHT, CharacterType.HERO_BARUKYURIA, CharacterType.HERO_MASTERMAHO,
				CharacterType.HERO_MASTERMICHAEL, CharacterType.HERO_NIGUGURATOFU_1, CharacterType.HERO_REDDRAGON, CharacterType.HERO_LEVIATHAN,
				CharacterType.HERO_ECHIDNA, CharacterType.HERO_VALKYRIE, CharacterType.HERO_NIGUGURATOFU_2 };
			for (int i = 0; i < heroes.Length; i++)
			{
				// HeroInfo's field initializer reads GlobalVariable's clock; the server's clock stands for it.
				HeroInfo h = (HeroInfo)RuntimeHelpers.GetUninitializedObject(typeof(HeroInfo));
				h.m_iIndex = i;
				h.m_eType = heroes[i];
				h.m_tComp = h.m_tWait = now.ToBinary().ToString();
				h.m_iRental = 0;
				h.m_iEXP = 0;
				h.m_eAbilityType = new[] { AbilitySkillType.None, AbilitySkillType.None };
				s.pHero.Add(h);
			}
			s.pPossessHero = new List<HeroInfo>();

			s.pMagicLevel = new MagicLevelInfo[(int)MagicType.Max];
			for (int i = 0; i < s.pMagicLevel.Length; i++)
			{
				s.pMagicLevel[i] = new MagicLevelInfo();
				s.pMagicLevel[i].Initialize((MagicType)i, 0);
			}
			s.pMagic = new List<MagicInfo>();
			foreach (MagicType t in new[] { MagicType.Explosion, MagicType.Rolling, MagicType.ClockUp, MagicType.Typhoon, MagicType.Fever, MagicType.FreshFlash })
			{
				MagicInfo m = new MagicInfo();
				m.Initialize(t, 0);
				s.pMagic.Add(m);
			}
			s.iAttackUp = 0;

			((FacilityDataManager)RuntimeHelpers.GetUninitializedObject(typeof(FacilityDataManager))).CreateDefaultSaveData(ref s.pFactoryData);
			s.pStorageData = new List<StorageSaveItem>();
			s.pMonument = new List<MonumentSaveInfo>();
			s.pSpDecoData = new List<SpDecoSaveInfo>();
			s.pSpDecoPutData = new List<SpDecoSaveInfo>();

			s.sAchieveOpen = new int[100];
			s.sAchieve = new int[100];
			s.sNpcTable = new int[150];
			s.sTutorial = new int[10];
			s.sTutorial[0] = (int)FacilityType.Fortress;
			s.iTutorialStep = 0;
			s.sSocialID = string.Empty;
			s.sWorker = new NumberInfo(1, 1);
			s.iStorageMax = 10;
			s.iHeroUseNum = 0;
			s.sSlimeLastTime = s.sRedSlimeLastTime = s.sGoldSlimeLastTime = string.Empty;
			s.pSlimeList = new List<SlimeRetentionInfo>();
			s.pRedSlimeList = new List<SlimeRetentionInfo>();
			s.pGoldSlimeList = new List<SlimeRetentionInfo>();
			s.iFriendMax = 20;
			s.sPushList = Enumerable.Repeat(1, 20).ToArray();
			s.sSpEventFlag = new int[250];
			s.sStamina = new StaminaClass(StaminaMax, string.Empty);
			return LitJson.JsonMapper.ToObject(JsonMapper.ToJson(s));
		}

		static void SetName(Player p, string b64)
		{
			// Names travel as Base64 of UTF-8; anything else is taken as the plain name.
			string name;
			try { name = Encoding.UTF8.GetString(Convert.FromBase64String(b64)); }
			catch (FormatException) { name = b64; b64 = B64(b64); }
			p.Name = b64;
			p.Base["sNameArray"] = b64;
			p.Base["sName"] = name;
		}

		// ---------- status_cycle ----------

		/// <summary>One uploaded log (FacilityAutoUpload's SERVER_SYNC_DATA_TYPE) applied to the stored base.</summary>
		void Apply(Player p, int type, JsonData d)
		{
			JsonData b = p.Base;
			switch (type)
			{
			case 0: case 3:		// facility / block create
				PutFacility(b, S(d, "newName"), S(d, "data"), -1);
				break;
			case 1: case 4:		// facility / block move
			case 2:				// facility update
				PutFacility(b, S(d, "newName"), S(d, "data"), FindFacility(b, S(d, "oldName"), FacilityTypeOf(S(d, "data")), type == 2));
				break;
			case 14:			// facility remove
				RemoveFacility(b, S(d, "oldName"), FacilityTypeOf(S(d, "data")));
				break;
			case 20:			// obstacle cleared
				RemoveFacility(b, S(d, "oldName"), I(d, "facilityType"));
				break;
			case 17: case 21:	// facility put into storage
				RemoveFacility(b, S(d, "oldName"), I(d, "facilityType"));
				b["pStorageData"] = d["storageList"];
				break;
			case 18: case 22:	// taken out of storage (placed again by a create)
				b["pStorageData"] = d["storageList"];
				break;
			case 8:				// crystals spent
				UseCrystal(b, I(d, "iUseCrystal"));
				break;
			case 9:				// free crystals gained
				b["iFreeCrystal"] = I(b, "iFreeCrystal") + I(d, "iGetCrystal");
				break;
			case 13:			// shield bought
			{
				long bin;
				if (long.TryParse(S(d, "tShieldEnd"), out bin)) p.ShieldEnd = DateTime.FromBinary(bin);
				break;
			}
			case 15:			// slimes: their state, and what catching one gave
				foreach (string k in new[] { "sSlimeLastTime", "pSlimeList", "sRedSlimeLastTime", "pRedSlimeList", "sGoldSlimeLastTime", "pGoldSlimeList" })
					if (d.ContainsKey(k)) b[k] = d[k];
				Add(b, "sResource", I(d, "iResource"));
				Add(b, "sGold", I(d, "iGold"));
				b["iFreeCrystal"] = I(b, "iFreeCrystal") + I(d, "iFreeCrystal");
				break;
			default:			// player data, units, magic, achievements, NPC list, push, tutorial, monuments, ...:
				if (!d.IsObject) break;
				foreach (string k in d.Keys)	// their fields carry the names of the base's fields
					if (BaseFields.Contains(k)) b[k] = d[k];
				if (d.ContainsKey("sNameArray")) SetName(p, S(d, "sNameArray"));
				break;
			}
		}

		// A facility is known by its position ("y/x", "0/4" = "0/04") and its type; a block and the facility
		// on it share a position. An update may change the type within its kind (a block with stairs to Block, before
		// it is stored), so it finds the block or the facility at the position.
		static int FacilityTypeOf(string data)
		{
			if (string.IsNullOrEmpty(data)) return -1;
			JsonData d = LitJson.JsonMapper.ToObject(data);
			return d.ContainsKey("Type") ? I(d, "Type") : -1;
		}
		static string Pos(string name)
		{
			if (name == null) return "";
			string[] s = name.Split('/');
			int y, x;
			return s.Length == 2 && int.TryParse(s[0], out y) && int.TryParse(s[1], out x) ? y + "/" + x : name;
		}
		static int FindFacility(JsonData b, string name, int type, bool kind = false)
		{
			JsonData list = b["pFactoryData"];
			for (int i = 0; list != null && i < list.Count; i++)
			{
				int t = FacilityTypeOf(S(list[i], "m_strData"));
				if (Pos(S(list[i], "m_strName")) == Pos(name) && (t == type || kind && t >= 0 && type >= 0 && IsBlock(t) == IsBlock(type))) return i;
			}
			return -1;
		}
		static bool IsBlock(int type) { return type >= 0 && type < (int)FacilityType.FacilityStart; }
		static void RemoveFacility(JsonData b, string name, int type)
		{
			int i = FindFacility(b, name, type);
			if (i >= 0) ((System.Collections.IList)b["pFactoryData"]).RemoveAt(i);
		}
		/// <summary>Sets the item at index (or adds one); blocks stay ahead of the facilities, as the game's save lists them.</summary>
		static void PutFacility(JsonData b, string name, string data, int index)
		{
			JsonData item = Obj();
			item["m_strName"] = name;
			item["m_strData"] = data;
			System.Collections.IList list = b["pFactoryData"];
			if (index < 0) index = FindFacility(b, name, FacilityTypeOf(data));
			if (index >= 0) { list[index] = item; return; }
			int type = FacilityTypeOf(data), at = list.Count;
			if (IsBlock(type))
				for (at = 0; at < list.Count; at++)
				{
					int t = FacilityTypeOf(S((JsonData)list[at], "m_strData"));
					if (t >= (int)FacilityType.FacilityStart) break;
				}
			list.Insert(at, item);
		}

		/// <summary>Crystals spent: the free ones first, as GlobalVariable.UseAssetCost does.</summary>
		static void UseCrystal(JsonData b, int use)
		{
			int free = I(b, "iFreeCrystal"), pay = I(b, "iCrystal");
			if (free > 0) { free -= use; if (free < 0) { pay += free; free = 0; } }
			else pay -= use;
			b["iFreeCrystal"] = free;
			b["iCrystal"] = pay;
		}

		static void AddSpDeco(JsonData b, int type)
		{
			JsonData list = b["pSpDecoData"];
			for (int i = 0; i < list.Count; i++)
				if (I(list[i], "m_eType") == type) { list[i]["m_iNum"] = I(list[i], "m_iNum") + 1; return; }
			JsonData e = Obj();
			e["m_eType"] = type;
			e["m_iNum"] = 1;
			list.Add(e);
		}

		// ---------- battles ----------

		JsonData Match(Player p, JsonData d, DateTime now)
		{
			// Another player who is not shielded nor under attack, the nearest in hero points; the one met
			// last only when asked again with reset (a null base tells the game to ask so).
			string rental = S(d, "rentalpid");
			List<Player> free = m_players.Where(q => q != p && q.Pid != rental && q.ShieldEnd <= now && q.BattleEnd <= now)
				.OrderBy(q => Math.Abs(HeroPoint(q) - HeroPoint(p))).ToList();
			Player enemy = free.FirstOrDefault(q => q.Pid != p.LastMatched);
			JsonData r = Ok();
			r["rankerflg"] = 0;
			if (enemy == null && free.Count > 0)
			{
				if (I(d, "reset") != 1)
				{
					r["pid"] = "";
					r["fielddata"] = null;
					return r;
				}
				enemy = free[0];
			}
			// The gold that the search costs (the game takes it on its side too) is paid when a base is given.
			Add(p.Base, "sGold", -I(d, "cost"));
			if (enemy != null)
			{
				p.LastMatched = enemy.Pid;
				r["pid"] = enemy.Pid;
				r["platformtype"] = enemy.Platform;
				r["fielddata"] = enemy.Base;
				return r;
			}
			// No other player to fight: the NPC base from the game's data.
			r["pid"] = "0";
			r["platformtype"] = "0";
			r["fielddata"] = NpcBase();
			return r;
		}

		void Reflect(Player p, JsonData d, DateTime now, bool rematch)
		{
			Player def = ByPid(S(d, "deffpid"));
			int point = I(d, "heropoint");
			BattleLog log = new BattleLog();
			log.Seq = m_nextSeq++;
			log.OffPid = p.Pid;
			log.DefPid = S(d, "deffpid") ?? "0";
			log.Result = I(d, "result").ToString();
			log.Percent = I(d, "percent").ToString();
			log.Point = point.ToString();
			log.Mana = I(d, "mana").ToString();
			log.Gold = I(d, "gold").ToString();
			log.Resource = I(d, "resource").ToString();
			log.MaxMana = I(d, "maxmana").ToString();
			log.MaxGold = I(d, "maxgold").ToString();
			log.MaxResource = I(d, "maxresource").ToString();
			log.History = S(d, "historydata") ?? "";
			log.Random = I(d, "randomvariable").ToString();
			log.OffPre = S(d, "offpredata");
			log.DefPre = S(d, "deffpredata");
			log.HeroData = S(d, "rentalherodata") ?? "";
			log.UnitData = S(d, "unitdata") ?? "";
			log.StartDate = S(d, "battlestartdate") ?? now.ToBinary().ToString();
			log.Date = now.ToBinary().ToString();
			log.Rematch = rematch;
			if (rematch)
			{
				// A rematch replays the last fight against the same base.
				BattleLog last = m_logs.LastOrDefault(l => l.OffPid == p.Pid && l.DefPid == log.DefPid);
				if (last != null) { log.OffPre = last.OffPre; log.DefPre = last.DefPre; log.MaxMana = last.MaxMana; log.MaxGold = last.MaxGold; log.MaxResource = last.MaxResource; }
			}

			// The attacker keeps the loot, crystals and hero points won, up to the capacities of its base
			// as the game sent it at the start (offpredata).
			JsonData off = string.IsNullOrEmpty(log.OffPre) ? null : LitJson.JsonMapper.ToObject(log.OffPre);
			foreach (string k in new[] { "sMana", "sGold", "sResource" })
				if (off != null && off.ContainsKey(k)) p.Base[k]["m_iMaxValue"] = I(off[k], "m_iMaxValue");
			Add(p.Base, "sMana", I(d, "mana") + I(d, "bonusmana"));
			Add(p.Base, "sGold", I(d, "gold") + I(d, "bonusgold"));
			Add(p.Base, "sResource", I(d, "resource") + I(d, "bonusresource"));
			p.Base["iFreeCrystal"] = I(p.Base, "iFreeCrystal") + I(d, "garnestone") + I(d, "bonusgarnestone");
			AddHero(p, point);
			SetHeroRank(p, log.UnitData, I(d, "herolv"));
			if (log.Result != "2") p.AtkWins++;	// 1 a win, 0 a perfect one (the game sends no number for it)

			// The defender loses the loot and the points, and is no longer under attack.
			if (def != null && def != p)
			{
				log.DefHeroBefore = HeroPoint(def);
				Add(def.Base, "sMana", -I(d, "mana"));
				Add(def.Base, "sGold", -I(d, "gold"));
				Add(def.Base, "sResource", -I(d, "resource"));
				AddHero(def, -point);
				log.DefHeroAfter = HeroPoint(def);
				if (log.Result == "2") def.DefWins++;
				def.BattleEnd = now;
			}

			// Borrowed heroes: counted for the lender and the borrower; the borrower pays the rental (cost, after a
			// friend's discount) and the lender's hero base earns its hero's rental money (cost2).
			if (!string.IsNullOrEmpty(log.HeroData))
			{
				JsonData heroes = LitJson.JsonMapper.ToObject(log.HeroData);
				for (int i = 0; heroes.IsArray && i < heroes.Count; i++)
				{
					Player lender = ByPid(S(heroes[i], "pid"));
					int id;
					if (lender == null || !int.TryParse(S(heroes[i], "id"), out id)) continue;
					lender.LendNum++;
					lender.RentalCount[id] = (lender.RentalCount.ContainsKey(id) ? lender.RentalCount[id] : 0) + 1;
					p.BorrowNum++;
					Add(p.Base, "sResource", -I(heroes[i], "cost"));
					Add(lender.Base, "sResource", I(heroes[i], "cost2"));
				}
			}
			m_logs.Add(log);
		}

		JsonData LogData(BattleLog l, string vs)
		{
			Player q = ByPid(vs);
			JsonData e = Obj();
			e["replayseq"] = l.Seq.ToString();
			e["name"] = q != null ? q.Name : B64("NPC");
			e["lv"] = q != null ? Level(q) : "0";
			e["result"] = l.Result;
			e["percent"] = l.Percent;
			e["point"] = l.Point;
			e["deffpoint"] = (l.DefHeroAfter - l.DefHeroBefore).ToString();
			e["mana"] = l.Mana;
			e["gold"] = l.Gold;
			e["resource"] = l.Resource;
			e["battledate"] = l.Date;
			e["battlestartdate"] = l.StartDate;
			// A lost defence can be fought again once to win the loot back.
			e["recoveryflg"] = l.Result != "2" && !l.Recovered ? "1" : "0";
			e["unitdata"] = l.UnitData;
			e["vspid"] = vs;
			e["maxmana"] = l.MaxMana;
			e["maxgold"] = l.MaxGold;
			e["maxresource"] = l.MaxResource;
			e["rematchflg"] = l.Rematch ? "1" : "0";
			return e;
		}

		BattleLog Log(string seq) { return m_logs.Find(l => l.Seq.ToString() == seq); }

		NpcMap Map(Player p, string id)
		{
			NpcMap m;
			if (id == null) id = "";
			if (p.Maps.TryGetValue(id, out m)) return m;
			m = new NpcMap();
			m.Base = NpcBase();
			string[] row = NpcRow(id);
			int v;
			if (row != null && row.Length > 8)
			{
				if (int.TryParse(row[6], out v)) m.Gold = v;
				if (int.TryParse(row[7], out v)) m.Mana = v;
				if (int.TryParse(row[8], out v)) m.Resource = v;
			}
			p.Maps[id] = m;
			return m;
		}

		// ---------- friends, profiles, rankings ----------

		List<Player> Incoming(Player p) { return m_players.Where(q => q.Applied.Contains(p.Pid)).ToList(); }

		static void MakeFriends(Player a, Player b)
		{
			a.Friends.Add(b.Pid);
			b.Friends.Add(a.Pid);
			a.Applied.Remove(b.Pid);
			b.Applied.Remove(a.Pid);
		}

		JsonData Counts(Player p)
		{
			JsonData r = Ok();
			r["pid"] = p.Pid;
			r["now"] = p.Friends.Count.ToString();
			r["max"] = I(p.Base, "iFriendMax").ToString();
			r["request"] = Incoming(p).Count.ToString();
			r["during"] = p.Applied.Count.ToString();
			return r;
		}

		JsonData FriendList(Player p, DateTime now)
		{
			JsonData r = Counts(p), list = Arr();
			foreach (Player q in p.Friends.Select(ByPid).Where(q => q != null))
			{
				JsonData e = Summary(q, now, "pid", "name", "lv", "heropoint", "lastdate", "unitid", "unitrank");
				e["lendnum"] = q.LendNum.ToString();
				e["borrownum"] = q.BorrowNum.ToString();
				list.Add(e);
			}
			r["frienddata"] = list;
			return r;
		}

		JsonData ApplyList(Player p, List<Player> players, DateTime now)
		{
			JsonData r = Counts(p), list = Arr();
			foreach (Player q in players) list.Add(Summary(q, now, "pid", "name", "lv", "heropoint", "lastdate", "unitid", "unitrank"));
			r["applydata"] = list;
			return r;
		}

		/// <summary>The fields shown for a player in lists, all as strings.</summary>
		JsonData Summary(Player q, DateTime now, params string[] keys)
		{
			JsonData e = Obj();
			foreach (string k in keys)
			{
				switch (k)
				{
				case "pid": e[k] = q.Pid; break;
				case "name": e[k] = q.Name; break;
				case "lv": e[k] = Level(q); break;
				case "heropoint": e[k] = HeroPoint(q).ToString(); break;
				case "lastdate": e[k] = ((int)(now - q.LastLogin).TotalHours).ToString(); break;
				case "unitid": e[k] = I(MainHero(q), "m_eType").ToString(); break;
				case "unitrank": e[k] = HeroRank(q).ToString(); break;
				}
			}
			return e;
		}

		void Stats(JsonData r, Player q)
		{
			r["atknum"] = q.AtkWins.ToString();
			r["defnum"] = q.DefWins.ToString();
			r["lendnum"] = q.LendNum.ToString();
			r["borrownum"] = q.BorrowNum.ToString();
		}

		/// <summary>Rows: [0] the top 100, [1] friends and self, [2] the Facebook friends sent (rivals), [3] one's own row.</summary>
		JsonData Ranking(Player p, List<Player> order, string type, Func<Player, int> point, HashSet<string> facebook)
		{
			Func<Player, JsonData> row = q =>
			{
				JsonData e = Obj();
				e["ranktype"] = type;
				e["rank"] = (order.IndexOf(q) + 1).ToString();
				e["oldrank"] = (type == "1" ? q.TotalRankSeen : q.PeriodRankSeen).ToString();
				e["point"] = point(q).ToString();
				e["atk"] = q.AtkWins.ToString();
				e["def"] = q.DefWins.ToString();
				e["pid"] = q.Pid;
				e["name"] = q.Name;
				e["lv"] = Level(q);
				e["heropoint"] = point(q).ToString();
				e["unitid"] = I(MainHero(q), "m_eType").ToString();
				e["unitrank"] = "0";
				e["facebookid"] = q.FacebookId;
				return e;
			};
			JsonData all = Arr(), friends = Arr(), rivals = Arr(), own = Arr();
			foreach (Player q in order.Take(100)) all.Add(row(q));
			foreach (Player q in order.Where(q => q == p || p.Friends.Contains(q.Pid))) friends.Add(row(q));
			if (facebook != null)
				foreach (Player q in order.Where(q => q == p || facebook.Contains(q.FacebookId))) rivals.Add(row(q));
			own.Add(row(p));
			JsonData r = Arr();
			r.Add(all);
			r.Add(friends);
			r.Add(rivals);
			r.Add(own);
			return r;
		}

		List<Player> ByTotal() { return m_players.OrderByDescending(HeroPoint).ThenBy(q => q.Pid).ToList(); }
		int TotalRank(Player p) { return ByTotal().IndexOf(p) + 1; }
		int PeriodRank(Player p) { return m_players.OrderByDescending(q => q.PeriodPoint).ThenBy(q => q.Pid).ToList().IndexOf(p) + 1; }
		long PeriodLeft(DateTime now) { return (long)(m_start + TimeSpan.FromTicks(PeriodLength.Ticks * (m_period + 1)) - now).TotalSeconds; }

		/// <summary>A period (a week from the server's start) ends: its top three get the crystals shown as rewards.</summary>
		void RollPeriod(DateTime now)
		{
			int period = (int)((now - m_start).Ticks / PeriodLength.Ticks);
			if (period == m_period) return;
			List<Player> top = m_players.Where(q => q.PeriodPoint > 0).OrderByDescending(q => q.PeriodPoint).ThenBy(q => q.Pid).Take(PeriodReward.Length).ToList();
			for (int i = 0; i < top.Count; i++)
				top[i].Presents.Add(new Present { Seq = m_nextSeq++, Id = "4", Num = PeriodReward[i], Headline = B64("Ranking reward") });
			foreach (Player q in m_players) q.PeriodPoint = 0;
			m_period = period;
		}

		/// <summary>One special event always runs: a week from the day it began, the next one taking over at its end.</summary>
		void RollEvent(DateTime now)
		{
			if (m_event == null) m_event = new SpecialEvent { Ver = 1, Start = now.Date, End = now.Date + PeriodLength };
			while (m_event.End <= now) m_event = new SpecialEvent { Ver = m_event.Ver + 1, Start = m_event.End, End = m_event.End + PeriodLength };
		}

		/// <summary>
		/// The stages of the running event when eventid names it, else none: every map of data/NpcDataList, its stamina
		/// cost the map's page (the later page's maps cost more), its item the special decorations in turn.
		/// </summary>
		List<Stage> Stages(string eventid)
		{
			List<Stage> list = new List<Stage>();
			if (eventid != m_event.Ver.ToString()) return list;
			int decos = FacilityType.FacilityEnd - FacilityType.SpecialDeco_00;
			foreach (string[] row in NpcRows().Where(x => x.Length > 3 && x[1] != ""))
				list.Add(new Stage { Id = eventid + "-" + row[0], Row = row, Stamina = int.Parse(row[3]), Item = (int)FacilityType.SpecialDeco_00 + list.Count % decos });
			return list;
		}

		/// <summary>The player's stamina (StaminaClass), a point back for every 4 hours since its last time, up to full.</summary>
		static JsonData Stamina(Player p, DateTime now)
		{
			JsonData s = p.Base["sStamina"];
			long bin;
			if (I(s, "staminaNum") >= StaminaMax || !long.TryParse(S(s, "m_tLastTime"), out bin)) return s;
			DateTime last = DateTime.FromBinary(bin);
			int back = (int)((now - last).Ticks / StaminaTime.Ticks);
			s["staminaNum"] = Math.Min(StaminaMax, I(s, "staminaNum") + back);
			s["m_tLastTime"] = (last + TimeSpan.FromTicks(StaminaTime.Ticks * back)).ToBinary().ToString();
			return s;
		}

		/// <summary>The rank (herolv) that the player's own hero reached in a battle: the first not rented hero of the units sent.</summary>
		static void SetHeroRank(Player p, string units, int rank)
		{
			JsonData list = LitJson.JsonMapper.ToObject(string.IsNullOrEmpty(units) ? "[]" : units), levels = p.Base["pUnitLevel"];
			for (int i = 0; list.IsArray && i < list.Count; i++)
			{
				int type = I(list[i], "type");
				if (S(list[i], "rental") == "true" || type < (int)HeroRange.Hero || type >= (int)HeroRange.HeroEnd) continue;
				for (int j = 0; j < levels.Count; j++)
					if (I(levels[j], "m_eCharaType") == type) levels[j]["m_iLevel"] = Math.Max(rank, I(levels[j], "m_iLevel"));
				return;
			}
		}

		static int HeroPoint(Player q) { return I(q.Base["sHero"], "m_iValue"); }
		static void AddHero(Player q, int point)
		{
			q.Base["sHero"]["m_iValue"] = Math.Max(0, HeroPoint(q) + point);
			q.PeriodPoint += point;
		}
		static string Level(Player q) { return I(q.Base["sLevel"], "m_iValue").ToString(); }

		/// <summary>The hero set at the player's hero base, the one it lends (its rental income is that hero's), or 0.</summary>
		static int LentHero(Player q)
		{
			JsonData list = q.Base["pFactoryData"];
			for (int i = 0; list != null && i < list.Count; i++)
			{
				string data = S(list[i], "m_strData");
				if (FacilityTypeOf(data) == (int)FacilityType.HeroBase) return I(LitJson.JsonMapper.ToObject(data), "m_iHeroID");
			}
			return 0;
		}

		/// <summary>The player's lent hero, else its most trained one, shown with the player in lists.</summary>
		static JsonData MainHero(Player q)
		{
			JsonData list = q.Base["pHero"], best = null;
			int lent = LentHero(q);
			if (lent != 0)
			{
				best = Obj();
				best["m_eType"] = lent;
				return best;
			}
			for (int i = 0; list != null && i < list.Count; i++)
				if (best == null || I(list[i], "m_iEXP") > I(best, "m_iEXP")) best = list[i];
			if (best != null) return best;
			best = Obj();
			best["m_eType"] = (int)CharacterType.HERO_MASTERKNIGHT;
			return best;
		}

		/// <summary>The rank (level) of the player's main hero, as its unit levels keep it.</summary>
		static int HeroRank(Player q)
		{
			int type = I(MainHero(q), "m_eType");
			JsonData list = q.Base["pUnitLevel"];
			for (int i = 0; list != null && i < list.Count; i++)
				if (I(list[i], "m_eCharaType") == type) return I(list[i], "m_iLevel");
			return 0;
		}

		Player ByPid(string pid) { return pid == null ? null : m_players.Find(q => q.Pid == pid); }

		// ---------- the game's data files ----------

		/// <summary>The NPC base of the game's data (Resources/data/NPC/SaveData.txt), or null when it is not there.</summary>
		static JsonData NpcBase()
		{
			string text = ResourceText("data/NPC/SaveData");
			return text == null ? null : LitJson.JsonMapper.ToObject(text);
		}

		/// <summary>The rows of data/NpcDataList: id, name, nameKey, page, x, y, gold, mana, resource, items.</summary>
		static List<string[]> NpcRows()
		{
			string text = ResourceText("data/NpcDataList");
			return text == null ? new List<string[]>() : text.Split(new[] { "\r\n" }, StringSplitOptions.None).Select(line => line.Split(',')).ToList();
		}

		/// <summary>The row for a map id, or for a special stage's id (event-row).</summary>
		static string[] NpcRow(string id)
		{
			id = id == null ? "" : id.Substring(id.IndexOf('-') + 1);
			return NpcRows().Find(cols => cols.Length > 1 && cols[0] == id);
		}

		/// <summary>A data file as the engine's Resources.Load finds it: env QRPG_RESOURCES, else the nearest Resources folder.</summary>
		static string ResourceText(string path)
		{
			string root = Environment.GetEnvironmentVariable("QRPG_RESOURCES");
			if (string.IsNullOrEmpty(root)) root = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory);
			if (root == null) return null;
			foreach (string ext in new[] { ".txt", ".json" })
			{
				string file = System.IO.Path.Combine(root, path.Replace('/', System.IO.Path.DirectorySeparatorChar) + ext);
				if (File.Exists(file)) return File.ReadAllText(file, Encoding.UTF8);
			}
			return null;
		}
		static string FindResources(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				if (d.Name == "Resources") return d.FullName;
				if (Directory.Exists(System.IO.Path.Combine(d.FullName, "Resources"))) return System.IO.Path.Combine(d.FullName, "Resources");
			}
			return null;
		}

		// ---------- JSON helpers ----------

		static JsonData Obj() { JsonData d = new JsonData(); d.SetJsonType(JsonType.Object); return d; }
		static JsonData Arr() { JsonData d = new JsonData(); d.SetJsonType(JsonType.Array); return d; }
		static JsonData Ok() { JsonData d = Obj(); d["result"] = "OK"; d["code"] = "0000"; return d; }
		static JsonData Fail(string code) { JsonData d = Obj(); d["result"] = "NG"; d["code"] = code; return d; }
		static string B64(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }

		static string S(JsonData d, string key)
		{
			if (d == null || !d.IsObject || !d.ContainsKey(key) || d[key] == null) return null;
			JsonData v = d[key];
			return v.IsString ? (string)v : v.ToJson();
		}
		static int I(JsonData d, string key)
		{
			if (d == null || !d.IsObject || !d.ContainsKey(key) || d[key] == null) return 0;
			JsonData v = d[key];
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (int)(long)v;
			if (v.IsDouble) return (int)(double)v;
			int n;
			return v.IsString && int.TryParse((string)v, out n) ? n : 0;
		}
		/// <summary>Adds to a NumberInfo of the base (mana, gold, resource), kept within 0 and its maximum.</summary>
		static void Add(JsonData b, string field, int value)
		{
			JsonData n = b[field];
			int v = I(n, "m_iValue") + value, max = I(n, "m_iMaxValue");
			if (max > 0 && v > max) v = max;
			n["m_iValue"] = Math.Max(0, v);
		}
	}
}
