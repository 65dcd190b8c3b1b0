using UnityEngine;

[AddComponentMenu("Project/Global/Managers/SceneManager")]
public class SceneManager : MonoBehaviour
{
    private const SceneType START_SCENE_TYPE = SceneType.StartScene;

    // 인게임 (게임상에서 사용될 씬 수만큼 초기화)
    private SceneBase[] m_Scenes;

    // 현재 씬, 다음 씬
    public SceneType m_CurrScene = SceneType.None;
    private SceneType m_NextScene = SceneType.None;

    // 지연 시간, 경과 시간
    private float m_DelayTime = 0f;
    private float m_DelayDeltaTime = 0f;

    // 씬의 재시작 여부
    private bool m_IsReload = false;

    // 씬의 늦은초기화 함수 실행 여부
    private bool m_IsLateLoadCalled = false;
    private bool m_IsLateLoadCalledOnGUI = false;

    // 메모리에서 납치된(?) 객체 처리
    private AsyncOperation m_UnloadAssetOp = null;

    /// <summary>
    /// Scenes are created before anything else so Update and OnGUI can index m_Scenes; the start
    /// scene is only queued here and launched by the next Update once the delay and asset unload
    /// finish.
    /// </summary>
    private void Start()
    {

        // 씬들을 생성해준다.
        CreateScenes();

        // 시스템이 아직 컨트롤 하지 않도록 None 으로 초기화
        m_CurrScene = SceneType.None;
        m_NextScene = SceneType.None;

        // 지연시간, 이전시간 초기화
        m_DelayTime = 0f;
        m_DelayDeltaTime = 0f;

        // 재시작 및 늦은초기화 (OnGUI의 경우, 애플리케이션 실행시 두번씩 실행되는 현상 방지)
        m_IsReload = false;
        m_IsLateLoadCalled = false;
        m_IsLateLoadCalledOnGUI = false;

        // 어셋번들 사용시 메모리에서 납치된(?) 객체 처리(현재 특별한 처리 없음)
        m_UnloadAssetOp = null;

        // 씬의 다국어 처리 부분
        SetTextLocalization();

        // 시스템이 처리하지 않으므로 자체적으로 처리
        LaunchScene(START_SCENE_TYPE, 0f, false);
    }

    /// <summary>
    /// A transition takes several frames: first the delay elapses and the current scene is
    /// destroyed, then UnloadUnusedAssets runs, and only when it is done does the next scene load.
    /// The current scene keeps updating during all of this.
    /// </summary>
    private void Update()
    {
        // 인게임 방식의 씬인 현재 씬 동작 하나
        if (SceneType.None != m_CurrScene)
        {
            // The first frame after a scene loads runs LateLoadScene instead of UpdateScene, so
            // UpdateScene never runs before the late load.
            if (false == m_IsLateLoadCalled)
            {
                m_Scenes[(int)m_CurrScene].LateLoadScene();
                m_IsLateLoadCalled = true;
            }
            else
            {
                m_Scenes[(int)m_CurrScene].UpdateScene();
            }
        }

        // 다음 씬이 시스템에 의해서 있어진 경우만 동작
        if (SceneType.None != m_NextScene)
        {
            // 다음 씬이 현재 씬과는 다른 씬이거나, 다음 씬이 현재 씬과 같지만 재시작이 true인 경우만 동작
            // 재시작이라는 말은 나갔다가 다시 들어온 경우
            // 씬을 나가는 순간과 들어오는 순간이 다름
            // 다음 씬이 현재 씬과 다른 경우는 나가는 순간을 체크하고 나가면 들어오는 순간을 체크
            // 재시작은 나가는 순간과 들어오는 순간을 동시에 체크
            if (m_NextScene != m_CurrScene || true == m_IsReload)
            {
                // 메모리에서 납치된(?) 객체들 처리
                if (null == m_UnloadAssetOp)
                {
                    // 현재 씬 파괴
                    DestroyCurrScene();
                }
                else
                {
                    // 메모리에서 납치된(?) 객체 처리 완료시에만 다음 씬 실행
                    if (true == m_UnloadAssetOp.isDone)
                    {
                        // 다음 씬 시작
                        LaunchNextScene();
                    }
                }
            }
        }
    }

    /// <summary>
    /// OnGUI can run several times per frame. The GUI flag only copies the Update flag, so
    /// UpdateGUI starts no earlier than the OnGUI pass after LateLoadScene has run.
    /// </summary>
    private void OnGUI()
    {
        if (SceneType.None != m_CurrScene)
        {
            if (false == m_IsLateLoadCalledOnGUI)
            {
                m_IsLateLoadCalledOnGUI = m_IsLateLoadCalled;
            }
            else
            {
                m_Scenes[(int)m_CurrScene].UpdateGUI();
            }
        }
    }

    // Scene Launch 관련 (매개변수 : 지연 시작 시간, 씬 재시작 여부)
    public void LaunchScene(SceneType nextScene, float delayTime, bool isReload)
    {
        m_NextScene = nextScene;
        m_DelayTime = delayTime;
        m_IsReload = isReload;
    }

