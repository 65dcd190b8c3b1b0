/*
 * Shows one row of the coffee-bean shop and handles its click. Row index 0 is an ad reward:
 * SetShopData draws it enabled or greyed, and do_buy either shows a chapter-unlock message or asks
 * the server to record an ad view, with the rewarded video played once SetAdvertisingCallBack
 * reports success. Other rows are bought with cash, their price held in name as an integer string:
 * do_buy sends a shop-buy request, and ShopBuyCallBack refreshes cash and beans from the server
 * goods and shows the result popup. Both callbacks handle the update-required code -99999999 and
 * the session code 12 the same way.
 */
using UnityEngine;
using Network.Common;

public class CoffeeBeansList : MonoBehaviour {
    /// <summary>
    /// Set by SetShopData; do_buy uses its chapter unlock manager for the locked-ad message.
    /// </summary>
    public StageScene m_StageScene;
    private ShopData _item;
    public GameObject buyObj;
    public UILabel titleLabel;
    public UILabel infoLabel;
    public UILabel tagLabel;
    public UISprite tagSprite;
    public UISprite coffeeSprite;
    /// <summary>
    /// Product count copied when a purchase request is sent, then shown in the result popup by
    /// ShopBuyCallBack.
    /// </summary>
    private int resultProduct = 0;

    public ShopData item
    {
        get { return _item; }
    }

    void Start()
    {
        InitHUD();
    }

    public void SetShopData(ShopData data, StageScene stageScene)
    {
        m_StageScene = stageScene;
        _item = data;
        if (_item.index == 0)
        {
            // The ad row is greyed while chapter 0 is open and _openStage[0] is below 3; do_buy
            // checks the same condition and shows a message instead of an ad.
            if (GameDataManager.instance._openChapter[0] == true && GameDataManager.instance._openStage[0] < 3)
            {
                // The title moves to y 0 because the info label below it is emptied for the ad
                // row.
                titleLabel.gameObject.transform.localPosition = new Vector3(titleLabel.gameObject.transform.localPosition.x, 0f, titleLabel.gameObject.transform.localPosition.z);
                titleLabel.text = Localization.Get("watchAd");
                titleLabel.color = new Color(36f / 255f, 37f / 255f, 43f / 255f);
                infoLabel.text = string.Empty;
                tagSprite.spriteName = "coffee_beans_button_AD_disable";
                tagSprite.MakePixelPerfect();
                // The tag sprite is shown only for items whose ad flag is set, in every branch.
                this.tagSprite.enabled = _item.ad;
                coffeeSprite.spriteName = "pop_up_Energybean_disable";
                coffeeSprite.MakePixelPerfect();
            }
            else
            {
                titleLabel.gameObject.transform.localPosition = new Vector3(titleLabel.gameObject.transform.localPosition.x, 0f, titleLabel.gameObject.transform.localPosition.z);
                titleLabel.text = Localization.Get("watchAd");
                titleLabel.color = new Color(1f, 202f / 255f, 39f / 255f);
                infoLabel.text = string.Empty;
                tagSprite.spriteName = "coffee_beans_button_AD";
                tagSprite.MakePixelPerfect();
                this.tagSprite.enabled = _item.ad;
                coffeeSprite.spriteName = "pop_up_Energybean";
                coffeeSprite.MakePixelPerfect();
            }
        }
        else
        {
            titleLabel.text = _item.name + " " + Localization.Get("cashDown");
			
			// The name must parse as an integer price, or int.Parse throws. The title turns red
			// when current cash is below the price, e.g. 40 cash against a price of 50, and green
			// at 50 or more.
			if (GameDataManager.instance._nowCash < int.Parse(_item.name))
			{
				titleLabel.color = new Color(235f/255f, 68f/255f, 80f/255f);
			}
			else
			{
				titleLabel.color = new Color(84f/255f, 176f/255f, 116f/255f);
			}
			
            // Shows the bean count, e.g. product 5 gives "x 5".
            infoLabel.text = "x " + _item.product;
            this.tagSprite.enabled = _item.ad;
        }
    }

    private void InitHUD()
    {
        UIEventListener.Get(this.buyObj).onClick = do_buy;
    }

