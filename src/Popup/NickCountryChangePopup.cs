using UnityEngine;

/// <summary>
/// The account hub: shows the nickname and the country with the wait left before each may be
/// changed again, and opens NicknameChangePopup and CountryChangePopup, whose flows come back here.
/// </summary>
public class NickCountryChangePopup : PopupBase
{
	public StageScene m_StageScene;
	private GameObject m_GUIParent;
	private GameObject m_HubPopup;

	private GameObject m_PopupParentObj;

	private GameObject m_NicknameBtnObj;
	private GameObject m_CountryBtnObj;
	private GameObject m_CloseBtnObj;

	private UILabel m_NicknameText;
	private UILabel m_NicknameTimeText;
	private UILabel m_CountryText;
	private UILabel m_CountryTimeText;
	private UILabel m_CloseText;

	private UISprite m_CountrySprite;

	public override void LoadPopup()
	{
		FindGameObjects();

		InitUIControls();

		m_HubPopup.transform.localScale = Vector3.one;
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

		GameObject.Destroy(m_HubPopup);
		GameDataManager.instance.basePopup = null;
	}

	public override void UpdatePopup()
	{
		// The labels follow the waits every frame and go blank at zero. LogoScene reduces the waits
		// by the time spent offline, and StageScene.Update counts them down while it is up.
		m_NicknameTimeText.text = GetWaitText(GameDataManager.instance._nicknameTime);
		m_CountryTimeText.text = GetWaitText(GameDataManager.instance._countryTime);
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_HubPopup = Instantiate(Resources.Load("Prefabs/Popup/NickCountryChangePopup")) as GameObject;
		m_HubPopup.transform.parent = m_GUIParent.transform;

		m_PopupParentObj = m_HubPopup.transform.FindChild("Popup").gameObject;

		m_NicknameBtnObj = m_PopupParentObj.transform.FindChild("NicknameView/ChangeBtn").gameObject;
		m_CountryBtnObj = m_PopupParentObj.transform.FindChild("CountryView/ChangeBtn").gameObject;
		m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;

		m_NicknameText = m_PopupParentObj.transform.FindChild("NicknameView/NickLabel").GetComponent<UILabel>();
		m_NicknameTimeText = m_PopupParentObj.transform.FindChild("NicknameView/TimeLabel").GetComponent<UILabel>();
		m_CountryText = m_PopupParentObj.transform.FindChild("CountryView/CountryLabel").GetComponent<UILabel>();
		m_CountryTimeText = m_PopupParentObj.transform.FindChild("CountryView/TimeLabel").GetComponent<UILabel>();
		m_CloseText = m_PopupParentObj.transform.FindChild("CloseBtn/Label").GetComponent<UILabel>();

		m_CountrySprite = m_PopupParentObj.transform.FindChild("CountryView/CountrySprite").GetComponent<UISprite>();
	}

	private void InitUIControls()
	{
		m_CloseText.text = Localization.Get("close");

		m_NicknameText.text = GameDataManager.instance._nickname;

		// As in CountryConfirmPopup: the name from the nation table, the flag sprite named by code3.
		for (int i = 0; i < GameData.Instance.mNations.ToList().Count; i++)
		{
			if (GameData.Instance.mNations.Get(i).code3 == GameDataManager.instance._country)
			{
				m_CountryText.text = GameData.Instance.mNations.Get(i).full_name;
				break;
			}
		}
		m_CountrySprite.spriteName = GameDataManager.instance._country;

		m_NicknameTimeText.text = GetWaitText(GameDataManager.instance._nicknameTime);
		m_CountryTimeText.text = GetWaitText(GameDataManager.instance._countryTime);

		UIEventListener.Get(m_NicknameBtnObj).onClick = (sender) => {
			OnNicknameBtnClick();
		};

		UIEventListener.Get(m_CountryBtnObj).onClick = (sender) => {
			OnCountryBtnClick();
		};

		UIEventListener.Get(m_CloseBtnObj).onClick = (sender) => {
			OnCloseBtnClick();
		};
	}

	private string GetWaitText(float time)
	{
		if (time > 0)
		{
			return Util.NumberToDate(time);
		}
		return string.Empty;
	}

	/// <summary>
	/// Refused while the wait from the last change runs; the label shows what is left.
	/// </summary>
	private void OnNicknameBtnClick()
	{
		if (GameDataManager.instance._nicknameTime > 0)
		{
			return;
		}

		GLS.Inst.PopupMgr.DestroyPopup(this);

		NicknameChangePopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NicknameChange) as NicknameChangePopup;
		_popup.m_StageScene = m_StageScene;
	}

	private void OnCountryBtnClick()
	{
		if (GameDataManager.instance._countryTime > 0)
		{
			return;
		}

		GLS.Inst.PopupMgr.DestroyPopup(this);

		CountryChangePopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CountryChange) as CountryChangePopup;
		_popup.m_StageScene = m_StageScene;
	}

	private void OnCloseBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
}
