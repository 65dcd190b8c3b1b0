/// <summary>
/// One row of the nation table (index|code3|region|full_name); code3 is also the flag sprite name.
/// </summary>
public class DataFormNation
{
	public int sortNo;
	public int index;
	public string code3;
	public int region;
	public string full_name;
}
