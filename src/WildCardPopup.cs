/*
 * Shows the wild card purchase list. Shop rows with product WILDCARD are collected into the shared
 * GameData.Instance.mItems, copied to ShopData records and turned into one grid entry each.
 * LoadPopup's order matters: InitUIControls reads the children that FindGameObjects looks up, and
 * InitHUD then wires the close button. LateLoadPopup plays the open sound and registers the popup
 * as basePopup. DestroyPopup fires the callback, destroys the instance and clears basePopup.
 */
using UnityEngine;

public class WildCardPopup : PopupBase
{
    public delegate void WildCardPopupDelegate();
    private GameObject m_GUIParent;
    private GameObject m_WildCardPopUp;
    private GameObject m_PopupParentObj;
    /// <summary>
    /// Fired at most once, because both the close handler and DestroyPopup set it to null after
    /// invoking it.
    /// </summary>
    private WildCardPopupDelegate m_WildCardCallBack = null;

    private UIGrid itemGrid;
    private GameObject[] itemObj;
    private ShopData[] wildCardItems = null;
    private DataFormItem _wildCardForm;

    private GameObject m_CloseBtnObj;
    private UILabel m_TitleText;
    private UILabel m_InfoText;


    public override void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();
        InitHUD();
        m_WildCardPopUp.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }

    public override void LateLoadPopup()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
        GameDataManager.instance.basePopup = this;
    }

    public override void DestroyPopup()
    {
        if (m_WildCardCallBack != null)
        {
            m_WildCardCallBack();
            m_WildCardCallBack = null;
        }
        GameObject.Destroy(m_WildCardPopUp);
        GameDataManager.instance.basePopup = null;
    }

    public void SetDelegate(WildCardPopupDelegate dele)
    {
        m_WildCardCallBack = dele;
    }
    /// <summary>
    /// Uses delegate combination, so handlers added here run in addition to one set by SetDelegate,
    /// in the order they were added.
    /// </summary>
    public void AddDelegate(WildCardPopupDelegate dele)
    {
        m_WildCardCallBack += dele;
    }


    #region View
    private void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;
        m_WildCardPopUp = GameObject.Instantiate(Resources.Load("Prefabs/Popup/WildCardPopup")) as GameObject;
        // Setting transform.parent keeps the world transform, which changes localScale under the
        // new parent; LoadPopup afterwards resets it to one.
        m_WildCardPopUp.transform.parent = m_GUIParent.transform;
        m_PopupParentObj = m_WildCardPopUp.transform.FindChild("Popup").gameObject;
        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
        m_TitleText = m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        m_InfoText = m_PopupParentObj.transform.FindChild("InfoLabel").GetComponent<UILabel>();
        itemGrid = m_PopupParentObj.transform.FindChild("WildCardView/WildCardList/grid_item").GetComponent<UIGrid>();
    }

    private void InitUIControls()
    {
        m_TitleText.text = Localization.Get("wildCardTitle");
        m_InfoText.text = Localization.Get("wildCardInfo");
        SetItemData();
        LoadItemData(wildCardItems);
    }

    private void InitHUD()
    {
        UIEventListener.Get(m_CloseBtnObj).onClick = (GameObject sender) =>
        {
            OnCloseBtnClick();
        };
    }
    #endregion

    #region Action
    private void OnCloseBtnClick()
    {
        if (m_WildCardCallBack != null)
        {
            m_WildCardCallBack();
            m_WildCardCallBack = null;
        }
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
    }

    private void SetItemData()
    {
        // nCnt numbers matching rows from 1, independent of their shop index, so rows [UNDO,
        // WILDCARD, WILDCARD] give sortNo 1 and 2.
        int nCnt = 0;
        GameData.Instance.mItems.Clear();
        for (int i = 0; i < GameData.Instance.mShops.ToList().Count; i++)
        {
            if (int.Parse(GameData.Instance.mShops.Get(i).product) == (int)ProductType.WILDCARD)
            {
                nCnt++;
                DataFormItem form = new DataFormItem();
                form.sortNo = nCnt;
                form.index = int.Parse(GameData.Instance.mShops.Get(i).index);
                form.name = GameData.Instance.mShops.Get(i).sell_price;
                // product carries the row's wild card count and name carries the sell price, not a
                // display name. A non-numeric count or tag throws FormatException.
                form.product = int.Parse(GameData.Instance.mShops.Get(i).wild_card_count);
                form.tag = int.Parse(GameData.Instance.mShops.Get(i).tag);
                GameData.Instance.mItems.Add(form);
            }
        }

        // Sized from mItems after filtering, so it holds exactly the wild card rows staged above.
        wildCardItems = new ShopData[GameData.Instance.mItems.ToList().Count];
        for (int i = 0; i < GameData.Instance.mItems.ToList().Count; i++)
        {
            ShopData data = new ShopData();
            // Reads use i + 1 against slot i: three staged items fill slots 0 to 2 from Get(1) to
            // Get(3).
            _wildCardForm = GameData.Instance.mItems.Get(i + 1);
            data.sortNo = _wildCardForm.sortNo;
            data.index = _wildCardForm.index;
            data.name = _wildCardForm.name;
            data.product = _wildCardForm.product;
            data.tag = _wildCardForm.tag;
            wildCardItems[i] = data;
        }
    }

    private void LoadItemData(ShopData[] items)
    {
        // Old entries are destroyed only at the end of the frame, so DetachChildren below is what
        // removes them from the grid before new ones are added.
        foreach (Transform child in itemGrid.transform) {
            GameObject.Destroy(child.gameObject);
        }

        itemGrid.transform.DetachChildren();

        if (items == null)
            return;

        // One instance per record. On each pass the prefab is fetched from ABManager and then
        // instantiated under the grid.
        itemObj = new GameObject[items.Length];
        int i = 0;
        WildCardList firstItem = null;
        foreach (ShopData data in items)
        {
            GameObject obj = ABManager.Instans.Get<GameObject>(
					        "Prefabs/StageScene/UI_ITEM",
					        "WildCardItem");
            itemObj[i] = GameObject.Instantiate(obj);
            itemObj[i].transform.parent = itemGrid.transform;
            itemObj[i].transform.localScale = Vector3.one;

            WildCardList script = itemObj[i].GetComponent<WildCardList>();
            script.SetShopData(data);
            // sortNo 7 becomes "wildCard_item_00007"; fixed-width padding keeps name order in step
            // with sortNo.
            script.gameObject.name = "wildCard_item_" + data.sortNo.ToString("00000");

            if (firstItem == null)
            {
                firstItem = script;
            }

            i++;
        }

        // Layout is deferred to the grid's next update, after all entries exist.
        itemGrid.repositionNow = true;
    }
    #endregion
}
