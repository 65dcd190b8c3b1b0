/*
 * Offers two coffee-bean packs from the shop table, each bought with cash through a server
 * request. InitUIControls scans the shop rows and fills the parallel index, name and product
 * arrays from the first two matches. Slot 0 backs the WatchADView button and slot 1 backs the
 * TotalChargeView button. A click compares the cached cash with that slot's price and either sends
 * a SHOP_BUY request or replaces this popup with the cash popup. ShopBuyCallBack refreshes the
 * cached cash and bean totals from the reply, then swaps this popup for a result or alert popup.
 */
using UnityEngine;
using System;

public class CoffeeBeansPopup : PopupBase
{
	private GameObject m_GUIParent;
	private GameObject m_CoffeeBeansPopUp;
	private GameObject m_PopupParentObj;
	private GameObject m_CloseBtnObj;
	private GameObject m_ADBtnObj;
	private GameObject m_CoffeeBtnObj;
	private UILabel m_TitleText;
	private UILabel m_InfoText;
	private UILabel m_PlayFreeText;
	private UILabel m_PlayFreeCountText;
	private UILabel m_CashText;
	private UILabel m_CashCountText;

	public delegate void CoffeeBeansPopUpDelegate();
	/// <summary>
	/// Fired at most once: whichever of OnCloseBtnClick or DestroyPopup runs first invokes it and
	/// sets it to null.
	/// </summary>
	private CoffeeBeansPopUpDelegate m_CoffeeBeansCallBack = null;

	/// <summary>
	/// Number of shop rows captured so far, capped at 2 by the scan condition. The arrays have
	/// three slots, but only slots 0 and 1 are filled and read.
	/// </summary>
	int count = 0;
	int[] index = new int[3];
	/// <summary>
	/// Holds each row's sell_price text; the click handlers parse it as an integer cash price.
	/// </summary>
	string[] name = new string[3];
	int[] product = new int[3];

	/// <summary>
	/// Bean count of the pack whose request is in flight. The callback receives only the HTTP
	/// request, so this value is kept for the result popup.
	/// </summary>
	int resultProduct;

