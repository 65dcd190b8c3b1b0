/*
 * Shows a friend list popup. LoadPopup hides the loading UI, creates the popup prefab under the UI
 * root, localizes its labels, copies every friend from GameData into a FriendData array and builds
 * one grid row per entry. The stored callback fires at most once, then is cleared. This happens on
 * the close button or in DestroyPopup, whichever runs first. After a close, a shared item-result
 * index of 1 reopens the free shop popup with the stage scene from the ads manager. The index is
 * then reset to 0.
 */
using UnityEngine;
using System;

public class FriendPopup : PopupBase
{
	#region Public Delegate
	public delegate void FriendPopupDelegate();
	#endregion

	#region Private Variable

	UIGrid itemGrid;
	private GameObject m_GUIParent;
	private GameObject m_FriendPopup;
	private GameObject m_PopupParentObj;
	private GameObject m_CloseBtnObj;
	private FriendPopupDelegate m_FriendCallBack;
	private GameObject[] itemObj;
	private FriendData[] friendItems;
	private DataFormFriend _friendForm;

	private UILabel m_TitleText;
	private UILabel m_CloseText;

	#endregion

	#region Public Function

	public FriendPopup(){ }

	/// <summary>
	/// FindGameObjects must run first, because InitUIControls and InitHUD use the references it
	/// fills in. Assigning a parent keeps world scale, so local scale is forced back to one
	/// afterwards.
	/// </summary>
	public override void LoadPopup() 
	{
		GLS.Inst.LoadingUI.Show(false);
		FindGameObjects();
		InitUIControls();
		InitHUD();
		m_FriendPopup.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
		GameDataManager.instance.basePopup = this;
	}

	public override void DestroyPopup()
	{
		// The callback runs before the prefab is destroyed. Nulling it means a later close path
		// does not call it again.
		if(m_FriendCallBack != null)
		{
			m_FriendCallBack();
			m_FriendCallBack = null;
		}

		UnityEngine.Object.Destroy(m_FriendPopup);
		GameDataManager.instance.basePopup = null;
	}

	public void SetDelegate(FriendPopupDelegate dele) {m_FriendCallBack = dele;}
	public void AddDelegate(FriendPopupDelegate dele) {m_FriendCallBack += dele;}
	/// <summary>
	/// The index lives on the shared GameDataManager. OnCloseBtnClick checks it for 1 and then
	/// resets it to 0.
	/// </summary>
	public void SetPopupIndex(int idx) {GameDataManager.instance.m_nItemResultIndex = idx;}

	#endregion

	#region Private Function

	void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_FriendPopup = GameObject.Instantiate(Resources.Load("Prefabs/Popup/FriendsPopup")) as GameObject;
		m_FriendPopup.transform.parent = m_GUIParent.transform;
		// Each lookup depends on the prefab's child names. If FindChild finds nothing, the
		// following .gameObject or GetComponent call throws.
		m_PopupParentObj = m_FriendPopup.transform.FindChild("Popup").gameObject;
		itemGrid = m_PopupParentObj.transform.FindChild("FriendView/FriendList/grid_item").GetComponent<UIGrid>();
		m_CloseBtnObj = m_PopupParentObj.transform.FindChild("QuitSprite").gameObject;
		m_TitleText = m_PopupParentObj.transform.FindChild ("NationLabel").GetComponent<UILabel> ();
		m_CloseText = m_PopupParentObj.transform.FindChild ("QuitSprite/Label").GetComponent<UILabel> ();
	}

	void InitUIControls()
	{
		m_TitleText.text = Localization.Get("friends");
		m_CloseText.text = Localization.Get("close");
		// SetFriendData must fill friendItems before LoadFriendData builds rows from it.
		SetFriendData();
		LoadFriendData(friendItems);
	}

	void InitHUD()
	{
		UIEventListener.Get(m_CloseBtnObj).onClick = (GameObject sender) 
		=> { OnCloseBtnClick(); } ;
	}

	void OnCloseBtnClick()
	{
		if(m_FriendCallBack != null)
		{
			m_FriendCallBack();
			m_FriendCallBack = null;
		}
		
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
		GLS.Inst.PopupMgr.DestroyPopup(this);

		// 광고 연장으로 아이템 구입하려는 팝업을 다시 연장해준다
		if(GameDataManager.instance.m_nItemResultIndex == 1)
		{
			FreeShopPopup freePopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.FreeShop) as FreeShopPopup;
			freePopup.m_StageScene = GLS.Inst.ADSMgr.m_StageScene;
		}

		GameDataManager.instance.m_nItemResultIndex = 0;
	}
	
	/// <summary>
	/// Sets the friend data.
	/// </summary>
	void SetFriendData()
	{
		// SortNo is one-based, so the friend at index 0 gets SortNo 1. An empty friend list gives
		// an empty array and no rows.
		friendItems = new FriendData[GameData.Instance.mFriends.ToList ().Count];
			
		for(int i = 0; i < GameData.Instance.mFriends.ToList().Count; i ++)
		{
			FriendData friend = new FriendData();
			_friendForm = GameData.Instance.mFriends.Get(i);

			friend.SortNo = i + 1;
			friend.ID = _friendForm.id;
			friend.NickName = _friendForm.nickName;
			friend.Picture = _friendForm.profileImg;

			friendItems[i] = friend;
		}
	}

	private void LoadFriendData(FriendData[] items)
	{
		// Existing rows are removed first, so repeated loads do not duplicate entries. A null
		// array leaves the grid empty.
		foreach (Transform t in itemGrid.transform)
		{
			GameObject.Destroy(t.gameObject);
		}
		itemGrid.transform.DetachChildren();

		if(items == null) return;
		itemObj = new GameObject[items.Length];
		int 		i = 0;
		FBFriendList firstItem = null;
		
		foreach(var data in items)
		{
			GameObject friendItemPrefab = ABManager.Instans.Get<GameObject>("Prefabs/StageScene/UI_ITEM", "FBFriendItem");

			itemObj[i] = GameObject.Instantiate(friendItemPrefab);
			itemObj[i].transform.parent = itemGrid.transform;
			itemObj[i].transform.localScale = Vector3.one;
			FBFriendList friendList = itemObj[i].GetComponent<FBFriendList>();
			friendList.SetShopData(data);
			// The index is zero-padded to five digits, so i = 7 gives "friend_item_00007" and
			// names keep a fixed width.
			friendList.gameObject.name = "friend_item_" + i.ToString("00000");
			
			if(firstItem == null)
				firstItem = friendList;
			
			i++;
		}
		
		// This asks the grid to lay out the new children on its next update.
		itemGrid.repositionNow = true;
	}

	#endregion
}
