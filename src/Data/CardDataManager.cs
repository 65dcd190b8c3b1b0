using System.Collections.Generic;

/// <summary>
/// The stock of a dealt layout, kept while GameManager and DataManager write it to or read it
/// from a layout file.
/// </summary>
public class CardDataManager
{
	public static CardDataManager instance = new CardDataManager();

	public List<BaseCard> _dealer = new List<BaseCard>();
}
