/*
 * Presents one purchasable shop row and pays for it from the in-game balance in
 * GameDataManager._nowCoffeeBean. SetShopData saves the ShopData and renders price, quantity and
 * tag. Start registers the buy button, whose click parses the price from name and checks it
 * against the balance, then either requests SHOP_BUY or exchanges the base popup for the cash
 * popup. ShopBuyCallBack retries failures, and on success moves the server's goods into the
 * balance and _nowItem[0], logs analytics and opens the result popup. The handler reads _item, so
 * SetShopData is required before any click.
 */
using UnityEngine;

public class WildCardList : MonoBehaviour
{
    /// <summary>
    /// Entry saved by SetShopData; the click handler and ShopBuyCallBack rely on it and throw a
    /// null reference when it is unset.
    /// </summary>
    ShopData _item;
    public ShopData item { get { return _item; } }

    public GameObject buyObj;
    public UILabel titleLabel;
    public UILabel infoLabel;
    public UILabel tagLabel;
    public UISprite tagSprite;

	/// <summary>
	/// Unity calls Start once before the first Update, so no click handler exists until then.
	/// </summary>
	void Start()
	{
		InitHUD();
	}

    public void SetShopData(ShopData data)
    {
        _item = data;

        // name is the price written as an integer string. "###,##0" inserts thousands separators
        // with at least one digit, so "300" stays "300" and "12000" becomes "12,000". A
        // non-numeric name throws FormatException.
        titleLabel.text = int.Parse(_item.name).ToString("###,##0") + " " + Localization.Get("goldTitle");

        // The title is red when the price is above the balance and gold otherwise. It is coloured
        // only when the entry is set, not when the balance changes afterwards.
        if(GameDataManager.instance._nowCoffeeBean < int.Parse(_item.name))
        {
            titleLabel.color = new Color(235f/255f, 68f/255f, 80f/255f, 255f/255f);
        }
        else
        {
            titleLabel.color = new Color(255f/255f, 202f/255f, 39f/255f, 255f/255f);
        }

        infoLabel.text = "x " + _item.product.ToString("###,##0");

		// Tag 0 hides the sprite, tags 1 to 3 set a sprite name, and tag 99 blanks the label. Any
		// other value leaves both alone.
		if(_item.tag == 0)
		{
			tagSprite.enabled = false;
		}
		else if(_item.tag == 1)
		{
			tagSprite.spriteName = "tag_best"; 
		}
		else if(_item.tag == 2)
		{
			tagSprite.spriteName = "tag_hot"; 
		}
        else if(_item.tag == 3)
        {
			tagSprite.spriteName = "tag_limited"; 
        }
		else if(_item.tag == 99)
		{
		    tagLabel.text = string.Empty;
		    tagLabel.color = new Color(1f, 1f, 1f, 1f);
		}
    }

