// Stand-in for the game server's tables: the const tables (nation, deck, chapter, shop, stage), a new
// account's goods, the ad rewards and the coupons, read from ServerData.json (embedded in the assembly).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	internal class ServerData
	{
		public const int StagesPerChapter = 60;

		// The stage table's columns, in the order DataManager.MakeStageData reads them.
		static readonly string[] StageColumns =
		{
			"out_cards", "out_jokers", "out_keys", "auto_gap", "tabluea_column_length",
			"normal_card_time_limit", "joker_card_time_limit", "normal_card_reached", "joker_card_reached",
			"bonus_percent", "star_level", "complete_added_gold", "complete_added_coffee_been",
		};

		public readonly JsonObject NewAccount;
		public readonly JsonArray Nation, Deck, Chapter, Shop, Stage, AdReward;
		public readonly Dictionary<string, JsonObject> Coupons = new Dictionary<string, JsonObject>();

		public ServerData()
		{
			JsonObject root;
			using (Stream s = typeof(ServerData).Assembly.GetManifestResourceStream("ServerData.json"))
				root = JsonNode.Parse(s).AsObject();

			NewAccount = root["new_account"].AsObject();
			Nation = root["nation"].AsArray();
			Deck = root["deck"].AsArray();
			Chapter = root["chapter"].AsArray();
			Shop = root["shop"].AsArray();
			AdReward = root["ad_reward"].AsArray();
			foreach (JsonNode c in root["coupon"].AsArray())
				Coupons[(string)c["serial_no"]] = c.AsObject();

			// Every stage of a chapter has its chapter's layout; index is the global stage number
			// (chapter * 60 + stage + 1), as the play records' cst_index.
			Stage = new JsonArray();
			JsonArray layouts = root["stage_layout"].AsArray();
			for (int c = 0; c < layouts.Count; c++)
			{
				for (int s = 0; s < StagesPerChapter; s++)
				{
					JsonObject row = new JsonObject();
					row["index"] = (c * StagesPerChapter + s + 1).ToString();
					row["is_use"] = "1";
					foreach (string column in StageColumns)
						row[column] = (string)layouts[c][column];
					for (int k = 0; k < 7; k++)
						row["column_" + k] = (string)layouts[c]["columns"][k];
					Stage.Add(row);
				}
			}
		}

		public int ChapterCount { get { return Chapter.Count; } }

		public JsonObject ShopRow(int index)
		{
			return Shop.Select(r => r.AsObject()).FirstOrDefault(r => (string)r["index"] == index.ToString());
		}

		public JsonObject NationRow(int index)
		{
			return Nation.Select(r => r.AsObject()).FirstOrDefault(r => (string)r["index"] == index.ToString());
		}

		// The stage row of a global stage number (1-based), or null.
		public JsonObject StageRow(int cst)
		{
			return cst >= 1 && cst <= Stage.Count ? Stage[cst - 1].AsObject() : null;
		}

		// The table LOAD_DATA sends for a key (Network.LOAD_DATA: 0 nation, 1 deck, 2 chapter,
		// 3 shop, 4 stage) under its name, or null for another key.
		public KeyValuePair<string, JsonArray>? Table(int key)
		{
			switch (key)
			{
				case 0: return new KeyValuePair<string, JsonArray>("nation", Nation);
				case 1: return new KeyValuePair<string, JsonArray>("deck", Deck);
				case 2: return new KeyValuePair<string, JsonArray>("chapter", Chapter);
				case 3: return new KeyValuePair<string, JsonArray>("shop", Shop);
				case 4: return new KeyValuePair<string, JsonArray>("stage", Stage);
			}
			return null;
		}

		public static int Int(JsonNode node)
		{
			int value;
			return node != null && int.TryParse(node.ToString(), out value) ? value : 0;
		}

		public static float Float(JsonNode node)
		{
			float value;
			return node != null && float.TryParse(node.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0f;
		}
	}
}
