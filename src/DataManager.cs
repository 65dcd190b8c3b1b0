/*
 * Saves game tables as pipe-delimited text files and reads them back into shared game state, and
 * also writes a few debug dumps. The nation, stage, chapter, deck and shop writers take rows from
 * GameNetworkData.constData. They join fields with "|" and rows with "\n", encrypt the text
 * through SecurityPlayerPrefs and write it to disk. The matching readers decrypt and split that
 * text, then pass each row to a private Make method that appends a record to a GameData.Instance
 * list. Card layouts are stored unencrypted instead: WriteCardSettingDataFile appends one line per
 * call to a file named for the selected chapter and stage, and ReadCardSettingDataFile picks a
 * line by number and rebuilds CardDataManager.instance._dealer through MakeCardData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Network.Common;

/// <summary>
/// The table methods read and write only files and the singletons GameDataManager, TestDataManager,
/// CardDataManager, GameData and GameNetworkData, so their results do not depend on which instance
/// calls them; GetClass supplies the usual one.
/// </summary>
public class DataManager : MonoBehaviour 
{
	/// <summary>
	/// Steps of the startup update sequence, numbered from zero. None is -1 for no step, and Count,
	/// declared last without a value, becomes 8, the number of real steps, so it can bound loops or
	/// arrays over them.
	/// </summary>
	public enum UpdateType
	{
		None = -1,
		FacebookInit = 0,
		FacebookLogin = 1,
		GameDataLoad = 2,
		DataSet = 3,
		NoticeImage = 4,
		NoticePopup = 5,
		NowUpdate = 6,
		SceneUpdate = 7,
		Count,
	}

	/// <summary>
	/// Set only by GetClass, since Awake is empty, so this field reads null until GetClass has run
	/// once.
	/// </summary>
	public static DataManager s_Instance = null;
	/// <summary>
	/// Sets the length of m_strDownDataTableUrl below.
	/// </summary>
	public const int DATA_TABLE_COUNT = 2;
	public const int WORLDMAP = 4;
	public bool		m_bDataTableDownLoadError;
	public int		m_nDownLoadFileStep;
	public string[]	m_strDownDataTableUrl 	= new string[DATA_TABLE_COUNT];
	public string	m_strDownVersionTableUrl = string.Empty;
	public Dictionary<int, string> m_DownDataTableDict = new Dictionary<int, string>();
	public bool		m_bRunDownDataTable;
	public bool		m_bRunReadDataTable;
	public bool		m_bCompleteDataTable;
	public bool		m_bFacebookDataLoad;				// 서버에서 페이스북 정보 요청 여부.
	public bool		m_bFacebookLoad;					// 페이스북 정보 요청 여부.

	public long				startTimeSessions;
	
	public int		m_nResourceVersion;					// 업테이트로 최신 리소스 버전
	public int		m_nAppVersion;						// 업데이트로 최신 앱 버전
	public bool		m_bExitAwsSave;						// 업테이트 종료시 서버 저장 했는지 여부.
	public string[] downFileList		= {				// 내가 서버에서 내려받는 파일 리스트.
		"card_Info",
		"notice_Info",
	};
	
	public UpdateType m_nCurrentStartType;				// 맨 처음부터 진행 되는 업데이트 정보.
	
	void Awake()
	{
		
	}

	/// <summary>
	/// Lazy singleton lookup. It reuses the cached instance, then searches loaded objects with
	/// FindObjectOfType, and only if none is found creates a new GameObject named DataManager and
	/// adds the component. The new object is not marked DontDestroyOnLoad, so a scene load destroys
	/// it like any other scene object, and the next call finds or builds another.
	/// </summary>
	public static DataManager GetClass()
	{
		// Unity overrides == for destroyed objects, so a cached instance whose GameObject was
		// destroyed also compares equal to null here and triggers a fresh search.
		if(s_Instance == null)
			s_Instance = FindObjectOfType(typeof(DataManager)) as DataManager;
		
		if(s_Instance == null)
		{
			GameObject go = new GameObject("DataManager");
			s_Instance = go.AddComponent(typeof(DataManager)) as DataManager;
		}
		
		return s_Instance;
	}


	/// <summary>
	/// 넷워크에 전달 받은 문자열 데이터를 텍스트 파일로 저장
	/// </summary>
	public void WriteNetworkDataFile(string netString)
	{
		// The first call creates the file and later calls append to it. netString is written as
		// is, with no separator added, so a caller that wants one record per line must end each
		// string with its own newline.
		string strFile 		= string.Empty;
		string fileName 	= "NetworkDataTable";
		string fileData 	= netString;
		
		// Only the OSX web player gets a .dat file in the Documents folder two levels above
		// dataPath. The editor, Android and every other platform use persistentDataPath with a
		// .txt extension, so the last two branches give the same path.
		if(Application.isEditor)
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		else if(Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			strFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";	
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		else 
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		if(!File.Exists(strFile))
		{
			File.WriteAllText(strFile, fileData, Encoding.UTF8);
		}
		else
		{
			File.AppendAllText(strFile, fileData, Encoding.UTF8);
		}
	}	
	
	
	/// <summary>
	/// 카드 시뮬레이션 데이터를 텍스트 파일로 저장
	/// </summary>
	public void WriteCardDataFile()
	{
		// Dumps one line of play statistics per stage. The text is rebuilt on each call and
		// written with WriteAllText, so the previous dump is replaced rather than appended to.
		string strFile 		= string.Empty;
		string fileName 	= "CardDataTable";
		string fileData 	= string.Empty;
		
		// The bound is m_nChapterTotal+1, so chapters 0 through m_nChapterTotal inclusive are
		// written. m_nChapterInStage and every per-stage array read below must have at least that
		// many chapter entries.
		for(int i = 0; i < GameDataManager.instance.m_nChapterTotal+1; i++)
		{
			for(int j = 0; j < GameDataManager.instance.m_nChapterInStage[i]; j++)
			{
				int	clearRate 		= 0;
				long	clearScoreAvg 	= 0;
				float	clearTimeAvg 	= 0;
				int	clearComboAvg 	= 0;
				
				// A stage never played keeps all derived values at zero, which also avoids
				// dividing by a zero play count.
				if(GameDataManager.instance._stagePlayCount[i][j] > 0)
				{
					// Integer percent, truncated: 3 wins in 7 plays gives 300 / 7 = 42.
					clearRate 		= GameDataManager.instance._clearWin[i][j] * 100 / GameDataManager.instance._stagePlayCount[i][j];
					// The three averages divide the TestDataManager _clearStage…Avg values by the
					// win count, so with no wins they stay 0 instead of dividing by zero.
					if(GameDataManager.instance._clearWin[i][j] > 0)
					{
						clearScoreAvg 	= TestDataManager.instance._clearStageScoreAvg[i][j] / GameDataManager.instance._clearWin[i][j];
						clearTimeAvg 	= TestDataManager.instance._clearStageTimeAvg[i][j] / GameDataManager.instance._clearWin[i][j];
						clearComboAvg 	= TestDataManager.instance._clearStageComboAvg[i][j] / GameDataManager.instance._clearWin[i][j];
					}
				}
				
				// Chapter and stage are written one-based, times pass through Util.NumberToDate
				// for display, and each record ends with "|\n".
				fileData += "Chapther "			+ (i+1).ToString()
										+ "|Stage "		+ (j+1).ToString()
										+ "|Count "		+ GameDataManager.instance	._stagePlayCount[i][j]
										+ "|Win "			+ clearRate.ToString() + "%"
										+ "|ScoreMin "		+ TestDataManager.instance	._clearStageScoreMin[i][j]
										+ "|ScoreMax "		+ TestDataManager.instance	._clearStageScoreMax[i][j]
										+ "|ScoreAvg "		+ clearScoreAvg.ToString("#0")
										+ "|TimeMin "		+ Util.NumberToDate(TestDataManager.instance	._clearStageTimeMin[i][j])
										+ "|TimeMax "		+ Util.NumberToDate(TestDataManager.instance	._clearStageTimeMax[i][j])
										+ "|TimeAvg "		+ Util.NumberToDate(clearTimeAvg)
										+ "|ComboMin "	+ TestDataManager.instance	._clearStageComboMin[i][j]
										+ "|ComboMax "	+ TestDataManager.instance	._clearStageComboMax[i][j]
										+ "|ComboAvg "	+ clearComboAvg.ToString("#0")
										+ "|\n";
			}
		}
		
		if(Application.isEditor)
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		else if(Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			strFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";	
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		else 
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		File.WriteAllText(strFile, fileData, Encoding.UTF8);
	}
	
	/// <summary>
	/// 카드 배치 데이터를 텍스트 파일로 저장
	/// </summary>
	public void WriteCardSettingDataFile()
	{
		// Appends the current dealer layout as one line to a file per selected chapter and stage.
		// ReadCardSettingDataFile can later fetch each layout by its zero-based line number.
		string strFile 		= string.Empty;
		string fileName 	= "CardSettingDataTable";
		string fileData 	= string.Empty;
		
		// First part of the line: every card's index in dealer order, each followed by "|".
		for(int i = 0; i < CardDataManager.instance._dealer.Count; i++)
		{
			fileData += CardDataManager.instance._dealer[i].index + "|";
		}
		
		// Second part: the positions within _dealer, not the card indices, of cards whose key flag
		// is set. MakeCardData depends on this order, with cards first and key positions last.
		for(int j = 0; j < CardDataManager.instance._dealer.Count; j++)
		{
			if(CardDataManager.instance._dealer[j].key == true)
			{
				fileData += j.ToString() + "|";
			}
		}
		
		fileData += "\n";	// 마지막에 줄바꿈 처리를 해준다. (Split 구분자 처리를 위해)
		
		// Example: chapter select 0 and stage select 4 give CardSettingDataTable_01_05.
		fileName += "_" + (GameDataManager.instance.m_nChapterSelect+1).ToString("00") + 
							"_" + (GameDataManager.instance.m_nStageSelect+1).ToString("00");
		
		if(Application.isEditor)
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		else if(Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			strFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";	
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		else
		{
			strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		if(!File.Exists(strFile))
		{
			File.WriteAllText(strFile, fileData, Encoding.UTF8);
		}
		else
		{
			File.AppendAllText(strFile, fileData, Encoding.UTF8);
		}
	}	
	
	/// <summary>
	/// 텍스트 파일을 읽어서 카드 생성을 한다.
	/// </summary>
	public void ReadCardSettingDataFile(int index)
	{
		// Rebuilds one saved layout for the currently selected chapter and stage. index is the
		// zero-based line in the file, in the order WriteCardSettingDataFile appended the layouts.
		string strFile 			= string.Empty;
		string strStreamingFile	= string.Empty;
		string fileName 		= "CardSettingDataTable_" + (GameDataManager.instance.m_nChapterSelect+1).ToString("00") 
																+ "_" + (GameDataManager.instance.m_nStageSelect+1).ToString("00");
		
		// strStreamingFile is only the copy source, used when the persistent file is missing.
		// Outside the OSX web player it equals strFile, so the copy then reads the same path it
		// writes.
		if(Application.isEditor) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else if (Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			strStreamingFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";
		}
		else if (Application.platform == RuntimePlatform.Android) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		// Save
		strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		
		// Copy
		if(!File.Exists(strFile)) 
		{
			// The empty loop blocks the calling thread until the WWW request finishes, which makes
			// the copy synchronous so the read below sees the written bytes.
			WWW loadedFile = new WWW(strStreamingFile);
			
			while(!loadedFile.isDone) {};
			
			File.WriteAllBytes(strFile, loadedFile.bytes);	
		}
		
		// Read
		string strLines  = File.ReadAllText(strFile);
		// Windows line endings are normalized so that splitting on "\n" gives the same lines
		// however the file was saved.
		strLines 		= strLines.Replace("\r\n", "\n");
		
		// Every written line ends with "\n", so the split leaves an empty last element and the
		// highest usable index is Lines.Length - 2. Example: two saved layouts give three
		// elements, and index 0 or 1 selects a layout.
		string[] Lines 	= strLines.Split(new string[] { "\n" }, StringSplitOptions.None);
		string[] Datas 	= new string[] {"|"};
		
		MakeCardData(Lines[index].Split(Datas, StringSplitOptions.None));
	}	

	/// <summary>
	/// 텍스트 파일을 읽어서 카드 생성을 한다.
	/// </summary>
	public void MakeCardData(string[] arr)
	{
		// arr is one layout line split on "|": card indices, then m_nKeyTotal key positions, then
		// the empty string left after the trailing "|". Example with m_nKeyTotal 1 and the line
		// "10|60|2|1|": arr has 5 elements, this loop reads the first 5-1-1 = 3 as cards, and the
		// second loop reads arr[3] = 1 as a key position.
		for(int i = 0 ; i < arr.Length-1-GameDataManager.instance.m_nKeyTotal; i++)
		{
			// Indices below m_nCardTotal get index % 52 as the second constructor argument, and
			// the others get 52 plus index % 2. If m_nCardTotal were 52, index 60 would give 52 +
			// 0 = 52 and index 61 would give 53.
			if(int.Parse(arr[i]) < GameDataManager.instance.m_nCardTotal) 
			{
				CardDataManager.instance._dealer.Add(new BaseCard(int.Parse(arr[i]),int.Parse(arr[i])%52,false));
			}
			else 
			{
				CardDataManager.instance._dealer.Add(new BaseCard(int.Parse(arr[i]),52+int.Parse(arr[i])%2,false));
			}
		}
		
		// Key positions index _dealer from zero, so they match the cards added above only when
		// _dealer was empty before this call. A position at or past the list's count throws
		// ArgumentOutOfRangeException.
		for(int j = arr.Length-GameDataManager.instance.m_nKeyTotal-1; j < arr.Length-1; j++)
		{
			CardDataManager.instance._dealer[int.Parse(arr[j])].key = true;
		}
	}	
	
	
	/// <summary>
	/// 국가 관련 정보를 텍스트 파일로 저장
	/// </summary>
	public void WriteNationDataFile()
	{
		// Writes every nation row as index|code3|region|full_name. Rows are joined by "\n" with no
		// newline after the last, so the reader's split yields no empty final line for
		// MakeNationData to parse.
		string strFile 		= string.Empty;
		string fileName 	= "NationDataTable";
		string fileData 	= string.Empty;
		string openData 	= string.Empty;		// 저장용 응급 코드
		
		// Any SystemException raised while building, encrypting or writing is caught and dropped,
		// so the method returns without reporting it.
		try
		{
			for(int i = 0; i < Network.Common.GameNetworkData.constData.nation.Count; i++)
			{
				if(i == Network.Common.GameNetworkData.constData.nation.Count-1)
				{
					fileData += Network.Common.GameNetworkData.constData.nation[i].index + "|" +
								Network.Common.GameNetworkData.constData.nation[i].code3 + "|" +
								Network.Common.GameNetworkData.constData.nation[i].region + "|" +
								Network.Common.GameNetworkData.constData.nation[i].full_name;
				}
				else
				{
					fileData += Network.Common.GameNetworkData.constData.nation[i].index + "|" +
								Network.Common.GameNetworkData.constData.nation[i].code3 + "|" +
								Network.Common.GameNetworkData.constData.nation[i].region + "|" +
								Network.Common.GameNetworkData.constData.nation[i].full_name + "\n";
				}
			}
			
			// Same platform path choice as the other writers. ReadNationSettingDataFile always
			// reads persistentDataPath and uses the OSX web player path only as its copy source.
			if(Application.isEditor)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else if(Application.platform == RuntimePlatform.OSXWebPlayer) 
			{
				strFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";	
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else 
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			
			// The file holds the encrypted text, not the plain rows, so it can be read back only
			// through SecurityPlayerPrefs.Decrypt, as ReadNationSettingDataFile does.
			openData = SecurityPlayerPrefs.Encrypt(fileData);

			File.WriteAllText(strFile, openData, Encoding.UTF8);
		}
		catch (SystemException)
		{

		}	
	}
	
	/// <summary>
	/// Loads the nation table into GameData.Instance.mNations, first copying the file into
	/// persistentDataPath when that copy is missing. Rows are appended, so two calls without
	/// clearing the list add every nation twice.
	/// </summary>
	public void ReadNationSettingDataFile()
	{
		string strFile 			= string.Empty;
		string strStreamingFile	= string.Empty;
		string fileName 		= string.Empty;
		string openData 		= string.Empty;
		
		fileName 				= "NationDataTable";
		
		if(Application.isEditor) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else if (Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			strStreamingFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";
		}
		else if (Application.platform == RuntimePlatform.Android) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		// Save
		strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		
		// Copy
		if(!File.Exists(strFile)) 
		{
			WWW loadedFile = new WWW(strStreamingFile);
			
			while(!loadedFile.isDone) {};
			
			File.WriteAllBytes(strFile, loadedFile.bytes);	
		}
		
		// Read
		string strLines  	= File.ReadAllText(strFile);
		
		// Decryption runs before any splitting, and an empty result adds no rows at all.
		openData 			= SecurityPlayerPrefs.Decrypt(strLines);

		if(openData.Length > 0)
		{
			string openLines		= openData.Replace("\r\n", "\n");
			
			// Only a NULL field with "|" on both sides becomes 0, so NULL in the first or last
			// column stays. Matches do not overlap: "5|NULL|NULL|x" becomes "5|0|NULL|x", because
			// the first replacement consumes the pipe the second match needed.
			openLines 				= openLines.Replace("|NULL|", "|0|");
			
			string[] Lines 			= openLines.Split(new string[] { "\n" }, StringSplitOptions.None);
			int LinesCount			= Lines.Length;
			string[] Datas 			= new string[] {"|"};
			
			// i, the row's position in the file, becomes the record's sortNo.
			for(int i = 0; i < LinesCount; i++)
			{
				MakeNationData(Lines[i].Split(Datas, StringSplitOptions.None), i);
			}
		}
	}	
	
	/// <summary>
	/// Expects at least four fields. index and region go through int.Parse, so a non-numeric value
	/// there throws FormatException; the reader has no try block, so mNations keeps the rows added
	/// before the failing one. code3 and full_name stay as text.
	/// </summary>
	private void MakeNationData(string[] arr, int i)
	{
		DataFormNation data		= new DataFormNation();
		
		data.sortNo				= i;
		data.index				= int.Parse(arr[0]);
		data.code3				= arr[1];
		data.region				= int.Parse(arr[2]);
		data.full_name			= arr[3];

		GameData.Instance.mNations.Add(data);
	}
	
	
	/// <summary>
	/// 스테이지 관련 정보를 텍스트 파일로 저장
	/// </summary>
	public void WriteStageDataFile()
	{
		// Writes 22 fields per stage in the order MakeStageData reads them back by position,
		// arr[0] to arr[21]. Adding or moving a field means changing both loop branches here and
		// the reader.
		string strFile 		= string.Empty;
		string fileName 	= "StageDataTable";
		string fileData 	= string.Empty;
		string openData 	= string.Empty;		// 저장용 응급 코드
		
		try
		{
			for(int i = 0; i < Network.Common.GameNetworkData.constData.stage.Count; i++)
			{
				// The last row is written without "\n" so the file does not end in an empty line.
				if(i == Network.Common.GameNetworkData.constData.stage.Count-1)
				{
					fileData += Network.Common.GameNetworkData.constData.stage[i].index + "|" +
								Network.Common.GameNetworkData.constData.stage[i].is_use + "|" +
								Network.Common.GameNetworkData.constData.stage[i].out_cards + "|" +
								Network.Common.GameNetworkData.constData.stage[i].out_jokers + "|" +
								Network.Common.GameNetworkData.constData.stage[i].out_keys + "|" +
								Network.Common.GameNetworkData.constData.stage[i].auto_gap + "|" +
								Network.Common.GameNetworkData.constData.stage[i].tabluea_column_length + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_0 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_1 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_2 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_3 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_4 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_5 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_6 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].normal_card_time_limit + "|" +
								Network.Common.GameNetworkData.constData.stage[i].joker_card_time_limit + "|" +
								Network.Common.GameNetworkData.constData.stage[i].normal_card_reached + "|" +
								Network.Common.GameNetworkData.constData.stage[i].joker_card_reached + "|" +
								Network.Common.GameNetworkData.constData.stage[i].bonus_percent + "|" +
								Network.Common.GameNetworkData.constData.stage[i].star_level + "|" +
								Network.Common.GameNetworkData.constData.stage[i].complete_added_gold + "|" +
								Network.Common.GameNetworkData.constData.stage[i].complete_added_coffee_been;
				}
				else
				{
					fileData += Network.Common.GameNetworkData.constData.stage[i].index + "|" +
								Network.Common.GameNetworkData.constData.stage[i].is_use + "|" +
								Network.Common.GameNetworkData.constData.stage[i].out_cards + "|" +
								Network.Common.GameNetworkData.constData.stage[i].out_jokers + "|" +
								Network.Common.GameNetworkData.constData.stage[i].out_keys + "|" +
								Network.Common.GameNetworkData.constData.stage[i].auto_gap + "|" +
								Network.Common.GameNetworkData.constData.stage[i].tabluea_column_length + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_0 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_1 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_2 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_3 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_4 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_5 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].column_6 + "|" +
								Network.Common.GameNetworkData.constData.stage[i].normal_card_time_limit + "|" +
								Network.Common.GameNetworkData.constData.stage[i].joker_card_time_limit + "|" +
								Network.Common.GameNetworkData.constData.stage[i].normal_card_reached + "|" +
								Network.Common.GameNetworkData.constData.stage[i].joker_card_reached + "|" +
								Network.Common.GameNetworkData.constData.stage[i].bonus_percent + "|" +
								Network.Common.GameNetworkData.constData.stage[i].star_level + "|" +
								Network.Common.GameNetworkData.constData.stage[i].complete_added_gold + "|" +
								Network.Common.GameNetworkData.constData.stage[i].complete_added_coffee_been + "\n";
				}
			}
			
			// Every branch here, the OSX web player included, targets
			// persistentDataPath/StageDataTable.txt, which is the same path
			// ReadStageSettingDataFile reads from.
			if(Application.isEditor)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else if(Application.platform == RuntimePlatform.OSXWebPlayer) 
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";	
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else 
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			
			// Encrypted like the other tables, so only SecurityPlayerPrefs.Decrypt in the reader
			// can restore the rows.
			openData = SecurityPlayerPrefs.Encrypt(fileData);

			File.WriteAllText(strFile, openData, Encoding.UTF8);
		}
		catch (SystemException)
		{

		}	
	}
	
	/// <summary>
	/// Same copy, decrypt, normalize and split flow as the nation reader, feeding MakeStageData and
	/// appending to GameData.Instance.mStages. Repeated calls add duplicate rows unless the list is
	/// cleared first.
	/// </summary>
	public void ReadStageSettingDataFile()
	{
		string strFile 			= string.Empty;
		string strStreamingFile	= string.Empty;
		string fileName 		= string.Empty;
		string openData 		= string.Empty;
		
		fileName 				= "StageDataTable";
		
		if(Application.isEditor) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else if (Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			// The copy source here is the Documents .dat path, but WriteStageDataFile writes
			// straight to persistentDataPath, so a file it wrote is read directly and the copy is
			// skipped.
			strStreamingFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";
		}
		else if (Application.platform == RuntimePlatform.Android) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		// Save
		strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		
		// Copy
		if(!File.Exists(strFile)) 
		{
			WWW loadedFile = new WWW(strStreamingFile);
			
			while(!loadedFile.isDone) {};
			
			File.WriteAllBytes(strFile, loadedFile.bytes);	
		}
		
		// Read
		string strLines  	= File.ReadAllText(strFile);
		
		openData 			= SecurityPlayerPrefs.Decrypt(strLines);

		if(openData.Length > 0)
		{
			string openLines		= openData.Replace("\r\n", "\n");
			
			// Same NULL-to-0 rule as the nation reader: only interior NULL fields change, and two
			// adjacent NULL fields become 0 and NULL.
			openLines 				= openLines.Replace("|NULL|", "|0|");
			
			string[] Lines 			= openLines.Split(new string[] { "\n" }, StringSplitOptions.None);
			int LinesCount			= Lines.Length;
			string[] Datas 			= new string[] {"|"};
			
			for(int i = 0; i < LinesCount; i++)
			{
				MakeStageData(Lines[i].Split(Datas, StringSplitOptions.None), i);
			}
		}
	}	
	
	/// <summary>
	/// Every field is stored as the raw string with no parsing, so bad numbers are not caught here.
	/// A row with fewer than 22 fields throws IndexOutOfRangeException.
	/// </summary>
	private void MakeStageData(string[] arr, int i)
	{
		DataFormStage data						= new DataFormStage();
		
		data.sortNo								= i;
		data.index								= arr[0];
		data.is_use								= arr[1];
		data.out_cards							= arr[2];
		data.out_jokers							= arr[3];
		data.out_keys							= arr[4];
		data.auto_gap							= arr[5];
		data.tabluea_column_length				= arr[6];
		data.column_0							= arr[7];
		data.column_1							= arr[8];
		data.column_2							= arr[9];
		data.column_3							= arr[10];
		data.column_4							= arr[11];
		data.column_5							= arr[12];
		data.column_6							= arr[13];
		data.normal_card_time_limit				= arr[14];
		data.joker_card_time_limit				= arr[15];
		data.normal_card_reached				= arr[16];
		data.joker_card_reached					= arr[17];
		data.bonus_percent						= arr[18];
		data.star_level							= arr[19];
		data.complete_added_gold				= arr[20];
		data.complete_added_coffee_been			= arr[21];

		GameData.Instance.mStages.Add(data);
	}
	
	
	/// <summary>
	/// 챕터 관련 정보를 텍스트 파일로 저장
	/// </summary>
	public void WriteChapterDataFile()
	{
		// Five fields per chapter, index|name|is_use|stage|bonus_percent, in the order
		// MakeChapterData reads them. No escaping is done, so a name containing "|" or a line
		// break would shift or split the row when read back.
		string strFile 		= string.Empty;
		string fileName 	= "ChapterDataTable";
		string fileData 	= string.Empty;
		string openData 	= string.Empty;		// 저장용 응급 코드
		
		try
		{
			for(int i = 0; i < Network.Common.GameNetworkData.constData.chapter.Count; i++)
			{
				if(i == Network.Common.GameNetworkData.constData.chapter.Count-1)
				{
					// The last chapter row has no trailing "\n", so the reader's split gives no
					// empty line.
					fileData += Network.Common.GameNetworkData.constData.chapter[i].index + "|" +
								Network.Common.GameNetworkData.constData.chapter[i].name + "|" +
								Network.Common.GameNetworkData.constData.chapter[i].is_use + "|" +
								Network.Common.GameNetworkData.constData.chapter[i].stage + "|" +
								Network.Common.GameNetworkData.constData.chapter[i].bonus_percent;
				}
				else
				{
					fileData += Network.Common.GameNetworkData.constData.chapter[i].index + "|" +
								Network.Common.GameNetworkData.constData.chapter[i].name + "|" +
								Network.Common.GameNetworkData.constData.chapter[i].is_use + "|" +
								Network.Common.GameNetworkData.constData.chapter[i].stage + "|" +
								Network.Common.GameNetworkData.constData.chapter[i].bonus_percent + "\n";
				}
			}
			
			if(Application.isEditor)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else if(Application.platform == RuntimePlatform.OSXWebPlayer) 
			{
				strFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";	
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else 
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			
			// Encrypted before writing, so the file on disk cannot be split without first going
			// through Decrypt.
			openData = SecurityPlayerPrefs.Encrypt(fileData);

			File.WriteAllText(strFile, openData, Encoding.UTF8);
		}
		catch (SystemException)
		{

		}	
	}
	
	/// <summary>
	/// Fills GameData.Instance.mChapters with one record per line, after copying into
	/// persistentDataPath when no copy exists there. Rows are appended, not replaced.
	/// </summary>
	public void ReadChapterSettingDataFile()
	{
		string strFile 			= string.Empty;
		string strStreamingFile	= string.Empty;
		string fileName 		= string.Empty;
		string openData 		= string.Empty;
		
		fileName 				= "ChapterDataTable";
		
		if(Application.isEditor) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else if (Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			strStreamingFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";
		}
		else if (Application.platform == RuntimePlatform.Android) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		// Save
		strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		
		// Copy
		if(!File.Exists(strFile)) 
		{
			WWW loadedFile = new WWW(strStreamingFile);
			
			while(!loadedFile.isDone) {};
			
			File.WriteAllBytes(strFile, loadedFile.bytes);	
		}
		
		// Read
		string strLines  	= File.ReadAllText(strFile);
		
		openData 			= SecurityPlayerPrefs.Decrypt(strLines);

		if(openData.Length > 0)
		{
			string openLines		= openData.Replace("\r\n", "\n");
			
			// Same interior-only NULL-to-0 replacement as the other table readers.
			openLines 				= openLines.Replace("|NULL|", "|0|");
			
			string[] Lines 			= openLines.Split(new string[] { "\n" }, StringSplitOptions.None);
			int LinesCount			= Lines.Length;
			string[] Datas 			= new string[] {"|"};
			
			for(int i = 0; i < LinesCount; i++)
			{
				MakeChapterData(Lines[i].Split(Datas, StringSplitOptions.None), i);
			}
		}
	}	
	
	/// <summary>
	/// Needs at least five fields; any extra fields are ignored and every value stays a string.
	/// sortNo keeps the row's line order.
	/// </summary>
	private void MakeChapterData(string[] arr, int i)
	{
		DataFormChapter data			= new DataFormChapter();
		
		data.sortNo						= i;
		data.index						= arr[0];
		data.name						= arr[1];
		data.is_use						= arr[2];
		data.stage						= arr[3];
		data.bonus_percent				= arr[4];

		GameData.Instance.mChapters.Add(data);
	}
	
	
	/// <summary>
	/// 덱 관련 정보를 텍스트 파일로 저장
	/// </summary>
	public void WriteDeckDataFile()
	{
		// Three fields per deck, index|name|cch_index, in the order MakeDeckData reads them back.
		string strFile 		= string.Empty;
		string fileName 	= "DeckDataTable";
		string fileData 	= string.Empty;
		string openData 	= string.Empty;		// 저장용 응급 코드
		
		try
		{
			for(int i = 0; i < Network.Common.GameNetworkData.constData.deck.Count; i++)
			{
				if(i == Network.Common.GameNetworkData.constData.deck.Count-1)
				{
					// The final deck row gets no newline so the read split has no empty tail.
					fileData += Network.Common.GameNetworkData.constData.deck[i].index + "|" +
								Network.Common.GameNetworkData.constData.deck[i].name + "|" +
								Network.Common.GameNetworkData.constData.deck[i].cch_index;
				}
				else
				{
					fileData += Network.Common.GameNetworkData.constData.deck[i].index + "|" +
								Network.Common.GameNetworkData.constData.deck[i].name + "|" +
								Network.Common.GameNetworkData.constData.deck[i].cch_index + "\n";
				}
			}
			
			if(Application.isEditor)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else if(Application.platform == RuntimePlatform.OSXWebPlayer) 
			{
				strFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";	
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else 
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			
			openData = SecurityPlayerPrefs.Encrypt(fileData);

			File.WriteAllText(strFile, openData, Encoding.UTF8);
		}
		catch (SystemException)
		{

		}	
	}
	
	/// <summary>
	/// Fills GameData.Instance.mDecks through MakeDeckData; with an empty decrypted result the list
	/// is left unchanged.
	/// </summary>
	public void ReadDeckSettingDataFile()
	{
		string strFile 			= string.Empty;
		string strStreamingFile	= string.Empty;
		string fileName 		= string.Empty;
		string openData 		= string.Empty;
		
		fileName 				= "DeckDataTable";
		
		if(Application.isEditor) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else if (Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			strStreamingFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";
		}
		else if (Application.platform == RuntimePlatform.Android) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		// Save
		strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		
		// Copy
		if(!File.Exists(strFile)) 
		{
			WWW loadedFile = new WWW(strStreamingFile);
			
			while(!loadedFile.isDone) {};
			
			File.WriteAllBytes(strFile, loadedFile.bytes);	
		}
		
		// Read
		string strLines  	= File.ReadAllText(strFile);
		
		openData 			= SecurityPlayerPrefs.Decrypt(strLines);

		if(openData.Length > 0)
		{
			string openLines		= openData.Replace("\r\n", "\n");
			
			// Interior NULL fields become 0, as in the other readers.
			openLines 				= openLines.Replace("|NULL|", "|0|");
			
			string[] Lines 			= openLines.Split(new string[] { "\n" }, StringSplitOptions.None);
			int LinesCount			= Lines.Length;
			string[] Datas 			= new string[] {"|"};
			
			for(int i = 0; i < LinesCount; i++)
			{
				MakeDeckData(Lines[i].Split(Datas, StringSplitOptions.None), i);
			}
		}
	}	
	
	/// <summary>
	/// Needs at least three fields; fewer throws IndexOutOfRangeException before the record is
	/// added.
	/// </summary>
	private void MakeDeckData(string[] arr, int i)
	{
		DataFormDeck data		= new DataFormDeck();
		
		data.sortNo				= i;
		data.index				= arr[0];
		data.name				= arr[1];
		data.cch_index			= arr[2];

		GameData.Instance.mDecks.Add(data);
	}
	
	
	/// <summary>
	/// 상점 관련 정보를 텍스트 파일로 저장
	/// </summary>
	public void WriteShopDataFile()
	{
		// Writes 17 fields per shop item, index through undo_count, in the order MakeShopData
		// reads them back as arr[0] to arr[16]. Both loop branches must list the same fields.
		string strFile 		= string.Empty;
		string fileName 	= "ShopDataTable";
		string fileData 	= string.Empty;
		string openData 	= string.Empty;		// 저장용 응급 코드
		
		try
		{
			for(int i = 0; i < Network.Common.GameNetworkData.constData.shop.Count; i++)
			{
				if(i == Network.Common.GameNetworkData.constData.shop.Count-1)
				{
					// The last item is written without "\n"; the else branch below differs only by
					// that newline.
					fileData += Network.Common.GameNetworkData.constData.shop[i].index + "|" +
								Network.Common.GameNetworkData.constData.shop[i].name + "|" +
								Network.Common.GameNetworkData.constData.shop[i].type + "|" +
								Network.Common.GameNetworkData.constData.shop[i].sell_type + "|" +
								Network.Common.GameNetworkData.constData.shop[i].sell_price + "|" +
								Network.Common.GameNetworkData.constData.shop[i].is_gift + "|" +
								Network.Common.GameNetworkData.constData.shop[i].tag + "|" +
								Network.Common.GameNetworkData.constData.shop[i].product + "|" +
								Network.Common.GameNetworkData.constData.shop[i].coffee_bean_added + "|" +
								Network.Common.GameNetworkData.constData.shop[i].coffee_bean_basic + "|" +
								Network.Common.GameNetworkData.constData.shop[i].gold_basic + "|" +
								Network.Common.GameNetworkData.constData.shop[i].gold_percent + "|" +
								Network.Common.GameNetworkData.constData.shop[i].cch_index + "|" +
								Network.Common.GameNetworkData.constData.shop[i].cst_index + "|" +
								Network.Common.GameNetworkData.constData.shop[i].wild_card_count + "|" +
								Network.Common.GameNetworkData.constData.shop[i].unlock_foundations_count + "|" +
								Network.Common.GameNetworkData.constData.shop[i].undo_count;
				}
				else
				{
					fileData += Network.Common.GameNetworkData.constData.shop[i].index + "|" +
								Network.Common.GameNetworkData.constData.shop[i].name + "|" +
								Network.Common.GameNetworkData.constData.shop[i].type + "|" +
								Network.Common.GameNetworkData.constData.shop[i].sell_type + "|" +
								Network.Common.GameNetworkData.constData.shop[i].sell_price + "|" +
								Network.Common.GameNetworkData.constData.shop[i].is_gift + "|" +
								Network.Common.GameNetworkData.constData.shop[i].tag + "|" +
								Network.Common.GameNetworkData.constData.shop[i].product + "|" +
								Network.Common.GameNetworkData.constData.shop[i].coffee_bean_added + "|" +
								Network.Common.GameNetworkData.constData.shop[i].coffee_bean_basic + "|" +
								Network.Common.GameNetworkData.constData.shop[i].gold_basic + "|" +
								Network.Common.GameNetworkData.constData.shop[i].gold_percent + "|" +
								Network.Common.GameNetworkData.constData.shop[i].cch_index + "|" +
								Network.Common.GameNetworkData.constData.shop[i].cst_index + "|" +
								Network.Common.GameNetworkData.constData.shop[i].wild_card_count + "|" +
								Network.Common.GameNetworkData.constData.shop[i].unlock_foundations_count + "|" +
								Network.Common.GameNetworkData.constData.shop[i].undo_count + "\n";
				}
			}
			
			if(Application.isEditor)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else if(Application.platform == RuntimePlatform.OSXWebPlayer) 
			{
				strFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";	
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			else 
			{
				strFile = Application.persistentDataPath + "/" + fileName + ".txt";
			}
			
			// Encrypted before writing, as with the other tables.
			openData = SecurityPlayerPrefs.Encrypt(fileData);

			File.WriteAllText(strFile, openData, Encoding.UTF8);
		}
		catch (SystemException)
		{

		}	
	}
	
	/// <summary>
	/// Fills GameData.Instance.mShops, one record per decrypted line, after copying into
	/// persistentDataPath when the file is absent there.
	/// </summary>
	public void ReadShopSettingDataFile()
	{
		string strFile 			= string.Empty;
		string strStreamingFile	= string.Empty;
		string fileName 		= string.Empty;
		string openData 		= string.Empty;
		
		fileName 				= "ShopDataTable";
		
		if(Application.isEditor) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else if (Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			strStreamingFile = Application.dataPath + "/../../Documents/" + fileName + ".dat";
		}
		else if (Application.platform == RuntimePlatform.Android) 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		} 
		else 
		{
			strStreamingFile = Application.persistentDataPath + "/" + fileName + ".txt";
		}
		
		// Save
		strFile = Application.persistentDataPath + "/" + fileName + ".txt";
		
		// Copy
		if(!File.Exists(strFile)) 
		{
			WWW loadedFile = new WWW(strStreamingFile);
			
			while(!loadedFile.isDone) {};
			
			File.WriteAllBytes(strFile, loadedFile.bytes);	
		}
		
		// Read
		string strLines  	= File.ReadAllText(strFile);
		
		openData 			= SecurityPlayerPrefs.Decrypt(strLines);

		if(openData.Length > 0)
		{
			string openLines		= openData.Replace("\r\n", "\n");
			
			// Interior NULL fields become 0 before splitting, so a value such as gold_percent
			// reads "0" instead of "NULL" when it sits between other fields.
			openLines 				= openLines.Replace("|NULL|", "|0|");
			
			string[] Lines 			= openLines.Split(new string[] { "\n" }, StringSplitOptions.None);
			int LinesCount			= Lines.Length;
			string[] Datas 			= new string[] {"|"};
			
			for(int i = 0; i < LinesCount; i++)
			{
				MakeShopData(Lines[i].Split(Datas, StringSplitOptions.None), i);
			}
		}
	}	
	
	/// <summary>
	/// Stores all 17 fields as strings by position; a row with fewer than 17 fields throws
	/// IndexOutOfRangeException, and sortNo keeps the row's order in the file.
	/// </summary>
	private void MakeShopData(string[] arr, int i)
	{
		DataFormShop data						= new DataFormShop();
		
		data.sortNo								= i;
		data.index								= arr[0];
		data.name								= arr[1];
		data.type								= arr[2];
		data.sell_type							= arr[3];
		data.sell_price							= arr[4];
		data.is_gift							= arr[5];
		data.tag								= arr[6];
		data.product							= arr[7];
		data.coffee_bean_added					= arr[8];
		data.coffee_bean_basic					= arr[9];
		data.gold_basic							= arr[10];
		data.gold_percent						= arr[11];
		data.cch_index							= arr[12];
		data.cst_index							= arr[13];
		data.wild_card_count					= arr[14];
		data.unlock_foundations_count			= arr[15];
		data.undo_count							= arr[16];

		GameData.Instance.mShops.Add(data);
	}
	
}
