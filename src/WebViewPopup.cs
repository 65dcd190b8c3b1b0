/*
 * Wraps a web view in a popup with a close button. Callers pass a URL through SetWebView to the
 * shared WebViewMgr, and closing tears the page down and reopens the Settings popup. LateLoadPopup
 * clears GameDataManager's m_bSettingsClose flag, and the close path sets it back to true just
 * before showing Settings.
 */
using UnityEngine;

public class WebViewPopup : PopupBase
{
    public delegate void WebViewPopupDelegate();
    /// <summary>
    /// Must be set by whoever opens this popup; it is handed unchanged to the Settings popup opened
    /// on close.
    /// </summary>
    public StageScene m_StageScene;
    private GameObject m_GUIParent;
    private GameObject m_WebViewPopup;
    private GameObject m_PopupParentObj;
    private GameObject m_CloseBtnObj;
    private WebViewPopupDelegate m_WebViewCallBack = null;

    public override void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();
        m_WebViewPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }

    public override void LateLoadPopup()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
        GameDataManager.instance.m_bSettingsClose = false;
        GameDataManager.instance.basePopup = this;
    }

    public override void DestroyPopup()
    {
        if (m_WebViewCallBack != null)
        {
            m_WebViewCallBack();
            m_WebViewCallBack = null;
        }
        GameObject.Destroy(m_WebViewPopup);
        // Destroying the prefab instance does not touch WebViewMgr, so the page is torn down
        // separately here.
        GLS.Inst.WebViewMgr.WebViewDestroy();
        GameDataManager.instance.basePopup = null;
    }

    public void SetWebView(string strUrl)
    {
        GLS.Inst.WebViewMgr.WebViewUpdate(strUrl);
    }


    #region View
    private void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;
        m_WebViewPopup = GameObject.Instantiate(Resources.Load("Prefabs/Popup/WebViewPopup")) as GameObject;
        m_WebViewPopup.transform.parent = m_GUIParent.transform;
        m_PopupParentObj = m_WebViewPopup.transform.FindChild("Popup").gameObject;
        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
    }

    private void InitUIControls()
    {
        UIEventListener.Get(m_CloseBtnObj).onClick = (GameObject sender) =>
        {
            OnCloseBtnClick();
        };
    }
    #endregion

    #region Action 
    private void OnCloseBtnClick()
    {
        if (m_WebViewCallBack != null)
        {
            m_WebViewCallBack();
            m_WebViewCallBack = null;
        }
        GLS.Inst.PopupMgr.DestroyPopup(this);
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GameDataManager.instance.m_bSettingsClose = true;
        // The cast yields null if the manager returns another popup type, and the next line would
        // then throw.
        SettingsPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Settings) as SettingsPopup;
        popup.m_StageScene = m_StageScene;
    }
    #endregion
}
