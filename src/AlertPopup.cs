/*
 * Shows a one-button alert. SetMessageText creates the AlertPopup prefab under the UI root, finds
 * its labels and button, and fills them. It must run before LoadPopup, which only rescales objects
 * that already exist. The Yes button hands the popup to the popup manager for closing.
 * DestroyPopup runs the stored callback once, destroys the prefab instance and clears the shared
 * basePopup slot that LateLoadPopup set.
 */
using UnityEngine;

public class AlertPopup : PopupBase
{
    public delegate void AlertPopupDelegate();
    /// <summary>
    /// DestroyPopup invokes this and then clears it; while it is null, closing runs nothing.
    /// </summary>
    private AlertPopupDelegate m_AlertCallBack = null;

    private GameObject m_GUIParent = null;
    private GameObject m_AlertPopup = null;

    //////////////////////////////////////////////////////////////////////////

    private GameObject m_PopupParentObj = null;
    private GameObject m_MessageTextObj = null;
    private GameObject m_YesTextObj = null;
    private GameObject m_YesBtnObj = null;

    private UILabel m_MessageText = null;
    private UILabel m_YesText = null;

    private string m_MessageString = null;

    override public void LoadPopup()
    {
        m_AlertPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }

    override public void LateLoadPopup()
    {
        GameDataManager.instance.basePopup = this;
    }

    override public void DestroyPopup()
    {
        if (m_AlertCallBack != null)
        {
            m_AlertCallBack();
            // Clearing it after the call means a second DestroyPopup on this instance won't run
            // the callback again.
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
        // Adds to any callback already stored instead of replacing it; += on a null delegate
        // simply stores the new one.
        m_AlertCallBack += dele;
    }

    //////////////////////////////////////////////////////////////////////////

    public void SetMessageText(string text, string btnText)
    {
        // A번입장요청 후에 Load함수로 처리할 경우 Allocate되기 전에 호출되기에 널을 반복처리하니 이렇게 코딩함.

        if (m_MessageText == null)
        {
            m_MessageString = text;
        }
        else
        {
            m_MessageText.text = text;
        }

        FindGameObjects();
        InitUIControls();

        // Text saved before the labels existed goes into the label found just now; a null or empty
        // saved string skips this step.
        if (m_MessageString != null && m_MessageString.Length > 0)
        {
            m_MessageText.text = m_MessageString;
        }

        m_YesText.text = btnText;
    }

    void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;

        // Each call creates a new prefab instance and parents it under the UI root object.
        m_AlertPopup = Instantiate(Resources.Load("Prefabs/Popup/AlertPopup")) as GameObject;
        m_AlertPopup.transform.parent = m_GUIParent.transform;

        m_PopupParentObj    = m_AlertPopup.transform.FindChild("Popup").gameObject;
        m_MessageTextObj    = m_PopupParentObj.transform.FindChild("MessageText/Text").gameObject;
        m_YesTextObj        = m_PopupParentObj.transform.FindChild("YesBtn/Text").gameObject;
        m_YesBtnObj         = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;

		m_MessageText   = m_MessageTextObj.GetComponent<UILabel>();
		m_YesText       = m_YesTextObj.GetComponent<UILabel>();
	}

    void InitUIControls()
    {
        UIEventListener.Get(m_YesBtnObj).onClick = delegate(GameObject sender)
        {
            OnYesBtnClick();
        };
    }

    void OnYesBtnClick()
    {
        GLS.Inst.PopupMgr.DestroyPopup(this);
    }



}
