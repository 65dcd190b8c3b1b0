/*
 * Builds and runs a popup offering free coffee beans through a timed free grant, an ad watch, a
 * rating reward and a friend invite. LoadPopup must run first, because FindGameObjects fills the
 * object and label fields that InitUIControls and UpdatePopup then read. InitUIControls works out
 * the free grant from per-chapter gold and bonus percentages and wires the click handlers.
 * UpdatePopup refreshes the cooldown text and pays the rating reward once the shared rating state
 * reaches 2. Rewards go to the server when online, and the server's goods then overwrite local
 * balances; offline, local balances and the recharge history are updated directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class FreeShopPopup : PopupBase
{
	/// <summary>
	/// Signature of the owner's callback, which runs when the popup is closed, when a watch click
	/// is accepted, or when the popup is destroyed.
	/// </summary>
	public delegate void FreeShopPopupDelegate();
	
	/// <summary>
	/// Used for the chapter-unlock message on an early free click and for refreshing the scene's UI
	/// after a successful login.
	/// </summary>
	public StageScene m_StageScene;

	private GameObject m_GUIParent;
	private GameObject m_PopupParentObj;
	private GameObject m_FreeShopPopup = null;

	/// <summary>
	/// Single or multicast callback for the owner. Every path that invokes it nulls it straight
	/// after, so a later check on the same field does not fire it again.
	/// </summary>
	private FreeShopPopupDelegate m_FreeShopCallBack = null;

	private GameObject m_FreeObj = null;
	private GameObject m_FreeTimeObj = null;
	private GameObject m_InviteObj = null;
	private GameObject m_WatchObj = null;
	private GameObject m_GiveRateObj = null;
	private GameObject m_PlusgoldObj = null;
	private GameObject m_CloseBtnObj = null;

	private UILabel m_TitleText = null;
	private UILabel m_CloseText = null;
	private UILabel m_FreeInfoText = null;
	private UILabel m_InviteInfoText = null;
	private UILabel m_WatchInfoText = null;
	private UILabel m_FreeText = null;
	private UILabel m_FreeTimeText = null;
	private UILabel m_InviteText = null;
	private UILabel m_WatchText = null;
	private UILabel m_WatchItemText = null;
	private UILabel m_GiveRateText = null;
	private UILabel m_GiveRateCafeText = null;
	private UILabel m_CafeText = null;
	private UILabel m_GoldPlusText = null;

	/// <summary>
	/// Filled from the last shop entry whose product is 10 when the rating reward is paid. Both
	/// ShopBuyCallBack and the offline rating grant read m_nRateProduct.
	/// </summary>
	private int m_nRateIndex = 0;
	private int m_nRateProduct = 0;

	/// <summary>
	/// Bean amounts read from shop entries 6, 9 and 10. Of these, only inviteProduct is written to
	/// a label.
	/// </summary>
	private int watchProduct = 0;
	private int inviteProduct = 0;
	private int rateProduct = 0;

	/// <summary>
	/// freeProduct is the amount granted by the free button. initProduct starts at 1000 for the
	/// chapter formula and is later overwritten by the watch entry's base value.
	/// </summary>
	private int initProduct = 0;
	private int freeProduct = 0; 

	/// <summary>
	/// friendCount is the number of friends returned by the friend query. pictureCount counts
	/// finished picture requests, and the friend popup opens once it reaches friendCount.
	/// </summary>
	private int friendCount = 0;
	private int pictureCount = 0;


	/// <summary>
	/// Order matters here, because InitUIControls writes to labels that FindGameObjects has just
	/// looked up.
	/// </summary>
	public override void LoadPopup()
	{
		FindGameObjects();

		InitUIControls();

		// Setting transform.parent in FindGameObjects keeps the world scale, so the local scale
		// can change under the UI root; these lines reset it to one.
		m_FreeShopPopup.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Registers this popup as the current base popup in GameDataManager; DestroyPopup clears it
	/// again.
	/// </summary>
	public override void LateLoadPopup()
	{
		GameDataManager.instance.basePopup = this;
	}
	
	/// <summary>
	/// Fires any pending owner callback before destroying the instantiated prefab, then clears the
	/// base-popup reference that LateLoadPopup set.
	/// </summary>
	public override void DestroyPopup()
	{
		if(m_FreeShopCallBack != null)
		{
			m_FreeShopCallBack();
			m_FreeShopCallBack = null;
		}
		
		Object.Destroy(m_FreeShopPopup);
		
		GameDataManager.instance.basePopup = null; 
	}

	/// <summary>
	/// Keeps the free-grant area in step with the cooldown state and handles a pending rating
	/// reward.
	/// </summary>
	public override void UpdatePopup()
	{
		// While the free grant is unavailable, the remaining _coffeeBeanTime is shown as mm:ss;
		// otherwise the collect text replaces the timer.
		if(!GameDataManager.instance.m_bFreeCoinGet)
		{
			m_FreeTimeObj.SetActive(true);
			m_FreeTimeText.text = getTimeType (GameDataManager.instance._coffeeBeanTime);
			m_FreeInfoText.text = string.Empty;
		}
		else
		{
			m_FreeTimeObj.SetActive(false);
			m_FreeTimeText.text = string.Empty;
			m_FreeInfoText.text = Localization.Get("collect");
		}

		// The rating button is hidden once the rating flag is set, which happens when the rating
		// reward has been paid by any path.
		if(GLS.Inst.ConfigData.GOOGLEPLAYRate)
		{
			m_GiveRateObj.SetActive(false);
		}
		else
		{
			m_GiveRateObj.SetActive(true);
		}

		// State 2 triggers the rating reward. It is reset to 0 first so the reward is requested
		// only once, even though this method runs again.
		if(GameDataManager.instance.m_nGooglePlayRate == 2)
		{
			GameDataManager.instance.m_nGooglePlayRate = 0;
			
			// When more than one shop entry has product 10, the last match wins.
			for(int i = 0;i < GameData.Instance.mShops.ToList().Count;i++)
			{
				if(int.Parse(GameData.Instance.mShops.Get(i).product) == 10)
				{
					m_nRateIndex = int.Parse(GameData.Instance.mShops.Get(i).index);
					m_nRateProduct = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
				}
			}
			
			// Online, the server performs the purchase and ShopBuyCallBack applies the result;
			// offline, the reward is granted locally right away.
			if(GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
			{
				GLS.Inst.LoadingUI.Show(true);
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
				Network.Common.CShop data = new Network.Common.CShop();
				data.index = m_nRateIndex.ToString();
				data.product = m_nRateProduct.ToString();
				GLS.Inst.NetworkMgr.ShopBuy(data, ShopBuyCallBack);
			}
			else
			{
				// Both rating flags are set before the beans are added, so on the next UpdatePopup
				// the rating button is hidden.
				GLS.Inst.ConfigData.GOOGLEPLAYRate = true;

				GLS.Inst.ConfigData.GOOGLEPLAYRateReward = true;

				GameDataManager.instance._nowCoffeeBean += m_nRateProduct;

				GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, StageSceneSound.collect_gold);
				
				ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
				popup.SetItemData (0, m_nRateProduct);
			}
		}
	}
	
	/// <summary>
	/// Drops any earlier callbacks and keeps only dele. Use AddDelegate to append instead.
	/// </summary>
	public void SetDelegate(FreeShopPopupDelegate dele)
	{
		m_FreeShopCallBack = null;
		
		m_FreeShopCallBack = dele;
	}

	/// <summary>
	/// Appends to the multicast delegate, so every added handler runs when the callback fires.
	/// </summary>
	public void AddDelegate(FreeShopPopupDelegate dele)
	{
		m_FreeShopCallBack += dele;
	}

	/// <summary>
	/// Loads and instantiates the popup prefab under the UI manager object, then caches child
	/// objects and labels by path. A renamed prefab child makes FindChild return null, and the
	/// .gameObject or GetComponent access that follows then throws.
	/// </summary>
	void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		
		m_FreeShopPopup = Instantiate(Resources.Load("Prefabs/Popup/FreeShopPopup")) as GameObject;
		m_FreeShopPopup.transform.parent = m_GUIParent.transform;
		
		// Every other lookup is relative to this "Popup" child, not to the prefab root.
		m_PopupParentObj = m_FreeShopPopup.transform.FindChild("Popup").gameObject;

		m_FreeObj = m_PopupParentObj.transform.FindChild ("FreeSprite/OnSprite").gameObject;
		m_FreeTimeObj = m_PopupParentObj.transform.FindChild ("FreeSprite/TimeSprite").gameObject;
		m_InviteObj = m_PopupParentObj.transform.FindChild ("InviteSprite/OnSprite").gameObject;
		m_WatchObj = m_PopupParentObj.transform.FindChild ("WatchSprite/OnSprite").gameObject;
		m_GiveRateObj = m_PopupParentObj.transform.FindChild ("GiveRateSprite").gameObject;
		m_PlusgoldObj = m_PopupParentObj.transform.FindChild ("FreeSprite/GoldPlusSprite").gameObject;
		m_CloseBtnObj = m_PopupParentObj.transform.FindChild ("QuitSprite").gameObject;

		m_TitleText = m_PopupParentObj.transform.FindChild ("TitleLabel").GetComponent<UILabel> ();
		m_CloseText = m_PopupParentObj.transform.FindChild ("QuitSprite/Label").GetComponent<UILabel> ();
		m_FreeInfoText = m_PopupParentObj.transform.FindChild ("FreeSprite/InfoLabel").GetComponent<UILabel> ();
		m_InviteInfoText = m_PopupParentObj.transform.FindChild ("InviteSprite/InfoLabel").GetComponent<UILabel> ();
		m_WatchInfoText = m_PopupParentObj.transform.FindChild ("WatchSprite/InfoLabel").GetComponent<UILabel> ();
		m_FreeTimeText = m_PopupParentObj.transform.FindChild ("FreeSprite/TimeLabel").GetComponent<UILabel> ();
		m_FreeText = m_PopupParentObj.transform.FindChild ("FreeSprite/Label").GetComponent<UILabel> ();
		m_InviteText = m_PopupParentObj.transform.FindChild ("InviteSprite/Label").GetComponent<UILabel> ();
		m_WatchText = m_PopupParentObj.transform.FindChild ("WatchSprite/Label").GetComponent<UILabel> ();
		m_WatchItemText = m_PopupParentObj.transform.FindChild ("WatchSprite/ItemLabel").GetComponent<UILabel> ();
		m_GiveRateText = m_PopupParentObj.transform.FindChild ("GiveRateSprite/Label").GetComponent<UILabel> ();
		m_GiveRateCafeText = m_PopupParentObj.transform.FindChild ("GiveRateSprite/CafeLabel").GetComponent<UILabel> ();
		m_CafeText = m_PopupParentObj.transform.FindChild ("FreeSprite/CafeLabel").GetComponent<UILabel> ();
		m_GoldPlusText = m_PopupParentObj.transform.FindChild ("FreeSprite/GoldPlusLabel").GetComponent<UILabel> ();
	}

	/// <summary>
	/// Sets the visibility and text of each section and computes the amounts. It must run after
	/// FindGameObjects.
	/// </summary>
	void InitUIControls()
	{
		int initgold = 0;
		int gold = 0;
		int lastClearChapter = 0;
		float percent = 0.0f;
		float money = 0.0f;
		// Indexed by the last cleared chapter to choose the cafe-name localization key, so it
		// holds five keys for chapters 0 to 4.
		string[] cafename = {"cafeFrance","cafeItaly","cafeSpain","cafeUs","cafeJapan"};

		lastClearChapter = GameDataManager.instance.getLastClearChapter ();

		// Same rule as UpdatePopup: the rating button shows only until the rating flag is set.
		if (GLS.Inst.ConfigData.GOOGLEPLAYRate) {
			m_GiveRateObj.SetActive (false);
		} 
		else {
			m_GiveRateObj.SetActive (true);
		}

		if(GameDataManager.instance.m_bFreeCoinGet)
		{
			m_FreeTimeObj.SetActive(false);
		}
		else
		{
			m_FreeTimeObj.SetActive(true);
		}

		m_TitleText.text = Localization.Get("freeGoldExtra");
		m_CloseText.text = Localization.Get("close");
		if (GameDataManager.instance.m_bFreeCoinGet) {
			m_FreeInfoText.text = Localization.Get ("collect");
		} 
		else {
			m_FreeInfoText.text = string.Empty;
		}
		m_InviteInfoText.text = Localization.Get("comingSoonUp");
		m_WatchInfoText.text = Localization.Get("watch");
		m_WatchItemText.text = Localization.Get("orItem");
		m_GiveRateText.text = Localization.Get("rating");
		m_GiveRateCafeText.text = Localization.Get("cafeSolitare");
		m_CafeText.text = Localization.Get (cafename [lastClearChapter]);

		// Both start at 1000. freeProduct is then rebuilt chapter by chapter, each step feeding
		// the previous result into the bonus.
		initProduct = 1000;
		freeProduct = 1000;

		// Each step is freeProduct = 1000 + chapter gold + (int)(previous freeProduct × bonus).
		// For example, with chapter 0 at gold 0 and bonus 0.1, and chapter 1 at gold 200 and bonus
		// 0.2, the results are 1000 + 0 + 100 = 1100 and then 1000 + 200 + 220 = 1420.
		for (int i = 0; i <= lastClearChapter; i++) {
			gold = GameDataManager.instance.m_nChapterGold [i];
			percent = float.Parse (GameData.Instance.mChapters.Get (i).bonus_percent);
			money = freeProduct * percent;
			freeProduct = initProduct + gold + (int)money;
		}

		// This is the chapter-0-only amount. With the example above it is 1000 + 0 + 100 = 1100.
		gold = GameDataManager.instance.m_nChapterGold [0];
		percent = float.Parse (GameData.Instance.mChapters.Get (0).bonus_percent);
		money = initProduct * percent;
		initgold = initProduct + gold + (int)money;

		// initgold becomes the extra gained beyond chapter 0, which is 1420 − 1100 = 320 in the
		// example. It is shown only when lastClearChapter is above 0.
		initgold = freeProduct - initgold;

		for(int i = 0;i < GameData.Instance.mShops.ToList().Count;i++)
		{
			if(int.Parse(GameData.Instance.mShops.Get(i).product) == 6)
			{
				// Uses the same compounding formula as freeProduct, but with the watch entry's
				// base value in place of 1000.
				initProduct = int.Parse (GameData.Instance.mShops.Get (i).coffee_bean_basic);

				watchProduct = int.Parse (GameData.Instance.mShops.Get (i).coffee_bean_basic);
				for (int k = 0; k <= lastClearChapter; k++) {
					gold = GameDataManager.instance.m_nChapterGold [k];
					percent = float.Parse (GameData.Instance.mChapters.Get (k).bonus_percent);
					money = watchProduct * percent;
					watchProduct = initProduct + gold + (int)money;
				}
			}

			if(int.Parse(GameData.Instance.mShops.Get(i).product) == 9)
			{
				inviteProduct = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
			}

			if(int.Parse(GameData.Instance.mShops.Get(i).product) == 10)
			{
				rateProduct = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
			}
		}

		if (lastClearChapter == 0) {
			m_PlusgoldObj.SetActive(false);
			m_GoldPlusText.text = string.Empty;
		} 
		else {
			m_PlusgoldObj.SetActive(true);
			// The format adds group separators and keeps at least one digit, so 1420 shows as
			// "1,420" and 0 as "0".
			m_GoldPlusText.text = initgold.ToString("###,##0");
		}

		m_FreeText.text = freeProduct.ToString("###,##0");
		m_FreeTimeText.text = string.Empty;
		m_InviteText.text = inviteProduct.ToString("###,##0");
		m_WatchText.text = Localization.Get("goldItems");

		// Each handler replaces any earlier onClick on its object rather than adding another.
		UIEventListener.Get(m_FreeObj).onClick = (sender) => {
			OnFreeClick();
		};

		UIEventListener.Get(m_InviteObj).onClick = (sender) => {
			OnInviteClick();
		};
		
		UIEventListener.Get(m_WatchObj).onClick = (sender) => {
			OnWatchClick();
		};

		UIEventListener.Get(m_GiveRateObj).onClick = (sender) => {
			OnGiveRateClick();
		};

		UIEventListener.Get(m_CloseBtnObj).onClick = (sender) => {
			OnCloseBtnClick();
		};
	}

	/// <summary>
	/// Grants the free beans when the cooldown is over. Otherwise it shows a wait message through
	/// the scene's chapter-unlock view.
	/// </summary>
	void OnFreeClick()
	{
		// Shared click throttle: clicks do nothing while m_fCheckEscTime is above zero, and an
		// accepted click sets it to 1.
		if(GameDataManager.instance.m_fCheckEscTime > 0.0f)
		{
			return;
		}
		
		GameDataManager.instance.m_fCheckEscTime = 1.0f;

		if(GameDataManager.instance.m_bFreeCoinGet)
		{
			Network.Common.ReChargeParameter param = new Network.Common.ReChargeParameter();

			// Online, only the request is sent; ReChargeCallBack applies the server's balances and
			// restarts the cooldown.
			if(GameDataManager.instance.m_bNetworkConnect)
			{
				param.coffee_bean = new Network.Common.CoffeeBean();
				param.coffee_bean.history = new Network.Common.History();
				param.coffee_bean.history.charge = new List<Network.Common.Charge>();
				param.coffee_bean.history.use = new List<Network.Common.Use>();
				param.request_date = System.DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
				param.coffee_bean.coffee_bean_count = GameDataManager.instance._nowCoffeeBean;
				// Online, re_charge_count carries the bean amount. The offline branch stores the
				// history entry count in the same field instead.
				param.coffee_bean.re_charge_count = freeProduct;

				GLS.Inst.LoadingUI.Show(true);
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_RECHARGE;
				GLS.Inst.NetworkMgr.ReCharge(0,param,ReChargeCallBack);
			}
			else
			{		
				// Restarts the cooldown at 1200 seconds (shown as 20:00) and adds the beans
				// locally before saving.
				GameDataManager.instance._coffeeBeanTime = 1200f;
				GameDataManager.instance.m_bFreeCoinGet = false;
		
				GameDataManager.instance._nowCoffeeBean += freeProduct;
				GameDataManager.instance.FileGameDataSave();

				// The offline branch passes an empty parameter object and then treats the last
				// table entry as the one just added, filling in its history and counts.
				StageDataManager.instance.AddReChargeSettingTable(param);

				int count = StageDataManager.instance.m_ListReChargeSettingTable.reCharge.Count - 1;
		
				StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].coffee_bean = new Network.Common.CoffeeBean();
				StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].coffee_bean.history = new Network.Common.History();
				StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].coffee_bean.history.charge = new List<Network.Common.Charge>();
				StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].coffee_bean.history.use = new List<Network.Common.Use>();
				
				Network.Common.Charge charge = new Network.Common.Charge();
				charge.count = freeProduct;
				string localtime = System.DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
				// The charge is dated 20 minutes before the current UTC time, the same span as the
				// 1200-second cooldown, and uses the same format as request_date.
				charge.date = System.DateTime.Parse(localtime).Add (new System.TimeSpan(0, 0, -20, 0)).ToString ("yyyy/MM/dd HH:mm:ss");
				charge.type = 2;
				StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].coffee_bean.history.charge.Add(charge);
				
				// Here the count is the number of charge records in this entry, which is 1 for a
				// freshly created entry.
				StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].coffee_bean.re_charge_count = StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].coffee_bean.history.charge.Count;
				StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].request_date = System.DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
				StageDataManager.instance.m_ListReChargeSettingTable.reCharge[count].coffee_bean.coffee_bean_count = GameDataManager.instance._nowCoffeeBean;
				
				StageDataManager.instance.SaveReChargeSettingTable();
				
				// Records a SHOP_RECHARGE entry in the metadata table. The failing
				// ReChargeCallBack paths call the same method.
				StageDataManager.instance.AddMetaDataSettingTable(Network.Define.SHOP_RECHARGE);

				GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_reward", "커피콩광고 보상습득", 1);

				// Shows the result popup with type 10 and the granted amount, after setting the
				// result index to 99.
				GameDataManager.instance.m_nItemResultIndex = 99;
				ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
				popup.SetItemData (10, charge.count);
			}
		}
		else
		{
			m_StageScene.m_ChapterUnlockManager.CreateChapterUnlockView(Localization.Get("freeGoldTime"));
		}
	}

	/// <summary>
	/// Closes this popup before starting the login and friend-list flow. Later callbacks still run
	/// on this instance and only use its fields and the shared managers.
	/// </summary>
	void OnInviteClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);

		Login();
	}

	/// <summary>
	/// Fires and clears the owner callback and closes the popup. It then requests an ad slot from
	/// the server, and the ad plays only when SetAdvertisingCallBack gets a success.
	/// </summary>
	void OnWatchClick()
	{
		if(GameDataManager.instance.m_fCheckEscTime > 0.0f)
		{
			return;
		}
		
		GameDataManager.instance.m_fCheckEscTime = 1.0f;
		
		if(m_FreeShopCallBack != null)
		{
			m_FreeShopCallBack();
			m_FreeShopCallBack = null;
		}
		
		GLS.Inst.PopupMgr.DestroyPopup(this);

		// The network flag and the online check must both be true. Otherwise a network-error popup
		// is shown and no request is made.
		if(GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
		{
			if(GLS.Inst.ADSMgr.IsReady())
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Log", "ad_watch", "랜덤광고 시청", 1);
				GLS.Inst.ADSMgr.m_UnityAdsType = GLConst.E_UNITYADS_TYPE.U_TV;
				GLS.Inst.LoadingUI.Show(true);
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.ADVERTISING_SET;
				GLS.Inst.NetworkMgr.SetAdvertising(0,SetAdvertisingCallBack);
			}
			else
			{
				AlertPopup adPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
				adPopup.SetMessageText(Localization.Get("adNot"),Localization.Get("ok"));
			}
		}
		else
		{
			NetworkErrorPopup error = GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError) as NetworkErrorPopup;
		}
	}

	/// <summary>
	/// Opens the rating popup under the same click throttle. The reward itself is paid in
	/// UpdatePopup once the shared rating state becomes 2.
	/// </summary>
	void OnGiveRateClick()
	{
		if(GameDataManager.instance.m_fCheckEscTime > 0.0f)
		{
			return;
		}
		
		GameDataManager.instance.m_fCheckEscTime = 1.0f;

		RatingPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Rating) as RatingPopup;
	}
	
	/// <summary>
	/// Fires and clears the owner callback before closing, so it runs before DestroyPopup is
	/// reached.
	/// </summary>
	void OnCloseBtnClick()
	{
		if(m_FreeShopCallBack != null)
		{
			m_FreeShopCallBack();
			m_FreeShopCallBack = null;
		}
		
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
	
	/// <summary>
	/// Splits seconds into whole minutes and remainder seconds, both padded to two digits. For
	/// example, 1200 gives "20:00", and 75.9 gives 1 minute and (int)15.9 = 15 seconds, "01:15".
	/// </summary>
	string getTimeType(float time)
	{
		string returnStr = string.Empty;
		int min = 0;
		int sec = 0;
		
		min = (int)(time / 60);
		sec = (int)(time % 60);
		
		returnStr = min.ToString("00") + ":" + sec.ToString("00");
		
		return returnStr;
	}

	/// <summary>
	/// Handles the ad-slot response. The rewarded video is shown only when the logic code is
	/// SUCCESS, rdb is 0 and the data reports is_success.
	/// </summary>
	void SetAdvertisingCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.LoadingUI.Show(false);
		
		GLS.Inst.DebugLog("SetAdvertisingCallBack");
		
		// Transport errors and delays end in a single alert, and the ad is not shown.
		if(request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("SetAdvertisingCallBack Error Delay");
			
			AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
			popup.SetMessageText(Localization.Get("couponError"),Localization.Get("ok"));
		}
		else
		{
			try
			{
				Network.Common.ResponseAdvertisingSetData result = Network.Common.Variables.Response<Network.Common.ResponseAdvertisingSetData>(request.response.Text);
				
				// A missing cookie or an unparsable body returns silently. The loading UI has
				// already been hidden at this point.
				if(Network.Common.Variables.GetCookie(request.response) == false || result == null)
				{
					return;
				}
				
				Network.Common.Variables.url = result.url;
				Network.Common.Variables.code = result.code;
				
				if(result.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && result.code.rdb == 0)
				{
					Network.Common.RequestResult.advertisingSet = result.data;
					
					if(Network.Common.RequestResult.advertisingSet.is_success)
					{
						GLS.Inst.ADSMgr.Show("rewardedVideo");
					}
				}
				else
				{
					// The update-store and session-refresh codes each show an alert with their own
					// handler. Every non-success code also reaches the debug alert below.
					if(result.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && result.code.rdb == 0)
					{
						GameDataManager.instance.UpdateCashInit();
						
						AlertPopup utPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						utPopup.SetMessageText(Localization.Get("updateGoogle"),Localization.Get("update"));
						utPopup.SetDelegate(new AlertPopup.AlertPopupDelegate (GameDataManager.instance.UpdatePopupCallBack));
					}
					else if(result.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && result.code.rdb == 0)
					{
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						popup.SetMessageText(Localization.Get("sessionUpdate"),Localization.Get("ok"));
						popup.SetDelegate(new AlertPopup.AlertPopupDelegate (GameDataManager.instance.SessionPopupCallBack));
					}
					
					GLS.Inst.DebugAlertPopup(Network.Define.ADVERTISING_SET + " / rdb code " + result.code.rdb + " / logic code " + result.code.logic);
				}
			}
			catch(System.Exception err)
			{
				GLS.Inst.DebugLogError(Network.Define.ADVERTISING_SET + " / " + err.Message);
			}
		}
	}
	
	/// <summary>
	/// Applies the free-recharge result from the server. On success, the server's goods replace the
	/// local balances, and the popup shows the difference in beans.
	/// </summary>
	void ReChargeCallBack(UnityHTTP.Request request)
	{		
		GLS.Inst.LoadingUI.Show(false);
		
		GLS.Inst.DebugLog("ReChargeCallBack");
		
		// A failed transport records the SHOP_RECHARGE metadata entry. It grants nothing and
		// leaves the cooldown as it was.
		if(request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("ReChargeCallBack Error");
			
			StageDataManager.instance.AddMetaDataSettingTable(Network.Define.SHOP_RECHARGE);
		}
		else
		{
			try
			{
				Network.Common.ShopBuy result = Network.Common.Variables.Response<Network.Common.ShopBuy>(request.response.Text);
				
				if(Network.Common.Variables.GetCookie(request.response) == false || result == null)
				{
					return;
				}
				
				Network.Common.RequestResult.goods = result.data.goods;
				
				Network.Common.Variables.url = result.url;
				Network.Common.Variables.code = result.code;
				
				// Only a logic and rdb code of 0 restarts the 1200-second cooldown and clears the
				// free-grant flag.
				if(result.code.logic == 0 && result.code.rdb == 0)
				{
					GameDataManager.instance._coffeeBeanTime = 1200f;
					GameDataManager.instance.m_bFreeCoinGet = false;
					
					// The shown amount is the server balance minus the local balance from before.
					// For example, with 500 beans locally and 1500 from the server, the popup
					// shows 1000.
					int localCoffeeBean = GameDataManager.instance._nowCoffeeBean;

					GameDataManager.instance._nowCoffeeBean = int.Parse(Network.Common.RequestResult.goods.coffee_bean);

					localCoffeeBean = GameDataManager.instance._nowCoffeeBean - localCoffeeBean;
		
					// Cash is the sum of the server's iap_gold and reward_gold. The three item
					// counts fill _nowItem slots 0 to 2 in the order wild card, unlock
					// foundations, undo.
					GameDataManager.instance._nowCash = int.Parse(Network.Common.RequestResult.goods.iap_gold) + int.Parse(Network.Common.RequestResult.goods.reward_gold);
					
					GameDataManager.instance._nowItem[0] = int.Parse(Network.Common.RequestResult.goods.wild_card_count);
					GameDataManager.instance._nowItem[1] = int.Parse(Network.Common.RequestResult.goods.unlock_foundations_count);
					GameDataManager.instance._nowItem[2] = int.Parse(Network.Common.RequestResult.goods.undo_count);
					
					GameDataManager.instance.FileGameDataSave();

					Network.Common.RequestResult.goods = null;

					// The local recharge history is cleared only after the server has accepted the
					// recharge.
					if(StageDataManager.instance.m_ListReChargeSettingTable.reCharge != null)
					{
						StageDataManager.instance.ClearReChargeSettingTable();
					}

					GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_reward", "커피콩광고 보상습득", 1);

					GameDataManager.instance.m_nItemResultIndex = 99;
					ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
					popup.SetItemData (10, localCoffeeBean);
				}
				else
				{
					// The -99999999 code resets cash and asks for an update. The 12 code and any
					// other code add a SHOP_RECHARGE metadata entry, and the 12 code also shows
					// the session alert.
					if(result.code.logic == -99999999 && result.code.rdb == 0)
					{
						GameDataManager.instance.UpdateCashInit();
						
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						popup.SetMessageText(Localization.Get("updateGoogle"),Localization.Get("update"));
						popup.SetDelegate(new AlertPopup.AlertPopupDelegate(GameDataManager.instance.UpdatePopupCallBack));
					}
					else if(result.code.logic == 12 && result.code.rdb == 0)
					{
						StageDataManager.instance.AddMetaDataSettingTable(Network.Define.SHOP_RECHARGE);
						
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						popup.SetMessageText(Localization.Get("sessionUpdate"),Localization.Get("ok"));
						popup.SetDelegate(new AlertPopup.AlertPopupDelegate(GameDataManager.instance.SessionPopupCallBack));
					}
					else
					{
						StageDataManager.instance.AddMetaDataSettingTable(Network.Define.SHOP_RECHARGE);
					}
					
					GLS.Inst.DebugAlertPopup(Network.Define.SHOP_RECHARGE + " / rdb code " + result.code.rdb + " / logic code " + result.code.logic);
				}
			}
			catch(System.Exception err)
			{
				GLS.Inst.DebugLogError(Network.Define.SHOP_RECHARGE + " / " + err.Message);
			}
		}
	}

	/// <summary>
	/// Applies the result of the rating-reward purchase that UpdatePopup started.
	/// </summary>
	void ShopBuyCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("ShopBuyCallBack");
		
		GLS.Inst.LoadingUI.Show(false);

		// On a transport error or delay, the rating reward is still granted locally in the same
		// way as the offline branch in UpdatePopup, and both rating flags are set.
		if(request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("ShopBuyCallBack Error");
			
			GLS.Inst.ConfigData.GOOGLEPLAYRate = true;
			
			GLS.Inst.ConfigData.GOOGLEPLAYRateReward = true;
			
			GameDataManager.instance._nowCoffeeBean += m_nRateProduct;
			
			GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, StageSceneSound.collect_gold);
			
			ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
			popup.SetItemData (0, m_nRateProduct);
			
			GameDataManager.instance.m_nItemResultIndex = 0;
			GameDataManager.instance.m_bStageReadyReplay = true;
		}
		else
		{
			try
			{
				Network.Common.ShopBuy result = Network.Common.Variables.Response<Network.Common.ShopBuy>(request.response.Text);
				
				if(Network.Common.Variables.GetCookie(request.response) == false || result == null)
				{
					return;
				}
				
				// The goods are stored in the login session data, unlike ReChargeCallBack, which
				// stores them in RequestResult.
				Network.Common.GameNetworkData.loginData.sessionData.goods = result.data.goods;
		
				Network.Common.Variables.url = result.url;
				Network.Common.Variables.code = result.code;
				
				// On success, cash and beans come from the server. The analytics event logs the
				// bean difference, while the result popup shows m_nRateProduct.
				if(result.code.logic == 0 && result.code.rdb == 0)
				{
					GameDataManager.instance._nowCash = int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.iap_gold) + int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.reward_gold);
					
					int localCoffeeBean = GameDataManager.instance._nowCoffeeBean;
					GameDataManager.instance._nowCoffeeBean = int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.coffee_bean);
					localCoffeeBean = GameDataManager.instance._nowCoffeeBean - localCoffeeBean;

					GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_income", "커피콩_구매습득", localCoffeeBean);
					
					GLS.Inst.ConfigData.GOOGLEPLAYRate = true;

					GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, StageSceneSound.collect_gold);
					
					ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
					popup.SetItemData (0, m_nRateProduct);

					GameDataManager.instance.m_nItemResultIndex = 0;
					GameDataManager.instance.m_bStageReadyReplay = true;
				}
				else
				{
					// Same handling as the other callbacks: the -99999999 code resets cash and
					// asks for an update, and the 12 code shows the session alert.
					if(result.code.logic == -99999999 && result.code.rdb == 0)
					{
						GameDataManager.instance.UpdateCashInit();
						
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						popup.SetMessageText(Localization.Get("updateGoogle"),Localization.Get("update"));
						popup.SetDelegate(new AlertPopup.AlertPopupDelegate(GameDataManager.instance.UpdatePopupCallBack));
					}
					else if(result.code.logic == 12 && result.code.rdb == 0)
					{
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						popup.SetMessageText(Localization.Get("sessionUpdate"),Localization.Get("ok"));
						popup.SetDelegate(new AlertPopup.AlertPopupDelegate(GameDataManager.instance.SessionPopupCallBack));
					}
					
					GLS.Inst.DebugAlertPopup(Network.Define.SHOP_BUY + " / rdb code " + result.code.rdb + " / logic code " + result.code.logic);
				}
			}
			catch(System.Exception err)
			{
				GLS.Inst.DebugLogError(Network.Define.SHOP_BUY + " / " + err.Message);
			}
		}
	}

	/// <summary>
	/// Without an active session, login is requested with the public_profile, email and
	/// user_friends read permissions and continues in LoginCallBack. With a session, it goes
	/// straight to the friend query.
	/// </summary>
	void Login()
	{
		if (!FB.IsLoggedIn) {
			List<string> perms = new List<string>();
			perms.Add("public_profile");
			perms.Add("email");
			perms.Add("user_friends");
			FB.LogInWithReadPermissions (perms, LoginCallBack);
		}
		else {
			GLS.Inst.LoadingUI.Show(true);
			FB.API("me/friends", HttpMethod.GET, FriendCallback, null);
		}
	}

	/// <summary>
	/// After a successful login, the scene's UI is rebuilt before friends are queried. A failed
	/// login is only logged, and the loading UI is not shown.
	/// </summary>
	void LoginCallBack (ILoginResult result) 
	{
		if (result.Error == null) {
			m_StageScene.InitUIControls ();
			GLS.Inst.LoadingUI.Show(true);
			FB.API("me/friends", HttpMethod.GET, FriendCallback, null);
		} 
		else {
			Debug.Log ("Error during login : " + result.Error);
		}
	}

	/// <summary>
	/// Rebuilds GameData's friend list from the "data" array of the friend query. The friend popup
	/// opens either at once when there are no friends, or after the last picture request completes.
	/// </summary>
	void FriendCallback(IGraphResult result)
	{
		if (result.Error == null) {

			var dict = result.ResultDictionary;
			var dataDict = (List<object>)dict["data"];

			GameData.Instance.mFriends.Clear();

			// Both counters must be set before any picture request, because CreateFriend compares
			// them in each callback.
			pictureCount = 0;
			friendCount = dataDict.Count;
			if(friendCount > 0)
			{
				foreach (var kv in dataDict)
				{
					var raw = (Dictionary<string, object>)kv;
					
					CreateFriend(raw["name"].ToString(), raw["id"].ToString());
					
				}
			}
			else
			{
				// With no friends there are no picture requests to wait for, so the popup opens
				// here directly.
				FriendPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Friend) as FriendPopup;
				popup.SetPopupIndex(1);
			}
		} 
		else {
			GLS.Inst.LoadingUI.Show(false);
			Debug.Log ("Error during friends : " + result.Error);
		}
	}

	/// <summary>
	/// Requests a 100×100 picture and adds the friend only when that request returns. A friend
	/// whose request never returns is never added.
	/// </summary>
	void CreateFriend(string name, string id)
	{
		FB.API(id + "/picture?width=100&height=100", HttpMethod.GET, delegate (IGraphResult iresult) {

			DataFormFriend format = new DataFormFriend();
	
			// sortNo follows the order in which responses complete, not the order of the friend
			// list.
			format.sortNo = pictureCount;
			format.id = id;
			format.nickName = name;
			format.profileImg = iresult.Texture;
			GameData.Instance.mFriends.Add( format );
			pictureCount++;

			// Only the response that brings pictureCount up to friendCount opens the friend popup.
			if(pictureCount >= friendCount)
			{	
				FriendPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.Friend) as FriendPopup;
				popup.SetPopupIndex (1);
			} 
			
			
		});
	}
}
