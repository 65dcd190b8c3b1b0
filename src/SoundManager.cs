using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the "Sounds" container. Global clips live on one object for the whole app; scene clips live
/// on an object that is rebuilt at every scene change. Every clip gets its own AudioSource, keyed
/// by clip name.
/// </summary>
[AddComponentMenu("Project/Global/Managers/SoundManager")]
public class SoundManager : MonoBehaviour
{
    // 리소스가 사운드임을 명시
    private const string SOUND_RES_PATH = "AudioClips/{0}";

    // 사운드 컨테이너 오브젝트 이름
    private const string SOUND_PARENT_OBJNAME = "Sounds";

    // 전역 사운드 오브젝트 이름
    private const string GLOBAL_SOUND_OBJNAME = "GlobalSound";
    
    // 사운드들을 모아둔 오브젝트
    private GameObject m_SoundParentObj = null;

    // 전역 사운드와 씬 사운드
    private GameObject m_GlobalSound = null;
    /// <summary>
    /// Set to null while no scene has been loaded. Every scene-sound method returns early in that
    /// state.
    /// </summary>
    private GameObject m_SceneSound = null;

    // 전역 사운드와 씬 사운드 각각 가지고 있는 사운드 리스트 (재생이 꺼져있든 말든, 씬이 변경 되기 전에는 종료 시키지 않는다.)
    private Dictionary<string, AudioSource> m_GlobalSoundList = null;
    private Dictionary<string, AudioSource> m_SceneSoundList = null;

    // 현재 씬 타입 (해당 씬들의 사운드는 게임시 사용되므로, 필요시 타입을 가져다 사용)
    private SceneType m_CurrSceneType = SceneType.None;

    // 현재 루프중인 사운드만
    private AudioSource m_CurrLoopAudioSrc = null;

    // 튜토리얼용 사운드
    private AudioSource m_TutorialAudioSrc = null;

    // 게임 씬용 사운드
    private AudioSource m_GameSceneAudioSrc = null;

