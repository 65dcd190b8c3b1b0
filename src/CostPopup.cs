/*
 * Shows a fixed notice about the cost of each play, with a single OK button that closes it. All
 * text comes from localization keys. Callers can chain an action through SetDelegate or
 * AddDelegate, which DestroyPopup runs once before destroying the instance and clearing basePopup.
 * LateLoadPopup plays no opening sound here and only registers the popup.
 */
using UnityEngine;

public class CostPopup : PopupBase
{
	private GameObject m_GUIParent;
	private GameObject m_AlertPopup;
	private GameObject m_PopupParentObj;
	private GameObject m_MessageTextObj;
	private GameObject m_YesTextObj;
	private GameObject m_YesBtnObj;
	private UILabel m_TitleText;
	private UILabel m_MessageText;
	private UILabel m_YesText;
	public delegate void AlertPopupDelegate();
	/// <summary>
	/// DestroyPopup runs this chain once and then sets it to null.
	/// </summary>
	private AlertPopupDelegate m_AlertCallBack = null;
	
	private string m_MessageString;
	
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
		m_AlertPopup = Instantiate(Resources.Load("Prefabs/Popup/CostPopup")) as GameObject;
		m_AlertPopup.transform.parent = m_GUIParent.transform;
		m_PopupParentObj = m_AlertPopup.transform.FindChild("Popup").gameObject;
		// The text objects are found by path and their UILabels are fetched below, so these paths
		// must match the prefab.
		m_MessageTextObj = m_PopupParentObj.transform.FindChild("MessageText/Text").gameObject;
		m_YesTextObj = m_PopupParentObj.transform.FindChild("YesBtn/Text").gameObject;
		m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;
		m_TitleText = m_PopupParentObj.transform.FindChild("TitleText").GetComponent<UILabel>();
		m_MessageText = m_MessageTextObj.GetComponent<UILabel>();
		m_YesText = m_YesTextObj.GetComponent<UILabel>();
	}
	
	private void InitUIControls()
	{
		m_TitleText.text = Localization.Get ( "costPerPlay");
		m_MessageText.text = Localization.Get ( "costPerPlayInfo" );
		m_YesText.text = Localization.Get ( "ok" );
		
		// OK is the only control, and it closes through the popup manager.
		UIEventListener.Get (m_YesBtnObj).onClick = delegate(GameObject sender) {
			this.OnYesBtnClick();
		};
	}
	
	private void OnYesBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
	#endregion
}
