/*
 * Shows a pause popup during a stage. It lists the three mission states, shows the retry cost in
 * coffee beans and wires the continue, resume, retry and exit buttons. The caller learns the
 * outcome through an Action<int>: 1 for continue, resume or a plain destroy, 0 for exit, 2 after
 * the retry start effect finishes. Retry does not close at once. It sets a flag, and UpdatePopup
 * then runs GameStartEffect each frame until the effect reports 2 and destroys the popup. While
 * the flag is set, every button handler returns early. LoadPopup must allocate the check-mark
 * array before FindGameObjects fills it.
 */
using UnityEngine;
using System;

public class GamePausePopup : PopupBase 
{
	#region Private Variable

	private GameObject m_GUIParent;
	private GameObject m_GamePausePopup;
	private GameObject m_PopupParentObj;
	private GameObject m_ContinueBtnObj;
	private GameObject m_RetryOnBtnObj;
	private GameObject m_RetryOffBtnObj;
	private GameObject m_ResumeBtnObj;
	private GameObject m_StageBtnObj;

	/// <summary>
	/// Check marks for the stage, score and time missions, at indexes 0, 1 and 2. They pair with
	/// _clearStageMission0, 1 and 2.
	/// </summary>
	private GameObject[] m_StartCheckObj;

	private UILabel m_StartCafeText;
	private UILabel m_StartChapterText;
	private UILabel m_StartMissionText;
	private UILabel m_StartStageClearText;
	private UILabel m_StartTimeText;
	private UILabel m_StartScoreText;
	private UILabel m_RetryText;
	private UILabel m_ResumeText;
	private UILabel m_StageText;
	private UILabel m_CostText;
	private UILabel m_GoldText;
	private UILabel m_StartGoldEffectLabel;

	private UISprite m_GameStartCoffeeBean;
	/// <summary>
	/// True while the retry start effect plays. It drives UpdatePopup and blocks all button
	/// handlers.
	/// </summary>
	private bool m_bGameStartFlag;
	/// <summary>
	/// Seconds elapsed in the current fade.
	/// </summary>
	private float m_FadeOutDeltaTime;
	/// <summary>
	/// The sprite's starting position, restored when the effect ends so a later run starts from the
	/// same place.
	/// </summary>
	private Vector3 m_GameStartPos = Vector3.zero;
	private Color m_CurrColor;

	private ChapterUnlockManager m_ChapterUnlockManager;

	/// <summary>
	/// Cleared after each call so each outcome is reported at most once.
	/// </summary>
	private Action<int> m_GamePauseCallBack;

	#endregion

	public GamePausePopup() { }

	public override void LoadPopup() 
	{
		m_StartCheckObj = new GameObject[3];

		FindGameObjects();
		InitUIControls();
		m_GamePausePopup.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound (PlayType.OneShot, GlobalSound.open_window);
		GameDataManager.instance.basePopup = this;
	}

	public override void DestroyPopup()
	{
		// Reports 1 only if no button handler or the effect has already used and cleared the
		// callback.
		if(m_GamePauseCallBack != null)
		{
			m_GamePauseCallBack(1);
			m_GamePauseCallBack = null;
		}
		
		UnityEngine.Object.Destroy (m_GamePausePopup);
		GameDataManager.instance.basePopup = null;
	}

	public override void UpdatePopup () 
	{
		if (m_bGameStartFlag)
			GameStartEffect ();
	}

	public void SetDelegate(Action<int> dele) {m_GamePauseCallBack = dele;}
	public void AddDelegate(Action<int> dele) {m_GamePauseCallBack += dele;}

	void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_GamePausePopup = GameObject.Instantiate(Resources.Load("Prefabs/Popup/GamePausePopup")) as GameObject;
		m_GamePausePopup.transform.parent = m_GUIParent.transform;
		m_PopupParentObj = m_GamePausePopup.transform.FindChild("Popup").gameObject;
		m_ContinueBtnObj = m_PopupParentObj.transform.FindChild("CloseBtn").gameObject;
		m_RetryOnBtnObj = m_PopupParentObj.transform.FindChild("RetryView/OnBtn").gameObject;
		m_RetryOffBtnObj = m_PopupParentObj.transform.FindChild("RetryView/OffBtn").gameObject;
		m_ResumeBtnObj =  m_PopupParentObj.transform.FindChild("ResumeView/OnBtn").gameObject;
		m_StageBtnObj = m_PopupParentObj.transform.FindChild("StageView/StageBtn").gameObject;
		
