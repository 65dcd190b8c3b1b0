/// <summary>
/// One row of the deck table (index|name|cch_index).
/// </summary>
public class DataFormDeck
{
	public int sortNo;
	public string index;
	public string name;
	public string cch_index;
}
