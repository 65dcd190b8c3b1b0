using UnityEngine;

/// <summary>
/// Asks before signing out of Google Play. Yes signs out, wipes the stored login and game data
/// and goes back to the login screen; No returns to the settings popup it was opened from.
/// </summary>
public class LogoutPopup : PopupBase
{
	public StageScene m_StageScene;
	private GameObject m_GUIParent;
	private GameObject m_LogoutPopup;

	private GameObject m_PopupParentObj;

	private GameObject m_YesBtnObj;
	private GameObject m_NoBtnObj;

	private UILabel m_MessageText;
	private UILabel m_YesText;
	private UILabel m_NoText;

	public override void LoadPopup()
	{
		FindGameObjects();

		InitUIControls();

		m_LogoutPopup.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);

		GameDataManager.instance.basePopup = this;
	}

	public override void DestroyPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);

		GameObject.Destroy(m_LogoutPopup);
		GameDataManager.instance.basePopup = null;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_LogoutPopup = Instantiate(Resources.Load("Prefabs/Popup/LogoutPopup")) as GameObject;
		m_LogoutPopup.transform.parent = m_GUIParent.transform;

		m_PopupParentObj = m_LogoutPopup.transform.FindChild("Popup").gameObject;

		m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;
		m_NoBtnObj = m_PopupParentObj.transform.FindChild("NoBtn").gameObject;

		m_MessageText = m_PopupParentObj.transform.FindChild("MessageText/Text").GetComponent<UILabel>();
		m_YesText = m_PopupParentObj.transform.FindChild("YesBtn/Text").GetComponent<UILabel>();
		m_NoText = m_PopupParentObj.transform.FindChild("NoBtn/Text").GetComponent<UILabel>();
	}

	private void InitUIControls()
	{
		m_MessageText.text = Localization.Get("googlePlayLogout");
		m_YesText.text = Localization.Get("ok");
		m_NoText.text = Localization.Get("close");

		UIEventListener.Get(m_YesBtnObj).onClick = (sender) => {
			OnYesBtnClick();
		};

		UIEventListener.Get(m_NoBtnObj).onClick = (sender) => {
			OnNoBtnClick();
		};
	}

	/// <summary>
	/// LogoScene's LoginErrorDele wipes the data: the next login starts as a new install.
	/// </summary>
	private void OnYesBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
		LogoScene.LoginErrorDele();
	}

	private void OnNoBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);

		GameDataManager.instance.m_bSettingsClose = true;

		SettingsPopup settingPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Settings) as SettingsPopup;
		settingPopup.m_StageScene = m_StageScene;
	}
}