		m_StartCheckObj[0] = m_PopupParentObj.transform.FindChild("StageSprite/OnSprite").gameObject;
		m_StartCheckObj[1] = m_PopupParentObj.transform.FindChild("ScoreSprite/OnSprite").gameObject;
		m_StartCheckObj[2] = m_PopupParentObj.transform.FindChild("TimeSprite/OnSprite").gameObject;
		
		m_StartCafeText = m_PopupParentObj.transform.FindChild("CafeLabel").GetComponent<UILabel>();
		m_StartChapterText = m_PopupParentObj.transform.FindChild("ChapterLabel").GetComponent<UILabel>();
		m_StartMissionText = m_PopupParentObj.transform.FindChild("MissionLabel").GetComponent<UILabel>();
		m_StartStageClearText = m_PopupParentObj.transform.FindChild("StageSprite/Label").GetComponent<UILabel>();
		
		m_StartTimeText = m_PopupParentObj.transform.FindChild("TimeSprite/Label").GetComponent<UILabel>();
		m_StartScoreText = m_PopupParentObj.transform.FindChild("ScoreSprite/Label").GetComponent<UILabel>();
		m_RetryText = m_PopupParentObj.transform.FindChild("RetryView/Label").GetComponent<UILabel>();
		m_ResumeText = m_PopupParentObj.transform.FindChild("ResumeView/Label").GetComponent<UILabel>();
		m_StageText = m_PopupParentObj.transform.FindChild("StageView/Label").GetComponent<UILabel>();
		m_CostText = m_PopupParentObj.transform.FindChild("RetryView/CostLabel").GetComponent<UILabel>();
		
		m_GoldText = m_PopupParentObj.transform.FindChild("RetryView/GoldLabel").GetComponent<UILabel>();
		m_StartGoldEffectLabel = m_PopupParentObj.transform.FindChild("StartView/BeanLabel").GetComponent<UILabel>();

