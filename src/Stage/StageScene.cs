using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;


/// <summary>
/// The screen between login and play: chapter and stage choice, the ready popup of the chosen stage,
/// and the buttons that open the shop, settings, friends and lesson popups.
/// </summary>
public class StageScene : FadableScene {
	// 리소스 경로 선언
	const string SCENE_RES_PATH 	= "Prefabs/StageScene/";

	const int CHAPTER_COUNT			= 5;						// 챕터 수
	const int STAGE_PAGE_COUNT		= 10;						// 한 페이지의 스테이지 수

	// 친구 목록과 사진 주소
	const string FRIEND_QUERY		= "me/friends?fields=id,name,picture.width(100).height(100)";

	StageUIManager	m_StageUIMgr;								// stage의 ui 매니저 스크립트
	public ChapterUnlockManager m_ChapterUnlockManager;			// 잠긴 챕터 안내

	// 하위 Object
	GameObject m_UIManager;										// UIManager 상위 Object
	GameObject m_StageSceneUI;									// StageSceneUI 상위 Object
	GameObject m_ChapterViewObj;
	GameObject m_StageViewObj;
	GameObject m_ReadyPopupObj;

	public bool m_bKeyPress = false;							// 입력 막기 (StageUIManager가 켜고 끈다)
	public bool m_bNickNameNationChange = false;				// 닉네임/국가 변경 후 갱신
	// Set once by the settings ads toggle; nothing else reads them.
	public bool m_bAdjustAdOn = false;
	public bool m_bAdjustAdOff = false;
	public int friendCount = 0;									// 불러올 친구 사진 수

	string[] m_ChapterNameKey = {"cafeFRANCE", "cafeITALY", "cafeSPAIN", "cafeUS", "cafeJAPAN"};

	/************************************************
	 * override function
	 ***********************************************/

