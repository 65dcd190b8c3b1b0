/*
 * Runs a splash scene: loading shows the GoogleSceneUI child of the shared UI manager and fades
 * in, and each scene update then counts time until two seconds pass, when it fades out and
 * launches the start scene. LoadScene must run before UpdateScene, because it resets the timer,
 * sets the launch flag and finds the UI object that DestroyScene later hides.
 */
using UnityEngine;

public class GoogleScene : FadableScene 
{
	private GameObject			m_UIManager			= null;
	private GameObject			m_GoogleScene		= null;
    
    private float               m_CurrDeltaTime      = 0.0f;
	private bool				m_LaunchNextScene	= false;
	
	// ######################################################################
	// ## LoadScene
	// ######################################################################
	public override void LoadScene()
	{
		base.LoadScene();
		
		DoFadeIn();

		FindGameObjects();

        m_CurrDeltaTime = 0;

        m_LaunchNextScene = true;
	}
	// ######################################################################
	// ## LateLoadScene
	// ######################################################################
	public override void LateLoadScene()
	{
		base.LateLoadScene();
	}
	// ######################################################################
	// ## DestroyScene
	// ######################################################################
	public override void DestroyScene()
	{
		base.DestroyScene();
		
		m_GoogleScene.SetActive(false);
    }
	// ######################################################################
	// ## UpdateScene
	// ######################################################################
	public override void UpdateScene()
	{
		base.UpdateScene();

		if( m_LaunchNextScene ) NextSceneUpdate();
    }
    
    private void VideoOnEnd()
    {
		m_LaunchNextScene = true;
    }

	private void NextSceneUpdate()
	{
		m_CurrDeltaTime	+= Time.deltaTime;
		
		if( m_CurrDeltaTime > 2.0f )
		{	
			// Clearing the flag first stops later updates from fading out and launching the start
			// scene a second time.
			m_LaunchNextScene = false;

			DoFadeOut();
			GLS.Inst.SceneMgr.LaunchScene(SceneType.StartScene, 0.0f, false);
		}
	}

	private void FindGameObjects()
	{
        m_UIManager = GLS.Inst.UIMgrObj;

        // FindChild searches only the UI manager's direct children; if no child named
        // GoogleSceneUI exists, reading gameObject from the result throws.
        m_GoogleScene = m_UIManager.transform.FindChild("GoogleSceneUI").gameObject;
		m_GoogleScene.SetActive(true);
		
		m_GoogleScene.transform.parent = m_UIManager.transform;
		m_GoogleScene.transform.localScale = new Vector3(1,1,1);
	}
}
