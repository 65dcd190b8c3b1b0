using UnityEngine;
using UnityEngine.Advertisements;
using Network.Common;

/// <summary>
/// Rewarded video ads. The caller sets m_UnityAdsType and registers the ad with the server
/// (ADVERTISING_SET) before Show. When the ad ends its result is reported (GetAdvertising) and the
/// server's goods after the reward are taken: energy beans for U_COFFBEAN (ItemBuyResultPopup),
/// the roulette for U_TV, spinning to the beans or item the server gave.
/// </summary>
public class ADSManager : MonoBehaviour
{
	/// <summary>
	/// Set by the stage scene when it loads; the popups opened after an ad go back to it.
	/// </summary>
	public StageScene m_StageScene;
	public GLConst.E_UNITYADS_TYPE m_UnityAdsType;

	private const string PLACEMENT_ID = "rewardedVideo";

	private string m_Oid;
	private int m_nShowResult;

	public bool IsReady()
	{
		return Advertisement.IsReady(PLACEMENT_ID);
	}

	public void Show(string placementId)
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(placementId, options);
	}

	/// <summary>
	/// Every ended ad is reported with its own id; the server gives the reward only for a finished
	/// one.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		GLS.Inst.DebugLog("HandleShowResult " + result);
		m_Oid = System.Guid.NewGuid().ToString("N");
		m_nShowResult = (int)result;
		SendGetAdvertising();
	}

	private void SendGetAdvertising()
	{
		GLS.Inst.LoadingUI.Show(true);
		GLS.Inst.NetworkMgr.ServerUrl = Network.Define.ADVERTISING_GET;
		GLS.Inst.NetworkMgr.GetAdvertising(m_Oid, m_nShowResult, GetAdvertisingCallBack);
	}

	/// <summary>
	/// Errors and delays are sent again, as the ad has been watched; the third straight failure
	/// shows an alert.
	/// </summary>
	private void GetAdvertisingCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("GetAdvertisingCallBack");
		GLS.Inst.LoadingUI.Show(false);

		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("GetAdvertisingCallBack Error");
			Variables.net_count++;
			if (Variables.net_count > 2)
			{
				Variables.net_count = 0;
				AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
				alert.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
			}
			else
			{
				SendGetAdvertising();
			}
			return;
		}

		try
		{
			ShopBuy advertisingData = Variables.Response<ShopBuy>(request.response.Text);
			if (!Variables.GetCookie(request.response) || advertisingData == null)
				return;
			Variables.url = advertisingData.url;
			Variables.code = advertisingData.code;

			if (advertisingData.code.logic == 0 && advertisingData.code.rdb == 0)
			{
				RequestResult.goods = advertisingData.data.goods;

				// What the reward added, e.g. 120 beans after and 100 before gives 20.
				int coffeeBean = int.Parse(RequestResult.goods.coffee_bean) - GameDataManager.instance._nowCoffeeBean;
				int wildCard = int.Parse(RequestResult.goods.wild_card_count) - GameDataManager.instance._nowItem[0];
				int unlock = int.Parse(RequestResult.goods.unlock_foundations_count) - GameDataManager.instance._nowItem[1];
				int undo = int.Parse(RequestResult.goods.undo_count) - GameDataManager.instance._nowItem[2];

				GameDataManager.instance.GoodsSetting(RequestResult.goods);
				GameDataManager.instance.FileGameDataSave();
				RequestResult.goods = null;

				if (m_nShowResult != (int)ShowResult.Finished)
					return;

				if (m_UnityAdsType == GLConst.E_UNITYADS_TYPE.U_COFFBEAN)
				{
					GameDataManager.instance.m_nItemResultIndex = 0;
					ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
					popup.m_StageScene = m_StageScene;
					popup.SetItemData(10, coffeeBean);
				}
				else if (m_UnityAdsType == GLConst.E_UNITYADS_TYPE.U_TV)
				{
					// Roulette slots: 0 beans, 1 undo, 2 wild card, 4 unlock.
					int index = 0;
					int count = coffeeBean;
					if (wildCard > 0)
					{
						index = 2;
						count = wildCard;
					}
					else if (unlock > 0)
					{
						index = 4;
						count = unlock;
					}
					else if (undo > 0)
					{
						index = 1;
						count = undo;
					}

					RoulettePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Roulette) as RoulettePopup;
					popup.m_StageScene = m_StageScene;
					popup.SetItemIndex(index, count);
				}
			}
			else
			{
				if (advertisingData.code.logic == -99999999 && advertisingData.code.rdb == 0)
				{
					GameDataManager.instance.UpdateCashInit();
					AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					alert.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
					alert.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}
				else if (advertisingData.code.logic == 12 && advertisingData.code.rdb == 0)
				{
					AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
					alert.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
					alert.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}

				GLS.Inst.DebugAlertPopup(Network.Define.ADVERTISING_GET + " / rdb code " + advertisingData.code.rdb + " / logic code " + advertisingData.code.logic);
			}
		}
		catch (System.Exception e)
		{
			GLS.Inst.DebugLogError(Network.Define.ADVERTISING_GET + " / " + e.Message);
		}
	}
}
