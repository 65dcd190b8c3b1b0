using UnityEngine;

/// <summary>
/// The blocking "Loading" overlay under the UI root, reached as GLS.Inst.LoadingUI. Show turns it
/// on and off; Text sets its caption from a localization key ("cleaning", "roasting", ...). The
/// caption stays until the next Text call.
/// </summary>
public class LoadingUI
{
    // 로딩 UI 오브젝트 이름
    private const string LOADING_OBJNAME = "Loading";
    private const string LOADING_LABEL_OBJNAME = "Label";

    private GameObject m_LoadingObj = null;
    private UILabel m_LoadingText = null;

    public LoadingUI(GameObject uiRootObj)
    {
        m_LoadingObj = new GameObject(LOADING_OBJNAME);
        m_LoadingObj.transform.parent = uiRootObj.transform;

        GameObject labelObj = new GameObject(LOADING_LABEL_OBJNAME);
        labelObj.transform.parent = m_LoadingObj.transform;
        m_LoadingText = labelObj.AddComponent<UILabel>();

        // 처음에는 숨김
        m_LoadingObj.SetActive(false);
    }

    public void Show(bool show)
    {
        m_LoadingObj.SetActive(show);
    }

    public void Text(string key)
    {
        m_LoadingText.text = Localization.Get(key);
    }
}
