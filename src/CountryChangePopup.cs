/*
 * Builds a country picker popup from the nation table in GameData, with one grid row per nation,
 * and tracks which row is selected. LoadPopup instantiates the prefab, fills the labels, builds
 * the rows and wires both buttons. LateLoadPopup then registers this popup as GameDataManager's
 * basePopup, and DestroyPopup clears it again. Rows report clicks through itemUpdate. Select hands
 * the chosen list position to a CountryConfirmPopup, while close returns to the
 * NickCountryChangePopup, and both pass the same StageScene along.
 */
using UnityEngine;

public class CountryChangePopup : PopupBase
{
	public StageScene m_StageScene;
	private GameObject m_GUIParent;
	private GameObject m_AlertPopup;

	private GameObject m_PopupParentObj;
	
	private GameObject m_CloseBtnObj;
    private GameObject m_SelectBtnObj;

    private UILabel m_TitleText;
    private UILabel m_CloseText;
    private UILabel m_SelectText;

	/// <summary>
	/// Runs once when the popup is destroyed; SetDelegate replaces it and AddDelegate chains
	/// another handler onto it.
	/// </summary>
	public delegate void AlertPopupDelegate();
	AlertPopupDelegate m_AlertCallBack = null;

    private UIGrid itemGrid;
    
    private GameObject[] itemObj;
    /// <summary>
    /// Built by SetItemData so that entry i always matches mNations.Get(i), which lets itemUpdate's
    /// index be used directly as a nation position.
    /// </summary>
    private ShopData[] countryItems;

    private DataFormNation _countryForm;

    /// <summary>
    /// Position in mNations of the chosen nation; it starts at 0, matching the first row that
    /// SetItemData marks as selected.
    /// </summary>
    private int selectIndex;
	
	public override void LoadPopup()
	{
        FindGameObjects();

        InitUIControls();
        
        InitHUD();

        // Setting transform.parent keeps world scale, so localScale is reset here to give the
        // popup its prefab size under the UI root.
        m_AlertPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
	}
	
	public override void LateLoadPopup()
	{
        GameDataManager.instance.basePopup = this;
        
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
    }
	
	public override void DestroyPopup()
	{
		if( m_AlertCallBack != null )
		{
			m_AlertCallBack();
			m_AlertCallBack = null;
		}
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
		GameObject.Destroy(m_AlertPopup);

        GameDataManager.instance.basePopup = null;
    }
	public void SetDelegate(AlertPopupDelegate dele)
	{
		m_AlertCallBack = dele;
	}
	
	public void AddDelegate(AlertPopupDelegate dele)
	{
		m_AlertCallBack += dele;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_AlertPopup = Instantiate(Resources.Load("Prefabs/Popup/CountryChangePopup")) as GameObject;
		m_AlertPopup.transform.parent = m_GUIParent.transform;
		m_PopupParentObj = m_AlertPopup.transform.FindChild("Popup").gameObject;

        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
        m_SelectBtnObj = m_PopupParentObj.transform.FindChild("SelectBtn").gameObject;

        m_TitleText = m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        m_CloseText = m_PopupParentObj.transform.FindChild("CloseBtn/Label").GetComponent<UILabel>();
        m_SelectText = m_PopupParentObj.transform.FindChild("SelectBtn/Label").GetComponent<UILabel>();

        itemGrid = m_PopupParentObj.transform.FindChild("CountryView/CountryList/grid_item").GetComponent<UIGrid>();
    }
	private void InitUIControls()
	{
        m_TitleText.text = Localization.Get("countryChangeTitle");
        m_CloseText.text = Localization.Get("close");
        m_SelectText.text = Localization.Get("select");

        SetItemData();
        LoadItemData(countryItems);
    }
    
    private void InitHUD()
    {
        UIEventListener.Get(m_CloseBtnObj).onClick = (sender) => {
            OnCloseBtnClick();
        };

        UIEventListener.Get(m_SelectBtnObj).onClick = (sender) => {
            OnSelectBtnClick();
        };
    }
    
    private void OnCloseBtnClick()
    {
        GLS.Inst.PopupMgr.DestroyPopup(this);

        NickCountryChangePopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NickCountryChange) as NickCountryChangePopup;
        _popup.m_StageScene = m_StageScene;
    }

	private void OnSelectBtnClick()
    {
        // Choosing the country the player already has does nothing and the popup stays open.
        // Otherwise the confirm popup receives the list position, not the nation's own index
        // field.
        if( GameDataManager.instance._country != GameData.Instance.mNations.Get(selectIndex).code3 )
        {
            GLS.Inst.PopupMgr.DestroyPopup(this);

            CountryConfirmPopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CountryConfirm) as CountryConfirmPopup;
            _popup.SetCountryIndex(selectIndex);
            _popup.m_StageScene = m_StageScene;
        }
    }

    /// <summary>
    /// Copies each nation into a ShopData: sortNo for row naming, full_name as the shown text and
    /// the nation's index in product. ad marks the selected row, so only entry 0 starts true.
    /// </summary>
    private void SetItemData()
    {
        countryItems = new ShopData[GameData.Instance.mNations.ToList().Count];
        for( int i = 0; i < GameData.Instance.mNations.ToList().Count; i++ )
        {
            ShopData shopData = new ShopData();
            _countryForm = GameData.Instance.mNations.Get(i);
            shopData.sortNo = _countryForm.sortNo;
            shopData.name = _countryForm.full_name;
            shopData.product = _countryForm.index;

            if( i == 0 )
            {
                shopData.ad = true;
            }
            else
            {
                shopData.ad = false;
            }

            countryItems[i] = shopData;
        }
    }
    
    private void LoadItemData(ShopData[] items)
	{
		foreach (Transform item in itemGrid.transform)
        {
            Destroy(item.gameObject);
        }
		// Destroy only takes effect at the end of the frame, so the old rows are also detached now
		// to keep them out of the grid's reposition.
		itemGrid.transform.DetachChildren();

		if (items == null)
			return;

        itemObj = new GameObject[items.Length];
        int index = 0;
        CountryList firstItem = null;
        foreach (var t in items)
        {
			GameObject itemOriginal = ABManager.Instans.Get<GameObject>("Prefabs/StageScene/UI_ITEM", "CountryItem");
			itemObj[index] = GameObject.Instantiate(itemOriginal);
			itemObj[index].transform.parent = itemGrid.transform;
            itemObj[index].transform.localScale = Vector3.one;
			
			CountryList countryList = itemObj[index].GetComponent<CountryList>();
            countryList.SetShopData(t , this);
            // Zero padding gives equal-length names, e.g. sortNo 12 becomes country_item_00012, so
            // name order follows sortNo order.
            countryList.gameObject.name = "country_item_" + t.sortNo.ToString("00000");
			
			if( firstItem == null )
				firstItem = countryList;

			index++;
        }
        itemGrid.repositionNow = true;
	}

    /// <summary>
    /// Called with a row's list position. It records the position and sets ad only on that entry,
    /// e.g. index 3 clears rows 0 to 2 and sets row 3. Only the data array changes here, not the
    /// row objects.
    /// </summary>
    public void itemUpdate(int index)
    {
        selectIndex = index;

        for( int i = 0; i < countryItems.Length; i++ )
        {
            if( i == index )
            {
                countryItems[i].ad = true;
            }
            else
            {
                countryItems[i].ad = false;
            }
        }
    }
}
