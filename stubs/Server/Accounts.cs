// Stand-in for the game server's database: accounts, their goods, progress, play records, rewards
// and coupons taken, store orders and sessions, all in memory for the life of the server.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Server
{
	internal class Account
	{
		public int Uuid;
		public string UserId;
		public string DeviceId;
		public string NickName;
		public int NationIndex;
		public DateTime? LastLogin;
		public DateTime? NickChanged;
		public DateTime? NationChanged;

		public int CoffeeBean, IapGold, RewardGold, WildCard, Unlock, Undo;

		// Best result per global stage number.
		public readonly Dictionary<int, StageBest> Stages = new Dictionary<int, StageBest>();
		// Records already taken (cst_index + create_time), so a resent record counts once.
		public readonly HashSet<string> Records = new HashSet<string>();
		// Free shop rows (sell_type 0) and coupons this account has had.
		public readonly HashSet<int> Rewards = new HashSet<int>();
		public readonly HashSet<string> Coupons = new HashSet<string>();
		// The ad registered by ADVERTISING_SET and not yet reported (coffee_bean_only value), or -1.
		public int PendingAd = -1;

		public JsonObject Goods()
		{
			return new JsonObject
			{
				["coffee_bean"] = CoffeeBean.ToString(),
				["iap_gold"] = IapGold.ToString(),
				["reward_gold"] = RewardGold.ToString(),
				["wild_card_count"] = WildCard.ToString(),
				["unlock_foundations_count"] = Unlock.ToString(),
				["undo_count"] = Undo.ToString(),
			};
		}

		// Adds the amounts a shop row, coupon or new-account entry names (missing names add 0).
		public void Add(JsonObject amounts, string coffeeBeanName, string goldName)
		{
			CoffeeBean += ServerData.Int(amounts[coffeeBeanName]);
			RewardGold += ServerData.Int(amounts[goldName]);
			WildCard += ServerData.Int(amounts["wild_card_count"]);
			Unlock += ServerData.Int(amounts["unlock_foundations_count"]);
			Undo += ServerData.Int(amounts["undo_count"]);
		}

		// The furthest stage cleared: chapter and global stage number, chapter 1 stage 0 when none.
		public JsonObject MyStage()
		{
			int cst = 0;
			foreach (KeyValuePair<int, StageBest> s in Stages)
				if (s.Value.Cleared && s.Key > cst)
					cst = s.Key;
			return new JsonObject
			{
				["cch_index"] = cst == 0 ? 1 : (cst - 1) / ServerData.StagesPerChapter + 1,
				["cst_index"] = cst,
			};
		}
	}

	internal class StageBest
	{
		public bool Cleared;
		public bool ScoreMission;
		public bool TimeMission;
		public int Score;
		public int ClearTime;

		// 0 not cleared, 1 cleared, 2 with the score mission, 3 with the time mission, 4 both.
		public int MissionType
		{
			get
			{
				if (!Cleared) return 0;
				if (ScoreMission && TimeMission) return 4;
				if (TimeMission) return 3;
				if (ScoreMission) return 2;
				return 1;
			}
		}
	}

	internal class Session
	{
		public string Id;
		public Account Account;
		public DateTime Expires;
	}
}
