/*
 * Shows a coupon-entry popup, reads the typed code every frame, and redeems it through up to two
 * server requests. The typed text gets a "SAM-" prefix and is first compared with a local list of
 * serials already recorded as used. A match shows the used-coupon alert and sends no request.
 * Otherwise a coupon-get request runs, and on success a coupon-use request follows. Its response
 * overwrites the player's cash, coffee bean and item counts, saves game data and opens one result
 * popup per amount that grew. The confirm callback is invoked with true on Yes or false on
 * destroy, and is cleared after invoking so one registration does not fire twice.
 */
using Network.Common;
using UnityEngine;
using UnityHTTP;
using System;

public class CouponCodePopup : PopupBase
{

    /// <summary>
    /// Passed to the coupon alert, result and settings popups opened from here; the Alert popups
    /// for errors, updates and session refresh do not receive it.
    /// </summary>
    public StageScene m_StageScene;
    private GameObject m_GUIParent;
    private GameObject m_ConfirmPopup;

    private GameObject m_PopupParentObj;
    private GameObject m_YesBtnObj;
    private GameObject m_NoBtnObj;
    private GameObject m_InputBoxObj;
    private UILabel m_MessageText;
    private UILabel m_YesText;
    private UILabel m_NoText;
    UIInput m_uiInput;
    /// <summary>
    /// Multicast: SetDelegate replaces the chain and AddDelegate appends to it. Yes invokes it with
    /// true and DestroyPopup with false, only while it is still non-null.
    /// </summary>
    private Action<bool> m_ConfirmCallBack;

    /// <summary>
    /// Holds the raw typed code without the "SAM-" prefix, refreshed by getMessage. Both callbacks
    /// rebuild the serial from it after the requests return.
    /// </summary>
    private string m_InputMessageString;

    public override void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();

