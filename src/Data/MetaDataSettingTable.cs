using System.Collections.Generic;

/// <summary>
/// The queue of uploads still to send, one command (RECORDER_SET or SHOP_RECHARGE) per entry, in
/// the order they were queued.
/// </summary>
public class MetaDataSettingTable
{
	public List<string> netWorkUrl = new List<string>();
}
