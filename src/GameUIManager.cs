/*
 * Runs the in-game HUD of a card stage: the start panel with its score and time targets, the
 * timer, score, stock and item buttons, the end-of-stage bonus count-up, the pause and exit flow,
 * and five scripted tutorial lessons. Start looks up every child object by path, wires the click
 * handlers and fills the labels. GameUIManagerReadyUpdate, GameUIManagerUpdate and the
 * DrawGameOverCardText/DrawGameOverTimeText pair all add Time.deltaTime, so each has to be called
 * once per frame during its phase. Most state is shared through GameDataManager.instance and
 * m_GameScene.GameMgr, whose flags such as m_bCardTouch and the gameItem booleans control input.
 * Leaving or replaying a stage saves a play record and, when online, runs the Recorder, MyStage
 * and Goods requests in turn before acting on m_nRecorderCallBackState.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityHTTP;
using Network.Common;

/// <summary>
/// Sits at the root of the HUD hierarchy. Every path given to FindChild in FindGameObjects and
/// FindGameTutorialObjects is relative to this object's transform, so renaming or moving a child
/// object makes the lookup fail in Start.
/// </summary>
public class GameUIManager : MonoBehaviour
{
	/// <summary>
	/// Must be set before Start runs, because Start uses GameMgr straight away. FindGameObjects
	/// also gives this same reference to the poker, score, combo-score and combo effect managers.
	/// </summary>
	public GameScene m_GameScene;
	
	private GameObject[] m_StartStarObj;
	
	private GameObject[] m_StartCheckObj;
	
	/// <summary>
	/// Resting scale for the pulse animations: UpdateScoreView and UpdateComboEffect set the label
	/// to this scale first, then tween it to a peak and back.
	/// </summary>
	private Vector3 hover = new Vector3(1f, 1f, 1f);
	
	/// <summary>
	/// Peak multiplier for the total-score pulse. For example, an mScale of (1,1,1) gives a peak of
	/// (1.3,1.3,1.3).
	/// </summary>
	private Vector3 pressed = new Vector3(1.3f, 1.3f, 1.3f);
	
	/// <summary>
	/// Peak multiplier for the combo label pulse; it is larger than the score pulse, for example
	/// 1.5 against 1.3 at unit mScale.
	/// </summary>
	private Vector3 scorePressed = new Vector3(1.5f, 1.5f, 1.5f);
	
	/// <summary>
	/// Message view found at ItemJunkView. The three item buttons call its CreateChapterUnlockView
	/// to explain why an item can't be used right now.
	/// </summary>
	private ChapterUnlockManager m_ItemJunkManager;
	// StartView
	private UILabel m_StartCafeText;
	
	private UILabel m_StartChapterText;
	
	private UILabel m_StartStageText;
	
	private UILabel m_StartStartText;
	
	private UILabel m_StartMissionText;
	
	private UILabel m_StartStageClearText;
	
	private UILabel m_StartTimeText;
	
	private UILabel m_StartScoreText;
	
	// HUD View
	private GameObject m_TimebarUIObj;
	
	private GameObject m_GameStartObj;
	
	private GameObject m_GameStartImageObj;
	
	private GameObject m_GameStartScreenObj;
	
	private GameObject m_PokerBonusObj;
	
	private GameObject m_PokerEffectObj;
	
	private GameObject m_GameScoreViewObj;
	
	private GameObject m_ComboScoreViewObj;
	
	private GameObject m_PauseObj;
	
	private GameObject m_GameOverCardObj;
	
	private GameObject m_GameOverTimeObj;
	
	private GameObject m_ComboEffectObj;
	
	private GameObject m_ReaderBoardObj;
	
	private GameObject m_AutoObj;
	
	private GameObject m_AutoBoardObj;
	
	private GameObject m_TimeBigObj;
	
	private GameObject m_TimeSmallObj;
		
	private GameObject m_GameStarParentObj;
	
	private GameObject[] m_GameStarObj;
	
	private GameObject m_ItemCardObj;
	
	private GameObject m_ItemKeyObj;
	
	private GameObject m_ItemUndoObj;
	
	private GameObject m_AutoSearchObj;
	
	private GameObject m_WildCardDisableObj;
	
	private GameObject m_WildCardEffectObj;
	
	private GameObject m_UnlockDisableObj;
	
	private GameObject m_UnlockEffectObj;
	
	private GameObject m_UndoDisableObj;
	
	private GameObject m_UndoEffectObj;
	
	private GameObject m_WildCardPlayObj;
	
	/// <summary>
	/// One marker per tableau column, seven to match the loop in FindGameObjects. While a wild card
	/// is armed, ItemTextUI shows the marker over every column that still holds cards.
	/// </summary>
	private GameObject[] m_WildCardObj;
	
	private GameObject m_UnlockPlayObj;
	
	public UISprite m_GameStartImage;
	
	public UISprite m_GameOverImage;
	
	public UISprite m_GameOverWinImage;
	
	private UISprite m_WildCardImage_0;
	
	private UISprite m_WildCardImage_1;
		
	private UISprite m_UnlockImage_0;
	
	private UISprite m_UnlockImage_1;
	
	private UISprite m_UndoImage_0;
	
	private UISprite m_UndoImage_1;
	
	private UILabel m_TimebarText;
	
	private UILabel m_ComboText;
	
	private UILabel m_GameTotalScoreText;
	
	private UILabel m_DealerMoveText;
	
	private UILabel m_RowMoveText;
	
	private UILabel m_AutoAttackText;
	
	private UILabel m_AutoCountText;
		
	private UILabel m_GamePlayCountText;
		
	private UILabel m_GameOverCardText;
	
	private UILabel m_GameOverTimeText;
	
	private UILabel m_WildCardUseText;
	
	private UILabel m_WildCardGetText;
	
	private UILabel m_UnlockUseText;
	
	private UILabel m_UnlockGetText;
	
	private UILabel m_UndoUseText;
	
	private UILabel m_UndoGetText;
	
	private UILabel m_GameScoreText;
	
	private UILabel m_GameTimeText;
	
	private UILabel m_GameComboText;
	
	private UILabel m_StockText;
	
	private UILabel m_PauseText;
	
	private UILabel m_NationText;
	
	private UILabel m_StageText;
	
	// TutorialHUD View
	private GameObject m_TutoViewObj;
	
	private GameObject m_TutoSkipObj;
	
	private GameObject m_TutoStokeObj;
	
	private GameObject[] m_TutoFoundObj;
	
	private GameObject m_TutoFoundToObj;
	
	private GameObject[] m_TutoTableauObj;
	
	private GameObject m_TutoTableauToObj;
	
	private GameObject m_TutoWildCardObj;
	
	private GameObject m_TutoUnlockObj;
	
	private GameObject m_TutoUndoObj;
	
	private GameObject m_TutoTouchNextObj;
	
	private GameObject m_TutoAutoSearchObj;
	
	private GameObject m_TutoAutoSearch1Obj;
	
	private UILabel m_TutoTitleText;
	
	private UILabel m_TutoInfoText;
	
	private UILabel m_TutoSkipText;
	
	private PokerEffectManager m_PokerEffectManager;
	
	private GameScoreViewManager m_GameScoreViewManager;
	
	private ComboScoreViewManager m_ComboScoreViewManager;
	
	private ComboEffectManager m_ComboEffectManager;
	
	/// <summary>
	/// Position of this play's record in StageDataManager's recorder list. GameStartClose sets it;
	/// RecorderSaveData and the Recorder upload read it, so it must be set before either of them
	/// runs.
	/// </summary>
	public int m_nRecordIndex;
	/// <summary>
	/// Seconds shown on the time bar. It counts down in time-attack stages and up in other stages;
	/// it is stored as play_time_second and passed to SetClearData.
	/// </summary>
	public float m_fGameTime;
	public float m_fTotalGameTime;
	/// <summary>
	/// Seconds the start panel has been open. The tap handler only closes the panel after more than
	/// 1 s, and GameUIManagerReadyUpdate closes it by itself after 10 s.
	/// </summary>
	private float m_fGameStartTime;
	/// <summary>
	/// Frame-time accumulator and running count shared by the card-bonus and time-bonus count-ups.
	/// Each phase resets both to 0 when it hands over, so the next phase starts from zero.
	/// </summary>
	private float m_fGameOverTime;
	private int m_nGameOverCount;
	/// <summary>
	/// Action to take once the record upload chain finishes: 1 replays the stage, 2 leaves to the
	/// stage list, 0 means nothing is pending. Each final branch of the three network callbacks
	/// performs this action and then clears the value.
	/// </summary>
	private int m_nRecorderCallBackState;
	/// <summary>
	/// True while the pause or poker-bonus popup is open. While it is set, GameUIManagerUpdate
	/// neither advances the timer nor counts idle time.
	/// </summary>
	public bool m_bPauseState;
	/// <summary>
	/// Makes GameMissionInfomation run only on the first ready frame. LoadTextUI clears it, so a
	/// replay computes the targets again.
	/// </summary>
	private bool m_bStartSetting;
	
	/// <summary>
	/// Original scale of the total-score label, read once in Start. Both pulse coroutines multiply
	/// their targets by it, including the combo label's pulse.
	/// </summary>
	private Vector3 mScale;
	
	private Animator mAnimator;

	private UIPopupList m_AutoPopupList;
	/// <summary>
	/// Loop count picked in the auto-balance popup list. Switching auto on copies it into
	/// GameDataManager, and SetAutoText uses it as the denominator of its progress text.
	/// </summary>
	private int m_nAutoBalanceLoopTotalCount;
	/// <summary>
	/// Uses of each item still allowed in this game: index 0 is the wild card, 1 unlock, 2 undo.
	/// LoadTextUI sets each entry to the smaller of the owned count and 2.
	/// </summary>
	private int[] m_nItemUse;
	/// <summary>
	/// Uses of each item spent in this game. RecorderSaveData caps each entry at 2 and writes it
	/// into the play record.
	/// </summary>
	private int[] m_nItemMinus;
	
	/// <summary>
	/// Seconds without input. The pause button resets it; once it passes 300 s, GameUIManagerUpdate
	/// opens the pause popup and resets it.
	/// </summary>
	public float m_fGameNotTouchTime;
	
	/// <summary>
	/// Current step of the running lesson. TutorialLesson1 to TutorialLesson5 branch on it; the
	/// touch-next handler, the item clicks, WildCardClickEffectPlay and SetTutorialStepDelay
	/// advance it.
	/// </summary>
	public int m_nTutorialStep;

	/// <summary>
	/// False means the current step's one-time setup hasn't run yet. Every step change sets it back
	/// to false, so the next TutorialUpdate plays that step's sound, text and highlights exactly
	/// once.
	/// </summary>
	public bool m_nTutorialOnce;
	
	public bool m_bItemUse;
	// 튜토리얼 용
	public float m_fTutoDelayTime;
	/// <summary>
	/// Seconds since the current step's setup ran. It times the highlight blinking and the minimum
	/// wait before a tap can advance the step.
	/// </summary>
	private float m_fTutoAniTime;
	/// <summary>
	/// Counts the blink toggles already done in the current step. Each toggle fires only once
	/// because it checks the previous value, and the touch-next handler waits for a step's final
	/// value (4 or 8).
	/// </summary>
	public int m_nTutoAniState;
	/// <summary>
	/// Item counts the player owned before the lesson. FindGameTutorialObjects stores them, and
	/// every way out of a lesson writes them back into _nowItem.
	/// </summary>
	private int m_nTutoWildCardCount;
	private int m_nTutoUnlockCount;
	private int m_nTutoUndoCount;
	/// <summary>
	/// Shop row index and coffee-bean amount of the lesson reward. TutorialComplete2 to
	/// TutorialComplete5 look them up, and they are used for the purchase request or the offline
	/// grant.
	/// </summary>
	private int m_nTutoRewardIndex;
	private int m_nTutoRewardProduct;
	
	void Start()
	{	
		transform.localScale = Vector3.one;
		
		// 배열 초기화
		m_GameStarObj = new GameObject[3];
		// The arrays are created before FindGameObjects fills them by index. GameMgr's
		// m_bTouchTableau gets its seven entries here because SetTutoObjectDisable writes all
		// seven of them.
		m_StartStarObj = new GameObject[3];
		m_StartCheckObj = new GameObject[3];
		m_WildCardObj = new GameObject[7];
		m_nItemUse = new int[3];
		m_nItemMinus = new int[3];
		m_GameScene.GameMgr.m_bTouchTableau = new bool[7];
		
		// 게임 오브젝트 찾기
		FindGameObjects();
		// Wired after FindGameObjects because the handlers are attached to the objects it just
		// found.
		InitHUD();
		// 튜토리얼 오브젝트 찾기
		FindGameTutorialObjects();
		InitTutorialHUD();
		
		// 게임 시작창 초기화
		m_GameStartImageObj.transform.localScale = new Vector3(0f, 0f, 1f);
		// Read once, before any pulse runs; later pulses would change the label's scale.
		mScale = m_GameTotalScoreText.gameObject.transform.localScale;
		// Called after FindGameTutorialObjects, so during a lesson m_nItemUse and the item icons
		// are built from the lesson's item counts, not from the player's own.
		LoadTextUI();
		// In a lesson, LoadTextTutorialUI overwrites the nation and stage labels just set and
		// hides the star row and the pause button.
		if (GameDataManager.instance.m_bTutorialStart)
		{
			LoadTextTutorialUI();
		}
		
	}

	/// <summary>
	/// Works out the stage's score and time targets, stores them in GameDataManager and fills the
	/// start panel with them. GameUIManagerReadyUpdate calls it once per start; the timer and
	/// RecorderSaveData later compare against these stored targets.
	/// </summary>
	private void GameMissionInfomation()
	{
		// Localization keys indexed by m_nChapterSelect. There are five entries, so the chapter
		// index has to be between 0 and 4.
		string[] chapterName = {"france", "italy", "spain", "us", "japan"};
		int c = GameDataManager.instance.m_nChapterSelect;
		int s = GameDataManager.instance.m_nStageSelect;
		int stage = 0;
		int normal_total = GameDataManager.instance.m_nCardTotal - GameDataManager.instance.m_nKeyTotal;
		// Turns chapter and stage into a flat index for the stage table by adding up the stage
		// counts of all earlier chapters. With 15 stages per chapter, chapter 2 stage 3 gives 15 +
		// 15 + 3 = 33. The bound of 20 only caps the loop; the sum covers the first c entries.
		for (int i = 0; i < 20; i++) 
		{
			if (i < c) 
			{
				stage += GameDataManager.instance.m_nChapterInStage[i];
			}
		}
		stage += s;
		int normal_reached_score = int.Parse(GameData.Instance.mStages.Get(stage).normal_card_reached);
		int joker_reached_score = int.Parse(GameData.Instance.mStages.Get(stage).joker_card_reached);
		// Normal cards are the card total minus keys; jokers and keys use the joker score. For
		// example, 40 normal cards × 505 + (2 jokers + 2 keys) × 1000 = 24,200. A long is used so
		// the product has room beyond int.
		long totalScore = normal_total * normal_reached_score + (GameDataManager.instance.m_nJokerTotal + GameDataManager.instance.m_nKeyTotal) * joker_reached_score;
		// Truncates the bonus ratio to whole percent; for example, "0.75" becomes 75.
		int percent = (int)(float.Parse(GameData.Instance.mStages.Get(stage).bonus_percent) * 100);
		GameDataManager.instance.m_lScoreStageClear = totalScore * percent / 100;
		// Rounds down to a multiple of 100. Continuing the example, 24,200 × 75 / 100 = 18,150,
		// which becomes 18,100.
		GameDataManager.instance.m_lScoreStageClear = GameDataManager.instance.m_lScoreStageClear - (GameDataManager.instance.m_lScoreStageClear % 100L);
		
		// 시작 미션 정보 저장
		float normal_time = float.Parse(GameData.Instance.mStages.Get(stage).normal_card_time_limit);
		float joker_time = float.Parse(GameData.Instance.mStages.Get(stage).joker_card_time_limit);
		
		// Time target in seconds. With 2 jokers, 52 cards, 24 stock, a normal time of 3 and a
		// joker time of 5: (54 − 25) × 3 + 2 × 5 = 97 s.
		GameDataManager.instance.m_fTimeStageClear = ((GameDataManager.instance.m_nJokerTotal + GameDataManager.instance.m_nCardTotal) - (GameDataManager.instance.m_nStockTotal + 1)) * normal_time + GameDataManager.instance.m_nJokerTotal * joker_time;
		
		// Each check mark shows whether a mission is already cleared: 0 is the stage-clear sprite,
		// 1 the score sprite, 2 the time sprite, matching the paths in FindGameObjects.
		m_StartCheckObj[0].SetActive(GameDataManager.instance._clearStageMission0[c][s]);
		m_StartCheckObj[1].SetActive(GameDataManager.instance._clearStageMission1[c][s]);
		m_StartCheckObj[2].SetActive(GameDataManager.instance._clearStageMission2[c][s]);
		// Lights as many of the three stars as the stage's best star count; a count of 2 lights
		// stars 0 and 1.
		for (int i = 0; i < 3; i++) 
		{
			if (GameDataManager.instance._clearStageStar[c][s] > i) 
			{
				m_StartStarObj[i].SetActive(true);
			}
			else
			{
				m_StartStarObj[i].SetActive(false);
			}
		}
		m_StartCafeText.text = Localization.Get("cafe");
		m_StartChapterText.text = Localization.Get(chapterName[GameDataManager.instance.m_nChapterSelect]);
		m_StartStageText.text = Localization.Get("stageUp") + " " + (GameDataManager.instance.m_nStageSelect + 1).ToString();

		m_StartStartText.text = Localization.Get("tapToStart");

		m_StartMissionText.text = Localization.Get("mission");
		m_StartStageClearText.text = Localization.Get("stageClear");

		// A green label marks a mission that is already cleared. The score and time lines show the
		// same thing by switching to their keys ending in 1.
		if (GameDataManager.instance._clearStageMission0[c][s])
		{
            m_StartStageClearText.color = new Color(120f / 255f, 230f / 255f, 151f / 255f);
		}
		else
		{
            m_StartStageClearText.color = new Color(1f, 1f, 1f);
		}

		if (GameDataManager.instance._clearStageMission1[c][s])
		{
			m_StartScoreText.text = string.Format(Localization.Get("scoreClear1"), GameDataManager.instance.m_lScoreStageClear.ToString("###,##0"));
		}
		else
		{
			m_StartScoreText.text = string.Format(Localization.Get("scoreClear"), GameDataManager.instance.m_lScoreStageClear.ToString("###,##0"));
		}

		if (GameDataManager.instance._clearStageMission2[c][s])
		{
			// Chooses a format. Under 60 s it shows seconds only (45 → "45"). For a whole number
			// of minutes it shows minutes only (120 → 2). Otherwise it shows both (97 → 1 and 37).
			if (GameDataManager.instance.m_fTimeStageClear / 60f < 1f)
			{
				m_StartTimeText.text = string.Format(Localization.Get("timeClearSec1"), (GameDataManager.instance.m_fTimeStageClear % 60f).ToString("0"));
			}
			else if (GameDataManager.instance.m_fTimeStageClear % 60f < 1f)
			{
				m_StartTimeText.text = string.Format(Localization.Get("timeClearMin1"), ((int)GameDataManager.instance.m_fTimeStageClear / 60).ToString("0"));
			}
			else
			{
				m_StartTimeText.text = string.Format(Localization.Get("timeClear1"), ((int)GameDataManager.instance.m_fTimeStageClear / 60).ToString("0"), (GameDataManager.instance.m_fTimeStageClear % 60f).ToString("0"));
			}
		}
		else
		{
			if (GameDataManager.instance.m_fTimeStageClear / 60f < 1f)
			{
				m_StartTimeText.text = string.Format(Localization.Get("timeClearSec"), (GameDataManager.instance.m_fTimeStageClear % 60f).ToString("0"));
			}
			else if (GameDataManager.instance.m_fTimeStageClear % 60f < 1f)
			{
				m_StartTimeText.text = string.Format(Localization.Get("timeClearMin"), ((int)GameDataManager.instance.m_fTimeStageClear / 60).ToString("0"));
			}
			else
			{
				m_StartTimeText.text = string.Format(Localization.Get("timeClear"), ((int)GameDataManager.instance.m_fTimeStageClear / 60).ToString("0"), (GameDataManager.instance.m_fTimeStageClear % 60f).ToString("0"));
			}
		}
	}
	
	/// <summary>
	/// Resets the HUD for a new game: labels, the star row, the per-game item allowances and the
	/// item buttons. It also clears m_bStartSetting, so the next ready frame recomputes the mission
	/// panel.
	/// </summary>
	public void LoadTextUI()
	{
		string[] chapterName = {"cafeFrance", "cafeItaly", "cafeSpain", "cafeUs", "cafeJapan"};
        m_NationText.text = Localization.Get(chapterName[GameDataManager.instance.m_nChapterSelect]);
        m_StageText.text = Localization.Get("stageUp") + " " + (GameDataManager.instance.m_nStageSelect + 1).ToString();
        m_PauseText.text = Localization.Get("pause");
        m_GameScoreText.text = Localization.Get("gameScore");
        m_GameTimeText.text = Localization.Get("gameTime");
        m_GameComboText.text = Localization.Get("gameCombo");

		int c = GameDataManager.instance.m_nChapterSelect;
		int s = GameDataManager.instance.m_nStageSelect;
		for (int i = 0; i < 3; i++) 
		{
			if (GameDataManager.instance._clearStageStar[c][s] > i) 
			{
				m_GameStarObj[i].SetActive(true);
			}
			else
			{
				m_GameStarObj[i].SetActive(false);
			}
			
			// Caps what can be used in one game at 2: owning 5 gives 2, owning 1 gives 1, owning 0
			// gives 0.
			if (GameDataManager.instance._nowItem[i] < 2)
			{
				m_nItemUse[i] = GameDataManager.instance._nowItem[i];
			}
			else
			{
				m_nItemUse[i] = 2;
			}
			
			// The spent counters start at 0 each game; RecorderSaveData later reports them.
			m_nItemMinus[i] = 0;
		}
		
		m_PauseObj.SetActive(true);
		
		m_GameStarParentObj.SetActive(true);
		
		m_WildCardEffectObj.SetActive(false);
		
		m_UnlockEffectObj.SetActive(false);

		m_UndoEffectObj.SetActive(false);
		
		m_UnlockPlayObj.SetActive(false);
		
		m_WildCardPlayObj.SetActive(false);
	
		// The poker bonus button is hidden in chapter 0 and shown in every later chapter.
		if (GameDataManager.instance.m_nChapterSelect == 0)
		{
			m_PokerBonusObj.SetActive(false);
		}
		else
		{
			m_PokerBonusObj.SetActive(true);
		}
		
		// Wild card markers start hidden; ItemTextUI shows them only while a wild card is armed.
		for (int i = 0; i < 7; i++) 
		{
			m_WildCardObj[i].SetActive(false);
		}
		
		// An item counts as available while its own lesson runs (tutorial index 2, 3 or 4) or once
		// its tutorial flag is set. The two icons show owned counts of 2 or more, 1, or 0.
		// ItemTextUI below then works the icons out again from m_nItemUse.
		if (GameDataManager.instance.m_nTutotialIndex == 2 || GLS.Inst.ConfigData.TUTORIALWildCard)
		{
			if (GameDataManager.instance._nowItem[0] >= 2)
			{			
				m_WildCardImage_0.spriteName = "wildcard_active";
				m_WildCardImage_1.spriteName = "wildcard_active";
			}
			else if (GameDataManager.instance._nowItem[0] == 1)
			{
				m_WildCardImage_0.spriteName = "wildcard_active";
				m_WildCardImage_1.spriteName = "wildcard_disable";
			}
			else if (GameDataManager.instance._nowItem[0] == 0)
			{
				m_WildCardImage_0.spriteName = "wildcard_disable";
				m_WildCardImage_1.spriteName = "wildcard_disable";
			}
		}
		
		if (GameDataManager.instance.m_nTutotialIndex == 3 || GLS.Inst.ConfigData.TUTORIALUnlock)
		{
			if (GameDataManager.instance._nowItem[1] >= 2)
			{	
				m_UnlockImage_0.spriteName = "unlock_active";
				m_UnlockImage_1.spriteName = "unlock_active";
			}
			else if (GameDataManager.instance._nowItem[1] == 1)
			{
				m_UnlockImage_0.spriteName = "unlock_active";
				m_UnlockImage_1.spriteName = "unlock_disable";
			}
			else if (GameDataManager.instance._nowItem[1] == 0)
			{
				m_UnlockImage_0.spriteName = "unlock_disable";
				m_UnlockImage_1.spriteName = "unlock_disable";
			}
		}
		
		if (GameDataManager.instance.m_nTutotialIndex == 4 || GLS.Inst.ConfigData.TUTORIALUndo)
		{
			if (GameDataManager.instance._nowItem[2] >= 2)
			{	
				m_UndoImage_0.spriteName = "undo_active";
				m_UndoImage_1.spriteName = "undo_active";
			}
			else if (GameDataManager.instance._nowItem[2] == 1)
			{
				m_UndoImage_0.spriteName = "undo_active";
				m_UndoImage_1.spriteName = "undo_disable";
			}
			else if (GameDataManager.instance._nowItem[2] == 0)
			{
				m_UndoImage_0.spriteName = "undo_disable";
				m_UndoImage_1.spriteName = "undo_disable";
			}
		}
		
		// 튜토리얼 용
		if (GLS.Inst.ConfigData.TUTORIALWildCard || GameDataManager.instance.m_nTutotialIndex == 2)
		{
			m_ItemCardObj.SetActive(true);
		}
		else
		{
			// An item that isn't unlocked has its whole button hidden, not just greyed out.
			m_ItemCardObj.SetActive(false);
		}
		
		if (GLS.Inst.ConfigData.TUTORIALUnlock || GameDataManager.instance.m_nTutotialIndex == 3)
		{
			m_ItemKeyObj.SetActive(true);
		}
		else
		{
			m_ItemKeyObj.SetActive(false);
		}
		
		if (GLS.Inst.ConfigData.TUTORIALUndo || GameDataManager.instance.m_nTutotialIndex == 4)
		{
			m_ItemUndoObj.SetActive(true);
		}
		else
		{
			m_ItemUndoObj.SetActive(false);
		}
		
		// Called last, so the icons reflect the per-game allowances just set.
		ItemTextUI();
		m_bStartSetting = false;
	}
	
	/// <summary>
	/// Shows the wild card click effect on the chosen column and blocks card touch for one second
	/// while it plays. Afterwards it resets the chosen index, sets m_bItemUse, and advances lesson
	/// index 2 from step 1 to step 2.
	/// </summary>
	public IEnumerator WildCardClickEffectPlay()
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);
		pos = m_GameScene.GameMgr.deckSlot[m_GameScene.GameMgr.gameItemKeyIndex].transform.localPosition;
		pos.x = pos.x * 100f;
		// Puts the effect at the top card of column gameItemKeyIndex. For example, a slot at
		// (−2.4, 1.5) with 7 cards dealt and 4 left gives x = −240 and y = 150 − 170 + (7 − 4 + 1)
		// × 4 = −4.
		pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[m_GameScene.GameMgr.gameItemKeyIndex] - m_GameScene.GameMgr.deckSlot[m_GameScene.GameMgr.gameItemKeyIndex].CardCount + 1) * 4f;
		m_WildCardPlayObj.transform.localPosition = pos;
		m_WildCardPlayObj.SetActive(true);
		// Card touch stays blocked for the full second the effect is shown, then is released.
		m_GameScene.GameMgr.m_bCardTouch = true;
		yield return new WaitForSeconds(1f);
		m_GameScene.GameMgr.m_bCardTouch = false;
		m_WildCardPlayObj.SetActive(false);
		// Resets the column index to 0 once the effect is done; ItemTextUI also reads this index,
		// for the unlock marker.
		m_GameScene.GameMgr.gameItemKeyIndex = 0;
		// From here on, the undo button answers with notUseUndo instead of undoing.
		m_bItemUse = true;
		if (GameDataManager.instance.m_nTutotialIndex == 2 && m_GameScene.GameUIMgr.m_nTutorialStep == 1)
		{
			m_GameScene.GameUIMgr.m_nTutorialStep = 2;
			m_GameScene.GameUIMgr.m_nTutorialOnce = false;
		}
	}
	
	/// <summary>
	/// Updates the three item buttons from the owned counts, the per-game allowances and GameMgr's
	/// armed-item flags, then places the unlock and wild card markers. Every item click calls it
	/// after changing counts.
	/// </summary>
	public void ItemTextUI()
	{
        m_WildCardUseText.text = Localization.Get("wildCardTitle");
		m_WildCardGetText.text = "x" + GameDataManager.instance._nowItem[0].ToString();
		
        m_UnlockUseText.text = Localization.Get("unlockTitle");
		m_UnlockGetText.text = "x" + GameDataManager.instance._nowItem[1].ToString();
		
        m_UndoUseText.text = Localization.Get("undoTitle");
		m_UndoGetText.text = "x" + GameDataManager.instance._nowItem[2].ToString();
		
		// 와일드 카드
		if (GameDataManager.instance._nowItem[0] <= 0 || m_nItemUse[0] <= 0 || (GameDataManager.instance.m_nTutotialIndex != 2 && !GLS.Inst.ConfigData.TUTORIALWildCard))
		{
			m_WildCardImage_0.spriteName = "wildcard_disable";
			m_WildCardImage_1.spriteName = "wildcard_disable";
			
			// In both branches the glow follows GameMgr.gameItemWildCard, so an armed wild card
			// keeps its glow even after its last use greys out the icon.
			if (!m_GameScene.GameMgr.gameItemWildCard)
			{
				m_WildCardEffectObj.SetActive(false);
			}
			else
			{
				m_WildCardEffectObj.SetActive(true);
			}
		}
		else
		{
			// Values of 0 or less can't reach this branch because the condition above catches
			// them; only the 2-or-more and 1 cases are needed here.
			if (m_nItemUse[0] >= 2)
			{			
				m_WildCardImage_0.spriteName = "wildcard_active";
				m_WildCardImage_1.spriteName = "wildcard_active";
			}
			else if (m_nItemUse[0] == 1)
			{
				m_WildCardImage_0.spriteName = "wildcard_active";
				m_WildCardImage_1.spriteName = "wildcard_disable";
			}
			
			if (!m_GameScene.GameMgr.gameItemWildCard)
			{
				m_WildCardEffectObj.SetActive(false);
			}
			else
			{
				m_WildCardEffectObj.SetActive(true);
			}
		}
		
		// 언락 카드
		if (GameDataManager.instance._nowItem[1] <= 0 || m_nItemUse[1] <= 0 || (GameDataManager.instance.m_nTutotialIndex != 3 && !GLS.Inst.ConfigData.TUTORIALUnlock))
		{
			m_UnlockImage_0.spriteName = "unlock_disable";
			m_UnlockImage_1.spriteName = "unlock_disable";
			
			if (!m_GameScene.GameMgr.gameItemKeyUse)
			{
				m_UnlockEffectObj.SetActive(false);
			}
			else
			{
				m_UnlockEffectObj.SetActive(true);
			}
		}
		else
		{
			if (m_nItemUse[1] >= 2)
			{			
				m_UnlockImage_0.spriteName = "unlock_active";
				m_UnlockImage_1.spriteName = "unlock_active";
			}
			else if (m_nItemUse[1] == 1)
			{
				m_UnlockImage_0.spriteName = "unlock_active";
				m_UnlockImage_1.spriteName = "unlock_disable";
			}
			
			if (!m_GameScene.GameMgr.gameItemKeyUse)
			{
				m_UnlockEffectObj.SetActive(false);
			}
			else
			{
				m_UnlockEffectObj.SetActive(true);
			}
		}
		
		// 언두 카드
		if (GameDataManager.instance._nowItem[2] <= 0 || m_nItemUse[2] <= 0 || (GameDataManager.instance.m_nTutotialIndex != 4 && !GLS.Inst.ConfigData.TUTORIALUndo))
		{
			m_UndoImage_0.spriteName = "undo_disable";
			m_UndoImage_1.spriteName = "undo_disable";
			
			if (!m_GameScene.GameMgr.gameItemUndoUse)
			{
				m_UndoEffectObj.SetActive(false);
			}
			else
			{
				m_UndoEffectObj.SetActive(true);
			}
		}
		else
		{
			if (m_nItemUse[2] >= 2)
			{			
				m_UndoImage_0.spriteName = "undo_active";
				m_UndoImage_1.spriteName = "undo_active";
			}
			else if (m_nItemUse[2] == 1)
			{
				m_UndoImage_0.spriteName = "undo_active";
				m_UndoImage_1.spriteName = "undo_disable";
			}
			
			if (!m_GameScene.GameMgr.gameItemUndoUse)
			{
				m_UndoEffectObj.SetActive(false);
			}
			else
			{
				m_UndoEffectObj.SetActive(true);
			}
		}
		
		// The unlock marker keeps its own y and takes the x of lock slot gameItemKeyIndex, scaled
		// by 100; for example, −1.2 becomes −120.
		Vector3 pos = new Vector3(0f, 0f, 0f);
		if (m_GameScene.GameMgr.gameItemKeyUse)
		{
			pos = m_UnlockPlayObj.transform.localPosition;
			pos.x = m_GameScene.GameMgr.lockSlot[m_GameScene.GameMgr.gameItemKeyIndex].transform.localPosition.x;
			pos.x = pos.x * 100f;
			m_UnlockPlayObj.transform.localPosition = pos;
		}
		
		m_UnlockPlayObj.SetActive(m_GameScene.GameMgr.gameItemKeyUse);
		
		// Only the first m_nRowMax columns are visited; markers for any further columns keep the
		// hidden state LoadTextUI gave them.
		for (int i = 0; i < GameDataManager.instance.m_nRowMax; i++) 
		{
			if (m_GameScene.GameMgr.gameItemWildCard)
			{
				if (m_GameScene.GameMgr.deckSlot[i] != null && m_GameScene.GameMgr.deckSlot[i].CardCount > 0)
				{
					pos = m_GameScene.GameMgr.deckSlot[i].transform.localPosition;
					pos.x = pos.x * 100f;
					// Stacks the marker up by 4 units for each card already taken from the column.
					// For example, 7 dealt and 4 left gives (7 − 4 + 1) × 4 = 16 above the slot;
					// unlike the click effect, there is no −170 offset.
					pos.y = pos.y * 100f + (GameDataManager.instance.m_nRowTotal[i] - m_GameScene.GameMgr.deckSlot[i].CardCount + 1) * 4f;
					m_WildCardObj[i].transform.localPosition = pos;
					m_WildCardObj[i].SetActive(true);
				}
				else 
				{
					m_WildCardObj[i].SetActive(false);
				}
			}
			else
			{
				m_WildCardObj[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Switches the HUD into lesson mode: it replaces the nation and stage labels, hides the stars
	/// and the pause button, titles the speech box and rewinds the step state so TutorialUpdate
	/// starts with step 0's setup.
	/// </summary>
	public void LoadTextTutorialUI()
	{
        string[] tutorialName = {"basic", "specialCards", "wildCardTitle", "unlockTitle", "undoTitle"};
        m_NationText.text = Localization.Get("solitaire");
        m_StageText.text = Localization.Get("lesson");
		m_GameStarParentObj.SetActive(false);
		// tutorialName has five entries, so m_nTutotialIndex must be between 0 and 4 here.
		m_TutoTitleText.text = "< " + Localization.Get(tutorialName[GameDataManager.instance.m_nTutotialIndex]) + " >";
        m_TutoInfoText.text = string.Empty;
        m_TutoSkipText.text = Localization.Get("skip");
		m_PauseObj.SetActive(false);
		// On the first run of the tutorial the skip button is hidden, so the lesson can't be
		// skipped.
		if (GameDataManager.instance.m_bTutorialFirst)
		{
			m_TutoSkipObj.SetActive(false);
		}
		else
		{
			m_TutoSkipObj.SetActive(true);
		}
		// Hides every highlight box, marks all tableau columns true in m_bTouchTableau and turns
		// off stock touch before step 0 sets its own.
		SetTutoObjectDisable();
		
		m_nTutorialStep = 0;
		m_nTutorialOnce = false;
		m_fTutoAniTime = 0f;
		m_nTutoAniState = 0;
		
		m_fTutoDelayTime = 0f;
	}
	
	/// <summary>
	/// Attaches click handlers to the start panel, pause, poker bonus, auto board and the three
	/// item buttons. The item handlers share one pattern: outside a lesson, show the first reason
	/// the item can't be used; then, if every condition holds, spend one use and start the effect.
	/// </summary>
	private void InitHUD()
	{
		UIEventListener.Get(m_GameStartScreenObj).onClick = delegate(GameObject sender)
		{
			// Taps in the first second are ignored. Resetting the timer to 0 keeps it from
			// reaching the 10 s auto-close in GameUIManagerReadyUpdate while GameStartClose is
			// still waiting.
			if (m_fGameStartTime > 1f)
			{
				m_fGameStartTime = 0f;
				mAnimator.SetTrigger("Close");
				StartCoroutine(GameStartClose());
			}
		};
		
		UIEventListener.Get(m_ReaderBoardObj).onClick = (sender) =>
		{
		};
		
		UIEventListener.Get(m_PauseObj).onClick = (sender) =>
		{
			// Pause only opens during play and outside lessons. Pressing it also restarts the idle
			// timer.
			if (m_GameScene.GameState == GameSceneState.GameStart && !GameDataManager.instance.m_bTutorialStart)
			{
				m_GameScene.GameUIMgr.m_fGameNotTouchTime = 0f;
				ShowGamePausePopup();
			}
		};
		
		UIEventListener.Get(m_PokerBonusObj).onClick = (sender) =>
		{
			if (m_GameScene.GameState == GameSceneState.GameStart && !GameDataManager.instance.m_bTutorialStart)
			{
				// Pauses the timer and blocks card touch until the popup's callback releases both.
				m_bPauseState = true;
				
				m_GameScene.GameMgr.m_bCardTouch = true;
				
				PokerBonusPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.PokerBonus) as PokerBonusPopup;
				popup.SetDelegate(PokerBonusPopupCallBack);

			}
		};
		
		UIEventListener.Get(m_AutoBoardObj).onClick = (sender) =>
		{
			// Turning auto on loads the loop count chosen in the popup list; turning it off sets
			// the count to 0.
			GameDataManager.instance.autoAttackOnOff = !GameDataManager.instance.autoAttackOnOff;
			if (GameDataManager.instance.autoAttackOnOff)
			{
				GameDataManager.instance.m_nAutoBalanceLoopCount = m_nAutoBalanceLoopTotalCount;
				m_AutoAttackText.text = "auto ON";
			}
			else 
			{
				GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
				m_AutoAttackText.text = "auto OFF";
			}
		};
		
		UIEventListener.Get(m_ItemCardObj).onClick = (sender) =>
		{
			if (!GameDataManager.instance.m_bTutorialStart)
			{
				// The else-if chain shows only the first reason that applies: tutorial not done,
				// none owned, then no per-game uses left. Each string is filled with a different
				// number per item button.
				if (!GLS.Inst.ConfigData.TUTORIALWildCard)
				{
					m_ItemJunkManager.CreateChapterUnlockView(string.Format(Localization.Get("clear_tutorial_1"), "3"));
				}
				else if (GameDataManager.instance._nowItem[0] == 0)
				{
					m_ItemJunkManager.CreateChapterUnlockView(Localization.Get("item_max"));
				}
				else if (m_nItemUse[0] == 0)
				{
					m_ItemJunkManager.CreateChapterUnlockView(string.Format(Localization.Get("item_no_more"), "2"));
				}
			}
			
			// Refuses while another item is armed or running, or while card touch is blocked, so
			// only one item effect is active at a time.
			if (GameDataManager.instance._nowItem[0] > 0 && m_nItemUse[0] > 0 && m_GameScene.GameState == GameSceneState.GameStart && !m_GameScene.GameMgr.gameItemWildCard && !m_GameScene.GameMgr.gameItemKeyUse && !m_GameScene.GameMgr.gameItemUndoUse && !m_GameScene.GameMgr.m_bCardTouch)
			{
				// A lesson may use the item before its tutorial flag is set; otherwise the flag is
				// required.
				if (GameDataManager.instance.m_nTutotialIndex == 2 || GLS.Inst.ConfigData.TUTORIALWildCard)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_1_spend", "Wild Card 소모", 1);
					GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.item_wildcard);
					m_GameScene.GameMgr.gameItemWildCard = true;
					// Arming the wild card also sets GameMgr.m_bTouchStock.
					m_GameScene.GameMgr.m_bTouchStock = true;
					// Bookkeeping for one use. For example, owning 3 with an allowance of 2 leaves
					// an allowance of 1, 1 spent and 2 owned; ItemTextUI then redraws the icons.
					m_nItemUse[0] --;
					m_nItemMinus[0] ++;
					GameDataManager.instance._nowItem[0] --;
					ItemTextUI();
					// 튜토리얼 용도
					if (GameDataManager.instance.m_nTutotialIndex == 2 && m_nTutorialStep == 0)
					{
						m_nTutorialStep = 1;
						m_nTutorialOnce = false;
						m_fTutoAniTime = 0f;
						m_nTutoAniState = 0;
					}
				}
			}
		};
		
		UIEventListener.Get(m_ItemKeyObj).onClick = (sender) =>
		{
			// Recomputed from isLockSlotAll on every click, before any check reads it; the message
			// for a false result is allSlotsOpen.
			m_GameScene.GameMgr.gameItemKey = m_GameScene.GameMgr.isLockSlotAll();
			if (!GameDataManager.instance.m_bTutorialStart)
			{
				if (!GLS.Inst.ConfigData.TUTORIALUnlock)
				{
					m_ItemJunkManager.CreateChapterUnlockView(string.Format(Localization.Get("clear_tutorial_1"), "6"));
				}
				else if (GameDataManager.instance._nowItem[1] == 0)
				{
					m_ItemJunkManager.CreateChapterUnlockView(Localization.Get("item_max"));
				}
				else if (m_nItemUse[1] == 0)
				{
					m_ItemJunkManager.CreateChapterUnlockView(string.Format(Localization.Get("item_no_more"), "2"));
				}
				else if (!m_GameScene.GameMgr.gameItemKey)
				{
					m_ItemJunkManager.CreateChapterUnlockView(Localization.Get("allSlotsOpen"));
				}
				else if (m_GameScene.GameMgr.dealer.CardCount <= 0)
				{
					m_ItemJunkManager.CreateChapterUnlockView(Localization.Get("unlock_no_stock"));
				}
			}
			
			// Besides the shared conditions, unlocking needs cards left in the dealer's stock; the
			// message chain above reports unlock_no_stock in that case.
			if (GameDataManager.instance._nowItem[1] > 0 && m_nItemUse[1] > 0 && m_GameScene.GameState == GameSceneState.GameStart && m_GameScene.GameMgr.gameItemKey && !m_GameScene.GameMgr.gameItemWildCard && m_GameScene.GameMgr.dealer.CardCount > 0 && !m_GameScene.GameMgr.gameItemUndoUse && !m_GameScene.GameMgr.m_bCardTouch)
			{
				if (GameDataManager.instance.m_nTutotialIndex == 3 || GLS.Inst.ConfigData.TUTORIALUnlock)
				{
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_2_spend", "Unlock 소모", 1);
					GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.item_keycard);
					StartCoroutine(m_GameScene.GameMgr.openLockSlotItem());
					m_nItemUse[1] --;
					m_nItemMinus[1] ++;
					GameDataManager.instance._nowItem[1] --;
					ItemTextUI();
					// 튜토리얼 용도
					if (GameDataManager.instance.m_nTutotialIndex == 3 && m_nTutorialStep == 1)
					{
						m_nTutorialStep = 2;
						m_nTutorialOnce = false;
						m_fTutoAniTime = 0f;
						m_nTutoAniState = 0;
					}
				}
			}
		};
		
		UIEventListener.Get(m_ItemUndoObj).onClick = (sender) =>
		{
			if (!GameDataManager.instance.m_bTutorialStart)
			{
				if (!GLS.Inst.ConfigData.TUTORIALUndo)
				{
					m_ItemJunkManager.CreateChapterUnlockView(string.Format(Localization.Get("clear_tutorial_1"), "9"));
				}
				else if (m_bItemUse || !m_GameScene.GameMgr.gameItemUndo)
				{
					m_ItemJunkManager.CreateChapterUnlockView(Localization.Get("notUseUndo"));
				}
				else if (GameDataManager.instance._nowItem[2] == 0)
				{
					m_ItemJunkManager.CreateChapterUnlockView(Localization.Get("item_max"));
				}
				else if (m_nItemUse[2] == 0)
				{
					m_ItemJunkManager.CreateChapterUnlockView(string.Format(Localization.Get("item_no_more"), "2"));
				}
			}
			
			if (GameDataManager.instance._nowItem[2] > 0 && m_nItemUse[2] > 0 && m_GameScene.GameState == GameSceneState.GameStart && m_GameScene.GameMgr.gameItemUndo && !m_GameScene.GameMgr.gameItemKeyUse && !m_GameScene.GameMgr.gameItemWildCard && !m_GameScene.GameMgr.m_bCardTouch)
			{
				if (GameDataManager.instance.m_nTutotialIndex == 4 || GLS.Inst.ConfigData.TUTORIALUndo)
				{
					// m_bItemUse is checked again here because the guard above doesn't include it.
					if (!m_bItemUse)
					{
						GoogleAnalyticsManager.instance.SetLogEvent("Log", "item_3_spend", "Undo 소모", 1);
						GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.item_undo);
						// Clears gameItemUndo and sets gameItemUndoUse before the coroutine
						// starts, so a second click fails the guard at once.
						m_GameScene.GameMgr.gameItemUndo = false;
						m_GameScene.GameMgr.gameItemUndoUse = true;
						StartCoroutine(m_GameScene.GameMgr.moveCardUndo());
						m_nItemUse[2] --;
						m_nItemMinus[2] ++;
						GameDataManager.instance._nowItem[2] --;
						ItemTextUI();
					}
				}
			}
		};
	}
	
	/// <summary>
	/// Attaches the lesson's touch-next and skip handlers. Touch-next either advances
	/// m_nTutorialStep, resetting the per-step state, or at a lesson's last step opens the
	/// completion popup.
	/// </summary>
	private void InitTutorialHUD()
	{
		UIEventListener.Get(m_TutoTouchNextObj).onClick = (sender) =>
		{
			if (GameDataManager.instance.m_nTutotialIndex == 0)
			{
				// In the basic lesson, step 9 is the final one and needs 2 s to pass before the
				// completion popup opens.
				if (m_nTutorialStep == 9)
				{
					if (m_fTutoAniTime > 2f)
					{
						GLS.Inst.SoundMgr.StopTutorialSound();
						TutorialComplePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.TutorialComple) as TutorialComplePopup;
						popup.SetDelegate(TutoCompleteCallBack);
					}
				}
				else if ((m_nTutorialStep == 1 && m_nTutoAniState >= 4) || (m_nTutorialStep == 2 && m_nTutoAniState >= 4) || (m_nTutorialStep > 2 && m_fTutoAniTime > 1f) || (m_nTutorialStep == 0 && m_fTutoAniTime > 1f))
				{
					m_nTutorialStep ++;
					m_nTutorialOnce = false;
					m_fTutoAniTime = 0f;
					m_nTutoAniState = 0;
				}
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 1)
			{
				if (m_nTutorialStep == 9)
				{
					if (m_fTutoAniTime > 2f)
					{
						GLS.Inst.SoundMgr.StopTutorialSound();
						TutorialComplePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.TutorialComple) as TutorialComplePopup;
						popup.SetDelegate(TutoCompleteCallBack);
					}
				}
				else if (m_nTutorialStep == 3)
				{
					// Step 3 of this lesson waits for its full eight-toggle blink, which ends 4 s
					// into the step.
					if (m_nTutoAniState >= 8)
					{
						m_nTutorialStep ++;
						m_nTutorialOnce = false;
						m_fTutoAniTime = 0f;
						m_nTutoAniState = 0;
					}
				}
				else if (m_fTutoAniTime > 1f)
				{
					m_nTutorialStep ++;
					m_nTutorialOnce = false;
					m_fTutoAniTime = 0f;
					m_nTutoAniState = 0;
				}
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 2)
			{
				// Lesson index 2 only completes here. Its earlier steps advance through the wild
				// card click and WildCardClickEffectPlay.
				if (m_nTutorialStep == 2 && m_fTutoAniTime > 2f)
				{
					GLS.Inst.SoundMgr.StopTutorialSound();
					TutorialComplePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.TutorialComple) as TutorialComplePopup;
					popup.SetDelegate(TutoCompleteCallBack);
				}
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 3)
			{
				// Step 0 needs 2 s before a tap advances it; step 1 advances through the unlock
				// click, and step 2 completes the lesson.
				if (m_nTutorialStep == 0 && m_fTutoAniTime > 2f)
				{
					m_nTutorialStep ++;
					m_nTutorialOnce = false;
					m_fTutoAniTime = 0f;
					m_nTutoAniState = 0;
				}
				else if (m_nTutorialStep == 2 && m_fTutoAniTime > 2f)
				{
					GLS.Inst.SoundMgr.StopTutorialSound();
					TutorialComplePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.TutorialComple) as TutorialComplePopup;
					popup.SetDelegate(TutoCompleteCallBack);
				}
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 4)
			{
				// Step 0 needs 2 s before a tap advances it, and step 3 completes the lesson.
				// Steps 1 and 2 aren't advanced by this handler.
				if (m_nTutorialStep == 0 && m_fTutoAniTime > 2f)
				{
					m_nTutorialStep ++;
					m_nTutorialOnce = false;
					m_fTutoAniTime = 0f;
					m_nTutoAniState = 0;
				}
				else if (m_nTutorialStep == 3 && m_fTutoAniTime > 2f)
				{
					GLS.Inst.SoundMgr.StopTutorialSound();
					TutorialComplePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.TutorialComple) as TutorialComplePopup;
					popup.SetDelegate(TutoCompleteCallBack);
				}
			}
		};
		
		UIEventListener.Get(m_TutoSkipObj).onClick = (sender) =>
		{
			// Blocks card touch while the confirmation is shown; TutoSkipCallBack releases it.
			m_GameScene.GameMgr.m_bCardTouch = true;
			ConfirmPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Confirm) as ConfirmPopup;
            popup.SetMessageText(Localization.Get("skipMessage"), Localization.Get("yes"));
			popup.SetDelegate(TutoSkipCallBack);
		};
	}
	
	/// <summary>
	/// Sends the completion popup's callback to the handler for the running lesson; indices outside
	/// 0 to 4 do nothing.
	/// </summary>
	private void TutoCompleteCallBack()
	{
		if (GameDataManager.instance.m_nTutotialIndex == 0)
		{
			TutorialComplete1();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 1)
		{
			TutorialComplete2();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 2)
		{
			TutorialComplete3();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 3)
		{
			TutorialComplete4();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 4)
		{
			TutorialComplete5();
		}
	}
	
	/// <summary>
	/// Acts on the skip confirmation. On yes, a lesson skipped for the first time is marked done
	/// and returns to the stage scene, while a repeated lesson returns to the game scene. Either
	/// way the saved item counts come back and the scene changes.
	/// </summary>
	private void TutoSkipCallBack(bool value)
	{
		m_GameScene.GameMgr.m_bCardTouch = false;
		if (value)
		{
			// The basic lesson always goes back to the game scene when skipped and marks the basic
			// tutorial done.
			if (GameDataManager.instance.m_nTutotialIndex == 0)
			{
				GLS.Inst.ConfigData.TUTORIALBasic = true;
				GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 1)
			{
				// Skipping the cards lesson for the first time also posts the card-deck
				// achievement.
				if (!GLS.Inst.ConfigData.TUTORIALCards)
				{
					GLS.Inst.GPGSMgr.PostToCard_deck_11Achievements();
					GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.STAGE_SCENE;
					GLS.Inst.ConfigData.TUTORIALCards = true;
				}
				else
				{
					GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
				}
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 2)
			{
				if (!GLS.Inst.ConfigData.TUTORIALWildCard)
				{
					GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.STAGE_SCENE;
					GLS.Inst.ConfigData.TUTORIALWildCard = true;
				}
				else
				{
					GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
				}
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 3)
			{
				if (!GLS.Inst.ConfigData.TUTORIALUnlock)
				{
					GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.STAGE_SCENE;
					GLS.Inst.ConfigData.TUTORIALUnlock = true;
				}
				else
				{
					GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
				}
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 4)
			{
				if (!GLS.Inst.ConfigData.TUTORIALUndo)
				{
					GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.STAGE_SCENE;
					GLS.Inst.ConfigData.TUTORIALUndo = true;
				}
				else
				{
					GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
				}
			}
			// Gives back the item counts FindGameTutorialObjects saved before the lesson replaced
			// them.
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_bTutorialStart = false;
			m_GameScene.GameState = GameSceneState.GameOverEnd;
			m_GameScene.SceneChange();
		}
		else
		{
			// Not skipped: the step is set up again, which takes back the touch freed above.
			m_nTutorialOnce = false;
			m_nTutoAniState = 0;
		}
	}
	private void PokerBonusPopupCallBack()
	{
		// 팝업이 사라지고 팝업을 띄우려면 텀을 줘야 사라진 팝업이 연이어 뜨지 않는다.
		StartCoroutine(PokerBonusPopupCoroutine());
	}
	
	/// <summary>
	/// Waits 0.1 s before releasing card touch and the pause flag, as the comment in
	/// PokerBonusPopupCallBack requires.
	/// </summary>
	private IEnumerator PokerBonusPopupCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		m_GameScene.GameMgr.m_bCardTouch = false;
		m_bPauseState = false;
	}
	
	/// <summary>
	/// Handles the pause popup's result: 0 asks to confirm leaving the stage, 1 resumes, 2 saves
	/// the play record and replays. An online replay only runs PlayAgain after the upload chain
	/// ends, through m_nRecorderCallBackState = 1.
	/// </summary>
	private void GamePausePopupCallBack(int value)
	{
		if (value == 0)
		{
			m_GameScene.GameMgr.m_bCardTouch = true;
			ConfirmPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Confirm) as ConfirmPopup;
            popup.SetMessageText(Localization.Get("stageExit"), Localization.Get("yes"));
			popup.SetDelegate(StageExitCallBack);
		}
		else if (value == 1)
		{
			m_GameScene.GameMgr.m_bCardTouch = false;
			m_bPauseState = false;
		}
		else if (value == 2)
		{
			if (!GameDataManager.instance.m_bTutorialStart)
			{	
				// save data
				RecorderSaveData();
				
				// The record is sent only when a network connection is flagged and the purchase
				// manager reports being online; otherwise the offline branch runs.
				if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
				{
					if (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder != null)
					{
						// Set before sending, so every final callback knows to replay.
						m_nRecorderCallBackState = 1;
						GLS.Inst.LoadingUI.Show(true);
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_SET;
						GLS.Inst.NetworkMgr.Recorder(StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex], RecorderCallBack);
					}
				}
				else
				{
					// Offline: adds RECORDER_SET to StageDataManager's meta-data table in place of
					// the request, then replays at once with loop sounds stopped and auto-balance
					// looping reset.
					StageDataManager.instance.AddMetaDataSettingTable(Network.Define.RECORDER_SET);
					GLS.Inst.SoundMgr.StopLoopSounds();
					m_bPauseState = false;
					m_GameScene.GameMgr.PlayAgain();
					GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Handles the exit confirmation. Yes, outside a lesson, saves the record and leaves, either
	/// after the upload chain (state 2) or at once when offline. No reopens the pause popup. Yes
	/// during a lesson does nothing.
	/// </summary>
	private void StageExitCallBack(bool value)
	{
		if (value)
		{
			// 튜토리얼이 아니면
			if (!GameDataManager.instance.m_bTutorialStart)
			{	
				GameDataManager.instance.m_bChapterComplete = false;
				
				// save data
				RecorderSaveData();
				
				if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
				{
					if (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder != null)
					{
						GLS.Inst.LoadingUI.Show(true);
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_SET;
						m_nRecorderCallBackState = 2;
						GLS.Inst.NetworkMgr.Recorder(StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex], RecorderCallBack);
					}
				}
				else
				{
					StageDataManager.instance.AddMetaDataSettingTable(Network.Define.RECORDER_SET);

					GameDataManager.instance.m_nStageSceneChange = 1;
					m_GameScene.GameState = GameSceneState.GameOver;
					m_GameScene.SceneChange();
				}
			}
		}
		else
		{
			// Declining goes back to the pause popup, which pauses again and blocks touch.
			ShowGamePausePopup();
		}
	}
	
	/// <summary>
	/// Waits one second after the Close trigger, hides the start panel, creates this play's record
	/// when needed, and switches the scene to GameStart.
	/// </summary>
	private IEnumerator GameStartClose()
	{
		yield return new WaitForSeconds(1f);
		SetGameStartActive(false);
		// No record is made during a lesson or if the state is already GameStart, so a second call
		// in the same start doesn't add a second record.
		if (!GameDataManager.instance.m_bTutorialStart && m_GameScene.GameState != GameSceneState.GameStart)
		{
			// 레코드 생성
			RequestRecorder rq = new RequestRecorder();
			rq.array_combo = new List<Network.Common.Array>();
			rq.array_poker = new List<Network.Common.Array>();
			// Nine poker counters with types 1 to 9, all starting at 0.
			for (int i = 0; i < 9; i++) 
			{
				Network.Common.Array a = new Network.Common.Array();
				a.type = i + 1;
				a.count = 0;
				rq.array_poker.Add(a);
			}
			rq.cch_index = GameDataManager.instance.m_nChapterSelect + 1;
			// Server stage index: the chapter times GameDataManager.SERVER_CHAPTER_STAGE plus the
			// 1-based stage. Chapter 1, stage 4 gives SERVER_CHAPTER_STAGE + 5.
			rq.cst_index = GameDataManager.instance.m_nChapterSelect * GameDataManager.SERVER_CHAPTER_STAGE + (GameDataManager.instance.m_nStageSelect + 1);
			rq.use_wild_card_count = 0;
			rq.use_unlock_foundations_count = 0;
			rq.use_undo_count = 0;
            	
			int gold = GameDataManager.instance.StageGoldMinus();
			// Coffee beans spent: the stage cost plus 10 per retry; with 3 retries, 30 is added.
			// RecorderSaveData works this out again when the game ends.
			gold += 10 * GameDataManager.instance.m_nStageRetry;
			rq.use_coffee_bean_count = gold;
			rq.score_total = 0;
			rq.play_time_second = 0;
			rq.auto_count = 0;
			
			// Both times are UTC in a fixed year/month/day hours:minutes:seconds format.
			rq.create_time = DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
			rq.close_time = DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
				
			rq.is_stage_clear = 0;
			rq.stock_card_count = 0;
			rq.column_0 = 1;
			rq.column_1 = 0;
			rq.column_2 = 0;
			rq.column_3 = 0;
			rq.column_4 = 0;
			rq.column_5 = 0;
			rq.column_6 = 0;
			rq.up_card_count = 0;
			
			StageDataManager.instance.AddStageRecorderSettingTable(rq);
			// The new record is the last in the list; RecorderSaveData later fills in its results
			// through this index.
			m_nRecordIndex = StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count - 1;
		}
		
		m_GameScene.GameState = GameSceneState.GameStart;
	}
	
	/// <summary>
	/// Per-frame work while the start panel is up: it fills the mission panel on the first frame
	/// and closes the panel by itself after 10 s.
	/// </summary>
	public void GameUIManagerReadyUpdate()
	{
		if (!m_bStartSetting)
		{
			GameMissionInfomation();
			m_bStartSetting = true;
		}
		
		m_fGameStartTime += Time.deltaTime;
		// Automatic close with the same steps as the tap handler, which also resets the timer.
		if (m_fGameStartTime > 10f)
		{
			m_fGameStartTime = 0f;
			mAnimator.SetTrigger("Close");
			StartCoroutine(GameStartClose());
		}
	}
	
	/// <summary>
	/// Per-frame HUD update during play. The timer, idle check, stock, clock hands and score are
	/// updated only in the TIME_ATTACK game type; the escape key and the lesson script run in every
	/// type.
	/// </summary>
	public void GameUIManagerUpdate()
	{
		if (GameDataManager.instance.m_nGameType == GLConst.E_GAME_TYPE.TIME_ATTACK)
		{
			if (!m_bPauseState)
			{
				m_TimebarText.text = Util.NumberToDate(m_fGameTime);
				// The time turns gray once the elapsed time passes the stage's time target.
				if (m_fGameTime > GameDataManager.instance.m_fTimeStageClear)
				{
					m_TimebarText.color = Color.gray;
				}
				else
				{
					m_TimebarText.color = Color.white;
				}
				
				if (GameDataManager.instance.m_nStageType == GLConst.E_STAGE_TYPE.TIME_ATTACK)
				{
					// In time-attack stages the clock counts down and stops once it reaches 0; the
					// last frame can leave it slightly below 0.
					if (m_fGameTime > 0)
					{
						m_fGameTime -= Time.deltaTime;
					}
					// Red below 20 s replaces the gray or white set above, so only this rule
					// decides the color in countdown stages.
					if (m_fGameTime < 20f)
					{
						m_TimebarText.color = Color.red;
					}
					else
					{
						m_TimebarText.color = Color.white;
					}
				}
				else
				{
					m_fGameTime += Time.deltaTime;
				}
				
				
				m_fGameNotTouchTime += Time.deltaTime;
				
				// After 300 s without input the idle timer resets. The pause popup opens only if
				// no other popup is shown and no lesson is running.
				if (m_fGameNotTouchTime > 300f)
				{
					m_fGameNotTouchTime = 0f;
					if (!GLS.Inst.PopupMgr.HasPopup() && !GameDataManager.instance.m_bTutorialStart)
					{
						ShowGamePausePopup();
					}
				}
 			}
			
			if (m_GameScene.GameMgr.dealer.CardCount > 0)
			{
				m_StockText.text = m_GameScene.GameMgr.dealer.CardCount.ToString();
				// Fewer than 4 stock cards turns the count red; an empty stock shows no number.
				if (m_GameScene.GameMgr.dealer.CardCount < 4)
				{
					m_StockText.color = new Color(194f / 255f, 36f / 255f, 36f / 255f);
				}
				else
				{
					m_StockText.color = new Color(1, 1, 1);
				}
			}
			else
			{
				m_StockText.text = string.Empty;
			}
			
			// 타임바 시계 
			Vector3 Big = m_TimeBigObj.transform.localEulerAngles;
			// The big hand turns 15° per second (a full turn in 24 s) and the small hand 5° per
			// second (72 s).
			Big.z -= 15f * Time.deltaTime;
			m_TimeBigObj.transform.localEulerAngles = Big;
			
			Vector3 Small = m_TimeSmallObj.transform.localEulerAngles;
			Small.z -= 5f * Time.deltaTime;
			m_TimeSmallObj.transform.localEulerAngles = Small;
			
			// The format shows 0 as "0" and 1234567 as "1,234,567".
			m_GameTotalScoreText.text = GameDataManager.instance.m_lGameTotalScore.ToString("###,###,##0");
			
			m_DealerMoveText.text = "DealerMove : " + m_GameScene.GameMgr.dealerMove.ToString();
			m_RowMoveText.text = "RowMove : " + m_GameScene.GameMgr.rowMove.ToString();
			
			if (GameDataManager.instance.m_bAutoBalanceTest)
			{
				SetAutoText();
			}
		}
		
		CheckEscapeKey();
		
		TutorialUpdate();
	}
	
	/// <summary>
	/// Returns the HUD to its ready state for a new start: the start image at zero size, the open
	/// timer at 0, the scene in GameReady, the start panel hidden and both clock hands at −11°.
	/// </summary>
	public void GameUIManagerInit()
	{
		m_GameStartImageObj.transform.localScale = new Vector3(0f, 0f, 1f);
		m_fGameStartTime = 0f;
		m_GameScene.GameState = GameSceneState.GameReady;
		m_GameScene.m_GameOverTime = 0f;
		SetGameStartActive(false);

		Vector3 Big = m_TimeBigObj.transform.localEulerAngles;
		Vector3 Small = m_TimeSmallObj.transform.localEulerAngles;
		Big.z = -11f;
		Small.z = -11f;
		m_TimeBigObj.transform.localEulerAngles = Big;
		m_TimeSmallObj.transform.localEulerAngles = Small;
	}
	
	/// <summary>
	/// Looks up every HUD child by its path under this object and stores it in a field. A missing
	/// path makes the chained .gameObject or GetComponent call fail, which stops Start.
	/// </summary>
	private void FindGameObjects()
	{
		// The message view used by the item buttons' refusal messages.
		m_ItemJunkManager = base.gameObject.transform.FindChild("ItemJunkView").GetComponent<ChapterUnlockManager>();
		
		// StartView
		m_StartStarObj[0] = base.gameObject.transform.FindChild("GameStart/image/StarObject/1/On").gameObject;
		m_StartStarObj[1] = base.gameObject.transform.FindChild("GameStart/image/StarObject/2/On").gameObject;
		m_StartStarObj[2] = base.gameObject.transform.FindChild("GameStart/image/StarObject/3/On").gameObject;
		
		m_StartCheckObj[0] = base.gameObject.transform.FindChild("GameStart/image/StageSprite/OnSprite").gameObject;
		m_StartCheckObj[1] = base.gameObject.transform.FindChild("GameStart/image/ScoreSprite/OnSprite").gameObject;
		m_StartCheckObj[2] = base.gameObject.transform.FindChild("GameStart/image/TimeSprite/OnSprite").gameObject;
		
		m_StartCafeText = base.gameObject.transform.FindChild("GameStart/image/CafeLabel").GetComponent<UILabel>();
		
		m_StartChapterText = base.gameObject.transform.FindChild("GameStart/image/ChapterLabel").GetComponent<UILabel>();
		
		m_StartStageText = base.gameObject.transform.FindChild("GameStart/image/StageLabel").GetComponent<UILabel>();
		
		m_StartStartText = base.gameObject.transform.FindChild("GameStart/image/StartLabel").GetComponent<UILabel>();
		
		m_StartMissionText = base.gameObject.transform.FindChild("GameStart/image/MissionLabel").GetComponent<UILabel>();
		
		m_StartStageClearText = base.gameObject.transform.FindChild("GameStart/image/StageSprite/Label").GetComponent<UILabel>();
		
		m_StartTimeText = base.gameObject.transform.FindChild("GameStart/image/TimeSprite/Label").GetComponent<UILabel>();
		
		m_StartScoreText = base.gameObject.transform.FindChild("GameStart/image/ScoreSprite/Label").GetComponent<UILabel>();
		
		// HUD View
		m_GameStartObj = base.gameObject.transform.FindChild("GameStart").gameObject;
		
		m_GameStartImageObj = base.gameObject.transform.FindChild("GameStart/image").gameObject;
		
		mAnimator = m_GameStartObj.GetComponent<Animator>();
		
		m_GameStartImage = m_GameStartImageObj.GetComponent<UISprite>();
		
		m_PokerBonusObj = base.gameObject.transform.FindChild("GameScore/PokerSprite").gameObject;
		
		m_GameStartScreenObj = base.gameObject.transform.FindChild("GameStart/ScreenChange").gameObject;
		
		m_PokerEffectObj = base.gameObject.transform.FindChild("PokerEffect").gameObject;

		m_PokerEffectManager = m_PokerEffectObj.GetComponent<PokerEffectManager>();
		
		// Each effect manager gets the same scene reference as this class.
		m_PokerEffectManager.m_GameScene = m_GameScene;

		m_GameScoreViewObj = base.gameObject.transform.FindChild("GameScoreView").gameObject;

		m_GameScoreViewManager = m_GameScoreViewObj.GetComponent<GameScoreViewManager>();
		
		m_GameScoreViewManager.m_GameScene = m_GameScene;

		m_ComboScoreViewObj = base.gameObject.transform.FindChild("ComboScoreView").gameObject;
		
		m_ComboScoreViewManager = m_ComboScoreViewObj.GetComponent<ComboScoreViewManager>();
		
		m_ComboScoreViewManager.m_GameScene = m_GameScene;
		 
		m_ComboEffectObj = base.gameObject.transform.FindChild("ComboEffect").gameObject;

		m_ComboEffectManager = m_ComboEffectObj.GetComponent<ComboEffectManager>();
		
		m_ComboEffectManager.m_GameScene = m_GameScene;
		
		m_GameOverCardObj = base.gameObject.transform.FindChild("GameOverCard").gameObject;
		
		m_GameOverTimeObj = base.gameObject.transform.FindChild("GameOverTime").gameObject;
		
		m_PauseObj = base.gameObject.transform.FindChild("PauseView/PauseBackSprite").gameObject;
		
		m_ReaderBoardObj = base.gameObject.transform.FindChild("ReaderBoard/ReaderSprite").gameObject;
		
		m_AutoObj = base.gameObject.transform.FindChild("AutoBoard").gameObject;
		
		m_AutoBoardObj = base.gameObject.transform.FindChild("AutoBoard/ReaderSprite").gameObject;
		
		m_TimeBigObj = base.gameObject.transform.FindChild("TimeView/TimeBigSprite").gameObject;
		
		m_TimeSmallObj = base.gameObject.transform.FindChild("TimeView/TimeSmallSprite").gameObject;
		
		m_GameStarParentObj = base.gameObject.transform.FindChild("StateView/StarObject").gameObject;
		
		m_GameStarObj[0] = base.gameObject.transform.FindChild("StateView/StarObject/1/On").gameObject;
		
		m_GameStarObj[1] = base.gameObject.transform.FindChild("StateView/StarObject/2/On").gameObject;
		
		m_GameStarObj[2] = base.gameObject.transform.FindChild("StateView/StarObject/3/On").gameObject;
		
		m_ItemCardObj = base.gameObject.transform.FindChild("ItemView/WildCardSprite").gameObject;
		
		m_ItemKeyObj = base.gameObject.transform.FindChild("ItemView/UnlockSprite").gameObject;
		
		m_ItemUndoObj = base.gameObject.transform.FindChild("ItemView/UndoSprite").gameObject;
		
		m_WildCardDisableObj = base.gameObject.transform.FindChild("ItemView/WildCardSprite/DisableView").gameObject;
		
		m_WildCardEffectObj = base.gameObject.transform.FindChild("ItemView/WildCardSprite/EffectView").gameObject;
		
		m_UnlockDisableObj = base.gameObject.transform.FindChild("ItemView/UnlockSprite/DisableView").gameObject;
		
		m_UnlockEffectObj = base.gameObject.transform.FindChild("ItemView/UnlockSprite/EffectView").gameObject;
		
		m_UndoDisableObj = base.gameObject.transform.FindChild("ItemView/UndoSprite/DisableView").gameObject;
		
		m_UndoEffectObj = base.gameObject.transform.FindChild("ItemView/UndoSprite/EffectView").gameObject;
		
		m_WildCardPlayObj = base.gameObject.transform.FindChild("ItemEffectView/WildCardClickEffect").gameObject;

		// Markers are named 1 to 7 under WildCardEffect, so index i holds the marker named i + 1.
		for (int i = 0; i < 7; i++) 
		{
			m_WildCardObj[i] = base.gameObject.transform.FindChild("ItemEffectView/WildCardEffect/" + (i + 1).ToString()).gameObject;
		}
		
		m_UnlockPlayObj = base.gameObject.transform.FindChild("ItemEffectView/UnlockEffectView").gameObject;
		
		m_AutoSearchObj = base.gameObject.transform.FindChild("AutoSearchView").gameObject;
		
		m_WildCardImage_0 = base.gameObject.transform.FindChild("ItemView/WildCardSprite/EnableView/IconSprite0").GetComponent<UISprite>();
		
		m_WildCardImage_1 = base.gameObject.transform.FindChild("ItemView/WildCardSprite/EnableView/IconSprite1").GetComponent<UISprite>();
		
		m_UnlockImage_0 = base.gameObject.transform.FindChild("ItemView/UnlockSprite/EnableView/IconSprite0").GetComponent<UISprite>();
		
		m_UnlockImage_1 = base.gameObject.transform.FindChild("ItemView/UnlockSprite/EnableView/IconSprite1").GetComponent<UISprite>();
		
		m_UndoImage_0 = base.gameObject.transform.FindChild("ItemView/UndoSprite/EnableView/IconSprite0").GetComponent<UISprite>();
		
		m_UndoImage_1 = base.gameObject.transform.FindChild("ItemView/UndoSprite/EnableView/IconSprite1").GetComponent<UISprite>();
		
		m_TimebarText = base.gameObject.transform.FindChild("TimeView/TimeOnLabel").GetComponent<UILabel>();
		
		m_ComboText = base.gameObject.transform.FindChild("ComboView/ComboOnLabel").GetComponent<UILabel>();
		
		m_GameTotalScoreText = base.gameObject.transform.FindChild("GameScore/ScoreOnLabel").GetComponent<UILabel>();
		
		m_DealerMoveText = base.gameObject.transform.FindChild("MoveView/DealerLabel").GetComponent<UILabel>();
		
		m_RowMoveText = base.gameObject.transform.FindChild("MoveView/RowLabel").GetComponent<UILabel>();
		
		m_AutoAttackText = base.gameObject.transform.FindChild("AutoBoard/LeaderLabel").GetComponent<UILabel>();

		m_AutoCountText = base.gameObject.transform.FindChild("AutoBoard/AutoLabel").GetComponent<UILabel>();
		
		m_GamePlayCountText = base.gameObject.transform.FindChild("AutoBoard/GamePlayLabel").GetComponent<UILabel>();
		
		m_GameOverCardText = base.gameObject.transform.FindChild("GameOverCard/CardLabel").GetComponent<UILabel>();
		
		m_GameOverTimeText = base.gameObject.transform.FindChild("GameOverTime/TimeLabel").GetComponent<UILabel>();
		
		m_PauseText = base.gameObject.transform.FindChild("PauseView/PauseBackSprite/PauseLabel").GetComponent<UILabel>();
		
		m_GameScoreText = base.gameObject.transform.FindChild("GameScore/ScoreLabel").GetComponent<UILabel>();
		
		m_GameTimeText = base.gameObject.transform.FindChild("TimeView/TimeLabel").GetComponent<UILabel>();
		
		m_GameComboText = base.gameObject.transform.FindChild("ComboView/ComboLabel").GetComponent<UILabel>();
		
		m_WildCardUseText = base.gameObject.transform.FindChild("ItemView/WildCardSprite/EnableView/UseLabel").GetComponent<UILabel>();
		
		m_WildCardGetText = base.gameObject.transform.FindChild("ItemView/WildCardSprite/EnableView/GetLabel").GetComponent<UILabel>();
		
		m_UnlockUseText = base.gameObject.transform.FindChild("ItemView/UnlockSprite/EnableView/UseLabel").GetComponent<UILabel>();
		
		m_UnlockGetText = base.gameObject.transform.FindChild("ItemView/UnlockSprite/EnableView/GetLabel").GetComponent<UILabel>();
		
		m_UndoUseText = base.gameObject.transform.FindChild("ItemView/UndoSprite/EnableView/UseLabel").GetComponent<UILabel>();
		
		m_UndoGetText = base.gameObject.transform.FindChild("ItemView/UndoSprite/EnableView/GetLabel").GetComponent<UILabel>();
		
		m_StockText = base.gameObject.transform.FindChild("StockView/StockLabel").GetComponent<UILabel>();
		
		m_NationText = base.gameObject.transform.FindChild("StateView/NationLabel").GetComponent<UILabel>();
		
		m_StageText = base.gameObject.transform.FindChild("StateView/StageLabel").GetComponent<UILabel>();
		
		m_AutoPopupList = base.gameObject.transform.FindChild("AutoBoard/AutoPopupList").GetComponent<UIPopupList>();
		// AutoFunction is added before the value is assigned, so a change raised by that
		// assignment already updates m_nAutoBalanceLoopTotalCount.
		EventDelegate.Add(m_AutoPopupList.onChange, AutoFunction);
		m_AutoPopupList.value = "1";
	}
	
	/// <summary>
	/// Looks up the lesson overlay objects. When a lesson starts, it also swaps the player's items
	/// for the lesson's items, which every lesson exit later swaps back.
	/// </summary>
	private void FindGameTutorialObjects()
	{
		// Five foundation boxes and seven tableau boxes; the lessons index these arrays directly.
		m_TutoFoundObj = new GameObject[5];
		
		m_TutoTableauObj = new GameObject[7];
		
		// TutorialHUD View
		m_TutoViewObj = base.gameObject.transform.FindChild("TutotialView").gameObject;
		
		m_TutoSkipObj = base.gameObject.transform.FindChild("TutotialView/SpeechkView/SpeechkBox/Skip").gameObject;
		
		m_TutoStokeObj = base.gameObject.transform.FindChild("TutotialView/StockBox").gameObject;
		
		for (int i = 0; i < 5; i++) 
		{
			m_TutoFoundObj[i] = base.gameObject.transform.FindChild("TutotialView/FoundationBox" + (i + 1).ToString()).gameObject;
		}

		m_TutoFoundToObj = base.gameObject.transform.FindChild("TutotialView/FoundationTotalBox").gameObject;

		for (int i = 0; i < 7; i++) 
		{
			m_TutoTableauObj[i] = base.gameObject.transform.FindChild("TutotialView/TableauBox" + (i + 1).ToString()).gameObject;
		}
		
		m_TutoTableauToObj = base.gameObject.transform.FindChild("TutotialView/TableauTotalBox").gameObject;
		
		m_TutoWildCardObj = base.gameObject.transform.FindChild("TutotialView/WildCardBox").gameObject;
		
		m_TutoUnlockObj = base.gameObject.transform.FindChild("TutotialView/UnlockBox").gameObject;
		
		m_TutoUndoObj = base.gameObject.transform.FindChild("TutotialView/UndoBox").gameObject;
		
		m_TutoTouchNextObj = base.gameObject.transform.FindChild("TutotialView/TouchNext").gameObject;
		
		m_TutoAutoSearchObj = base.gameObject.transform.FindChild("TutotialView/AutoSearchView").gameObject;
		
		m_TutoAutoSearch1Obj = base.gameObject.transform.FindChild("TutotialView/AutoSearchView1").gameObject;
		
		m_TutoTitleText = base.gameObject.transform.FindChild("TutotialView/SpeechkView/SpeechkBox/Label").GetComponent<UILabel>();
		
		m_TutoInfoText = base.gameObject.transform.FindChild("TutotialView/SpeechkView/SpeechkBox/InfoLabel").GetComponent<UILabel>();
		
		m_TutoSkipText = base.gameObject.transform.FindChild("TutotialView/SpeechkView/SpeechkBox/Skip/SkipLabel").GetComponent<UILabel>();
		
		if (GameDataManager.instance.m_bTutorialStart)
		{
			m_TutoViewObj.SetActive(true);
			// Saves the real counts first, then sets all three to 0, so a lesson can't spend the
			// player's own items.
			m_nTutoWildCardCount = GameDataManager.instance._nowItem[0];
			m_nTutoUnlockCount = GameDataManager.instance._nowItem[1];
			m_nTutoUndoCount = GameDataManager.instance._nowItem[2];
			GameDataManager.instance._nowItem[0] = 0;
			GameDataManager.instance._nowItem[1] = 0;
			GameDataManager.instance._nowItem[2] = 0;
			// Lesson indices 2, 3 and 4 each get exactly one of the item they teach: wild card,
			// unlock and undo in that order.
			if (GameDataManager.instance.m_nTutotialIndex == 2)
			{
				GameDataManager.instance._nowItem[0] = 1;
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 3)
			{
				GameDataManager.instance._nowItem[1] = 1;
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 4)
			{
				GameDataManager.instance._nowItem[2] = 1;
			}
		}
	}

	/// <summary>
	/// Hides every lesson highlight, sets all seven m_bTouchTableau entries to true and turns off
	/// stock touch. Each lesson step calls this first, then sets false only for the columns it
	/// highlights.
	/// </summary>
	public void SetTutoObjectDisable()
	{
		m_TutoStokeObj.SetActive(false);
		for (int i = 0; i < 5; i++) 
		{
			m_TutoFoundObj[i].SetActive(false);
		}
		m_TutoFoundToObj.SetActive(false);
		for (int i = 0; i < 7; i++) 
		{
			m_TutoTableauObj[i].SetActive(false);
			m_GameScene.GameMgr.m_bTouchTableau[i] = true;
		}
		m_TutoTableauToObj.SetActive(false);
		m_TutoWildCardObj.SetActive(false);
		m_TutoUnlockObj.SetActive(false);
		m_TutoUndoObj.SetActive(false);
		m_TutoTouchNextObj.SetActive(false);
		m_TutoAutoSearchObj.SetActive(false);
		m_TutoAutoSearch1Obj.SetActive(false);
		
		m_GameScene.GameMgr.m_bTouchStock = false;
	}
	
	public void SetGameStartActive(bool start)
	{
		m_GameStartObj.SetActive(start);
	}
	
	public void CreatePokerEffect(GLConst.E_POKER_ANSWER effect)
	{
		m_PokerEffectManager.CreateEffect(effect);
	}
	
	public void CreateGameScoreView(int index, int score)
	{
		m_GameScoreViewManager.CreateGameScoreView(index, score);
	}
	
	// 스코어표시
	public void CreateComboScoreView(int score)
	{
		m_ComboScoreViewManager.CreateComboScoreView(score);
	}
	
	/// <summary>
	/// Score pulse: the label is set to scale 1, grows to 1.3 × mScale over 0.5 s, then shrinks
	/// back to mScale over 0.5 s.
	/// </summary>
	public IEnumerator UpdateScoreView()
	{
		m_GameTotalScoreText.gameObject.transform.localScale = hover;
        TweenScale.Begin(m_GameTotalScoreText.gameObject, 0.5f, Vector3.Scale(mScale, pressed)).method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.5f);
        TweenScale.Begin(m_GameTotalScoreText.gameObject, 0.5f, Vector3.Scale(mScale, hover)).method = UITweener.Method.EaseInOut;
	}
	
	/// <summary>
	/// A count of −1 shows "+0" without the pulse; any other count pulses and shows "+count".
	/// </summary>
	public void CreateComboEffect(int count)
	{
		if (count == -1)
		{
			count = 0;
		}
		else
		{
			StartCoroutine(UpdateComboEffect());
		}
		m_ComboText.text = "+" + count.ToString();
	}
	
	/// <summary>
	/// Same pulse shape as UpdateScoreView but with a peak of 1.5 × mScale. It uses mScale, which
	/// was read from the total-score label.
	/// </summary>
	IEnumerator UpdateComboEffect()
	{
		m_ComboText.gameObject.transform.localScale = hover;
        TweenScale.Begin(m_ComboText.gameObject, 0.5f, Vector3.Scale(mScale, scorePressed)).method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.5f);
        TweenScale.Begin(m_ComboText.gameObject, 0.5f, Vector3.Scale(mScale, hover)).method = UITweener.Method.EaseInOut;
	}
	
	public void SetGameOverCardActive(bool over)
	{
		m_GameOverCardObj.SetActive(over);
	}

	/// <summary>
	/// Per-frame end-of-stage count-up: for each stock card left, it adds 1000 to the total and to
	/// GameMgr's card bonus, one card every 0.05 s. It then waits 0.5 s and hands over to the time
	/// bonus. For example, 6 stock cards take about 0.3 s and add 6000.
	/// </summary>
	public void DrawGameOverCardText()
	{
		// Counting continues while fewer cards have been counted than remain in the dealer's
		// stock.
		if (m_nGameOverCount < m_GameScene.GameMgr.dealer.CardCount && m_GameScene.GameMgr.dealer.CardCount > 0)
		{
			m_fGameOverTime += Time.deltaTime;
			if (m_fGameOverTime > 0.05f)
			{
				m_nGameOverCount ++;
				m_fGameOverTime = 0f;
				GameDataManager.instance.m_lGameTotalScore += 1000;
				m_GameScene.GameMgr.m_nGameCardBonus += 1000;
				GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.card_bonus);
			}
			
			m_GameOverCardText.text = "Card Bonus\n" + m_nGameOverCount + " x 1000";
		}
		else
		{
			m_fGameOverTime += Time.deltaTime;
			// Once counting is done, the 0.5 s pause lets the final value stay visible before the
			// panels switch and the scene moves to GameOverTime.
			if (m_fGameOverTime > 0.5f)
			{
				m_fGameOverTime = 0f;
				m_nGameOverCount = 0;
				SetGameOverCardActive(false);
				
				SetGameOverTimeActive(true);
				
				// The clear data is recorded with the current game time just as the time-bonus
				// phase begins.
				m_GameScene.GameMgr.SetClearData(true, m_GameScene.GameUIMgr.m_fGameTime);
				
				m_GameScene.GameState = GameSceneState.GameOverTime;
			}
			
			// With an empty stock the first branch never runs, so the label is written here and
			// shows 0 × 1000.
			if (m_GameScene.GameMgr.dealer.CardCount <= 0)
			{
				m_GameOverCardText.text = "Card Bonus\n" + m_nGameOverCount + " x 1000";
			}
		}
		
		m_GameTotalScoreText.text = GameDataManager.instance.m_lGameTotalScore.ToString("###,###,##0");
	}
	
	public void SetGameOverTimeActive(bool over)
	{
		m_GameOverTimeObj.SetActive(over);
	}

	/// <summary>
	/// Per-frame time-bonus count-up: it adds 100 to the total every 0.025 s until the counted
	/// amount reaches GameMgr.m_nTimeBonus, then waits 0.5 s, hides the panel and opens the result
	/// popup. For example, a bonus of 2,300 takes 23 steps, about 0.6 s.
	/// </summary>
	public void DrawGameOverTimeText()
	{
		if (m_GameScene.GameMgr.m_nTimeBonus > 0 && m_GameScene.GameMgr.m_nTimeBonus > m_nGameOverCount)
		{
			m_fGameOverTime += Time.deltaTime;
			if (m_fGameOverTime > 0.025f)
			{
				m_nGameOverCount += 100;
				m_fGameOverTime = 0f;
				GameDataManager.instance.m_lGameTotalScore += 100;
				GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.card_bonus);
			}
			
			m_GameOverTimeText.text = "Time Bonus\n+ " + m_nGameOverCount.ToString("###,##0");
		}
		else
		{
			m_fGameOverTime += Time.deltaTime;
			if (m_fGameOverTime > 0.5f)
			{
				m_fGameOverTime = 0f;
				m_nGameOverCount = 0;
				
				SetGameOverTimeActive(false);

				m_GameScene.GameState = GameSceneState.GameOverEnd;
				
				m_GameScene.GameMgr.AvtiveGameResultPopup(true);
			}
			
			// With no time bonus the count-up is skipped, and the label is written here showing +
			// 0.
			if (m_GameScene.GameMgr.m_nTimeBonus <= 0)
			{
				m_GameOverTimeText.text = "Time Bonus\n+ " + m_nGameOverCount.ToString("###,##0");
			}
		}
		
		m_GameTotalScoreText.text = GameDataManager.instance.m_lGameTotalScore.ToString("###,###,##0");
	}
	
	/// <summary>
	/// Debug text for auto-balance runs: the stage's play count and, while auto is on, which loop
	/// is running out of the total.
	/// </summary>
	public void SetAutoText()
	{
		if (GameDataManager.instance._stagePlayCount[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] > 0)
		{
			m_GamePlayCountText.text = "Count " + GameDataManager.instance._stagePlayCount[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect].ToString();
		}
		else
		{
			m_GamePlayCountText.text = "Count 0";
		}
		if (GameDataManager.instance.autoAttackOnOff)
		{
			// Progress is the total minus the remaining count minus one. With a total of 10 and a
			// remaining count of 10 it shows "1/10"; with a remaining count of 1 it shows "10/10".
			m_AutoCountText.text = (m_nAutoBalanceLoopTotalCount - (GameDataManager.instance.m_nAutoBalanceLoopCount - 1)).ToString() + "/" + m_nAutoBalanceLoopTotalCount.ToString();
			m_AutoAttackText.text = "auto ON";
		}
		else
		{
			m_AutoCountText.text = string.Empty;
			m_AutoAttackText.text = "auto OFF";
		}
	}
	
	/// <summary>
	/// Moves the hint arrow: 99 puts it far off-screen at x −5000, −1 puts it at the fixed spot
	/// lesson 1 uses next to the stock, and any other value puts it over that column's top card, 15
	/// units right and 40 up.
	/// </summary>
	public void DrawAutoSearch(int index)
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);
		if (index == 99)
		{
			m_AutoSearchObj.transform.localPosition = new Vector2(-5000f, 0);
		}
		else if (index == -1)
		{
			m_AutoSearchObj.transform.localPosition = new Vector2(-520f, 80f);
		}
		else
		{
			pos = m_GameScene.GameMgr.deckSlot[index].transform.localPosition;
			pos.x = pos.x * 100f + 15f;
			// Uses the same top-card formula as the wild card click effect, plus the arrow's
			// offsets. For a slot at (−2.4, 1.5) with 7 dealt and 4 left, the arrow lands at
			// (−225, 36).
			pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[index] - m_GameScene.GameMgr.deckSlot[index].CardCount + 1) * 4f + 40f;
			
			m_AutoSearchObj.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Reads the value selected in the popup list through UIPopupList.current, so it only makes
	/// sense inside that list's onChange.
	/// </summary>
	void AutoFunction()
	{
		m_nAutoBalanceLoopTotalCount = Util.ToInt(UIPopupList.current.value);
	}

	/// <summary>
	/// Writes this play's results into the record at m_nRecordIndex and saves the record table. It
	/// needs GameStartClose to have created that record first.
	/// </summary>
	public void RecorderSaveData()
	{
		// Caps spent items at 2, the same limit LoadTextUI sets on uses per game.
		if (m_nItemMinus[0] > 2)
		{
			m_nItemMinus[0] = 2;
		}
		if (m_nItemMinus[1] > 2)
		{
			m_nItemMinus[1] = 2;
		}
		if (m_nItemMinus[2] > 2)
		{
			m_nItemMinus[2] = 2;
		}
		
		// Coffee beans spent are worked out the same way as when the record was created: the stage
		// cost plus 10 per retry.
		int gold = GameDataManager.instance.StageGoldMinus();
		
		gold += 10 * GameDataManager.instance.m_nStageRetry;
		
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].use_coffee_bean_count = gold;
		
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].use_wild_card_count = m_nItemMinus[0];
		
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].use_unlock_foundations_count = m_nItemMinus[1];
		
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].use_undo_count = m_nItemMinus[2];
		
		// Score and time are cast to int, so fractional seconds are dropped: 97.8 s is stored as
		// 97.
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].score_total = (int)GameDataManager.instance.m_lGameTotalScore;
		
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].play_time_second = (int)m_fGameTime;
		
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].auto_count = m_GameScene.GameMgr.m_nGameAutoCount;
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].stock_card_count = m_GameScene.GameMgr.dealer.CardCount;
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].column_0 = m_GameScene.GameMgr.deckSlot[0].CardCount;
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].column_1 = m_GameScene.GameMgr.deckSlot[1].CardCount;
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].column_2 = m_GameScene.GameMgr.deckSlot[2].CardCount;
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].column_3 = m_GameScene.GameMgr.deckSlot[3].CardCount;
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].column_4 = m_GameScene.GameMgr.deckSlot[4].CardCount;
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].column_5 = m_GameScene.GameMgr.deckSlot[5].CardCount;
		// Column 6 exists only on seven-column layouts; six-column stages store 0 for it.
		if (GameDataManager.instance.m_nRowMax == 7)
		{
			StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].column_6 = m_GameScene.GameMgr.deckSlot[6].CardCount;
		}
		else
		{
			StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].column_6 = 0;
		}
		StageDataManager.instance.m_ListStageRecorderSettingTable.recorder[m_nRecordIndex].up_card_count = m_GameScene.GameMgr.m_nTableauToFoundationCount;
			
		StageDataManager.instance.SaveStageRecorderSettingTable();
	}
	
	/// <summary>
	/// First step of the upload chain. On transport error or delay, the record is queued for later
	/// and the pending action runs at once. On success the record table is cleared and the stage
	/// progress is fetched next. The update-store and session-refresh codes show popups instead;
	/// any other code clears the table and runs the pending action.
	/// </summary>
	private void RecorderCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.LoadingUI.Show(false);
        GLS.Inst.DebugLog("RecorderCallBack");
		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("RecorderCallBack Error");
			StageDataManager.instance.AddMetaDataSettingTable(Network.Define.RECORDER_SET);
            if (m_nRecorderCallBackState == 1)
            {
            	GLS.Inst.SoundMgr.StopLoopSounds();
				m_bPauseState = false;
				m_GameScene.GameMgr.PlayAgain();
				GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
            }
            else if (m_nRecorderCallBackState == 2)
            {
            	GameDataManager.instance.m_nStageSceneChange = 1;
            	m_GameScene.GameState = GameSceneState.GameOver;
            	m_GameScene.SceneChange();
            }
            m_nRecorderCallBackState = 0;
		}
		else
		{
			try
			{
				ResponseRecorder rp = Variables.Response<ResponseRecorder>(request.response.Text);
				// A failed cookie read or an empty response ends the handler here, after the
				// loading indicator was hidden, without running the pending action.
				if (!Variables.GetCookie(request.response))
				return;
				if (rp == null)
				return;
				Variables.url = rp.url;
				Variables.code = rp.code;
				if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && rp.code.rdb == 0)
				{
					if (rp.data.is_success)
					{
						StageDataManager.instance.ClearStageRecorderSettingTable();
						GLS.Inst.LoadingUI.Show(true);
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
	        			GLS.Inst.NetworkMgr.MyStage(MyStageCallBack);
					}
					else
					{
						StageDataManager.instance.ClearStageRecorderSettingTable();
						GLS.Inst.LoadingUI.Show(true);
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
	        			GLS.Inst.NetworkMgr.MyStage(MyStageCallBack);
					}
				}
				else			
				{
					if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && rp.code.rdb == 0)
					{	
						GameDataManager.instance.UpdateCashInit();
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
			            popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
						popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
					}
					else if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && rp.code.rdb == 0)
					{	
						// Session refresh puts the record back in the queue and leaves
						// m_nRecorderCallBackState as it is; the session popup's callback takes
						// over from there.
						StageDataManager.instance.AddMetaDataSettingTable(Network.Define.RECORDER_SET);
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
			            popup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
						popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
					}
					else
					{	
						StageDataManager.instance.ClearStageRecorderSettingTable();
						if (m_nRecorderCallBackState == 1)
		        		{	
		        			GLS.Inst.SoundMgr.StopLoopSounds();
							m_bPauseState = false;
							m_GameScene.GameMgr.PlayAgain();
							GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
		        		}
		        		else if (m_nRecorderCallBackState == 2)
		        		{
			            	GameDataManager.instance.m_nStageSceneChange = 1;
			            	m_GameScene.GameState = GameSceneState.GameOver;
			            	m_GameScene.SceneChange();
			            }
						m_nRecorderCallBackState = 0;
					}
					// Every response other than success is also reported with its rdb and logic
					// codes through GLS.Inst.DebugAlertPopup.
					GLS.Inst.DebugAlertPopup(Network.Define.RECORDER_SET + " / " + "rdb code " + rp.code.rdb + " / " +  "logic code " + rp.code.logic);
				}
			}
			catch (Exception ex)
			{
                GLS.Inst.DebugLogError(Network.Define.RECORDER_SET + " / " + ex.Message);
			}
		}
	}
	
	/// <summary>
	/// Second step of the chain: it copies the server's chapter and stage indices into the login
	/// account, applies them, then requests goods. A code that is neither success, update-store nor
	/// session-refresh still moves on to the goods request.
	/// </summary>
	private void MyStageCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.LoadingUI.Show(false);
		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			if (m_nRecorderCallBackState == 1)
            {
            	GLS.Inst.SoundMgr.StopLoopSounds();
				m_bPauseState = false;
				m_GameScene.GameMgr.PlayAgain();
				GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
            }
            else if (m_nRecorderCallBackState == 2)
            {
            	GameDataManager.instance.m_nStageSceneChange = 1;
            	m_GameScene.GameState = GameSceneState.GameOver;
            	m_GameScene.SceneChange();
            }
            m_nRecorderCallBackState = 0;
		}
		else
		{
			try
			{
				RequestMyStage rp = Variables.Response<RequestMyStage>(request.response.Text);
				if(!Variables.GetCookie(request.response))
				return;
				if (rp == null)
				return;
				// The account fields are overwritten before the result code is checked, so they
				// take the response's values even when the code is not success.
				GameNetworkData.loginData.sessionData.account.cch_index = rp.data.my_stage.cch_index;
				GameNetworkData.loginData.sessionData.account.cst_index = rp.data.my_stage.cst_index;
				Variables.url = rp.url;
				Variables.code = rp.code;

				if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && rp.code.rdb == 0)
				{
					GameDataManager.instance.MyStageSetting(GameNetworkData.loginData.sessionData.account.cch_index, GameNetworkData.loginData.sessionData.account.cst_index);
					GLS.Inst.LoadingUI.Show(true);
					GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GOODS;
	        		GLS.Inst.NetworkMgr.Goods(GoodsCallBack);
				}
				else
				{
					if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && rp.code.rdb == 0)
					{	
						GameDataManager.instance.UpdateCashInit();
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
			            popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
						popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
					}
					else if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && rp.code.rdb == 0)
					{	
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
			            popup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
						popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
					}
					else
					{	
						GLS.Inst.LoadingUI.Show(true);
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GOODS;
		        		GLS.Inst.NetworkMgr.Goods(GoodsCallBack);
					}
					GLS.Inst.DebugAlertPopup(Network.Define.AUTH_GET_MY_STAGE + " / " + "rdb code " + rp.code.rdb + " / " +  "logic code " + rp.code.logic);
				}
			}
			catch (Exception ex)
			{
				GLS.Inst.DebugLogError(Network.Define.AUTH_GET_MY_STAGE + " / " + ex.Message);
			}
		}
	}
	
	/// <summary>
	/// Last step of the chain. On success it loads coffee beans, cash and the three item counts
	/// from the server, saves the game data and runs the pending replay or exit. A transport error
	/// or an unsuccessful result runs the pending action without updating goods.
	/// </summary>
	private void GoodsCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.LoadingUI.Show(false);
		GLS.Inst.DebugLog("GoodsCallBack");
		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
            GLS.Inst.DebugLog("GoodsCallBack Error Delay");
            if (m_nRecorderCallBackState == 1)
            {
            	GLS.Inst.SoundMgr.StopLoopSounds();
				m_bPauseState = false;
				m_GameScene.GameMgr.PlayAgain();
				GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
            }
            else if (m_nRecorderCallBackState == 2)
            {
            	GameDataManager.instance.m_nStageSceneChange = 1;
            	m_GameScene.GameState = GameSceneState.GameOver;
            	m_GameScene.SceneChange();
            }
            m_nRecorderCallBackState = 0;
		}
		else
		{
			try
			{
				Mapping<Goods> rp = Variables.Response<Mapping<Goods>>(request.response.Text);
				if(!Variables.GetCookie(request.response))
				return;
				if (rp == null)
				return;
				if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && rp.code.rdb == 0)
				{	
					if (rp.data.is_success)
					{
						RequestResult.goods = rp.data.value;
            			GameDataManager.instance._nowCoffeeBean = int.Parse(RequestResult.goods.coffee_bean);
            			// Cash is the sum of bought gold and reward gold; for example, 120 and 30
            			// give 150.
            			GameDataManager.instance._nowCash = int.Parse(RequestResult.goods.iap_gold) + int.Parse(RequestResult.goods.reward_gold);
            			GameDataManager.instance._nowItem[0] = int.Parse(RequestResult.goods.wild_card_count);
						GameDataManager.instance._nowItem[1] = int.Parse(RequestResult.goods.unlock_foundations_count);
						GameDataManager.instance._nowItem[2] = int.Parse(RequestResult.goods.undo_count);
						GameDataManager.instance.FileGameDataSave();
						// The goods are held in RequestResult only long enough to copy them, then
						// the reference is cleared.
						RequestResult.goods = null;
            			if (m_nRecorderCallBackState == 1)
			            {
							GLS.Inst.SoundMgr.StopLoopSounds();
							m_bPauseState = false;
							m_GameScene.GameMgr.PlayAgain();
							GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
			            }
			            else if (m_nRecorderCallBackState == 2)
			            {
			            	GameDataManager.instance.m_nStageSceneChange = 1;
			            	m_GameScene.GameState = GameSceneState.GameOver;
			            	m_GameScene.SceneChange();
			            }
			            m_nRecorderCallBackState = 0;
					}
					else
					{
						if (m_nRecorderCallBackState == 1)
			            {
			            	GLS.Inst.SoundMgr.StopLoopSounds();
							m_bPauseState = false;
							m_GameScene.GameMgr.PlayAgain();
							GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
			            }
			            else if (m_nRecorderCallBackState == 2)
			            {
			            	GameDataManager.instance.m_nStageSceneChange = 1;
			            	m_GameScene.GameState = GameSceneState.GameOver;
			            	m_GameScene.SceneChange();
			            }
			            m_nRecorderCallBackState = 0;
					}
				}
				else if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && rp.code.rdb == 0)
				{	
					GameDataManager.instance.UpdateCashInit();
					AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
		            popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
					popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}
				else if (rp.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && rp.code.rdb == 0)
				{	
					AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
		            popup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
					popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(Network.Define.AUTH_GET_GOODS + " / " + ex.Message);
			}
		}
	}
	
	/// <summary>
	/// Result of a lesson reward purchase. On transport error or delay, the reward is granted
	/// locally: the lesson's reward flag is set and the beans are added. On success the server's
	/// cash and coffee-bean values are applied. Both paths show the reward popup, whose callback
	/// ends the lesson.
	/// </summary>
	private void ShopBuyCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("ShopBuyCallBack");
		GLS.Inst.LoadingUI.Show(false);
		
		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
            GLS.Inst.DebugLog("ShopBuyCallBack Error");
			if (GameDataManager.instance.m_nTutotialIndex == 1)
			{
				GLS.Inst.ConfigData.TUTORIALCardsReward = true;
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 2)
			{
				GLS.Inst.ConfigData.TUTORIALWildCardReward = true;
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 3)
			{
				GLS.Inst.ConfigData.TUTORIALUnlockReward = true;
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 4)
			{
				GLS.Inst.ConfigData.TUTORIALUndoReward = true;
			}
			// The offline grant adds m_nTutoRewardProduct beans straight to the local count.
			GameDataManager.instance._nowCoffeeBean += m_nTutoRewardProduct;
			ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
			popup.SetItemData(0, m_nTutoRewardProduct);
			popup.SetDelegate(TutorialRewardCallback);
			GameDataManager.instance.m_nItemResultIndex = 0;
			GameDataManager.instance.m_bStageReadyReplay = true;
		}
		else
		{
			try
			{
				ShopBuy rq = Variables.Response<ShopBuy>(request.response.Text);
				if(!Variables.GetCookie(request.response))
				return;
				if (rq == null)
				return;
				GameNetworkData.loginData.sessionData.goods = rq.data.goods;
				Variables.url = rq.url;
				Variables.code = rq.code;
				
				if (rq.code.logic == 0 && rq.code.rdb == 0)
				{
					GameDataManager.instance._nowCash = int.Parse(GameNetworkData.loginData.sessionData.goods.iap_gold) + int.Parse(GameNetworkData.loginData.sessionData.goods.reward_gold);
					int nowCoffee = GameDataManager.instance._nowCoffeeBean;
					GameDataManager.instance._nowCoffeeBean = int.Parse(GameNetworkData.loginData.sessionData.goods.coffee_bean);
					
					// The analytics value is the gain in beans; 500 before and 800 after logs 300.
					nowCoffee = GameDataManager.instance._nowCoffeeBean - nowCoffee;
					GoogleAnalyticsManager.instance.SetLogEvent("Log", "coffee_income", "커피콩_구매습득", nowCoffee);
					ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
					popup.SetItemData(0, m_nTutoRewardProduct);
					popup.SetDelegate(TutorialRewardCallback);
					GameDataManager.instance.m_nItemResultIndex = 0;
					GameDataManager.instance.m_bStageReadyReplay = true;
					// After the popup is set up, the stage cost from StageGoldMinus is taken off
					// the server's bean count.
					GameDataManager.instance._nowCoffeeBean -= GameDataManager.instance.StageGoldMinus();
				}
				else
				{
					// These two literal logic codes lead to the same update and session popups as
					// in the other callbacks; any other failure only shows the debug alert.
					if (rq.code.logic == -99999999 && rq.code.rdb == 0)
					{	
						GameDataManager.instance.UpdateCashInit();
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
						popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
					}
					else if (rq.code.logic == 12 && rq.code.rdb == 0)
					{	
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						popup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
						popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
					}
					
					GLS.Inst.DebugAlertPopup(Network.Define.SHOP_BUY + " / " + "rdb code " + rq.code.rdb + " / " +  "logic code " + rq.code.logic);
				}
			}
			catch (Exception ex)
			{
				GLS.Inst.DebugLogError(Network.Define.SHOP_BUY + " / " + ex.Message);
			}
		}
	}

	/// <summary>
	/// The escape key is ignored during lessons and while GameDataManager.m_fCheckEscTime is above
	/// 0. If any popup is open, all popups close and the loading indicator hides; otherwise the
	/// pause popup opens.
	/// </summary>
	private void CheckEscapeKey()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && GLS.Inst.PopupMgr != null && !GameDataManager.instance.m_bTutorialStart && GameDataManager.instance.m_fCheckEscTime <= 0f)
		{
			if (GLS.Inst.PopupMgr.HasPopup())
			{
				GLS.Inst.PopupMgr.DestroyAllPopup();
				GLS.Inst.LoadingUI.Show(false);
			}
			else if (GLS.Inst.SceneMgr != null)
			{
				ShowGamePausePopup();
			}
		}
	}
	
	/// <summary>
	/// Pauses the timer and blocks card touch before the popup opens. GamePausePopupCallBack
	/// releases them only for a resume (1); the other choices keep them until their own flow
	/// finishes.
	/// </summary>
	public void ShowGamePausePopup()
	{
		m_bPauseState = true;
		m_GameScene.GameMgr.m_bCardTouch = true;
		
		GamePausePopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.GamePause) as GamePausePopup;
		popup.SetDelegate(GamePausePopupCallBack);
	}
	
	/// <summary>
	/// Advances the lesson one step after a 0.2 s delay; clearing m_nTutorialOnce makes the next
	/// TutorialUpdate run that step's setup.
	/// </summary>
	private IEnumerator TutorialStepDelay()
	{
		yield return new WaitForSeconds(0.2f);
		m_nTutorialStep ++;
		m_nTutorialOnce = false;
	}
	
	/// <summary>
	/// Public entry for advancing a lesson step from outside this class; it starts the delayed
	/// coroutine on this object.
	/// </summary>
	public void SetTutorialStepDelay()
	{
		StartCoroutine(TutorialStepDelay());
	}
	
	/// <summary>
	/// Finishes the basic lesson: logs the analytics event only the first time, marks the lesson
	/// done, restores the saved items and returns to the game scene. No reward is given for this
	/// lesson.
	/// </summary>
	private void TutorialComplete1()
	{
		if (!GLS.Inst.ConfigData.TUTORIALBasic)
		{
			GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_fin", "1차 튜토리얼 | Basic 종료 (튜토리얼 완료)", 1);
		}
		GLS.Inst.ConfigData.TUTORIALBasic = true;
		GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
		GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
		GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
		m_TutoViewObj.SetActive(false);
		GameDataManager.instance.m_nTutotialIndex = -1;
		GameDataManager.instance.m_bTutorialStart = false;
		GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
		m_GameScene.GameState = GameSceneState.GameOverEnd;
		m_GameScene.SceneChange();
	}
	
	/// <summary>
	/// Finishes the cards lesson. A repeat just restores the items and returns to the game scene.
	/// The first completion looks up the reward row and either requests the purchase or grants the
	/// beans offline; TutorialRewardCallback then ends the lesson.
	/// </summary>
	private void TutorialComplete2()
	{
		if (GLS.Inst.ConfigData.TUTORIALCards)
		{
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_bTutorialStart = false;
			GameDataManager.instance.m_nTutotialIndex = -1;
			GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
			m_GameScene.GameState = GameSceneState.GameOverEnd;
			m_GameScene.SceneChange();
		}
		else
		{
			// Finds the shop row whose product is 2 and whose index is 102. If no row matches, the
			// reward fields keep their earlier values.
			for (int i = 0; i < GameData.Instance.mShops.ToList().Count; i++) 
			{
				if (int.Parse(GameData.Instance.mShops.Get(i).product) == 2 && int.Parse(GameData.Instance.mShops.Get(i).index) == 102)
				{
					m_nTutoRewardIndex = int.Parse(GameData.Instance.mShops.Get(i).index);
					m_nTutoRewardProduct = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
				}
			}
			
			if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
			{
				GLS.Inst.LoadingUI.Show(true);
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
				CShop buy = new CShop();
				buy.index = m_nTutoRewardIndex.ToString();
				buy.product = m_nTutoRewardProduct.ToString();
        		GLS.Inst.NetworkMgr.ShopBuy(buy, ShopBuyCallBack);
			}
			else
			{
				GLS.Inst.ConfigData.TUTORIALCardsReward = true;
				GameDataManager.instance._nowCoffeeBean += m_nTutoRewardProduct;
				ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
				popup.SetItemData(0, m_nTutoRewardProduct);
				popup.SetDelegate(TutorialRewardCallback);
			}
			
		}
	}
	
	/// <summary>
	/// Same flow as TutorialComplete2 for the wild card lesson, using shop index 103 and the wild
	/// card reward flag.
	/// </summary>
	private void TutorialComplete3()
	{
		if (GLS.Inst.ConfigData.TUTORIALWildCard)
		{
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			GameDataManager.instance.m_bTutorialStart = false;
			GameDataManager.instance.m_nTutotialIndex = -1;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
			m_GameScene.GameState = GameSceneState.GameOverEnd;
			m_GameScene.SceneChange();
		}
		else
		{
			for (int i = 0; i < GameData.Instance.mShops.ToList().Count; i++) 
			{
				if (int.Parse(GameData.Instance.mShops.Get(i).product) == 2 && int.Parse(GameData.Instance.mShops.Get(i).index) == 103)
				{
					m_nTutoRewardIndex = int.Parse(GameData.Instance.mShops.Get(i).index);
					m_nTutoRewardProduct = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
				}
			}
			
			if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
			{
				GLS.Inst.LoadingUI.Show(true);
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
				CShop buy = new CShop();
				buy.index = m_nTutoRewardIndex.ToString();
				buy.product = m_nTutoRewardProduct.ToString();
        		GLS.Inst.NetworkMgr.ShopBuy(buy, ShopBuyCallBack);
			}
			else
			{
				GLS.Inst.ConfigData.TUTORIALWildCardReward = true;
				GameDataManager.instance._nowCoffeeBean += m_nTutoRewardProduct;
				ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
				popup.SetItemData(0, m_nTutoRewardProduct);
				popup.SetDelegate(TutorialRewardCallback);
			}
		}
	}
	
	/// <summary>
	/// Same flow as TutorialComplete2 for the unlock lesson, using shop index 104 and the unlock
	/// reward flag.
	/// </summary>
	private void TutorialComplete4()
	{
		if (GLS.Inst.ConfigData.TUTORIALUnlock)
		{
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_bTutorialStart = false;
			GameDataManager.instance.m_nTutotialIndex = -1;
			GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
			m_GameScene.GameState = GameSceneState.GameOverEnd;
			m_GameScene.SceneChange();
		}
		else
		{
			for (int i = 0; i < GameData.Instance.mShops.ToList().Count; i++) 
			{
				if (int.Parse(GameData.Instance.mShops.Get(i).product) == 2 && int.Parse(GameData.Instance.mShops.Get(i).index) == 104)
				{
					m_nTutoRewardIndex = int.Parse(GameData.Instance.mShops.Get(i).index);
					m_nTutoRewardProduct = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
				}
			}
			
			if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
			{
				GLS.Inst.LoadingUI.Show(true);
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
				CShop buy = new CShop();
				buy.index = m_nTutoRewardIndex.ToString();
				buy.product = m_nTutoRewardProduct.ToString();
        		GLS.Inst.NetworkMgr.ShopBuy(buy, ShopBuyCallBack);
			}
			else
			{
				GLS.Inst.ConfigData.TUTORIALUnlockReward = true;
				GameDataManager.instance._nowCoffeeBean += m_nTutoRewardProduct;
				ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
				popup.SetItemData(0, m_nTutoRewardProduct);
				popup.SetDelegate(TutorialRewardCallback);
			}
		}
	}
	/// <summary>
	/// Same flow as TutorialComplete2 for the undo lesson, using shop index 105 and the undo reward
	/// flag.
	/// </summary>
	private void TutorialComplete5()
	{
		if (GLS.Inst.ConfigData.TUTORIALUndo)
		{
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_bTutorialStart = false;
			GameDataManager.instance.m_nTutotialIndex = -1;
			GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
			m_GameScene.GameState = GameSceneState.GameOverEnd;
			m_GameScene.SceneChange();
		}
		else
		{
			for (int i = 0; i < GameData.Instance.mShops.ToList().Count; i++) 
			{
				if (int.Parse(GameData.Instance.mShops.Get(i).product) == 2 && int.Parse(GameData.Instance.mShops.Get(i).index) == 105)
				{
					m_nTutoRewardIndex = int.Parse(GameData.Instance.mShops.Get(i).index);
					m_nTutoRewardProduct = int.Parse(GameData.Instance.mShops.Get(i).coffee_bean_basic);
				}
			}
			
			if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
			{
				GLS.Inst.LoadingUI.Show(true);
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
				CShop buy = new CShop();
				buy.index = m_nTutoRewardIndex.ToString();
				buy.product = m_nTutoRewardProduct.ToString();
        		GLS.Inst.NetworkMgr.ShopBuy(buy, ShopBuyCallBack);
			}
			else
			{
				GLS.Inst.ConfigData.TUTORIALUndoReward = true;
				GameDataManager.instance._nowCoffeeBean += m_nTutoRewardProduct;
				ItemBuyResultPopup popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.ItemBuyResult) as ItemBuyResultPopup;
				popup.SetItemData(0, m_nTutoRewardProduct);
				popup.SetDelegate(TutorialRewardCallback);
			}
		}
	}
	
	/// <summary>
	/// Runs when the reward popup closes: it restores the saved items, ends the lesson, logs its
	/// completion event, marks its tutorial flag and starts a fresh game through TutoEndPlayAgain.
	/// </summary>
	private void TutorialRewardCallback()
	{
		if (GameDataManager.instance.m_nTutotialIndex == 1)
		{
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_bTutorialStart = false;
			GameDataManager.instance.m_nTutotialIndex = -1;
			GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_2_fin", "2차 튜토리얼 | Special Cards 완료 (튜토리얼 완료)", 1);
			GLS.Inst.GPGSMgr.PostToCard_deck_11Achievements();
			// Finishing the cards lesson also marks the wild card, unlock and undo tutorials done,
			// which makes all three item buttons available.
			GLS.Inst.ConfigData.TUTORIALCards = true;
			GLS.Inst.ConfigData.TUTORIALWildCard = true;
			GLS.Inst.ConfigData.TUTORIALUnlock = true;
			GLS.Inst.ConfigData.TUTORIALUndo = true;
			m_GameScene.GameMgr.TutoEndPlayAgain();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 2)
		{
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_bTutorialStart = false;
			GameDataManager.instance.m_nTutotialIndex = -1;
			GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_3_fin", "3차 튜토리얼 | Wild Card 완료 (튜토리얼 완료)", 1);
			GLS.Inst.ConfigData.TUTORIALWildCard = true;
			m_GameScene.GameMgr.TutoEndPlayAgain();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 3)
		{
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_bTutorialStart = false;
			GameDataManager.instance.m_nTutotialIndex = -1;
			GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_4_fin", "4차 튜토리얼 | Unlock 결과 및 완료 (튜토리얼 완료)", 1);
			GLS.Inst.ConfigData.TUTORIALUnlock = true;
			m_GameScene.GameMgr.TutoEndPlayAgain();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 4)
		{
			GameDataManager.instance._nowItem[0] = m_nTutoWildCardCount;
			GameDataManager.instance._nowItem[1] = m_nTutoUnlockCount;
			GameDataManager.instance._nowItem[2] = m_nTutoUndoCount;
			m_TutoViewObj.SetActive(false);
			GameDataManager.instance.m_bTutorialStart = false;
			GameDataManager.instance.m_nTutotialIndex = -1;
			GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_5_fin", "5차 튜토리얼 | Undo 사용결과 및 완료 (튜토리얼 완료)", 1);
			GLS.Inst.ConfigData.TUTORIALUndo = true;
			m_GameScene.GameMgr.TutoEndPlayAgain();
		}
	}
	
	/// <summary>
	/// Per-frame lesson driver, called from GameUIManagerUpdate. It does nothing outside a lesson
	/// and otherwise runs the script for m_nTutotialIndex 0 to 4.
	/// </summary>
	private void TutorialUpdate()
	{
		if (!GameDataManager.instance.m_bTutorialStart)
		{
			return;
		}
		if (GameDataManager.instance.m_nTutotialIndex == 0)
		{
			TutorialLesson1();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 1)
		{
			TutorialLesson2();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 2)
		{
			TutorialLesson3();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 3)
		{
			TutorialLesson4();
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 4)
		{
			TutorialLesson5();
		}
	}

	/// <summary>
	/// Basic lesson, steps 0 to 9. Each step runs a one-time setup (sound, text, highlights, touch
	/// flags) when m_nTutorialOnce is false, then counts m_fTutoAniTime every frame for the blinks
	/// and tap timing.
	/// </summary>
	private void TutorialLesson1()
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);
		if (m_nTutorialStep == 0)
		{
			if (!m_nTutorialOnce)
			{
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_1");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_opening");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				// Card touch is set true here, as ShowGamePausePopup does, while the step waits
				// for a tap; the steps that point at a column set it false.
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 1)
		{
			if (!m_nTutorialOnce)
			{
				
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_1", "1차 튜토리얼 | 1 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_2");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_tableau_1");
				m_TutoTableauToObj.SetActive(true);
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
			
			// Four toggles 0.5 s apart, from 1.5 s to 3 s, leave the box visible with state 4, the
			// value the touch-next handler waits for.
			if (m_fTutoAniTime > 1.5f && m_nTutoAniState == 0)
			{
				m_nTutoAniState = 1;
				m_TutoTableauToObj.SetActive(false);
			}
			else if (m_fTutoAniTime > 2f && m_nTutoAniState == 1)
			{
				m_nTutoAniState = 2;
				m_TutoTableauToObj.SetActive(true);
			}
			else if (m_fTutoAniTime > 2.5f && m_nTutoAniState == 2)
			{
				m_nTutoAniState = 3;
				m_TutoTableauToObj.SetActive(false);
			}
			else if (m_fTutoAniTime > 3f && m_nTutoAniState == 3)
			{
				m_nTutoAniState = 4;
				m_TutoTableauToObj.SetActive(true);
			}
		}
		else if (m_nTutorialStep == 2)
		{
			if (!m_nTutorialOnce)
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_2", "1차 튜토리얼 | 2 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_3");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_foundation_1");
				SetTutoObjectDisable();
				m_TutoFoundToObj.SetActive(true);
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}

			m_fTutoAniTime += Time.deltaTime;
				
			// The same four-toggle blink, but starting at 0.5 s, so state 4 is reached at 2 s.
			if (m_fTutoAniTime > 0.5f && m_nTutoAniState == 0)
			{
				m_nTutoAniState = 1;
				m_TutoFoundToObj.SetActive(false);
			}
			else if (m_fTutoAniTime > 1f && m_nTutoAniState == 1)
			{
				m_nTutoAniState = 2;
				m_TutoFoundToObj.SetActive(true);
			}
			else if (m_fTutoAniTime > 1.5f && m_nTutoAniState == 2)
			{
				m_nTutoAniState = 3;
				m_TutoFoundToObj.SetActive(false);
			}
			else if (m_fTutoAniTime > 2f && m_nTutoAniState == 3)
			{
				m_nTutoAniState = 4;
				m_TutoFoundToObj.SetActive(true);
			}
		}
		else if (m_nTutorialStep == 3)
		{
			if (!m_nTutorialOnce)
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_3", "1차 튜토리얼 | 3 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_4");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_foundation_2");
				SetTutoObjectDisable();
				m_TutoFoundObj[0].SetActive(true);
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 4)
		{
			if (!m_nTutorialOnce)
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_4", "1차 튜토리얼 | 4 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_5_c");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_tableau_2");
				SetTutoObjectDisable();
				// Highlights the top card of column 0. A slot at (−2.4, 1.5) with 7 dealt and 7
				// left gives (−240, −16).
				pos = m_GameScene.GameMgr.deckSlot[0].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[0] - m_GameScene.GameMgr.deckSlot[0].CardCount + 1) * 4f;
				m_TutoTableauObj[0].transform.localPosition = pos;	
				m_TutoTableauObj[0].SetActive(true);
				// Column 0 is set false here, the only column to differ from the all-true state
				// SetTutoObjectDisable left.
				m_GameScene.GameMgr.m_bTouchTableau[0] = false;
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 5)
		{
			if (!m_nTutorialOnce)
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_5", "1차 튜토리얼 | 5 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_6_c");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_tableau_3");
				SetTutoObjectDisable();
				pos = m_GameScene.GameMgr.deckSlot[0].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[0] - m_GameScene.GameMgr.deckSlot[0].CardCount + 1) * 4f;
				m_TutoTableauObj[0].transform.localPosition = pos;
				m_TutoTableauObj[0].SetActive(true);
				m_GameScene.GameMgr.m_bTouchTableau[0] = false;
				pos.x = pos.x + 15f;
				pos.y = pos.y + 40f;
				m_TutoAutoSearchObj.transform.localPosition = pos;
				m_TutoAutoSearchObj.SetActive(true);
				// This step waits for a card move instead of a tap, so card touch is released; the
				// arrow sits 15 right and 40 above the highlight.
				m_GameScene.GameMgr.m_bCardTouch = false;
				m_GameScene.GameMgr.m_bTouchStock = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 6)
		{
			if (!m_nTutorialOnce)
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_6", "1차 튜토리얼 | 6 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_7");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_tableau_4");
				// Step 6 doesn't call SetTutoObjectDisable, so it adds a second column to what
				// step 5 showed: column 0 with the first arrow and column 1 with the second.
				pos = m_GameScene.GameMgr.deckSlot[0].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[0] - m_GameScene.GameMgr.deckSlot[0].CardCount + 1) * 4f;
				m_TutoTableauObj[0].transform.localPosition = pos;
				m_TutoTableauObj[0].SetActive(true);
				m_GameScene.GameMgr.m_bTouchTableau[0] = false;
				
				pos.x = pos.x + 15f;
				pos.y = pos.y + 40f;
				m_TutoAutoSearchObj.transform.localPosition = pos;
				m_TutoAutoSearchObj.SetActive(true);
				
				pos = m_GameScene.GameMgr.deckSlot[1].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[1] - m_GameScene.GameMgr.deckSlot[1].CardCount + 1) * 4f;
				m_TutoTableauObj[1].transform.localPosition = pos;
				m_TutoTableauObj[1].SetActive(true);
				m_GameScene.GameMgr.m_bTouchTableau[1] = false;
				
				pos.x = pos.x + 15f;
				pos.y = pos.y + 40f;
				m_TutoAutoSearch1Obj.transform.localPosition = pos;
				m_TutoAutoSearch1Obj.SetActive(true);
				m_GameScene.GameMgr.m_bTouchStock = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 7)
		{
			if (!m_nTutorialOnce)
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_7", "1차 튜토리얼 | 7 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_8");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_stock_1");
				m_TutoTableauToObj.SetActive(true);
				m_GameScene.GameMgr.m_bTouchStock = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
			
			if (m_fTutoAniTime > 0.5f && m_nTutoAniState == 0)
			{
				m_nTutoAniState = 1;
				m_TutoTableauToObj.SetActive(false);
			}
			else if (m_fTutoAniTime > 1f && m_nTutoAniState == 1)
			{
				m_nTutoAniState = 2;
				m_TutoTableauToObj.SetActive(true);
			}
			else if (m_fTutoAniTime > 1.5f && m_nTutoAniState == 2)
			{
				m_nTutoAniState = 3;
				m_TutoTableauToObj.SetActive(false);
			}
			else if (m_fTutoAniTime > 2f && m_nTutoAniState == 3)
			{
				m_nTutoAniState = 4;
				m_TutoTableauToObj.SetActive(true);
			}
			else if (m_fTutoAniTime > 2.5f && m_nTutoAniState == 4)
			{
				// After the blink, the view switches to the stock box, with the arrow at the same
				// fixed spot DrawAutoSearch uses for −1.
				m_nTutoAniState = 5;
				SetTutoObjectDisable();
				m_TutoStokeObj.SetActive(true);
				m_TutoAutoSearchObj.transform.localPosition = new Vector2(-520f, 80f);
				m_TutoAutoSearchObj.SetActive(true);
			}
		}
		else if (m_nTutorialStep == 8)
		{
			if (!m_nTutorialOnce)
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_8", "1차 튜토리얼 | 8 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_9_c");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_stock_2");
				m_TutoFoundObj[0].SetActive(true);
				
				pos = m_GameScene.GameMgr.deckSlot[2].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[2] - m_GameScene.GameMgr.deckSlot[2].CardCount + 1) * 4f;
				m_TutoTableauObj[2].transform.localPosition = pos;
				m_TutoTableauObj[2].SetActive(true);
				m_GameScene.GameMgr.m_bTouchTableau[2] = false;
				
				pos.x = pos.x + 15f;
				pos.y = pos.y + 40f;
				m_TutoAutoSearchObj.transform.localPosition = pos;
				m_TutoAutoSearchObj.SetActive(true);
				
				m_GameScene.GameMgr.m_bTouchStock = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 9)
		{
			if (!m_nTutorialOnce)
			{
				GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_9", "1차 튜토리얼 | 9 단계를 시작", 1);
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial1/tuto_1_10_c");
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				m_TutoInfoText.text = Localization.Get("tut_1_fin");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Special-cards lesson, steps 0 to 9, built the same way as TutorialLesson1. It highlights the
	/// foundation boxes, the stock and columns 0 and 2, with two blink sequences.
	/// </summary>
	private void TutorialLesson2()
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);
		if (m_nTutorialStep == 0)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_1");
				m_TutoInfoText.text = Localization.Get("tut_2_opening");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 1)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_2");
				m_TutoInfoText.text = Localization.Get("tut_2_des_key_1");
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 2)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_3");
				m_TutoInfoText.text = Localization.Get("tut_2_des_key_2");
				SetTutoObjectDisable();
				m_TutoFoundObj[1].SetActive(true);
				m_TutoFoundObj[2].SetActive(true);
				m_TutoFoundObj[3].SetActive(true);
				m_TutoFoundObj[4].SetActive(true);
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
			
			// Foundation boxes 1 to 4 blink four times, ending visible at state 4 after 2 s.
			if (m_fTutoAniTime > 0.5f && m_nTutoAniState == 0)
			{
				m_nTutoAniState = 1;
				m_TutoFoundObj[1].SetActive(false);
				m_TutoFoundObj[2].SetActive(false);
				m_TutoFoundObj[3].SetActive(false);
				m_TutoFoundObj[4].SetActive(false);
			}
			else if (m_fTutoAniTime > 1f && m_nTutoAniState == 1)
			{
				m_nTutoAniState = 2;
				m_TutoFoundObj[1].SetActive(true);
				m_TutoFoundObj[2].SetActive(true);
				m_TutoFoundObj[3].SetActive(true);
				m_TutoFoundObj[4].SetActive(true);
			}
			else if (m_fTutoAniTime > 1.5f && m_nTutoAniState == 2)
			{
				m_nTutoAniState = 3;
				m_TutoFoundObj[1].SetActive(false);
				m_TutoFoundObj[2].SetActive(false);
				m_TutoFoundObj[3].SetActive(false);
				m_TutoFoundObj[4].SetActive(false);
			}
			else if (m_fTutoAniTime > 2f && m_nTutoAniState == 3)
			{
				m_nTutoAniState = 4;
				m_TutoFoundObj[1].SetActive(true);
				m_TutoFoundObj[2].SetActive(true);
				m_TutoFoundObj[3].SetActive(true);
				m_TutoFoundObj[4].SetActive(true);
			}
		}
		else if (m_nTutorialStep == 3)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_4");
				m_TutoInfoText.text = Localization.Get("tut_2_stock_foundation");
				SetTutoObjectDisable();
				m_TutoStokeObj.SetActive(true);
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
			
			// Two blinks of the stock, then three of all five foundations, give eight toggles in
			// total; state 8 at 4 s is what the touch-next handler waits for.
			if (m_fTutoAniTime > 0.5f && m_nTutoAniState == 0)
			{
				m_nTutoAniState = 1;
				m_TutoStokeObj.SetActive(false);
			}
			else if (m_fTutoAniTime > 1f && m_nTutoAniState == 1)
			{
				m_nTutoAniState = 2;
				m_TutoStokeObj.SetActive(true);
			}
			else if (m_fTutoAniTime > 1.5f && m_nTutoAniState == 2)
			{
				m_nTutoAniState = 3;
				m_TutoStokeObj.SetActive(false);
			}
			else if (m_fTutoAniTime > 2f && m_nTutoAniState == 3)
			{
				m_nTutoAniState = 4;
				m_TutoStokeObj.SetActive(true);
				m_TutoFoundObj[0].SetActive(true);
				m_TutoFoundObj[1].SetActive(true);
				m_TutoFoundObj[2].SetActive(true);
				m_TutoFoundObj[3].SetActive(true);
				m_TutoFoundObj[4].SetActive(true);
			}
			else if (m_fTutoAniTime > 2.5f && m_nTutoAniState == 4)
			{
				m_nTutoAniState = 5;
				m_TutoFoundObj[0].SetActive(false);
				m_TutoFoundObj[1].SetActive(false);
				m_TutoFoundObj[2].SetActive(false);
				m_TutoFoundObj[3].SetActive(false);
				m_TutoFoundObj[4].SetActive(false);
			}
			else if (m_fTutoAniTime > 3f && m_nTutoAniState == 5)
			{
				m_nTutoAniState = 6;
				m_TutoFoundObj[0].SetActive(true);
				m_TutoFoundObj[1].SetActive(true);
				m_TutoFoundObj[2].SetActive(true);
				m_TutoFoundObj[3].SetActive(true);
				m_TutoFoundObj[4].SetActive(true);
			}
			else if (m_fTutoAniTime > 3.5f && m_nTutoAniState == 6)
			{
				m_nTutoAniState = 7;
				m_TutoFoundObj[0].SetActive(false);
				m_TutoFoundObj[1].SetActive(false);
				m_TutoFoundObj[2].SetActive(false);
				m_TutoFoundObj[3].SetActive(false);
				m_TutoFoundObj[4].SetActive(false);
			}
			else if (m_fTutoAniTime > 4f && m_nTutoAniState == 7)
			{
				m_nTutoAniState = 8;
				m_TutoFoundObj[0].SetActive(true);
				m_TutoFoundObj[1].SetActive(true);
				m_TutoFoundObj[2].SetActive(true);
				m_TutoFoundObj[3].SetActive(true);
				m_TutoFoundObj[4].SetActive(true);
			}
		}
		else if (m_nTutorialStep == 4)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_5");
				m_TutoInfoText.text = Localization.Get("tut_2_des_key_3");
				SetTutoObjectDisable();

				pos = m_GameScene.GameMgr.deckSlot[0].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[0] - m_GameScene.GameMgr.deckSlot[0].CardCount + 1) * 4f;
				m_TutoTableauObj[0].transform.localPosition = pos;
				m_TutoTableauObj[0].SetActive(true);
				m_GameScene.GameMgr.m_bTouchTableau[0] = false;
				pos.x = pos.x + 15f;
				pos.y = pos.y + 40f;
				m_TutoAutoSearchObj.transform.localPosition = pos;
				m_TutoAutoSearchObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = false;
				m_GameScene.GameMgr.m_bTouchStock = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 5)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_6");
				m_TutoInfoText.text = Localization.Get("tut_2_des_key_4");
				m_TutoStokeObj.SetActive(true);
				m_TutoFoundObj[1].SetActive(true);
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 6)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_7");
				m_TutoInfoText.text = Localization.Get("tut_2_des_joker_1");
				// This step shows column 0 without changing its touch flag and waits for a tap, so
				// SetTutoObjectDisable leaves every column true.
				SetTutoObjectDisable();
				pos = m_GameScene.GameMgr.deckSlot[0].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[0] - m_GameScene.GameMgr.deckSlot[0].CardCount + 1) * 4f;
				m_TutoTableauObj[0].transform.localPosition = pos;
				m_TutoTableauObj[0].SetActive(true);
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 7)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_8");
				m_TutoInfoText.text = Localization.Get("tut_2_des_joker_2");
				SetTutoObjectDisable();
				pos = m_GameScene.GameMgr.deckSlot[0].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[0] - m_GameScene.GameMgr.deckSlot[0].CardCount + 1) * 4f;
				m_TutoTableauObj[0].transform.localPosition = pos;
				m_TutoTableauObj[0].SetActive(true);
				m_GameScene.GameMgr.m_bTouchTableau[0] = false;
				pos.x = pos.x + 15f;
				pos.y = pos.y + 40f;
				m_TutoAutoSearchObj.transform.localPosition = pos;
				m_TutoAutoSearchObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = false;
				m_GameScene.GameMgr.m_bTouchStock = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 8)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_9");
				m_TutoInfoText.text = Localization.Get("tut_2_des_joker_3");
				pos = m_GameScene.GameMgr.deckSlot[2].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[2] - m_GameScene.GameMgr.deckSlot[2].CardCount + 1) * 4f;
				m_TutoTableauObj[2].transform.localPosition = pos;
				m_TutoTableauObj[2].SetActive(true);
				m_GameScene.GameMgr.m_bTouchTableau[2] = false;
				pos.x = pos.x + 15f;
				pos.y = pos.y + 40f;
				m_TutoAutoSearchObj.transform.localPosition = pos;
				m_TutoAutoSearchObj.SetActive(true);
				// Sets every column except 2 back to true, so column 2 is the only false entry.
				for (int i = 0; i < 7; i++) 
				{
					if (i != 2)
					{
						m_GameScene.GameMgr.m_bTouchTableau[i] = true;
					}	
				}
				m_GameScene.GameMgr.m_bTouchStock = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 9)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial2/tuto_2_10");
				m_TutoInfoText.text = Localization.Get("tut_2_des_joker_4");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Wild card lesson, steps 0 to 2. Step 0 points at the wild card button, step 1 waits for the
	/// player to choose a column, and step 2 waits for the final tap.
	/// </summary>
	private void TutorialLesson3()
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);
		if (m_nTutorialStep == 0)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial3/tuto_3_1");
				m_TutoInfoText.text = Localization.Get("tut_3_item_1_2");
				SetTutoObjectDisable();
				m_TutoWildCardObj.SetActive(true);
				// Puts the arrow at a fixed spot on the wild card button, where the wild card box
				// highlight is shown.
				m_TutoAutoSearchObj.transform.localPosition = new Vector2(512f, 320f);
				m_TutoAutoSearchObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = false;
				m_GameScene.GameMgr.m_bTouchStock = true;
				for (int i = 0; i < 7; i++) 
				{
					m_GameScene.GameMgr.m_bTouchTableau[i] = true;
				}
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 1)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial3/tuto_3_2");
				m_TutoInfoText.text = Localization.Get("tut_3_item_1_3");
				SetTutoObjectDisable();
				// Sets columns 0 to 5 to false; column 6 keeps the true that SetTutoObjectDisable
				// set just above.
				for (int i = 0; i < 6; i++) 
				{
					m_GameScene.GameMgr.m_bTouchTableau[i] = false;
				}
				m_GameScene.GameMgr.m_bCardTouch = false;
				m_GameScene.GameMgr.m_bTouchStock = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 2)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial3/tuto_3_3");
				m_TutoInfoText.text = Localization.Get("tut_3_item_1_4");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bTouchStock = true;
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Unlock lesson, steps 0 to 2. An opening tap, then the unlock button with its arrow, then the
	/// final tap. The unlock click moves step 1 to step 2.
	/// </summary>
	private void TutorialLesson4()
	{
		if (m_nTutorialStep == 0)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial4/tuto_4_1");
				m_TutoInfoText.text = Localization.Get("tut_4_opening");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 1)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial4/tuto_4_2");
				m_TutoInfoText.text = Localization.Get("tut_4_item_2_1");
				SetTutoObjectDisable();
				m_TutoUnlockObj.SetActive(true);
				m_TutoAutoSearchObj.transform.localPosition = new Vector2(512f, 210f);
				m_TutoAutoSearchObj.SetActive(true);
				// Sets GameMgr.gameItemKey to true when this step is set up, although the unlock
				// click later computes it again from isLockSlotAll.
				m_GameScene.GameMgr.gameItemKey = true;
				m_GameScene.GameMgr.m_bCardTouch = false;
				m_GameScene.GameMgr.m_bTouchStock = true;
				for (int i = 0; i < 7; i++) 
				{
					m_GameScene.GameMgr.m_bTouchTableau[i] = true;
				}
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 2)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial4/tuto_4_3");
				m_TutoInfoText.text = Localization.Get("tut_4_item_2_2");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Undo lesson, steps 0 to 3. An opening tap, a move from column 0, the undo button with its
	/// arrow, then the final tap.
	/// </summary>
	private void TutorialLesson5()
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);
		if (m_nTutorialStep == 0)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial5/tuto_5_1");
				m_TutoInfoText.text = Localization.Get("tut_5_opening");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 1)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial5/tuto_5_2");
				m_TutoInfoText.text = Localization.Get("tut_5_item_3_1");
				SetTutoObjectDisable();
				pos = m_GameScene.GameMgr.deckSlot[0].transform.localPosition;
				pos.x = pos.x * 100f;
				pos.y = pos.y * 100f - 170f + (GameDataManager.instance.m_nRowTotal[0] - m_GameScene.GameMgr.deckSlot[0].CardCount + 1) * 4f;
				m_TutoTableauObj[0].transform.localPosition = pos;
				m_TutoTableauObj[0].SetActive(true);
				m_GameScene.GameMgr.m_bTouchTableau[0] = false;
				pos.x = pos.x + 15f;
				pos.y = pos.y + 40f;
				m_TutoAutoSearchObj.transform.localPosition = pos;
				m_TutoAutoSearchObj.SetActive(true);
				m_GameScene.GameMgr.m_bTouchStock = true;
				m_GameScene.GameMgr.m_bCardTouch = false;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 2)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial5/tuto_5_3");
				m_TutoInfoText.text = Localization.Get("tut_5_item_3_2");
				SetTutoObjectDisable();
				m_TutoUndoObj.SetActive(true);
				// Puts the arrow at a fixed spot over the undo box, which was just made visible;
				// all columns go back to true while the player uses undo.
				m_TutoAutoSearchObj.transform.localPosition = new Vector2(512f, 100f);
				m_TutoAutoSearchObj.SetActive(true);
				m_GameScene.GameMgr.m_bTouchStock = true;
				for (int i = 0; i < 7; i++) 
				{
					m_GameScene.GameMgr.m_bTouchTableau[i] = true;
				}
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
		else if (m_nTutorialStep == 3)
		{
			if (!m_nTutorialOnce)
			{
				m_nTutorialOnce = true;
				m_fTutoAniTime = 0f;
				GLS.Inst.SoundMgr.PlayTutorialSound("Tutorial5/tuto_5_4");
				m_TutoInfoText.text = Localization.Get("tut_5_fin");
				SetTutoObjectDisable();
				m_TutoTouchNextObj.SetActive(true);
				m_GameScene.GameMgr.m_bCardTouch = true;
			}
			
			m_fTutoAniTime += Time.deltaTime;
		}
	}
}