        // Assigning transform.parent keeps the world transform, so Unity may rescale the instance
        // under the UI root. Resetting both local scales to one restores the prefab's intended
        // size.
        m_ConfirmPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }

    public override void LateLoadPopup()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);

        // Registers this popup as the current base popup; DestroyPopup clears the reference again.
        GameDataManager.instance.basePopup = this;
    }

    public override void DestroyPopup()
    {
        // Runs only if Yes has not already consumed the callback, so a caller that closes via No
        // or an error path hears false.
        if (m_ConfirmCallBack != null)
        {
            m_ConfirmCallBack.Invoke(false);
            m_ConfirmCallBack = null;
        }
        // Destroys the prefab instance created in FindGameObjects, which is separate from this
        // component's own object.
        Destroy(m_ConfirmPopup);
        GameDataManager.instance.basePopup = null;
    }

    public override void UpdatePopup()
    {

        // Polled every update so the Yes click check sees the current input text without an
        // input-change event.
        getMessage();
    }


    public void SetDelegate(Action<bool> dele)
    {
        m_ConfirmCallBack = dele;
    }

    public void AddDelegate(Action<bool> dele)
    {
        m_ConfirmCallBack += dele;
    }

    private void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;
        // Every child below is looked up by a fixed path in this prefab; a missing child yields
        // null and the following .gameObject or GetComponent access throws.
        m_ConfirmPopup = Instantiate(Resources.Load("Prefabs/Popup/CouponCodePopup")) as GameObject;
        m_ConfirmPopup.transform.parent = m_GUIParent.transform;
        m_PopupParentObj = m_ConfirmPopup.transform.FindChild("Popup").gameObject;
        m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;
        m_NoBtnObj = m_PopupParentObj.transform.FindChild("NoBtn").gameObject;

        m_MessageText = m_PopupParentObj.transform.FindChild("MessageText/Text").GetComponent<UILabel>();

        m_YesText = m_PopupParentObj.transform.FindChild("YesBtn/Text").GetComponent<UILabel>();
        m_NoText = m_PopupParentObj.transform.FindChild("NoBtn/Text").GetComponent<UILabel>();

        m_InputBoxObj = m_PopupParentObj.transform.FindChild("Input").gameObject;
        m_uiInput = m_InputBoxObj.GetComponent<UIInput>();
    }


    private void InitUIControls()
    {
        m_YesText.text = Localization.Get("ok");
        m_NoText.text = Localization.Get("close");
        m_MessageText.text = Localization.Get("couponCode");

        // NGUI listeners on the button objects; assigning onClick replaces any earlier handler
        // rather than adding one.
        UIEventListener listener = UIEventListener.Get(m_YesBtnObj);
        listener.onClick = delegate(GameObject sender)
        {
            // Requires at least four characters: "AB12" proceeds, while "AB1" is ignored with no
            // feedback.
            if (m_InputMessageString != string.Empty && m_InputMessageString.Length > 3)
            {
                OnYesBtnClick();
            }
        };

        listener = UIEventListener.Get(m_NoBtnObj);
        listener.onClick = delegate(GameObject sender)
        {
            OnNoBtnClick();
        };
    }

    public void getMessage()
    {

        m_InputMessageString = m_uiInput.label.text;
    }

    private void OnYesBtnClick()
    {
        // The callback gets true as soon as Yes is accepted, before the code is checked, so it
        // does not report whether redemption succeeded.
        if (m_ConfirmCallBack != null)
        {
            m_ConfirmCallBack.Invoke(true);
            m_ConfirmCallBack = null;
        }
        // Re-read here so the serial uses the text as of the click rather than as of the last
        // frame.
        getMessage();
        // For example, input "1234" becomes "SAM-1234", the form stored in the local serial table
        // and sent to the server.
        string szCouponCode_ = "SAM-" + m_InputMessageString;

        bool bUse = false;

        // Linear scan of serials recorded as used by earlier runs of both callbacks. On the first
        // match it swaps to the used-coupon alert and stops, so no network request is made.
        for (int nidx_ = 0; nidx_ < StageDataManager.instance.m_ListCouponcodeDataSettingTable.serial_no.Count; nidx_++)
        {
            string szCouponCodeData_ = StageDataManager.instance.m_ListCouponcodeDataSettingTable.serial_no[nidx_];

            if (szCouponCode_ == szCouponCodeData_)
            {
                GLS.Inst.PopupMgr.DestroyPopup(this);
                CouponCodeAlert popup = (CouponCodeAlert)GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCodeAlert);

                popup.SetMessageText(Localization.Format("couponUse"));
                popup.m_StageScene = m_StageScene;
                bUse = true;
                break;
            }

        }

        if (bUse == false)
        {
            // The loading overlay is hidden again at the start of CouponGetCallBack. ServerUrl
            // must be set before CouponGet because the request is sent to whatever URL is current.
            GLS.Inst.LoadingUI.Show(true);
            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.COUPON_GET;
            GLS.Inst.NetworkMgr.CouponGet(szCouponCode_, CouponGetCallBack);
        }
    }

    private void OnNoBtnClick()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);

        // Flags the settings close and then reopens the Settings popup, so No returns the player
        // to settings rather than to the stage.
        GameDataManager.instance.m_bSettingsClose = true;
        GLS.Inst.PopupMgr.DestroyPopup(this);


        SettingsPopup popup = (SettingsPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Settings);
        popup.m_StageScene = m_StageScene;
    }

    /// <summary>
    /// First-stage response handler. Error or delay closes this popup with a generic coupon error.
    /// A success starts the use request; any other result closes this popup and shows a message
    /// chosen by the returned codes.
    /// </summary>
    private void CouponGetCallBack(Request request)
    {
        GLS.Inst.LoadingUI.Show(false);
        GLS.Inst.DebugLog("CouponGetCallBack");
        if (request.state == RequestState.Error || request.state == RequestState.Delay)
        {
            GLS.Inst.PopupMgr.DestroyPopup(this);
            AlertPopup popup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
            popup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));

            GLS.Inst.DebugLog("CouponGetCallBack Error");
                
            return;
        }

        try
        {
            ResponseCouponGet couponGetData = Variables.Response<ResponseCouponGet>(request.response.Text);
            // A cookie failure or an unparsable body returns silently. The loading overlay is
            // already hidden, so the coupon popup stays open and can be tried again.
            if (!Variables.GetCookie(request.response) || couponGetData == null)
                return;


            // Success requires both logic SUCCESS and rdb 0. This popup is kept alive here so
            // m_InputMessageString is still valid when the second response arrives.
            if (couponGetData.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && couponGetData.code.rdb == 0)
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.COUPON_USE_C;
                RequestCouponUseC couponUseRequest = new RequestCouponUseC();
                // int.Parse throws on a non-numeric UUId; the catch below only logs it, leaving
                // the popup open with no request sent.
                couponUseRequest.uuid = int.Parse(GLS.Inst.ConfigData.UUId);
                couponUseRequest.serial_no = "SAM-" + m_InputMessageString;
                couponUseRequest.personal_id = GLS.Inst.ConfigData.USERId;
                couponUseRequest.personal_ip = UnityEngine.Network.player.ipAddress;
                GLS.Inst.NetworkMgr.CouponUseC(couponUseRequest, CouponUseCCallBack);
            }
            else
            {
                GLS.Inst.PopupMgr.DestroyPopup(this);
                // Logic code 5 is handled like a local match: the serial is stored locally so that
                // entering the same code again skips the server.
                if (couponGetData.code.logic == 5)
                {
                    StageDataManager.instance.AddCouponcodeDataSettingTable("SAM-" + m_InputMessageString);

                    CouponCodeAlert popup = (CouponCodeAlert)GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCodeAlert);

                    popup.SetMessageText(Localization.Format("couponUse"));
                    popup.m_StageScene = m_StageScene;
                }
                else if (couponGetData.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && couponGetData.code.rdb == 0)
                {
                    // On the store-update result, UpdateCashInit runs before the alert. The
                    // alert's callback, rather than this class, decides what happens next.
                    GameDataManager.instance.UpdateCashInit();

                    AlertPopup popup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                    popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                }
                else if (couponGetData.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && couponGetData.code.rdb == 0)
                {
                    AlertPopup popup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    popup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
                    popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
                }
                else
                {
                    CouponCodeAlert popup = (CouponCodeAlert)GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCodeAlert);
                    popup.SetMessageText(Localization.Format("couponFail"));


                    popup.m_StageScene = m_StageScene;

                }



            }
        }
        catch (Exception e)
        {
            // Any exception, from deserialising or from int.Parse, is logged only. The overlay has
            // already been hidden and no message is shown to the player.
            GLS.Inst.DebugLogError(Network.Define.COUPON_GET + " / " + e.Message);

            return;
        }
    }


    /// <summary>
    /// Second-stage response handler, which applies the server's goods change on success. The
    /// failure and error branches mirror CouponGetCallBack, except that logic 5 has no special case
    /// here.
    /// </summary>
    private void CouponUseCCallBack(Request request)
    {
        GLS.Inst.LoadingUI.Show(false);
        GLS.Inst.DebugLog("CouponUseCCallBack");
        if (request.state == RequestState.Error || request.state == RequestState.Delay)
        {
            GLS.Inst.PopupMgr.DestroyPopup(this);
            AlertPopup popup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
            popup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));

            GLS.Inst.DebugLog("CouponUseCCallBack Error");

            return;
        }

        try
        {
            ResponseCoupon couponUseData = Variables.Response<ResponseCoupon>(request.response.Text);
            if (!Variables.GetCookie(request.response) || couponUseData == null)
                return;


            if (couponUseData.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && couponUseData.code.rdb == 0)
            {
                // The coupon data is stored in the shared result holder and this popup is
                // destroyed before any parsing. A later parse failure therefore leaves no popup
                // and shows nothing.
                Network.Common.RequestResult.couponData = couponUseData.data;
                GLS.Inst.PopupMgr.DestroyPopup(this);

                // Local totals are overwritten with the server's "after" snapshot rather than
                // incremented. Cash is the sum of two gold fields, e.g. iap_gold 100 plus
                // reward_gold 80 gives 180.
                GameDataManager.instance._nowCoffeeBean = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.coffee_bean);

                GameDataManager.instance._nowCash = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.iap_gold) + int.Parse(Network.Common.RequestResult.couponData.goods_change.after.reward_gold);

                GameDataManager.instance._nowItem[0] = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.wild_card_count);
                GameDataManager.instance._nowItem[1] = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.unlock_foundations_count);
                GameDataManager.instance._nowItem[2] = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.undo_count);

                // Saves immediately so the granted goods persist even if the result popups are
                // dismissed early.
                GameDataManager.instance.FileGameDataSave();
                GameDataManager.instance.m_bStageReadyReplay = true;

                // Each grant is after minus before. For example, before 100+50=150 and after
                // 100+80=180 gives nCouponCash 30; an unchanged field gives 0 and opens no popup.
                int nCouponCash = (int.Parse(Network.Common.RequestResult.couponData.goods_change.after.iap_gold) + int.Parse(Network.Common.RequestResult.couponData.goods_change.after.reward_gold))
                        - (int.Parse(Network.Common.RequestResult.couponData.goods_change.before.iap_gold) + int.Parse(Network.Common.RequestResult.couponData.goods_change.before.reward_gold));
                int nCouponCoffeebean = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.coffee_bean) - int.Parse(Network.Common.RequestResult.couponData.goods_change.before.coffee_bean);
                int nCouponWildCard = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.wild_card_count) - int.Parse(Network.Common.RequestResult.couponData.goods_change.before.wild_card_count);
                int nCouponUnlockFoundations = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.unlock_foundations_count) - int.Parse(Network.Common.RequestResult.couponData.goods_change.before.unlock_foundations_count);
                int nCouponUndo = int.Parse(Network.Common.RequestResult.couponData.goods_change.after.undo_count) - int.Parse(Network.Common.RequestResult.couponData.goods_change.before.undo_count);

                // Each positive delta opens its own result popup, so one coupon can stack several.
                // m_nItemResultIndex ends as 4 if any item grew, since the later assignments
                // overwrite the 1 set for cash.
                if (nCouponCash > 0)
                {
                    CashBuyResultPopup popup = (CashBuyResultPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.CashBuyResult);
                    popup.SetCashData(1, nCouponCash);
                    popup.m_StageScene = m_StageScene;
                    GameDataManager.instance.m_nItemResultIndex = 1;
                }
                if (nCouponCoffeebean > 0)
                {
                    ItemBuyResultPopup popup = (ItemBuyResultPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult);
                    // The first argument selects the item kind: 0 coffee bean, 1 wild card, 2
                    // unlock foundations, 3 undo, matching the deltas computed above.
                    popup.SetItemData(0, nCouponCoffeebean);
                    popup.m_StageScene = m_StageScene;
                    GameDataManager.instance.m_nItemResultIndex = 4;
                }
                if (nCouponWildCard > 0)
                {
                    ItemBuyResultPopup popup = (ItemBuyResultPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult);
                    popup.SetItemData(1, nCouponWildCard);
                    popup.m_StageScene = m_StageScene;
                    GameDataManager.instance.m_nItemResultIndex = 4;
                }
                if (nCouponUnlockFoundations > 0)
                {
                    ItemBuyResultPopup popup = (ItemBuyResultPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult);
                    popup.SetItemData(2, nCouponUnlockFoundations);
                    popup.m_StageScene = m_StageScene;
                    GameDataManager.instance.m_nItemResultIndex = 4;
                }
                if (nCouponUndo > 0)
                {
                    ItemBuyResultPopup popup = (ItemBuyResultPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult);
                    popup.SetItemData(3, nCouponUndo);
                    popup.m_StageScene = m_StageScene;
                    GameDataManager.instance.m_nItemResultIndex = 4;
                }

                // Recorded only after goods are applied, so a later entry of the same code is
                // caught by the local scan in OnYesBtnClick.
                StageDataManager.instance.AddCouponcodeDataSettingTable("SAM-" + m_InputMessageString);

            }
            else
            {
                GLS.Inst.PopupMgr.DestroyPopup(this);
                if (couponUseData.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && couponUseData.code.rdb == 0)
                {
                    GameDataManager.instance.UpdateCashInit();

                    AlertPopup popup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                    popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                }
                else if (couponUseData.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && couponUseData.code.rdb == 0)
                {
                    AlertPopup popup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    popup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
                    popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
                }
                else
                {
                    CouponCodeAlert popup = (CouponCodeAlert)GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCodeAlert);
                    popup.SetMessageText(Localization.Format("couponFail"));
                    popup.m_StageScene = m_StageScene;
                }
                // Runs for every non-success result after the player-facing popup is shown,
                // reporting both the rdb and the logic code.
                GLS.Inst.DebugAlertPopup(Network.Define.COUPON_USE_C + " / rdb code " + couponUseData.code.rdb + " / logic code " + couponUseData.code.logic);
                return;
            }
        }
        catch (Exception e)
        {
            // Parse failures are logged without a player message; in the success branch this popup
            // is already destroyed by then.
            GLS.Inst.DebugLogError(Network.Define.COUPON_USE_C + " / " + e.Message);

            return;
        }
    }
}
