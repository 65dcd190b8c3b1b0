/*
 * Lists gold packs the player can buy. LoadPopup creates the prefab; InitUIControls then rebuilds
 * the shared mCashs list from the shop table, copies it into a ShopData array and spawns one
 * CashItem per entry in the grid. SetCashData keeps only the shop rows whose product, type and
 * sell type codes all match the cash, ruby and paid-sale values, numbering them from 1 in table
 * order. Closing fires the stored callback once and asks the popup manager to remove the popup;
 * DestroyPopup clears the shared basePopup slot.
 */
using UnityEngine;

public class CashPopUp : PopupBase
{
    public delegate void CashPopUpDelegate();
    private CashPopUpDelegate m_CashCallBack = null;

    private GameObject m_GUIParent = null;
    private GameObject m_CashPopUp = null;

    //////////////////////////////////////////////////////////////////////////

    private GameObject m_PopupParentObj = null;
    private UIGrid itemGrid = null;
    private GameObject[] itemObj;
    private ShopData[] cashItems;
    /// <summary>
    /// The copy loop in SetCashData reuses this field; the first loop declares a local of the same
    /// name that shadows it.
    /// </summary>
    private DataFormCash _cashForm;

    private GameObject m_CloseBtnObj = null;
    private UILabel m_TitleText = null;
    private UILabel m_InfoText = null;

    override public void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();
        InitHUD();

