using System.Collections.Generic;

/// <summary>
/// Play records of rounds not yet taken by the server (RECORDER_SET), oldest first.
/// </summary>
public class StageRecorderSettingTable
{
	public List<Network.Common.RequestRecorder> recorder = new List<Network.Common.RequestRecorder>();
}
