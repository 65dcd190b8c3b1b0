/// <summary>
/// One row of the chapter table (index|name|is_use|stage|bonus_percent); stage is the number of
/// stages in the chapter.
/// </summary>
public class DataFormChapter
{
	public int sortNo;
	public string index;
	public string name;
	public string is_use;
	public string stage;
	public string bonus_percent;
}
