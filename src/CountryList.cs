/*
 * One selectable row of a country-change popup: clicking it reports the row's sortNo to the popup,
 * and on every frame the selection marker follows the item's ad flag.
 */
using UnityEngine;

public class CountryList : MonoBehaviour {
    private CountryChangePopup m_popup;
    private ShopData _item;
	public GameObject selectObj;
	public GameObject selectSpriteObj;
	public UILabel titleLabel;

    public ShopData item
    {
        get { return _item; }
    }

    void Start()
    {
        InitHUD();
    }

    public void SetShopData(ShopData data, CountryChangePopup popup)
    {
        _item = data;
		titleLabel.text = _item.name;
		selectSpriteObj.SetActive(_item.ad);
        m_popup = popup;
    }

	private void InitHUD()
	{
		UIEventListener.Get(this.selectObj).onClick = do_select;
	}

	private void do_select(GameObject sender)
	{
		m_popup.itemUpdate(_item.sortNo);
	}

    void Update()
    {
        // SetShopData must run before the first frame, because _item is read here.
        selectSpriteObj.SetActive(_item.ad);
    }
}
