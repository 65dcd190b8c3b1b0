using System.IO;
using UnityEngine;

/// <summary>
/// The game's tables: the server's const tables as DataManager reads them from the cached table
/// files, and the lists the shop and friend popups build.
/// </summary>
public class GameData
{
	public static GameData Instance = new GameData();

	public GameDataList<DataFormShop>		mShops		= new GameDataList<DataFormShop>(row => row.sortNo);
	public GameDataList<DataFormItem>		mItems		= new GameDataList<DataFormItem>(row => row.sortNo);
	public GameDataList<DataFormCash>		mCashs		= new GameDataList<DataFormCash>(row => row.sortNo);
	public GameDataList<DataFormNation>		mNations	= new GameDataList<DataFormNation>(row => row.sortNo);
	public GameDataList<DataFormStage>		mStages		= new GameDataList<DataFormStage>(row => row.sortNo);
	public GameDataList<DataFormChapter>	mChapters	= new GameDataList<DataFormChapter>(row => row.sortNo);
	public GameDataList<DataFormDeck>		mDecks		= new GameDataList<DataFormDeck>(row => row.sortNo);
	public GameDataList<DataFormFriend>		mFriends	= new GameDataList<DataFormFriend>(row => row.sortNo);

	/// <summary>
	/// Loads the const tables the client keeps from its last download, so a returning player has
	/// them (the stage table is read nowhere else) before any request. A table never downloaded
	/// stays empty.
	/// </summary>
	public void LoadClient()
	{
		mNations.Clear();
		mDecks.Clear();
		mChapters.Clear();
		mShops.Clear();
		mStages.Clear();

		if (HasTableFile("NationDataTable"))
		{
			DataManager.GetClass().ReadNationSettingDataFile();
		}
		if (HasTableFile("DeckDataTable"))
		{
			DataManager.GetClass().ReadDeckSettingDataFile();
		}
		if (HasTableFile("ChapterDataTable"))
		{
			DataManager.GetClass().ReadChapterSettingDataFile();
		}
		if (HasTableFile("ShopDataTable"))
		{
			DataManager.GetClass().ReadShopSettingDataFile();
		}
		if (HasTableFile("StageDataTable"))
		{
			DataManager.GetClass().ReadStageSettingDataFile();
		}
	}

	// The same place DataManager writes and reads each table file.
	private bool HasTableFile(string fileName)
	{
		return File.Exists(Application.persistentDataPath + "/" + fileName + ".txt");
	}
}
