/*
 * Shows one purchasable shop row and buys it with the in-game balance held in
 * GameDataManager._nowCoffeeBean. SetShopData stores the ShopData and paints price, quantity and
 * tag. Start wires the buy button, whose click compares the price parsed from name with the
 * balance, then either sends a SHOP_BUY request or swaps the base popup for the cash popup.
 * ShopBuyCallBack retries failed requests, then applies the server's goods to the balance and
 * _nowItem[2], logs analytics and opens the result popup. The click handler reads _item, so
 * SetShopData must run before the first click.
 */
using UnityEngine;

public class UndoList : MonoBehaviour
{
    /// <summary>
    /// Entry last passed to SetShopData; the click handler and ShopBuyCallBack both read it and
    /// throw a null reference if none was set.
    /// </summary>
    ShopData _item;
    public ShopData item { get { return _item; } }

    public GameObject buyObj;
    public UILabel titleLabel;
    public UILabel infoLabel;
    public UILabel tagLabel;
    public UISprite tagSprite;

	/// <summary>
	/// Unity calls Start once before the first Update, so the buy button has no handler until then.
	/// </summary>
	void Start()
	{
		InitHUD();
	}

    public void SetShopData(ShopData data)
    {
        _item = data;

        // name holds the price as an integer string. "###,##0" groups thousands and keeps at least
        // one digit, so "1500" shows as "1,500" and "0" as "0". A non-numeric name throws
        // FormatException.
        titleLabel.text = int.Parse(_item.name).ToString("###,##0") + " " + Localization.Get("goldTitle");

        // A price above the balance paints the title red, and an equal or lower price paints it
        // gold. The colour is set only when an entry is assigned, not when the balance later
        // changes.
        if(GameDataManager.instance._nowCoffeeBean < int.Parse(_item.name))
        {
            titleLabel.color = new Color(235f/255f, 68f/255f, 80f/255f, 255f/255f);
        }
        else
        {
            titleLabel.color = new Color(255f/255f, 202f/255f, 39f/255f, 255f/255f);
        }

        infoLabel.text = "x " + _item.product.ToString("###,##0");

        // Tag 0 hides the sprite, tags 1 to 3 pick a sprite name, and tag 99 clears the label
        // text. Any other value leaves sprite and label untouched.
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
		// Assigning onClick replaces any earlier handler on buyObj. The balance is checked again
		// here because it may have changed since the row was painted.
		UIEventListener.Get(buyObj).onClick = delegate(GameObject sender)
		{
            int a = int.Parse(_item.name);

            if(GameDataManager.instance._nowCoffeeBean >= a)
            {


                // Sends one analytics event for each sortNo from 1 to 5; any other sortNo sends no
                // try event but still buys.
                if (_item.sortNo == 1)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_try_1", "Undo_구매시도_3", 1);
				}
				else if (_item.sortNo == 2)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_try_2", "Undo_구매시도_9", 1);
				}
				else if (_item.sortNo == 3)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_try_3", "Undo_구매시도_15", 1);
				}
				else if (_item.sortNo == 4)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_try_4", "Undo_구매시도_30", 1);
				}
				else if (_item.sortNo == 5)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_try_5", "Undo_구매시도_300", 1);
				}

                // The loading overlay stays up until ShopBuyCallBack hides it.
                GLS.Inst.LoadingUI.Show(true);

                // ServerUrl is shared manager state, so it is set right before each request.
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;

                // index and product are sent as strings built from the entry's integer fields.
                Network.Common.CShop b = new Network.Common.CShop();
                b.index = _item.index.ToString();
                b.product = _item.product.ToString();

                GLS.Inst.NetworkMgr.ShopBuy(b, ShopBuyCallBack);
            }
            else
            {
                // When the balance is too low, the base popup closes and the cash popup opens; the
                // returned reference is not used afterwards.
                GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);

                CashPopUp popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Cash) as CashPopUp;
            }
		};
    }

	/// <summary>
	/// Handles the SHOP_BUY response. Error and Delay increment the shared net_count and resend the
	/// same request with this method as the callback. Starting from 0, the first and second
	/// failures retry, and the third resets the count and shows the couponError alert. Any other
	/// state parses the body, and the result codes choose between success, the update prompt, the
	/// session prompt and a generic failure.
	/// </summary>
	void ShopBuyCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("ShopBuyCallBack");

		// The overlay is hidden first so every branch starts without it; the retry path shows it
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
				// A missing cookie or an unparsed body ends here silently, with the overlay
				// already hidden and the base popup still open.
				return;
			}

			// Goods, url and code are stored before the codes are checked, so they are replaced on
			// failure codes too.
			Network.Common.GameNetworkData.loginData.sessionData.goods = request_data.data.goods;
			Network.Common.Variables.url = request_data.url;
			Network.Common.Variables.code = request_data.code;

			// Success requires both logic and rdb to be 0.
			if (request_data.code.logic == 0 && request_data.code.rdb == 0)
			{

                if (_item.sortNo == 1)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_purchase_1", "Undo_구매_3", 1);
				}
				else if (_item.sortNo == 2)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_purchase_2", "Undo_구매_9", 1);
				}
				else if (_item.sortNo == 3)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_purchase_3", "Undo_구매_15", 1);
				}
				else if (_item.sortNo == 4)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_purchase_4", "Undo_구매_30", 1);
				}
				else if (_item.sortNo == 5)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_purchase_5", "Undo_구매_300", 1);
				}

                // Spend is the old balance minus the server's new one, so 500 before and 470 after
                // logs 30.
                int beforeCash = GameDataManager.instance._nowCoffeeBean;

                GameDataManager.instance._nowCoffeeBean = int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.coffee_bean);

                beforeCash = beforeCash - GameDataManager.instance._nowCoffeeBean;

                GoogleAnalyticsManager.instance.SetLogEvent("Log", "cash_spend", "캐시_소모", beforeCash);


                // Slot 2 of _nowItem takes goods.undo_count, and the logged gain is new minus old,
                // so 4 becoming 7 logs 3.
                int before = GameDataManager.instance._nowItem[2];
                GameDataManager.instance._nowItem[2] = int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.undo_count);

                before = GameDataManager.instance._nowItem[2] - before;

                GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_income", "Undo 구매습득", before);



                // The base popup closes before the result popup opens; SetItemData receives 3 for
                // this item while the count uses slot 2.
                GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);

                ItemBuyResultPopup itemResultPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
				itemResultPopup.SetItemData(3, _item.product);

				// These shared flags are left in GameDataManager for later code; this row never
				// reads them.
				GameDataManager.instance.m_nItemResultIndex = 3;
				GameDataManager.instance.m_bStageReadyReplay = true;

			}
			else
			{
				GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
				// Logic -99999999 with rdb 0 calls UpdateCashInit and shows an update prompt whose
				// button runs UpdatePopupCallBack.
				if (request_data.code.logic == -99999999 && request_data.code.rdb == 0)
				{
					GameDataManager.instance.UpdateCashInit();

					AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
					popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}
				else if (request_data.code.logic == 12 && request_data.code.rdb == 0)
				{
					// Logic 12 with rdb 0 shows the sessionUpdate alert, wired to
					// SessionPopupCallBack.
					AlertPopup sessionPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					sessionPopup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
					sessionPopup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}
				else
				{
					// Any other code shows shopFail and plays the error sound.
					AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					popup.SetMessageText(Localization.Get("shopFail"), Localization.Get("ok"));

					GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.error_popup);

				}

				// Runs for every non-success code, after whichever alert was shown.
				GLS.Inst.DebugAlertPopup(Network.Define.SHOP_BUY + " / rdb code " + request_data.code.rdb + " / logic code " + request_data.code.logic);
			}
		}
		catch (System.Exception e)
		{
			// Any exception while parsing or applying the response, such as int.Parse on a goods
			// field, closes the base popup and logs the message. No alert is shown, and the
			// overlay is already hidden.
			GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
			GLS.Inst.DebugLogError(Network.Define.SHOP_BUY + " / " + e.Message);
		}
	}

	/// <summary>
	/// Empty per-frame hook; all work happens in SetShopData, the click handler and the network
	/// callback.
	/// </summary>
	void Update()
	{
	}
}