		m_ChapterUnlockManager = m_PopupParentObj.transform.FindChild("ChapterUnlockView").GetComponent<ChapterUnlockManager>();
	}

	void InitUIControls()
	{
		// 언어 셋팅
		string[] chapterTextName = { "france", "italy", "spain", "us", "japan" };

		int nowChapter = GameDataManager.instance.m_nChapterSelect;
		int nowStage = GameDataManager.instance.m_nStageSelect;

		m_RetryText.text = Localization.Get("retry");
		m_CostText.text = Localization.Get("cost");
		m_ResumeText.text = Localization.Get("resume");
		m_StageText.text = Localization.Get("exit");
		m_StartCafeText.text = Localization.Get("cafe");
		m_StartChapterText.text = Localization.Get(chapterTextName[GameDataManager.instance.m_nChapterSelect]); 
		m_StartMissionText.text = Localization.Get("mission");
		m_StartStageClearText.text = Localization.Get("stageClear");
		
		// The base cost comes from StageGoldMinus. When the selected stage is beyond the chapter's
		// opened stage, the code adds 10 × (m_nStageRetry + 1). For example, m_nStageRetry 2 adds
		// 30.
		int retryCost = GameDataManager.instance.StageGoldMinus ();	// 현재 비용
					
		if(GameDataManager.instance._openStage[GameDataManager.instance.m_nChapterSelect] < GameDataManager.instance.m_nStageSelect)
			retryCost += 10 * (GameDataManager.instance.m_nStageRetry + 1);
					
		// "###,##0" groups thousands and keeps at least one digit: 1234 becomes "1,234" and 0
		// becomes "0".
		m_GoldText.text = retryCost.ToString("###,##0");
		m_StartGoldEffectLabel.text = "- " + retryCost.ToString("###,##0");
		
		// 미션이 클리어되었을 때는 체크표시가 보이도록 한다
		m_StartCheckObj[0].SetActive(GameDataManager.instance._clearStageMission0[nowChapter][nowStage]);
		m_StartCheckObj[1].SetActive(GameDataManager.instance._clearStageMission1[nowChapter][nowStage]);
		m_StartCheckObj[2].SetActive(GameDataManager.instance._clearStageMission2[nowChapter][nowStage]);
		
		// A cleared stage mission turns its label green; otherwise it is reset to white.
		if(GameDataManager.instance._clearStageMission0[nowChapter][nowStage])
			m_StartStageClearText.color = new Color(0.47058824f, 0.9019608f, 0.5921569f);
		else
			m_StartStageClearText.color = Color.white;

		// Cleared missions use the localization key ending in "1"; uncleared ones use the plain
		// key, with the same argument.
		if(GameDataManager.instance._clearStageMission1[nowChapter][nowStage])
			m_StartScoreText.text = string.Format(Localization.Get("scoreClear1"), GameDataManager.instance.m_lScoreStageClear.ToString("###,##0"));
		else
			m_StartScoreText.text = string.Format(Localization.Get("scoreClear"), GameDataManager.instance.m_lScoreStageClear.ToString("###,##0"));
		
		if(GameDataManager.instance._clearStageMission2[nowChapter][nowStage])
		{
			// Three layouts are possible. Under 60 seconds uses the seconds key, so 45 gives "45".
			// A whole number of minutes uses the minutes key, so 120 gives "2". Otherwise both
			// parts are shown, so 125 gives "2" and "5".
			if((GameDataManager.instance.m_fTimeStageClear / 60f) < 1)
				m_StartTimeText.text = string.Format(Localization.Get("timeClearSec1"), (GameDataManager.instance.m_fTimeStageClear % 60).ToString("0"));
			else if((GameDataManager.instance.m_fTimeStageClear % 60f) < 1)
				m_StartTimeText.text = string.Format(Localization.Get("timeClearMin1"), ((int)GameDataManager.instance.m_fTimeStageClear / 60).ToString("0"));
			else
				m_StartTimeText.text = string.Format(Localization.Get("timeClear1"), ((int)GameDataManager.instance.m_fTimeStageClear / 60).ToString("0"), (GameDataManager.instance.m_fTimeStageClear % 60).ToString("0"));
		}
		else
		{
			if((GameDataManager.instance.m_fTimeStageClear / 60f) < 1)
				m_StartTimeText.text = string.Format(Localization.Get("timeClearSec"), (GameDataManager.instance.m_fTimeStageClear % 60).ToString("0"));
			else if((GameDataManager.instance.m_fTimeStageClear % 60f) < 1)
				m_StartTimeText.text = string.Format(Localization.Get("timeClearMin"), ((int)GameDataManager.instance.m_fTimeStageClear / 60).ToString("0"));
			else
				m_StartTimeText.text = string.Format(Localization.Get("timeClear"), ((int)GameDataManager.instance.m_fTimeStageClear / 60).ToString("0"), (GameDataManager.instance.m_fTimeStageClear % 60).ToString("0"));
		}

		// 보유한 코인갯수와 스테이지 오프닝 코인양이랑 비교해서 온버튼과 오프버튼을 셋팅해줌
		if(GameDataManager.instance._nowCoffeeBean >= retryCost)
		{
			m_RetryOnBtnObj.SetActive(true);
			m_RetryOffBtnObj.SetActive(false);
		}
		else if(GameDataManager.instance._nowCoffeeBean < retryCost)
		{
			m_RetryOnBtnObj.SetActive(false);
			m_RetryOffBtnObj.SetActive(true);
		}

		UIEventListener.Get(m_ContinueBtnObj).onClick = (GameObject sender) 
		=> { OnContinueBtnClick(); } ;
		UIEventListener.Get(m_RetryOnBtnObj).onClick = (GameObject sender) 
		=> { OnRetryOnBtnClick () ; } ;
		// The disabled retry button does not retry. It opens the chapter unlock view with the
		// "retryCoffee" message.
		UIEventListener.Get(m_RetryOffBtnObj).onClick = (GameObject sender) 
			=> { m_ChapterUnlockManager.CreateChapterUnlockView(Localization.Get("retryCoffee")); } ;
		UIEventListener.Get(m_StageBtnObj).onClick = (GameObject sender) 
		=> { OnStageBtnClick () ; } ;
		// Resume shares the continue handler and reports the same code, 1.
		UIEventListener.Get(m_ResumeBtnObj).onClick = (GameObject sender) 
			=> { OnContinueBtnClick(); } ;
	}
	
	void GameStartEffect()
	{
		Vector3 pos;
		pos = new Vector3 (m_GameStartCoffeeBean.transform.localPosition.x, m_GameStartCoffeeBean.transform.localPosition.y, m_GameStartCoffeeBean.transform.localPosition.z);
		// The sprite rises 100 local units per second, independent of frame rate.
		pos.y += 100.0f * Time.deltaTime;
		m_GameStartCoffeeBean.transform.localPosition = pos;
		
		if(m_FadeOutDeltaTime < 1.0d)
		{
			m_FadeOutDeltaTime += Time.deltaTime;

			// Alpha is 1 − sin(0.2π·t). At t = 1 s this is about 1 − 0.588 ≈ 0.41, after which the
			// else branch hides the sprite.
			float angle = ((m_FadeOutDeltaTime / 1f) * 0.2f) * Mathf.PI;

			m_CurrColor.a = 1.0f - Mathf.Sin (angle);
			m_GameStartCoffeeBean.color = m_CurrColor;
		}
		else
		{
			// On completion, position and full alpha are restored so the effect can replay. The
			// sprite is hidden, code 2 is reported and the popup closes.
			m_CurrColor.a = 0f;
			m_FadeOutDeltaTime = 0;
			m_bGameStartFlag = false;

			m_GameStartCoffeeBean.transform.localPosition = m_GameStartPos;
			
			m_CurrColor.a = 1f; //원상복귀시킨다
			m_GameStartCoffeeBean.color = m_CurrColor;

			m_GameStartCoffeeBean.gameObject.SetActive(false);

			if(m_GamePauseCallBack != null)
			{
				m_GamePauseCallBack (2);
				m_GamePauseCallBack = null;
			}

			GLS.Inst.PopupMgr.DestroyPopup(this);
		}
	}

	#region Button Click function

	/// <summary>
	/// Captures the start position and colour before activating the sprite, so GameStartEffect can
	/// restore both. It also sets the flag that UpdatePopup checks.
	/// </summary>
	public void SetGameStartEffect()
	{
		m_bGameStartFlag = true;
		m_GameStartCoffeeBean = m_PopupParentObj.transform.FindChild ("StartView").GetComponent<UISprite> ();
		m_GameStartPos = m_GameStartCoffeeBean.transform.localPosition;
		m_CurrColor = m_GameStartCoffeeBean.color;
		m_GameStartCoffeeBean.gameObject.SetActive (true);
	}

	void OnContinueBtnClick()
	{
		if(m_bGameStartFlag)
			return;

		if(m_GamePauseCallBack != null)
		{
			m_GamePauseCallBack(1);
			m_GamePauseCallBack = null;
		}
	
		// Continue writes 1 to m_fCheckEscTime and retry writes 2, which separates the two paths
		// for readers of this field.
		GameDataManager.instance.m_fCheckEscTime = 1f;
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
	void OnRetryOnBtnClick()
	{
		if(m_bGameStartFlag)
			return;

		// The popup stays open here; the callback gets 2 only after the effect ends.
		GameDataManager.instance.m_fCheckEscTime = 2f;
		SetGameStartEffect();
	}
	
	void OnStageBtnClick() 
	{
		if(m_bGameStartFlag) return;
		// Exit reports 0, plays the close sound and destroys the popup.
		if(m_GamePauseCallBack != null)
		{
			m_GamePauseCallBack(0);
			m_GamePauseCallBack = null;
		}
		
		GLS.Inst.SoundMgr.PlayGlobalSound (PlayType.OneShot, GlobalSound.button_close);
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}

	#endregion
}
