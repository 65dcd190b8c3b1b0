/*
 * Shows one cash-shop product row and starts its in-app purchase when the buy button is clicked.
 * SetShopData fills the title, gold amount, tag sprite, icon and ad marker from a ShopData, and
 * Start registers do_buy on the buy object. do_buy logs an analytics event keyed by sortNo, stores
 * the item in GameDataManager, shows the loading overlay and passes a product id chosen by sortNo
 * to the purchase manager.
 */
using UnityEngine;

public class CashList : MonoBehaviour {
    private ShopData _item;
	public GameObject adObj;
	public GameObject buyObj;
	public UILabel titleLabel;
	public UILabel infoLabel;
    public UILabel tagLabel;
	public UISprite icon;
	public UISprite tagSprite;
	public bool ad = false;

    public ShopData item
    {
        get { return _item; }
    }

    void Start()
    {
        InitHUD();
    }

    public void SetShopData(ShopData data)
    {
        _item = data;

		titleLabel.text = _item.name;
        // A percent of 0 shows only the base amount; otherwise the bonus is appended, e.g. product
        // 1000 and percent 100 give "1,000 gold + 100 gold" with the localized gold word.
        if (_item.percent == 0)
        {
            infoLabel.text = _item.product.ToString("###,##0") + " " + Localization.Get("goldTitle");
        }
        else
        {
            infoLabel.text = _item.product.ToString("###,##0") + " " + Localization.Get("goldTitle") + " + " + _item.percent.ToString("###,##0") + " " + Localization.Get("goldTitle");
        }
		
		if (_item.tag == 0)
		{
			tagSprite.enabled = false;
		}
		else if (_item.tag == 1)
		{
			tagSprite.spriteName = "tag_best";
		}
		else if (_item.tag == 2)
		{
			tagSprite.spriteName = "tag_hot";
		}
		else if (_item.tag == 3)
		{
			tagSprite.spriteName = "tag_limited";
		}
		else if (_item.tag == 99)
		{
			tagLabel.text = string.Empty;
            tagLabel.color = new Color(1f, 1f, 1f, 1f);
		}

		icon.spriteName = _item.icon;
		adObj.SetActive(_item.ad);
    }

    private void InitHUD()
    {
        UIEventListener.Get(this.buyObj).onClick = do_buy;
    }

    private void do_buy(GameObject sender)
    {
        GameDataManager.instance.m_fCheckEscTime = 2f;   // 뒤로가기 타이머
        if (this._item.sortNo == 1)
        {
            GoogleAnalyticsManager.instance.SetLogEvent("Log", "cash_try_1", "캐시구매시도_10", 1);
        }
        else if (this._item.sortNo == 2)
        {
            GoogleAnalyticsManager.instance.SetLogEvent("Log", "cash_try_2", "캐시구매시도_50", 1);
        }
        else if (this._item.sortNo == 3)
        {
            GoogleAnalyticsManager.instance.SetLogEvent("Log", "cash_try_3", "캐시구매시도_100", 1);
        }
        else if (this._item.sortNo == 4)
        {
            GoogleAnalyticsManager.instance.SetLogEvent("Log", "cash_try_4", "캐시구매시도_300", 1);
        }
        else if (this._item.sortNo == 5)
        {
            GoogleAnalyticsManager.instance.SetLogEvent("Log", "cash_try_5", "캐시구매시도_500", 1);
        }

        // sortNo picks the product id by position, so sortNo 3 buys the third entry; sortNo must
        // be 1 to 5 or the index below throws.
        string[] _shopItem = { "soli_energy_01", "soli_energy_02", "soli_energy_03", "soli_energy_04", "soli_energy_05" };
        GameDataManager.instance._item = _item;
        GLS.Inst.LoadingUI.Show(true);
        GLS.Inst.IABMgr.Buy(_shopItem[this._item.sortNo - 1]);
        GameDataManager.instance.m_bStageReadyReplay = true;
    }

    void Update()
    {
    }
}