	// BaseScene override function
	public override void LoadScene()
	{
		base.LoadScene();

		// 하위 Object 초기화
		FindGameObjects();
		// StageUIManager 초기화
		InitStageUIManager();
		// ChapterUnlockManager 초기화
		InitChapterUnlockManager();

		GLS.Inst.ADSMgr.m_StageScene = this;

		m_bKeyPress = false;

		InitHUD();
		InitUIControls();
		ShowSceneChange();

		// 화면 페이드인으로 시작
		DoFadeIn();

		// Coming back from a round: the game music was stopped there, so the stage music starts
		// again. After login the logo scene's music is still playing.
		if (GameDataManager.instance.m_nStageSceneChange != 0)
		{
			GLS.Inst.SoundMgr.StopLoopSounds();
			GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.Loop, GlobalSound.BGMLogoScene);
			GameDataManager.instance.m_GlobalSoundType = GlobalSound.BGMLogoScene;
		}
	}

	// BaseScene override function
	public override void LateLoadScene() {
		base.LateLoadScene();
	}

	// BaseScene override function
	public override void DestroyScene() {
		// 매니저 클래스 파괴
		Destroy(m_StageUIMgr);
		Destroy(m_ChapterUnlockManager);
		m_StageUIMgr = null;
		m_ChapterUnlockManager = null;

		m_StageSceneUI.SetActive(false);

		base.DestroyScene();
	}

	// BaseScene override function
	public override void UpdateScene() {
		base.UpdateScene();

		// SceneManager updates the scene once more after DestroyScene, before the next one loads.
		if (m_StageUIMgr == null) {
			return;
		}

		// 오프라인 기록/보상 전송과 게임 시작 연출
		m_StageUIMgr.UpdateMetaData();

		// 뒤로가기 타이머 (게임 중에는 GameManager가 줄인다)
		if (GameDataManager.instance.m_fCheckEscTime > 0.0f) {
			GameDataManager.instance.m_fCheckEscTime -= Time.deltaTime;
		} else {
			GameDataManager.instance.m_fCheckEscTime = 0.0f;
		}

		// 무료 커피콩 타이머
		if (!GameDataManager.instance.m_bFreeCoinGet) {
			GameDataManager.instance._coffeeBeanTime -= Time.deltaTime;
			if (GameDataManager.instance._coffeeBeanTime <= 0.0f) {
				GameDataManager.instance._coffeeBeanTime = 0.0f;
				GameDataManager.instance.m_bFreeCoinGet = true;
			}
		}
		SetFreeTimeLabel();

		// 닉네임/국가 변경 대기 시간 (NickCountryChangePopup이 표시한다)
		GameDataManager.instance._nicknameTime = Mathf.Max(0.0f, GameDataManager.instance._nicknameTime - Time.deltaTime);
		GameDataManager.instance._countryTime = Mathf.Max(0.0f, GameDataManager.instance._countryTime - Time.deltaTime);

		// 구매 등으로 재화가 바뀜
		if (GameDataManager.instance.m_bStageReadyReplay) {
			GameDataManager.instance.m_bStageReadyReplay = false;
			SettingReadyLabel();
		}

		// 닉네임/국가 변경
		if (m_bNickNameNationChange) {
			m_bNickNameNationChange = false;
			InitUIControls();
		}

		CheckEscapeKey();
	}

	// BaseScene override function
	public override void OnApplicationPause(bool pause)
	{
		if (pause) {
			// 나간 시간 저장 (다음 로그인 때 커피콩 타이머에 반영)
			GameDataManager.instance._lastLogoutTime = System.DateTime.UtcNow.ToBinary();
			GameDataManager.instance.FileGameDataSave();
		} else {
			// Back from the store page after the rating Yes: FreeShopPopup pays the reward at 2.
			if (GameDataManager.instance.m_nGooglePlayRate == 1) {
				GameDataManager.instance.m_nGooglePlayRate = 2;
			}
		}
	}

	// BaseScene override function
	public override void OnApplicationQuit() {}

	/************************************************
	 * public function
	 ***********************************************/

	/// <summary>
	/// Rewrites every text of the screen (language, nickname, country, goods) and rebuilds the
	/// chapter and stage lists.
	/// </summary>
	public void InitUIControls()
	{
		Transform top = m_StageSceneUI.transform;

		top.FindChild("TopView/NicknameLabel").GetComponent<UILabel>().text = GameDataManager.instance._nickname;
		top.FindChild("TopView/NationSprite").GetComponent<UISprite>().spriteName = GameDataManager.instance._country;

		top.FindChild("MenuView/FreeShopBtn/Label").GetComponent<UILabel>().text = Localization.Get("freeGoldExtra");
		top.FindChild("MenuView/SettingsBtn/Label").GetComponent<UILabel>().text = Localization.Get("settings");
		top.FindChild("MenuView/LessonBtn/Label").GetComponent<UILabel>().text = Localization.Get("solitaireLesson");
		top.FindChild("MenuView/FriendBtn/Label").GetComponent<UILabel>().text = Localization.Get("friends");
		top.FindChild("MenuView/RatingBtn/Label").GetComponent<UILabel>().text = Localization.Get("rating");
		// 평가를 마치면 평가 버튼을 숨긴다
		top.FindChild("MenuView/RatingBtn").gameObject.SetActive(!GLS.Inst.ConfigData.GOOGLEPLAYRate);

		m_ReadyPopupObj.transform.FindChild("Popup/StartBtn/Label").GetComponent<UILabel>().text = Localization.Get("play");
		m_ReadyPopupObj.transform.FindChild("Popup/CloseBtn/Label").GetComponent<UILabel>().text = Localization.Get("close");
		m_ReadyPopupObj.transform.FindChild("Popup/CostBtn/Label").GetComponent<UILabel>().text = Localization.Get("costPerPlay");

		SetChapterList();
		if (m_StageViewObj.activeSelf) {
			SetStageList();
		}
		SettingReadyLabel();
	}

	/// <summary>
	/// Refreshes the goods on the top bar and, while the ready popup is open, its cost and item
	/// counts.
	/// </summary>
	public void SettingReadyLabel()
	{
		Transform top = m_StageSceneUI.transform;

		top.FindChild("TopView/CoffeeBeanBtn/CountLabel").GetComponent<UILabel>().text = GameDataManager.instance._nowCoffeeBean.ToString("###,##0");
		top.FindChild("TopView/CashBtn/CountLabel").GetComponent<UILabel>().text = GameDataManager.instance._nowCash.ToString("###,##0");

		if (!m_ReadyPopupObj.activeSelf) {
			return;
		}

		int c = GameDataManager.instance.m_nChapterSelect;
		int s = GameDataManager.instance.m_nStageSelect;
		Transform popup = m_ReadyPopupObj.transform.FindChild("Popup");

		popup.FindChild("TitleLabel").GetComponent<UILabel>().text = Localization.Get(m_ChapterNameKey[c]) + " " + (c + 1) + "-" + (s + 1);
		popup.FindChild("StarLabel").GetComponent<UILabel>().text = GameDataManager.instance._clearStageStar[c][s] + "/3";
		popup.FindChild("ScoreLabel").GetComponent<UILabel>().text = GameDataManager.instance._clearStageScore[c][s].ToString("###,##0");
		popup.FindChild("CostLabel").GetComponent<UILabel>().text = GameDataManager.instance.StageGoldMinus().ToString("###,##0");
		popup.FindChild("CoffeeBeanLabel").GetComponent<UILabel>().text = GameDataManager.instance._nowCoffeeBean.ToString("###,##0");
		popup.FindChild("WildCardBtn/CountLabel").GetComponent<UILabel>().text = "x " + GameDataManager.instance._nowItem[0];
		popup.FindChild("UnlockBtn/CountLabel").GetComponent<UILabel>().text = "x " + GameDataManager.instance._nowItem[1];
		popup.FindChild("UndoBtn/CountLabel").GetComponent<UILabel>().text = "x " + GameDataManager.instance._nowItem[2];
	}

	/// <summary>
	/// Called by StageUIManager once the start effect is over: pays the play and enters the round.
	/// </summary>
	public void GameStart()
	{
		int c = GameDataManager.instance.m_nChapterSelect;
		int s = GameDataManager.instance.m_nStageSelect;

		GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_spend", "커피콩_소모", 1L);
		GameDataManager.instance._nowCoffeeBean -= GameDataManager.instance.StageGoldMinus();

		// The chapter's last stage with the next chapter still closed: a clear completes the chapter
		// (GameResultPopup keeps the flag only on a clear), as GameManager.PlayAgain does.
		if (s == 59 && !GameDataManager.instance._openChapter[c + 1]) {
			GameDataManager.instance.m_bChapterComplete = true;
		}
		GameDataManager.instance.FileGameDataSave();

		DoFadeOut();
		GLS.Inst.SceneMgr.LaunchScene(SceneType.GameScene, 0.0f, false);
	}

	/// <summary>
	/// Starts the lesson chosen in LessonPopup, which has set m_bTutorialStart and m_nTutotialIndex.
	/// A lesson costs nothing.
	/// </summary>
	public void TutorialGameStart()
	{
		GameDataManager.instance.StageCardSetting();

		DoFadeOut();
		GLS.Inst.SceneMgr.LaunchScene(SceneType.GameScene, 0.0f, false);
	}

	/************************************************
	 * private function
	 ***********************************************/

	// StageUIManager 초기화
	void InitStageUIManager() {
		// Added once, on the object that holds ReadyPopup/Popup/StartView.
		if (m_StageUIMgr == null) {
			m_StageUIMgr = m_StageSceneUI.AddComponent<StageUIManager>();
			m_StageUIMgr.m_StageScene = this;
		}
	}

	// ChapterUnlockManager 초기화
	void InitChapterUnlockManager() {
		if (m_ChapterUnlockManager == null) {
			m_ChapterUnlockManager = m_StageSceneUI.AddComponent<ChapterUnlockManager>();
			m_ChapterUnlockManager.chapterUnlockPrefab = Resources.Load(SCENE_RES_PATH + "ChapterUnlockLabel") as GameObject;
		}
	}

	// 하위 Object 초기화
	void FindGameObjects() {
		// UI Manager 로딩
		m_UIManager = GLS.Inst.UIMgrObj;

		// StageSceneUI 로딩
		m_StageSceneUI = m_UIManager.transform.FindChild("StageSceneUI").gameObject;
		m_StageSceneUI.SetActive(true);

		m_ChapterViewObj = m_StageSceneUI.transform.FindChild("ChapterView").gameObject;
		m_StageViewObj = m_StageSceneUI.transform.FindChild("StageView").gameObject;
		m_ReadyPopupObj = m_StageSceneUI.transform.FindChild("ReadyPopup").gameObject;

		// 게임 시작 연출은 시작 버튼을 누를 때만 보인다
		m_ReadyPopupObj.transform.FindChild("Popup/StartView").gameObject.SetActive(false);
	}

	// 버튼 연결
	void InitHUD()
	{
		Transform top = m_StageSceneUI.transform;

		UIEventListener.Get(top.FindChild("TopView/ProfileBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			NickCountryChangePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NickCountryChange) as NickCountryChangePopup;
			popup.m_StageScene = this;
		};

		UIEventListener.Get(top.FindChild("TopView/CoffeeBeanBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			ShowCoffeeBeansPopup();
		};

		UIEventListener.Get(top.FindChild("TopView/CashBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			CashPopUp popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Cash) as CashPopUp;
			popup.SetDelegate(SettingReadyLabel);
		};

		UIEventListener.Get(top.FindChild("MenuView/FreeShopBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			FreeShopPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.FreeShop) as FreeShopPopup;
			popup.m_StageScene = this;
			popup.SetDelegate(SettingReadyLabel);
		};

		UIEventListener.Get(top.FindChild("MenuView/SettingsBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			SettingsPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Settings) as SettingsPopup;
			popup.m_StageScene = this;
		};

		UIEventListener.Get(top.FindChild("MenuView/LessonBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			ShowLessonPopup();
		};

		UIEventListener.Get(top.FindChild("MenuView/FriendBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			FriendLogin();
		};

		UIEventListener.Get(top.FindChild("MenuView/RatingBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			RatingPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Rating) as RatingPopup;
		};

		// 챕터 선택
		for (int i = 0; i < CHAPTER_COUNT; i++)
		{
			int chapter = i;
			UIEventListener.Get(m_ChapterViewObj.transform.FindChild("Chapter_" + (i + 1)).gameObject).onClick = (sender) =>
			{
				if (m_bKeyPress) { return; }
				OnChapterClick(chapter);
			};
		}

		// 스테이지 목록
		UIEventListener.Get(m_StageViewObj.transform.FindChild("BackBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			m_StageUIMgr.SetKeyPressDelay();
			GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
			ShowChapterView();
		};

		UIEventListener.Get(m_StageViewObj.transform.FindChild("PrevBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			if (GameDataManager.instance.m_nStagePage > 0) {
				GameDataManager.instance.m_nStagePage--;
				SetStageList();
			}
		};

		UIEventListener.Get(m_StageViewObj.transform.FindChild("NextBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			if (GameDataManager.instance.m_nStagePage < GetStagePageCount() - 1) {
				GameDataManager.instance.m_nStagePage++;
				SetStageList();
			}
		};

		// 준비 팝업
		Transform popupObj = m_ReadyPopupObj.transform.FindChild("Popup");

		UIEventListener.Get(popupObj.FindChild("StartBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			OnStartClick();
		};

		UIEventListener.Get(popupObj.FindChild("CloseBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
			m_ReadyPopupObj.SetActive(false);
		};

		UIEventListener.Get(popupObj.FindChild("WildCardBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			WildCardPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.WildCard) as WildCardPopup;
			popup.SetDelegate(SettingReadyLabel);
		};

		UIEventListener.Get(popupObj.FindChild("UnlockBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			UnlockPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Unlock) as UnlockPopup;
			popup.SetDelegate(SettingReadyLabel);
		};

		UIEventListener.Get(popupObj.FindChild("UndoBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			UndoPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Undo) as UndoPopup;
			popup.SetDelegate(SettingReadyLabel);
		};

		UIEventListener.Get(popupObj.FindChild("CostBtn").gameObject).onClick = (sender) =>
		{
			if (m_bKeyPress) { return; }
			CostPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Cost) as CostPopup;
		};
	}

	/// <summary>
	/// Picks the view from m_nStageSceneChange, which the logo and game scenes set before coming
	/// here.
	/// </summary>
	void ShowSceneChange()
	{
		int change = GameDataManager.instance.m_nStageSceneChange;

		if (change == GLConst.E_SCENE_CHANGE_TYPE.CHAPTER_SCENE && GameDataManager.instance.m_bChapterComplete)
		{
			// 챕터 완료: 챕터 목록과 완료 팝업
			ShowChapterView();
			GameDataManager.instance.m_bChapterComplete = false;
			if (GameDataManager.instance.m_nChapterSelect < CHAPTER_COUNT - 1)
			{
				ChapterClearPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ChapterClear) as ChapterClearPopup;
				popup.SetChapterData(GameDataManager.instance.m_nChapterSelect);
			}
			else
			{
				ChapterComplePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ChapterComple) as ChapterComplePopup;
			}
		}
		else if (change == GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE)
		{
			// 다음 스테이지: 준비 팝업
			ShowStageView(GameDataManager.instance.m_nChapterSelect);
			ShowReadyPopup(GameDataManager.instance.m_nStageSelect);
		}
		else if (change == GLConst.E_SCENE_CHANGE_TYPE.STAGE_SCENE || change == 1)
		{
			// 스테이지 목록 (1: GameUIManager, leaving a round, which clears m_bChapterComplete)
			ShowStageView(GameDataManager.instance.m_nChapterSelect);
		}
		else
		{
			// 로그인 직후
			ShowChapterView();
		}

		// Until the basic lesson is done, the lesson popup opens (without a close button).
		if (!GLS.Inst.ConfigData.TUTORIALBasic)
		{
			ShowLessonPopup();
		}
	}

	void ShowChapterView()
	{
		m_ReadyPopupObj.SetActive(false);
		m_StageViewObj.SetActive(false);
		m_ChapterViewObj.SetActive(true);
		SetChapterList();
	}

	void ShowStageView(int chapter)
	{
		GameDataManager.instance.m_nChapterSelect = chapter;

		m_ReadyPopupObj.SetActive(false);
		m_ChapterViewObj.SetActive(false);
		m_StageViewObj.SetActive(true);

		int page = GameDataManager.instance.m_nStagePage;
		if (page < 0 || page >= GetStagePageCount()) {
			GameDataManager.instance.m_nStagePage = 0;
		}
		SetStageList();
	}

	void ShowReadyPopup(int stage)
	{
		GameDataManager.instance.m_nStageSelect = stage;
		GameDataManager.instance.m_nStageRetry = 0;

		m_ReadyPopupObj.SetActive(true);
		SettingReadyLabel();
	}

	// 챕터 목록: 이름, 잠금, 별 합계
	void SetChapterList()
	{
		for (int i = 0; i < CHAPTER_COUNT; i++)
		{
			Transform chapter = m_ChapterViewObj.transform.FindChild("Chapter_" + (i + 1));
			int star = 0;
			for (int k = 0; k < GameDataManager.instance.m_nChapterInStage[i]; k++) {
				star += GameDataManager.instance._clearStageStar[i][k];
			}

			chapter.FindChild("Label").GetComponent<UILabel>().text = Localization.Get(m_ChapterNameKey[i]);
			chapter.FindChild("StarLabel").GetComponent<UILabel>().text = star + "/" + (GameDataManager.instance.m_nChapterInStage[i] * 3);
			chapter.FindChild("LockSprite").gameObject.SetActive(!GameDataManager.instance._openChapter[i]);
		}
	}

	/// <summary>
	/// Shows the stages of the chosen chapter on the current page. _openStage is the last cleared
	/// stage, so stages up to the one after it can be played.
	/// </summary>
	void SetStageList()
	{
		int c = GameDataManager.instance.m_nChapterSelect;
		int count = GameDataManager.instance.m_nChapterInStage[c];
		int first = GameDataManager.instance.m_nStagePage * STAGE_PAGE_COUNT;
		Transform list = m_StageViewObj.transform.FindChild("StageList");

		m_StageViewObj.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = Localization.Get(m_ChapterNameKey[c]);
		m_StageViewObj.transform.FindChild("PageLabel").GetComponent<UILabel>().text = (GameDataManager.instance.m_nStagePage + 1) + "/" + GetStagePageCount();
		m_StageViewObj.transform.FindChild("PrevBtn").gameObject.SetActive(GameDataManager.instance.m_nStagePage > 0);
		m_StageViewObj.transform.FindChild("NextBtn").gameObject.SetActive(GameDataManager.instance.m_nStagePage < GetStagePageCount() - 1);

		// 이전 챕터/페이지의 버튼은 숨긴다
		foreach (Transform child in list) {
			child.gameObject.SetActive(false);
		}

		for (int i = first; i < count && i < first + STAGE_PAGE_COUNT; i++)
		{
			int stage = i;
			Transform stageObj = list.FindChild("Stage_" + (i + 1));
			bool open = GameDataManager.instance._openChapter[c] && i <= GameDataManager.instance._openStage[c] + 1;

			stageObj.gameObject.SetActive(true);
			stageObj.FindChild("Label").GetComponent<UILabel>().text = (c + 1) + "-" + (i + 1);
			stageObj.FindChild("StarLabel").GetComponent<UILabel>().text = GameDataManager.instance._clearStageStar[c][i] + "/3";
			stageObj.FindChild("LockSprite").gameObject.SetActive(!open);

			UIEventListener.Get(stageObj.gameObject).onClick = (sender) =>
			{
				if (m_bKeyPress) { return; }
				OnStageClick(stage);
			};
		}
	}

	int GetStagePageCount()
	{
		int count = GameDataManager.instance.m_nChapterInStage[GameDataManager.instance.m_nChapterSelect];
		return (count + STAGE_PAGE_COUNT - 1) / STAGE_PAGE_COUNT;
	}

	void OnChapterClick(int chapter)
	{
		if (!GameDataManager.instance._openChapter[chapter])
		{
			m_ChapterUnlockManager.CreateChapterUnlockView(Localization.Get("chapterLock"));
			return;
		}

		m_StageUIMgr.SetKeyPressDelay();

		// 열린 마지막 스테이지가 있는 페이지부터 보여준다
		int open = GameDataManager.instance._openStage[chapter] + 1;
		if (open >= GameDataManager.instance.m_nChapterInStage[chapter]) {
			open = GameDataManager.instance.m_nChapterInStage[chapter] - 1;
		}
		GameDataManager.instance.m_nStagePage = open / STAGE_PAGE_COUNT;

		ShowStageView(chapter);
	}

	void OnStageClick(int stage)
	{
		int c = GameDataManager.instance.m_nChapterSelect;

		// 잠긴 스테이지
		if (stage > GameDataManager.instance._openStage[c] + 1) {
			return;
		}

		m_StageUIMgr.SetKeyPressDelay();
		ShowReadyPopup(stage);
	}

	void OnStartClick()
	{
		if (GameDataManager.instance._nowCoffeeBean >= GameDataManager.instance.StageGoldMinus())
		{
			// Input stays blocked until the start effect ends; StageUIManager then calls GameStart.
			m_bKeyPress = true;
			GameDataManager.instance.StageCardSetting();
			m_StageUIMgr.SetGameStartEffect();
			m_StageUIMgr.m_bGameStartFlag = true;
		}
		else
		{
			ShowCoffeeBeansPopup();
		}
	}

	void ShowCoffeeBeansPopup()
	{
		CoffeeBeansPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CoffeeBeans) as CoffeeBeansPopup;
		popup.SetDelegate(SettingReadyLabel);
	}

	void ShowLessonPopup()
	{
		LessonPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Lesson) as LessonPopup;
		popup.m_StageScene = this;
	}

	// 무료 커피콩 남은 시간
	void SetFreeTimeLabel()
	{
		UILabel label = m_StageSceneUI.transform.FindChild("MenuView/FreeShopBtn/TimeLabel").GetComponent<UILabel>();
		if (GameDataManager.instance.m_bFreeCoinGet) {
			label.text = Localization.Get("collect");
		} else {
			float time = GameDataManager.instance._coffeeBeanTime;
			label.text = ((int)(time / 60)).ToString("00") + ":" + ((int)(time % 60)).ToString("00");
		}
	}

	/************************************************
	 * facebook friends
	 ***********************************************/

	void FriendLogin()
	{
		if (!FB.IsLoggedIn) {
			List<string> perms = new List<string>();
			perms.Add("public_profile");
			perms.Add("email");
			perms.Add("user_friends");
			FB.LogInWithReadPermissions(perms, FriendLoginCallBack);
		} else {
			GLS.Inst.LoadingUI.Show(true);
			FB.API(FRIEND_QUERY, HttpMethod.GET, FriendCallBack, null);
		}
	}

	void FriendLoginCallBack(ILoginResult result)
	{
		if (result.Error == null) {
			GLS.Inst.LoadingUI.Show(true);
			FB.API(FRIEND_QUERY, HttpMethod.GET, FriendCallBack, null);
		} else {
			Debug.Log("Error during login : " + result.Error);
		}
	}

	/// <summary>
	/// StageUIManager loads each friend's picture and opens FriendPopup once friendCount pictures
	/// are in.
	/// </summary>
	void FriendCallBack(IGraphResult result)
	{
		if (result.Error == null) {
			List<object> dataDict = (List<object>)result.ResultDictionary["data"];

			GameData.Instance.mFriends.Clear();

			friendCount = dataDict.Count;
			if (friendCount > 0) {
				foreach (object kv in dataDict) {
					Dictionary<string, object> raw = (Dictionary<string, object>)kv;
					// The picture address comes with the friend (picture.data.url), as the Graph API gives it.
					Dictionary<string, object> picture = (Dictionary<string, object>)((Dictionary<string, object>)raw["picture"])["data"];
					m_StageUIMgr.SetFacebookLoadImage(raw["name"].ToString(), raw["id"].ToString(), picture["url"].ToString());
				}
			} else {
				FriendPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Friend) as FriendPopup;
				popup.SetPopupIndex(0);
			}
		} else {
			GLS.Inst.LoadingUI.Show(false);
			Debug.Log("Error during friends : " + result.Error);
		}
	}

	/************************************************
	 * escape
	 ***********************************************/

	void CheckEscapeKey()
	{
		// Escape closes every open popup first. Only with none open does it ask to quit. The
		// cooldown set when leaving a round keeps a held key from acting here.
		if (Input.GetKeyDown(KeyCode.Escape) && GLS.Inst.PopupMgr != null && GameDataManager.instance.m_fCheckEscTime <= 0.0f)
		{
			if (GLS.Inst.PopupMgr.HasPopup())
			{
				GLS.Inst.PopupMgr.DestroyAllPopup();
				GLS.Inst.LoadingUI.Show(false);
			}
			else if (GLS.Inst.SceneMgr != null)
			{
				ConfirmPopup confirmPopup = (ConfirmPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Confirm);
				confirmPopup.SetMessageText(Localization.Get("gameExit"), Localization.Get("yes"));
				confirmPopup.SetDelegate(ExitPopupCallBack);
			}
		}
	}

	void ExitPopupCallBack(bool exit)
	{
		if (exit)
		{
			// 나간 시간 저장 (다음 로그인 때 커피콩 타이머에 반영)
			GameDataManager.instance._lastLogoutTime = System.DateTime.UtcNow.ToBinary();
			GameDataManager.instance.FileGameDataSave();
			m_StageUIMgr.SetApplicationQuitDelay();
		}
	}
}
