using UnityEngine;

/// <summary>
/// Loads the list-row prefabs (CashItem, CountryItem, FBFriendItem, ...) that the popups fill their
/// grids with. The rows ship with the game, so an asset is loaded from "bundlePath/assetName" as
/// Resources holds it.
/// </summary>
public class ABManager
{
	private static ABManager s_Instans = null;

	public static ABManager Instans
	{
		get
		{
			if (s_Instans == null)
			{
				s_Instans = new ABManager();
			}
			return s_Instans;
		}
	}

	public T Get<T>(string bundlePath, string assetName) where T : Object
	{
		return Resources.Load<T>(bundlePath + "/" + assetName);
	}
}