        m_CashPopUp.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }

    override public void LateLoadPopup()
    {
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);

		// 팝업이 떳다
        GameDataManager.instance.basePopup = this;
    }

    override public void DestroyPopup()
    {
        if (m_CashCallBack != null)
        {
            m_CashCallBack();
            m_CashCallBack = null;
        }

        Destroy(m_CashPopUp);

        // 팝업이 사라짐.
        GameDataManager.instance.basePopup = null;
    }

    public void SetDelegate(CashPopUpDelegate dele)
    {
        m_CashCallBack = dele;
    }

    public void AddDelegate(CashPopUpDelegate dele)
    {
        m_CashCallBack += dele;
    }


    //////////////////////////////////////////////////////////////////////////

    void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;

        m_CashPopUp = Instantiate(Resources.Load("Prefabs/Popup/CashPopup")) as GameObject;
        m_CashPopUp.transform.parent = m_GUIParent.transform;

        m_PopupParentObj = m_CashPopUp.transform.FindChild("Popup").gameObject;
        itemGrid = m_PopupParentObj.transform.FindChild("CashView/CashList/grid_item").GetComponent<UIGrid>();
        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
        m_TitleText = m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        m_InfoText = m_PopupParentObj.transform.FindChild("InfoLabel").GetComponent<UILabel>();

    }

    void InitUIControls()
    {
        m_TitleText.text = Localization.Get("goldTitle");
        m_InfoText.text = Localization.Get("goldInfo");
        SetCashData();
        LoadCashData(cashItems);
    }

    void InitHUD()
    {
        UIEventListener.Get(m_CloseBtnObj).onClick = delegate(GameObject sender)
        {
            OnCloseBtnClick();
        };
    }

    void OnCloseBtnClick()
    {
        if (m_CashCallBack != null)
        {
            m_CashCallBack();
            m_CashCallBack = null;
        }
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
		GLS.Inst.PopupMgr.DestroyPopup(this);
    }

    void SetCashData()
    {

        int num = 0;
        // The list is shared game data, so clearing it first stops entries from an earlier opening
        // from piling up.
        GameData.Instance.mCashs.Clear();
        for (int i = 0; i < GameData.Instance.mShops.ToList().Count; i++)
        {
            if (int.Parse(GameData.Instance.mShops.Get(i).product) == (int)ShopType.CASH// "2"
                &&  int.Parse(GameData.Instance.mShops.Get(i).type) == (int)Type.RUBY // "3"
                && int.Parse(GameData.Instance.mShops.Get(i).sell_type) == (int)ShopProduct.USER_SELL_PAY) // "1"
            {
                num++;
                DataFormCash _cashForm = new DataFormCash();
                _cashForm.sortNo = num;
                _cashForm.index = int.Parse(GameData.Instance.mShops.Get(i).index);
                // The icon number follows the row's position in the whole shop table, not the
                // match count: matches at positions i = 2 and 5 get sortNo 1 and 2 but the icons
                // gold_03 and gold_06.
                _cashForm.icon = "gold_0" + (i + 1).ToString();
                // A sell price string of 0 marks a free entry, shown with a fixed name instead of
                // a price.
                if (GameData.Instance.mShops.Get(i).sell_price == "0")
                {
                _cashForm.name ="Part-time Job";
                }else
                {
					try
					{
						// The store price at table position i is used when product details are
						// loaded; otherwise the price string is read as cents, so 1299 becomes
						// $12.99 and 500 becomes $5.00.
						if (Network.Common.RequestResult.productDetail.Product == null || Network.Common.RequestResult.productDetail == null)
						{
							int price = int.Parse (GameData.Instance.mShops.Get(i).sell_price);
							_cashForm.name = "$" + (price / 100).ToString() + "." + (price % 100).ToString("00");
						}
						else
						{
							_cashForm.name =Network.Common.RequestResult.productDetail.Product[i].price;
						}
					}
					catch(System.Exception excep)
					{
						// Any exception from the store lookup, such as position i lying beyond the
						// Product list, falls back to the same cents formatting.
						int price = int.Parse (GameData.Instance.mShops.Get(i).sell_price);
						_cashForm.name = "$" + (price / 100).ToString() + "." + (price % 100).ToString("00");
					}
                }
                int _iCahsProduct = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
                int _icashpercent = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_added);
                _cashForm.product = _iCahsProduct;
                _cashForm.percent = _icashpercent;
                _cashForm.tag = int.Parse(GameData.Instance.mShops.Get(i).tag);
                
                GameData.Instance.mCashs.Add(_cashForm);
            }
        }

        // The array is sized to the filtered count, so the loop below fills every slot.
        cashItems = new ShopData[GameData.Instance.mCashs.ToList().Count];
        for (int i = 0; i < GameData.Instance.mCashs.ToList().Count; i++)
        {
            ShopData _data = new ShopData();

            // Get is called with i + 1, the same numbering from 1 that sortNo used when the
            // entries were added.
            _cashForm = GameData.Instance.mCashs.Get(i + 1);
            _data.sortNo = _cashForm.sortNo;
            _data.index = _cashForm.index;
            _data.icon = _cashForm.icon;
            _data.name = _cashForm.name;
            _data.product = _cashForm.product;
            _data.percent = _cashForm.percent;
            _data.tag = _cashForm.tag;
            _data.ad = _cashForm.ad;
            _data.googleCode = _cashForm.googleCode;
            cashItems[i] = _data;
        }
    }

    void LoadCashData(ShopData[] items)
    {
        // Unity's Destroy only takes effect at the end of the frame, so DetachChildren is what
        // empties the grid at once and keeps the old items out of the new layout.
        foreach (Transform child in itemGrid.transform)
        {
            Destroy(child.gameObject);
        }




        itemGrid.transform.DetachChildren();

        // A null array leaves the grid empty and leaves itemObj as the previous call set it.
        if (items == null) return;

        itemObj = new GameObject[items.Length];

        int i = 0;

        CashList cashList = null;
        foreach (ShopData item in items)
        {
            GameObject itemPrefab = ABManager.Instans.Get<GameObject>("Prefabs/StageScene/UI_ITEM", "CashItem");
            itemObj[i] = Instantiate(itemPrefab);
            itemObj[i].transform.parent = itemGrid.transform;
            itemObj[i].transform.localScale = Vector3.one;
            CashList componentList = itemObj[i].GetComponent<CashList>();
            componentList.SetShopData(item);

            // 이름을 정렬해준다. (가나다순)
            componentList.gameObject.name = "cash_item_" + item.sortNo.ToString("00000");
            if (cashList == null)
            {
                cashList = componentList;
            }
            i++;
        }

        // Flags the grid to lay out its new children on its next update.
        itemGrid.repositionNow = true;
    }
}
