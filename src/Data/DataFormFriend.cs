using UnityEngine;

/// <summary>
/// A friend shown by FriendPopup, with the profile picture loaded by StageUIManager.
/// </summary>
public class DataFormFriend
{
	public int sortNo;
	public string id;
	public string nickName;
	public Texture2D profileImg;
}
