using System.IO;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Play statistics of the balance test (GameDataManager.m_bAutoBalanceTest), per chapter and
/// stage: the lowest and highest score, time and best combo of the clears, and their sums in the
/// Avg tables (DataManager.WriteCardDataFile divides them by the number of wins). Kept in
/// TestGameData.json under persistentDataPath.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class TestDataManager
{
	public static TestDataManager instance = new TestDataManager();

	[JsonProperty] public long[][]	_clearStageScoreMin	= GameDataManager.NewStageTable<long>();
	[JsonProperty] public long[][]	_clearStageScoreMax	= GameDataManager.NewStageTable<long>();
	[JsonProperty] public long[][]	_clearStageScoreAvg	= GameDataManager.NewStageTable<long>();
	[JsonProperty] public float[][]	_clearStageTimeMin	= GameDataManager.NewStageTable<float>();
	[JsonProperty] public float[][]	_clearStageTimeMax	= GameDataManager.NewStageTable<float>();
	[JsonProperty] public float[][]	_clearStageTimeAvg	= GameDataManager.NewStageTable<float>();
	[JsonProperty] public int[][]	_clearStageComboMin	= GameDataManager.NewStageTable<int>();
	[JsonProperty] public int[][]	_clearStageComboMax	= GameDataManager.NewStageTable<int>();
	[JsonProperty] public int[][]	_clearStageComboAvg	= GameDataManager.NewStageTable<int>();

	public TestDataManager()
	{
		string strFile = FilePath();
		if (File.Exists(strFile))
		{
			JsonConvert.PopulateObject(File.ReadAllText(strFile, Encoding.UTF8), this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
		}
	}

	public void FileGameDataSave()
	{
		File.WriteAllText(FilePath(), JsonConvert.SerializeObject(this), Encoding.UTF8);
	}

	private static string FilePath()
	{
		return Application.persistentDataPath + "/TestGameData.json";
	}
}