    // 내부 멤버 함수
    private void CreateScenes()
    {
        // Slots are indexed by the SceneType value, so every SceneType used here must be below 5.
        // SceneType.None must never be used as an index.
        m_Scenes = new SceneBase[5];
        m_Scenes[(int)(SceneType.GooleScene)] = new GoogleScene();
        m_Scenes[(int)(SceneType.StartScene)] = new StartScene();
        m_Scenes[(int)(SceneType.LogoScene)] = new LogoScene();
        m_Scenes[(int)(SceneType.StageScene)] = new StageScene();
        m_Scenes[(int)(SceneType.GameScene)] = new GameScene();
    }

    /// <summary>
    /// Runs every frame until the delay has elapsed. After that, each call destroys the scene and
    /// starts a new unload, so Update stops calling it once m_UnloadAssetOp is set.
    /// </summary>
    private void DestroyCurrScene()
    {        
        // 경과 시간이 지연 시간을 넘지않았다면 계속 지연
        if (m_DelayDeltaTime < m_DelayTime)
        {
            // Example: with a delay of 1.0 at about 0.016 s per frame, destruction happens after
            // roughly 63 frames.
            m_DelayDeltaTime += Time.deltaTime;
            return;
        }

        // 초기화 하지 않았다면 즉, 게임이 최초 시작이라면 초기화 건너뛰고 즉시 씬 시작
        if (SceneType.None != m_CurrScene)
        {
            m_Scenes[(int)m_CurrScene].DestroyScene();
        }

        // 메모리에서 납치된(?) 객체 반환 시작
        m_UnloadAssetOp = Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The state is cleared before LoadScene so a scene that calls LaunchScene while loading queues
    /// a fresh transition. Sound is reset before loading so the scene's clips exist when it starts.
    /// </summary>
    private void LaunchNextScene()
    {
        // 다음 씬을 현재 씬으로
        m_CurrScene = m_NextScene;

        // 다음 씬, 지연 시간, 경과 시간 초기화
        m_NextScene = SceneType.None;
        m_DelayTime = 0f;
        m_DelayDeltaTime = 0f;

        // 재시작 및 늦은초기화 (OnGUI의 경우, 애플리케이션 실행시 두번씩 실행되는 현상 방지)
        m_IsReload = false;
        m_IsLateLoadCalled = false;
        m_IsLateLoadCalledOnGUI = false;

        // 어셋번들 사용시 메모리에서 납치된(?) 객체 처리(현재 특별한 처리 없음)
        m_UnloadAssetOp = null;

        // sound manager reset
        GLS.Inst.SoundMgr.ResetManager(m_CurrScene);
        
        // 현재 씬 로드
        m_Scenes[(int)m_CurrScene].LoadScene();
    }

    /// <summary>
    /// m_CurrScene is None before the first launch, and indexing with it can throw. The catch here
    /// only logs that case.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        try
        {
            if (null != m_Scenes)
            {
                if (null != m_Scenes[(int)m_CurrScene])
                {
                    m_Scenes[(int)m_CurrScene].OnApplicationPause(pause);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("e.Message = " + e.Message);
        }
    }

    private void OnApplicationQuit()
    {
        if (null != m_Scenes)
        {
            if (null != m_Scenes[(int)m_CurrScene])
            {
                m_Scenes[(int)m_CurrScene].OnApplicationQuit();
            }
        }
    }
   
    /// <summary>
    /// The system language is read only on the first run, while APPStart is false. Later launches
    /// reuse the stored LOCALIZATIONType.
    /// </summary>
    private void SetTextLocalization()
    {
		//앱실행 시, 언어언무에 따라 구별처리
		if (false == GLS.Inst.ConfigData.APPStart) 
		{
            GLS.Inst.ConfigData.APPStart = true;

            GoogleAnalyticsManager.instance.SetLogEvent("Unique", "app_start", "Cafe Solitaire를 실행", 1);

			if (Application.systemLanguage == SystemLanguage.German)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 1;	
			}
			else if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 2;
			} 
			else if (Application.systemLanguage == SystemLanguage.French)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 3;	 
			}
			else if (Application.systemLanguage == SystemLanguage.Indonesian)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 4;	 
			}
			else if (Application.systemLanguage == SystemLanguage.Japanese)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 5;	  
			}
			else if (Application.systemLanguage == SystemLanguage.Portuguese)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 6;	  
			}
			else if (Application.systemLanguage == SystemLanguage.ChineseTraditional
					|| Application.systemLanguage == SystemLanguage.Chinese)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 8;	 
			}
			else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 7;	 
			}
			else if (Application.systemLanguage == SystemLanguage.Thai)
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 9;	 
			}
			else
			{
				GLS.Inst.ConfigData.LOCALIZATIONType = 0;
			}	
		}
		//최초실행 종료

		if (0 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//영어
			Localization.language = "English";
		}
		else if (1 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//독일어
			Localization.language = "Deutsch";
		}
		else if (2 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//스페인어
			Localization.language = "Español";					
		}
		else if (3 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//프랑스어
			Localization.language = "Français";					
		}
		else if (4 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//인도네시아어
			Localization.language = "Bahasa Indonesia";					
		}
		else if (5 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//일본어
			Localization.language = "日本語";					
		}
		else if (6 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//포루투갈어
			Localization.language = "Portugués";					
		}
		else if (7 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//중국-심플
			Localization.language = "简体字";					
		}
		else if (8 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//중국-차베
			Localization.language = "繁體字";					
		}
		else if (9 == GLS.Inst.ConfigData.LOCALIZATIONType)
		{
			//태국어
			Localization.language = "ภาษาไทย";					
		}
    }     
}
