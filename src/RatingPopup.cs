/*
 * Asks the player to rate the game, with Yes and Later buttons wired in InitUIControls. Yes sends
 * true to the confirm callback, destroys the popup, sets GameDataManager's m_nGooglePlayRate to 1
 * and opens the store page in the browser. Later only destroys the popup, so DestroyPopup sends
 * false to any pending callback.
 */
using UnityEngine;
using System;


public class RatingPopup : PopupBase
{
	private GameObject 						m_GUIParent;
	private GameObject						m_ConfirmPopup;

	private GameObject 						m_PopupParentObj;

	private GameObject						m_YesBtnObj;
	private GameObject						m_NoBtnObj;

	private UILabel							m_MessageText;
	private UILabel						m_YesText;
	private UILabel						m_NoText;

	private System.Action<bool>				m_ConfirmCallBack;
	
	public override void LoadPopup()
	{
		FindGameObjects();

		InitUIControls();

		// Assigning transform.parent keeps the world scale, so both local scales are reset to one
		// under the UI root.
		m_ConfirmPopup.transform.localScale = Vector3.one;
		
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);

		GameDataManager.instance.basePopup = this;
	}
	
	public override void DestroyPopup()
	{
		if (m_ConfirmCallBack != null)
		{
			m_ConfirmCallBack(false);
			m_ConfirmCallBack = null;
		}
		
		// Unlike the nickname popups, closing this one plays no sound.
		GameObject.Destroy(m_ConfirmPopup);
		GameDataManager.instance.basePopup = null;
	}

	public void SetDelegate(System.Action<bool> dele)
	{
		m_ConfirmCallBack = dele;
	}
	
	public void AddDelegate(System.Action<bool> dele)
	{
		m_ConfirmCallBack += dele;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_ConfirmPopup = GameObject.Instantiate (Resources.Load("Prefabs/Popup/RatingPopup")) as GameObject;
		m_ConfirmPopup.transform.parent = m_GUIParent.transform;

		m_PopupParentObj = m_ConfirmPopup.transform.FindChild("Popup").gameObject;

		m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;
		m_NoBtnObj = m_PopupParentObj.transform.FindChild("NoBtn").gameObject;

		m_MessageText = m_PopupParentObj.transform.FindChild("MessageText/Text").GetComponent<UILabel>();
		m_YesText = m_PopupParentObj.transform.FindChild("YesBtn/Text").GetComponent<UILabel>();
		m_NoText = m_PopupParentObj.transform.FindChild("NoBtn/Text").GetComponent<UILabel>();
	}

	private void InitUIControls()
	{
		m_MessageText.text = Localization.Get("ratingInfo");
		m_YesText.text = Localization.Get("yes");
		m_NoText.text = Localization.Get("later");
		
		UIEventListener.Get(m_YesBtnObj).onClick = (GameObject sender) => { OnYesBtnClick(); };
		UIEventListener.Get(m_NoBtnObj).onClick = (GameObject sender) => { OnNoBtnClick(); };
	}

	private void OnYesBtnClick()
	{
		// The callback is cleared after getting true, so DestroyPopup below does not also send it
		// false.
		if (m_ConfirmCallBack != null)
		{
			m_ConfirmCallBack(true);
			m_ConfirmCallBack = null;
		}

		GLS.Inst.PopupMgr.DestroyPopup(this);
		// Records that the player chose to rate; Later leaves this value untouched.
		GameDataManager.instance.m_nGooglePlayRate = 1;
		
		// url 웹브라우저로 열기
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
	}

	private void OnNoBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}

	
}
