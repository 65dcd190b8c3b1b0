/*
 * Drives rounds of the card game through the game harness and checks what the player sees and what
 * is recorded. Most tests log in as a guest, set the chapter and stage as the stage screen would,
 * launch the game scene and tap through the start panel (Play, Login, StartRound in that order).
 * Each test then replaces the dealt cards with a hand-built layout (Table, Lay) and taps cards,
 * items and popups, asserting on foundation tops, score, combo, item counts, the play record and
 * the scene. The poker tests skip the server and the round and call CardUtility directly on
 * foundations built by Foundations. Every card a helper creates takes its id from the shared
 * counter s_CardId.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The round of the card game (issue 6): the deal, the moves, items, poker hands, the end of a
/// round, pause, the hint and the record sent to the server, through GameScene as the stage screen
/// starts it.
/// </summary>
public class CardGameTests
{
	/// <summary>
	/// Ids for test-made cards, raised by one for every card Lay or Foundations pushes, so no two
	/// test-made cards in the process share an id.
	/// </summary>
	static int s_CardId = 1000;

	// Logs in as a guest who has done the basic lesson (else the stage screen opens the lessons).
	static void Login(GameHarness game)
	{
		Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.LogoScene && GameDataManager.instance.m_bNetworkConnect, 40f));
		GLS.Inst.ConfigData.TUTORIALBasic = true;
		Assert.True(EngineHost.Click("LogoSceneUI/LoginObject/GuestButton"));
		Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.StageScene, 40f));
		// Gives the stage screen time to settle; the assertion that no popup is open means later
		// clicks reach the stage screen itself.
		EngineHost.Seconds(0.6f);
		Assert.False(GLS.Inst.PopupMgr.HasPopup());
	}

	// What StageScene.GameStart does for the selected stage, then the tap on the start panel.
	static GameManager Play(GameHarness game, int chapter = 0, int stage = 0, System.Action before = null)
	{
		Login(game);
		// Runs after sign-in and before the stage settings and scene launch, so item counts and
		// lesson flags it sets are in place when the round starts.
		if (before != null)
			before();
		// Chapter and stage are 0-based: chapter 0, stage 59 is the first chapter's last stage,
		// global stage number 0 * 60 + 59 + 1 = 60 on the server.
		GameDataManager.instance.m_nChapterSelect = chapter;
		GameDataManager.instance.m_nStageSelect = stage;
		GameDataManager.instance.StageCardSetting();
		GLS.Inst.SceneMgr.LaunchScene(SceneType.GameScene, 0f, false);
		return StartRound(game);
	}

	/// <summary>
	/// Also used after a retry, when the game scene is already current and only the start panel has
	/// to be passed again.
	/// </summary>
	static GameManager StartRound(GameHarness game)
	{
		Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.GameScene));
		GameManager gm = EngineHost.Find("GLS/UIRoot/GameScene").GetComponent<GameManager>();
		// Lets the start panel appear before its ScreenChange button is clicked.
		EngineHost.Seconds(1.2f);
		Assert.True(EngineHost.Click("GameSceneUI/GameStart/ScreenChange"));
		Assert.True(game.RunUntil(() => gm.m_GameScene.GameState == GameSceneState.GameStart, 3f));
		// One more frame so that the round's first update has run before the test lays its own
		// table.
		EngineHost.Frame();
		return gm;
	}

	// A card's face: rank 1-13 (A-K), suit 0-3 (spades, hearts, clubs, diamonds); 52 is a joker.
	static int F(int rank, int suit = 0) { return suit * 13 + rank - 1; }
	const int JOKER = 52;
	/// <summary>
	/// Key cards are encoded as face + 54 (above the joker's 52); e.g. F(6) + KEY = 5 + 54 = 59,
	/// which Lay splits into face 59 % 54 = 5 and key flag true.
	/// </summary>
	const int KEY = 54;

	// Replaces a stack's cards; position 0 first. A value is a face, plus KEY for a key card.
	static void Lay(CardStack stack, params int[] values)
	{
		CardStackView view = stack.GetComponent<CardStackView>();
		// Drops the stack's current cards, dealt or earlier laid, before the new ones go in.
		view.Clear();
		foreach (int v in values)
			stack.Push(new BaseCard(s_CardId++, v % KEY, v >= KEY));
		// Position 0 is the card that plays first; on a column (deck_ stacks) its view is toggled
		// so a laid column shows its top card the way a dealt one does.
		if (stack.HasCards && stack.name.StartsWith("deck_"))
			view.Toggle(stack.GetIndexCards(0).index, true);
	}

	// The table of a round in play: foundation tops (-1 locked), columns, stock.
	static void Table(GameManager gm, int[] locks, int[][] columns, params int[] stock)
	{
		// -1 leaves the foundation empty, which Tops reads back as -1.
		for (int i = 0; i < 5; i++)
			Lay(gm.lockSlot[i], locks[i] < 0 ? new int[0] : new[] { locks[i] });
		for (int i = 0; i < gm.deckSlot.Length; i++)
			Lay(gm.deckSlot[i], i < columns.Length ? columns[i] : new[] { F(2), F(2) });
		Lay(gm.dealer, stock);
	}

	// A tap on a card of that stack, then the time its move takes.
	static void Tap(CardStack stack, float seconds = 0.5f)
	{
		// The tap path is the stack's parent, the stack and its card, e.g.
		// Down_6/deck_2/Card(Clone).
		Assert.True(EngineHost.Tap(stack.transform.parent.name + "/" + stack.name + "/Card(Clone)"));
		EngineHost.Seconds(seconds);
	}

	// The lessons of the three items done, and that many of each item.
	static void Items(int wild, int unlock, int undo)
	{
		GLS.Inst.ConfigData.TUTORIALWildCard = true;
		GLS.Inst.ConfigData.TUTORIALUnlock = true;
		GLS.Inst.ConfigData.TUTORIALUndo = true;
		// Item counts in the order wild card, unlock, undo, the indexes the item tests assert on.
		GameDataManager.instance._nowItem = new[] { wild, unlock, undo };
	}

	static int[][] Columns(GameManager gm, params int[][] first)
	{
		// Keeps one entry per column of the current deal: the given columns first, empty ones
		// after, so the only cards in play are those the test names.
		return gm.deckSlot.Select((c, i) => i < first.Length ? first[i] : new int[0]).ToArray();
	}

	static Network.Common.RequestRecorder Record(GameManager gm)
	{
		// The recorder entry this round writes its combos and poker hands into, as selected by the
		// round's record index.
		return StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[gm.m_GameScene.GameUIMgr.m_nRecordIndex];
	}

	static int[] Tops(GameManager gm)
	{
		// A key card reads back as face + KEY and an empty foundation as -1, matching the encoding
		// of Lay and Table.
		return gm.lockSlot.Select(s => s.LockValue()).ToArray();
	}

	static long Score { get { return GameDataManager.instance.m_lGameTotalScore; } }

	static string Shown(string path)
	{
		GameObject go = EngineHost.Find(path);
		return go == null ? null : EngineHost.Show(go);
	}

	static bool NoErrors()
	{
		// Any line the harness logged with the [Error] prefix fails the check; callers print the
		// whole log as the failure message.
		return !EngineHost.LogLines.Any(l => l.StartsWith("[Error]"));
	}

	[Fact]
	public void StageStartDealsTheTableAndScreenChangeStartsTheClock()
	{
		using (var game = new GameHarness())
		{
			Login(game);
			Assert.True(EngineHost.Click("StageSceneUI/ChapterView/Chapter_1"));
			EngineHost.Seconds(0.6f);
			Assert.True(EngineHost.Click("StageSceneUI/StageView/StageList/Stage_1"));
			EngineHost.Seconds(0.6f);
			Assert.True(EngineHost.Click("StageSceneUI/ReadyPopup/Popup/StartBtn"));
			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.GameScene, 5f));
			EngineHost.Seconds(1.2f);

			GameManager gm = EngineHost.Find("GLS/UIRoot/GameScene").GetComponent<GameManager>();
			Assert.Equal(GameSceneState.GameReady, gm.m_GameScene.GameState);
			Assert.NotNull(EngineHost.Find("GameSceneUI/GameStart/image"));
			// Stage 1: 40 cards and a joker; foundation 1 opened, six columns of 4, the rest in stock.
			Assert.Equal(16, gm.dealer.CardCount);
			Assert.Equal(1, gm.lockSlot[0].CardCount);
			Assert.All(gm.lockSlot.Skip(1), s => Assert.False(s.HasCards));
			foreach (CardStack column in gm.deckSlot)
			{
				Assert.Equal(4, column.CardCount);
				// Only each column's top card shows the board sprite; the one beneath it must not.
				string top = EngineHost.Show(column.GetComponent<CardStackView>().CardObject(column.GetIndexCards(0).index));
				Assert.Contains("[sprite board]", top);
				Assert.DoesNotContain("[sprite board]", EngineHost.Show(column.GetComponent<CardStackView>().CardObject(column.GetIndexCards(1).index)));
			}

			Assert.True(EngineHost.Click("GameSceneUI/GameStart/ScreenChange"));
			Assert.True(game.RunUntil(() => gm.m_GameScene.GameState == GameSceneState.GameStart, 3f));
			Assert.Null(EngineHost.Find("GameSceneUI/GameStart"));
			EngineHost.Seconds(2f);
			// The clock runs only after ScreenChange, so two seconds of play read about two
			// seconds.
			Assert.InRange(gm.m_GameScene.GameUIMgr.m_fGameTime, 1.9f, 2.1f);
			Assert.Equal("00:01", EngineHost.Find("GameSceneUI/TimeView/TimeOnLabel").GetComponent<UILabel>().text);
		}
	}

	// Five foundations off the table, for CardUtility's hand rules. "7h": rank and suit
	// (s, h, c, d), "-" an empty foundation, a leading "k" a key card.
	static CardStack[] Foundations(string hand)
	{
		string[] cards = hand.Split(' ');
		CardStack[] stacks = new CardStack[5];
		for (int i = 0; i < 5; i++)
		{
			// Stacks named lock_1 to lock_5, made outside any scene, since the hand rules only
			// read the five stacks.
			stacks[i] = new GameObject("lock_" + (i + 1)).AddComponent<CardStack>();
			string c = cards[i];
			if (c == "-")
				continue;
			bool key = c.StartsWith("k");
			c = c.TrimStart('k');
			// Worked example: "k7h" drops the k (key card), rank 7 is index 6 in the rank string,
			// suit h index 1, face 13 + 6 = 19 = F(7, 1); "Ts" gives face 9 = F(10).
			int face = "shcd".IndexOf(c[1]) * 13 + "A23456789TJQK".IndexOf(c[0]);
			stacks[i].Push(new BaseCard(s_CardId++, face, key));
		}
		return stacks;
	}

	/// <summary>
	/// Cases worth noting: an ace counts high in A-K-Q-J-T, Q-K-A-2-3 does not wrap into a
	/// straight, a key card counts as its rank, and four suited ranks in a row with an empty fifth
	/// foundation score nothing.
	/// </summary>
	[Theory]
	[InlineData("7s 7h 2c 9d Ks", GLConst.E_POKER_ANSWER.ONE_PAIR)]
	[InlineData("7s k7h - - -", GLConst.E_POKER_ANSWER.ONE_PAIR)]
	[InlineData("7s 7h 9c 9d Ks", GLConst.E_POKER_ANSWER.TWO_PAIR)]
	[InlineData("7s 7h 7c 9d Ks", GLConst.E_POKER_ANSWER.THREE_OF_A_KIND)]
	[InlineData("9s 6h 7c 5d 8s", GLConst.E_POKER_ANSWER.STRAIGHT)]
	[InlineData("As Kh Qc Jd Ts", GLConst.E_POKER_ANSWER.STRAIGHT)]
	[InlineData("2h 5h 9h Jh Kh", GLConst.E_POKER_ANSWER.FLUSH)]
	[InlineData("7s 9h 7c 9d 7h", GLConst.E_POKER_ANSWER.FULL_HOUSE)]
	[InlineData("7s 7h 7c 7d Ks", GLConst.E_POKER_ANSWER.FOUR_OF_A_KIND)]
	[InlineData("5h 6h 7h 8h 9h", GLConst.E_POKER_ANSWER.STRAIGHT_FLUSH)]
	[InlineData("Ts Js Qs Ks As", GLConst.E_POKER_ANSWER.ROYAL_STRAIGHT_FLUSH)]
	[InlineData("2s 5h 9c Jd Ks", GLConst.E_POKER_ANSWER.NONE)]
	[InlineData("Qs Kh Ac 2d 3s", GLConst.E_POKER_ANSWER.NONE)]
	[InlineData("5h 6h 7h 8h -", GLConst.E_POKER_ANSWER.NONE)]
	public void PokerHandOfTheFoundationTops(string hand, GLConst.E_POKER_ANSWER expected)
	{
		// No server and no started game: CardUtility is used directly on the built foundations.
		using (new GameHarness(withServer: false, start: false))
		{
			CardUtility utility = CardUtility.GetClass();
			// The test after this one shows that scoring does not need this frame.
			EngineHost.Frame();
			Assert.Equal(expected, utility.getResultText(Foundations(hand)));
		}
	}

	[Fact]
	public void PokerHandIsScoredOnceUntilItsCardsChange()
	{
		using (new GameHarness(withServer: false, start: false))
		{
			CardUtility utility = CardUtility.GetClass();
			EngineHost.Frame();
			// The fifth foundation changes, the pairs stay: the same two pair is not scored again.
			Assert.Equal(GLConst.E_POKER_ANSWER.TWO_PAIR, utility.getResultText(Foundations("7s 7h 9c 9d Ks")));
			Assert.Equal(GLConst.E_POKER_ANSWER.NONE, utility.getResultText(Foundations("7s 7h 9c 9d 2s")));
			Assert.Equal(GLConst.E_POKER_ANSWER.NONE, utility.getResultText(Foundations("7s 7h 9c 9d 3s")));
			// Another pair is a new hand; after a turn without a hand the old one counts again.
			Assert.Equal(GLConst.E_POKER_ANSWER.ONE_PAIR, utility.getResultText(Foundations("7s 7h 8c 9d 3s")));
			Assert.Equal(GLConst.E_POKER_ANSWER.NONE, utility.getResultText(Foundations("2s 7h 8c 9d 3s")));
			Assert.Equal(GLConst.E_POKER_ANSWER.ONE_PAIR, utility.getResultText(Foundations("7s 7h 8c 9d 3s")));
		}
	}

	[Fact]
	public void ANewPokerUtilityScoresAHandBeforeItsFirstFrame()
	{
		using (new GameHarness(withServer: false, start: false))
			Assert.Equal(GLConst.E_POKER_ANSWER.TWO_PAIR, CardUtility.GetClass().getResultText(Foundations("7s 7h 9c 9d Ks")));
	}

	[Fact]
	public void TapOnColumnMovesANeighbourRankToAFoundationAndShakesAnyOther()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			// Foundation 0 holds 7; column 0 has 8 of hearts over a 2, column 1 has 3 over a 2;
			// the stock two 5s.
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, new[] { new[] { F(8, 1), F(2) }, new[] { F(3), F(2) } }, F(5), F(5));

			Tap(gm.deckSlot[0]);
			Assert.Equal(F(8, 1), gm.lockSlot[0].LockValue());
			Assert.Equal(1, gm.deckSlot[0].CardCount);
			Assert.Contains("[sprite board]", EngineHost.Show(gm.deckSlot[0].GetComponent<CardStackView>().CardObject(gm.deckSlot[0].GetIndexCards(0).index)));
			// Each plain move scores 100.
			Assert.Equal(100, Score);

			// 3 is not next to 8, so the tap only shakes the card: it is left of its place right
			// after the tap, and after the shake it is still in column 1 with the score unchanged.
			GameObject three = gm.deckSlot[1].GetComponent<CardStackView>().CardObject(gm.deckSlot[1].GetIndexCards(0).index);
			Assert.True(EngineHost.Tap("Down_6/deck_2/Card(Clone)"));
			Assert.True(three.transform.localPosition.x < 0f);
			EngineHost.Seconds(0.5f);
			Assert.Equal(2, gm.deckSlot[1].CardCount);
			Assert.Equal(F(8, 1), gm.lockSlot[0].LockValue());
			Assert.Equal(100, Score);
		}
	}

	[Fact]
	public void ShakingAnObjectAgainMidShakeLeavesItWhereItWas()
	{
		using (new GameHarness(withServer: false, start: false))
		{
			CardShake shake = new GameObject("Board").AddComponent<CardShake>();
			shake.transform.localPosition = new Vector3(5f, 0f, 0f);
			shake.ShakeObject();
			EngineHost.Seconds(0.1f);
			shake.ShakeObject();
			EngineHost.Seconds(2f);
			Assert.Equal(5f, shake.transform.localPosition.x);
		}
	}

	[Fact]
	public void MovesInARowPayComboBonusesUntilTwoMissesEndTheCombo()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			// 3 up to K, then A to 5: sixteen moves in a row across the K-A wrap.
			int[] run = new[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 1, 2, 3, 4, 5 }.Select(r => F(r, r % 4)).ToArray();
			Table(gm, new[] { F(2), -1, -1, -1, -1 }, new[] { run }, F(9), F(9));

			for (int i = 0; i < run.Length; i++)
				Tap(gm.deckSlot[0]);
			Assert.False(gm.deckSlot[0].HasCards);
			// Sixteen moves in a row leave the combo counter at 15 and pay combo bonuses of 500 +
			// 1000 + 1000 = 2500, so the score is 16 * 100 + 2500 = 4100.
			Assert.Equal(15, gm.gameTotalCombo);
			Assert.Equal(500 + 1000 + 1000, gm.m_nGameComboBonus);
			Assert.Equal(16 * 100 + 2500, Score);

			// Column 1 holds the filler 2s and the top is now 5, so both taps miss: the first
			// keeps the combo, the second resets it to -1 and leaves one combo of 15 in the
			// record.
			Tap(gm.deckSlot[1]);
			Assert.Equal(15, gm.gameTotalCombo);
			Tap(gm.deckSlot[1]);
			Assert.Equal(-1, gm.gameTotalCombo);
			Assert.Equal(15, Record(gm).array_combo.Single().type);
		}
	}

	[Fact]
	public void AMoveNeedsTheNextRankUpOrDownWithKAndAAdjacentOrAJoker()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			// No columns given, so every column is filler; each case then re-lays foundation 0 and
			// column 0 and taps.
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, new int[0][], F(9), F(9));
			var cases = new[]
			{
				new { Lock = F(7), Card = F(6, 1), Moves = true },
				new { Lock = F(7), Card = F(8, 2), Moves = true },
				new { Lock = F(7), Card = F(9), Moves = false },
				new { Lock = F(7), Card = F(7, 3), Moves = false },
				new { Lock = F(13), Card = F(1, 1), Moves = true },
				new { Lock = F(1), Card = F(13, 2), Moves = true },
				new { Lock = F(1), Card = F(12), Moves = false },
				new { Lock = F(7), Card = JOKER, Moves = true },
				new { Lock = JOKER, Card = F(4), Moves = true },
			};
			foreach (var c in cases)
			{
				Lay(gm.lockSlot[0], c.Lock);
				Lay(gm.deckSlot[0], c.Card, F(2));
				Tap(gm.deckSlot[0]);
				// The foundation top is the card when it moved and the old top when it did not;
				// the message names the pair that failed.
				Assert.True((c.Moves ? c.Card : c.Lock) == gm.lockSlot[0].LockValue(), c.Lock + " <- " + c.Card);
			}
		}
	}

	[Fact]
	public void TapOnStockDealsToEveryOpenFoundationAndKeysOpenLockedOnes()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			// Foundations 5 and 9 open, the rest locked; column 0 has a key 6 over a 2; stock A,
			// key 3, 4, 6, key 8.
			Table(gm, new[] { F(5), F(9), -1, -1, -1 }, new[] { new[] { F(6) + KEY, F(2) } }, F(1), F(3) + KEY, F(4), F(6), F(8) + KEY);

			// A key card moved from a column opens a foundation with the stock's top card.
			Tap(gm.deckSlot[0]);
			// The key 6 lands on 5, and the stock's top card, A, opens the third foundation.
			Assert.Equal(new[] { F(6) + KEY, F(9), F(1), -1, -1 }, Tops(gm));

			// A draw: a key on top of the stock opens a foundation with itself, then every open
			// foundation gets a card; a key as the last card ends the draw.
			Tap(gm.dealer, 1.5f);
			// Trace: key 3 opens the fourth foundation with itself, 4 and 6 go onto the first two
			// foundations, and the last card, key 8, opens the fifth and ends the draw, so the
			// third foundation keeps its A.
			Assert.Equal(new[] { F(4), F(6), F(1), F(3) + KEY, F(8) + KEY }, Tops(gm));
			Assert.False(gm.dealer.HasCards);
			Assert.Equal(1, gm.dealerMove);
			Assert.True(NoErrors(), string.Join("\n", EngineHost.LogLines));
		}
	}

	[Fact]
	public void ItemsPlaceAnyCardOpenAFoundationAndUndoTheLastMove()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game, before: () => Items(3, 3, 3));
			// Foundation 5; column 0 has 10 over 2, column 1 has 9 over 2; stock J, Q, A.
			Table(gm, new[] { F(5), -1, -1, -1, -1 }, new[] { new[] { F(10), F(2) }, new[] { F(9), F(2) } }, F(11), F(12), F(1));

			Assert.True(EngineHost.Click("GameSceneUI/ItemView/WildCardSprite"));
			// The armed wild card lets 10 go onto 5, which a plain move would not allow, and uses
			// one of three wild cards.
			Tap(gm.deckSlot[0], 1.2f);
			Assert.Equal(F(10), gm.lockSlot[0].LockValue());
			Assert.Equal(2, GameDataManager.instance._nowItem[0]);

			Assert.True(EngineHost.Click("GameSceneUI/ItemView/UnlockSprite"));
			EngineHost.Seconds(0.6f);
			// Unlock opens the second foundation with the stock's top card, J, leaving two in
			// stock.
			Assert.Equal(F(11), gm.lockSlot[1].LockValue());
			Assert.Equal(2, gm.dealer.CardCount);
			Assert.Equal(2, GameDataManager.instance._nowItem[1]);

			long score = Score;
			Tap(gm.deckSlot[1]);
			Assert.Equal(F(9), gm.lockSlot[0].LockValue());
			Assert.Equal(score + 100, Score);
			Assert.True(EngineHost.Click("GameSceneUI/ItemView/UndoSprite"));
			EngineHost.Seconds(1f);
			// Undo takes back only the last move: 9 returns to column 1, 10 is the top again, its
			// 100 points are removed and one undo is used.
			Assert.Equal(F(10), gm.lockSlot[0].LockValue());
			Assert.Equal(F(9), gm.deckSlot[1].HandValue());
			Assert.Equal(2, gm.deckSlot[1].CardCount);
			Assert.Equal(score, Score);
			Assert.Equal(2, GameDataManager.instance._nowItem[2]);
		}
	}

	[Fact]
	public void ItemsRefuseWithANoticeWhenNoneLeftUsedTwiceOrNothingToUndo()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game, before: () => Items(3, 0, 3));
			Table(gm, new[] { F(5), -1, -1, -1, -1 }, new[] { new[] { F(10), F(11), F(12), F(2) } }, F(11), F(12), F(1));

			// Undo before any move is refused with the notUseUndo notice.
			Assert.True(EngineHost.Click("GameSceneUI/ItemView/UndoSprite"));
			Assert.Contains("notUseUndo", Shown("GameSceneUI/ItemJunkView"));
			EngineHost.Seconds(2.6f);
			Assert.True(EngineHost.Click("GameSceneUI/ItemView/UnlockSprite"));
			// Unlock with none left shows the item_max notice and opens nothing.
			Assert.Contains("item_max", Shown("GameSceneUI/ItemJunkView"));
			Assert.False(gm.lockSlot[1].HasCards);
			EngineHost.Seconds(2.6f);

			for (int i = 0; i < 2; i++)
			{
				Assert.True(EngineHost.Click("GameSceneUI/ItemView/WildCardSprite"));
				Tap(gm.deckSlot[0], 1.2f);
			}
			// After two wild-card moves the third click is refused with item_no_more, the wild
			// card stays unarmed and one wild card is still counted.
			Assert.True(EngineHost.Click("GameSceneUI/ItemView/WildCardSprite"));
			Assert.Contains("item_no_more", Shown("GameSceneUI/ItemJunkView"));
			Assert.False(gm.gameItemWildCard);
			Assert.Equal(1, GameDataManager.instance._nowItem[0]);
		}
	}

	[Fact]
	public void OnSevenColumnsAWildCardArmedAfterTheStockRanOutWaitsForItsTap()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game, chapter: 2, before: () => Items(3, 0, 0));
			// No stock values are given, so the stock is empty when the wild card is armed; the 10
			// still goes onto the 5 on the tap that follows.
			Table(gm, new[] { F(5), -1, -1, -1, -1 }, new[] { new[] { F(10), F(2) } });

			Assert.True(EngineHost.Click("GameSceneUI/ItemView/WildCardSprite"));
			Tap(gm.deckSlot[0], 1.2f);
			Assert.Equal(F(10), gm.lockSlot[0].LockValue());
		}
	}

	[Fact]
	public void UndoPutsBackAMoveToTheFifthFoundationAndAWholeDraw()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game, before: () => Items(0, 0, 3));
			// All five foundations are open, 10 10 10 10 5; column 0 has 6 over 2; stock A, 2, 3,
			// 4, K.
			Table(gm, new[] { F(10), F(10), F(10), F(10), F(5) }, new[] { new[] { F(6), F(2) } }, F(1), F(2), F(3), F(4), F(13));

			Tap(gm.deckSlot[0]);
			// 6 is next only to the 5, so it lands on the fifth foundation.
			Assert.Equal(F(6), gm.lockSlot[4].LockValue());
			Assert.True(EngineHost.Click("GameSceneUI/ItemView/UndoSprite"));
			EngineHost.Seconds(1f);
			Assert.Equal(F(5), gm.lockSlot[4].LockValue());
			Assert.Equal(new[] { F(6), F(2) }, gm.deckSlot[0].GetCards().Select(c => c.image).ToArray());
			Assert.Equal(0, Score);

			Tap(gm.dealer, 2f);
			// One draw deals a stock card to each of the five open foundations, in order.
			Assert.Equal(new[] { F(1), F(2), F(3), F(4), F(13) }, Tops(gm));
			Assert.True(EngineHost.Click("GameSceneUI/ItemView/UndoSprite"));
			EngineHost.Seconds(2f);
			Assert.Equal(new[] { F(10), F(10), F(10), F(10), F(5) }, Tops(gm));
			// Undoing the draw restores all five tops and the stock in its former order.
			Assert.Equal(new[] { F(1), F(2), F(3), F(4), F(13) }, gm.dealer.GetCards().Select(c => c.image).ToArray());
		}
	}

	[Fact]
	public void FromTheSecondChapterAPokerHandScoresOnceAndTheScoreBarShowsTheBonusTable()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game, chapter: 1);
			// Foundations 6, 7 of hearts, Q and 3, the fifth locked; columns 7 of clubs, K of
			// diamonds and 4 of hearts, each over a 2.
			Table(gm, new[] { F(6), F(7, 1), F(12), F(3), -1 }, new[] { new[] { F(7, 2), F(2) }, new[] { F(13, 3), F(2) }, new[] { F(4, 1), F(2) } }, F(9), F(9));

			Tap(gm.deckSlot[2]);
			Assert.Equal(100, Score);
			Tap(gm.deckSlot[0]);
			// 7 of clubs onto 6 makes a pair with the 7 of hearts: 100 for the move plus 500 for
			// the hand.
			Assert.Equal(100 + 100 + 500, Score);
			Tap(gm.deckSlot[1]);
			// K onto Q leaves the same pair, so only the move's 100 is added and the record keeps
			// one poker hand worth 500.
			Assert.Equal(100 + 100 + 500 + 100, Score);
			Assert.Equal(1, Record(gm).array_poker[0].count);
			Assert.Equal(500, gm.gamePokerScore);
			Assert.True(NoErrors(), string.Join("\n", EngineHost.LogLines));

			Assert.True(EngineHost.Click("GameSceneUI/GameScore/PokerSprite"));
			EngineHost.Frames(3);
			// The score bar's poker button opens the bonus table and pauses the round; closing it
			// ends the pause.
			Assert.Contains("royalStraightFlushBonus", Shown("PokerBonusPopup(Clone)"));
			Assert.True(gm.m_GameScene.GameUIMgr.m_bPauseState);
			Assert.True(EngineHost.Click("PokerBonusPopup(Clone)/Popup/QuitSprite"));
			EngineHost.Seconds(0.3f);
			Assert.Null(EngineHost.Find("PokerBonusPopup(Clone)"));
			Assert.False(gm.m_GameScene.GameUIMgr.m_bPauseState);
		}
	}

	const string RESULT = "GameResultPopup(Clone)/Popup/";

	[Fact]
	public void WinningTheLastStagePaysBonusesShowsStarsOpensTheNextChapterAndLeaves()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game, stage: 59);
			// One card, 8, in play; tapping it onto 7 empties the table and wins the chapter's
			// last stage.
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, Columns(gm, new[] { F(8) }), F(2), F(3));

			Tap(gm.deckSlot[0]);
			Assert.Equal(GameSceneState.GameOverWin, gm.m_GameScene.GameState);
			Assert.True(game.RunUntil(() => EngineHost.Find(RESULT + "Board") != null, 40f));
			Assert.Equal(2000, gm.m_nGameCardBonus);
			int cards = GameDataManager.instance.m_nCardTotal + GameDataManager.instance.m_nJokerTotal;
			// Time bonus: 200 per card and joker of the stage, less 100 per whole second played.
			Assert.Equal(200 * cards - 100 * (int)gm.m_GameScene.GameUIMgr.m_fGameTime, gm.m_nTimeBonus);
			Assert.Equal(100 + 2000 + gm.m_nTimeBonus, Score);
			Assert.Contains(Score.ToString("###,##0"), Shown(RESULT + "Board/ScoreView/ScoreNumber"));
			EngineHost.Seconds(1f);
			Assert.NotNull(EngineHost.Find(RESULT + "Board/StarObject/1/On"));
			Assert.True(GameDataManager.instance._clearStageStar[0][59] >= 1);
			Assert.True(GameDataManager.instance._openChapter[1]);
			// After the chapter's last stage the result has no Next button; the next chapter is
			// open instead.
			Assert.Null(EngineHost.Find(RESULT + "Button/NextSprite"));

			Assert.True(EngineHost.Click(RESULT + "Button/QuitSprite"));
			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.StageScene, 5f));
			Assert.Equal(GLConst.E_SCENE_CHANGE_TYPE.STAGE_SCENE, GameDataManager.instance.m_nStageSceneChange);
		}
	}

	[Fact]
	public void LosingShowsTheResultAndRetryPaysAndDealsAgain()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			// Column 0 has 2 over 2 and column 1 J over 2 under a 7 with no stock and no other
			// cards, so no move is left and the round is lost after one frame.
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, Columns(gm, new[] { F(2), F(2) }, new[] { F(11), F(2) }));

			EngineHost.Frame();
			Assert.Equal(GameSceneState.GameOver, gm.m_GameScene.GameState);
			Assert.True(game.RunUntil(() => EngineHost.Find(RESULT + "Board") != null, 40f));
			Assert.Equal(0, Score);
			Assert.Null(EngineHost.Find(RESULT + "Button/NextSprite"));
			// Retry costs 110 coffee beans, shown on its button and taken when clicked.
			Assert.Contains("\"110\"", Shown(RESULT + "Button/ReplaySprite/GoldLabel"));
			EngineHost.Seconds(1.1f);
			Assert.NotNull(EngineHost.Find(RESULT + "FailSprite"));

			int beans = GameDataManager.instance._nowCoffeeBean;
			Assert.True(EngineHost.Click(RESULT + "Button/ReplaySprite"));
			Assert.True(game.RunUntil(() => EngineHost.Find("GameResultPopup(Clone)") == null, 3f));
			Assert.Equal(beans - 110, GameDataManager.instance._nowCoffeeBean);
			Assert.Equal(GameSceneState.GameReady, gm.m_GameScene.GameState);
			Assert.NotNull(EngineHost.Find("GameSceneUI/GameStart/ScreenChange"));
			// Retry deals the stage again: 16 in stock and four cards in every column, as at the
			// start.
			Assert.Equal(16, gm.dealer.CardCount);
			Assert.All(gm.deckSlot, c => Assert.Equal(4, c.CardCount));
		}
	}

	[Fact]
	public void PauseOpensFromTheButtonEscapeTheAppPauseAndIdleAndResumes()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			// Shared check for each way of pausing: the popup is up, the clock stands still for a
			// second, and resume closes it and leaves card touch off.
			System.Action resumed = () =>
			{
				EngineHost.Frames(2);
				Assert.NotNull(EngineHost.Find("GamePausePopup(Clone)/Popup"));
				Assert.True(gm.m_GameScene.GameUIMgr.m_bPauseState);
				float time = gm.m_GameScene.GameUIMgr.m_fGameTime;
				EngineHost.Seconds(1f);
				Assert.Equal(time, gm.m_GameScene.GameUIMgr.m_fGameTime);
				Assert.True(EngineHost.Click("GamePausePopup(Clone)/Popup/ResumeView/OnBtn"));
				EngineHost.Seconds(1.1f);
				Assert.Null(EngineHost.Find("GamePausePopup(Clone)"));
				Assert.False(gm.m_GameScene.GameUIMgr.m_bPauseState);
				Assert.False(gm.m_bCardTouch);
			};

			Assert.True(EngineHost.Click("GameSceneUI/PauseView/PauseBackSprite"));
			resumed();
			EngineHost.Key(KeyCode.Escape);
			resumed();
			EngineHost.Pause(true);
			resumed();
			float frame = EngineHost.FrameTime;
			try
			{
				// One-second frames make the idle wait cheap; it runs to 298 idle seconds with no
				// popup, and three seconds later the popup is up.
				EngineHost.FrameTime = 1f;
				EngineHost.Seconds(298f - gm.m_GameScene.GameUIMgr.m_fGameNotTouchTime);
				Assert.Null(EngineHost.Find("GamePausePopup(Clone)"));
				EngineHost.Seconds(3f);
			}
			finally
			{
				// Restored even when an assertion fails, so the rest of the test runs on normal
				// frames.
				EngineHost.FrameTime = frame;
			}
			resumed();
		}
	}

	[Fact]
	public void PauseRetryDealsAgainAndExitAsksThenSendsTheRecordAndLeaves()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			// A single card in stock, so the 16 counted after the retry come from a new deal.
			Lay(gm.dealer, F(5));
			int beans = GameDataManager.instance._nowCoffeeBean;
			Assert.True(EngineHost.Click("GameSceneUI/PauseView/PauseBackSprite"));
			EngineHost.Frames(2);
			Assert.True(EngineHost.Click("GamePausePopup(Clone)/Popup/RetryView/OnBtn"));
			// The bean rises and fades in its own tint.
			Assert.Equal(Color.white.r, EngineHost.Find("GamePausePopup(Clone)/Popup/StartView").GetComponent<UISprite>().color.r);
			Assert.True(game.RunUntil(() => gm.m_GameScene.GameState == GameSceneState.GameReady && gm.dealer.CardCount == 16, 40f));
			Assert.True(GameDataManager.instance._nowCoffeeBean < beans);

			gm = StartRound(game);
			Assert.True(EngineHost.Click("GameSceneUI/PauseView/PauseBackSprite"));
			EngineHost.Frames(2);
			Assert.True(EngineHost.Click("GamePausePopup(Clone)/Popup/StageView/StageBtn"));
			EngineHost.Frames(2);
			Assert.True(EngineHost.Click("ConfirmPopup(Clone)/Popup/YesBtn"));
			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.StageScene, 40f));
			// Confirming the exit sends the record; both the record list and the waiting request
			// list are empty once the stage screen is back.
			Assert.Empty(StageDataManager.instance.m_ListStageRecorderSettingTable.recorder);
			Assert.Empty(StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl);
		}
	}

	[Fact]
	public void AfterTenIdleSecondsTheHintPointsAtAMove()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game, stage: 10);
			// Stage 10; column 1 has 8 over a 2, the one move onto the 7.
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, new[] { new[] { F(2), F(2) }, new[] { F(8), F(2) } }, F(9), F(9));
			Transform hint = EngineHost.Find("GameSceneUI/AutoSearchView").transform;

			EngineHost.Seconds(9.5f);
			// The hint view waits off screen at x -5000 until about ten idle seconds; by 10.5 it
			// has moved and counted one hint.
			Assert.Equal(-5000f, hint.localPosition.x);
			EngineHost.Seconds(1f);
			Assert.NotEqual(-5000f, hint.localPosition.x);
			Assert.Equal(1, gm.m_nGameAutoCount);
		}
	}

	[Fact]
	public void TimeAttackAddsFifteenSecondsOnceEveryColumnIsThreeCardsDown()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			GameDataManager.instance.m_nStageType = GLConst.E_STAGE_TYPE.TIME_ATTACK;
			gm.m_GameScene.GameUIMgr.m_fGameTime = 30f;
			// Column 0 has 8 over a 2 and every other column one 2, so after the 8 moves each
			// column holds one card, three below the four dealt.
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, gm.deckSlot.Select((c, i) => i == 0 ? new[] { F(8), F(2) } : new[] { F(2) }).ToArray(), F(9));

			EngineHost.Seconds(1f);
			Assert.InRange(gm.m_GameScene.GameUIMgr.m_fGameTime, 28f, 30f);
			Tap(gm.deckSlot[0]);
			// About 29 seconds left less the tap's half second, plus 15, gives a clock between 42
			// and 44.
			Assert.InRange(gm.m_GameScene.GameUIMgr.m_fGameTime, 42f, 44f);
			Assert.True(NoErrors(), string.Join("\n", EngineHost.LogLines));
		}
	}

	[Fact]
	public void TheResultGoesToTheServerThenNextStageOrIntoTheOfflineQueue()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, Columns(gm, new[] { F(8) }), F(2));
			Tap(gm.deckSlot[0]);
			Assert.True(game.RunUntil(() => EngineHost.Find(RESULT + "Board") != null, 40f));
			// RECORDER_SET was taken (the record left the queue), then MyStage and Goods came back.
			Assert.Empty(StageDataManager.instance.m_ListStageRecorderSettingTable.recorder);
			Assert.Empty(StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl);
			// The account's stage comes back from the server after the record is taken: 1 after
			// clearing the first stage.
			Assert.Equal(1, Network.Common.GameNetworkData.loginData.sessionData.account.cst_index);

			Assert.True(EngineHost.Click(RESULT + "Button/NextSprite"));
			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.StageScene, 5f));
			// Next returns to the stage screen with the following stage selected and marked as
			// coming from a round.
			Assert.Equal(1, GameDataManager.instance.m_nStageSelect);
			Assert.Equal(GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE, GameDataManager.instance.m_nStageSceneChange);

			// The server goes away during the next round: the record waits in the offline queue.
			GameDataManager.instance.StageCardSetting();
			GLS.Inst.SceneMgr.LaunchScene(SceneType.GameScene, 0f, false);
			EngineHost.Frames(2);
			gm = StartRound(game);
			// A stuck table ends the round, and the server address is then pointed at a dead one
			// before the result is sent.
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, Columns(gm, new[] { F(2), F(2) }));
			GLS.Inst.ConfigData.Domain = GameHarness.DeadServerUrl();
			Assert.True(game.RunUntil(() => EngineHost.Find(RESULT + "Board") != null, 40f));
			Assert.Contains(Network.Define.RECORDER_SET, StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl);
			// The send fails, so RECORDER_SET waits in the offline request list with its one
			// record.
			Assert.Single(StageDataManager.instance.m_ListStageRecorderSettingTable.recorder);
		}
	}

	[Fact]
	public void AStageFetchFailingAfterTheSaveLeavesNoLoadingScreen()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, Columns(gm, new[] { F(8) }), F(2));
			Tap(gm.deckSlot[0]);
			// The record is taken; the server is gone before the stage fetch that follows.
			Assert.True(game.RunUntil(() => StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count == 0, 40f));
			// Waiting until the record list is empty makes the server disappear after the record
			// was taken but before the stage fetch.
			GLS.Inst.ConfigData.Domain = GameHarness.DeadServerUrl();
			Assert.True(game.RunUntil(() => EngineHost.Find(RESULT + "Board") != null, 40f));
			// The failed fetch still shows the result and leaves no loading overlay behind.
			Assert.Null(EngineHost.Find("GLS/UIRoot/Loading"));
		}
	}

	[Fact]
	public void TheAutoBoardPlaysTheRoundByItself()
	{
		using (var game = new GameHarness())
		{
			GameManager gm = Play(game);
			// Column 1's 8 is the only move; the stock holds two 9s.
			Table(gm, new[] { F(7), -1, -1, -1, -1 }, new[] { new[] { F(2), F(2) }, new[] { F(8), F(2) } }, F(9), F(9));

			Assert.True(EngineHost.Click("GameSceneUI/AutoBoard/ReaderSprite"));
			Assert.True(GameDataManager.instance.autoAttackOnOff);
			EngineHost.Seconds(1.5f);
			// Within 1.5 seconds the auto board has played the 8 onto the 7; a second later, with
			// no move left, it has drawn from the stock once.
			Assert.Equal(F(8), gm.lockSlot[0].LockValue());
			EngineHost.Seconds(1f);
			Assert.Equal(1, gm.dealerMove);
		}
	}
}
