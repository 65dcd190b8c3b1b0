/*
 * Shows the result popup for a granted item. The caller stores an item index and count with
 * SetItemData, then LoadPopup instantiates the prefab under the UI root, caches its child widgets,
 * fills the title, info, count and icon from the index, and wires the close button. LateLoadPopup
 * plays the open sound and registers the popup as GameDataManager's basePopup, and DestroyPopup
 * runs the callback, destroys the instance and clears that reference. Closing also reads
 * GameDataManager.m_nItemResultIndex to decide whether to open the coupon code popup next, then
 * resets it to 0.
 */
using UnityEngine;


public class ItemBuyResultPopup : PopupBase
{
    /// <summary>
    /// Passed on to the coupon code popup when the close handler opens it.
    /// </summary>
    public StageScene m_StageScene = null;

    GameObject m_GUIParent;
    GameObject m_ItemBuyResultPopup;
    GameObject m_PopupParentObj;
    /// <summary>
    /// Single or multicast callback. Both the close handler and DestroyPopup invoke it and then set
    /// it to null, so whichever runs first consumes it.
    /// </summary>
    ItemBuyResultPopUpDelegate m_ItemBuyResultCallBack = null;

    GameObject m_CloseBtnObj;

    public UISprite icon = null;
    UILabel m_GotText;
    UILabel m_TitleText;
    UILabel m_CountText;
    UILabel m_InfoText;

    public delegate void ItemBuyResultPopUpDelegate();

    int m_nIndex = 0;
    int m_nCount = 0;

    public override void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();
        InitHUD();

        // Assigning transform.parent keeps the world scale, so the local scale can differ from one
        // afterwards; both levels are reset to unit scale.
        m_ItemBuyResultPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }
    public override void LateLoadPopup()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.card_deck_change);
        GameDataManager.instance.basePopup = this;
    }
    public override void DestroyPopup()
    {
        if (m_ItemBuyResultCallBack != null) { m_ItemBuyResultCallBack(); }
        m_ItemBuyResultCallBack = null;

        Destroy(m_ItemBuyResultPopup);

        GameDataManager.instance.basePopup = null;
    }

    public void SetDelegate(ItemBuyResultPopUpDelegate dele) { m_ItemBuyResultCallBack = dele; }
    /// <summary>
    /// += combines with any callback already stored, and also works while the field is still null.
    /// </summary>
    public void AddDelegate(ItemBuyResultPopUpDelegate dele) { m_ItemBuyResultCallBack += dele; }

    /// <summary>
    /// Must be called before LoadPopup, because InitUIControls reads both values while the popup
    /// loads. Later calls do not update the labels.
    /// </summary>
    public void SetItemData(int idx, int count)
    {
        m_nIndex = idx;
        m_nCount = count;
    }

    void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;
        // Each FindChild path below must exist in the prefab; a missing child makes the following
        // .gameObject or GetComponent access throw.
        m_ItemBuyResultPopup = Instantiate(Resources.Load("Prefabs/Popup/ItemBuyResultPopup")) as GameObject;
        m_ItemBuyResultPopup.transform.parent = m_GUIParent.transform;
        m_PopupParentObj = m_ItemBuyResultPopup.transform.FindChild("Popup").gameObject;

        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
        icon = m_PopupParentObj.transform.FindChild ("CoffeeSprite").GetComponent<UISprite> ();
        m_TitleText = m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        m_GotText = m_PopupParentObj.transform.FindChild("GotLabel").GetComponent<UILabel>();
        m_CountText = m_PopupParentObj.transform.FindChild("CoffeeLabel").GetComponent<UILabel>();
        m_InfoText = m_PopupParentObj.transform.FindChild("InfoView/InfoLabel").GetComponent<UILabel>();
    }
    void InitUIControls()
    {
        m_GotText.text = Localization.Get("purchased");
        // A count of 3 shows as "x 3".
        m_CountText.text = "x " + m_nCount.ToString();

        // Indices 0 to 3 and 10 to 13 are handled, and 10 to 13 reuse the title and icon of 0 to 3
        // but take a different info key. Any other index leaves the title, info text and icon as
        // the prefab set them.
        if (m_nIndex == 0)
        {
            m_TitleText.text = Localization.Get("goldTitle");
            m_InfoText.text = Localization.Get("goldInfo");

            icon.spriteName = "gold";
        }
        else if(m_nIndex == 1)
        {
            m_TitleText.text = Localization.Get("wildCardTitle");
            m_InfoText.text = Localization.Get("wildCardInfo");

            icon.spriteName = "icon_wildcard";
        }
        else if(m_nIndex == 2)
        {
            m_TitleText.text = Localization.Get("unlockTitle");
            m_InfoText.text = Localization.Get("unlockInfo");

            icon.spriteName = "icon_unlock";
        }
        else if(m_nIndex == 3)
        {
            m_TitleText.text = Localization.Get("undoTitle");
            m_InfoText.text = Localization.Get("undoInfo");

            icon.spriteName = "icon_undo";
        }
        else if(m_nIndex == 10)
        {
            m_TitleText.text = Localization.Get("goldTitle");
            m_InfoText.text = Localization.Get("coffee_ad");

            icon.spriteName = "gold";
        }
        else if (m_nIndex == 11)
        {
            m_TitleText.text = Localization.Get("wildCardTitle");
            m_InfoText.text = Localization.Get("ads_popup_result");

            icon.spriteName = "icon_wildcard";
        }
        else if (m_nIndex == 12)
        {
            m_TitleText.text = Localization.Get("unlockTitle");
            m_InfoText.text = Localization.Get("ads_popup_result");

            icon.spriteName = "icon_unlock";
        }
        else if (m_nIndex == 13)
        {
            m_TitleText.text = Localization.Get("undoTitle");
            m_InfoText.text = Localization.Get("ads_popup_result");


            icon.spriteName = "icon_undo";
        }

        // Resizes the sprite to the native size of whichever sprite name was chosen above.
        icon.MakePixelPerfect();
    }
    void InitHUD()
    {
        UIEventListener.Get(m_CloseBtnObj).onClick = (sender) =>
        {
            OnCloseBtnClick();
        };
    }

    void OnCloseBtnClick()
    {
        if (m_ItemBuyResultCallBack != null) { m_ItemBuyResultCallBack(); }
        // Cleared before the popup is destroyed, so a later DestroyPopup on this instance finds it
        // null and does not run it a second time.
        m_ItemBuyResultCallBack = null;

        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
        // Only value 4 leads to another popup, and the coupon code popup receives this popup's
        // StageScene reference.
        if (GameDataManager.instance.m_nItemResultIndex == 0)
        {

        }
        else if ((GameDataManager.instance.m_nItemResultIndex == 1) ||
            (GameDataManager.instance.m_nItemResultIndex == 2) ||
            (GameDataManager.instance.m_nItemResultIndex == 3))
        {

        }
        else if (GameDataManager.instance.m_nItemResultIndex == 4)
        {
			CouponCodePopup eventPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCode) as CouponCodePopup;
			eventPopup.m_StageScene = m_StageScene;
        }

        // Reset so the next result popup starts without a pending follow-up.
        GameDataManager.instance.m_nItemResultIndex = 0;
    }
}
