/*
 * Shows the undo purchase list. It filters the shop table for undo products, stages them in the
 * shared GameData.Instance.mItems, copies them into ShopData records and spawns one list entry per
 * record in a grid. LoadPopup runs the lookup first, then builds the data and the list, then wires
 * the close button, so the grid exists before items are added. Because mItems is cleared and
 * refilled here, anything that reads it afterwards sees undo entries. The close button and
 * DestroyPopup each fire the callback and then clear it.
 */
using UnityEngine;

public class UndoPopup : PopupBase
{
    public delegate void UndoPopupDelegate();
    private GameObject m_GUIParent;
    private GameObject m_UndoPopUp;
    private GameObject m_PopupParentObj;
    private UndoPopupDelegate m_UndoCallBack = null;

    private UIGrid itemGrid;
    private GameObject[] itemObj;
    /// <summary>
    /// Stays null until SetItemData runs; when LoadItemData is handed null it only clears the grid.
    /// </summary>
    private ShopData[] undoItems = null;
    private DataFormItem _undoForm;

    private GameObject m_CloseBtnObj;
    private UILabel m_TitleText;
    private UILabel m_InfoText;


    public override void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();
        InitHUD();
        m_UndoPopUp.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }

    public override void LateLoadPopup()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
        GameDataManager.instance.basePopup = this;
    }

    public override void DestroyPopup()
    {
        if (m_UndoCallBack != null)
        {
            m_UndoCallBack();
            m_UndoCallBack = null;
        }
        GameObject.Destroy(m_UndoPopUp);
        GameDataManager.instance.basePopup = null;
    }

    public void SetDelegate(UndoPopupDelegate dele)
    {
        m_UndoCallBack = dele;
    }
    public void AddDelegate(UndoPopupDelegate dele)
    {
        m_UndoCallBack += dele;
    }


    #region View
    private void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;
        m_UndoPopUp = GameObject.Instantiate(Resources.Load("Prefabs/Popup/UndoPopup")) as GameObject;
        m_UndoPopUp.transform.parent = m_GUIParent.transform;
        m_PopupParentObj = m_UndoPopUp.transform.FindChild("Popup").gameObject;
        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
        m_TitleText = m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        m_InfoText = m_PopupParentObj.transform.FindChild("InfoLabel").GetComponent<UILabel>();
        itemGrid = m_PopupParentObj.transform.FindChild("UndoView/UndoList/grid_item").GetComponent<UIGrid>();
    }

    private void InitUIControls()
    {
        m_TitleText.text = Localization.Get("undoTitle");
        m_InfoText.text = Localization.Get("undoInfo");
        SetItemData();
        LoadItemData(undoItems);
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
        // The field is cleared after firing, so DestroyPopup, which checks the same field, skips
        // it.
        if (m_UndoCallBack != null)
        {
            m_UndoCallBack();
            m_UndoCallBack = null;
        }
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
    }

    private void SetItemData()
    {
        int nCnt = 0;
        // Row fields are strings. int.Parse throws FormatException on a non-numeric product in any
        // row, or on a non-numeric index, undo_count or tag in an undo row, and that aborts the
        // popup load.
        GameData.Instance.mItems.Clear();
        for (int i = 0; i < GameData.Instance.mShops.ToList().Count; i++)
        {
            if (int.Parse(GameData.Instance.mShops.Get(i).product) == (int)ProductType.UNDO)
            {
                nCnt++;
                DataFormItem form = new DataFormItem();
                // sortNo counts only matching rows, starting from 1, so shop rows [UNDO, UNLOCK,
                // UNDO] yield sortNo 1 and 2.
                form.sortNo = nCnt;
                form.index = int.Parse(GameData.Instance.mShops.Get(i).index);
                // name carries the sell price string and product carries the undo count; these are
                // the values each list entry receives.
                form.name = GameData.Instance.mShops.Get(i).sell_price;
                form.product = int.Parse(GameData.Instance.mShops.Get(i).undo_count);
                form.tag = int.Parse(GameData.Instance.mShops.Get(i).tag);
                GameData.Instance.mItems.Add(form);
            }
        }
    
        undoItems = new ShopData[GameData.Instance.mItems.ToList().Count];
        for (int i = 0; i < GameData.Instance.mItems.ToList().Count; i++)
        {
            ShopData data = new ShopData();
            // Slot i is filled from mItems.Get(i + 1); with two staged items, slots 0 and 1 read
            // Get(1) and Get(2).
            _undoForm = GameData.Instance.mItems.Get(i + 1);
            data.sortNo = _undoForm.sortNo;
            data.index = _undoForm.index;
            data.name = _undoForm.name;
            data.product = _undoForm.product;
            data.tag = _undoForm.tag;
            undoItems[i] = data;
        }
    }

    private void LoadItemData(ShopData[] items)
    {
        // Unity defers Destroy to the end of the frame, so DetachChildren below is what removes
        // the old entries from the grid at once. The reposition then counts only the new ones.
        foreach (Transform child in itemGrid.transform) {
            GameObject.Destroy(child.gameObject);
        }

        itemGrid.transform.DetachChildren();

        if (items == null)
            return;

        itemObj = new GameObject[items.Length];
        int i = 0;
        UndoList firstItem = null;
        foreach (ShopData data in items)
        {
            GameObject obj = ABManager.Instans.Get<GameObject>(
					        "Prefabs/StageScene/UI_ITEM",
					        "UndoItem");
            itemObj[i] = GameObject.Instantiate(obj);
            itemObj[i].transform.parent = itemGrid.transform;
            itemObj[i].transform.localScale = Vector3.one;

            UndoList script = itemObj[i].GetComponent<UndoList>();
            script.SetShopData(data);
            // Zero padding to five digits keeps names equal width, e.g. sortNo 3 becomes
            // "undo_item_00003", so name order matches sortNo order up to 99999.
            script.gameObject.name = "undo_item_" + data.sortNo.ToString("00000");

            if (firstItem == null)
            {
                firstItem = script;
            }

            i++;
        }

        // Asks the grid to lay out its new children on its next update rather than immediately.
        itemGrid.repositionNow = true;
    }
    #endregion
}