    private void do_buy(GameObject sender)
    {
        // A name of "0" marks the free ad row; any other name is the cash price.
        if (this._item.name == "0")
        {
            if (GameDataManager.instance._openChapter[0] == true && GameDataManager.instance._openStage[0] < 3)
            {
                m_StageScene.m_ChapterUnlockManager.CreateChapterUnlockView(Localization.Get("coffeeWatchAd"));
            }
            else
            {
                // Only a ready ad proceeds: the base popup is closed, the ad type is marked as the
                // coffee-bean reward, and the server is asked to record the view. The video itself
                // plays only from SetAdvertisingCallBack.
                if (GLS.Inst.ADSMgr.IsReady())
                {
                    GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
                    GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_watch", "커피콩광고 시청", 1);

                    GLS.Inst.ADSMgr.m_UnityAdsType = GLConst.E_UNITYADS_TYPE.U_COFFBEAN;
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.ADVERTISING_SET;
                    GLS.Inst.NetworkMgr.SetAdvertising(1, SetAdvertisingCallBack);
                }
                else
                {
                    // With no ad ready, the player sees a notice and the base popup stays open.
                    AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
                    alert.SetMessageText(Localization.Get("adNot"), Localization.Get("ok"));
                }
            }
        }
        else
        {
            // With enough cash the purchase is sent; otherwise the base popup is replaced by the
            // cash popup.
            if (GameDataManager.instance._nowCash >= int.Parse(this._item.name))
            {
                if (this._item.sortNo == 2)
                {
                    GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_try_1", "커피콩_구매시도_1", 1);
                }
                else if (this._item.sortNo == 3)
                {
                    GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_try_2", "커피콩_구매시도_2", 1);
                }

                // The loading overlay stays up until ShopBuyCallBack hides it.
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
                var shopBuyData = new CShop();
                shopBuyData.index = _item.index.ToString();
                shopBuyData.product = _item.product.ToString();
                // Kept in a field because the callback reports the bought amount from here, not
                // from the response.
                resultProduct = _item.product;
                GLS.Inst.NetworkMgr.ShopBuy(shopBuyData, ShopBuyCallBack);
            }
            else
            {            
                GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
                CashPopUp cashPopUp = GLS.Inst.PopupMgr.ShowPopup(PopupType.Cash) as CashPopUp;
            }
        }
    }

    private void ShopBuyCallBack(UnityHTTP.Request request)
    {
        GLS.Inst.DebugLog("ShopBuyCallBack");
        // The overlay is hidden first, so every exit below, including the early return, leaves it
        // off unless a retry shows it again.
        GLS.Inst.LoadingUI.Show(false);
        if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
        {
            GLS.Inst.DebugLog("ShopBuyCallBack Error");
            // net_count is a shared failure counter. Starting from 0, the first and second
            // failures resend the same request; the third resets it to 0, closes the base popup
            // and shows an error alert.
            Variables.net_count++;
            if (Variables.net_count > 2)
            {
                Variables.net_count = 0;
                GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
                AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
                alert.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            }
            else
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
                var shopBuyData = new CShop();
                shopBuyData.index = _item.index.ToString();
                shopBuyData.product = _item.product.ToString();
                resultProduct = _item.product;
                GLS.Inst.NetworkMgr.ShopBuy(shopBuyData, ShopBuyCallBack);
            }
        }
        else
        {
            try
            {
                var shopBuyData = Variables.Response<ShopBuy>(request.response.Text);
                // A failed cookie check or null data ends here quietly, leaving the base popup
                // open.
                if (!Variables.GetCookie(request.response) || shopBuyData == null)
                    return;
                // The server's goods replace the session copy before the codes are checked, so
                // every branch below reads fresh values.
                GameNetworkData.loginData.sessionData.goods = shopBuyData.data.goods;
                Variables.url = shopBuyData.url;
                Variables.code = shopBuyData.code;
                if (shopBuyData.code.logic == 0 && shopBuyData.code.rdb == 0)
                {
                    if (this._item.sortNo == 2)
                    {
                        GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_purchase_1", "커피콩_구매_1", 1);
                    }
                    else if (this._item.sortNo == 3)
                    {
                        GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_purchase_2", "커피콩_구매_2", 1);
                    }

                    // Spent cash is old minus new and gained beans is new minus old, e.g. cash
                    // going from 120 to 100 logs 20 spent, and beans going from 3 to 8 logs 5
                    // gained.
                    var nowCash = GameDataManager.instance._nowCash;
                    GameDataManager.instance._nowCash = int.Parse(GameNetworkData.loginData.sessionData.goods.iap_gold) + int.Parse(GameNetworkData.loginData.sessionData.goods.reward_gold);
                    nowCash -= GameDataManager.instance._nowCash;
                    var nowCoffeeBean = GameDataManager.instance._nowCoffeeBean; ;
                    GameDataManager.instance._nowCoffeeBean = int.Parse(GameNetworkData.loginData.sessionData.goods.coffee_bean);
                    nowCoffeeBean = GameDataManager.instance._nowCoffeeBean - nowCoffeeBean;
                    GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_income", "커피콩_구매습득", nowCoffeeBean);
                    GoogleAnalyticsManager.instance.SetLogEvent("Log", "cash_spend", "캐시_소모", nowCash);
                    GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
                    ItemBuyResultPopup resultPopUp = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
                    resultPopUp.SetItemData(0, resultProduct);
                    GameDataManager.instance.m_nItemResultIndex = 0;
                    GameDataManager.instance.m_bStageReadyReplay = true;
                }
                else
                {
                    // For -99999999, cash state is reset and an update is prompted; for 12, a
                    // session refresh is prompted; any other nonzero code still loads cash and
                    // beans from the returned goods and shows the result popup.
                    if (shopBuyData.code.logic == -99999999 && shopBuyData.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
                        alert.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        alert.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    else if (shopBuyData.code.logic == 12 && shopBuyData.code.rdb == 0)
                    {
                        AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
                        alert.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
                        alert.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
                    }
                    else
                    {
                        GameDataManager.instance._nowCash = int.Parse(GameNetworkData.loginData.sessionData.goods.iap_gold) + int.Parse(GameNetworkData.loginData.sessionData.goods.reward_gold);
                        GameDataManager.instance._nowCoffeeBean = int.Parse(GameNetworkData.loginData.sessionData.goods.coffee_bean);
                        GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
                        ItemBuyResultPopup resultPopUp = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
                        resultPopUp.SetItemData(0, resultProduct);
                        GameDataManager.instance.m_bStageReadyReplay = true;
                    }

                    // Every nonzero code, whichever branch ran, ends with a debug alert naming the
                    // endpoint and both codes.
                    GLS.Inst.DebugAlertPopup(Network.Define.SHOP_BUY + " / rdb code " + shopBuyData.code.rdb + " / logic code " + shopBuyData.code.logic);
                }
            }
            catch (System.Exception e)
            {
                // Any exception while reading the response closes the base popup and logs the
                // message; no alert is shown.
                GLS.Inst.PopupMgr.DestroyPopup(GameDataManager.instance.basePopup);
                GLS.Inst.DebugLogError(Network.Define.SHOP_BUY + " / " + e.Message);
            }
        }
    }

