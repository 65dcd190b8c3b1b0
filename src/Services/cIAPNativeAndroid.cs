using Network.Common;

/// <summary>
/// In-app purchases through the Google Play store. A paid purchase is credited by the server
/// (ShopIap with the order id and purchase token) for the cash row kept in
/// GameDataManager._item, and consumed at the store only after the server took it; an unpaid or
/// failed purchase only hides the loading overlay and tells the player.
/// </summary>
public class cIAPNativeAndroid : cIAPNativeBase
{
	/// <summary>
	/// The store's ids of the cash packs in sortNo order, the same ids CashList buys with.
	/// </summary>
	private static readonly string[] PRODUCT_IDS = { "soli_energy_01", "soli_energy_02", "soli_energy_03", "soli_energy_04", "soli_energy_05" };

	private bool m_bCheckPermissions = false;

	private string m_OrderId;
	private string m_AuthKey;

	public override void IABInit()
	{
		StoreStandIn.Connect();
		IABStart();
	}

	public override void IABStart()
	{
		// CashPopUp shows these prices; without them it falls back to the shop table's price.
		RequestResult.productDetail = Variables.Response<ProductDetail>(GetProductDetail());
	}

	public override void ItemQueryInventory()
	{
		StoreStandIn.QueryInventory(OnStoreResult);
	}

	public override void Buy(string productId)
	{
		StoreStandIn.Buy(productId, OnStoreResult);
	}

	/// <summary>
	/// The store answers through the IABManager object, as the native plug-in does.
	/// </summary>
	private void OnStoreResult(string resultJson)
	{
		GLS.Inst.IABMgr.onItemPurchaseFinished(resultJson);
	}

	public override void onItemPurchaseFinished(string resultJson)
	{
		JSONObject resultObject = new JSONObject(resultJson, -2, false, false);

		int resultValue = int.Parse(resultObject.GetField("resultCode").ToString());
		GLS.Inst.DebugLog("onItemPurchaseFinished resultCode = " + resultValue + " / " + resultObject.GetField("resultMsg").ToString());

		// 0 is a paid purchase; anything else (cancelled, unavailable, error) credits nothing.
		if (resultValue != 0)
		{
			GLS.Inst.LoadingUI.Show(false);

			AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
			alert.SetMessageText(Localization.Get("shopFail"), Localization.Get("ok"));
			GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.error_popup);
			return;
		}

		m_OrderId = resultObject.GetField("orderId").str;
		m_AuthKey = resultObject.GetField("purchaseToken").str;
		SendShopIap();
	}

	private void SendShopIap()
	{
		GLS.Inst.LoadingUI.Show(true);
		GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_IAP;
		GLS.Inst.NetworkMgr.ShopIap(m_OrderId, m_AuthKey, GameDataManager.instance._item.index, ShopIapCallBack);
	}

	/// <summary>
	/// The server's answer to a paid purchase: errors and delays are sent again, as the purchase is
	/// paid; the third straight failure shows an alert and leaves the purchase at the store.
	/// </summary>
	private void ShopIapCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("ShopIapCallBack");
		GLS.Inst.LoadingUI.Show(false);

		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("ShopIapCallBack Error");
			Variables.net_count++;
			if (Variables.net_count > 2)
			{
				Variables.net_count = 0;
				AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
				alert.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
			}
			else
			{
				SendShopIap();
			}
			return;
		}

		try
		{
			ShopBuy shopIapData = Variables.Response<ShopBuy>(request.response.Text);
			if (!Variables.GetCookie(request.response) || shopIapData == null)
				return;
			Variables.url = shopIapData.url;
			Variables.code = shopIapData.code;

			if (shopIapData.code.logic == 0 && shopIapData.code.rdb == 0)
			{
				RequestResult.goods = shopIapData.data.goods;

				int nowCash = GameDataManager.instance._nowCash;
				GameDataManager.instance.GoodsSetting(RequestResult.goods);
				GameDataManager.instance.FileGameDataSave();
				RequestResult.goods = null;

				// Credited: the store may forget the purchase now.
				StoreStandIn.Consume(m_AuthKey);

				GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
				CashBuyResultPopup resultPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CashBuyResult) as CashBuyResultPopup;
				resultPopup.SetCashData(GameDataManager.instance._item.sortNo, GameDataManager.instance._nowCash - nowCash);
				GameDataManager.instance.m_nItemResultIndex = 0;
			}
			else
			{
				if (shopIapData.code.logic == -99999999 && shopIapData.code.rdb == 0)
				{
					GameDataManager.instance.UpdateCashInit();
					AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					alert.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
					alert.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}
				else if (shopIapData.code.logic == 12 && shopIapData.code.rdb == 0)
				{
					AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					alert.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
					alert.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}
				else
				{
					AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					alert.SetMessageText(Localization.Get("shopFail"), Localization.Get("ok"));
				}

				GLS.Inst.DebugAlertPopup(Network.Define.SHOP_IAP + " / rdb code " + shopIapData.code.rdb + " / logic code " + shopIapData.code.logic);
			}
		}
		catch (System.Exception e)
		{
			GLS.Inst.DebugLogError(Network.Define.SHOP_IAP + " / " + e.Message);
		}
	}

	public override bool GetCheckPermissionsStart()
	{
		m_bCheckPermissions = StoreStandIn.CheckPermissions();
		return true;
	}

	public override bool GetCheckPermissionsComplete()
	{
		return m_bCheckPermissions;
	}

	public override string GetProductDetail()
	{
		return StoreStandIn.GetProductDetails(PRODUCT_IDS);
	}
}
