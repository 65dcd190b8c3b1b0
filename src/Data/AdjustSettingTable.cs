/// <summary>
/// Which milestone stages (1st, 10th, 20th and 30th of each chapter) have already been reported
/// once by GameManager.AdJustTrackEvent.
/// </summary>
public class AdjustSettingTable
{
	public bool stage1_1;
	public bool stage1_10;
	public bool stage1_20;
	public bool stage1_30;
	public bool stage2_1;
	public bool stage2_10;
	public bool stage2_20;
	public bool stage2_30;
	public bool stage3_1;
	public bool stage3_10;
	public bool stage3_20;
	public bool stage3_30;
	public bool stage4_1;
	public bool stage4_10;
	public bool stage4_20;
	public bool stage4_30;
	public bool stage5_1;
	public bool stage5_10;
	public bool stage5_20;
	public bool stage5_30;
}
