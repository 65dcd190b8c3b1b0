/// <summary>
/// One row of the shop table, the 17 columns in the order DataManager writes them.
/// </summary>
public class DataFormShop
{
	public int sortNo;
	public string index;
	public string name;
	public string type;
	public string sell_type;
	public string sell_price;
	public string is_gift;
	public string tag;
	public string product;
	public string coffee_bean_added;
	public string coffee_bean_basic;
	public string gold_basic;
	public string gold_percent;
	public string cch_index;
	public string cst_index;
	public string wild_card_count;
	public string unlock_foundations_count;
	public string undo_count;
}
