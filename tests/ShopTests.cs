/*
 * Runs the shop's purchase paths for a fresh guest. Each test clicks through the stage screen's
 * buttons and the popups they open, waits for the server's reply, and checks the result popup's
 * labels against the changed counts in GameDataManager. Every click is retried until it lands and
 * is followed by half a second of play. A reply counts as handled once the loading overlay is
 * gone, so most checks wait on Idle together with the result popup. StoreStandIn decides payment
 * for each purchase. Coupons and the roulette are opened straight through PopupManager, and the
 * cash result popup must wait out m_fCheckEscTime before it closes.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop (issue 9): each job from the stage screen after a guest login, against the server
/// stand-in, through the popups as PopupManager runs them.
/// </summary>
public class ShopTests
{
	/// <summary>
	/// A row number is appended, as in cash_item_00002 for row 2.
	/// </summary>
	const string CASH_ROW = "CashPopup(Clone)/Popup/CashView/CashList/grid_item/cash_item_0000";
	/// <summary>
	/// Path prefix of the free shop's controls.
	/// </summary>
	const string FREE_SHOP = "FreeShopPopup(Clone)/Popup/";

	// A new guest on the stage screen (2000 beans, no cash, one of each item).
	static GameHarness GuestOnStageScreen()
	{
		GameHarness game = new GameHarness();
		// Login waits for the probe's connection as well as the guest button, and up to 30 s for
		// the stage screen's cash button.
		Assert.True(game.RunUntil(() => GameDataManager.instance.m_bNetworkConnect && EngineHost.Find("LogoSceneUI/LoginObject/GuestButton") != null));
		EngineHost.Click("LogoSceneUI/LoginObject/GuestButton");
		Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.StageScene && EngineHost.Find("StageSceneUI/TopView/CashBtn") != null, 30f));
		return game;
	}

	// Clicks once the object is there and its handler is set (rows set theirs in Start), then
	// lets half a second pass as the player does (screens lock their buttons that long).
	static void Click(GameHarness game, string path)
	{
		// EngineHost.Click is retried until it returns true, so a row whose handler is not yet set
		// is clicked as soon as it is.
		Assert.True(game.RunUntil(() => EngineHost.Click(path)), "no click: " + path);
		game.Run(0.5f);
	}

	// The cash result popup ignores its close button until the purchase's back-key time is over.
	static void CloseCashResult(GameHarness game)
	{
		Assert.True(game.RunUntil(() => GameDataManager.instance.m_fCheckEscTime <= 0f));
		Click(game, "CashBuyResultPopup(Clone)/Popup/CloseBtn");
		// The close counts only once the popup is gone.
		Assert.True(game.RunUntil(() => !Shown("CashBuyResultPopup(Clone)")));
	}

	static string Label(string path)
	{
		return EngineHost.Find(path).GetComponent<UILabel>().text;
	}

	static bool Shown(string path)
	{
		return EngineHost.Find(path) != null;
	}

	// The loading overlay is down once a reply has been handled.
	static bool Idle()
	{
		// The overlay sits under GLS/UIRoot. Its absence is taken as no request in flight.
		return !Shown("GLS/UIRoot/Loading");
	}

	// A paid store purchase of the n-th cash pack, closed again: the state a bought pack leaves.
	static void BuyCash(GameHarness game, int row)
	{
		// Only the next store purchase is paid. Without this call the purchase stays unpaid, as
		// the first test shows.
		StoreStandIn.PayNextPurchase();
		Click(game, "StageSceneUI/TopView/CashBtn");
		Click(game, CASH_ROW + row + "/buyObj");
		// Waits for both the result popup and the overlay to be down before closing.
		Assert.True(game.RunUntil(() => Shown("CashBuyResultPopup(Clone)") && Idle()));
		CloseCashResult(game);
	}

	[Fact]
	public void CashShopShowsStorePricesAndAnUnpaidPurchaseCreditsNothing()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			Click(game, "StageSceneUI/TopView/CashBtn");
			Assert.True(game.RunUntil(() => Shown(CASH_ROW + "5")));
			// Titles carry the store's prices: $0.99 for row 1 and $49.99 for row 5. Row 5's icon
			// is gold_05.
			Assert.Equal("$0.99", Label(CASH_ROW + "1/titleLabel"));
			Assert.Equal("$49.99", Label(CASH_ROW + "5/titleLabel"));
			Assert.Equal("gold_05", EngineHost.Find(CASH_ROW + "5/icon").GetComponent<UISprite>().spriteName);

			// No payment was set, so the purchase ends in AlertPopup. A second later the overlay
			// is down, no result popup has opened and cash is still 0.
			Click(game, CASH_ROW + "2/buyObj");
			Assert.True(game.RunUntil(() => Shown("AlertPopup(Clone)")));
			game.Run(1f);
			Assert.True(Idle());
			Assert.False(Shown("CashBuyResultPopup(Clone)"));
			Assert.Equal(0, GameDataManager.instance._nowCash);
		}
	}

	[Fact]
	public void CashShopPaidPurchaseIsCreditedByTheServerAndShown()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			StoreStandIn.PayNextPurchase();
			Click(game, "StageSceneUI/TopView/CashBtn");
			Click(game, CASH_ROW + "2/buyObj");
			Assert.True(game.RunUntil(() => Shown("CashBuyResultPopup(Clone)") && Idle()));
			// The paid pack 2 closes the cash shop and credits 50 cash, shown as "50 goldDown"
			// with the gold_02 icon.
			Assert.False(Shown("CashPopup(Clone)"));
			Assert.Equal("50 goldDown", Label("CashBuyResultPopup(Clone)/Popup/CashLabel"));
			Assert.Equal("gold_02", EngineHost.Find("CashBuyResultPopup(Clone)/Popup/CashSprite").GetComponent<UISprite>().spriteName);
			Assert.Equal(50, GameDataManager.instance._nowCash);

			CloseCashResult(game);
			// After closing, the top bar's cash count reads 50.
			Assert.Equal("50", Label("StageSceneUI/TopView/CashBtn/CountLabel"));
		}
	}

	[Fact]
	public void CoffeeBeansAreBoughtWithCash()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			// Pack 2 gives the 50 cash this purchase spends. 6000 beans cost all of it, so beans
			// go from 2000 to 8000 and cash to 0.
			BuyCash(game, 2);
			Click(game, "StageSceneUI/TopView/CoffeeBeanBtn");
			Assert.True(game.RunUntil(() => Shown("CoffeeBeansPopUp(Clone)/Popup/TotalChargeView")));
			Assert.Equal("x 6000", Label("CoffeeBeansPopUp(Clone)/Popup/TotalChargeView/CoffeeLabel"));

			Click(game, "CoffeeBeansPopUp(Clone)/Popup/TotalChargeView");
			Assert.True(game.RunUntil(() => Shown("ItemBuyResultPopup(Clone)") && Idle()));
			Assert.False(Shown("CoffeeBeansPopUp(Clone)"));
			Assert.Equal("x 6000", Label("ItemBuyResultPopup(Clone)/Popup/CoffeeLabel"));
			Assert.Equal(0, GameDataManager.instance._nowCash);
			Assert.Equal(8000, GameDataManager.instance._nowCoffeeBean);
		}
	}

	[Fact]
	public void CoffeeBeansWithTooLittleCashOpenTheCashShop()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			Click(game, "StageSceneUI/TopView/CoffeeBeanBtn");
			// With no cash, WatchADView closes this popup and opens the cash shop, and the beans
			// stay at 2000.
			Click(game, "CoffeeBeansPopUp(Clone)/Popup/WatchADView");
			Assert.True(game.RunUntil(() => Shown("CashPopup(Clone)")));
			Assert.False(Shown("CoffeeBeansPopUp(Clone)"));
			Assert.Equal(2000, GameDataManager.instance._nowCoffeeBean);
		}
	}

	/// <summary>
	/// Each case opens stage 1's ready popup, one item's shop and its row 1. Three items cost 300
	/// beans, so beans go from 2000 to 1700 and the item's count in _nowItem at slot goes from 1 to
	/// 4.
	/// </summary>
	[Theory]
	[InlineData("WildCardBtn", "WildCardPopup(Clone)/Popup/WildCardView/WildCardList/grid_item/wildCard_item_00001", 0)]
	[InlineData("UnlockBtn", "UnlockPopup(Clone)/Popup/UnlockView/UnlockList/grid_item/unlock_item_00001", 1)]
	[InlineData("UndoBtn", "UndoPopup(Clone)/Popup/UndoView/UndoList/grid_item/undo_item_00001", 2)]
	public void ItemsAreBoughtWithCoffeeBeansFromTheReadyPopup(string button, string row, int slot)
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			Click(game, "StageSceneUI/ChapterView/Chapter_1");
			Click(game, "StageSceneUI/StageView/StageList/Stage_1");
			Click(game, "StageSceneUI/ReadyPopup/Popup/" + button);
			Click(game, row + "/buyObj");
			Assert.True(game.RunUntil(() => Shown("ItemBuyResultPopup(Clone)") && Idle()));
			Assert.Equal("x 3", Label("ItemBuyResultPopup(Clone)/Popup/CoffeeLabel"));
			Assert.Equal(1700, GameDataManager.instance._nowCoffeeBean);
			Assert.Equal(4, GameDataManager.instance._nowItem[slot]);

			Click(game, "ItemBuyResultPopup(Clone)/Popup/CloseBtn");
			Assert.True(game.RunUntil(() => !Shown("ItemBuyResultPopup(Clone)")));
			// The ready popup's bean label is grouped with a comma: 1,700.
			Assert.Equal("1,700", Label("StageSceneUI/ReadyPopup/Popup/CoffeeBeanLabel"));
		}
	}

	[Fact]
	public void ItemsWithTooFewCoffeeBeansOpenTheCashShop()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			Click(game, "StageSceneUI/ChapterView/Chapter_1");
			Click(game, "StageSceneUI/StageView/StageList/Stage_1");
			Click(game, "StageSceneUI/ReadyPopup/Popup/UndoBtn");
			// Row 5 is out of reach of 2000 beans, so the cash shop opens in place of the undo
			// popup and the undo count stays 1.
			Click(game, "UndoPopup(Clone)/Popup/UndoView/UndoList/grid_item/undo_item_00005/buyObj");
			Assert.True(game.RunUntil(() => Shown("CashPopup(Clone)")));
			Assert.False(Shown("UndoPopup(Clone)"));
			Assert.Equal(1, GameDataManager.instance._nowItem[2]);
		}
	}

	[Fact]
	public void FreeShopCountsDownAndRefusesTheFreeBeansUntilTheTimeIsUp()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			Click(game, "StageSceneUI/MenuView/FreeShopBtn");
			// The free beans are counting down: the label reads between 10:00 and 19:59 and has
			// changed two seconds later.
			Assert.True(game.RunUntil(() => Shown(FREE_SHOP + "FreeSprite/TimeSprite")));
			string before = Label(FREE_SHOP + "FreeSprite/TimeLabel");
			game.Run(2f);
			Assert.Matches("^1[0-9]:[0-5][0-9]$", before);
			Assert.NotEqual(before, Label(FREE_SHOP + "FreeSprite/TimeLabel"));

			// Clicking before time is up only shows the freeGoldTime notice, and a second later
			// the beans are still 2000.
			Click(game, FREE_SHOP + "FreeSprite/OnSprite");
			Assert.Equal("freeGoldTime", Label("StageSceneUI/ChapterUnlockLabel(Clone)"));
			game.Run(1f);
			Assert.Equal(2000, GameDataManager.instance._nowCoffeeBean);
		}
	}

	[Fact]
	public void FreeBeansOnlineAreRechargedByTheServerWhenTheTimerHasRunOut()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			// The last second of the countdown runs out on the stage screen.
			GameDataManager.instance._coffeeBeanTime = 1f;
			// Within three seconds the timer running out sets m_bFreeCoinGet, and the free shop
			// then shows collect.
			Assert.True(game.RunUntil(() => GameDataManager.instance.m_bFreeCoinGet, 3f));
			Click(game, "StageSceneUI/MenuView/FreeShopBtn");
			Assert.True(game.RunUntil(() => Label(FREE_SHOP + "FreeSprite/InfoLabel") == "collect"));
			// Collecting asks the server for 1100 beans, labelled coffee_ad: 2000 + 1100 = 3100.
			// The flag clears and the timer restarts at 1200 s.
			Click(game, FREE_SHOP + "FreeSprite/OnSprite");
			Assert.True(game.RunUntil(() => Shown("ItemBuyResultPopup(Clone)") && Idle()));
			Assert.Equal("x 1100", Label("ItemBuyResultPopup(Clone)/Popup/CoffeeLabel"));
			Assert.Equal("coffee_ad", Label("ItemBuyResultPopup(Clone)/Popup/InfoView/InfoLabel"));
			Assert.Equal(3100, GameDataManager.instance._nowCoffeeBean);
			Assert.False(GameDataManager.instance.m_bFreeCoinGet);
			Assert.Equal(1200f, GameDataManager.instance._coffeeBeanTime, 0);
		}
	}

	[Fact]
	public void FreeShopAdGivesTheServersRewardOnTheRoulette()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			Click(game, "StageSceneUI/MenuView/FreeShopBtn");
			// Watching the ad closes the free shop, and RoulettePopup opens with the reply
			// handled.
			Click(game, FREE_SHOP + "WatchSprite/OnSprite");
			Assert.True(game.RunUntil(() => Shown("RoulettePopup(Clone)") && Idle()));
			Assert.False(Shown("FreeShopPopup(Clone)"));

			// The server gave one of: 1000 beans, or one wild card, unlock or undo.
			GameDataManager data = GameDataManager.instance;
			// A guest starts with one of each item, so a count of 2 in a slot marks that item as
			// the reward. Otherwise the reward was beans, which turn 2000 into 3000.
			string reward = data._nowItem[0] == 2 ? "wildCardTitle" : data._nowItem[1] == 2 ? "unlockTitle" : data._nowItem[2] == 2 ? "undoTitle" : "goldTitle";
			Assert.Equal(reward == "goldTitle" ? 3000 : 2000, data._nowCoffeeBean);
			// YesBtn appears within five seconds. Then the label shows the reward name and "X
			// 1,000" for beans or "X 1" for an item.
			Assert.True(game.RunUntil(() => Shown("RoulettePopup(Clone)/Popup/YesBtn"), 5f));
			Assert.Equal(reward, Label("RoulettePopup(Clone)/Popup/RewardView/RewardLabel"));
			Assert.Equal(reward == "goldTitle" ? "X 1,000" : "X 1", Label("RoulettePopup(Clone)/Popup/RewardView/CountLabel"));
		}
	}

	[Theory]
	[InlineData(4, 1, "unlockTitle")]
	[InlineData(0, 1000, "goldTitle")]
	public void RouletteSpinsToTheRewardsSlotAndShowsIt(int index, int count, string reward)
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			// Opened directly through PopupManager and given the stage screen, then the slot index
			// and count it is to land on.
			RoulettePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Roulette) as RoulettePopup;
			popup.m_StageScene = GLS.Inst.ADSMgr.m_StageScene;
			popup.SetItemIndex(index, count);
			Assert.True(game.RunUntil(() => Shown("RoulettePopup(Clone)/Popup/RouletteSprite")));
			// YesBtn is absent while the wheel turns and appears when it stops.
			Assert.False(Shown("RoulettePopup(Clone)/Popup/YesBtn"));

			Assert.True(game.RunUntil(() => Shown("RoulettePopup(Clone)/Popup/YesBtn"), 5f));
			float angle = EngineHost.Find("RoulettePopup(Clone)/Popup/RouletteSprite").transform.localEulerAngles.z;
			// The wheel's final z angle must be one of these ten. Its position modulo 5 picks the
			// name: 235 at position 4 or 55 at position 9 gives unlockTitle, and 19 at position 0
			// gives goldTitle. An angle outside the list gives -1, whose index throws.
			float[] slots = { 19, 343, 307, 270, 235, 199, 163, 127, 91, 55 };
			int slot = Array.IndexOf(slots, angle);
			Assert.Equal(reward, new[] { "goldTitle", "undoTitle", "wildCardTitle", "goldTitle", "unlockTitle" }[slot % 5]);
			Assert.Equal(reward, Label("RoulettePopup(Clone)/Popup/RewardView/RewardLabel"));

			Click(game, "RoulettePopup(Clone)/Popup/YesBtn");
			// Yes closes the roulette and brings the free shop back.
			Assert.True(game.RunUntil(() => Shown("FreeShopPopup(Clone)") && !Shown("RoulettePopup(Clone)")));
		}
	}

	[Fact]
	public void StoreRatingIsRewardedOnTheReturnFromTheStore()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			// Cleared so the free shop offers the rate button.
			GLS.Inst.ConfigData.GOOGLEPLAYRate = false;
			Click(game, "StageSceneUI/MenuView/FreeShopBtn");
			Click(game, FREE_SHOP + "GiveRateSprite");
			Click(game, "RatingPopup(Clone)/Popup/YesBtn");
			// Agreeing to rate gives nothing while the app keeps running.
			game.Run(1f);
			Assert.False(Shown("ItemBuyResultPopup(Clone)"));

			// Pausing and then resuming the app brings the reward: 500 beans take 2000 to 2500,
			// GOOGLEPLAYRate is set and the rate button is gone.
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			Assert.True(game.RunUntil(() => Shown("ItemBuyResultPopup(Clone)") && Idle()));
			Assert.Equal("x 500", Label("ItemBuyResultPopup(Clone)/Popup/CoffeeLabel"));
			Assert.Equal(2500, GameDataManager.instance._nowCoffeeBean);
			Assert.True(GLS.Inst.ConfigData.GOOGLEPLAYRate);
			Assert.False(Shown(FREE_SHOP + "GiveRateSprite"));
		}
	}

	[Fact]
	public void FreeShopInviteSendsAFacebookRequestToAFriend()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			Click(game, "StageSceneUI/MenuView/FreeShopBtn");
			// Invite opens the friends list. An invite on its first row logs a request, and the
			// free shop is gone by then.
			Click(game, FREE_SHOP + "InviteSprite/OnSprite");
			string friend = "FriendsPopup(Clone)/Popup/FriendView/FriendList/grid_item/friend_item_00000";
			Click(game, friend + "/inviteObj");
			Assert.True(game.RunUntil(() => EngineHost.LogLines.Exists(l => l.Contains("\"request\""))));
			Assert.False(Shown("FreeShopPopup(Clone)"));
		}
	}

	static void EnterCoupon(GameHarness game, string code)
	{
		// As SettingsPopup opens it.
		CouponCodePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCode) as CouponCodePopup;
		popup.m_StageScene = GLS.Inst.ADSMgr.m_StageScene;
		// Half a second passes before typing, and again before Yes.
		game.Run(0.5f);
		Assert.True(EngineHost.TypeText("CouponCodePopup(Clone)/Popup/Input", code));
		game.Run(0.5f);
		Click(game, "CouponCodePopup(Clone)/Popup/YesBtn");
	}

	[Fact]
	public void CouponShowsEachGoodsChangeInItsOwnPopupAndIsThenUsed()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			// ITEMS3 shows three result popups in turn, one per item type, each reading x 3. After
			// three closes, every item count has gone from 1 to 4.
			EnterCoupon(game, "ITEMS3");
			Assert.True(game.RunUntil(() => !Shown("CouponCodePopup(Clone)") && Shown("ItemBuyResultPopup(Clone)") && Idle()));
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal("x 3", Label("ItemBuyResultPopup(Clone)/Popup/CoffeeLabel"));
				Click(game, "ItemBuyResultPopup(Clone)/Popup/CloseBtn");
				EngineHost.Frame();
			}
			Assert.False(Shown("ItemBuyResultPopup(Clone)"));
			Assert.Equal(new[] { 4, 4, 4 }, GameDataManager.instance._nowItem);
			// Closing the result popups leads back to the coupon entry.
			Assert.True(game.RunUntil(() => Shown("CouponCodePopup(Clone)")));
			Click(game, "CouponCodePopup(Clone)/Popup/NoBtn");

			// Once its popups are closed, the stage screen's top bar shows the coupon's goods.
			EnterCoupon(game, "WELCOME");
			Assert.True(game.RunUntil(() => Shown("ItemBuyResultPopup(Clone)") && Idle()));
			Click(game, "ItemBuyResultPopup(Clone)/Popup/CloseBtn");
			Assert.True(game.RunUntil(() => Shown("CouponCodePopup(Clone)")));
			Click(game, "CouponCodePopup(Clone)/Popup/NoBtn");
			// Beans read 3,000 against the guest's 2000. The cash label uses the ###,##0 grouping,
			// so 0 shows as 0 and 1500 as 1,500.
			Assert.Equal("3,000", Label("StageSceneUI/TopView/CoffeeBeanBtn/CountLabel"));
			Assert.Equal(GameDataManager.instance._nowCash.ToString("###,##0"), Label("StageSceneUI/TopView/CashBtn/CountLabel"));

			// A second use of ITEMS3 is refused with couponUse.
			EnterCoupon(game, "ITEMS3");
			Assert.True(game.RunUntil(() => Shown("AlertPopup(Clone)/Popup/MessageText/Text")));
			Assert.Equal("couponUse", Label("AlertPopup(Clone)/Popup/MessageText/Text"));
		}
	}

	/// <summary>
	/// The empty and three-letter codes leave the entry open and show no alert. NOPE1 closes it and
	/// shows couponFail.
	/// </summary>
	[Theory]
	[InlineData("", null)]
	[InlineData("ABC", null)]
	[InlineData("NOPE1", "couponFail")]
	public void CouponEntryRefusesShortAndUnknownCodes(string code, string message)
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			EnterCoupon(game, code);
			// The wait's result is not asserted. In the cases with no alert it runs its full three
			// seconds, which gives any alert time to appear before the checks.
			game.RunUntil(() => Shown("AlertPopup(Clone)") && Idle(), 3f);
			if (message == null)
			{
				Assert.True(Shown("CouponCodePopup(Clone)"));
				Assert.False(Shown("AlertPopup(Clone)"));
			}
			else
			{
				Assert.False(Shown("CouponCodePopup(Clone)"));
				Assert.Equal(message, Label("AlertPopup(Clone)/Popup/MessageText/Text"));
			}
			// No case changes the 2000 beans.
			Assert.Equal(2000, GameDataManager.instance._nowCoffeeBean);
		}
	}

	[Fact]
	public void CostPopupClosesWithItsButton()
	{
		using (GameHarness game = GuestOnStageScreen())
		{
			Click(game, "StageSceneUI/ChapterView/Chapter_1");
			Click(game, "StageSceneUI/StageView/StageList/Stage_1");
			// CostBtn opens CostPopup with the costPerPlayInfo message. Its Yes closes it and
			// leaves the ready popup up.
			Click(game, "StageSceneUI/ReadyPopup/Popup/CostBtn");
			Assert.True(game.RunUntil(() => Shown("CostPopup(Clone)/Popup/YesBtn")));
			Assert.Equal("costPerPlayInfo", Label("CostPopup(Clone)/Popup/MessageText/Text"));
			Click(game, "CostPopup(Clone)/Popup/YesBtn");
			Assert.True(game.RunUntil(() => !Shown("CostPopup(Clone)")));
			Assert.True(Shown("StageSceneUI/ReadyPopup/Popup"));
		}
	}
}
