using System.IO;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The offline upload queues and the one-time flags, each kept in its own JSON file under
/// persistentDataPath so they survive a restart. Every change through a method here is written
/// at once; the Save methods write changes made to the rows in place.
/// The Pop methods only look at the head of a queue: the entry stays until the server has taken
/// it and the caller removes it with the matching MetaClear method.
/// </summary>
public class StageDataManager
{
	public static StageDataManager instance = new StageDataManager();

	public AdjustSettingTable			m_ListAdjustSettingTable;
	public CouponcodeDataSettingTable	m_ListCouponcodeDataSettingTable;
	public MetaDataSettingTable			m_ListMetaDataSettingTable;
	public ReChargeSettingTable			m_ListReChargeSettingTable;
	public StageRecorderSettingTable	m_ListStageRecorderSettingTable;

	public StageDataManager()
	{
		m_ListAdjustSettingTable			= LoadTable<AdjustSettingTable>("AdjustSettingTable") ?? new AdjustSettingTable();
		m_ListCouponcodeDataSettingTable	= LoadTable<CouponcodeDataSettingTable>("CouponcodeDataSettingTable") ?? new CouponcodeDataSettingTable();
		m_ListMetaDataSettingTable			= LoadTable<MetaDataSettingTable>("MetaDataSettingTable") ?? new MetaDataSettingTable();
		m_ListReChargeSettingTable			= LoadTable<ReChargeSettingTable>("ReChargeSettingTable") ?? new ReChargeSettingTable();
		m_ListStageRecorderSettingTable		= new StageRecorderSettingTable();
		LoadStageRecorderSettingTable();
	}

	//===========
	// Meta queue
	//===========
	public void AddMetaDataSettingTable(string url)
	{
		m_ListMetaDataSettingTable.netWorkUrl.Add(url);
		SaveTable("MetaDataSettingTable", m_ListMetaDataSettingTable);
	}

	/// <summary>
	/// The oldest queued command, left in the queue; empty when nothing is queued.
	/// </summary>
	public string PopMetaDataSettingTable()
	{
		if (m_ListMetaDataSettingTable.netWorkUrl.Count == 0)
		{
			return string.Empty;
		}
		return m_ListMetaDataSettingTable.netWorkUrl[0];
	}

	/// <summary>
	/// Removes the oldest queued command.
	/// </summary>
	public void MetaClearMetaDataTable()
	{
		if (m_ListMetaDataSettingTable.netWorkUrl.Count > 0)
		{
			m_ListMetaDataSettingTable.netWorkUrl.RemoveAt(0);
		}
		SaveTable("MetaDataSettingTable", m_ListMetaDataSettingTable);
	}

	//===========
	// Play records
	//===========
	public void AddStageRecorderSettingTable(Network.Common.RequestRecorder rq)
	{
		m_ListStageRecorderSettingTable.recorder.Add(rq);
		SaveStageRecorderSettingTable();
	}

	/// <summary>
	/// The oldest record, left in the table; null when there is none.
	/// </summary>
	public Network.Common.RequestRecorder PopStageRecorderSettingTable()
	{
		if (m_ListStageRecorderSettingTable.recorder.Count == 0)
		{
			return null;
		}
		return m_ListStageRecorderSettingTable.recorder[0];
	}

	/// <summary>
	/// Reads the records back from their file. False when there is no file to read.
	/// </summary>
	public bool LoadStageRecorderSettingTable()
	{
		StageRecorderSettingTable table = LoadTable<StageRecorderSettingTable>("StageRecorderSettingTable");
		if (table == null)
		{
			return false;
		}
		m_ListStageRecorderSettingTable = table;
		return true;
	}

	public void SaveStageRecorderSettingTable()
	{
		SaveTable("StageRecorderSettingTable", m_ListStageRecorderSettingTable);
	}

	/// <summary>
	/// Drops every record, in memory and on disk.
	/// </summary>
	public void ClearStageRecorderSettingTable()
	{
		m_ListStageRecorderSettingTable.recorder.Clear();
		DeleteTable("StageRecorderSettingTable");
	}

	/// <summary>
	/// Removes the oldest record.
	/// </summary>
	public void MetaClearStageRecorderTable()
	{
		if (m_ListStageRecorderSettingTable.recorder.Count > 0)
		{
			m_ListStageRecorderSettingTable.recorder.RemoveAt(0);
		}
		SaveStageRecorderSettingTable();
	}

	//===========
	// Top-ups
	//===========
	public void AddReChargeSettingTable(Network.Common.ReChargeParameter param)
	{
		m_ListReChargeSettingTable.reCharge.Add(param);
		SaveReChargeSettingTable();
	}

	/// <summary>
	/// The oldest top-up, left in the table; null when there is none.
	/// </summary>
	public Network.Common.ReChargeParameter PopReChargeTable()
	{
		if (m_ListReChargeSettingTable.reCharge.Count == 0)
		{
			return null;
		}
		return m_ListReChargeSettingTable.reCharge[0];
	}

	public void SaveReChargeSettingTable()
	{
		SaveTable("ReChargeSettingTable", m_ListReChargeSettingTable);
	}

	/// <summary>
	/// Drops every top-up, in memory and on disk.
	/// </summary>
	public void ClearReChargeSettingTable()
	{
		m_ListReChargeSettingTable.reCharge.Clear();
		DeleteTable("ReChargeSettingTable");
	}

	/// <summary>
	/// Removes the oldest top-up.
	/// </summary>
	public void MetaClearReChargeTable()
	{
		if (m_ListReChargeSettingTable.reCharge.Count > 0)
		{
			m_ListReChargeSettingTable.reCharge.RemoveAt(0);
		}
		SaveReChargeSettingTable();
	}

	//===========
	// Coupons, milestones
	//===========
	public void AddCouponcodeDataSettingTable(string serialNo)
	{
		m_ListCouponcodeDataSettingTable.serial_no.Add(serialNo);
		SaveTable("CouponcodeDataSettingTable", m_ListCouponcodeDataSettingTable);
	}

	public void SaveAdjustSettingTable()
	{
		SaveTable("AdjustSettingTable", m_ListAdjustSettingTable);
	}

	//===========
	// Files
	//===========
	private static string TablePath(string fileName)
	{
		return Application.persistentDataPath + "/" + fileName + ".json";
	}

	private static T LoadTable<T>(string fileName) where T : class
	{
		string strFile = TablePath(fileName);
		if (!File.Exists(strFile))
		{
			return null;
		}
		return JsonConvert.DeserializeObject<T>(File.ReadAllText(strFile, Encoding.UTF8));
	}

	private static void SaveTable(string fileName, object table)
	{
		File.WriteAllText(TablePath(fileName), JsonConvert.SerializeObject(table), Encoding.UTF8);
	}

	private static void DeleteTable(string fileName)
	{
		string strFile = TablePath(fileName);
		if (File.Exists(strFile))
		{
			File.Delete(strFile);
		}
	}
}
