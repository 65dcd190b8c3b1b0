/*
 * Shows the end-of-stage result window and records the run's outcome into GameDataManager's
 * per-chapter, per-stage tables. It reports the player's choice back through an int callback.
 * SetClearData grades the run, stores best score, stars, counters and the opened stage, then
 * saves. LoadPopup then builds the window from a prefab, fills the labels from those stored values
 * and decides whether a ranking or card-unlock sub-popup opens first. UpdatePopup drives the timed
 * effects each frame, and m_bResultAniStart pauses the star reveal while a sub-popup is open.
 * Replay ends in the start effect, which sends 0; Next sends 1; Quit sends 2, and DestroyPopup
 * sends 2 only if no code went out yet.
 */
using UnityEngine;

/// <summary>
/// Overrides PopupBase's load, late-load, update and destroy hooks; the visible UI does not live on
/// this component but on a prefab instance that FindGameObjects creates.
/// </summary>
public class GameResultPopup : PopupBase
{
    //==============================
    // *  Variable Declaration
    // ===============================	
	
    private GameScene m_GameScene;

    //-------------------------------
    // *  GameObject Components 
    // ------------------------------
    GameObject m_GUIParent;
    /// <summary>
    /// Root of the cloned prefab; every GameObject and widget field below is a child found under
    /// it, and DestroyPopup destroys it.
    /// </summary>
    GameObject m_GameResultPopup;

    /// <summary>
    /// Main result panel; its Board and Button children slide in from off screen when the popup
    /// loads.
    /// </summary>
    GameObject m_PopupParentObj;
    /// <summary>
    /// Card-unlock sub-popup; it starts inactive at zero scale and is tweened to scale one only
    /// when a new card is granted or queued behind the ranking popup.
    /// </summary>
    GameObject m_PopupCardObj;
    /// <summary>
    /// Ranking sub-popup; InitUIControls activates it only for a new best score within the top 50,
    /// and LoadPopup then tweens it in.
    /// </summary>
    GameObject m_PopupRankObj;

    GameObject m_PopupBoardObj;
    GameObject m_PopupButtonObj;

    GameObject m_ReplayBtnObj;
    GameObject m_NextBtnObj;
    GameObject m_QuitBtnObj;
    /// <summary>
    /// These trigger objects are switched on together with their sub-popups and off again when
    /// those close.
    /// </summary>
    GameObject m_CardTriggerObj;
    GameObject m_RankTriggerObj;

    /// <summary>
    /// The three star "On" objects; the reveal activates star i only when m_nStar is greater than
    /// i.
    /// </summary>
    GameObject[] m_StarObj;

    GameObject m_NewSpriteObj;
    GameObject m_FailSpriteObj;

    public UISprite m_NationImage;
    /// <summary>
    /// Fill sprites for the three mission boxes; the reveal raises their fillAmount toward 1 to
    /// animate a mission completing.
    /// </summary>
    public UISprite m_StageClearSprite;
    public UISprite m_TimeClearSprite;
    public UISprite m_ScoreClearSprite;

    UILabel m_NationText;
    UILabel m_CafeText;

    UILabel m_StageText;

    UILabel m_ScoreText;
    UILabel m_ScoreNumberText;

    UILabel m_TopScoreText;
    UILabel m_TopScoreNumberText;

    UILabel m_PlayTimeText;
    UILabel m_PlayTimeNumberText;

    UILabel m_StageClearText;
    UILabel m_TimeClearText;
    UILabel m_ScoreClearText;

    UILabel m_ReplayText;
    UILabel m_NextText;
    UILabel m_QuitText;

    /// <summary>
    /// Labels on the replay button; m_GoldText shows the gold figure computed in InitUIControls.
    /// </summary>
    UILabel m_CostText;
    UILabel m_GoldText;

    //--------------------
    // 카드 팝업

    GameObject m_CardCloseBtnObj;
    GameObject m_CardApplyBtnObj;

    GameObject m_CardApplyEffectObj;

    public UISprite m_CardImage;
    public UISprite m_ChackImage;

    UILabel m_CardRewardText;
    UILabel m_CardNameText;
    UILabel m_CardStarText;

    UILabel m_CardCloseText;
    UILabel m_CardApplyText;

    //--------------------
    // 랭킹 팝업

    GameObject m_RankCloseBtnObj;
    
    public UISprite m_RankNationImage;

    UILabel m_RankTitleText;
    UILabel m_RankRankText;
    UILabel m_RankText;
    UILabel m_RankScoreText;

    /// <summary>
    /// Label under Button/StartView, the same object the start effect animates; it shows the replay
    /// cost with a leading minus sign.
    /// </summary>
    UILabel m_StartGoldEffectLabel;
    //-------------------------------
    // *  Game Data Variable
    // ------------------------------
    System.Action<int> m_GameResultCallBack;
    /// <summary>
    /// Set by SetClearData; UpdatePopup uses it to choose between the delayed fail sound and the
    /// star reveal.
    /// </summary>
    bool m_bClear;
    bool m_bChangeScore; //베스트 스코어가 갱신되었는지.
    /// <summary>
    /// Copied from the total score after SetClearData has handled failure, so a failed run holds 0
    /// here.
    /// </summary>
    long m_lScore;
    float m_fPlayTime;
    int m_nBestCombo;
    /// <summary>
    /// Star count from 0 to 3 returned by GameClearStar; it gates how far the star reveal goes.
    /// </summary>
    int m_nStar;

    //결과 카드
    int cardStar = 0;

    //-------------------------------
    // *  UI Controls 
    // ------------------------------

    //보낼때 함수 포인타 인자값 int 0,1,2 0=확인,1=다음 2=게임씬 퇴장
    float m_fGameStartTime;
    /// <summary>
    /// Shared timer. On failure it delays the fail sound; on clear it paces the star reveal and is
    /// reset to zero when the second and third stars pop.
    /// </summary>
    float m_fFailSoundTime;
    /// <summary>
    /// m_nNewSpriteOnce steps 0, 1, 2, so the record badge is decided once after 1 s and starts
    /// pulsing once after 2 s of reveal time.
    /// </summary>
    float m_fNewSpriteTime;
    int m_nNewSpriteOnce;
    bool m_bFailSound;
    /// <summary>
    /// Set when a card unlocks while the ranking popup already holds the screen;
    /// OnRankCloseBtnClick then opens the card popup instead of resuming the reveal.
    /// </summary>
    bool m_bOpenCardBack;
    /// <summary>
    /// True while the star reveal and badge timers may advance; false while the card or ranking
    /// popup is open.
    /// </summary>
    bool m_bResultAniStart;
    /// <summary>
    /// Reveal step from 0 to 6. Odd steps mean a star has just popped to scale 3; even steps mean
    /// it has shrunk back to 1.
    /// </summary>
    int m_nEffectCount;

    /// <summary>
    /// State of the check-mark fill that starts when Apply is pressed on the card popup;
    /// m_nCardIndex is the card that Apply selects.
    /// </summary>
    bool m_bCardCheckAniStart;
    float m_fCardCheckTime;
    int m_nCardIndex;

    //GameStart Effect
    UISprite m_GameStartCoffeeBean;
    /// <summary>
    /// Set by SetGameStartEffect. While true, UpdatePopup runs GameStartEffect every frame, and the
    /// Replay, Next and Quit handlers return at once.
    /// </summary>
    bool m_bGameStartFlag;
    float m_FadeOutDeltaTime;
    Color m_CurrColor;
    /// <summary>
    /// Local position saved before the bean rises, so GameStartEffect can put it back when the fade
    /// ends.
    /// </summary>
    Vector3 m_GameStartPos = Vector3.zero;
    //-------------------------------
    // *  Callback Delegate (Function Pointer) for GameResultPopup
    // ------------------------------
    public delegate void GameResultPopupDelegate();