    private void SetAdvertisingCallBack(UnityHTTP.Request request)
    {
        GLS.Inst.LoadingUI.Show(false);
        GLS.Inst.DebugLog("SetAdvertisingCallBack");
        // Unlike ShopBuyCallBack, a failed or delayed ad request is not retried; only an error
        // alert appears.
        if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
        {
            GLS.Inst.DebugLog("SetAdvertisingCallBack Error Delay");
            AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
            alert.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
        }
        else
        {
            try
            {
                var advertisingSetData = Variables.Response<ResponseAdvertisingSetData>(request.response.Text);
                if (!Variables.GetCookie(request.response) || advertisingSetData == null)
                    return;
                Variables.url = advertisingSetData.url;
                Variables.code = advertisingSetData.code;
                if (advertisingSetData.code.logic == 0 && advertisingSetData.code.rdb == 0)
                {
                    // The ad plays only when the server marks the view a success; otherwise
                    // nothing more happens, and do_buy has already closed the base popup.
                    RequestResult.advertisingSet = advertisingSetData.data;
                    if (RequestResult.advertisingSet.is_success == true)
                    {
                        GLS.Inst.ADSMgr.Show("rewardedVideo");
                    }
                }
                else
                {
                    // Update and session codes are handled as in ShopBuyCallBack, but any other
                    // code only raises the debug alert below.
                    if (advertisingSetData.code.logic == -99999999 && advertisingSetData.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
                        alert.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        alert.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    else if (advertisingSetData.code.logic == 12 && advertisingSetData.code.rdb == 0)
                    {
                        AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
                        alert.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
                        alert.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
                    }

                    GLS.Inst.DebugAlertPopup(Network.Define.ADVERTISING_SET + " / rdb code " + advertisingSetData.code.rdb + " / logic code " + advertisingSetData.code.logic);
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are only logged here; the base popup was closed before the request
                // was sent.
                GLS.Inst.DebugLogError(Network.Define.ADVERTISING_SET + " / " + e.Message);
            }
        }
    }
}
