/*
 * Start-up scene that prepares shared state, starts a connectivity check and moves on to the logo
 * scene after a short delay. LoadScene fades in and shows the StartSceneUI object. It replaces the
 * global login and constant data with fresh objects, loads client data and initialises in-app
 * billing. It then copies any saved session id into the network cookie and starts the connection
 * check. UpdateScene launches LogoScene after about 0.8 seconds whether or not isConnectCallBack
 * has run, and that callback only records the outcome in GameDataManager.
 */
using UnityEngine;

public class StartScene : FadableScene
{
    GameObject m_UIManager;
    GameObject m_StartScene;

    /// <summary>
    /// Seconds accumulated since the last reset; only ShowStartUpdate advances it.
    /// </summary>
    float m_CurrDeltaTime;
    private bool m_LaunchNextScene = false;

    public override void LoadScene()
    {
		
        base.LoadScene();
		DoFadeIn();
        FindGameObjects();


		// New objects replace any earlier login and constant data, so fields from a previous
		// session are dropped on each load.
		Network.Common.GameNetworkData.loginData = new Network.Common.LoginData();
		Network.Common.GameNetworkData.loginData.sessionData = new Network.Common.SessionData();
		Network.Common.GameNetworkData.loginData.sessionData.account = new Network.Common.Account();
		Network.Common.GameNetworkData.constData = new Network.Common.ConstData();

		GameData.Instance.LoadClient();

		GLS.Inst.IABMgr.IABInit();

		try
		{
			// The cookie is set only for a non-empty session id; any exception here is logged and
			// start-up continues.
			if (GLS.Inst.ConfigData.SESSIONId != null && GLS.Inst.ConfigData.SESSIONId.Length > 0)
			{
				Network.Common.Variables.cookie = GLS.Inst.ConfigData.SESSIONId;
			}
		}
		catch
		{
 			Debug.Log("GLS.Inst.ConfigData.SESSIONId");
		}


		GLS.Inst.NetworkMgr.ServerUrl = Network.Define.DOMAIN_GOOGLE;
		GLS.Inst.NetworkMgr.isConnect(isConnectCallBack);


        m_CurrDeltaTime = 0f;
    }

    public override void LateLoadScene()
    {
        base.LateLoadScene();
		
    }

    public override void DestroyScene()
    {
        base.DestroyScene();
        m_StartScene.SetActive(false);
    }

    /// <summary>
    /// ShowStartUpdate runs first, so on the frame it raises the flag the fade-out and scene launch
    /// happen in the same call.
    /// </summary>
    public override void UpdateScene()
    {
        base.UpdateScene();
        ShowStartUpdate();
        
        if (m_LaunchNextScene)
        {
            m_LaunchNextScene = false;
            DoFadeOut();
            GLS.Inst.SceneMgr.LaunchScene(SceneType.LogoScene, 0f, false);
        }
    }

    private void FindGameObjects()
    {
        m_UIManager = GLS.Inst.UIMgrObj;

        m_StartScene = m_UIManager.transform.FindChild("StartSceneUI").gameObject;
        m_StartScene.SetActive(true);
        m_StartScene.transform.parent = m_UIManager.transform;
        m_StartScene.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void ShowStartUpdate()
    {
        // Once the total reaches 0.8, the following frame resets it and raises the flag; at 0.02 s
        // per frame, about 40 frames accumulate before that.
        if (m_CurrDeltaTime < 0.8f)
        {
            m_CurrDeltaTime += Time.deltaTime;
        }
        else
        {
            m_CurrDeltaTime = 0f;
            m_LaunchNextScene = true;
        }
    }



	void isConnectCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("isConnectCallBack");

		GLS.Inst.LoadingUI.Show(false);

		// Error or Delay marks the network as unavailable; any other state marks it connected.
		if (request.state == UnityHTTP.RequestState.Error)
		{
			GameDataManager.instance.m_bNetworkConnect = false;
			GLS.Inst.DebugLog("isConnectCallBack Error");
		}
		else if (request.state == UnityHTTP.RequestState.Delay)
		{
			GameDataManager.instance.m_bNetworkConnect = false;
			GLS.Inst.DebugLog("isConnectCallBack Delay");
		}
		else
		{

			GameDataManager.instance.m_bNetworkConnect = true;

		}
	}

}
