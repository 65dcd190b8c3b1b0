// Stand-in for the game server's request handling: one method per request path of the game's
// Network.Define, each decoding its fields (Codec), working on the accounts in memory and giving
// the logic code and the data of the reply.
// Logic codes: 0 ok, 2 a missing or undecodable field, 3 not enough coffee beans or gold, 4 no such
// shop row, nation or coupon, 5 already used (free reward, coupon, another account's store order,
// user id), 11 no such account (the game asks for a new guest id), 12 no or an expired session,
// 14 account not allowed, 15 nickname or nation changed too recently, -99999999 the app must be
// updated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	internal class Reply
	{
		public int Logic;
		public JsonNode Data;
		// A new session id to set as the cookie, or null.
		public string Cookie;
	}

	internal class GameState
	{
		public const string CookieName = "session_id";
		// Nickname and nation: the wait after a change before the next one.
		const int ChangeWaitSeconds = 86400;

		readonly ServerData m_Data;
		readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
		// Guest ids handed out and not yet signed in with.
		readonly HashSet<string> m_Guests = new HashSet<string>();
		// Store orders already credited, and to whom.
		readonly Dictionary<string, Account> m_Orders = new Dictionary<string, Account>();
		readonly Dictionary<string, Func<Dictionary<string, string>, Account, Reply>> m_Routes;
		int m_NextUuid = 1001;

		public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
		public readonly HashSet<string> Blocked = new HashSet<string>();
		public bool ForceUpdate;
		public int SessionSeconds = 3600;

		public GameState(ServerData data)
		{
			m_Data = data;
			m_Routes = new Dictionary<string, Func<Dictionary<string, string>, Account, Reply>>
			{
				["/auth/get_guest_id"] = GuestId,
				["/auth/signin"] = SignIn,
				["/auth/change_nick_name"] = ChangeNickName,
				["/auth/change_user_id"] = ChangeUserId,
				["/auth/change_nation"] = ChangeNation,
				["/auth/get_my_stage"] = (form, a) => Ok(new JsonObject { ["my_stage"] = a.MyStage() }),
				["/auth/get_goods"] = (form, a) => Ok(new JsonObject { ["is_success"] = true, ["value"] = a.Goods() }),
				["/load/data"] = LoadData,
				["/recorder/get"] = RecorderGet,
				["/recorder/set"] = RecorderSet,
				["/ranking/get"] = RankingGet,
				["/shop/buy"] = ShopBuy,
				["/shop/re_charge"] = ReCharge,
				["/shop/iap"] = ShopIap,
				["/advertising/set"] = AdvertisingSet,
				["/advertising/get"] = AdvertisingGet,
				["/coupon/get"] = CouponGet,
				["/coupon/use_c"] = CouponUseC,
			};
		}

		// The reply to a request, or null for an unknown path. The guest id, sign-in and const
		// tables need no session; sign-in refuses a cookie whose session is gone (12) so that the
		// game drops it; every other request needs a live session.
		public Reply Handle(string path, Dictionary<string, string> form)
		{
			Func<Dictionary<string, string>, Account, Reply> route;
			if (!m_Routes.TryGetValue(path, out route))
				return null;
			if (ForceUpdate)
				return Fail(-99999999, Refused(path));

			string id;
			Session session = null;
			bool hasCookie = form.TryGetValue(CookieName, out id) && id.Length > 0;
			if (hasCookie && Sessions.TryGetValue(id, out session) && session.Expires < DateTime.UtcNow)
			{
				Sessions.Remove(id);
				session = null;
			}

			bool free = path == "/auth/get_guest_id" || path == "/load/data" || path == "/auth/signin";
			if (session == null && (!free || (path == "/auth/signin" && hasCookie)))
				return Fail(12, Refused(path));
			return route(form, session == null ? null : session.Account);
		}

		// The data of a refused request: the path's reply shape with nothing in it, since the game
		// reads my_stage and const_data before it looks at the code.
		static JsonObject Refused(string path)
		{
			if (path == "/auth/get_my_stage")
				return new JsonObject { ["my_stage"] = new JsonObject() };
			if (path == "/load/data")
				return new JsonObject { ["const_data"] = new JsonObject() };
			return new JsonObject();
		}

		#region Account

		Reply GuestId(Dictionary<string, string> form, Account a)
		{
			string id;
			do
			{
				id = "GST" + Random.Shared.NextInt64(0, 10000000000L).ToString("D10");
			}
			while (m_Guests.Contains(id) || m_Accounts.ContainsKey(id));
			m_Guests.Add(id);
			return Ok(new JsonObject { ["guest_id"] = id });
		}

		// A known user id signs in; an unknown one gets an account when its device id is a guest id
		// handed out and not used yet (the guest id itself, or a Google Play id on a new guest id).
		Reply SignIn(Dictionary<string, string> form, Account ignored)
		{
			string userId = Field(form, "user_id");
			string deviceId = Field(form, "device_id");
			if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(deviceId))
				return Fail(2, Mapped(false, null));
			if (Blocked.Contains(userId))
				return Fail(14, Mapped(false, null));

			Account a;
			if (!m_Accounts.TryGetValue(userId, out a))
			{
				if (!m_Guests.Remove(deviceId))
					return Fail(11, Mapped(false, null));
				a = NewAccount(userId, deviceId);
			}
			a.DeviceId = deviceId;

			DateTime now = DateTime.UtcNow;
			// login_time is the previous sign-in (UTC), none on an account's first.
			string loginTime = a.LastLogin?.ToString("yyyy-MM-dd HH:mm:ss");
			a.LastLogin = now;

			foreach (string old in Sessions.Where(s => s.Value.Account == a).Select(s => s.Key).ToList())
				Sessions.Remove(old);
			Session session = new Session { Id = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant(), Account = a, Expires = now.AddSeconds(SessionSeconds) };
			Sessions[session.Id] = session;

			JsonObject nation = m_Data.NationRow(a.NationIndex);
			JsonObject account = new JsonObject
			{
				["uuid"] = a.Uuid,
				["nick_name"] = a.NickName,
				["cna_index"] = a.NationIndex.ToString(),
				["code3"] = nation == null ? string.Empty : (string)nation["code3"],
				["login_time"] = loginTime,
			};
			foreach (KeyValuePair<string, JsonNode> p in a.MyStage())
				account[p.Key] = p.Value.DeepClone();

			JsonObject sessionData = new JsonObject { ["account"] = account, ["goods"] = a.Goods(), ["expire_second"] = SessionSeconds };
			Reply reply = Ok(Mapped(true, new JsonObject { ["sessionData"] = sessionData }));
			reply.Cookie = session.Id;
			return reply;
		}

		Account NewAccount(string userId, string guestId)
		{
			Account a = new Account
			{
				Uuid = m_NextUuid++,
				UserId = userId,
				NickName = "USER-" + guestId.Substring(3),
				NationIndex = ServerData.Int(m_Data.Nation[0]["index"]),
			};
			a.Add(m_Data.NewAccount, "coffee_bean", "reward_gold");
			a.IapGold = ServerData.Int(m_Data.NewAccount["iap_gold"]);
			m_Accounts[userId] = a;
			return a;
		}

		Reply ChangeNickName(Dictionary<string, string> form, Account a)
		{
			string nick = Field(form, "nick_name");
			if (string.IsNullOrWhiteSpace(nick))
				return Fail(2, Changed(a, false, 0));
			float wait = Wait(a.NickChanged);
			if (wait > 0)
				return Fail(15, Changed(a, false, wait));

			// A name another account has leaves this one as it is.
			nick = nick.Trim();
			if (m_Accounts.Values.Any(o => o != a && string.Equals(o.NickName, nick, StringComparison.OrdinalIgnoreCase)))
				return Ok(Changed(a, false, 0));

			a.NickName = nick;
			a.NickChanged = DateTime.UtcNow;
			return Ok(Changed(a, true, ChangeWaitSeconds));
		}

		// Moves the account to a new user id (a guest account to its Google Play id).
		Reply ChangeUserId(Dictionary<string, string> form, Account a)
		{
			string userId = Field(form, "user_id");
			if (string.IsNullOrEmpty(userId))
				return Fail(2, Changed(a, false, 0));
			if (userId != a.UserId && m_Accounts.ContainsKey(userId))
				return Fail(5, Changed(a, false, 0));

			m_Accounts.Remove(a.UserId);
			a.UserId = userId;
			m_Accounts[userId] = a;
			return Ok(Changed(a, true, 0));
		}

		Reply ChangeNation(Dictionary<string, string> form, Account a)
		{
			int? index = Number(Field(form, "cna_index"));
			if (index == null || m_Data.NationRow(index.Value) == null)
				return Fail(4, Changed(a, false, 0));
			float wait = Wait(a.NationChanged);
			if (wait > 0)
				return Fail(15, Changed(a, false, wait));

			a.NationIndex = index.Value;
			a.NationChanged = DateTime.UtcNow;
			return Ok(Changed(a, true, ChangeWaitSeconds));
		}

		static float Wait(DateTime? changed)
		{
			return changed == null ? 0f : (float)Math.Max(0, (changed.Value.AddSeconds(ChangeWaitSeconds) - DateTime.UtcNow).TotalSeconds);
		}

		static JsonObject Changed(Account a, bool success, float expireSecond)
		{
			return new JsonObject
			{
				["is_success"] = success,
				["nick_name"] = a.NickName,
				["expire_second"] = expireSecond,
				["cna_index"] = a.NationIndex.ToString(),
			};
		}

		#endregion

		#region Const tables and play records

		Reply LoadData(Dictionary<string, string> form, Account a)
		{
			int? key = Number(Field(form, "key"));
			KeyValuePair<string, JsonArray>? table = key == null ? null : m_Data.Table(key.Value);
			if (table == null)
				return Fail(2, new JsonObject { ["const_data"] = new JsonObject() });
			return Ok(new JsonObject { ["const_data"] = new JsonObject { [table.Value.Key] = table.Value.Value.DeepClone() } });
		}

		// Takes a list of play records (RequestRecorder as JSON): spends what each used and keeps
		// each stage's best. is_success is false when a record was already taken or names no stage.
		Reply RecorderSet(Dictionary<string, string> form, Account a)
		{
			JsonArray records = Parse(Field(form, "meta_data")) as JsonArray;
			if (records == null)
				return Fail(2, new JsonObject { ["is_success"] = false, ["my_stage"] = a.MyStage() });

			bool all = true;
			foreach (JsonNode r in records)
			{
				int cst = ServerData.Int(r["cst_index"]);
				JsonObject row = m_Data.StageRow(cst);
				if (row == null || ServerData.Int(r["cch_index"]) != (cst - 1) / ServerData.StagesPerChapter + 1
					|| !a.Records.Add(cst + "|" + r["create_time"]))
				{
					all = false;
					continue;
				}

				a.CoffeeBean = Math.Max(0, a.CoffeeBean - ServerData.Int(r["use_coffee_bean_count"]));
				a.WildCard = Math.Max(0, a.WildCard - ServerData.Int(r["use_wild_card_count"]));
				a.Unlock = Math.Max(0, a.Unlock - ServerData.Int(r["use_unlock_foundations_count"]));
				a.Undo = Math.Max(0, a.Undo - ServerData.Int(r["use_undo_count"]));

				StageBest best;
				if (!a.Stages.TryGetValue(cst, out best))
					a.Stages[cst] = best = new StageBest();
				if (ServerData.Int(r["is_stage_clear"]) == 1)
					Cleared(best, row, ServerData.Int(r["score_total"]), ServerData.Int(r["play_time_second"]));
			}
			return Ok(new JsonObject { ["is_success"] = all, ["my_stage"] = a.MyStage() });
		}

		// A clear and its missions, worked out from the stage row as GameUIManager.GameMissionInfomation
		// and GameResultPopup do: the score mission is the cards' score times bonus_percent (whole
		// hundreds), the time mission is the dealt cards' and jokers' time limits plus one second.
		static void Cleared(StageBest best, JsonObject row, int score, int playTime)
		{
			int cards = ServerData.Int(row["out_cards"]);
			int jokers = ServerData.Int(row["out_jokers"]);
			int keys = ServerData.Int(row["out_keys"]);
			long total = (long)(cards - keys) * ServerData.Int(row["normal_card_reached"]) + (long)(jokers + keys) * ServerData.Int(row["joker_card_reached"]);
			long target = total * (int)(ServerData.Float(row["bonus_percent"]) * 100) / 100;
			target -= target % 100;

			int dealt = 0;
			for (int k = 0; k < 7; k++)
				dealt += ServerData.Int(row["column_" + k]);
			float time = dealt * ServerData.Float(row["normal_card_time_limit"]) + jokers * ServerData.Float(row["joker_card_time_limit"]);

			best.Cleared = true;
			best.ScoreMission |= score >= target;
			best.TimeMission |= playTime <= time + 1f;
			best.Score = Math.Max(best.Score, score);
			if (playTime > 0 && (best.ClearTime == 0 || playTime < best.ClearTime))
				best.ClearTime = playTime;
		}

		// The chapter's played stages, one row each with its best.
		Reply RecorderGet(Dictionary<string, string> form, Account a)
		{
			int? chapter = Number(Field(form, "cch_index"));
			if (chapter == null || chapter < 1 || chapter > m_Data.ChapterCount)
				return Fail(2, new JsonObject { ["is_success"] = false, ["recorder"] = new JsonArray() });

			JsonArray rows = new JsonArray();
			foreach (KeyValuePair<int, StageBest> s in a.Stages.Where(s => (s.Key - 1) / ServerData.StagesPerChapter + 1 == chapter).OrderBy(s => s.Key))
			{
				rows.Add(new JsonObject
				{
					["cch_index"] = chapter.ToString(),
					["cst_index"] = s.Key.ToString(),
					["is_stage_clear"] = s.Value.Cleared ? "1" : "0",
					["mission_type"] = s.Value.MissionType.ToString(),
					["play_time_second"] = s.Value.ClearTime.ToString(),
					["score_basic"] = "0",
					["score_total"] = s.Value.Score.ToString(),
				});
			}
			return Ok(new JsonObject { ["is_success"] = true, ["recorder"] = rows });
		}

		// The player's rank on a stage among the accounts that cleared it, by best score.
		Reply RankingGet(Dictionary<string, string> form, Account a)
		{
			int? cst = Number(Field(form, "cst_index"));
			StageBest mine;
			if (cst == null || m_Data.StageRow(cst.Value) == null)
				return Fail(2, Mapped(false, 0));
			if (!a.Stages.TryGetValue(cst.Value, out mine) || !mine.Cleared)
				return Ok(Mapped(false, 0));

			StageBest best;
			int rank = 1 + m_Accounts.Values.Count(o => o.Stages.TryGetValue(cst.Value, out best) && best.Cleared && best.Score > mine.Score);
			return Ok(Mapped(true, rank));
		}

		#endregion

		#region Shop and ads

		// A shop row bought with gold (sell_type 2) or coffee beans (3), or a free reward (0, once
		// per account); store rows (1) and chapter-play rows (4) are not sold here. It adds
		// coffee_bean_basic + coffee_bean_added beans, gold_basic gold and the row's item counts.
		Reply ShopBuy(Dictionary<string, string> form, Account a)
		{
			int? index = Number(Field(form, "cs_index"));
			JsonObject row = index == null ? null : m_Data.ShopRow(index.Value);
			if (row == null)
				return Fail(4, GoodsData(a));

			int price = ServerData.Int(row["sell_price"]);
			switch (ServerData.Int(row["sell_type"]))
			{
				case 0:
					if (!a.Rewards.Add(index.Value))
						return Fail(5, GoodsData(a));
					break;
				case 2:
					if (a.RewardGold + a.IapGold < price)
						return Fail(3, GoodsData(a));
					int fromReward = Math.Min(a.RewardGold, price);
					a.RewardGold -= fromReward;
					a.IapGold -= price - fromReward;
					break;
				case 3:
					if (a.CoffeeBean < price)
						return Fail(3, GoodsData(a));
					a.CoffeeBean -= price;
					break;
				default:
					return Fail(4, GoodsData(a));
			}
			a.Add(row, "coffee_bean_basic", "gold_basic");
			a.CoffeeBean += ServerData.Int(row["coffee_bean_added"]);
			return Ok(GoodsData(a));
		}

		// Free coffee beans: is_meta 0 adds coffee_bean.re_charge_count, is_meta 1 (the offline
		// queue) adds the counts of coffee_bean.history.charge.
		Reply ReCharge(Dictionary<string, string> form, Account a)
		{
			int? meta = Number(Field(form, "is_meta"));
			JsonNode parameter = Parse(Field(form, "meta_data"));
			JsonNode bean = parameter == null ? null : parameter["coffee_bean"];
			if (meta == null || bean == null)
				return Fail(2, GoodsData(a));

			int amount = 0;
			if (meta == 1)
			{
				JsonArray charges = bean["history"] == null ? null : bean["history"]["charge"] as JsonArray;
				if (charges != null)
					amount = charges.Sum(c => ServerData.Int(c["count"]));
			}
			else
			{
				amount = ServerData.Int(bean["re_charge_count"]);
			}
			if (amount <= 0)
				return Fail(2, GoodsData(a));

			a.CoffeeBean += amount;
			return Ok(GoodsData(a));
		}

		// A paid store order of a store row (sell_type 1): adds its coffee_bean_basic +
		// coffee_bean_added as gold (the amounts CashPopUp shows), once per order id; the same
		// order sent again by its account is answered with the goods as they are.
		Reply ShopIap(Dictionary<string, string> form, Account a)
		{
			string order = Field(form, "order_id");
			string authKey = Field(form, "auth_key");
			int? index = Number(Field(form, "csh_index"));
			JsonObject row = index == null ? null : m_Data.ShopRow(index.Value);
			if (row == null || ServerData.Int(row["sell_type"]) != 1)
				return Fail(4, GoodsData(a));
			if (string.IsNullOrEmpty(order) || string.IsNullOrEmpty(authKey))
				return Fail(2, GoodsData(a));
			Account owner;
			if (m_Orders.TryGetValue(order, out owner))
				return owner == a ? Ok(GoodsData(a)) : Fail(5, GoodsData(a));
			m_Orders[order] = a;

			a.IapGold += ServerData.Int(row["coffee_bean_basic"]) + ServerData.Int(row["coffee_bean_added"]);
			return Ok(GoodsData(a));
		}

		// Registers the ad about to be shown (coffee_bean_only 1 for the coffee-bean ad).
		Reply AdvertisingSet(Dictionary<string, string> form, Account a)
		{
			int? only = Number(Field(form, "coffee_bean_only"));
			if (only == null)
				return Fail(2, new JsonObject { ["is_success"] = false });
			a.PendingAd = only.Value;
			return Ok(new JsonObject { ["is_success"] = true });
		}

		// The registered ad's result (show_result: the ad's ShowResult, 2 = finished). A finished
		// registered ad gives its reward: the coffee-bean ad the first ad_reward, another ad one at
		// random. data holds the goods after it.
		Reply AdvertisingGet(Dictionary<string, string> form, Account a)
		{
			int? show = Number(Field(form, "show_result"));
			if (Field(form, "oid") == null || show == null)
				return Fail(2, GoodsData(a));

			bool finished = a.PendingAd >= 0 && show == 2;
			if (finished)
			{
				JsonNode reward = a.PendingAd == 1 ? m_Data.AdReward[0] : m_Data.AdReward[Random.Shared.Next(m_Data.AdReward.Count)];
				a.Add(reward.AsObject(), "coffee_bean", "reward_gold");
			}
			a.PendingAd = -1;

			JsonObject data = GoodsData(a);
			data["is_success"] = finished;
			return Ok(data);
		}

		static JsonObject GoodsData(Account a)
		{
			return new JsonObject { ["goods"] = a.Goods() };
		}

		#endregion

		#region Coupons

		// Whether the code can be used: 0 yes, 4 no such code, 5 used by this account.
		Reply CouponGet(Dictionary<string, string> form, Account a)
		{
			int logic = CouponState(Field(form, "serial_no"), a);
			return logic == 0 ? Ok(new JsonObject { ["is_success"] = true }) : Fail(logic, new JsonObject { ["is_success"] = false });
		}

		// Uses the code for the account whose uuid is sent; data.goods_change holds the goods
		// before and after.
		Reply CouponUseC(Dictionary<string, string> form, Account a)
		{
			string serial = Field(form, "serial_no");
			if (Number(Field(form, "uuid")) != a.Uuid)
				return Fail(2, new JsonObject());
			int logic = CouponState(serial, a);
			if (logic != 0)
				return Fail(logic, new JsonObject());

			JsonObject before = a.Goods();
			a.Coupons.Add(serial);
			a.Add(m_Data.Coupons[serial], "coffee_bean", "reward_gold");
			return Ok(new JsonObject { ["goods_change"] = new JsonObject { ["before"] = before, ["after"] = a.Goods() } });
		}

		int CouponState(string serial, Account a)
		{
			if (serial == null || !m_Data.Coupons.ContainsKey(serial))
				return 4;
			return a.Coupons.Contains(serial) ? 5 : 0;
		}

		#endregion

		#region Helpers

		static Reply Ok(JsonNode data)
		{
			return new Reply { Logic = 0, Data = data };
		}

		static Reply Fail(int logic, JsonNode data)
		{
			return new Reply { Logic = logic, Data = data };
		}

		// The payload of a Mapping reply (sign-in, goods).
		static JsonObject Mapped(bool success, JsonNode value)
		{
			return new JsonObject { ["is_success"] = success, ["value"] = value };
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue(name, out value) ? Codec.Decode(value) : null;
		}

		static int? Number(string text)
		{
			int value;
			return text != null && int.TryParse(text, out value) ? value : (int?)null;
		}

		static JsonNode Parse(string json)
		{
			try
			{
				return json == null ? null : JsonNode.Parse(json);
			}
			catch (System.Text.Json.JsonException)
			{
				return null;
			}
		}

		#endregion
	}
}