	#region Public
	public override void LoadPopup()
	{
		FindGameObjects();
		InitUIControls();
		InitHUD();
		// Parenting keeps the world scale, so local scale is reset to one on both levels.
		m_CoffeeBeansPopUp.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}
	
	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
		GameDataManager.instance.basePopup = this;
	}
	
	public override void DestroyPopup()
	{
		if (m_CoffeeBeansCallBack != null)
		{
			m_CoffeeBeansCallBack();
			m_CoffeeBeansCallBack = null;
		}
		
		Destroy(m_CoffeeBeansPopUp);
		GameDataManager.instance.basePopup = null;
	}
	
	public void SetDelegate(CoffeeBeansPopUpDelegate dele)
	{
		m_CoffeeBeansCallBack = dele;
	}
	
	public void AddDelegate(CoffeeBeansPopUpDelegate dele)
	{
		m_CoffeeBeansCallBack += dele;
	}
	#endregion
	
	#region Private Methods
	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_CoffeeBeansPopUp = Instantiate(Resources.Load("Prefabs/Popup/CoffeeBeansPopUp")) as GameObject;
		m_CoffeeBeansPopUp.transform.parent = m_GUIParent.transform;
		m_PopupParentObj = m_CoffeeBeansPopUp.transform.FindChild("Popup").gameObject;
		m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
		m_ADBtnObj = m_PopupParentObj.transform.FindChild("WatchADView").gameObject;
		m_CoffeeBtnObj = m_PopupParentObj.transform.FindChild("TotalChargeView").gameObject;
		m_TitleText = m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
		m_InfoText = m_PopupParentObj.transform.FindChild("InfoLabel").GetComponent<UILabel>();
		m_PlayFreeText = m_PopupParentObj.transform.FindChild("WatchADView/InfoLabel").GetComponent<UILabel>();
		m_PlayFreeCountText = m_PopupParentObj.transform.FindChild("WatchADView/CoffeeLabel").GetComponent<UILabel>();
		m_CashText = m_PopupParentObj.transform.FindChild("TotalChargeView/InfoLabel").GetComponent<UILabel>();
		m_CashCountText = m_PopupParentObj.transform.FindChild("TotalChargeView/CoffeeLabel").GetComponent<UILabel>();
	}
	
	private void InitUIControls() {
		
		for(int i = 0; i < GameData.Instance.mShops.ToList().Count; i++)
		{
			// Takes the first two rows with product 2 that are neither rewards (type 1) nor the
			// store's cash packs; rows after the second match are ignored.
			if(int.Parse(GameData.Instance.mShops.Get(i).product) == 2 && int.Parse(GameData.Instance.mShops.Get(i).type) != 1 && int.Parse(GameData.Instance.mShops.Get(i).type) != (int)Type.RUBY && count < 2)
			{
				// All three values come from the same row and share the count slot, which keeps
				// the arrays aligned.
				index[count] = int.Parse(GameData.Instance.mShops.Get(i).index);
				name[count] = GameData.Instance.mShops.Get(i).sell_price;
				product[count] = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
				count++;
			}
		}

		m_TitleText.text = Localization.Get("coffeeBeans");
		m_InfoText.text = Localization.Get("coffeeInfo");

		// Each label joins the price text with the localized cashDown suffix; a sell_price of "30"
		// shows "30" followed by that text. If fewer than two rows matched, the unused slot shows
		// only the suffix, and its count label shows "x 0".
		m_PlayFreeText.text = name[0]+Localization.Get("cashDown");
		m_CashText.text = name[1]+Localization.Get("cashDown");
		m_PlayFreeCountText.text = "x "+product[0].ToString();
		m_CashCountText.text = "x "+product[1].ToString();
		
	}
	
	private void InitHUD() {
		UIEventListener.Get (m_CloseBtnObj).onClick = delegate(GameObject sender) {
			  this.OnCloseBtnClick ();
		 };
		UIEventListener.Get(m_ADBtnObj).onClick = delegate(GameObject sender) {
			this.OnADBtnClick();
		};
		UIEventListener.Get (m_CoffeeBtnObj).onClick = delegate(GameObject sender) {
			this.OnCoffeeBtnClick();
		};
	}
	
	private void OnCloseBtnClick()
	{
		// Runs and clears the callback before asking the manager to destroy the popup, so a later
		// DestroyPopup finds it null and does not repeat it.
		if (m_CoffeeBeansCallBack != null)
		{
			m_CoffeeBeansCallBack();
			m_CoffeeBeansCallBack = null;
		}
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
	
	private void OnADBtnClick()
	{
		// Compares the price with the locally cached cash. With 25 cash and a price of 30, no
		// request is sent and the cash popup replaces this one. int.Parse throws if the price text
		// is not an integer.
		if ( GameDataManager.instance._nowCash >= int.Parse (name[0]) ) {
			// The loading overlay stays up until ShopBuyCallBack hides it.
			GLS.Inst.LoadingUI.Show(true);
			// ServerUrl is set before ShopBuy so the request goes to the shop-buy endpoint.
			GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
			Network.Common.CShop requestMessage = new Network.Common.CShop();
			requestMessage.index = index[0].ToString();
			requestMessage.product = product[0].ToString();
			resultProduct = product[0];
			GLS.Inst.NetworkMgr.ShopBuy(requestMessage, ShopBuyCallBack);
		} else {
			
			// basePopup is this popup here, since LateLoadPopup stored it.
			GLS.Inst.PopupMgr.DestroyPopup( GameDataManager.instance.basePopup );
			CashPopUp popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Cash ) as CashPopUp;
			
		} 
		
	}
	
	private void OnCoffeeBtnClick()
	{
		// Same flow as OnADBtnClick, using slot 1.
		if ( GameDataManager.instance._nowCash >= int.Parse (name[1]) ) {
			GLS.Inst.LoadingUI.Show(true);
			GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
			Network.Common.CShop requestMessage = new Network.Common.CShop();
			requestMessage.index = index[1].ToString();
			requestMessage.product = product[1].ToString();
			resultProduct = product[1];
			GLS.Inst.NetworkMgr.ShopBuy(requestMessage, ShopBuyCallBack);
		} else {
			
			GLS.Inst.PopupMgr.DestroyPopup( GameDataManager.instance.basePopup );
			CashPopUp popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Cash ) as CashPopUp;
			
		} 
	}
	
	private void ShopBuyCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("ShopBuyCallBack");
		// The overlay is hidden first, so every branch below leaves it off, including the early
		// return.
		GLS.Inst.LoadingUI.Show(false);
		
		// Error and Delay are both treated as failure, and this popup is replaced by an alert.
		if (request.state == UnityHTTP.RequestState.Error ||
		    request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("ShopBuyCallBack Error");
			GLS.Inst.PopupMgr.DestroyPopup( GameDataManager.instance.basePopup );
			AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
			alert.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
		}else{
			try
			{
				Network.Common.ShopBuy resultMessage = Network.Common.Variables.Response<Network.Common.ShopBuy>(request.response.Text);
				// Without the cookie or a parsed message, the method returns with this popup still
				// open and nothing stored.
				if (!Network.Common.Variables.GetCookie(request.response) || resultMessage == null) return;
				
				// Goods, url and code are stored for every parsed reply, before the result codes
				// are checked.
				Network.Common.GameNetworkData.loginData.sessionData.goods = resultMessage.data.goods;
				Network.Common.Variables.url = resultMessage.url;
				Network.Common.Variables.code = resultMessage.code;
				
				// Both codes being zero means success. Cash becomes iap_gold plus reward_gold, so
				// 100 and 20 give 120.
				if (resultMessage.code.logic == 0 && resultMessage.code.rdb == 0)
				{
					GameDataManager.instance._nowCash = int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.iap_gold)+int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.reward_gold);
					GameDataManager.instance._nowCoffeeBean = int.Parse( Network.Common.GameNetworkData.loginData.sessionData.goods.coffee_bean );
					
					GLS.Inst.PopupMgr.DestroyPopup( GameDataManager.instance.basePopup );
					ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.ItemBuyResult ) as ItemBuyResultPopup;
					popup.SetItemData(0, resultProduct);
					// m_nItemResultIndex is set only in this branch; the fallback branch below
					// sets only the replay flag.
					GameDataManager.instance.m_nItemResultIndex = 0;
					GameDataManager.instance.m_bStageReadyReplay = true;
					
				}else
				{
					// This branch and the logic 12 branch open an alert without destroying the
					// current popup.
					if (resultMessage.code.logic == -99999999 && resultMessage.code.rdb == 0)
					{
						GameDataManager.instance.UpdateCashInit();
						AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
						alert.SetMessageText( Localization.Get("updateGoogle"), Localization.Get("update") );
						alert.SetDelegate( new AlertPopup.AlertPopupDelegate( GameDataManager.instance.UpdatePopupCallBack ) );
					}
					else if (resultMessage.code.logic == 12 && resultMessage.code.rdb == 0)
					{
						// A logic code of 12 asks the player to refresh the session;
						// SessionPopupCallBack runs when the alert closes.
						AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
						alert.SetMessageText( Localization.Get("sessionUpdate"), Localization.Get("ok") );
						alert.SetDelegate( new AlertPopup.AlertPopupDelegate( GameDataManager.instance.SessionPopupCallBack ) );
					}
					else
					{
						// Any other code is handled like success: the totals are refreshed and the
						// result popup shows the remembered bean count.
						GameDataManager.instance._nowCash = int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.iap_gold)+int.Parse(Network.Common.GameNetworkData.loginData.sessionData.goods.reward_gold);
						GameDataManager.instance._nowCoffeeBean = int.Parse( Network.Common.GameNetworkData.loginData.sessionData.goods.coffee_bean );
						
						GLS.Inst.PopupMgr.DestroyPopup( GameDataManager.instance.basePopup );
						ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.ItemBuyResult ) as ItemBuyResultPopup;
                        popup.SetItemData(0, resultProduct);
                        GameDataManager.instance.m_bStageReadyReplay = true;
					}
					// Logs the codes for every reply that was not a full success, after its branch
					// has run.
					GLS.Inst.DebugAlertPopup(Network.Define.SHOP_BUY + " / rdb code " + resultMessage.code.rdb + " / logic code " + resultMessage.code.logic);
				}
			} catch( Exception e )
			{
				// Any exception during parsing or field access closes the current popup and logs
				// the message, without showing an alert.
				GLS.Inst.PopupMgr.DestroyPopup( GameDataManager.instance.basePopup );
				GLS.Inst.DebugLogError(Network.Define.SHOP_BUY + " / " + e.Message);
			}
		}
	}
	#endregion
}
