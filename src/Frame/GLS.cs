using UnityEngine;

/// <summary>
/// The global singleton on the root object. The engine's scene used to hold the UI root, the
/// camera and the managers; Awake now builds them in an order that works: the UI root and camera,
/// the settings, the popup manager and the loading overlay first (scenes and popups reach them),
/// then the managers, and SceneManager last, because its Start launches the first scene and needs
/// the others started before it.
/// </summary>
[AddComponentMenu("Project/Global/GLS")]
public class GLS : MonoBehaviour
{
    // UI 루트 / 카메라 오브젝트 이름
    private const string UI_ROOT_OBJNAME = "UIRoot";
    private const string UI_CAMERA_OBJNAME = "Camera";

    // 네트워크 매니저 오브젝트 이름 (Protocols 오브젝트가 이 오브젝트의 부모 밑에 생성됨)
    private const string NETWORK_OBJNAME = "NetworkManager";

    // 구글 에널리틱스 SDK 오브젝트 이름
    private const string GOOGLE_ANALYTICS_OBJNAME = "GAv4";

    public static GLS Inst = null;

    public GameObject UIMgrObj = null;
    public GameObject UICamObj = null;

    public GLSConfigData ConfigData = null;
    public PopupManager PopupMgr = null;
    public LoadingUI LoadingUI = null;

    public SoundManager SoundMgr = null;
    public HttpNetworkManager NetworkMgr = null;
    public GPGSManager GPGSMgr = null;
    public IABManager IABMgr = null;
    public ADSManager ADSMgr = null;
    public WebViewManager WebViewMgr = null;
    public OneSignalManager OneSignalMgr = null;
    public SceneManager SceneMgr = null;

    private void Awake()
    {
        Inst = this;

        // UI 루트와 UI 카메라 (씬, 팝업, 로딩 UI 가 이 밑에 붙는다)
        UIMgrObj = new GameObject(UI_ROOT_OBJNAME);
        UIMgrObj.transform.parent = transform;

        UICamObj = new GameObject(UI_CAMERA_OBJNAME);
        UICamObj.transform.parent = UIMgrObj.transform;
        UICamObj.AddComponent<Camera>();

        // 설정 데이터, 팝업 매니저, 로딩 UI
        ConfigData = new GLSConfigData();
        PopupMgr = gameObject.AddComponent<PopupManager>();
        LoadingUI = new LoadingUI(UIMgrObj);

        // Analytics first: SoundManager and SceneManager log events in their Start through
        // GoogleAnalyticsManager.instance, which its own Start sets.
        GameObject analyticsObj = new GameObject(GOOGLE_ANALYTICS_OBJNAME);
        analyticsObj.transform.parent = transform;
        GoogleAnalyticsManager analyticsMgr = gameObject.AddComponent<GoogleAnalyticsManager>();
        analyticsMgr.m_GoogleAnalyticsMgr = analyticsObj.AddComponent<GoogleAnalyticsV4>();

        SoundMgr = gameObject.AddComponent<SoundManager>();

        // On a child: HttpNetworkManager parents its "Protocols" object to its own parent.
        GameObject networkObj = new GameObject(NETWORK_OBJNAME);
        networkObj.transform.parent = transform;
        NetworkMgr = networkObj.AddComponent<HttpNetworkManager>();

        GPGSMgr = gameObject.AddComponent<GPGSManager>();
        IABMgr = gameObject.AddComponent<IABManager>();
        ADSMgr = gameObject.AddComponent<ADSManager>();
        WebViewMgr = gameObject.AddComponent<WebViewManager>();
        OneSignalMgr = gameObject.AddComponent<OneSignalManager>();

        // 씬 매니저는 마지막 (Start 에서 첫 씬을 시작한다)
        SceneMgr = gameObject.AddComponent<SceneManager>();
    }

    public bool IsAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public bool IsIPhone()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public void DebugLog(string msg)
    {
        Debug.Log(msg);
    }

    public void DebugLogError(string msg)
    {
        Debug.LogError(msg);
    }

    public void DebugLogWarning(string msg)
    {
        Debug.LogWarning(msg);
    }

    /// <summary>
    /// A debug aid called after most non-zero server codes. The caller shows its own popup for the
    /// player, so this only writes a log line.
    /// </summary>
    public void DebugAlertPopup(string msg)
    {
        Debug.Log("DebugAlertPopup: " + msg);
    }
}
