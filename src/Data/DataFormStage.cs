/// <summary>
/// One row of the stage table, the 22 columns in the order DataManager writes them. Rows run
/// through all chapters in order, so a stage's row is the stage counts of the earlier chapters
/// plus its index in its chapter.
/// </summary>
public class DataFormStage
{
	public int sortNo;
	public string index;
	public string is_use;
	public string out_cards;
	public string out_jokers;
	public string out_keys;
	public string auto_gap;
	public string tabluea_column_length;
	public string column_0;
	public string column_1;
	public string column_2;
	public string column_3;
	public string column_4;
	public string column_5;
	public string column_6;
	public string normal_card_time_limit;
	public string joker_card_time_limit;
	public string normal_card_reached;
	public string joker_card_reached;
	public string bonus_percent;
	public string star_level;
	public string complete_added_gold;
	public string complete_added_coffee_been;
}
