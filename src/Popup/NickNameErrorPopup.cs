using UnityEngine;

/// <summary>
/// Refusal shown by NicknameChangePopup for a name that is empty or too short; confirming goes
/// back to the nickname entry.
/// </summary>
public class NickNameErrorPopup : PopupBase
{
	public StageScene m_StageScene;
	private GameObject m_GUIParent;
	private GameObject m_AlertPopup;

	private GameObject m_PopupParentObj;

	private GameObject m_YesBtnObj;

	private UILabel m_MessageText;
	private UILabel m_YesText;

	/// <summary>
	/// Relies on SetMessageText having built the prefab, as the caller calls it right after
	/// ShowPopup.
	/// </summary>
	public override void LoadPopup()
	{
		m_AlertPopup.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.error_popup);

		GameDataManager.instance.basePopup = this;
	}

	public override void DestroyPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);

		GameObject.Destroy(m_AlertPopup);
		GameDataManager.instance.basePopup = null;
	}

	/// <summary>
	/// Builds the popup, so it is called once per popup, right after ShowPopup.
	/// </summary>
	public void SetMessageText(string text)
	{
		FindGameObjects();
		InitUIControls();

		m_MessageText.text = text;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_AlertPopup = Instantiate(Resources.Load("Prefabs/Popup/NickNameErrorPopup")) as GameObject;
		m_AlertPopup.transform.parent = m_GUIParent.transform;

		m_PopupParentObj = m_AlertPopup.transform.FindChild("Popup").gameObject;

		m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;

		m_MessageText = m_PopupParentObj.transform.FindChild("MessageText/Text").GetComponent<UILabel>();
		m_YesText = m_PopupParentObj.transform.FindChild("YesBtn/Text").GetComponent<UILabel>();
	}

	private void InitUIControls()
	{
		m_YesText.text = Localization.Get("ok");

		UIEventListener.Get(m_YesBtnObj).onClick = (sender) => {
			OnYesBtnClick();
		};
	}

	private void OnYesBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);

		NicknameChangePopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NicknameChange) as NicknameChangePopup;
		_popup.m_StageScene = m_StageScene;
	}
}
