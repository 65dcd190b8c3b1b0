using UnityEngine;


/// <summary>
/// Drives the game scene through ready, play and game-over states each frame.
/// </summary>
public class GameScene : FadableScene {
	// 리소스 경로 선언
	const string SCENE_RES_PATH 	= "Prefabs/GameScene/";
	const string SCENE_TEX_PATH 	= "Textures/GameScene/";
	
	GameUIManager	m_GameUIMgr;						// game의 ui 매니저 스크립트
	GameManager		m_GameMgr;							// game 매니저 스크립트
		
	// 하위 Object
	Camera m_RenderCam;									// 랜더 카메라
	GameObject m_UIManager;								// UIManager 상위 Object
	GameObject m_GameScene;								// GameScene 상위 Object
	GameObject m_GameSceneUI;							// GameSceneUI 상위 Object
	
	// 현재 상태
	GameSceneState m_GameState;
	
	public float m_GameOverTime;
		
	/************************************************
	 * override function
	 ***********************************************/
	
	// BaseScene override function
	public override void LoadScene()
	{
		base.LoadScene();
		
		// 하위 Object 초기화
		FindGameObjects();
		// 텍스쳐 로딩
		LoadTextures();
		// GameUIManager 초기화
		InitGameUIManager();
		// GameManager 초기화
		InitGameManager();
		
		// Ready 상태 초기화
		m_GameState = GameSceneState.GameReady;
		
		// 화면 페이드아웃으로 시작
		DoFadeIn();
	}
	
	// BaseScene override function
	public override void LateLoadScene() {
		base.LateLoadScene();
	}
	
	// BaseScene override function
	public override void DestroyScene() {
		// Game manager cleanup runs before the managers are destroyed, since it goes through
		// GameMgr.
		GameMgr.InitGameScene();

		// 매니저 클래스 파괴
		Destroy(m_GameUIMgr);
		Destroy(m_GameMgr);

		m_GameSceneUI.SetActive(false);
		m_GameScene.SetActive(false);
		
		base.DestroyScene();
	}
	
	// BaseScene override function
	public override void UpdateScene() {
		base.UpdateScene();
		
		GameSceneUpdate(m_GameState);
	}
	
	// BaseScene override function
	public override void OnApplicationPause(bool pause) 
	{
		// Shows the pause popup only during play with no popup open and outside the tutorial.
		if (pause == true)
		{
			try
			{
				if (m_GameState == GameSceneState.GameStart &&
					!GLS.Inst.PopupMgr.HasPopup() &&
					GameDataManager.instance.m_bTutorialStart == false)
				{
					GameUIMgr.ShowGamePausePopup();
				}
			}
			catch(System.Exception e)
			{
				Debug.Log("e.Message = " + e.Message);
			}
		}
	}
	
	// BaseScene override function
	public override void OnApplicationQuit() {}
	
	/************************************************
	 * getter setter
	 ***********************************************/
	
	// GameUIManager getter
	public GameUIManager GameUIMgr {
		get { return m_GameUIMgr; }
	}
	
	// GameManager getter
	public GameManager GameMgr {
		get { return m_GameMgr; }
	}
	
	// 현재 상태 getter
	public GameSceneState GameState {
		get { return m_GameState; }
		set { m_GameState = value; }
	}
	
	/************************************************
	 * private function
	 ***********************************************/
	
	// GameUIManager 초기화
	void InitGameUIManager() {
		// Managers are added once; repeated loads reuse the existing components.
		if (m_GameUIMgr == null) {
			m_GameUIMgr = m_GameSceneUI.AddComponent<GameUIManager>();
			m_GameUIMgr.m_GameScene = this;
		}
	}

	// GameManager 초기화
	void InitGameManager() {
		if (m_GameMgr == null) {
			m_GameMgr = m_GameScene.AddComponent<GameManager>();
			m_GameMgr.m_GameScene = this;
		}
	}
	
	// 하위 Object 초기화
	void FindGameObjects() {
		// UI Manager 로딩
		m_UIManager =  GLS.Inst.UIMgrObj;
		
		// GameScene 로딩
		m_GameScene = m_UIManager.transform.Find("GameScene").gameObject;
		m_GameScene.SetActive(true);
		
		// GameSceneUI 로딩
		m_GameSceneUI = m_UIManager.transform.FindChild("GameSceneUI").gameObject;
		m_GameSceneUI.SetActive(true);
	}
	
	// 텍스쳐 로딩
	void LoadTextures()
	{
	}
	
	/// <summary>
	/// Game scene 현재 상태 처리
	/// </summary>
	/// <param name='state'>
	/// 현재 상태
	/// </param>
	void GameSceneUpdate(GameSceneState state)
	{
		switch (state)
		{
		case GameSceneState.GameReady:
			
			GameUIMgr.GameUIManagerReadyUpdate();
		
			break;
		case GameSceneState.GameStart:
			
			// gameUIManager 갱신
			GameUIMgr.GameUIManagerUpdate();

			// gameManager 갱신
			GameMgr.GameManagerUpdate();

			break;
		case GameSceneState.GameOver:

			// Waits past 1.5 seconds before showing the result, then moves to GameOverEnd so it
			// runs once.
			m_GameOverTime += Time.deltaTime;
			if( m_GameOverTime > 1.5f ){
				m_GameOverTime = 0.0f;
				m_GameState = GameSceneState.GameOverEnd;
				GameMgr.SetClearData(false, GameUIMgr.m_fGameTime);
				GameMgr.AvtiveGameResultPopup(false);


			}
			
			break;
		case GameSceneState.GameOverWin:	
			m_GameOverTime += Time.deltaTime;
			// Same 1.5 second delay before the card selection step opens.
			if( m_GameOverTime > 1.5f ){			
				GameUIMgr.SetGameOverCardActive(true);
				m_GameOverTime = 0.0f;
				m_GameState = GameSceneState.GameOverCard;
			}
			break;
		case GameSceneState.GameOverTime:	// 카드 선택 결과 갱신(시간)
			GameUIMgr.DrawGameOverTimeText();
			break;
		case GameSceneState.GameOverCard:	// 카드 선택 결과 갱신(카드 선택)
			GameUIMgr.DrawGameOverCardText();
			break;
		// Idle state that stops the game-over handlers from running again.
		case GameSceneState.GameOverEnd:	// 임시 상태				
			break;
		}
	}

	public void SceneChange() {
		// Sets a short escape cooldown and turns auto attack off before leaving for the stage
		// scene.
		GameDataManager.instance.m_fCheckEscTime = 0.5f;
		GameDataManager.instance.autoAttackOnOff = false;
		DoFadeOut();
		GLS.Inst.SceneMgr.LaunchScene(SceneType.StageScene, 0.0f, false);
	}
}
