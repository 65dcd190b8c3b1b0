/// <summary>
/// One item product (wild card, unlock, undo) as the item popups list it, numbered from 1.
/// </summary>
public class DataFormItem
{
	public int sortNo;
	public int index;
	public string name;
	public int product;
	public int tag;
}
