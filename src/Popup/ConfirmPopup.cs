using UnityEngine;
using System;

/// <summary>
/// Yes/No question; Yes reports true, any other close (No, or the manager destroying it) reports
/// false.
/// </summary>
public class ConfirmPopup : PopupBase
{
	private GameObject m_GUIParent;
	private GameObject m_ConfirmPopup;

	private GameObject m_PopupParentObj;

	private GameObject m_YesBtnObj;
	private GameObject m_NoBtnObj;

	private UILabel m_MessageText;
	private UILabel m_YesText;
	private UILabel m_NoText;

	private Action<bool> m_ConfirmCallBack;

	/// <summary>
	/// Relies on SetMessageText having built the prefab, as every caller calls it right after
	/// ShowPopup.
	/// </summary>
	public override void LoadPopup()
	{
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
		// Yes clears the callback before coming here, so only one answer is ever reported.
		if (m_ConfirmCallBack != null)
		{
			m_ConfirmCallBack(false);
			m_ConfirmCallBack = null;
		}

		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);

		GameObject.Destroy(m_ConfirmPopup);
		GameDataManager.instance.basePopup = null;
	}

	public void SetDelegate(Action<bool> dele)
	{
		m_ConfirmCallBack = dele;
	}

	/// <summary>
	/// Builds the popup, so it is called once per popup, right after ShowPopup.
	/// </summary>
	public void SetMessageText(string text, string yesText)
	{
		FindGameObjects();
		InitUIControls();

		m_MessageText.text = text;
		m_YesText.text = yesText;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_ConfirmPopup = Instantiate(Resources.Load("Prefabs/Popup/ConfirmPopup")) as GameObject;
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
		m_NoText.text = Localization.Get("close");

		UIEventListener.Get(m_YesBtnObj).onClick = (sender) => {
			OnYesBtnClick();
		};

		UIEventListener.Get(m_NoBtnObj).onClick = (sender) => {
			OnNoBtnClick();
		};
	}

	private void OnYesBtnClick()
	{
		if (m_ConfirmCallBack != null)
		{
			m_ConfirmCallBack(true);
			m_ConfirmCallBack = null;
		}

		GLS.Inst.PopupMgr.DestroyPopup(this);
	}

	private void OnNoBtnClick()
	{
		// DestroyPopup reports false.
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
}