    //=============================
    // *  Loading Method __________
    // ============================
    public override void LoadPopup()
    {
        #region Status init
        // Allocated before FindGameObjects fills the three entries.
        m_StarObj = new GameObject[3];

        m_fGameStartTime = 0.0f;
        m_bFailSound = false;
        m_fFailSoundTime = 0.0f;

        m_bOpenCardBack = false;
        // The reveal starts enabled; InitUIControls clears this if the ranking or card popup is
        // opened first.
        m_bResultAniStart = true;
        #endregion

        #region Find GameObject
        // Must run before anything below, because every later step uses the objects it finds.
        FindGameObjects();
        #endregion

        #region Init GUI
        m_GameResultPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;

        // Zero scale hides the sub-popups until a TweenScale to one opens them.
        m_PopupCardObj.transform.localScale = Vector3.zero;
        m_PopupRankObj.transform.localScale = Vector3.zero;

        // Reads m_lScore, m_fPlayTime, m_bClear and m_bChangeScore, so SetClearData needs to run
        // before LoadPopup for the labels to show this game's values.
        InitUIControls();
        #endregion

        //====================================
        // *   Animation Init

        //등장
        m_fGameStartTime = 0.0f;

        // The ranking popup is active only if InitUIControls opened it; the card popup's tween
        // starts inside InitUIControls itself.
        if(m_PopupRankObj.activeSelf == true)
            TweenScale.Begin(m_PopupRankObj, 0.5f, Vector3.one).method = UITweener.Method.EaseInOut;

        Vector3 startPos = m_PopupBoardObj.transform.localPosition;
        // The board starts two screen heights above its resting place, for example y = 1440 on a
        // 720-high screen, and moves linearly to the origin in 0.5 s.
        startPos.y = Screen.height * 2;
        m_PopupBoardObj.transform.localPosition = startPos;
        TweenPosition.Begin(m_PopupBoardObj, 0.5f, Vector3.zero).method = UITweener.Method.Linear;

        startPos = m_PopupButtonObj.transform.localPosition;
        // The button bar mirrors the board and comes up from two screen heights below.
        startPos.y = -Screen.height * 2;
        m_PopupButtonObj.transform.localPosition = startPos;
        TweenPosition.Begin(m_PopupButtonObj, 0.5f, Vector3.zero).method = UITweener.Method.Linear;
    }

    /// <summary>
    /// Plays the open sound and registers this popup as GameDataManager.basePopup; DestroyPopup
    /// clears that reference again.
    /// </summary>
    public override void LateLoadPopup()
    {
        //==================
        // *  PLAYS SOUND
        // =================	
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);