    private void Start()
    {
        // 사운드 컨테이너 생성
        m_SoundParentObj = new GameObject(SOUND_PARENT_OBJNAME);

        // 전역 사운드와 씬 사운드 초기화
        m_GlobalSound = null;
        m_SceneSound = null;

        // 전역 사운드와 씬 사운드 각각 가지고 있는 사운드 리스트 초기화
        m_GlobalSoundList = new Dictionary<string, AudioSource>();
        m_SceneSoundList = new Dictionary<string, AudioSource>();

        // 현재 씬 타입 초기화
        m_CurrSceneType = SceneType.None;

        // 현재 루프중인 사운드만 초기화
        m_CurrLoopAudioSrc = null;

        // 튜토리얼용 사운드 초기화
        m_TutorialAudioSrc = null;

        // 게임용 사운드 초기화
        m_GameSceneAudioSrc = null;

        // 전역 사운드 리스트 생성
        MakeGlobalSoundList();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Must run before any scene sound is played for the new scene. The old scene object is
    /// destroyed first so its clips lose their references and can be unloaded.
    /// </summary>
    public void ResetManager(SceneType currSceneType)
    {
        // 씬 사운드 초기화 (아래 참조 : iOS 게임이 잠깐 버벅거리는 이유)
        // 파괴 및 메모리 해제를 하지 않으면 모바일에서 Pause 시 외부 과부화로 앱이 튕기는 경우 방지
        // 파괴 및 메모리 해제를 항상하면 iOS는 버벅거려서 특수 상황에서만 사용
        DestroyCurrentSounds();

        // 현재 씬 타입 확인
        m_CurrSceneType = currSceneType;

        // 현재 씬에 대한 씬 사운드 오브젝트 생성
        m_SceneSound = new GameObject(m_CurrSceneType.ToString());
        // Parented under the container so that destroying m_SceneSound removes every AudioSource
        // it holds.
        m_SceneSound.transform.parent = m_SoundParentObj.transform;

        // 현재 씬에 대한 씬 사운드 리스트 생성
        MakeCurrentSceneSoundList();
    }

    // 튜토리얼 사운드
    public void PlayTutorialSound(string tutoType)
    {
        if (null == m_SceneSound)
        {
            return;
        }

        // Reuses a single tutorial source: the clip is swapped and any earlier playback is stopped
        // before the one-shot plays.
        MakeTutorialSoundList(tutoType);
        
        if (null == m_TutorialAudioSrc)
        {
			GLS.Inst.DebugLogWarning("SoundManager::PlaySound -> AudioSource is null: ");
            return;
        }

        // 사운드 플레이
        if (true == GLS.Inst.ConfigData.SOUNDEFFECTOn)
        {
            m_TutorialAudioSrc.Stop();
            m_TutorialAudioSrc.PlayOneShot(m_TutorialAudioSrc.clip);          
        }
    }

    // 튜토리얼 사운드 정지
    public void StopTutorialSound()
    {
        if (null == m_SceneSound)
        {
            return;
        }

        if (null == m_TutorialAudioSrc)
        {
			GLS.Inst.DebugLogWarning("SoundManager::PlaySound -> AudioSource is null: ");
            return;
        }

        // 사운드 정지
        if (true == m_TutorialAudioSrc.isPlaying)
        {
            m_TutorialAudioSrc.Stop();
        }
    }

    // 게임 씬 사운드
    public void PlayGameSceneSound(string gameSceneType)
    {
        if (null == m_SceneSound)
        {
            return;
        }

        // The game-scene music source is reused and becomes the current loop, so UpdateSoundState
        // can resume it later.
        MakeGameSceneSoundList(gameSceneType);
        
        if (null == m_GameSceneAudioSrc)
        {
			GLS.Inst.DebugLogWarning("SoundManager::PlaySound -> AudioSource is null: ");
            return;
        }

        // The loop flag and the current loop are recorded even while music is off, so turning
        // music on later can start this source.
        m_GameSceneAudioSrc.loop = true;
        m_CurrLoopAudioSrc = m_GameSceneAudioSrc;
        // Fixed volume for game-scene music; the source keeps this setting until it is changed
        // again.
        m_GameSceneAudioSrc.volume = 0.95f;

        // 사운드 플레이
        if (true == GLS.Inst.ConfigData.MUSICOn)
        {
            m_GameSceneAudioSrc.Play();            
        }
    }
    
	// 사운드 플레이
    public void PlaySound(PlayType type, object sceneSoundType)
    {
        // 씬 사운드가 없으면 처리 못함.
        if (null == m_SceneSound)
        {
            return;
        }

        var SceneSoundType = GetSoundTypeString(sceneSoundType);
        // The indexer throws if the current scene has no clip with this name, or if the enum
        // belongs to a scene other than the current one (the cast in GetSoundTypeString then
        // fails).
        AudioSource audioSrc = m_SceneSoundList[SceneSoundType];

        switch (type)
        {
            case PlayType.OneShot:
				if (true == GLS.Inst.ConfigData.SOUNDEFFECTOn)
				{
					audioSrc.PlayOneShot(audioSrc.clip);
				}
				break;
            case PlayType.Loop:
                // The loop flag and the current loop are recorded even while music is off, so
                // turning music on later can start this source.
                audioSrc.loop = true;
                m_CurrLoopAudioSrc = audioSrc;

                if (true == GLS.Inst.ConfigData.MUSICOn)
                {
                    audioSrc.Play();
                }
                break;
        }
    }

	// 사운드 플레이
    public void PlayGlobalSound(PlayType type, GlobalSound globalSoundType)
    {
        // 전역 사운드가 없으면 처리 못함.
        if (null == m_GlobalSound)
        {
            return;
        }

        AudioSource audioSrc = m_GlobalSoundList[globalSoundType.ToString()];

        switch (type)
        {
            case PlayType.OneShot:
				if (true == GLS.Inst.ConfigData.SOUNDEFFECTOn)
				{
					// Volume is set on the shared source, so later plays from the same source keep
					// 0.7.
					audioSrc.volume = 0.7f;	//미션 성공 시 사운드 볼륨조절
					audioSrc.PlayOneShot(audioSrc.clip);
				}	
			break;
            case PlayType.Loop:
                audioSrc.loop = true;
                m_CurrLoopAudioSrc = audioSrc;

                if (true == GLS.Inst.ConfigData.MUSICOn)
                {
                    audioSrc.Play();
                }
                break;
        }
    }

    // 사운드 플레이_배경음 키기(스탑된 배경음을 다시 플레이하기 위함)
    public void PlayLoopSounds()
    {
		if (true == GLS.Inst.ConfigData.MUSICOn)
		{
			foreach (AudioSource audioSrc in m_SceneSoundList.Values)
			{
				if (true == audioSrc.loop)
				{
					// Every looping source that is not playing restarts, not only
					// m_CurrLoopAudioSrc.
					if (false == audioSrc.isPlaying)	// 혹시... m_CurrLoopAudioSrc는 오브젝트 사라지면 사용 불가
					{
						audioSrc.Play();
					}
				}
			}

			foreach (AudioSource audioSrc in m_GlobalSoundList.Values)
			{
				if (true == audioSrc.loop)
				{
					if (false == audioSrc.isPlaying)	// 혹시... m_CurrLoopAudioSrc는 오브젝트 사라지면 사용 불가
					{
						audioSrc.Play();
					}
				}
			}

		}
    }

    // 효과 사운드 정지
    public void StopSound(object sceneSoundType)
    {
        // 씬 사운드가 없으면 처리 못함.
        if (null == m_SceneSound)
        {
            return;
        }

        var SceneSoundType = GetSoundTypeString(sceneSoundType);
        AudioSource audioSrc = m_SceneSoundList[SceneSoundType];
        if (true == audioSrc.isPlaying)
        {
            audioSrc.Stop();
        }
    }

    // 효과 사운드 정지 (전역)
    public void StopGlobalSound(GlobalSound globalSoundType)
    {
        // 전역 사운드가 없으면 처리 못함.
        if (null == m_GlobalSound)
        {
            return;
        }

        AudioSource audioSrc = m_GlobalSoundList[globalSoundType.ToString()];
        if (true == audioSrc.isPlaying)
        {
            audioSrc.Stop();
        }
    }

    // 루틴에서 실행되는 사운드 제어 : Delay 적용 된 재생정지처리
    IEnumerator StopTimeGlobalSound(GlobalSound globalSoundType)
    {
        // 전역 사운드가 없으면 처리 못함.
        if (null == m_GlobalSound)
        {
            // This yield returns nothing but does not end the coroutine. Execution continues to
            // the dictionary lookup on the next frame.
            yield return null;
        }

        AudioSource audioSrc = m_GlobalSoundList[globalSoundType.ToString()];
        // The source is looked up before the wait, and the stop happens 1.0 s later.
        yield return new WaitForSeconds(1.0f);
        if (true == audioSrc.isPlaying)
        {
            audioSrc.Stop();
        }
    }

    public void CoroutineStopTimeGlobalSound(GlobalSound globalSoundType)
    {
        StartCoroutine(StopTimeGlobalSound(globalSoundType));
    }

    // 루프 사운드 정지 (전역 + 씬)
    public void StopLoopSounds()
    {
        foreach (AudioSource audioSrc in m_SceneSoundList.Values)
        {
            if (true == audioSrc.loop)
            {
                if (true == audioSrc.isPlaying)
                {
                    audioSrc.Stop();
                }
            }
        }

        foreach (AudioSource audioSrc in m_GlobalSoundList.Values)
        {
            if (true == audioSrc.loop)
            {
                if (true == audioSrc.isPlaying)
                {
                    audioSrc.Stop();
                }
            }
        }
    }

    // 루틴에서 실행되는 사운드 제어 : Delay 적용 된 재생정지처리
    IEnumerator StopTimeLoopSounds()
    {
        yield return new WaitForSeconds(1.0f);
        foreach (AudioSource audioSrc in m_SceneSoundList.Values)
        {
            if (true == audioSrc.loop)
            {
                if (true == audioSrc.isPlaying)
                {
                    audioSrc.Stop();
                }
            }
        }

        foreach (AudioSource audioSrc in m_GlobalSoundList.Values)
        {
            if (true == audioSrc.loop)
            {
                if (true == audioSrc.isPlaying)
                {
                    audioSrc.Stop();
                }
            }
        }
    }

    public void CoroutineStopTimeLoopSounds()
    {
        // Started by name, so the method name must match the string "StopTimeLoopSounds".
        StartCoroutine("StopTimeLoopSounds");
    }

    // 루틴에서 실행되는 사운드 제어 : Delay 적용 된 재생정지처리
    IEnumerator StopTimeLoopGameSceneSounds()
    {
        yield return new WaitForSeconds(1.0f);
        if (true == m_GameSceneAudioSrc.loop)
        {
            if (true == m_GameSceneAudioSrc.isPlaying)
            {
                m_GameSceneAudioSrc.Stop();
            }
        }
    }

    // OneShot 사운드 정지
    public void StopOneShotSounds()
    {
        foreach (AudioSource audioSrc in m_SceneSoundList.Values)
        {
            // One-shots are the sources with loop false; PlayOneShot never sets loop.
            if (false == audioSrc.loop)
            {
                if (true == audioSrc.isPlaying)
                {
                    audioSrc.Stop();
                }
            }
        }

        foreach (AudioSource audioSrc in m_GlobalSoundList.Values)
        {
            if (false == audioSrc.loop)
            {
                if (true == audioSrc.isPlaying)
                {
                    audioSrc.Stop();
                }
            }
        }
    }

    // 전체 사운드 정지 (전역 + 씬)
    public void StopAllSounds()
    {
        foreach (AudioSource audioSrc in m_SceneSoundList.Values)
        {
            if (true == audioSrc.isPlaying)
            {
                audioSrc.Stop();
            }
        }

        foreach (AudioSource audioSrc in m_GlobalSoundList.Values)
        {
            if (true == audioSrc.isPlaying)
            {
                audioSrc.Stop();
            }

        }
    }

    // 설정 창에서 소리 끄고 킬때 출력되는 함수
    public void UpdateSoundState()
    {
        // (다른 사운드가 중간에 나왔다면) 현재 루프중인 사운드가 있고 true 상태이면 계속 킴
        if (true == GLS.Inst.ConfigData.MUSICOn)
        {
            if (null != m_CurrLoopAudioSrc)
            {
                if (false == m_CurrLoopAudioSrc.isPlaying)
                {
                    m_CurrLoopAudioSrc.Play();
                }
            }
        }

        // false 이면 효과음을 정지
        if (false == GLS.Inst.ConfigData.SOUNDEFFECTOn)
        {
            StopOneShotSounds();
        }
    }

    // 내부 멤버 함수
    private void DestroyCurrentSounds()
    {
        // 현재 씬 사운드가 있으면 처리
        if (null != m_SceneSound)
        {
            // The scene object is destroyed and every reference is dropped so the following
            // UnloadUnusedAssets can free its clips. The tutorial and game sources lived on this
            // object, which is why they are cleared too.
            Destroy(m_SceneSound);	// Resources.UnloadUnusedAssets 처리를 해야하므로... 레퍼런스가 끊어지도록 처리...
            m_SceneSound = null;
        }

        if (null != m_TutorialAudioSrc)
        {
            m_TutorialAudioSrc = null;
        }

        if (null != m_GameSceneAudioSrc)
        {
            m_GameSceneAudioSrc = null;
        }

        // 씬 사운드 리스트 초기화
        m_SceneSoundList.Clear();

        // 사용하지 않는 에셋 해제
        Resources.UnloadUnusedAssets();
    }

    // 전역 사운드 리스트 생성
    private void MakeGlobalSoundList()
    {
        //로딩시작
        GoogleAnalyticsManager.instance.SetLogEvent("Log", "load_asset", "에셋 불러오기", 1);
		
        
        // 전역 사운드 오브젝트 생성
        m_GlobalSound = new GameObject(GLOBAL_SOUND_OBJNAME);
        m_GlobalSound.transform.parent = m_SoundParentObj.transform;

        // 에셋 시스템을 통해서 오디오 클립들을 다 가져온다.
        Object[] clipList = Resources.LoadAll(string.Format(SOUND_RES_PATH, GLOBAL_SOUND_OBJNAME), typeof(AudioClip));
        
        int clipListLength = clipList.Length;
        AudioSource audioSrc = null;
        for (int i = 0; i < clipListLength; i++)
        {
            audioSrc = m_GlobalSound.AddComponent<AudioSource>();
            audioSrc.playOnAwake = false;
            audioSrc.clip = (AudioClip)clipList[i];

            // Clip names become keys; two clips with the same name in the folder make Add throw.
            m_GlobalSoundList.Add(audioSrc.clip.name, audioSrc);
        }

        //로딩종료
        GoogleAnalyticsManager.instance.SetLogEvent("Log", "load_asset_fin", "에셋 불러오기 완료", 1);
    }

    // 현재 씬에 대한 씬 사운드 리스트 생성
    private void MakeCurrentSceneSoundList()
    {
        // 에셋 시스템을 통해서 오디오 클립들을 다 가져온다.
        Object[] clipList = Resources.LoadAll(string.Format(SOUND_RES_PATH, m_CurrSceneType.ToString()), typeof(AudioClip));

        int clipListLength = clipList.Length;
        AudioSource audioSrc = null;
        for (int i = 0; i < clipListLength; i++)
        {
            audioSrc = m_SceneSound.AddComponent<AudioSource>();
            audioSrc.playOnAwake = false;
            audioSrc.clip = (AudioClip)clipList[i];

            m_SceneSoundList.Add(audioSrc.clip.name, audioSrc);
        }
    }

    // 튜토리얼용 사운드
    private void MakeTutorialSoundList(string tutoType)
    {
        // 에셋 시스템을 통해서 오디오 클립을 가져온다.
        Object clip = Resources.Load(string.Format(SOUND_RES_PATH, tutoType), typeof(AudioClip));   

        if (null == m_TutorialAudioSrc)
        {
            m_TutorialAudioSrc = m_SceneSound.AddComponent<AudioSource>();
        }

        m_TutorialAudioSrc.playOnAwake = false;
        m_TutorialAudioSrc.clip = (AudioClip)clip;
    }

    // 게임용 사운드
    private void MakeGameSceneSoundList(string gameSceneType)
    {
        // 에셋 시스템을 통해서 오디오 클립을 가져온다.
        Object clip = Resources.Load(string.Format(SOUND_RES_PATH, gameSceneType), typeof(AudioClip));

        if (null == m_GameSceneAudioSrc)
        {
            m_GameSceneAudioSrc = m_SceneSound.AddComponent<AudioSource>();
        }

        m_GameSceneAudioSrc.playOnAwake = false;
        m_GameSceneAudioSrc.clip = (AudioClip)clip;
    }

    // 모든 씬 사운드 타입을 Object 를 강제 형변환하여 처리하지 않고
    // 각 씬을 순회하면서 형변환하여 리스트 검색용 String 반환
    private string GetSoundTypeString(object sceneSoundType)
    {
        // For a scene with no case here, an empty key is returned and the dictionary lookup
        // throws.
        string SceneSoundType = string.Empty;
        switch (m_CurrSceneType)
        {
            // Callers must pass the sound enum of the current scene, or the cast fails.
            case SceneType.LogoScene:
                SceneSoundType = ((LogoSceneSound)sceneSoundType).ToString();
                break;
            case SceneType.StageScene:
                SceneSoundType = ((StageSceneSound)sceneSoundType).ToString();
                break;
            case SceneType.GameScene:
                SceneSoundType = ((GameSceneSound)sceneSoundType).ToString();
                break;
        }
        return SceneSoundType;
    }
}
