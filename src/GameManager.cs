/*
 * Runs one round of a card game: Start looks up the stock (dealer), five lock slots and six or
 * seven tableau columns, and StartGame deals a fresh deck into them. GameManagerUpdate works in
 * Time.deltaTime steps and turns a released tap into either a column move (moveDeckFromLock, then
 * the HitDeck animation) or a deal from the stock (moveDelearFromLock). AutoSearchTime and
 * AutoTimeAttack run the same move test, checkDeckFromLock, to show hints and to play
 * automatically. Every move writes its [from, to] pairs into gameTablePosition, which moveCardUndo
 * replays to take the move back, and updates the combo chain and the current recorder entry in
 * StageDataManager. At the end of a round, AvtiveGameResultPopup saves the result. It then either
 * shows the result popup at once or uploads the record and passes control through
 * RecorderCallBack, MyStageCallBack and GoodsCallBack, which show the popup in turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public GameScene m_GameScene;
	/// <summary>
	/// Camera whose ScreenPointToRay turns the released tap position into the ray GameManagerUpdate
	/// casts; FindGameObjects sets it.
	/// </summary>
	Camera m_uiCamera;
	public CardData[] cardItems;
	DataFormCard _cardForm;
	GameObject m_CardDownObj;
	GameObject[] m_LockCardObj;
	GameObject m_DealerObj;
	SpriteRenderer m_BgSprite;
	/// <summary>
	/// The stock: StartGame fills it with CreateDeck, the columns and lock slots are dealt from it,
	/// and moveCardUndo puts dealt cards back on it with FirstPush.
	/// </summary>
	public CardStack dealer;
	public CardStack show;
	/// <summary>
	/// Five lock slots; an empty slot reads -1 through getCardValueToCardText(LockValue()), and
	/// only a non-empty slot takes a card in checkDeckFromLock or moveDelearFromLock.
	/// </summary>
	public CardStack[] lockSlot;
	/// <summary>
	/// Tableau columns, six or seven as LoadCardDeck picks from m_nRowMax; index i matches the
	/// scene object deck_(i+1) that GameManagerUpdate matches by name.
	/// </summary>
	public CardStack[] deckSlot;
	/// <summary>
	/// dealerMove counts stock deals and rowMove successful column moves for the round; StartGame
	/// zeroes both.
	/// </summary>
	public int dealerMove;
	public int rowMove;
	public int gamePokerScore;
	/// <summary>
	/// Length of the running combo chain; -1 means no chain, so the first successful column move
	/// lifts it to 0 and the second to 1, the first value that is shown or recorded.
	/// </summary>
	public int gameTotalCombo;
	/// <summary>
	/// Consecutive failed column taps since the last success; two in a row end the combo chain in
	/// moveDeckFromLock.
	/// </summary>
	public int gameInitCombo;
	public int gameTimeBonus;
	/// <summary>
	/// Score that moveCardUndo takes back; initGameTablePosition zeroes it at the start of every
	/// move.
	/// </summary>
	public int gameUndoScore;
	public bool gameOver;
	/// <summary>
	/// True while a card animation runs in HitDeck or moveDelearFromLock; GameManagerUpdate ignores
	/// taps and AutoTimeAttack waits until it clears.
	/// </summary>
	public bool m_bCardTouch;
	/// <summary>
	/// Armed wild card: the next checkDeckFromLock call on a non-empty column sends the card to a
	/// random slot and clears this flag.
	/// </summary>
	public bool gameItemWildCard;
	/// <summary>
	/// Whether the key item has a target; refreshed every non-tutorial update from isLockSlotAll,
	/// true while any lock slot is empty.
	/// </summary>
	public bool gameItemKey;
	/// <summary>
	/// While true, openLockSlot deals into an empty slot without needing a key card;
	/// openLockSlotItem holds it for 0.5 seconds.
	/// </summary>
	public bool gameItemKeyUse;
	/// <summary>
	/// Set after any move that wrote to gameTablePosition, so there is a record for moveCardUndo to
	/// replay.
	/// </summary>
	public bool gameItemUndo;
	public bool gameItemUndoUse;
	/// <summary>
	/// Holds the tapped column index after moveDeckFromLock and the opened slot index after
	/// openLockSlot, whichever ran last.
	/// </summary>
	public int gameItemKeyIndex;
	/// <summary>
	/// Per-stack tap blocks: a true entry makes GameManagerUpdate ignore taps on the stock or on
	/// that column; TutoEndPlayAgain clears seven column entries.
	/// </summary>
	public bool m_bTouchStock;
	public bool[] m_bTouchTableau;
	/// <summary>
	/// False from StartGame until the end of the next update, so a button release in the frame the
	/// round starts is not taken as a tap.
	/// </summary>
	bool m_bTouchStart;
	/// <summary>
	/// Whether the idle hint has fired; a tap clears it together with autoSearchTime so the hint
	/// timer starts over.
	/// </summary>
	bool m_bAutoSearch;
	bool m_bChangeScore;
	/// <summary>
	/// Clear flag of the finished round, kept for PlayAgain and for the popups the network
	/// callbacks show.
	/// </summary>
	bool m_bStageClear;
	/// <summary>
	/// Tutorial step that last let a column move through; moveDeckFromLock refuses a second move in
	/// the same step.
	/// </summary>
	int tutorialIndex;
	/// <summary>
	/// Poker result of the last move, 0 for none; moveCardUndo uses it to take one count back off
	/// array_poker.
	/// </summary>
	int gameUndoPoker;
	/// <summary>
	/// Combo steps the last move added: 1 after a column move, 0 otherwise; moveCardUndo subtracts
	/// it from gameTotalCombo.
	/// </summary>
	int gameUndoCombo;
	/// <summary>
	/// Next time-bonus threshold: CheckTimeBonus needs every column to have lost 3 × timeBonusLine
	/// cards from its dealt total; StartGame sets it to 1.
	/// </summary>
	int timeBonusLine;
	/// <summary>
	/// Longest combo chain of the round, raised whenever a chain ends and handed to the result
	/// popup.
	/// </summary>
	int gameMaxCombo;
	int autoAttackIndex;
	/// <summary>
	/// Rows of gameTablePosition written by the current move; each move ends by zeroing it, so the
	/// next move's initGameTablePosition clears the record.
	/// </summary>
	int gameTablePositionCount;
	/// <summary>
	/// Time bonus from SetClearData; its formula depends on the stage type and the play time.
	/// </summary>
	public int m_nTimeBonus;
	public int m_nTableauToFoundationCount;
	/// <summary>
	/// Number of idle hints shown, raised by AutoSearchTime.
	/// </summary>
	public int m_nGameAutoCount;
	/// <summary>
	/// Combo bonus of the round: +500 when the chain reaches 5, +1000 at 10 and +1000 for every
	/// move from 15 on.
	/// </summary>
	public int m_nGameComboBonus;
	public int m_nGameCardBonus;
	/// <summary>
	/// Seconds since the last automatic move; AutoTimeAttack acts once it passes 1.
	/// </summary>
	float autoAttackTime;
	/// <summary>
	/// Seconds since the last tap, compared against the hint delay in AutoSearchTime.
	/// </summary>
	float autoSearchTime;
	/// <summary>
	/// Undo record of the last move: 10 rows of [from, to] positions, allocated in StartGame and
	/// reset to NONE by initGameTablePosition.
	/// </summary>
	GLConst.E_TABLE_POSITION[][] gameTablePosition;
	// Use this for initialization

	void Start () {
		transform.localScale = new Vector3 (100, 100, 100);
		// The game type is forced to time-attack before FindGameObjects, which binds the
		// TimeAttack slots only for that type, and before StartGame deals.
		GameDataManager.instance.m_nGameType = GLConst.E_GAME_TYPE.TIME_ATTACK;

		// FindGameObjects must run first, because StartGame deals into the dealer, lockSlot and
		// deckSlot it assigns.
		FindGameObjects ();
		StartGame ();
	}

	/// <summary>
	/// Per-frame step of the round; it is not Unity's Update, so it runs only when called. Within
	/// one call the order is: Escape cooldown, hint and automatic play, tap handling, time bonus,
	/// game-over check, key-item refresh.
	/// </summary>
	public void GameManagerUpdate()
	{
		// m_fCheckEscTime counts down and is clamped at 0, so a negative remainder doesn't carry
		// into the next cooldown.
		if (GameDataManager.instance.m_fCheckEscTime > 0)
		{
			GameDataManager.instance.m_fCheckEscTime -= Time.deltaTime;
		}
		else
		{
			GameDataManager.instance.m_fCheckEscTime = 0f;
		}

		// While the cooldown runs, the whole step is skipped, including the m_bTouchStart update
		// at the end.
		if (GameDataManager.instance.m_fCheckEscTime > 0) {
			return;
		}

		if (GameDataManager.instance.m_nGameType == GLConst.E_GAME_TYPE.TIME_ATTACK) 
		{
			// Tutorials get no idle hint and no automatic play.
			if (!GameDataManager.instance.m_bTutorialStart)
			{
				AutoSearchTime ();
				AutoTimeAttack ();
			}

			// A tap is the release of Fire1, taken only after the first update of the round and
			// while no animation holds m_bCardTouch.
			if (Input.GetButtonUp ("Fire1") && (m_bTouchStart && !m_bCardTouch)) 
			{
				Ray ray = m_uiCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// The ray reaches 3000 units; the parent of the collider that was hit names the
				// stack.
				if (Physics.Raycast (ray, out hit, 3000)) 
				{
					if (hit.collider.gameObject.transform.parent != null) 
					{
						// Any hit on an object with a parent counts as activity: the idle hint and
						// the not-touched time reset even when the stack is blocked or is a lock
						// slot.
						m_bAutoSearch = false;
						autoSearchTime = 0;
						m_GameScene.GameUIMgr.m_fGameNotTouchTime = 0;
						// Taps on lock slots do nothing; only the stock and the columns can be
						// played.
						if (!isLockSlot (hit.collider.gameObject.transform.parent.name)) 
						{
							// The stock starts the deal coroutine; each column name maps to its
							// deckSlot index unless its m_bTouchTableau entry blocks it.
							if (hit.collider.gameObject.transform.parent.name == "dealer" && !m_bTouchStock) 
							{
								StartCoroutine (moveDelearFromLock ());
							} 
							else if (hit.collider.gameObject.transform.parent.name == "deck_1" && !m_bTouchTableau [0])
							{
								moveDeckFromLock (deckSlot [0], 0);
							} 
							else if (hit.collider.gameObject.transform.parent.name == "deck_2" && !m_bTouchTableau [1])
							{
								moveDeckFromLock (deckSlot [1], 1);
							}
							else if (hit.collider.gameObject.transform.parent.name == "deck_3" && !m_bTouchTableau [2])  
							{
								moveDeckFromLock (deckSlot [2], 2);
							}
							else if (hit.collider.gameObject.transform.parent.name == "deck_4" && !m_bTouchTableau [3])
							{
								moveDeckFromLock (deckSlot [3], 3);
							}
							else if (hit.collider.gameObject.transform.parent.name == "deck_5" && !m_bTouchTableau [4])
							{
								moveDeckFromLock (deckSlot [4], 4);
							} 
							else if (hit.collider.gameObject.transform.parent.name == "deck_6" && !m_bTouchTableau [5])
							{
								moveDeckFromLock (deckSlot [5], 5);
							}
							else if (hit.collider.gameObject.transform.parent.name == "deck_7" && !m_bTouchTableau [6])
								moveDeckFromLock (deckSlot [6], 6);
						}
					} 
				}
			}

			// The end-of-step checks are skipped in tutorials, so a tutorial round never times
			// out, wins or loses here.
			if (!GameDataManager.instance.m_bTutorialStart)
			{
				if (GameDataManager.instance.m_nStageType == GLConst.E_STAGE_TYPE.TIME_ATTACK) 
				{
					CheckTimeBonus ();
				}
				CheckGameOver ();
				// gameItemKey tells the UI whether the key item has an empty slot to open.
				gameItemKey = isLockSlotAll ();
			}
		}
		m_bTouchStart = true;
	}

	void CheckTimeBonus()
	{
		// The seventh column is compared only when m_nRowMax is 7; with six, the short-circuit
		// skips deckSlot[6].
		if (deckSlot [0].CardCount <= GameDataManager.instance.m_nRowTotal[0] - (timeBonusLine * 3) && deckSlot [1].CardCount <= GameDataManager.instance.m_nRowTotal[1] - (timeBonusLine * 3) && deckSlot [2].CardCount <= GameDataManager.instance.m_nRowTotal[2] - (timeBonusLine * 3)  &&
			deckSlot [3].CardCount <= GameDataManager.instance.m_nRowTotal[3] - (timeBonusLine * 3) && deckSlot [4].CardCount <= GameDataManager.instance.m_nRowTotal[4] - (timeBonusLine * 3)  && deckSlot [5].CardCount <= GameDataManager.instance.m_nRowTotal[5] - (timeBonusLine * 3)  && (GameDataManager.instance.m_nRowMax == 6 || deckSlot [6].CardCount <= GameDataManager.instance.m_nRowTotal[6] - (timeBonusLine * 3))) 
		{
			// Raising the line pays each threshold once, and at most one per call.
			timeBonusLine++;
			// +15 seconds per line, plus 5 more if any of the four item slots holds PLUS_TIME; the
			// break keeps a second PLUS_TIME from adding again.
			m_GameScene.GameUIMgr.m_fGameTime += 15;

			for (int i = 0; i < 4; i++) 
			{
				if (GameDataManager.instance.m_nItemSlot [i] == GLConst.E_ITEM_TYPE.PLUS_TIME) 
				{
					m_GameScene.GameUIMgr.m_fGameTime += 5;
					break;
				}
			}
			GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.extra_time);
		}
	}

	/// <summary>
	/// Ends the round from at most one branch per state: each branch changes GameState only while
	/// it is GameStart, so the first end condition met wins. The order is time-out, then a win,
	/// then a loss.
	/// </summary>
	void CheckGameOver()
	{
		if (GameDataManager.instance.m_nStageType == GLConst.E_STAGE_TYPE.TIME_ATTACK) 
		{
			// Time-out applies only in time-attack stages and ends the round as a loss.
			if (m_GameScene.GameUIMgr.m_fGameTime <= 0) 
			{
				if (m_GameScene.GameState == GameSceneState.GameStart)
				{
					GLS.Inst.SoundMgr.StopLoopSounds ();
					m_GameScene.GameState = GameSceneState.GameOver;
					GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.out_of_move);
				}
			}
		}

		if (GameDataManager.instance.m_nRowMax == 6) 
		{
			// Win: all six columns are empty; the stock may still hold cards.
			if (!deckSlot [0].HasCards && !deckSlot [1].HasCards && !deckSlot [2].HasCards && !deckSlot [3].HasCards && !deckSlot [4].HasCards && !deckSlot [5].HasCards) 
			{
				if (m_GameScene.GameState == GameSceneState.GameStart)
				{
					GLS.Inst.SoundMgr.StopLoopSounds ();
					m_GameScene.GameState = GameSceneState.GameOverWin;

					if (!GameDataManager.instance.m_bTutorialStart)
					{
						// close_time is stamped in UTC in the same format SetClearData writes.
						StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].close_time = System.DateTime.UtcNow.ToString ("yyyy/MM/dd HH:mm:ss");
					}
					GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.win);
				}
			}

			// Loss: the stock is empty and no column's top card fits any foundation. Both branches
			// wait while a wild card is armed, because that card can still place anywhere.
			if (!dealer.HasCards) {
				if (m_GameScene.GameState == GameSceneState.GameStart && !m_GameScene.GameMgr.gameItemWildCard) 
				{
					if (checkDeckFromLock (deckSlot [0]) == -1
					    && checkDeckFromLock (deckSlot [1]) == -1
					    && checkDeckFromLock (deckSlot [2]) == -1
					    && checkDeckFromLock (deckSlot [3]) == -1
					    && checkDeckFromLock (deckSlot [4]) == -1
					    && checkDeckFromLock (deckSlot [5]) == -1) 
					{
						GLS.Inst.SoundMgr.StopLoopSounds ();
						m_GameScene.GameState = GameSceneState.GameOver;

						if (!GameDataManager.instance.m_bTutorialStart)
						{
							StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].close_time = System.DateTime.UtcNow.ToString ("yyyy/MM/dd HH:mm:ss");
						}
						GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.out_of_move);
					}
				}
			}
		} 
		else if (GameDataManager.instance.m_nRowMax == 7) 
		{
			// Same win and loss rules as the six-column case, with deckSlot[6] included.
			if (!deckSlot [0].HasCards && !deckSlot [1].HasCards && !deckSlot [2].HasCards && !deckSlot [3].HasCards && !deckSlot [4].HasCards && !deckSlot [5].HasCards && !deckSlot [6].HasCards) 
			{
				if (m_GameScene.GameState == GameSceneState.GameStart)
				{
					GLS.Inst.SoundMgr.StopLoopSounds ();
					m_GameScene.GameState = GameSceneState.GameOverWin;

					if (!GameDataManager.instance.m_bTutorialStart)
					{
						StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].close_time = System.DateTime.UtcNow.ToString ("yyyy/MM/dd HH:mm:ss");
					}
					GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.win);
				}
			}

			if (!dealer.HasCards) {
				if (m_GameScene.GameState == GameSceneState.GameStart && !m_GameScene.GameMgr.gameItemWildCard) {
					if (checkDeckFromLock (deckSlot [0]) == -1
					    && checkDeckFromLock (deckSlot [1]) == -1
					    && checkDeckFromLock (deckSlot [2]) == -1
					    && checkDeckFromLock (deckSlot [3]) == -1
					    && checkDeckFromLock (deckSlot [4]) == -1
					    && checkDeckFromLock (deckSlot [5]) == -1 
					    && checkDeckFromLock (deckSlot [6]) == -1) 
					{
						GLS.Inst.SoundMgr.StopLoopSounds ();
						m_GameScene.GameState = GameSceneState.GameOver;

						if (!GameDataManager.instance.m_bTutorialStart)
						{
							StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].close_time = System.DateTime.UtcNow.ToString ("yyyy/MM/dd HH:mm:ss");
						}
						GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.out_of_move);
					}
				}
			}
		}
	}

	/// <summary>
	/// Closes the round: logs the open combo chain and the clear flag in the current recorder entry
	/// and raises progress on a clear. After saving, it either shows the result popup offline or
	/// uploads the entry and lets the callback chain show it.
	/// </summary>
	public void AvtiveGameResultPopup(bool clear)
	{
		// A chain still open at the end is logged the same way moveDeckFromLock and
		// moveDelearFromLock log a chain that breaks.
		if (gameTotalCombo > 0 && !GameDataManager.instance.m_bTutorialStart) 
		{
			Network.Common.Array arr = new Network.Common.Array ();
			arr.type = gameTotalCombo;
			arr.count = 1;
			StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].array_combo.Add (arr);
		}

		if (gameMaxCombo < gameTotalCombo) 
		{
			gameMaxCombo = gameTotalCombo;
		}

		if (!GameDataManager.instance.m_bTutorialStart) 
		{
			if (clear) 
			{
				StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].is_stage_clear = 1;
			} 
			else 
			{
				StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].is_stage_clear = 0;
			}
		}

		m_bStageClear = clear;

		if (m_bStageClear)
		{
			// The result popup raises _openStage only later (SetClearData); raised here, the clear
			// of a chapter's last stage opens the next chapter now.
			GameDataManager.instance._openStage [GameDataManager.instance.m_nChapterSelect] = Mathf.Max (GameDataManager.instance._openStage [GameDataManager.instance.m_nChapterSelect], GameDataManager.instance.m_nStageSelect);
			isCheckChapterOpen ();
		}

		if (!GameDataManager.instance.m_bTutorialStart)
		{
			m_GameScene.GameUIMgr.RecorderSaveData ();
			GameDataManager.instance.FileGameDataSave ();

			// Online needs both the data-manager flag and the purchase manager's isOnline to
			// report a connection.
			if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline ()) 
			{
				if (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder != null) 
				{
					GLS.Inst.LoadingUI.Show (true);
					GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_SET;
					// The popup comes later, from RecorderCallBack, MyStageCallBack or
					// GoodsCallBack, each of which falls back to showing it on failure.
					GLS.Inst.NetworkMgr.Recorder (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex], RecorderCallBack);
				}

				// AdJustTrackEvent runs only on this online path.
				AdJustTrackEvent ();
			}
			else 
			{
				// Offline, a meta entry for RECORDER_SET is queued and the popup is shown at once
				// with the same data the callbacks pass.
				StageDataManager.instance.AddMetaDataSettingTable (Network.Define.RECORDER_SET); //오프라인 메타

				GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
				popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
				popup.SetDelegate (GameResultPopupCallBack);
			}
		}
	}

	/// <summary>
	/// Sets a one-time flag for stage indices 0, 9, 19 and 29 of chapters 0 to 4 and saves the
	/// table; a flag already set is left alone, and the else-if chain changes at most one flag per
	/// call.
	/// </summary>
	void AdJustTrackEvent()
	{
		if (GameDataManager.instance.m_nChapterSelect == 0 && GameDataManager.instance.m_nStageSelect == 0 && !StageDataManager.instance.m_ListAdjustSettingTable.stage1_1) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage1_1 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 0 && GameDataManager.instance.m_nStageSelect == 9 && !StageDataManager.instance.m_ListAdjustSettingTable.stage1_10) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage1_10 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 0 && GameDataManager.instance.m_nStageSelect == 19 && !StageDataManager.instance.m_ListAdjustSettingTable.stage1_20) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage1_20 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 0 && GameDataManager.instance.m_nStageSelect == 29 && !StageDataManager.instance.m_ListAdjustSettingTable.stage1_30) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage1_30 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 1 && GameDataManager.instance.m_nStageSelect == 0 && !StageDataManager.instance.m_ListAdjustSettingTable.stage2_1) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage2_1 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 1 && GameDataManager.instance.m_nStageSelect == 9 && !StageDataManager.instance.m_ListAdjustSettingTable.stage2_10) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage2_10 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 1 && GameDataManager.instance.m_nStageSelect == 19 && !StageDataManager.instance.m_ListAdjustSettingTable.stage2_20) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage2_20 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 1 && GameDataManager.instance.m_nStageSelect == 29 && !StageDataManager.instance.m_ListAdjustSettingTable.stage2_30) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage2_30 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 2 && GameDataManager.instance.m_nStageSelect == 0 && !StageDataManager.instance.m_ListAdjustSettingTable.stage3_1) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage3_1 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 2 && GameDataManager.instance.m_nStageSelect == 9 && !StageDataManager.instance.m_ListAdjustSettingTable.stage3_10) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage3_10 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 2 && GameDataManager.instance.m_nStageSelect == 19 && !StageDataManager.instance.m_ListAdjustSettingTable.stage3_20) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage3_20 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 2 && GameDataManager.instance.m_nStageSelect == 29 && !StageDataManager.instance.m_ListAdjustSettingTable.stage3_30) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage3_30 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 3 && GameDataManager.instance.m_nStageSelect == 0 && !StageDataManager.instance.m_ListAdjustSettingTable.stage4_1) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage4_1 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 3 && GameDataManager.instance.m_nStageSelect == 9 && !StageDataManager.instance.m_ListAdjustSettingTable.stage4_10) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage4_10 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 3 && GameDataManager.instance.m_nStageSelect == 19 && !StageDataManager.instance.m_ListAdjustSettingTable.stage4_20) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage4_20 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 3 && GameDataManager.instance.m_nStageSelect == 29 && !StageDataManager.instance.m_ListAdjustSettingTable.stage4_30) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage4_30 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 4 && GameDataManager.instance.m_nStageSelect == 0 && !StageDataManager.instance.m_ListAdjustSettingTable.stage5_1) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage5_1 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 4 && GameDataManager.instance.m_nStageSelect == 9 && !StageDataManager.instance.m_ListAdjustSettingTable.stage5_10) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage5_10 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 4 && GameDataManager.instance.m_nStageSelect == 19 && !StageDataManager.instance.m_ListAdjustSettingTable.stage5_20) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage5_20 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
		else  if (GameDataManager.instance.m_nChapterSelect == 4 && GameDataManager.instance.m_nStageSelect == 29 && !StageDataManager.instance.m_ListAdjustSettingTable.stage5_30) 
		{
			StageDataManager.instance.m_ListAdjustSettingTable.stage5_30 = true;
			StageDataManager.instance.SaveAdjustSettingTable ();
		} 
	}

	/// <summary>
	/// Stamps close_time as create_time plus the play time and computes m_nTimeBonus. Example: a
	/// time-attack finish at 37.8 seconds gives 100 × 37 = 3700; another stage type with 52 cards,
	/// 2 jokers and 60 seconds gives 200 × 54 − 6000 = 4800, floored at 0.
	/// </summary>
	public void SetClearData(bool stageClear, float playTime)
	{
		int chapterNumber = GameDataManager.instance.m_nChapterSelect;
		int stageNumber = GameDataManager.instance.m_nStageSelect;

		if (!GameDataManager.instance.m_bTutorialStart)
		{
			// create_time must be a string DateTime.Parse accepts; anything else throws here.
			System.DateTime ct = System.DateTime.Parse(StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].create_time);
			// Whole seconds only: the cast drops the fraction of playTime.
			System.TimeSpan span = new System.TimeSpan (0, 0, 0, (int)playTime);
			StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].close_time = ct.Add(span).ToString("yyyy/MM/dd HH:mm:ss");
		}

		if (GameDataManager.instance.m_nStageType == GLConst.E_STAGE_TYPE.TIME_ATTACK) 
		{
			m_nTimeBonus = 100 * (int)playTime;
		}
		else
		{
			m_nTimeBonus = 200 * (GameDataManager.instance.m_nCardTotal + GameDataManager.instance.m_nJokerTotal) - 100 * (int)playTime;
			if (m_nTimeBonus < 0) 
			{
				m_nTimeBonus = 0;
			}
		}
	}

	/// <summary>
	/// Opens chapter c+1 once chapter c's furthest open stage reaches its last index. Example: with
	/// 60 stages in chapter 0, _openStage[0] of 59 opens chapter 1. Chapters 0 to 3 are checked, so
	/// this opens chapters 1 to 4.
	/// </summary>
	void isCheckChapterOpen()
	{
		if (GameDataManager.instance._openStage [0] >= GameDataManager.instance.m_nChapterInStage [0] - 1)
		{
			GameDataManager.instance._openChapter [1] = true;
		}
		if (GameDataManager.instance._openStage [1] >= GameDataManager.instance.m_nChapterInStage [1] - 1)
		{
			GameDataManager.instance._openChapter [2] = true;
		}
		if (GameDataManager.instance._openStage [2] >= GameDataManager.instance.m_nChapterInStage [2] - 1)
		{
			GameDataManager.instance._openChapter [3] = true;
		}
		if (GameDataManager.instance._openStage [3] >= GameDataManager.instance.m_nChapterInStage [3] - 1)
		{
			GameDataManager.instance._openChapter [4] = true;
		}
	}

	/// <summary>
	/// Result popup buttons: 0 replays the stage, 1 goes on to the next stage, 2 leaves to the
	/// chapter scene when m_bChapterComplete is set and to the stage scene otherwise; other values
	/// do nothing.
	/// </summary>
	void GameResultPopupCallBack(int index)
	{
		if (index == 0) 
		{
			PlayAgain ();
		} 
		else if (index == 1) 
		{
			NextGamePlay ();
		} 
		else if (index == 2) 
		{
			if (GameDataManager.instance.m_bChapterComplete) 
			{
				GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.CHAPTER_SCENE;
			} 
			else 
			{
				GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.STAGE_SCENE;
			}
			m_GameScene.SceneChange();
		}
	}

	/// <summary>
	/// Puts the scene back to GameReady and empties the views of the stock, every lock slot and
	/// every column; it deals nothing.
	/// </summary>
	public void InitGameScene()
	{
		m_GameScene.GameState = GameSceneState.GameReady;
		m_GameScene.GameUIMgr.GameUIManagerInit ();

		dealer.GetComponent<CardStackView>().Clear();
		for (int i = 0; i < lockSlot.Length; i++) 
		{
			lockSlot [i].GetComponent<CardStackView>().Clear();
		}

		for (int i = 0; i < deckSlot.Length; i++)
		{
			deckSlot[i].GetComponent<CardStackView>().Clear();
		}
	}

	#region CreateCard

	/// <summary>
	/// Resets the round state and deals a fresh deck. In time-attack: one card to lock slot 0,
	/// m_nRowTotal[r] cards to each column, and one more card to lock slot 1 if OPEN_DECK is
	/// equipped; what stays in the stock becomes m_nStockTotal.
	/// </summary>
	void StartGame()
	{
		if (GameDataManager.instance.m_nGameType == GLConst.E_GAME_TYPE.TIME_ATTACK) 
		{
			GLS.Inst.SoundMgr.StopLoopSounds ();
			int bgmIndex = 0;
			// Four music tracks are chosen by the value from Util.GetRand; any value other than 0,
			// 1 or 2 picks the last one.
			bgmIndex = Util.GetRand (0, 3);
			if (bgmIndex == 0)
			{
				GLS.Inst.SoundMgr.PlayGameSceneSound ("GameSceneBgm/GamePlay_a");
			}
			else if (bgmIndex == 1)
			{
				GLS.Inst.SoundMgr.PlayGameSceneSound ("GameSceneBgm/GamePlay_b");
			}
			else if (bgmIndex == 2)
			{
				GLS.Inst.SoundMgr.PlayGameSceneSound ("GameSceneBgm/GamePlay_c");
			}
			else
			{
				GLS.Inst.SoundMgr.PlayGameSceneSound ("GameSceneBgm/GamePlay_d");
			}

			// Ten rows of [from, to]; a single move writes one row per card it moves, key deals
			// included.
			gameTablePosition = new GLConst.E_TABLE_POSITION[10][];
			for (int i = 0; i < 10; i++)
			{
				gameTablePosition [i] = new GLConst.E_TABLE_POSITION[2];
			}

			GameDataManager.instance.m_fTimeStageClear = 0f;

			// Outside a tutorial the round waits in GameReady behind the start UI; a tutorial
			// starts playing at once.
			if (!GameDataManager.instance.m_bTutorialStart) 
			{
				m_GameScene.GameState = GameSceneState.GameReady;
				m_GameScene.GameUIMgr.SetGameStartActive (true);
			}
			else
			{ 
				m_GameScene.GameState = GameSceneState.GameStart;
			}

			m_GameScene.GameUIMgr.DrawAutoSearch (99);

			dealerMove = 0;
			rowMove = 0;
			m_bAutoSearch = false;
			autoSearchTime = 0f;
			// -1: no combo chain is running yet.
			gameTotalCombo = -1;
			gameInitCombo = 0;
			gameMaxCombo = 0;
			m_nGameComboBonus = 0;
			m_nGameCardBonus = 0;
			m_nTableauToFoundationCount = 0;
			m_GameScene.GameUIMgr.CreateComboEffect (-1);
			// The first time-bonus line lies three cards below each column's dealt total.
			timeBonusLine = 1;
			m_bCardTouch = false;
			// Drops a button release in the same update as the round start.
			m_bTouchStart = false;
			m_bTouchStock = false;
			gameItemWildCard = false;
			gameItemUndo = false;
			gameTablePositionCount = 0;

			gamePokerScore = 0;
			m_GameScene.GameUIMgr.m_fGameTime = 0;
			m_GameScene.GameUIMgr.m_fGameNotTouchTime = 0;
			GameDataManager.instance.m_lGameTotalScore = 0;

			// The deck is created before any Pop, and the lock-slot card, the columns, the extra
			// card and the stock total are taken from it in this order.
			dealer.CreateDeck ();

			// Lock slot 0 gets the first card, so the round starts with one slot open to column
			// moves.
			lockSlot [0].Push (dealer.Pop ());
			for (int r = 0; r < GameDataManager.instance.m_nRowMax; r++) 
			{
				for (int i = 0; i < GameDataManager.instance.m_nRowTotal [r]; i++) {
					HitDealer (deckSlot [r]);
				}

				CardStackView dView = deckSlot [r].GetComponent<CardStackView>();
				// Each column is shifted down one card offset per card it holds. Example: 8 cards
				// with a cardOffset of 0.1 put the column at y = -0.8.
				deckSlot [r].gameObject.transform.localPosition = new Vector2 (deckSlot [r].gameObject.transform.localPosition.x, -(dView.cardOffset * deckSlot [r].CardCount));
			}

			// The break deals the extra card once even if OPEN_DECK fills more than one item slot.
			for (int i = 0; i < 4; i++) 
			{
				if (GameDataManager.instance.m_nItemSlot [i] == GLConst.E_ITEM_TYPE.OPEN_DECK) 
				{
					lockSlot [1].Push (dealer.Pop ());
					break;
				}
			}
			// Stored after every deal; AutoTimeAttack compares the current stock with 70% of this.
			GameDataManager.instance.m_nStockTotal = dealer.CardCount;
			m_GameScene.GameUIMgr.GameUIManagerUpdate ();
		}
		else if (GameDataManager.instance.m_nGameType == GLConst.E_GAME_TYPE.KLONDIKE) 
		{
			//klondike
			dealer.CreateDeck ();

			// Klondike layout: column i gets i+1 cards, 28 in all, and HitDealer toggles every
			// card it deals in this mode.
			HitDealer (deckSlot [0]);

			HitDealer (deckSlot [1]);
			HitDealer (deckSlot [1]);

			HitDealer (deckSlot [2]);
			HitDealer (deckSlot [2]);
			HitDealer (deckSlot [2]);

			HitDealer (deckSlot [3]);
			HitDealer (deckSlot [3]);
			HitDealer (deckSlot [3]);
			HitDealer (deckSlot [3]);

			HitDealer (deckSlot [4]);
			HitDealer (deckSlot [4]);
			HitDealer (deckSlot [4]);
			HitDealer (deckSlot [4]);
			HitDealer (deckSlot [4]);

			HitDealer (deckSlot [5]);
			HitDealer (deckSlot [5]);
			HitDealer (deckSlot [5]);
			HitDealer (deckSlot [5]);
			HitDealer (deckSlot [5]);
			HitDealer (deckSlot [5]);

			HitDealer (deckSlot [6]);
			HitDealer (deckSlot [6]);
			HitDealer (deckSlot [6]);
			HitDealer (deckSlot [6]);
			HitDealer (deckSlot [6]);
			HitDealer (deckSlot [6]);
			HitDealer (deckSlot [6]);
		}
	}

	/// <summary>
	/// Moves the stock's next card onto stack. In time-attack only the first card a column receives
	/// is toggled with Toggle(index, true), the same call HitDeck makes on a column's newly exposed
	/// card; Klondike toggles every card.
	/// </summary>
	void HitDealer(CardStack stack)
	{
		BaseCard card = dealer.Pop ();
		stack.Push (card);

		if (GameDataManager.instance.m_nGameType == GLConst.E_GAME_TYPE.TIME_ATTACK) 
		{
			if (stack.CardCount == 1) 
			{
				CardStackView view = stack.GetComponent<CardStackView> ();
				view.Toggle (card.index, true);
			}
		}
		else if (GameDataManager.instance.m_nGameType == GLConst.E_GAME_TYPE.KLONDIKE) 
		{
			CardStackView view = stack.GetComponent<CardStackView> ();
			view.Toggle (card.index, true);
		}
	}

	/// <summary>
	/// Animates a column's playable card onto a lock slot, then moves it in the data. The flight
	/// lasts 0.3 seconds; Pop and Push run only after that wait, so until then the column still
	/// lists the card and m_bCardTouch keeps input off.
	/// </summary>
	IEnumerator HitDeck(CardStack DeckSlot, CardStack LockSlot)
	{
		// The loop body runs for the first card of GetCards only, the same card Pop takes below.
		foreach (BaseCard topCard in DeckSlot.GetCards()) {
			CardStackView view = DeckSlot.GetComponent<CardStackView> ();
			GameObject obj = view.CardObject (topCard.index);

			float time = 0.3f;
			Vector3 pos = LockSlot.gameObject.transform.position;

			// Sorting order 200 keeps the flying card above the table.
			CardSpriteSortingorder (obj, 200);

			iTween.MoveTo (obj, iTween.Hash("x", pos.x, "y", pos.y ,"z",pos.z, "time", time));
			// The 0.2-second scale-up and 0.1-second scale-down fit inside the 0.3-second flight.
			iTween.ScaleTo (obj, iTween.Hash("x", 2f, "y", 2f ,"z",2f, "time", 0.2f));
			iTween.ScaleTo (obj, iTween.Hash("x", 1f, "y", 1f ,"z",1f, "time", 0.1f, "delay", 0.2f));
			break;
		}
		// Cleared before the wait so undo can't take back a poker count from an earlier move; it
		// is set again below if this move forms a hand.
		gameUndoPoker = 0;
		m_bCardTouch = true;
		yield return new WaitForSeconds (0.3f);
		m_bCardTouch = false;

		BaseCard card = DeckSlot.Pop ();
		LockSlot.Push (card);
		// The column's new first card is toggled on, which exposes it for the next move.
		foreach (BaseCard topCard in DeckSlot.GetCards()) {
			CardStackView view = DeckSlot.GetComponent<CardStackView> ();
			view.Toggle (topCard.index, true);
			break;
		}
		GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.card_move_lock);

		// Hands are judged on all five lock slots after the card lands; chapter 0 neither shows
		// nor records them.
		GLConst.E_POKER_ANSWER result = CardUtility.GetClass().getResultText (lockSlot);

		if (result != GLConst.E_POKER_ANSWER.NO_LIKE && GameDataManager.instance.m_nChapterSelect > 0) 
		{
			gameUndoPoker = (int)result;

			if (!GameDataManager.instance.m_bTutorialStart)
			{
				// array_poker is indexed by result − 1; gameUndoPoker keeps the same result for
				// moveCardUndo.
				StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].array_poker [((int)result) - 1].count += 1;
			}
			m_GameScene.GameUIMgr.CreatePokerEffect (result);
			GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.family);
		}

		// Advances the tutorial script only at the listed steps; each advance clears
		// m_nTutorialOnce.
		if (GameDataManager.instance.m_nTutotialIndex == 0) 
		{
			if (m_GameScene.GameUIMgr.m_nTutorialStep == 5) 
			{
				m_GameScene.GameUIMgr.m_nTutorialStep = 6;
				m_GameScene.GameUIMgr.m_nTutorialOnce = false;
			} 
			else if (m_GameScene.GameUIMgr.m_nTutorialStep == 6) 
			{
				m_GameScene.GameUIMgr.m_nTutorialStep = 7;
				m_GameScene.GameUIMgr.m_nTutorialOnce = false;
			}
			else if (m_GameScene.GameUIMgr.m_nTutorialStep == 8) 
			{
				m_GameScene.GameUIMgr.m_nTutorialStep = 9;
				m_GameScene.GameUIMgr.m_nTutorialOnce = false;
			}
		} 
		else if (GameDataManager.instance.m_nTutotialIndex == 1) 
		{
			if (m_GameScene.GameUIMgr.m_nTutorialStep == 4) 
			{
				m_GameScene.GameUIMgr.m_nTutorialStep = 5;
				m_GameScene.GameUIMgr.m_nTutorialOnce = false;
			} 
			else if (m_GameScene.GameUIMgr.m_nTutorialStep == 7) 
			{
				m_GameScene.GameUIMgr.m_nTutorialStep = 8;
				m_GameScene.GameUIMgr.m_nTutorialOnce = false;
			}
			else if (m_GameScene.GameUIMgr.m_nTutorialStep == 8) 
			{
				m_GameScene.GameUIMgr.m_nTutorialStep = 9;
				m_GameScene.GameUIMgr.m_nTutorialOnce = false;
			}
		}
		else if (GameDataManager.instance.m_nTutotialIndex == 4) 
		{
			if (m_GameScene.GameUIMgr.m_nTutorialStep == 1) 
			{
				m_GameScene.GameUIMgr.m_nTutorialStep = 2;
				m_GameScene.GameUIMgr.m_nTutorialOnce = false;
			}
		}
	}

	/// <summary>
	/// Returns the lock slot (0 to 4) that can take the column's playable card, or -1. First
	/// choice: the first slot whose card differs by 1 or 12 from the column card, neither being a
	/// joker. Next, for a joker, the first non-empty non-joker slot. Last, the first slot showing a
	/// joker. Example: a slot at 13 and a column card at 1 differ by 12 and match.
	/// </summary>
	int checkDeckFromLock(CardStack stack)
	{
		int lockIndex = -1;
		int selectValue= 0;

		int[] lockText = new int[5];
		selectValue = CardUtility.GetClass().getCardValueToCardText(stack.HandValue());
		for (int i = 0; i < 5; i++) 
		{
			lockText [i] = CardUtility.GetClass().getCardValueToCardText(lockSlot[i].LockValue());
		}
		// An empty column (-1) never moves, and it returns before the wild card is touched.
		if (selectValue == -1)
		{
			return -1;
		}
		else 
		{
			if (lockText[0] != -1 && lockText[0] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue != (int)GLConst.E_CARD_TEXT.JOKER) 
			{
				// The ±12 difference links the two ends of the value range, as in the 13 and 1
				// example.
				if(lockText[0]-selectValue == -1 || lockText[0]-selectValue == 1 || lockText[0]-selectValue == -12 || lockText[0]-selectValue == 12)
				{
					lockIndex = 0;
				}
			} 
			if (lockIndex == -1 && lockText [1] != -1 && lockText [1] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue != (int)GLConst.E_CARD_TEXT.JOKER) 
			{
				if(lockText[1]-selectValue == -1 || lockText[1]-selectValue == 1 || lockText[1]-selectValue == -12 || lockText[1]-selectValue == 12)
				{
					lockIndex = 1;
				}
			} 
			if (lockIndex == -1 && lockText [2] != -1 && lockText [2] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue != (int)GLConst.E_CARD_TEXT.JOKER) 
			{
				if(lockText[2]-selectValue == -1 || lockText[2]-selectValue == 1  || lockText[2]-selectValue == -12 || lockText[2]-selectValue == 12)
				{
					lockIndex = 2;
				}
			} 
			if (lockIndex == -1 && lockText [3] != -1 && lockText [3] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue != (int)GLConst.E_CARD_TEXT.JOKER) 
			{
				if(lockText[3]-selectValue == -1 || lockText[3]-selectValue == 1  || lockText[3]-selectValue == -12 || lockText[3]-selectValue == 12)
				{
					lockIndex = 3;
				}
			} 
			if (lockIndex == -1 && lockText [4] != -1 && lockText [4] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue != (int)GLConst.E_CARD_TEXT.JOKER) 
			{
				if(lockText[4]-selectValue == -1 || lockText[4]-selectValue == 1  || lockText[4]-selectValue == -12 || lockText[4]-selectValue == 12)
				{
					lockIndex = 4;
				}
			}

			// Second pass: a joker goes to the first non-empty, non-joker slot.
			if (lockIndex == -1) 
			{
				if (lockText [0] != -1 && lockText [0] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 0;
				} 
				else if (lockText [1] != -1 && lockText [1] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 1;
				} 
				else if (lockText [2] != -1 && lockText [2] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 2;
				} 
				else if (lockText [3] != -1 && lockText [3] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 3;
				} 
				else if (lockText [4] != -1 && lockText [4] != (int)GLConst.E_CARD_TEXT.JOKER && selectValue == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 4;
				}
			}

			// Third pass: a slot showing a joker takes any card.
			if (lockIndex == -1) 
			{
				if (lockText [0] != -1 && lockText [0] == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 0;
				} 
				else if (lockText [1] != -1 && lockText [1] == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 1;
				} 
				else if (lockText [2] != -1 && lockText [2] == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 2;
				} 
				else if (lockText [3] != -1 && lockText [3] == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 3;
				} 
				else if (lockText [4] != -1 && lockText [4] == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					lockIndex = 4;
				}
			}

			// The wild card replaces whatever was found, -1 included, with Util.GetRand(0, filled
			// − 1), where filled counts non-empty slots, then disarms the item and plays its
			// effect. Because this uses the item up, CheckGameOver and AutoSearchTime skip their
			// checks while it is armed.
			if (gameItemWildCard)
			{
				int filledLockCount = 0;
				for (int i = 0; i < 5; i++) 
				{
					if (lockText [i] != -1) 
					{
						filledLockCount++;
					}
				}

				lockIndex = Util.GetRand (0, filledLockCount - 1);

				gameItemWildCard = false;
				m_bTouchStock = false;
				StartCoroutine (m_GameScene.GameUIMgr.WildCardClickEffectPlay ());
				m_GameScene.GameUIMgr.ItemTextUI ();
			}
			return lockIndex;
		}
	}

	/// <summary>
	/// Handles a tap on column index. If checkDeckFromLock finds a slot, it records the move for
	/// undo, runs any key deals, extends the combo chain, shows 100 points on the slot and starts
	/// HitDeck. Otherwise it shakes the column's card and counts a miss toward ending the chain.
	/// </summary>
	void moveDeckFromLock(CardStack stack, int index)
	{
		int moveIndex = -1;
		int delay = 0;

		// m_bItemUse starts false on every tap; openLockSlot sets it when the key item forces an
		// opening.
		m_GameScene.GameUIMgr.m_bItemUse = false;
		m_GameScene.GameMgr.gameItemKeyIndex = index;

		moveIndex = checkDeckFromLock (stack);
		if (moveIndex >= 0) 
		{
			if (GameDataManager.instance.m_bTutorialStart) 
			{
				// In a tutorial a move is allowed once per step, and only after the UI has set
				// m_nTutorialOnce; otherwise the tap is dropped with no record, shake or combo
				// change.
				if (tutorialIndex == m_GameScene.GameUIMgr.m_nTutorialStep || !m_GameScene.GameUIMgr.m_nTutorialOnce) 
				{
					return;
				}
				tutorialIndex = m_GameScene.GameUIMgr.m_nTutorialStep;
			}

			// Clears the undo record only when gameTablePositionCount is 0, which it normally is
			// here because each move ends by zeroing it.
			initGameTablePosition ();

			// If the column's card is a key, openLockSlot first runs for the stock, which deals
			// only if the stock's own card is a key or the key item is active. The call for the
			// column then deals one stock card into the first empty slot. Key-deal rows are
			// written before the column row.
			if (stack.KeyValue ()) 
			{
				openLockSlot (dealer);
			}

			openLockSlot (stack);

			rowMove++;
			// Combo counting: -1 becomes 0 on the first success, so the effect and the bonuses
			// begin with the second success in a row.
			gameTotalCombo++;
			// This move can be undone as one combo step, and the miss count starts over.
			gameUndoCombo = 1;
			gameInitCombo = 0;
			if (gameTotalCombo > 0)
				m_GameScene.GameUIMgr.CreateComboEffect (gameTotalCombo);

			// Example: the chain reaching 5 adds 500 to m_nGameComboBonus, reaching 10 adds 1000,
			// and each move from 15 on adds 1000 more.
			if (gameTotalCombo == 5)
			{
				delay = 500;
				m_GameScene.GameMgr.m_nGameComboBonus += 500;
				GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.combo);
				m_GameScene.GameUIMgr.CreateComboScoreView (500);
			}
			else if (gameTotalCombo == 10) 
			{
				delay = 1000;
				m_GameScene.GameMgr.m_nGameComboBonus += 1000;
				GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.combo);
				m_GameScene.GameUIMgr.CreateComboScoreView (1000);
			}
			else if (gameTotalCombo >= 15)
			{
				delay = 1000;
				m_GameScene.GameMgr.m_nGameComboBonus += 1000;
				GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.combo);
				m_GameScene.GameUIMgr.CreateComboScoreView (1000);
			}
				
			delay += 100;
			// Counts successful column-to-slot moves for the round.
			m_nTableauToFoundationCount++;
			if (GameDataManager.instance.m_nTutotialIndex == 0) 
			{
				if (m_GameScene.GameUIMgr.m_nTutorialStep == 5 || m_GameScene.GameUIMgr.m_nTutorialStep == 6 ||
					m_GameScene.GameUIMgr.m_nTutorialStep == 8) {
					m_GameScene.GameUIMgr.SetTutoObjectDisable ();
				}
			} 
			else if (GameDataManager.instance.m_nTutotialIndex == 1) 
			{
				if (m_GameScene.GameUIMgr.m_nTutorialStep == 4 || m_GameScene.GameUIMgr.m_nTutorialStep == 7 ||
					m_GameScene.GameUIMgr.m_nTutorialStep == 8) {
					m_GameScene.GameUIMgr.SetTutoObjectDisable ();
				}
			}
			else if (GameDataManager.instance.m_nTutotialIndex == 4) 
			{
				if (m_GameScene.GameUIMgr.m_nTutorialStep == 1) {
					m_GameScene.GameUIMgr.SetTutoObjectDisable ();
				}
			}

			// The score view and the animation start now, but the card leaves the column's data
			// only after HitDeck's 0.3-second wait.
			m_GameScene.GameUIMgr.CreateGameScoreView (moveIndex, 100);
			StartCoroutine (HitDeck (stack, lockSlot [moveIndex]));
			GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.deck_card);
			// Row layout: [0] is the source column TABLEAU_1 to TABLEAU_7, [1] the target LOCK_1
			// to LOCK_5, written after any key-deal rows.
			if (index == 0) 
			{
				gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.TABLEAU_1;
			}
			else if (index == 1) 
			{
				gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.TABLEAU_2;
			}
			else if (index == 2) 
			{
				gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.TABLEAU_3;
			}
			else if (index == 3) 
			{
				gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.TABLEAU_4;
			}
			else if (index == 4) 
			{
				gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.TABLEAU_5;
			}
			else if (index == 5) 
			{
				gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.TABLEAU_6;
			}
			else if (index == 6)
			{
				gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.TABLEAU_7;
			}

			if (moveIndex == 0) 
			{
				gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_1;
			}
			else if (moveIndex == 1) 
			{
				gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_2;
			}
			else if (moveIndex == 2) 
			{
				gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_3;
			}
			else if (moveIndex == 3) 
			{
				gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_4;
			}
			else if (moveIndex == 4) 
			{
				gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_5;
			}
			gameTablePositionCount++;
			// Marks that an undo record exists; it stays until the next move clears it.
			m_GameScene.GameMgr.gameItemUndo = true;
			autoAttackIndex = 0;
		} 
		else 
		{
			// The miss shakes only the column's first card, the one that would have moved.
			foreach (BaseCard card in stack.GetCards()) {
				CardStackView view = stack.GetComponent<CardStackView> ();
				GameObject obj = view.CardObject (card.index);
				CardShake shake = obj.GetComponent<CardShake> ();
				shake.ShakeCard ();
				break;
			}

			if (autoAttackIndex > deckSlot.Length - 1) 
			{
				autoAttackIndex = 0;
			}
			else
			{
				autoAttackIndex++;
			}

			// Two misses in a row end the chain: a chain above 0 is logged to array_combo, the
			// maximum is raised, and gameTotalCombo goes back to -1. A single miss leaves the
			// chain running.
			gameInitCombo++;
			if (gameInitCombo >= 2) 
			{
				gameInitCombo = 0;
				if (gameTotalCombo > 0 && !GameDataManager.instance.m_bTutorialStart) 
				{
					Network.Common.Array arr = new Network.Common.Array ();
					arr.type = gameTotalCombo;
					arr.count = 1;
					StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].array_combo.Add (arr);
				}
				if (gameMaxCombo < gameTotalCombo) 
				{
					gameMaxCombo = gameTotalCombo;
				}

				if (gameTotalCombo > 0)
				{
					m_GameScene.GameUIMgr.CreateComboEffect (0);
				}
				else
				{
					m_GameScene.GameUIMgr.CreateComboEffect (-1);
				}
				gameTotalCombo = -1;
			}
			GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.cant_move);
		}
		// Both branches end here, closing the undo record so the next move starts a fresh one.
		gameTablePositionCount = 0;
	}

	/// <summary>
	/// Deals one stock card onto every non-empty lock slot, in slot order, until the stock runs
	/// out, then ends any combo chain. Each deal first lets a key card on the stock open an empty
	/// slot. It then flies the stock's first card for 0.3 seconds, showing its face at 0.1 seconds,
	/// before Pop and Push.
	/// </summary>
	IEnumerator moveDelearFromLock()
	{
		int[] lockText = new int[5];
		// With an empty stock the tap does nothing: no record, combo change or sound.
		if (dealer.CardCount <= 0) 
		{
			yield break;
		}

		int autoIndex = 0;
		// If a column still had a move, the deal goes ahead anyway, with a warning sound and that
		// column's card shaking.
		autoIndex = AutoCardDeckSearch ();
		if (autoIndex != -1) 
		{
			GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.wrong_card_draw);

			foreach (BaseCard card in deckSlot[autoIndex].GetCards()) 
			{
				CardStackView view = deckSlot[autoIndex].GetComponent<CardStackView> ();
				GameObject obj = view.CardObject (card.index);
				CardShake shake = obj.GetComponent<CardShake> ();
				shake.ShakeUpCard ();
				break;
			}
		}

		CardStackView view2;
		dealerMove++;

		// Slots are read once before dealing, so a slot that a key opens during the loop isn't
		// also dealt onto in this pass.
		for (int i = 0; i < 5; i++) 
		{
			lockText [i] = CardUtility.GetClass().getCardValueToCardText(lockSlot[i].LockValue());
		}

		for (int i = 0; i < 5; i++)
		{
			if ((lockText [i] != -1) && dealer.CardCount > 0) 
			{
				GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.deck_card);
				// The first deal clears the undo record; later deals append to it because
				// gameTablePositionCount is no longer 0.
				initGameTablePosition ();
				// May deal a key card from the stock into an empty slot before the regular deal
				// below.
				openLockSlot (dealer);
				// A key as the last stock card has just opened a slot with itself, so nothing is left
				// to deal.
				if (!dealer.HasCards)
				{
					gameUndoPoker = 0;
					break;
				}
				view2 = dealer.gameObject.GetComponent<CardStackView> ();
				// The card animated is GetIndexCards(0), the same card Pop takes after the waits.
				GameObject obj = view2.CardObject (dealer.GetIndexCards(0).index);
				float time = 0.3f;
				Vector3 pos = lockSlot [i].gameObject.transform.position;

				CardSpriteSortingorder (obj, 200);

				iTween.RotateBy (obj, iTween.Hash ("x", 0, "y", 1, "z", 0, "time", 0.3f));
				iTween.MoveTo (obj, iTween.Hash ("x", pos.x, "y", pos.y, "z", pos.z, "time", time, "onstart", "aniStart", "oncomplete", "aniEnd1"));
				iTween.ScaleTo (obj, iTween.Hash ("x", 1.7f, "y", 1.7f, "z", 1.7f, "time", 0.2f));
				iTween.ScaleTo (obj, iTween.Hash ("x", 1f, "y", 1f, "z", 1f, "time", 0.1f, "delay", 0.2f));

				if (GameDataManager.instance.m_nTutotialIndex == 0) 
				{
					if (m_GameScene.GameUIMgr.m_nTutorialStep == 7) 
					{
						m_GameScene.GameUIMgr.SetTutoObjectDisable ();
						m_GameScene.GameMgr.m_bTouchStock = true;
					}
				}

				// Input stays blocked across both waits; the card's face is shown after the first
				// 0.1 seconds.
				m_bCardTouch = true;
				yield return new WaitForSeconds (0.1f);

				view2.faceUp = true;
				CardModel model = obj.GetComponent<CardModel> ();
				model.ToggleFace (true);

				yield return new WaitForSeconds (0.2f);

				m_bCardTouch = false;
				view2.faceUp = false;

				// Each deal writes its own DEALER→LOCK row, which moveCardUndo replays from the
				// end of the table backwards.
				gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.DEALER;

				if (i == 0) 
				{
					gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_1;
				}
				else if (i == 1) 
				{
					gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_2;
				}
				else if (i == 2) 
				{
					gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_3;
				}
				else if (i == 3) 
				{
					gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_4;
				}
				else if (i == 4) 
				{
					gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_5;
				}
				gameTablePositionCount++;

				// A deal counts no hand unless the check after the loop finds one.
				gameUndoPoker = 0;
				m_GameScene.GameMgr.gameItemUndo = true;

				// The data move comes after the animation, so during the waits the card is still
				// the stock's first card.
				BaseCard card = dealer.Pop ();
				lockSlot [i].Push (card);
				view2 = lockSlot[i].gameObject.GetComponent<CardStackView> ();
				CardFlipper flipper = view2.CardObject (card.index).GetComponent<CardFlipper>();
				CardModel model2 = view2.CardObject (card.index).GetComponent<CardModel>();
				model2.ToggleFace (true);

				if (GameDataManager.instance.m_nTutotialIndex == 0) 
				{
					if (m_GameScene.GameUIMgr.m_nTutorialStep == 7) 
					{
						m_GameScene.GameUIMgr.m_nTutorialStep = 8;
						m_GameScene.GameUIMgr.m_nTutorialOnce = false;
					}
				}
			}
		}

		// The hand check runs once, on the five slots as they stand after every deal.
		GLConst.E_POKER_ANSWER result = CardUtility.GetClass().getResultText (lockSlot);
		if (result != GLConst.E_POKER_ANSWER.NO_LIKE && GameDataManager.instance.m_nChapterSelect > 0) 
		{
			gameUndoPoker = (int)result;
			if (!GameDataManager.instance.m_bTutorialStart)
			{
				StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].array_poker [((int)result) - 1].count += 1;
			}
			m_GameScene.GameUIMgr.CreatePokerEffect (result);
			GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.family);
		}

		// Past the empty-stock check, a deal ends the combo chain: a chain above 0 is logged, the
		// maximum raised, and the count reset to -1.
		if (gameTotalCombo > 0 && !GameDataManager.instance.m_bTutorialStart) 
		{
			Network.Common.Array arr = new Network.Common.Array ();
			arr.type = gameTotalCombo;
			arr.count = 1;
			StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].array_combo.Add (arr);
		}
		if (gameMaxCombo < gameTotalCombo) 
		{
			gameMaxCombo = gameTotalCombo;
		}

		if (gameTotalCombo > 0)
		{
			m_GameScene.GameUIMgr.CreateComboEffect (0);
		}
		else
		{
			m_GameScene.GameUIMgr.CreateComboEffect (-1);
		}
		gameTotalCombo = -1;
		// Closes the undo record for this deal.
		gameTablePositionCount = 0;
	}

	/// <summary>
	/// Deals the stock's first card into the first empty lock slot when stack.KeyValue() is true or
	/// the key item is active. At most one slot opens per call, and none when the stock or every
	/// slot is full or empty as the case may be: an empty stock or no empty slot means no deal. The
	/// deal is written to the undo record and gameItemKeyIndex set to the slot.
	/// </summary>
	void openLockSlot(CardStack stack)
	{
		bool keyOpen = false;
		int[] lockText = new int[5];
		for (int i = 0; i < 5; i++) 
		{
			lockText [i] = CardUtility.GetClass().getCardValueToCardText(lockSlot[i].LockValue());
		}

		// m_bItemUse tells the UI whether this opening came from the key item.
		if (!gameItemKeyUse) 
		{
			keyOpen = stack.KeyValue();
			m_GameScene.GameUIMgr.m_bItemUse = false;
		} 
		else
		{
			keyOpen = true;
			m_GameScene.GameUIMgr.m_bItemUse = true;
		}

		if (keyOpen)
		{
			for (int i = 0; i < 5; i++) 
			{
				// Scans slots from 0, so the lowest-numbered empty slot is the one opened.
				if ((lockText [i] == -1) && dealer.CardCount > 0) 
				{
					gameTablePosition[gameTablePositionCount][0] = GLConst.E_TABLE_POSITION.DEALER;

					if (i == 0) 
					{
						gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_1;
					}
					else if (i == 1) 
					{
						gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_2;
					}
					else if (i == 2) 
					{
						gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_3;
					}
					else if (i == 3) 
					{
						gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_4;
					}
					else if (i == 4) 
					{
						gameTablePosition[gameTablePositionCount][1] = GLConst.E_TABLE_POSITION.LOCK_5;
					}
					gameTablePositionCount++;

					gameItemUndo = true;
					BaseCard card = dealer.Pop ();
					lockSlot[i].Push (card);
					CardStackView view = lockSlot[i].gameObject.GetComponent<CardStackView> ();
					CardFlipper flipper = view.CardObject (card.index).GetComponent<CardFlipper>();
					CardModel model = view.CardObject (card.index).GetComponent<CardModel>();
					// Both branches flip the card the same way whatever its cardIndex.
					if (model.cardIndex < 54) 
					{
						flipper.FlipCard (model.cardIndex);
					} 
					else
					{
						flipper.FlipCard (model.cardIndex);
					}
					gameItemKeyIndex = i;
					GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.close_slot);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Undoes the last recorded move: takes back score, one combo step and the poker count, then
	/// replays gameTablePosition. Column rows are handled in forward order and stock rows in
	/// reverse (row 9 − i), each card flying back for 0.2 seconds. Example: a key deal in row 0 and
	/// a column move in row 1 are undone column first (i = 1), then the deal (i = 9).
	/// </summary>
	public IEnumerator moveCardUndo()
	{
		int lockIndex = -1;
		int tableauIndex = -1;

		int sortingOrder = 0;
		GameObject gameObj = null;
		CardStackView view;
		CardFlipper flipper;
		CardModel model;
		SpriteRenderer sprite;
		float posY = 0;

		//setting undo score
		GameDataManager.instance.m_lGameTotalScore -= gameUndoScore;

		// gameUndoCombo is 1 after a column move and 0 after a deal, so undoing a deal leaves the
		// chain count as it is.
		gameTotalCombo -= gameUndoCombo;
		m_GameScene.GameUIMgr.CreateComboEffect (gameTotalCombo);

		// One count comes off the tally of the recorded hand, outside tutorials.
		if (gameUndoPoker > 0 && !GameDataManager.instance.m_bTutorialStart)
		{
			StageDataManager.instance.m_ListStageRecorderSettingTable.recorder [m_GameScene.GameUIMgr.m_nRecordIndex].array_poker [gameUndoPoker-1].count -= 1;
		}

		//setting rear position card move
		for (int i = 0; i < 10; i++) 
		{
			if (gameTablePosition [i] [0] != GLConst.E_TABLE_POSITION.NONE) 
			{
				if (gameTablePosition [i] [0] >= GLConst.E_TABLE_POSITION.TABLEAU_1 && gameTablePosition [i] [0] <= GLConst.E_TABLE_POSITION.TABLEAU_7) 
				{
					// The subtractions rely on TABLEAU_1..TABLEAU_7 and LOCK_1..LOCK_5 being
					// contiguous in the enum to give 0-based indexes.
					tableauIndex = gameTablePosition [i] [0] - GLConst.E_TABLE_POSITION.TABLEAU_1;
					if (gameTablePosition [i] [1] >= GLConst.E_TABLE_POSITION.LOCK_1 && gameTablePosition [i] [1] <= GLConst.E_TABLE_POSITION.LOCK_5) 
					{
						lockIndex = gameTablePosition [i] [1] - GLConst.E_TABLE_POSITION.LOCK_1;

						view = lockSlot[lockIndex].gameObject.GetComponent<CardStackView> ();
						// The card taken back is the slot's last card, which LastPop then removes;
						// for an empty slot index 0 is asked for instead.
						if (lockSlot [lockIndex].CardCount > 0) 
						{
							gameObj = view.CardObject (lockSlot [lockIndex].GetIndexCards (lockSlot [lockIndex].CardCount - 1).index);
						} 
						else 
						{
							gameObj = view.CardObject (lockSlot [lockIndex].GetIndexCards (0).index);
						}
						float time = 0.2f;
						Vector3 pos = deckSlot [tableauIndex].gameObject.transform.position;

						CardSpriteSortingorder (gameObj, 200);

						iTween.MoveTo (gameObj, iTween.Hash ("x", pos.x, "y", pos.y, "z", pos.z, "time", time, "onstart", "aniStart", "oncomplete", "aniEnd1"));

						// The data move waits for the 0.2-second flight, like the forward moves.
						yield return new WaitForSeconds (0.2f);

						// FirstPush puts the card back in front of the column's cards, where the
						// playable card sits; an empty column uses Push.
						if (deckSlot [tableauIndex].CardCount > 0) 
						{
							deckSlot [tableauIndex].FirstPush (lockSlot [lockIndex].LastPop ());
						} 
						else 
						{
							deckSlot [tableauIndex].Push (lockSlot [lockIndex].LastPop ());
						}

						view = deckSlot [tableauIndex].gameObject.GetComponent<CardStackView> ();
						// The card that had become playable is toggled off and its height and
						// sorting order copied, so the restored card sits 0.04 lower and one order
						// above it.
						if (deckSlot [tableauIndex].CardCount > 1) 
						{
							gameObj = view.CardObject (deckSlot [tableauIndex].GetIndexCards (1).index);
							sprite = gameObj.GetComponent<SpriteRenderer> ();
							posY = gameObj.transform.localPosition.y;
							sortingOrder = sprite.sortingOrder;
							view.Toggle (deckSlot [tableauIndex].GetIndexCards (1).index, false);
						}
						gameObj = view.CardObject (deckSlot [tableauIndex].GetIndexCards (0).index);
						gameObj.transform.localPosition = new Vector3 (gameObj.transform.localPosition.x, posY - 0.04f, gameObj.transform.localPosition.z);
						// posY and sortingOrder start at 0; restoring onto an otherwise empty
						// column before any copy gives y = -0.04 and order 163.
						if (sortingOrder == 0) 
						{
							CardSpriteSortingorder (gameObj, 163);
						} 
						else 
						{
							CardSpriteSortingorder (gameObj, sortingOrder + 1);
						}
						view.Toggle (deckSlot [tableauIndex].GetIndexCards (0).index, true);
					}
				}
			}

			// Stock rows are read from the end of the table backwards, so the last deal goes back
			// on the stock first and the stock's order is rebuilt.
			if (gameTablePosition [9 - i] [0] != GLConst.E_TABLE_POSITION.NONE) 
			{
				if (gameTablePosition [9 - i] [0] == GLConst.E_TABLE_POSITION.DEALER) 
				{
					lockIndex = gameTablePosition [9 - i] [1] - GLConst.E_TABLE_POSITION.LOCK_1;

					view = lockSlot[lockIndex].gameObject.GetComponent<CardStackView> ();
					if (lockSlot [lockIndex].CardCount > 0) 
					{
						gameObj = view.CardObject (lockSlot [lockIndex].GetIndexCards (lockSlot [lockIndex].CardCount - 1).index);
					} 
					else 
					{
						gameObj = view.CardObject (lockSlot [lockIndex].GetIndexCards (0).index);
					}
					float time = 0.2f;
					Vector3 pos = dealer.gameObject.transform.position;

					CardSpriteSortingorder (gameObj, 200);

					iTween.MoveTo (gameObj, iTween.Hash ("x", pos.x, "y", pos.y, "z", pos.z, "time", time, "onstart", "aniStart", "oncomplete", "aniEnd1"));

					yield return new WaitForSeconds (0.2f);

					// FirstPush returns the card to the front of the stock, where the next deal
					// takes it from.
					dealer.FirstPush (lockSlot [lockIndex].LastPop ());
					view = dealer.gameObject.GetComponent<CardStackView> ();
					if (dealer.CardCount > 1) 
					{
						gameObj = view.CardObject (dealer.GetIndexCards (1).index);
						sprite = gameObj.GetComponent<SpriteRenderer> ();
						sortingOrder = sprite.sortingOrder;
					}

					gameObj = view.CardObject (dealer.GetIndexCards (0).index);

					// One order above the stock card now beneath it, or 151 when there is none.
					if (sortingOrder == 0) 
					{
						CardSpriteSortingorder (gameObj, 151);
					} 
					else 
					{
						CardSpriteSortingorder (gameObj, sortingOrder + 1);
					}
				}
			}
		}
		// After a 0.5-second pause the undo item is released and its text refreshed.
		yield return new WaitForSeconds (0.5f);
		gameItemUndoUse = false;
		m_GameScene.GameUIMgr.ItemTextUI ();

		if (GameDataManager.instance.m_nTutotialIndex == 4) 
		{
			if (m_GameScene.GameUIMgr.m_nTutorialStep == 2) {
				m_GameScene.GameUIMgr.m_nTutorialStep = 3;
				m_GameScene.GameUIMgr.m_nTutorialOnce = false;
			}
		} 
	}

	/// <summary>
	/// True for the five lock slot object names, whose taps GameManagerUpdate ignores.
	/// </summary>
	bool isLockSlot(string name)
	{
		if (name == "lock_1" || name == "lock_2" || name == "lock_3" || name == "lock_4" || name == "lock_5") {
			return true;
		}

		return false;
	}

	/// <summary>
	/// True as soon as any lock slot is empty, false when all five show a card.
	/// </summary>
	public bool isLockSlotAll()
	{
		for (int i = 0; i < 5; i++) 
		{
			if(CardUtility.GetClass().getCardValueToCardText(lockSlot[i].LockValue()) == -1) 
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Key item: forces openLockSlot to deal into the first empty slot whether or not a key card is
	/// in play, as one undoable move.
	/// </summary>
	public IEnumerator openLockSlotItem()
	{
		gameItemKeyUse = true;
		initGameTablePosition ();
		openLockSlot (dealer);

		// The flag stays on for 0.5 seconds, and gameTablePositionCount is zeroed only afterwards,
		// which closes the record.
		yield return new WaitForSeconds (0.5f);
		gameItemKeyUse = false;
		m_GameScene.GameUIMgr.ItemTextUI ();
		gameTablePositionCount = 0;
	}

	/// <summary>
	/// Prepares the undo record for a new move: the per-move score and combo amounts go to 0 every
	/// time, while the [from, to] rows are reset only when the current move has written none yet.
	/// </summary>
	void initGameTablePosition()
	{
		gameUndoCombo = 0;
		gameUndoScore = 0;

		if (gameTablePositionCount == 0) 
		{
			for (int i = 0; i < 10; i++) 
			{
				for (int j = 0; j < 2; j++) 
				{
					gameTablePosition [i] [j] = GLConst.E_TABLE_POSITION.NONE;
				}
			}
		}
	}

	/// <summary>
	/// Moves the last card of DeckSlot onto LockSlot after a 0.1-second flight and toggles
	/// DeckSlot's new last card on. With move set, the target height is (LockSlot.CardCount + 2) ×
	/// -0.2, for example -1.0 for three cards.
	/// </summary>
	IEnumerator HitShow(CardStack DeckSlot, CardStack LockSlot, bool move)
	{
		CardStackView view = DeckSlot.GetComponent<CardStackView> ();
		GameObject obj = view.CardObject (DeckSlot.GetIndexCards (DeckSlot.CardCount-1).index);
		float time = 0.1f;
		Vector3 pos = LockSlot.gameObject.transform.position;
		if (move) 
		{
			pos.y =  (LockSlot.CardCount + 2) * -0.2f;
		}

		CardSpriteSortingorder (obj, 200);

		iTween.MoveTo (obj, iTween.Hash("x", pos.x, "y", pos.y ,"z",pos.z, "time", time, "onstart", "aniStart", "oncomplete", "aniEnd1"));

		yield return new WaitForSeconds (0.1f);

		// Unlike HitDeck, this takes from the end of the list with LastPop.
		BaseCard card = DeckSlot.LastPop ();
		LockSlot.Push (card);
		if (DeckSlot.CardCount > 0) 
		{
			view = DeckSlot.GetComponent<CardStackView> ();
			view.Toggle (DeckSlot.GetIndexCards (DeckSlot.CardCount - 1).index, true);
		}
	}

	/// <summary>
	/// Copies the stock, in its current order, into CardDataManager._dealer and writes the
	/// card-setting file.
	/// </summary>
	void CardSettingSave()
	{
		CardDataManager.instance._dealer.Clear ();
		foreach (BaseCard card in dealer.GetCards ()) 
		{
			CardDataManager.instance._dealer.Add (card);
		}
		DataManager.GetClass().WriteCardSettingDataFile ();
	}

	/// <summary>
	/// Empties the stock's view and the shared list, reads card-setting file 0 into the list, then
	/// pushes those cards onto the stock in list order.
	/// </summary>
	void CardSettingRead()
	{
		dealer.GetComponent<CardStackView> ().Clear ();
		CardDataManager.instance._dealer.Clear ();
		DataManager.GetClass().ReadCardSettingDataFile (0);
		foreach (BaseCard card in CardDataManager.instance._dealer) 
		{
			dealer.Push (card);
		}
	}

	/// <summary>
	/// Sets the draw order of a card and its parts: body, key and number at order, the two symbols
	/// one above, so the symbols draw over the body. The card needs children named symbol_1,
	/// symbol_2, key and number, or FindChild yields null and the .gameObject access throws.
	/// </summary>
	void CardSpriteSortingorder(GameObject obj,int order)
	{
		GameObject num1Obj = obj.transform.FindChild ("symbol_1").gameObject;
		GameObject num2Obj = obj.transform.FindChild ("symbol_2").gameObject;
		GameObject keyObj = obj.transform.FindChild ("key").gameObject;
		GameObject numberObj = obj.transform.FindChild ("number").gameObject;

		SpriteRenderer cardSprite = obj.GetComponent<SpriteRenderer> ();
		SpriteRenderer num1Sprite = num1Obj.GetComponent<SpriteRenderer> ();
		SpriteRenderer num2Sprite = num2Obj.GetComponent<SpriteRenderer> ();
		SpriteRenderer keySprite = keyObj.GetComponent<SpriteRenderer> ();
		SpriteRenderer numberSprite = numberObj.GetComponent<SpriteRenderer> ();

		cardSprite.sortingOrder = order;
		num1Sprite.sortingOrder = order + 1;
		num2Sprite.sortingOrder = order + 1;
		keySprite.sortingOrder = order;
		numberSprite.sortingOrder = order;
	}

	/// <summary>
	/// Looks up the camera and, for time-attack, the stock, five lock slots and columns under the
	/// TimeAttack object; for other game types only the camera and m_DealerObj are set here.
	/// </summary>
	void FindGameObjects()
	{
		m_uiCamera = GLS.Inst.UICamObj.GetComponent<Camera>();

		// m_DealerObj is looked up for every game type, so TimeAttack/Up/dealer has to exist in
		// the scene whatever the type.
		m_DealerObj = gameObject.transform.FindChild ("TimeAttack/Up/dealer").gameObject;

		if (GameDataManager.instance.m_nGameType == GLConst.E_GAME_TYPE.TIME_ATTACK) 
		{
			lockSlot = new CardStack[5];
			gameObject.transform.FindChild ("TimeAttack").gameObject.SetActive (true);
			dealer = gameObject.transform.FindChild ("TimeAttack/Up/dealer").GetComponent<CardStack> ();
			lockSlot [0] = gameObject.transform.FindChild ("TimeAttack/Up/lock_1").GetComponent<CardStack> ();
			lockSlot [1] = gameObject.transform.FindChild ("TimeAttack/Up/lock_2").GetComponent<CardStack> ();
			lockSlot [2] = gameObject.transform.FindChild ("TimeAttack/Up/lock_3").GetComponent<CardStack> ();
			lockSlot [3] = gameObject.transform.FindChild ("TimeAttack/Up/lock_4").GetComponent<CardStack> ();
			lockSlot [4] = gameObject.transform.FindChild ("TimeAttack/Up/lock_5").GetComponent<CardStack> ();
			// LoadCardDeck runs only for time-attack, after the lock slots are bound.
			LoadCardDeck ();
		}
		// The column group LoadCardDeck picked is placed at y = -2.35 in its parent.
		m_CardDownObj.transform.localPosition = new Vector3 (m_CardDownObj.transform.localPosition.x, -2.35f, m_CardDownObj.transform.localPosition.z);
	}

	/// <summary>
	/// Binds the columns to the Down_6 or Down_7 group by m_nRowMax, loads the chapter's
	/// background, and resets the five lock slots' placeholder cards.
	/// </summary>
	void LoadCardDeck()
	{
		if (GameDataManager.instance.m_nRowMax == 6) 
		{
			deckSlot = new CardStack[6];
			deckSlot [0] = gameObject.transform.FindChild ("TimeAttack/Down_6/deck_1").GetComponent<CardStack> ();
			deckSlot [1] = gameObject.transform.FindChild ("TimeAttack/Down_6/deck_2").GetComponent<CardStack> ();
			deckSlot [2] = gameObject.transform.FindChild ("TimeAttack/Down_6/deck_3").GetComponent<CardStack> ();
			deckSlot [3] = gameObject.transform.FindChild ("TimeAttack/Down_6/deck_4").GetComponent<CardStack> ();
			deckSlot [4] = gameObject.transform.FindChild ("TimeAttack/Down_6/deck_5").GetComponent<CardStack> ();
			deckSlot [5] = gameObject.transform.FindChild ("TimeAttack/Down_6/deck_6").GetComponent<CardStack> ();
			m_CardDownObj = gameObject.transform.FindChild ("TimeAttack/Down_6").gameObject;
		} 
		else if (GameDataManager.instance.m_nRowMax == 7) 
		{
			deckSlot = new CardStack[7];
			deckSlot [0] = gameObject.transform.FindChild ("TimeAttack/Down_7/deck_1").GetComponent<CardStack> ();
			deckSlot [1] = gameObject.transform.FindChild ("TimeAttack/Down_7/deck_2").GetComponent<CardStack> ();
			deckSlot [2] = gameObject.transform.FindChild ("TimeAttack/Down_7/deck_3").GetComponent<CardStack> ();
			deckSlot [3] = gameObject.transform.FindChild ("TimeAttack/Down_7/deck_4").GetComponent<CardStack> ();
			deckSlot [4] = gameObject.transform.FindChild ("TimeAttack/Down_7/deck_5").GetComponent<CardStack> ();
			deckSlot [5] = gameObject.transform.FindChild ("TimeAttack/Down_7/deck_6").GetComponent<CardStack> ();
			deckSlot [6] = gameObject.transform.FindChild ("TimeAttack/Down_7/deck_7").GetComponent<CardStack> ();
			m_CardDownObj = gameObject.transform.FindChild ("TimeAttack/Down_7").gameObject;
		}

		CardModel model;

		// The array index is m_nChapterSelect, so chapters 0 to 4 each have a background.
		string[] bgName = { "Stage_BG_France", "Stage_BG_Italy", "Stage_BG_spain", "Stage_BG_america", "Stage_BG_japan" };


		m_BgSprite = gameObject.transform.FindChild ("BGSprite").GetComponent<SpriteRenderer> ();
		// Resources.Load returns null when no sprite of that name exists, which leaves the
		// background blank.
		m_BgSprite.sprite = Resources.Load<Sprite> ("Textures/GameScene/" + bgName [GameDataManager.instance.m_nChapterSelect]);

		m_LockCardObj = new GameObject[5];
		m_LockCardObj [0] = gameObject.transform.FindChild ("TimeAttack/Up/lock_1/card").gameObject;
		model = m_LockCardObj [0].GetComponent<CardModel> ();
		model.cardIndex = 999;
		model.ToggleFace (false);

		m_LockCardObj [1] = gameObject.transform.FindChild ("TimeAttack/Up/lock_2/card").gameObject;
		model = m_LockCardObj [1].GetComponent<CardModel> ();
		model.cardIndex = 999;
		model.ToggleFace (false);

		m_LockCardObj [2] = gameObject.transform.FindChild ("TimeAttack/Up/lock_3/card").gameObject;
		model = m_LockCardObj [2].GetComponent<CardModel> ();
		model.cardIndex = 999;
		model.ToggleFace (false);

		m_LockCardObj [3] = gameObject.transform.FindChild ("TimeAttack/Up/lock_4/card").gameObject;
		model = m_LockCardObj [3].GetComponent<CardModel> ();
		model.cardIndex = 999;
		model.ToggleFace (false);

		m_LockCardObj [4] = gameObject.transform.FindChild ("TimeAttack/Up/lock_5/card").gameObject;
		model = m_LockCardObj [4].GetComponent<CardModel> ();
		model.cardIndex = 999;
		model.ToggleFace (false);
	}
		
	//retry callback
	public void PlayAgain()
	{
		// Retry cost: StageGoldMinus() plus 10 per recorded retry. Example: a base of 30 with
		// m_nStageRetry 2 costs 50 coffee beans.
		int nGold = GameDataManager.instance.StageGoldMinus ();

		// A retry counts only after a failed play of a stage beyond the chapter's furthest open
		// stage.
		if (!m_bStageClear && GameDataManager.instance._openStage [GameDataManager.instance.m_nChapterSelect] < GameDataManager.instance.m_nStageSelect) 
		{
			GameDataManager.instance.m_nStageRetry++;
		}
		nGold += 10 * (GameDataManager.instance.m_nStageRetry);

		// With enough beans the round restarts in place; otherwise no beans are taken here and the
		// scene returns to the stage list.
		if (GameDataManager.instance._nowCoffeeBean >= nGold) 
		{
			GoogleAnalyticsManager.instance.SetLogEvent ("Log", "coffee_spend", "커피콩_소모", 1L);
			GameDataManager.instance._nowCoffeeBean -= nGold;

			// Replaying stage index 59 while the next chapter is still shut marks the chapter as
			// complete.
			if (GameDataManager.instance.m_nStageSelect == 59 && !GameDataManager.instance._openChapter[GameDataManager.instance.m_nChapterSelect + 1]) 
			{
				GameDataManager.instance.m_bChapterComplete = true;
			}
			// The views are emptied before StartGame deals again, and the armed wild card is
			// dropped.
			dealer.GetComponent<CardStackView>().Clear();
			for (int i = 0; i < lockSlot.Length; i++) 
			{
				lockSlot [i].GetComponent<CardStackView>().Clear();
			}

			for (int i = 0; i < deckSlot.Length; i++)
			{
				deckSlot[i].GetComponent<CardStackView>().Clear();
			}

			gameItemWildCard = false;
			m_GameScene.GameUIMgr.LoadTextUI ();

			StartGame ();
		} 
		else 
		{
			GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.STAGE_SCENE;
			m_GameScene.SceneChange();
		}
	}

	//next stage callback
	public void NextGamePlay()
	{
		dealer.GetComponent<CardStackView>().Clear();
		for (int i = 0; i < lockSlot.Length; i++) 
		{
			lockSlot [i].GetComponent<CardStackView>().Clear();
		}

		for (int i = 0; i < deckSlot.Length; i++)
		{
			deckSlot[i].GetComponent<CardStackView>().Clear();
		}

		// Moves to the next stage unless this is the chapter's last, with ten stages to a page;
		// for example stage 23 is on page 2. At the last stage the stage index stays and the page
		// goes back to 0.
		if (GameDataManager.instance.m_nStageSelect < GameDataManager.instance.m_nChapterInStage [GameDataManager.instance.m_nChapterSelect] - 1) 
		{
			GameDataManager.instance.m_nStageSelect++;
			GameDataManager.instance.m_nStagePage = GameDataManager.instance.m_nStageSelect / 10;
		}
		else
		{
			GameDataManager.instance.m_nStagePage = 0;
		}
		// Reloads the game scene with the chosen stage.
		GameDataManager.instance.m_nStageSceneChange = GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE;
		m_GameScene.SceneChange();
	}

	/// <summary>
	/// Starts the real stage after a tutorial: it clears the views and the tutorial UI, lifts the
	/// tap blocks on seven columns, and loads the stage's cards before dealing.
	/// </summary>
	public void TutoEndPlayAgain()
	{
		dealer.GetComponent<CardStackView>().Clear();
		for (int i = 0; i < lockSlot.Length; i++) 
		{
			lockSlot [i].GetComponent<CardStackView>().Clear();
		}

		for (int i = 0; i < deckSlot.Length; i++)
		{
			deckSlot[i].GetComponent<CardStackView>().Clear();
		}

		m_GameScene.GameUIMgr.SetTutoObjectDisable ();
		for (int i = 0; i < 7; i++) 
		{
			m_GameScene.GameMgr.m_bTouchTableau [i] = false;
		}

		gameItemWildCard = false;
		GameDataManager.instance.StageCardSetting ();
		// The stage's columns may not be the lesson's: the table is looked up again for them.
		FindGameObjects ();
		// Text UI is reloaded after the slots are bound and before StartGame deals.
		m_GameScene.GameUIMgr.LoadTextUI ();

		StartGame ();
	}

	/// <summary>
	/// Shows a hint after a stretch without taps: 10 seconds, or 5 in the first ten stages of
	/// chapter 0. It is skipped while automatic play, pause or an armed wild card is on, and fires
	/// once until a tap clears m_bAutoSearch.
	/// </summary>
	public void AutoSearchTime()
	{
		int index = 0;
		float time = 10f;

		if (GameDataManager.instance.autoAttackOnOff || m_GameScene.GameUIMgr.m_bPauseState) //오토&&일시정지 패스
		{
			return;
		}

		if (m_GameScene.GameMgr.gameItemWildCard) //와일드카드 사용중
		{
			return;
		}

		if (GameDataManager.instance.m_nChapterSelect == 0 && GameDataManager.instance.m_nStageSelect < 10) 
		{
			time = 5f;
		}

		autoSearchTime += Time.deltaTime;
		if (autoSearchTime > time && !m_bAutoSearch) 
		{
			GLS.Inst.SoundMgr.PlaySound (PlayType.OneShot, GameSceneSound.hintGrass);
			m_bAutoSearch = true;

			// The hint marks the column AutoCardDeckSearch picks, -1 meaning deal from the stock;
			// m_nGameAutoCount counts the hints.
			index = AutoCardDeckSearch ();
			m_nGameAutoCount++;
			m_GameScene.GameUIMgr.DrawAutoSearch (index);
		} 
		else if (autoSearchTime < 10f && !m_bAutoSearch) 
		{
			// Until the hint fires, DrawAutoSearch gets 99, the value StartGame passes as well.
			m_GameScene.GameUIMgr.DrawAutoSearch (99);
		}
	}

	/// <summary>
	/// Automatic play: once a second, when no animation holds m_bCardTouch, it plays the column its
	/// rules choose or deals from the stock. The rules match AutoCardDeckSearch except that a lone
	/// joker column is played only once the stock is down to 70% of m_nStockTotal.
	/// </summary>
	void AutoTimeAttack()
	{
		int[] autoSearch = new int[7];
		int[] autoNumSearch = new int[7];
		int index = 0;
		int jokerCount = 0;
		bool isKeyLock = false;

		if (!GameDataManager.instance.autoAttackOnOff) 
		{
			return;
		}

		autoAttackTime += Time.deltaTime;
		if (autoAttackTime > 1f && !m_bCardTouch) 
		{
			// Per column: the move kind from autoMoveDeckFromLock (0 none, 1 plain, 2 key, 3
			// joker), its card value, whether any column's card is a key, and how many columns
			// have a joker move.
			for (int i = 0; i < deckSlot.Length; i++) 
			{
				autoSearch [i] = autoMoveDeckFromLock (deckSlot [i]);
				autoNumSearch [i] = CardUtility.GetClass ().getCardValueToCardText (deckSlot [i].HandValue ());
				if (deckSlot [i].KeyValue ()) 
				{
					isKeyLock = true;
				}
				if (autoSearch [i] == 3)
				{
					jokerCount++;
				}
			}

			index = -1;
			// Key-first rules apply only while the stock has cards, since opening a slot deals
			// from it.
			if (dealer.HasCards) 
			{
				if (isKeyLock) 
				{
					// First choice: the first column whose key card can move.
					for (int i = 0; i < deckSlot.Length; i++) 
					{
						if (autoSearch [i] == 2) 
						{
							index = i;
							break;
						}
					}

					if (index == -1) 
					{
						// Second choice: the first plain move whose value is 1 or 12 from the
						// value of a column holding a key card.
						for (int i = 0; i < deckSlot.Length; i++) 
						{
							if (autoSearch [i] == 1) 
							{
								for (int j = 0; j < deckSlot.Length; j++) 
								{
									if (deckSlot [j].KeyValue ()) 
									{
										if (Mathf.Abs(autoNumSearch [i] - autoNumSearch [j]) == 1 || Mathf.Abs(autoNumSearch [i] - autoNumSearch [j]) == 12) 
										{
											index = i;
											break;
										}
									}
								}
							}

							if (index != -1) 
							{
								break;
							}
						}
					}

					// Third: the first joker move.
					if (index == -1) 
					{
						for (int i = 0; i < deckSlot.Length; i++) 
						{
							if (autoSearch [i] == 3) 
							{
								index = i;
								break;
							}
						}
					}
				}
			}

			// Otherwise the plain or key move from the column holding the most cards; on a tie the
			// earlier column wins.
			if (index == -1) 
			{
				for (int i = 0; i < deckSlot.Length; i++) 
				{
					if (autoSearch [i] == 1 || autoSearch [i] == 2) 
					{
						if (index == -1 || deckSlot [i].CardCount > deckSlot [index].CardCount) 
						{
							index = i;
						}
					}
				}
			}

			if (index == -1) 
			{
				for (int i = 0; i < deckSlot.Length; i++) 
				{
					// With two or more joker moves, the joker column holding the most cards is
					// played.
					if (jokerCount >= 2) 
					{
						if (autoSearch [i] == 3) 
						{
							if (index == -1 || deckSlot [i].CardCount > deckSlot [index].CardCount) 
							{
								index = i;
							}
						}
					} 
					else 
					{
						// Integer arithmetic: m_nStockTotal 30 gives 30 × 70 / 100 = 21, so a lone
						// joker waits until the stock holds 21 cards or fewer.
						if (autoSearch [i] == 3 && (GameDataManager.instance.m_nStockTotal * 70 / 100) >= dealer.CardCount) 
						{
							index = i;
							break;
						}
					}
				}
			}
				
			// No column chosen: deal from the stock.
			if (index == -1) 
			{
				StartCoroutine (moveDelearFromLock ());
			}
			else
			{
				moveDeckFromLock (deckSlot [index], index);
			}
			// The timer restarts only after a move was made.
			autoAttackTime = 0f;
		}
	}

	/// <summary>
	/// Picks a column for a hint with the same priorities as AutoTimeAttack, except that a single
	/// joker move is taken at the end without the stock check; returns -1 when no column can move.
	/// </summary>
	int AutoCardDeckSearch()
	{
		int[] autoSearch = new int[7];
		int[] autoNumSearch = new int[7];
		int index = 0;
		int jokerCount = 0;
		bool isKeyLock = false;

		for (int i = 0; i < deckSlot.Length; i++) 
		{
			autoSearch [i] = autoMoveDeckFromLock (deckSlot [i]);
			autoNumSearch [i] = CardUtility.GetClass().getCardValueToCardText (deckSlot [i].HandValue());
			if (deckSlot [i].KeyValue()) 
			{
				isKeyLock = true;
			}
			if (autoSearch [i] == 3) 
			{
				jokerCount++;
			}
		}

		index = -1;
		if (dealer.HasCards) 
		{
			if (isKeyLock) 
			{
				for (int i = 0; i < deckSlot.Length; i++) 
				{
					if (autoSearch [i] == 2) 
					{
						index = i;
						break;
					}
				}

				if (index == -1) 
				{
					for (int i = 0; i < deckSlot.Length; i++) 
					{
						if (autoSearch [i] == 1) 
						{
							for (int j = 0; j < deckSlot.Length; j++) 
							{
								if (deckSlot [j].KeyValue ()) 
								{
									if (Mathf.Abs(autoNumSearch [i] - autoNumSearch [j]) == 1 || Mathf.Abs(autoNumSearch [i] - autoNumSearch [j]) == 12) 
									{
										index = i;
										break;
									}
								}
							}
						}

						if (index != -1) 
						{
							break;
						}
					}
				}

				if (index == -1) 
				{
					for (int i = 0; i < deckSlot.Length; i++) 
					{
						if (autoSearch [i] == 3) 
						{
							index = i;
							break;
						}
					}
				}
			}
		}

		if (index == -1) 
		{
			for (int i = 0; i < deckSlot.Length; i++) 
			{
				if (autoSearch [i] == 1 || autoSearch [i] == 2) 
				{
					if (index == -1 || deckSlot [i].CardCount > deckSlot [index].CardCount) 
					{
						index = i;
					}
				}
			}
		}

		if (index == -1) 
		{
			for (int i = 0; i < deckSlot.Length; i++) 
			{
				if (jokerCount >= 2) 
				{
					if (autoSearch [i] == 3) 
					{
						if (index == -1 || deckSlot [i].CardCount > deckSlot [index].CardCount) 
						{
							index = i;
						}
					}
				} 
				else
				{
					if (autoSearch [i] == 3) 
					{
						index = i;
						break;
					}
				}
			}
		}
		return index;
	}
	/// <summary>
	/// Classifies a column's playable card: 0 no legal slot, 2 a movable key card, 3 a movable
	/// joker, 1 any other movable card; a key that is also a joker reads 2 because the key check
	/// comes first.
	/// </summary>
	int autoMoveDeckFromLock(CardStack stack)
	{
		int moveIndex = -1;
		int cardText = 0;
		moveIndex = checkDeckFromLock (stack);
		cardText = CardUtility.GetClass().getCardValueToCardText (stack.HandValue ());
		if (moveIndex >= 0) 
		{
			if (stack.KeyValue ()) 
			{
				return 2;
			}
			else
			{
				if (cardText == (int)GLConst.E_CARD_TEXT.JOKER) 
				{
					return 3;
				}
				else
				{
					return 1;
				}
			}
		}
		return 0;
	}
	#endregion

	// NetWork
	void RecorderCallBack(UnityHTTP.Request request)
	{
		// Handles the reply to the recorder upload. Error or delay queues the record as meta data
		// and shows the result popup; a parsed reply is checked for its cookie and result codes.
		GLS.Inst.LoadingUI.Show (false);
		GLS.Inst.DebugLog ("RecorderCallBack");
		if (request.state == UnityHTTP.RequestState.Error) 
		{
			GLS.Inst.DebugLog ("RecorderCallBack Error");
			StageDataManager.instance.AddMetaDataSettingTable (Network.Define.RECORDER_SET); //에러 메타

			GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
			popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
			popup.SetDelegate (GameResultPopupCallBack);
		}
		else if (request.state == UnityHTTP.RequestState.Delay) 
		{
			GLS.Inst.DebugLog ("RecorderCallBack Delay");
			StageDataManager.instance.AddMetaDataSettingTable (Network.Define.RECORDER_SET); //딜레이 아님아님 메타

			GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
			popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
			popup.SetDelegate (GameResultPopupCallBack);
		}
		else 
		{
			try
			{
				Network.Common.ResponseRecorder response = Network.Common.Variables.Response<Network.Common.ResponseRecorder>(request.response.Text);
				// With no cookie or no parsed response the method returns here.
				if (!Network.Common.Variables.GetCookie(request.response) || response == null)
				{
					return;
				}
				Network.Common.Variables.url = response.url;
				Network.Common.Variables.code = response.code;

				// Success needs logic SUCCESS together with rdb 0.
				if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && response.code.rdb == 0) 
				{
					// On is_success the sent entry is dropped from the local table, the whole
					// table being cleared when one entry or fewer remains, and the stage progress
					// is fetched next; the popup comes at the end of that chain.
					if (response.data.is_success) 
					{
						//저장성공시 보낸거 초기화
						if (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count <= 1) 
						{
							StageDataManager.instance.ClearStageRecorderSettingTable ();
						} 
						else 
						{
							StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.RemoveAt (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count - 1);
						}

						GLS.Inst.LoadingUI.Show (true);
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
						GLS.Inst.NetworkMgr.MyStage (MyStageCallBack);
					}
					else
					{
						//저장은 성공했으나실패인경우 1. 중복, 2. 문제
						if (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count <= 1) 
						{
							StageDataManager.instance.ClearStageRecorderSettingTable ();
						} 
						else 
						{
							StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.RemoveAt (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count - 1);
						}

						GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
						popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
						popup.SetDelegate (GameResultPopupCallBack);
					}
				}
				else 
				{
					if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && response.code.rdb == 0) 
					{
						// Store-update code: cash state is reset and the update alert replaces the
						// result popup.
						GameDataManager.instance.UpdateCashInit ();

						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.Alert) as AlertPopup;
						popup.SetMessageText (Localization.Get ("updateGoogle"), Localization.Get ("update"));
						popup.SetDelegate (GameDataManager.instance.UpdatePopupCallBack);
					}
					else if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && response.code.rdb == 0) 
					{
						// Session refresh keeps the record as meta data and shows the session
						// alert instead of the result popup.
						StageDataManager.instance.AddMetaDataSettingTable (Network.Define.RECORDER_SET); //새로고침 메타

						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.Alert) as AlertPopup;
						popup.SetMessageText (Localization.Get ("sessionUpdate"), Localization.Get ("ok"));
						popup.SetDelegate (GameDataManager.instance.SessionPopupCallBack);
					}
					else
					{
						// Any other code drops the entry and reports the round as not cleared in
						// the popup.
						if (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count <= 1) 
						{
							StageDataManager.instance.ClearStageRecorderSettingTable ();
						} 
						else 
						{
							StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.RemoveAt (StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count - 1);
						}

						GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
						popup.SetClearData (false, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
						popup.SetDelegate (GameResultPopupCallBack);
					}
					// The debug alert runs for every code that isn't a success.
					GLS.Inst.DebugAlertPopup (Network.Define.RECORDER_SET + " / rdb code " + response.code.rdb + " / logic code " + response.code.logic);
				}
			} 
			catch (System.Exception e)
			{
				// The stored code is whatever the last parsed response left; a session-refresh
				// code marks the player logged out and zeroes the server expiry time.
				if (Network.Common.Variables.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && Network.Common.Variables.code.rdb == 0)
				{
					Network.Common.Variables.is_logined = false;
					GameDataManager.instance._serverExpireTime = 0f;
				}

				StageDataManager.instance.AddMetaDataSettingTable (Network.Define.RECORDER_SET); //캐치에러 메타

				GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
				// Failures here report the round as not cleared.
				popup.SetClearData (false, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
				popup.SetDelegate (GameResultPopupCallBack);
				GLS.Inst.DebugLogError (Network.Define.RECORDER_SET + " / " + e.Message);
			}
		}
	}

	/// <summary>
	/// Second step: reads the player's stage indexes, stores them in the login data and
	/// GameDataManager, then requests goods. A store-update or session-refresh code stops the chain
	/// with an alert; other failing codes still go on to goods, and errors show the result popup.
	/// </summary>
	void MyStageCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.LoadingUI.Show (false);
		GLS.Inst.DebugLog ("MyStageCallBack");
		if (request.state == UnityHTTP.RequestState.Error)
		{
			GLS.Inst.DebugLog ("MyStageCallBack Error");
			GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
			popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
			popup.SetDelegate (GameResultPopupCallBack);
		}
		else if (request.state == UnityHTTP.RequestState.Delay) 
		{
			GLS.Inst.DebugLog ("MyStageCallBack Delay");
			GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
			popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
			popup.SetDelegate (GameResultPopupCallBack);
		}
		else 
		{
			try
			{
				Network.Common.RequestMyStage response = Network.Common.Variables.Response<Network.Common.RequestMyStage>(request.response.Text);
				if (!Network.Common.Variables.GetCookie(request.response) || response == null)
				{
					return;
				}

				// The indexes are stored before the code is checked, so they are kept even under a
				// failing code.
				Network.Common.GameNetworkData.loginData.sessionData.account.cch_index = response.data.my_stage.cch_index;
				Network.Common.GameNetworkData.loginData.sessionData.account.cst_index = response.data.my_stage.cst_index;
				Network.Common.Variables.url = response.url;
				Network.Common.Variables.code = response.code;

				if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && response.code.rdb == 0) 
				{
					GameDataManager.instance.MyStageSetting (Network.Common.GameNetworkData.loginData.sessionData.account.cch_index, Network.Common.GameNetworkData.loginData.sessionData.account.cst_index);

					GLS.Inst.LoadingUI.Show (true); 
					GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GOODS;
					GLS.Inst.NetworkMgr.Goods (GoodsCallBack);
				}
				else 
				{
					if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && response.code.rdb == 0) 
					{
						GameDataManager.instance.UpdateCashInit ();

						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.Alert) as AlertPopup;
						popup.SetMessageText (Localization.Get ("updateGoogle"), Localization.Get ("update"));
						popup.SetDelegate (GameDataManager.instance.UpdatePopupCallBack);
					}
					else if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && response.code.rdb == 0) 
					{
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.Alert) as AlertPopup;
						popup.SetMessageText (Localization.Get ("sessionUpdate"), Localization.Get ("ok"));
						popup.SetDelegate (GameDataManager.instance.SessionPopupCallBack);
					}
					else
					{
						GLS.Inst.LoadingUI.Show (true);
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GOODS;
						GLS.Inst.NetworkMgr.Goods (GoodsCallBack);
					}
					GLS.Inst.DebugAlertPopup (Network.Define.AUTH_GET_MY_STAGE + " / rdb code " + response.code.rdb + " / logic code " + response.code.logic);
				}
			} 
			catch (System.Exception e)
			{
				GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
				popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
				popup.SetDelegate (GameResultPopupCallBack);
				GLS.Inst.DebugLogError (Network.Define.AUTH_GET_MY_STAGE + " / " + e.Message);
			}
		}
	}

	/// <summary>
	/// Last step: on success it copies coffee beans, cash (iap_gold plus reward_gold) and the three
	/// item counts into GameDataManager, saves, and shows the result popup. Any failure shows the
	/// popup without updating.
	/// </summary>
	void GoodsCallBack(UnityHTTP.Request request)
	{
		GLS.Inst.LoadingUI.Show (false);
		GLS.Inst.DebugLog ("GoodsCallBack");
		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay) 
		{
			GLS.Inst.DebugLog ("GoodsCallBack Error Delay");
			GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
			popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
			popup.SetDelegate (GameResultPopupCallBack);
		}
		else 
		{
			try
			{
				Network.Common.Mapping<Network.Common.Goods> response = Network.Common.Variables.Response<Network.Common.Mapping<Network.Common.Goods>>(request.response.Text);
				if (!Network.Common.Variables.GetCookie(request.response) || response == null)
				{
					return;
				}
				if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && response.code.rdb == 0) 
				{
					if (response.data.is_success) 
					{
						Network.Common.RequestResult.goods = response.data.value;

						// int.Parse throws on a value that isn't a number, which the catch below
						// turns into the popup without saving.
						GameDataManager.instance._nowCoffeeBean = int.Parse (Network.Common.RequestResult.goods.coffee_bean);
						GameDataManager.instance._nowCash = int.Parse (Network.Common.RequestResult.goods.iap_gold) + int.Parse (Network.Common.RequestResult.goods.reward_gold);
						// Item slots 0, 1 and 2 take the wild card, foundation-unlock and undo
						// counts from the reply.
						GameDataManager.instance._nowItem [0] = int.Parse (Network.Common.RequestResult.goods.wild_card_count);
						GameDataManager.instance._nowItem [1] = int.Parse (Network.Common.RequestResult.goods.unlock_foundations_count);
						GameDataManager.instance._nowItem [2] = int.Parse (Network.Common.RequestResult.goods.undo_count);
						GameDataManager.instance.FileGameDataSave ();

						// The shared goods field is cleared once copied.
						Network.Common.RequestResult.goods = null;

						GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
						popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
						popup.SetDelegate (GameResultPopupCallBack);
					}
					else
					{
						GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
						popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
						popup.SetDelegate (GameResultPopupCallBack);
					}
				}
				else 
				{
					if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && response.code.rdb == 0) 
					{
						GameDataManager.instance.UpdateCashInit ();

						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.Alert) as AlertPopup;
						popup.SetMessageText (Localization.Get ("updateGoogle"), Localization.Get ("update"));
						popup.SetDelegate (GameDataManager.instance.UpdatePopupCallBack);
					}
					else if (response.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && response.code.rdb == 0) 
					{
						AlertPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.Alert) as AlertPopup;
						popup.SetMessageText (Localization.Get ("sessionUpdate"), Localization.Get ("ok"));
						popup.SetDelegate (GameDataManager.instance.SessionPopupCallBack);
					}
					else
					{
						GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
						popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
						popup.SetDelegate (GameResultPopupCallBack);
					}
				}
			} 
			catch (System.Exception e)
			{
				GameResultPopup popup = GLS.Inst.PopupMgr.ShowPopup (PopupType.GameResult) as GameResultPopup;
				popup.SetClearData (m_bStageClear, m_GameScene.GameUIMgr.m_fGameTime, m_bChangeScore, gameMaxCombo, m_nGameComboBonus, m_nGameCardBonus);
				popup.SetDelegate (GameResultPopupCallBack);
				Debug.LogError (Network.Define.AUTH_GET_GOODS + " / " + e.Message);
			}
		}
	}
}
