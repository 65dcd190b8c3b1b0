/*
 * Shows a one-button alert from the shared AlertPopup prefab and, when OK is pressed, closes
 * itself and reopens the coupon code popup. The UI is built in SetMessageText, not in LoadPopup.
 * LoadPopup only rescales m_AlertPopup and m_PopupParentObj, which exist only after SetMessageText
 * has created them.
 */
using UnityEngine;

public class CouponCodeAlert : PopupBase
{
	public StageScene m_StageScene;
	private GameObject m_GUIParent;
	private GameObject m_AlertPopup;

	private GameObject m_PopupParentObj;
	
	private GameObject m_MessageTextObj;
	private GameObject m_YesTextObj;
	private GameObject m_YesBtnObj;

	private UILabel m_MessageText;
	private UILabel m_YesText;

	public delegate void AlertPopupDelegate();
	AlertPopupDelegate m_AlertCallBack = null;
 
	public override void LoadPopup()
	{
        m_AlertPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }
	
	public override void LateLoadPopup()
	{
        GameDataManager.instance.basePopup = this;
    }
	public override void DestroyPopup()
	{
		if( m_AlertCallBack != null )
		{
			m_AlertCallBack();
			m_AlertCallBack = null;
		}
		GameObject.Destroy(m_AlertPopup);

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
	
	private string m_MessageString;
	/// <summary>
	/// Instantiates the prefab and wires the OK button as well as setting text. On a first call the
	/// label does not exist yet, so the text is held in m_MessageString and applied after
	/// FindGameObjects. A null or empty text leaves the prefab's message in place.
	/// </summary>
	public void SetMessageText(string text)
	{
		if( m_MessageText == null )
		{
			m_MessageString = text;
		}
		else
		{
			m_MessageText.text = text;
		}

        FindGameObjects();
        InitUIControls();

        if (m_MessageString != null && m_MessageString.Length > 0)
            m_MessageText.text = m_MessageString;

        m_YesText.text = Localization.Get( "ok" );
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_AlertPopup = Instantiate(Resources.Load("Prefabs/Popup/AlertPopup")) as GameObject;
		m_AlertPopup.transform.parent = m_GUIParent.transform;
		m_PopupParentObj = m_AlertPopup.transform.FindChild("Popup").gameObject;
		m_MessageTextObj = m_PopupParentObj.transform.FindChild("MessageText/Text").gameObject;
		m_YesTextObj = m_PopupParentObj.transform.FindChild("YesBtn/Text").gameObject;
		m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;
		
		m_MessageText = m_MessageTextObj.GetComponent<UILabel>();
		m_YesText = m_YesTextObj.GetComponent<UILabel>();
	}
	private void InitUIControls()
	{
		UIEventListener.Get( m_YesBtnObj ).onClick = (sender)=>{
			OnYesBtnClick();
		};
	}

	/// <summary>
	/// Destroys this alert first, then opens the coupon popup and passes the StageScene on.
	/// </summary>
	private void OnYesBtnClick()
	{
        GLS.Inst.PopupMgr.DestroyPopup(this);

        CouponCodePopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCode) as CouponCodePopup;
        _popup.m_StageScene = m_StageScene;
    }
}
