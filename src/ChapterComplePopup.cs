/*
 * Shows the completion popup for the last country in the name table, with the same lifecycle as
 * the chapter-clear popup but with no sprite and no caller-supplied index. The second line shows a
 * generic next-chapter text instead of a country. Closing goes through the popup manager.
 * DestroyPopup runs the registered callback once, destroys the instance and clears the shared
 * basePopup reference.
 */
using UnityEngine;

public class ChapterComplePopup : PopupBase
{
	private GameObject m_AlertPopup;
	private GameObject m_PopupParentObj;
	private GameObject m_GUIParent;
	private GameObject m_CloseBtnObj;
	private UILabel m_TitleText;
	private UILabel m_NationText;
	private UILabel m_NextNationText;
	private UILabel m_CloseText;
	public delegate void AlertPopupDelegate();
	/// <summary>
	/// DestroyPopup runs this chain once and then clears it; SetDelegate replaces the chain and
	/// AddDelegate chains onto it.
	/// </summary>
	private AlertPopupDelegate m_AlertCallBack = null;

	#region Public
	public override void LoadPopup()
	{
		this.FindGameObjects();
		this.InitUIControls();
		// Parenting keeps the world scale, so both levels are reset to unit local scale.
		m_AlertPopup.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
		// Registers this popup as the current one, which DestroyPopup later clears.
		GameDataManager.instance.basePopup = this;
	}

	public override void DestroyPopup()
	{
		if (m_AlertCallBack != null)
		{
			m_AlertCallBack();
			m_AlertCallBack = null;
		}
		Destroy(m_AlertPopup);
		GameDataManager.instance.basePopup = null;
	}

	public void SetDelegate(AlertPopupDelegate dele)
	{
		m_AlertCallBack = dele;
	}

	public void AddDelegate(AlertPopupDelegate dele)
	{
		m_AlertCallBack += dele;
	}
	#endregion

	#region Private Methods
	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
        m_AlertPopup = Instantiate(Resources.Load("Prefabs/Popup/ChapterComplePopup")) as GameObject;
		m_AlertPopup.transform.parent = m_GUIParent.transform;
		m_PopupParentObj = m_AlertPopup.transform.FindChild("Popup").gameObject;
		m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseSprite").gameObject;
		m_TitleText = m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
		m_NationText = m_PopupParentObj.transform.FindChild("NationLabel").GetComponent<UILabel>();
		m_NextNationText = m_PopupParentObj.transform.FindChild("NextNationLabel").GetComponent<UILabel>();
		m_CloseText = m_PopupParentObj.transform.FindChild("CloseSprite/Label").GetComponent<UILabel>();
	}

	private void InitUIControls()
	{
		string[] chapterNameKey = {"cafeFRANCE", "cafeITALY", "cafeSPAIN", "cafeUS", "cafeJAPAN"};
		m_TitleText.text = Localization.Get("congrats");
		// Index 4 is the last of the five keys, so this popup always names the JAPAN entry.
		m_NationText.text = string.Format(Localization.Get("chapterCom"), Localization.Get(chapterNameKey[4]));
		// No next country is looked up here; a fixed localized line is used instead.
		m_NextNationText.text = Localization.Get("chapterNext");
		m_CloseText.text = Localization.Get("close");
        UIEventListener.Get (m_CloseBtnObj).onClick = delegate(GameObject sender) {
			this.OnCloseBtnClick();
		};
	}

	private void OnCloseBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
	#endregion
}