	void InitHUD()
	{
		// onClick is overwritten, so only this handler stays on buyObj. The balance is checked
		// again at click time since it may differ from when the row was drawn.
		UIEventListener.Get(buyObj).onClick = delegate(GameObject sender)
		{
            int a = int.Parse(_item.name);

            if(GameDataManager.instance._nowCoffeeBean >= a)
            {
                // One analytics event is sent per sortNo from 1 to 5; other sortNo values skip the
                // event and still buy.
                if (_item.sortNo == 1)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_try_1", "Wild Card_구매시도_3", 1);
				}
				else if (_item.sortNo == 2)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_try_2", "Wild Card_구매시도_9", 1);
				}
				else if (_item.sortNo == 3)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_try_3", "Wild Card_구매시도_15", 1);
				}
				else if (_item.sortNo == 4)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_try_4", "Wild Card_구매시도_30", 1);
				}
				else if (_item.sortNo == 5)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_try_5", "Wild Card_구매시도_300", 1);
				}

                // The overlay stays shown until ShopBuyCallBack hides it.
                GLS.Inst.LoadingUI.Show(true);

                // ServerUrl is shared by the network manager, so it must be set right before this
                // request.
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;

                // index and product are converted from the entry's integers to strings for the
                // request.
                Network.Common.CShop b = new Network.Common.CShop();
                b.index = _item.index.ToString();
                b.product = _item.product.ToString();

                GLS.Inst.NetworkMgr.ShopBuy(b, ShopBuyCallBack);
            }
            else
            {
                // Insufficient balance closes the base popup and opens the cash popup; the
                // returned reference goes unused.
                GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);

                CashPopUp popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Cash) as CashPopUp;
            }
		};
    }




	/// <summary>
	/// Receives the SHOP_BUY response. Error and Delay bump the shared net_count and resend the
	/// identical request with this method as callback. Starting at 0, failures one and two retry,
	/// and the third resets the count and shows the couponError alert. Other states parse the body,
	/// and the result codes select success, update prompt, session prompt or generic failure.
	/// </summary>
	void ShopBuyCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("ShopBuyCallBack");

		// Hiding the overlay first means every branch starts without it; only a retry shows it
		// again.
		GLS.Inst.LoadingUI.Show(false);

		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("ShopBuyCallBack Error");
			Network.Common.Variables.net_count += 1;
			if (Network.Common.Variables.net_count > 2)
			{
				Network.Common.Variables.net_count = 0;
				GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);

				AlertPopup netPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
				netPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
				return;
			}

			GLS.Inst.LoadingUI.Show(true);

			GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;

			Network.Common.CShop b = new Network.Common.CShop();
			b.index = _item.index.ToString();
			b.product = _item.product.ToString();

			GLS.Inst.NetworkMgr.ShopBuy(b, ShopBuyCallBack);
			return;
		}

		try
		{
			Network.Common.ShopBuy request_data = Network.Common.Variables.Response<Network.Common.ShopBuy>(request.response.Text);
			// 암호화를 풀어서, 문자열 형태의 웹서버 응답을 우리가 정의한 클래스, 형태로 변환시킴

			if (!Network.Common.Variables.GetCookie(request.response) || request_data == null)
			{
				// If the cookie check fails or nothing was parsed, the method exits silently with
				// the overlay hidden and the base popup still open.
				return;
			}

			// Goods, url and code are written before the codes are examined, so they change even
			// on a failure code.
			Network.Common.GameNetworkData.loginData.sessionData.goods = request_data.data.goods;
			Network.Common.Variables.url = request_data.url;
			Network.Common.Variables.code = request_data.code;

			// Success needs logic and rdb both equal to 0.
			if (request_data.code.logic == 0 && request_data.code.rdb == 0)
			{
                if (_item.sortNo == 1)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_purchase_1", "Wild Card_구매_3", 1);
				}
				else if (_item.sortNo == 2)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_purchase_2", "Wild Card_구매_9", 1);
				}
				else if (_item.sortNo == 3)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_purchase_3", "Wild Card_구매_15", 1);
				}
				else if (_item.sortNo == 4)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_purchase_4", "Wild Card_구매_30", 1);
				}
				else if (_item.sortNo == 5)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_purchase_5", "Wild Card_구매_300", 1);
				}

                // Spent amount equals the previous balance minus the server's new balance, so 300
                // before and 285 after logs 15.
                int beforeCash = GameDataManager.instance._nowCoffeeBean;

                GameDataManager.instance._nowCoffeeBean = int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.coffee_bean);

                beforeCash = beforeCash - GameDataManager.instance._nowCoffeeBean;

                GoogleAnalyticsManager.instance.SetLogEvent("Log", "cash_spend", "캐시_소모", beforeCash);



                // Slot 0 of _nowItem is set from goods.wild_card_count, and the logged gain is new
                // minus old, so 1 becoming 4 logs 3.
                int before = GameDataManager.instance._nowItem[0];
                GameDataManager.instance._nowItem[0] = int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.wild_card_count);

                before = GameDataManager.instance._nowItem[0] - before;

                GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_income", "Wild Card 구매습득", before);





                // The base popup is closed before the result popup; SetItemData is given 1 here
                // while the count sits in slot 0.
                GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);

                ItemBuyResultPopup itemResultPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
				itemResultPopup.SetItemData(1, _item.product);

				// These shared flags are left in GameDataManager for later code; this row never
				// reads them back.
				GameDataManager.instance.m_nItemResultIndex = 1;
				GameDataManager.instance.m_bStageReadyReplay = true;

			}
			else
			{
				GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
				// Logic -99999999 with rdb 0 runs UpdateCashInit and shows an update prompt that
				// calls UpdatePopupCallBack.
				if (request_data.code.logic == -99999999 && request_data.code.rdb == 0)
				{
					GameDataManager.instance.UpdateCashInit();

					AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
					popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}
				else if (request_data.code.logic == 12 && request_data.code.rdb == 0)
				{
					// Logic 12 with rdb 0 shows the sessionUpdate alert hooked to
					// SessionPopupCallBack.
					AlertPopup sessionPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					sessionPopup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
					sessionPopup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}
				else
				{
					// All other codes show shopFail and play the error sound.
					AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					popup.SetMessageText(Localization.Get("shopFail"), Localization.Get("ok"));

					GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.error_popup);

				}

				// Executes for every non-success code, after the alert has been opened.
				GLS.Inst.DebugAlertPopup(Network.Define.SHOP_BUY + " / rdb code " + request_data.code.rdb + " / logic code " + request_data.code.logic);
			}
		}
		catch (System.Exception e)
		{
			// Any exception while decoding or applying the response, such as int.Parse on a goods
			// field, closes the base popup and logs the message; no alert appears.
			GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
			GLS.Inst.DebugLogError(Network.Define.SHOP_BUY + " / " + e.Message);
		}
	}

	/// <summary>
	/// Empty per-frame hook; the row's behaviour is driven entirely by events and callbacks.
	/// </summary>
	void Update()
	{
	}
}
