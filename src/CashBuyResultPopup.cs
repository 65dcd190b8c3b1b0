/*
 * Shows the result of a gold purchase. SetCashData has to be called before LoadPopup, because
 * LoadPopup creates the prefab and at once builds the title, amount and icon from the stored index
 * and amount. Closing fires the stored callback once and asks the popup manager to remove the
 * popup. Depending on the shared item result index, it may then open a coupon code popup that gets
 * this popup's stage scene. DestroyPopup clears the shared basePopup slot that LateLoadPopup set.
 */
using UnityEngine;

public class CashBuyResultPopup : PopupBase
{
    public delegate void CashBuyResultPopUpDelegate();
    private CashBuyResultPopUpDelegate m_CashBuyResultCallBack = null;
    public StageScene m_StageScene = null;

    private GameObject m_GUIParent = null;
    private GameObject m_CashBuyResultPopup = null;

    //////////////////////////////////////////////////////////////////////////

    private GameObject m_PopupParentObj = null;
    private GameObject m_CloseBtnObj = null;
    public UISprite icon = null;

    private UILabel m_GotText = null;
    private UILabel m_TitleText = null;
    private UILabel m_CashText = null;
    private UILabel m_InfoText = null;
    /// <summary>
    /// Picks the icon sprite; if SetCashData is never called it stays 0 and the sprite name becomes
    /// gold_00.
    /// </summary>
    private int m_nIndex;
    private int m_nCash;

    override public void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();
        InitHUD();

        m_CashBuyResultPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }

    override public void LateLoadPopup()
    {
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.card_deck_change);

		// 팝업이 떳다
        GameDataManager.instance.basePopup = this;
    }

    override public void DestroyPopup()
    {
        if (m_CashBuyResultCallBack != null)
        {
            m_CashBuyResultCallBack();
            m_CashBuyResultCallBack = null;
        }

        Destroy(m_CashBuyResultPopup);

        // 팝업이 사라짐.
        GameDataManager.instance.basePopup = null;
    }

    public void SetDelegate(CashBuyResultPopUpDelegate dele)
    {
        m_CashBuyResultCallBack = dele;
    }

    public void AddDelegate(CashBuyResultPopUpDelegate dele)
    {
        m_CashBuyResultCallBack += dele;
    }

    public void SetCashData(int idx, int cash)
    {
        m_nIndex = idx;
        m_nCash = cash;
    }

    //////////////////////////////////////////////////////////////////////////

    void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;

        m_CashBuyResultPopup = Instantiate(Resources.Load("Prefabs/Popup/CashBuyResultPopup")) as GameObject;
        m_CashBuyResultPopup.transform.parent = m_GUIParent.transform;

        m_PopupParentObj =        m_CashBuyResultPopup.transform.FindChild("Popup").gameObject;
        m_CloseBtnObj =           m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
        icon =           m_PopupParentObj.transform.FindChild("CashSprite").GetComponent<UISprite>();
        m_TitleText =              m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        m_GotText =               m_PopupParentObj.transform.FindChild("GotLabel").GetComponent<UILabel>();
        m_CashText =               m_PopupParentObj.transform.FindChild("CashLabel").GetComponent<UILabel>();
        m_InfoText =               m_PopupParentObj.transform.FindChild("InfoView/InfoLabel").GetComponent<UILabel>();
    }

    void InitUIControls()
    {
        m_TitleText.text = Localization.Get("goldTitle");
        m_InfoText.text = Localization.Get("goldInfo");
        m_GotText.text = Localization.Get("purchased");
        // Example: a cash of 500 shows 500, then a space, then the localized goldDown text.
        m_CashText.text = m_nCash.ToString() + " " + Localization.Get("goldDown");

        // Index 3 gives the sprite name gold_03; MakePixelPerfect then sizes the sprite to that
        // image.
        icon.spriteName = "gold_0" + m_nIndex.ToString();
        icon.MakePixelPerfect();
    }

    void InitHUD()
    {
        UIEventListener.Get(m_CloseBtnObj).onClick = delegate(GameObject sender)
        {
            // Clicks are ignored while the shared escape timer is still above zero.
            if (GameDataManager.instance.m_fCheckEscTime <= 0.0f)
            {
                OnCloseBtnClick();
            }
        };
    }

    void OnCloseBtnClick()
    {
        // The callback runs and is cleared here, before the manager is asked to destroy the popup,
        // so DestroyPopup finds it null and won't run it a second time.
        if (m_CashBuyResultCallBack != null)
        {
            m_CashBuyResultCallBack();
            m_CashBuyResultCallBack = null;
        }
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
		GLS.Inst.PopupMgr.DestroyPopup(this);

        

        // Only index 1 leads to a follow-up popup; any value is reset to 0 afterwards so the next
        // result popup starts clean.
        if (GameDataManager.instance.m_nItemResultIndex == 0)
        {
            
        }
        else if (GameDataManager.instance.m_nItemResultIndex == 1)
        {
            CouponCodePopup couponCodePopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCode) as CouponCodePopup;
            // The coupon popup gets this popup's stage scene, which stays null unless a caller
            // assigned the public field.
            couponCodePopup.m_StageScene = m_StageScene;
        }
        GameDataManager.instance.m_nItemResultIndex = 0;

       
    }
}
