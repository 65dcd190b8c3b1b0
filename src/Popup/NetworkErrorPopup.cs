using UnityEngine;

/// <summary>
/// Tells the player the network is not reachable. The message follows
/// GameDataManager.m_nNetworkErrorPopup, set by the caller before ShowPopup: LOGIN_OFFLINE offers
/// a retry (the caller's delegate, run when the popup closes), GOOGLEPLAY_LOGOUT comes from the
/// settings' Google Play switch.
/// </summary>
public class NetworkErrorPopup : PopupBase
{
	public StageScene m_StageScene;
	private GameObject m_GUIParent;
	private GameObject m_ErrorPopup;

	private GameObject m_PopupParentObj;

	private GameObject m_YesBtnObj;

	private UILabel m_MessageText;
	private UILabel m_YesText;

	public delegate void NetworkErrorDelegate();
	private NetworkErrorDelegate m_NetworkErrorCallBack = null;

	public override void LoadPopup()
	{
		FindGameObjects();

		InitUIControls();

		m_ErrorPopup.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.error_popup);

		GameDataManager.instance.basePopup = this;
	}

	public override void DestroyPopup()
	{
		// Run once and cleared, so a second destroy does not retry again.
		if (m_NetworkErrorCallBack != null)
		{
			m_NetworkErrorCallBack();
			m_NetworkErrorCallBack = null;
		}

		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);

		GameObject.Destroy(m_ErrorPopup);
		GameDataManager.instance.basePopup = null;
	}

	public void SetDelegate(NetworkErrorDelegate dele)
	{
		m_NetworkErrorCallBack = dele;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_ErrorPopup = Instantiate(Resources.Load("Prefabs/Popup/NetworkErrorPopup")) as GameObject;
		m_ErrorPopup.transform.parent = m_GUIParent.transform;

		m_PopupParentObj = m_ErrorPopup.transform.FindChild("Popup").gameObject;

		m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;

		m_MessageText = m_PopupParentObj.transform.FindChild("MessageText/Text").GetComponent<UILabel>();
		m_YesText = m_PopupParentObj.transform.FindChild("YesBtn/Text").GetComponent<UILabel>();
	}

	private void InitUIControls()
	{
		if (GameDataManager.instance.m_nNetworkErrorPopup == GLConst.E_NETWORKERROR_TYPE.LOGIN_OFFLINE)
		{
			m_MessageText.text = Localization.Get("networkError");
			m_YesText.text = Localization.Get("retry");
		}
		else
		{
			m_MessageText.text = Localization.Get("googlePlayNetworkError");
			m_YesText.text = Localization.Get("ok");
		}

		UIEventListener.Get(m_YesBtnObj).onClick = (sender) => {
			OnYesBtnClick();
		};
	}

	private void OnYesBtnClick()
	{
		// Destroying runs the retry delegate, if one was set.
		GLS.Inst.PopupMgr.DestroyPopup(this);

		// Only the settings' handlers that closed the settings popup pass the stage scene on;
		// closing then goes back to the settings, as the popups opened from there do.
		if (m_StageScene != null)
		{
			GameDataManager.instance.m_bSettingsClose = true;

			SettingsPopup settingPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Settings) as SettingsPopup;
			settingPopup.m_StageScene = m_StageScene;
		}
	}
}