        //==================
        // *  Now sets static variable for Back action
        // =================	
        GameDataManager.instance.basePopup = this;
    }


    //============
    // * Update
    //============
    public override void UpdatePopup()
    {
        // Drives the automatic balance run: once the popup has been up for a second and loops
        // remain, the popup replays by itself.
        m_fGameStartTime += Time.deltaTime;
        // With a loop count of 3, replays happen at counts 2 and 1; at 0 auto attack is switched
        // off and the count stays at 0.
        if(m_fGameStartTime > 1.0 && GameDataManager.instance.m_nAutoBalanceLoopCount > 0)
        {
            GameDataManager.instance.m_nAutoBalanceLoopCount--;
            // Reaching zero ends the run; otherwise the timer restarts so the next replay waits
            // another second.
            if(GameDataManager.instance.m_nAutoBalanceLoopCount <= 0)
            {
                GameDataManager.instance.autoAttackOnOff = false;
                GameDataManager.instance.m_nAutoBalanceLoopCount = 0;
            }
            else
            {
                m_fGameStartTime = 0.0f;
                OnReplayBtnClick();
            }
        }

        if(m_bResultAniStart == true)
        {
            // This timer advances only while the reveal is enabled, so the badge waits while a
            // sub-popup is open.
            m_fNewSpriteTime += Time.deltaTime;

            //신기록.
            if(m_fNewSpriteTime > 1.0 && m_nNewSpriteOnce == 0)
            {
                // After 1 s the badge is shown only if the best score changed; moving the step to
                // 1 keeps this from running again.
                m_nNewSpriteOnce = 1;

                if(m_bChangeScore == true)
                {
                    m_NewSpriteObj.SetActive(true);
                }
                else
                {
                    m_NewSpriteObj.SetActive(false);
                }
            }
            else if(m_fNewSpriteTime > 2.0 && m_nNewSpriteOnce == 1)
            {
                // From the 2 s mark the badge's Animator is turned off, and a 1 s ping-pong scale
                // tween toward 1.2 keeps it pulsing.
                m_nNewSpriteOnce = 2;
                m_NewSpriteObj.GetComponent<Animator>().enabled = false;
                TweenScale.Begin(m_NewSpriteObj, 1.0f, new Vector3(1.2f, 1.2f, 1.2f)).style = UITweener.Style.PingPong;
            }
        }

        //결과 팝업 사운드
        if(m_bClear == false)
        {
            // On failure this timer runs even when the reveal is paused, so the fail cue is not
            // held back by a sub-popup.
            m_fFailSoundTime += Time.deltaTime;

            // Fires once after 1 s: the fail sound plays and the fail sprite becomes visible.
            if(m_fFailSoundTime > 1.0f && m_bFailSound == false)
            {
                m_bFailSound = true;
                GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.fail);
                m_FailSpriteObj.SetActive(true);
            }
        }
        else
        {
            if(m_bResultAniStart == true)
            {
                // On clear, the reveal is a chain of steps gated by this timer, m_nEffectCount and
                // m_nStar, so it stops after m_nStar stars.
                m_fFailSoundTime += Time.deltaTime;

                //첫 번째 박수.
                if(m_fFailSoundTime > 0.5f && m_nEffectCount == 0 && m_nStar > 0)
                {
                    // The clap clip depends on the final star count: 1 or 2 stars use one clip, 3
                    // stars use another.
                    if(m_nStar <= 2)
                    {
                        GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.result_clap1_2);
                    }
                    else
                    {
                        GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.result_clap3);
                    }

                    m_nEffectCount = 1;

                    // Each star pops from scale 0 to 3 in 0.1 s, and a later step shrinks it back
                    // to 1 in 0.3 s with its star sound.
                    m_StarObj[0].SetActive(true);

                    m_StarObj[0].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
                    TweenScale.Begin(m_StarObj[0], 0.1f, new Vector3(3.0f, 3.0f, 3.0f)).method = UITweener.Method.EaseInOut;
                }
                else if(m_fFailSoundTime > 0.6f && m_nEffectCount == 1 && m_nStar > 0)
                {
                    // Star one settles once the timer passes 0.6, which is 0.1 s after it popped
                    // at 0.5.
                    GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.result_star1);

                    m_nEffectCount = 2;
                    TweenScale.Begin(m_StarObj[0], 0.3f, new Vector3(1.0f, 1.0f, 1.0f)).method = UITweener.Method.EaseInOut;


                }
                //두 번째 박수.
                else if(m_fFailSoundTime > 0.9f && m_nEffectCount == 2 && m_nStar > 1)
                {
                    // The timer restarts at the second pop. For three stars: pop one at 0.5,
                    // settle at 0.6, pop two at 0.9, settle 0.1 s later, pop three 0.4 s after pop
                    // two, settle 0.1 s after that.
                    m_fFailSoundTime = 0.0f;
                    m_nEffectCount = 3;
                    m_StarObj[1].SetActive(true);

                    m_StarObj[1].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
                    TweenScale.Begin(m_StarObj[1], 0.1f, new Vector3(3.0f, 3.0f, 3.0f)).method = UITweener.Method.EaseInOut;
                }
                else if(m_fFailSoundTime > 0.1f && m_nEffectCount == 3 && m_nStar > 1)
                {
                    // Second star settles 0.1 s after its pop; with m_nStar of 2, the reveal ends
                    // at step 4.
                    GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.result_star2);

                    m_nEffectCount = 4;
                    TweenScale.Begin(m_StarObj[1], 0.3f, new Vector3(1.0f, 1.0f, 1.0f)).method = UITweener.Method.EaseInOut;

                }
                //세 번째 박수.
                else if(m_fFailSoundTime > 0.4f && m_nEffectCount == 4 && m_nStar > 2)
                {
                    // The timer restarts again so the third star's settle is measured from its own
                    // pop.
                    m_fFailSoundTime = 0.0f;
                    m_nEffectCount = 5;
                    m_StarObj[2].SetActive(true);

                    m_StarObj[2].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
                    TweenScale.Begin(m_StarObj[2], 0.1f, new Vector3(3.0f, 3.0f, 3.0f)).method = UITweener.Method.EaseInOut;
                }
                else if(m_fFailSoundTime > 0.1f && m_nEffectCount == 5 && m_nStar > 2)
                {
                    // Last step; with three stars, m_nEffectCount ends at 6 and no further branch
                    // matches.
                    GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.result_star3);

                    m_nEffectCount = 6;
                    TweenScale.Begin(m_StarObj[2], 0.3f, new Vector3(1.0f, 1.0f, 1.0f)).method = UITweener.Method.EaseInOut;
                }

                //등장.
                if(m_nEffectCount >= 1 && m_nEffectCount <= 2)
                {
                    // Fill = (t − 0.5) × 3, so t = 0.7 gives 0.6 and the stage box is full near t
                    // = 0.83; values above 1 are pinned back to 1.
                    if(m_StageClearSprite.fillAmount < 1.0f)
                    {
                        m_StageClearSprite.fillAmount = (m_fFailSoundTime - 0.5f) * 3.0f;
                    }
                    else if(m_StageClearSprite.fillAmount > 1.0f)
                    {
                        m_StageClearSprite.fillAmount = 1.0f;
                    }
                }
                else if(m_nEffectCount >= 3 && m_nEffectCount <= 4)
                {
                    //점수/타임 계산.
                    if(GameDataManager.instance._clearStageMission1[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] == true)
                    {
                        // The timer restarted at the second pop, so fill = t × 3 fills in about
                        // 0.33 s. The score box fills if its mission is done, otherwise the time
                        // box if that one is.
                        if(m_ScoreClearSprite.fillAmount < 1.0f)
                        {
                            m_ScoreClearSprite.fillAmount = (m_fFailSoundTime) * 3.0f;
                        }
                        else if(m_ScoreClearSprite.fillAmount > 1.0f)
                        {
                            m_ScoreClearSprite.fillAmount = 1.0f;
                        }
                    }
                    else if(GameDataManager.instance._clearStageMission2[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] == true)
                    {
                        if(m_TimeClearSprite.fillAmount < 1.0f)
                        {
                            m_TimeClearSprite.fillAmount = (m_fFailSoundTime) * 3.0f;
                        }
                        else if(m_TimeClearSprite.fillAmount > 1.0f)
                        {
                            m_TimeClearSprite.fillAmount = 1.0f;
                        }
                    }
                }
                else if(m_nEffectCount >= 5 && m_nEffectCount <= 6)
                {
                    // Steps 5 and 6 fill the time box after the third pop. With all three
                    // missions, score fills during steps 3–4 and time during 5–6; with stage and
                    // time only, time fills during 3–4.
                    if(m_TimeClearSprite.fillAmount < 1.0f)
                    {
                        m_TimeClearSprite.fillAmount = (m_fFailSoundTime) * 3.0f;
                    }
                    else if(m_TimeClearSprite.fillAmount > 1.0f)
                    {
                        m_TimeClearSprite.fillAmount = 1.0f;
                    }
                }
            }

        }

        //결정 카드 연출
        if(m_PopupCardObj.activeSelf == true && m_bCardCheckAniStart == true)
        {
            // After Apply, the check mark fills at 3 per second and is full after about 0.33 s.
            m_fCardCheckTime += Time.deltaTime;

            if(m_ChackImage.fillAmount < 1.0f)
            {
                m_ChackImage.fillAmount = (m_fCardCheckTime) * 3.0f;
            }
            else if(m_ChackImage.fillAmount > 1.0f)
            {
                m_ChackImage.fillAmount = 1.0f;
            }

        }

        //GameStart Effect
        if(m_bGameStartFlag)
        {
            // Runs every frame until GameStartEffect clears the flag and destroys the popup.
            GameStartEffect();
        }

    }

    //============
    // * Destroy
    //============
    public override void DestroyPopup()
    {
        // Sends code 2 only when no handler has fired yet; the button paths and GameStartEffect
        // null the callback after firing, so this does not send a second code after them.
        if(m_GameResultCallBack != null)
        {
            m_GameResultCallBack(2);
            m_GameResultCallBack = null;
        }
        // Destroys the prefab instance that holds all the widgets; the fields above then point at
        // destroyed objects.
        Destroy(m_GameResultPopup);

        //Static Variable Initialize
        GameDataManager.instance.basePopup = null;

    }

    //============
    // * Set Method
    //============
    public void SetDelegate(System.Action<int> dele)
    {
        // Replaces any handler already set.
        this.m_GameResultCallBack = dele;
    }

    public void AddDelegate(System.Action<int> dele)
    {
        // Chains another handler, so every added handler receives the same result code.
        this.m_GameResultCallBack += dele;
    }

    /// <summary>
    /// Records the run before LoadPopup builds the UI. It writes best score, stars, open stage and
    /// counters into GameDataManager's tables, then saves the file.
    /// </summary>
    public void SetClearData(bool stageClear, float playTime, bool ChangeScore, int bestCombo, int comboBonus, int cardBonus)
    {
        int nSelectChapter = GameDataManager.instance.m_nChapterSelect;
        int nSelectStage = GameDataManager.instance.m_nStageSelect;

        // Called while the total score is still intact; besides counting stars it sets the stage's
        // mission flags.
        byte star = GameClearStar(stageClear, playTime);

        //결과 저장
        if(stageClear == true)
        {
            m_bChangeScore = ChangeScore;
        }
        else
        {
            //실패면 스코어가 0.
            GameDataManager.instance.m_lGameTotalScore = 0;
        }

        m_bClear = stageClear;
        m_fPlayTime = playTime;
        // Read after the failure branch, so a failed run stores a score of 0.
        m_lScore = GameDataManager.instance.m_lGameTotalScore;
        m_nStar = star;
        m_nBestCombo = bestCombo;

        // The flag is cleared here and set again only by the best-score comparison below, so it
        // means "this run beat the stored best".
        m_bChangeScore = false;

        //오픈된 스테이지.
        if(stageClear == true && GameDataManager.instance._openStage[GameDataManager.instance.m_nChapterSelect] < GameDataManager.instance.m_nStageSelect)
        {
            // Opens the stage only on a clear and only if it is beyond the chapter's current
            // highest open stage.
            GameDataManager.instance._openStage[GameDataManager.instance.m_nChapterSelect] = GameDataManager.instance.m_nStageSelect;
        }

        //최고 스코어.
        if(GameDataManager.instance.m_lGameTotalScore > GameDataManager.instance._clearStageScore[nSelectChapter][nSelectStage])
        {
            // A strictly higher total replaces the stored best; an equal score leaves the flag
            // false.
            m_bChangeScore = true;
            GameDataManager.instance._clearStageScore[nSelectChapter][nSelectStage] = GameDataManager.instance.m_lGameTotalScore;
        }

        //최고 스타
        if(star > GameDataManager.instance._clearStageStar[nSelectChapter][nSelectStage])
        {
            // Stars stored for the stage only go up; a weaker run leaves the earlier count.
            GameDataManager.instance._clearStageStar[nSelectChapter][nSelectStage] = star;
        }

        //카운트.
        GameDataManager.instance._stagePlayCount[nSelectChapter][nSelectStage]++;

        // Every call adds one play, and exactly one of the win or lose counters goes up.
        if(stageClear == true)  GameDataManager.instance._clearWin[nSelectChapter][nSelectStage]++; else GameDataManager.instance._clearLose[nSelectChapter][nSelectStage]++;//성공 실패 카운트.

        //파일 세이브.
        GameDataManager.instance.FileGameDataSave();

        //챕터클리어.
        if(GameDataManager.instance.m_bChapterComplete == true)
        {
            // The chapter-complete flag can only stay true or become false here; one failed stage
            // turns it off.
            GameDataManager.instance.m_bChapterComplete = stageClear;
        }

        //데이터 테스트인가.
        if(GameDataManager.instance.m_bAutoBalanceTest == true)
        {
            // During automatic balance testing, the run is also added to TestDataManager's
            // statistics.
            TestDataSave(stageClear);
        }
    }

    /// <summary>
    /// Marks the missions met in this run, then counts all three stored mission flags, so stars
    /// include missions met in earlier runs. For example, with time met earlier and a low-score
    /// clear now, flags 0 and 2 are set and the result is 2.
    /// </summary>
    byte GameClearStar(bool stageClear, float playTime)
    {
        byte star = 0;
        int nSelectChapter = GameDataManager.instance.m_nChapterSelect;
        int nSelectStage = GameDataManager.instance.m_nStageSelect;
        long score = GameDataManager.instance.m_lGameTotalScore;

        // A failed run returns 0 and leaves every mission flag unchanged.
        if(stageClear == false)
        {
            return star;
        }

        GameDataManager.instance._clearStageMission0[nSelectChapter][nSelectStage] = true;

        if(score >= GameDataManager.instance.m_lScoreStageClear)
        {
            GameDataManager.instance._clearStageMission1[nSelectChapter][nSelectStage] = true;
        }

        // The time mission allows one extra second: with a 60 s limit, a playtime of 61.0 still
        // counts.
        if(playTime <= GameDataManager.instance.m_fTimeStageClear + 1.0f)
        {
            GameDataManager.instance._clearStageMission2[nSelectChapter][nSelectStage] = true;
        }

        // Mission flags are never cleared here, so the stage keeps stars it earned once.
        if(GameDataManager.instance._clearStageMission0[nSelectChapter][nSelectStage] == true)
        {
            star++;
        }
        if(GameDataManager.instance._clearStageMission1[nSelectChapter][nSelectStage] == true)
        {
            star++;
        }
        if(GameDataManager.instance._clearStageMission2[nSelectChapter][nSelectStage] == true)
        {
            star++;
        }

        return star;
    }

    /// <summary>
    /// Only clears are recorded, and each one goes into per-stage min, max and sum tables for
    /// combo, score and time.
    /// </summary>
    void TestDataSave(bool clear)
    {
        int nSelectChapter = GameDataManager.instance.m_nChapterSelect;
        int nSelectStage = GameDataManager.instance.m_nStageSelect;

        // A zero in a min or max slot counts as unset, so the first recorded run fills both.
        if(clear == true)
        {
            //콤보
            if(TestDataManager.instance._clearStageComboMin[nSelectChapter][nSelectStage] == 0 || TestDataManager.instance._clearStageComboMin[nSelectChapter][nSelectStage] >= m_nBestCombo)
            {
                TestDataManager.instance._clearStageComboMin[nSelectChapter][nSelectStage] = m_nBestCombo;
            }

            if(TestDataManager.instance._clearStageComboMax[nSelectChapter][nSelectStage] == 0 || TestDataManager.instance._clearStageComboMax[nSelectChapter][nSelectStage] <= m_nBestCombo)
            {
                TestDataManager.instance._clearStageComboMax[nSelectChapter][nSelectStage] = m_nBestCombo;
            }

            // The Avg tables only accumulate sums; nothing here divides them by a count.
            TestDataManager.instance._clearStageComboAvg[nSelectChapter][nSelectStage] += m_nBestCombo;

            //스코어
            if(TestDataManager.instance._clearStageScoreMin[nSelectChapter][nSelectStage] == 0 || TestDataManager.instance._clearStageScoreMin[nSelectChapter][nSelectStage] >= m_lScore)
            {
                TestDataManager.instance._clearStageScoreMin[nSelectChapter][nSelectStage] = m_lScore;
            }

            if(TestDataManager.instance._clearStageScoreMax[nSelectChapter][nSelectStage] == 0 || TestDataManager.instance._clearStageScoreMax[nSelectChapter][nSelectStage] <= m_lScore)
            {
                TestDataManager.instance._clearStageScoreMax[nSelectChapter][nSelectStage] = m_lScore;
            }

            TestDataManager.instance._clearStageScoreAvg[nSelectChapter][nSelectStage] += m_lScore;

            //시간
            if(TestDataManager.instance._clearStageTimeMin[nSelectChapter][nSelectStage] == 0f || TestDataManager.instance._clearStageTimeMin[nSelectChapter][nSelectStage] >= m_fPlayTime)
            {
                TestDataManager.instance._clearStageTimeMin[nSelectChapter][nSelectStage] = m_fPlayTime;
            }

            if(TestDataManager.instance._clearStageTimeMax[nSelectChapter][nSelectStage] == 0f || TestDataManager.instance._clearStageTimeMax[nSelectChapter][nSelectStage] <= m_fPlayTime)
            {
                TestDataManager.instance._clearStageTimeMax[nSelectChapter][nSelectStage] = m_fPlayTime;
            }

            TestDataManager.instance._clearStageTimeAvg[nSelectChapter][nSelectStage] += m_fPlayTime;

            // Saved immediately, so each cleared test run lands in TestDataManager's file.
            TestDataManager.instance.FileGameDataSave();
        }
    }
    //==================
    // *    GameStart Effect
    // =================

    //gameStart시 커피빈 위로 올라가는 효과
    void GameStartEffect()
    {
        Vector3 localPos;

        localPos = new Vector3(m_GameStartCoffeeBean.transform.localPosition.x, m_GameStartCoffeeBean.transform.localPosition.y, m_GameStartCoffeeBean.transform.localPosition.z);

        // The bean rises 100 local units per second; at 60 frames per second that is about 1.67
        // units per frame.
        localPos.y = localPos.y + (100.0f * Time.deltaTime);
        m_GameStartCoffeeBean.transform.localPosition = localPos;

        if(m_FadeOutDeltaTime < 1.0)
        {
            m_FadeOutDeltaTime += Time.deltaTime;

            // Progress runs from 0 to 0.2π over one second, so alpha = 1 − sin(progress) falls
            // from 1 to about 0.41 at the end.
            float progress = m_FadeOutDeltaTime / 1.0f * 0.2f * Mathf.PI;    //0.2 invokeRate, PI flickerfrequency

            m_CurrColor.a = 1f - Mathf.Sin(progress);

            m_GameStartCoffeeBean.color = m_CurrColor;
        }
        else
        {
            // After one second the bean is hidden and put back to its saved position with alpha 1,
            // ready for another start.
            m_CurrColor.a = 0.0f;
            m_FadeOutDeltaTime = 0.0f;

            //flag를 false로 해서 affect를 종료, 커피빈 위치를 돌려놓고 alpha를 1로.
            m_bGameStartFlag = false;
            m_GameStartCoffeeBean.transform.localPosition = m_GameStartPos;
            m_CurrColor.a = 1f;
            m_GameStartCoffeeBean.color = m_CurrColor;
            m_GameStartCoffeeBean.gameObject.SetActive(false);

            // Replay reports code 0 only here, after the effect finishes, and then asks the popup
            // manager to destroy this popup.
            if(m_GameResultCallBack != null)
            {
                m_GameResultCallBack(0);
                m_GameResultCallBack = null;
            }
            GLS.Inst.PopupMgr.DestroyPopup(this);
        }
    }
    //gameReady 없이 바로 실행될때를 위해, gamestart 시 게임이 바로 실행되는대신 이펙트를 추가한다.
    public void SetGameStartEffect()
    {
        // Setting the flag first makes UpdatePopup start the rise and blocks further button
        // presses.
        m_bGameStartFlag = true;
        // The bean is the Button/StartView sprite under the main panel, the same object that holds
        // m_StartGoldEffectLabel.
        m_GameStartCoffeeBean = m_PopupParentObj.transform.FindChild("Button/StartView").GetComponent<UISprite>();
        m_GameStartPos = m_GameStartCoffeeBean.transform.localPosition;
        // The current color is kept so that only its alpha changes during the fade and it can be
        // restored.
        m_CurrColor = m_GameStartCoffeeBean.color;
        m_GameStartCoffeeBean.gameObject.SetActive(true);
    }

    //=============================
    // *  GameObject Init
    // ============================
    void FindGameObjects()
    {
        // The clone is parented under the UI manager's object so it draws with the rest of the UI.
        m_GUIParent = GLS.Inst.UIMgrObj;
        // Resources.Load needs this prefab path to exist; if it returns null, the cast gives null
        // and the next line throws.
        m_GameResultPopup = Instantiate(Resources.Load("Prefabs/Popup/GameResultPopup")) as GameObject;
        m_GameResultPopup.transform.parent = m_GUIParent.transform;

        // FindChild paths must match the prefab hierarchy exactly; a missing child makes FindChild
        // return null, and the following .gameObject or GetComponent call throws.
        m_PopupParentObj = m_GameResultPopup.transform.FindChild("Popup").gameObject;
        m_PopupCardObj = m_GameResultPopup.transform.FindChild("CardPopup").gameObject;
        // Both sub-popups and their triggers start inactive; InitUIControls activates them only
        // when a new ranking or card applies.
        m_PopupCardObj.SetActive(false);
        m_CardTriggerObj = m_GameResultPopup.transform.FindChild("CardTrigger").gameObject;
        m_CardTriggerObj.SetActive(false);
        m_PopupRankObj = m_GameResultPopup.transform.FindChild("RankingPopup").gameObject;
        m_PopupRankObj.SetActive(false);
        m_RankTriggerObj = m_GameResultPopup.transform.FindChild("RankingTrigger").gameObject;
        m_RankTriggerObj.SetActive(false);

        m_PopupBoardObj = m_PopupParentObj.transform.FindChild("Board").gameObject;
        m_PopupButtonObj = m_PopupParentObj.transform.FindChild("Button").gameObject;

        m_FailSpriteObj = m_PopupParentObj.transform.FindChild("FailSprite").gameObject;

        m_ReplayBtnObj = m_PopupParentObj.transform.FindChild("Button/ReplaySprite").gameObject;
        m_NextBtnObj = m_PopupParentObj.transform.FindChild("Button/NextSprite").gameObject;
        m_QuitBtnObj = m_PopupParentObj.transform.FindChild("Button/QuitSprite").gameObject;

        // Star order follows the board's 1, 2, 3 children, which is the order the reveal fills
        // them.
        m_StarObj[0] = m_PopupParentObj.transform.FindChild("Board/StarObject/1/On").gameObject;
        m_StarObj[1] = m_PopupParentObj.transform.FindChild("Board/StarObject/2/On").gameObject;
        m_StarObj[2] = m_PopupParentObj.transform.FindChild("Board/StarObject/3/On").gameObject;

        m_NewSpriteObj = m_PopupParentObj.transform.FindChild("Board/ScoreView/NewSprite").gameObject;

        m_NationImage = m_PopupParentObj.transform.FindChild("Board/NationSprite").GetComponent<UISprite>();
        m_StageClearSprite = m_PopupParentObj.transform.FindChild("Board/MissionView/StageClearBoxSprite/On").GetComponent<UISprite>();
        m_TimeClearSprite = m_PopupParentObj.transform.FindChild("Board/MissionView/TimeClearBoxSprite/On").GetComponent<UISprite>();
        m_ScoreClearSprite = m_PopupParentObj.transform.FindChild("Board/MissionView/ScoreClearBoxSprite/On").GetComponent<UISprite>();

        m_NationText = m_PopupParentObj.transform.FindChild("Board/NationLabel").GetComponent<UILabel>();
        m_CafeText = m_PopupParentObj.transform.FindChild("Board/CafeLabel").GetComponent<UILabel>();

        m_StageText = m_PopupParentObj.transform.FindChild("Board/StageLabel").GetComponent<UILabel>();

        m_ScoreText = m_PopupParentObj.transform.FindChild("Board/ScoreView/ScoreLabel").GetComponent<UILabel>();
        m_ScoreNumberText = m_PopupParentObj.transform.FindChild("Board/ScoreView/ScoreNumber").GetComponent<UILabel>();

        m_PlayTimeText = m_PopupParentObj.transform.FindChild("Board/PlayTimeView/PlayTimeLabel").GetComponent<UILabel>();
        m_PlayTimeNumberText = m_PopupParentObj.transform.FindChild("Board/PlayTimeView/PlayTimeNumber").GetComponent<UILabel>();

        m_StageClearText = m_PopupParentObj.transform.FindChild("Board/MissionView/StageClearLabel").GetComponent<UILabel>();
        m_TimeClearText = m_PopupParentObj.transform.FindChild("Board/MissionView/TimeClearLabel").GetComponent<UILabel>();
        m_ScoreClearText = m_PopupParentObj.transform.FindChild("Board/MissionView/ScoreClearLabel").GetComponent<UILabel>();

        m_TopScoreText = m_PopupParentObj.transform.FindChild("Board/TopScoreView/ScoreLabel").GetComponent<UILabel>();
        m_TopScoreNumberText = m_PopupParentObj.transform.FindChild("Board/TopScoreView/ScoreNumberLabel").GetComponent<UILabel>();

        m_ReplayText = m_PopupParentObj.transform.FindChild("Button/ReplaySprite/Label").GetComponent<UILabel>();
        m_NextText = m_PopupParentObj.transform.FindChild("Button/NextSprite/Label").GetComponent<UILabel>();
        m_QuitText = m_PopupParentObj.transform.FindChild("Button/QuitSprite/Label").GetComponent<UILabel>();

        m_CostText = m_PopupParentObj.transform.FindChild("Button/ReplaySprite/CostLabel").GetComponent<UILabel>();
        m_GoldText = m_PopupParentObj.transform.FindChild("Button/ReplaySprite/GoldLabel").GetComponent<UILabel>();

        // Found here because InitUIControls writes the replay cost into it before the start effect
        // ever shows it.
        m_StartGoldEffectLabel = m_PopupParentObj.transform.FindChild("Button/StartView/BeanLabel").GetComponent<UILabel>();

        //카드
        m_CardCloseBtnObj = m_PopupCardObj.transform.FindChild("CloseSprite").gameObject;
        m_CardApplyBtnObj = m_PopupCardObj.transform.FindChild("ApplySprite").gameObject;

        m_CardApplyEffectObj = m_PopupCardObj.transform.FindChild("ApplySprite/Effect").gameObject;

        m_CardImage = m_PopupCardObj.transform.FindChild("CardSprite").GetComponent<UISprite>();
        m_ChackImage = m_PopupCardObj.transform.FindChild("CheckSprite").GetComponent<UISprite>();

        m_CardRewardText = m_PopupCardObj.transform.FindChild("CardLabel").GetComponent<UILabel>();
        m_CardNameText = m_PopupCardObj.transform.FindChild("NameLabel").GetComponent<UILabel>();
        m_CardStarText = m_PopupCardObj.transform.FindChild("StarLabel").GetComponent<UILabel>();

        m_CardCloseText = m_PopupCardObj.transform.FindChild("CloseSprite/Label").GetComponent<UILabel>();
        m_CardApplyText = m_PopupCardObj.transform.FindChild("ApplySprite/Label").GetComponent<UILabel>();

        //랭킹
        m_RankCloseBtnObj = m_PopupRankObj.transform.FindChild("CloseSprite").gameObject;

        m_RankNationImage = m_PopupRankObj.transform.FindChild("NationSprite").GetComponent<UISprite>();

        m_RankTitleText = m_PopupRankObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        m_RankRankText = m_PopupRankObj.transform.FindChild("RankTitleLabel").GetComponent<UILabel>();
        m_RankText = m_PopupRankObj.transform.FindChild("RankLabel").GetComponent<UILabel>();
        m_RankScoreText = m_PopupRankObj.transform.FindChild("ScoreLabel").GetComponent<UILabel>();
    }


    //==================
    // *  UI Init
    // =================	
    void InitUIControls()
    {
        // Both tables are indexed by the selected chapter and have five entries, so the chapter
        // must be between 0 and 4.
        string[] sNation = { "france", "italy", "spain", "us", "japan" };
        string[] sNationImage = { "Board_France_Image", "Board_Italy_Image", "Board_Spain_Image", "Board_America_Image", "Board_Japan_Image" };

        m_NationImage.spriteName = sNationImage[GameDataManager.instance.m_nChapterSelect];
        m_NationImage.MakePixelPerfect();

        m_NationText.text = Localization.Get(sNation[GameDataManager.instance.m_nChapterSelect]);

        // The stage index is shown one-based: stage 0 appears as 1.
        m_StageText.text = Localization.Get("stageUp") + " " + (GameDataManager.instance.m_nStageSelect + 1).ToString();

        m_CafeText.text = Localization.Get("cafe");

        m_ScoreText.text = Localization.Get("gameScore");
        // The "###,##0" format groups thousands and keeps at least one digit: 1234567 becomes
        // 1,234,567, and 0 stays 0.
        m_ScoreNumberText.text = m_lScore.ToString("###,##0");

        m_PlayTimeText.text = Localization.Get("playTime");
        m_PlayTimeNumberText.text = Util.NumberToDate(m_fPlayTime);

        m_StageClearText.text = Localization.Get("stageClear");
        // A met stage mission tints the label with a fixed color; otherwise it is white.
        if(GameDataManager.instance._clearStageMission0[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] == true)
        {
            m_StageClearText.color = new Color(120f / 255f, 230f / 255f, 151f / 255f, 255f / 255f);
        }
        else
        {
            m_StageClearText.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
        }

        //0:StageClear 1:점수 2:타임
        if(GameDataManager.instance._clearStageMission1[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] == true)
        {
            // Keys ending in 1 are used once the mission is met; both variants take the target
            // score as their argument.
            m_ScoreClearText.text = string.Format(Localization.Get("scoreClear1"), GameDataManager.instance.m_lScoreStageClear.ToString("###,##0"));
        }
        else
        {
            m_ScoreClearText.text = string.Format(Localization.Get("scoreClear"), GameDataManager.instance.m_lScoreStageClear.ToString("###,##0"));
        }

        if(GameDataManager.instance._clearStageMission2[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] == true)
        {
            // Target under 60 s shows seconds, e.g. 45 → "45". A whole number of minutes shows
            // minutes, e.g. 120 → "2". Anything else shows both, e.g. 95 → "1" and "35".
            if(GameDataManager.instance.m_fTimeStageClear / 60f < 1.0f)
            {
                m_TimeClearText.text = string.Format(Localization.Get("timeClearSec1"), (GameDataManager.instance.m_fTimeStageClear % 60).ToString("0"));
            }
            else if(GameDataManager.instance.m_fTimeStageClear % 60f < 1.0f)
            {
                m_TimeClearText.text = string.Format(Localization.Get("timeClearMin1"), (((int)GameDataManager.instance.m_fTimeStageClear) / 60).ToString("0"));
            }
            else
            {
                m_TimeClearText.text = string.Format(Localization.Get("timeClear1"), (((int)GameDataManager.instance.m_fTimeStageClear) / 60).ToString("0"),
                        (GameDataManager.instance.m_fTimeStageClear % 60).ToString("0"));
            }
        }
        else
        {
            if(GameDataManager.instance.m_fTimeStageClear / 60f < 1.0f)
            {
                m_TimeClearText.text = string.Format(Localization.Get("timeClearSec"), (GameDataManager.instance.m_fTimeStageClear % 60).ToString("0"));
            }
            else if(GameDataManager.instance.m_fTimeStageClear % 60f < 1.0f)
            {
                m_TimeClearText.text = string.Format(Localization.Get("timeClearMin"), (((int)GameDataManager.instance.m_fTimeStageClear) / 60).ToString("0"));
            }
            else
            {
                m_TimeClearText.text = string.Format(Localization.Get("timeClear"), (((int)GameDataManager.instance.m_fTimeStageClear) / 60).ToString("0"),
                        (GameDataManager.instance.m_fTimeStageClear % 60).ToString("0"));
            }
        }

        m_TopScoreText.text = Localization.Get("bestScore");
        // Already updated by SetClearData, so a new record shows here as the best score.
        m_TopScoreNumberText.text = GameDataManager.instance._clearStageScore[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect].ToString("###,##0");

        m_ReplayText.text = Localization.Get("retry");

        m_CostText.text = Localization.Get("cost");

        m_NextText.text = Localization.Get("next");

        m_QuitText.text = Localization.Get("toMain");


        // The cost starts from GameDataManager.StageGoldMinus before the failure surcharge below.
        int nGold = GameDataManager.instance.StageGoldMinus();

        //이번 스테이지가 기존 스테이지보다 클리어 레벨이 낮으면.
        if(m_bClear == false)
        {
            // After a failure on a stage beyond the highest open one, the cost grows by 10 ×
            // (retries + 1); with 2 retries that is 30 more.
            if(GameDataManager.instance._openStage[GameDataManager.instance.m_nChapterSelect] < GameDataManager.instance.m_nStageSelect)
            {
                nGold += 10 * (GameDataManager.instance.m_nStageRetry + 1);
            }
        }

        m_GoldText.text = nGold.ToString("###,##0");
        // The same figure appears on the replay button and on the start effect's label.
        m_StartGoldEffectLabel.text = "- " + nGold.ToString("###,##0");

        m_FailSpriteObj.SetActive(false);

        //Star를 먼저 끈다.
        for(int i = 0; i < 3; i++)
        {
            // All stars start hidden; the reveal in UpdatePopup activates them one by one.
            m_StarObj[i].SetActive(false);
        }

        //스테이지 클리어면.
        if(m_bClear == true)
        {
            //다시 4성 달성할 경우가 있어서 이렇게 넣음.
            if(GameDataManager.instance._openStage[GameDataManager.instance.m_nChapterSelect] < GameDataManager.instance.m_nChapterInStage[GameDataManager.instance.m_nChapterSelect] - 1)
            {
                // Next is shown only if the chapter's highest open stage is below its last stage
                // index; failure always hides it.
                m_NextBtnObj.SetActive(true);
            }
            else
            {
                m_NextBtnObj.SetActive(false);
            }

            // Replay is available both after a clear and after a failure.
            m_ReplayBtnObj.SetActive(true);
        }
        else
        {
            m_ReplayBtnObj.SetActive(true);
            m_NextBtnObj.SetActive(false);

            // After a failure there is no reveal, so missions met in earlier runs are shown fully
            // filled at once.
            if(GameDataManager.instance._clearStageMission0[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] == true)
            {
                m_StageClearSprite.fillAmount = 1.0f;
            }
            if(GameDataManager.instance._clearStageMission1[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] == true)
            {
                m_ScoreClearSprite.fillAmount = 1.0f;
            }
            if(GameDataManager.instance._clearStageMission2[GameDataManager.instance.m_nChapterSelect][GameDataManager.instance.m_nStageSelect] == true)
            {
                m_TimeClearSprite.fillAmount = 1.0f;
            }
        }

        //// 랭킹.
        if(GameDataManager.instance.m_bNetworkConnect == true &&
            GLS.Inst.IABMgr.isOnline() == true &&
            m_bChangeScore == true && GLS.Inst.ConfigData.Ranking)
        {
            // Runs only with a network connection, an online state, a new best score and ranking
            // enabled in the config.
            GameDataManager.instance.MyRanking();

            int nClearRankIndex = GameDataManager.instance.MyRankIndex();

            // Ranks 1 to 50 open the ranking popup and pause the reveal; the labels below are
            // filled for any rank.
            if(nClearRankIndex <= 50)
            {
                m_bResultAniStart = false;
                m_PopupRankObj.SetActive(true);
                m_RankTriggerObj.SetActive(true);

                GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.ranker_popup);
            }

            m_RankNationImage.spriteName = GameDataManager.instance._country;

            m_RankTitleText.text = Localization.Get("congrats");
            m_RankRankText.text = Localization.Get("rank");
            // Rank 1 shows the localized "vip" text instead of a number.
            if(nClearRankIndex == 1)
            {
                m_RankText.text = Localization.Get("vip");
            }
            else
            {
                m_RankText.text = nClearRankIndex.ToString();
            }
            m_RankScoreText.text = string.Format(Localization.Get("rankScore"), m_lScore.ToString("###,##0"));

            m_CardCloseText.text = Localization.Get("close");
            // onClick is assigned, not added to, so each load replaces any earlier handler on
            // these buttons.
            UIEventListener.Get(m_RankCloseBtnObj).onClick =
                (GameObject sender) =>
                {
                    OnRankCloseBtnClick();
                };
        }
        // The record badge stays hidden until UpdatePopup decides it after one second of reveal
        // time.
        m_NewSpriteObj.SetActive(false);

        //======================================
        // * Add event handler
        //--------------------------------------
        UIEventListener.Get(m_ReplayBtnObj).onClick =
            (GameObject sender) =>
            {
                OnReplayBtnClick();
            };

        // Next and Quit reach the callback through these handlers; Replay goes through the start
        // effect instead.
        UIEventListener.Get(m_NextBtnObj).onClick =
            (GameObject sender) =>
            {
                OnNextBtnClick();
            };

        UIEventListener.Get(m_QuitBtnObj).onClick =
            (GameObject sender) =>
            {
                OnQuitBtnClick();
            };


        //====================
        // *   카드 효과
        // ===================
        string[] sCardNationName = { "FR_0", "IT_0", "SP_0", "US_0", "JP_0" };
        string[] sCardName = { "franceCardName_", "italyCardName_", "spainCardName_", "usCardName_", "japanCardName_" };
        // Star thresholds, one row per chapter and one column per card; the chapter's star total
        // must reach an entry to unlock that card.
        int[,] nCardCondition =
        {
            {0, 24, 72, 120, 160},
            {20, 60, 110, 150, 177},
            {20, 60, 110, 150, 177},
            {20, 60, 110, 150, 177},
            {20, 60, 110, 150, 177}
        };

        //현재 별 상태
        for(int i = 0; i < GameDataManager.CHAPTER_STAGE_MAX; i++)
        {
            // Adds up the stars stored for every stage of the selected chapter, including this
            // run's stored result.
            cardStar += GameDataManager.instance._clearStageStar[GameDataManager.instance.m_nChapterSelect][i];
        }

        // Each card past its threshold and not yet owned is unlocked. Cards unlocked in the same
        // pass overwrite the image, name and index, so the popup shows the last one while all are
        // marked owned.
        for(int i = 0; i < GameDataManager.CARD_COLLECTION_COUNT; i++)
        {
            //BALANCE 
            if(GameDataManager.instance.m_nChapterSelect == 0 && i > 0)
            {
                // Chapter 0 checks only from the second card on, so this loop never unlocks its
                // first card.
                if(cardStar >= nCardCondition[0, i])
                {
                    //카드 획득창. 카드 정보창.
                    if(GameDataManager.instance._openCardCollection[GameDataManager.instance.m_nChapterSelect][i] == false)
                    {
                        // If the reveal is still active, the card popup opens now and pauses the
                        // reveal; if the ranking popup took the screen, the card waits in
                        // m_bOpenCardBack.
                        if(m_bResultAniStart == true)
                        {
                            m_bResultAniStart = false;
                            GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.card_get);
                            m_PopupCardObj.SetActive(true);
                            m_CardTriggerObj.SetActive(true);
                            TweenScale.Begin(m_PopupCardObj, 0.5f, Vector3.one).method = UITweener.Method.EaseInOut;
                        }
                        else
                        {
                            m_bOpenCardBack = true;
                        }

                        //카드 획득.
                        GameDataManager.instance._openCardCollection[GameDataManager.instance.m_nChapterSelect][i] = true;

                        // The sprite name is the chapter's prefix plus the one-based card number,
                        // e.g. the third card adds "3".
                        m_CardImage.spriteName = sCardNationName[GameDataManager.instance.m_nChapterSelect] + (i + 1).ToString();
                        m_CardNameText.text = Localization.Get(sCardName[GameDataManager.instance.m_nChapterSelect] + (i + 1).ToString());
                        // Kept so that Apply can select this card as the current collection card.
                        m_nCardIndex = i;
                        if(i == 1)
                        {
                            // Each newly unlocked card posts its own achievement; card indexes 1
                            // to 4 in chapter 0 map to their own calls.
                            GLS.Inst.GPGSMgr.PostToCard_deck_12Achievements();
                        }
                        if(i == 2)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_13Achievements();
                        }
                        if(i == 3)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_14Achievements();
                        }
                        if(i == 4)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_15Achievements();
                        }
                    }
                }
            }
            // 두 번째 챕터부터
            else if(GameDataManager.instance.m_nChapterSelect >= 1)
            {
                // Chapters 1 and up use their own threshold row and include the first card.
                if(cardStar >= nCardCondition[GameDataManager.instance.m_nChapterSelect, i])
                {
                    //카드 획득창. 카드 정보창.
                    if(GameDataManager.instance._openCardCollection[GameDataManager.instance.m_nChapterSelect][i] == false)
                    {
                        if(m_bResultAniStart == true)
                        {
                            m_bResultAniStart = false;
                            GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.card_get);
                            m_PopupCardObj.SetActive(true);
                            m_CardTriggerObj.SetActive(true);
                            TweenScale.Begin(m_PopupCardObj, 0.5f, Vector3.one).method = UITweener.Method.EaseInOut;
                        }
                        else
                        {
                            m_bOpenCardBack = true;
                        }

                        //카드 획득.
                        GameDataManager.instance._openCardCollection[GameDataManager.instance.m_nChapterSelect][i] = true;

                        m_CardImage.spriteName = sCardNationName[GameDataManager.instance.m_nChapterSelect] + (i + 1).ToString();
                        m_CardNameText.text = Localization.Get(sCardName[GameDataManager.instance.m_nChapterSelect] + (i + 1).ToString());
                        m_nCardIndex = i;
                        if(GameDataManager.instance.m_nChapterSelect == 1 && i == 0)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_21Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 1 && i == 1)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_22Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 1 && i == 2)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_23Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 1 && i == 3)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_24Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 1 && i == 4)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_25Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 2 && i == 0)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_31Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 2 && i == 1)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_32Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 2 && i == 2)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_33Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 2 && i == 3)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_34Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 2 && i == 4)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_35Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 3 && i == 0)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_41Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 3 && i == 1)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_42Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 3 && i == 2)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_43Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 3 && i == 3)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_44Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 3 && i == 4)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_45Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 4 && i == 0)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_51Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 4 && i == 1)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_52Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 4 && i == 2)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_53Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 4 && i == 3)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_54Achievements();
                        }
                        if(GameDataManager.instance.m_nChapterSelect == 4 && i == 4)
                        {
                            GLS.Inst.GPGSMgr.PostToCard_deck_55Achievements();
                        }
                    }
                }
            }

        }

        // Resized after the loop so it matches whichever card sprite was set last.
        m_CardImage.MakePixelPerfect();

        // The check mark stays hidden until Apply starts its fill.
        m_ChackImage.enabled = false;
        m_bCardCheckAniStart = false;
        m_fCardCheckTime = 0.0f;

        // The Apply effect is visible until Apply is pressed and hides it.
        m_CardApplyEffectObj.SetActive(true);

        m_CardRewardText.text = Localization.Get("cardReward");

        // Shows the chapter's stars against its maximum of three per stage; 37 stars in a 20-stage
        // chapter reads "37/60".
        m_CardStarText.text = cardStar.ToString() + "/" + (GameDataManager.instance.m_nChapterInStage[GameDataManager.instance.m_nChapterSelect] * 3).ToString();

        m_CardCloseText.text = Localization.Get("close");
        m_CardApplyText.text = Localization.Get("apply");

        //======================================
        // * Add event handler
        //--------------------------------------
        UIEventListener.Get(m_CardCloseBtnObj).onClick =
            (GameObject sender) =>
            {
                OnCardCloseBtnClick();
            };

        // Apply works once per popup; Close waits for the check fill to finish.
        UIEventListener.Get(m_CardApplyBtnObj).onClick =
            (GameObject sender) =>
            {
                OnCardApplyBtnClick();
            };
    }

    //=============================
    // *  Events
    // ============================
    void OnReplayBtnClick()
    {
        // Ignored while the start effect runs, so the effect cannot be started twice.
        if(m_bGameStartFlag) return;

        GameDataManager.instance.m_fCheckEscTime = 2.0f;
        // The callback is not fired here; GameStartEffect sends 0 and destroys the popup once the
        // one-second fade ends.
        SetGameStartEffect();
    }

    void OnNextBtnClick()
    {
        if(m_bGameStartFlag) return;

        if(m_GameResultCallBack != null)
        {
            // The callback is nulled after sending 1, so if DestroyPopup runs afterwards it sends
            // no 2.
            m_GameResultCallBack(1);
            m_GameResultCallBack = null;
        }
        GLS.Inst.PopupMgr.DestroyPopup(this);
    }

    void OnQuitBtnClick()
    {
        if(m_bGameStartFlag) return;

        // Quit sends 2 itself and nulls the callback, so DestroyPopup does not send it again.
        if(m_GameResultCallBack != null)
        {
            m_GameResultCallBack(2);
            m_GameResultCallBack = null;
        }
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
    }

    void OnCardCloseBtnClick()
    {
        // Close works before Apply is pressed, or more than 1 s after it, which leaves time for
        // the check fill to show.
        if((m_bCardCheckAniStart == true && m_fCardCheckTime > 1.0f) || m_bCardCheckAniStart == false)
        {
            TweenScale.Begin(m_PopupCardObj, 0.5f, Vector3.zero).method = UITweener.Method.EaseInOut;
            m_CardTriggerObj.SetActive(false);

            // Closing the card popup lets the star reveal and badge timers continue.
            m_bResultAniStart = true;
        }
    }

    void OnCardApplyBtnClick()
    {
        // The guard makes Apply act only once per popup even if pressed again.
        if(m_bCardCheckAniStart == false)
        {
            m_CardApplyEffectObj.SetActive(false);
            m_ChackImage.enabled = true;
            m_bCardCheckAniStart = true;
            m_fCardCheckTime = 0.0f;

            GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.card_deck_change);

            // Encodes chapter × 50 + card index, e.g. chapter 2, card 3 gives 103; the file is
            // saved right away.
            GameDataManager.instance._nowCardCollection = GameDataManager.instance.m_nChapterSelect * 50 + m_nCardIndex;

            GameDataManager.instance.FileGameDataSave();
        }
    }

    void OnRankCloseBtnClick()
    {
        // A card queued behind the ranking popup opens now and keeps the reveal paused until its
        // own Close.
        if(m_bOpenCardBack == true)
        {
            m_bResultAniStart = false;
            GLS.Inst.SoundMgr.PlaySound(PlayType.OneShot, GameSceneSound.card_get);
            m_PopupCardObj.SetActive(true);
            m_CardTriggerObj.SetActive(true);
            TweenScale.Begin(m_PopupCardObj, 0.5f, Vector3.one).method = UITweener.Method.EaseInOut;
        }
        else
        {
            // With no queued card, closing the ranking popup resumes the reveal.
            m_bResultAniStart = true;
        }

        // The ranking popup shrinks to zero scale but stays active; its trigger is switched off.
        TweenScale.Begin(m_PopupRankObj, 0.5f, Vector3.zero).method = UITweener.Method.EaseInOut;
        m_RankTriggerObj.SetActive(false);
    }
}
