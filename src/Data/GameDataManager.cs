using System.IO;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The player's progress and goods, kept in a save file, and the state of the session (what is
/// selected, the round under way, the open popup).
/// The save file is GameDataFile.txt under persistentDataPath: the fields marked JsonProperty as
/// JSON, encoded with SecurityPlayerPrefs. It is read when the instance is made, at the first use.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class GameDataManager
{
	public const int CHAPTER_COUNT		= 5;		// 챕터 수
	public const int CHAPTER_STAGE_MAX	= 100;		// 챕터당 스테이지 배열 크기 (서버 번호는 챕터당 60)
	public const int SERVER_CHAPTER_STAGE	= 60;	// cst_index = chapter * 60 + stage + 1
	public const int CARD_COLLECTION_COUNT	= 5;	// 챕터당 카드 컬렉션 수

	// An item slot that holds no item (E_ITEM_TYPE has no such value).
	private const GLConst.E_ITEM_TYPE ITEM_SLOT_EMPTY = (GLConst.E_ITEM_TYPE)(-1);

	private const string STORE_URL = "https://play.google.com/store/apps/details?id=com.example.game";

	public static GameDataManager instance = new GameDataManager();

	//============
	// * Saved: progress
	//============
	// One entry more than there are chapters: the one after the last chapter never opens
	// (GameManager.PlayAgain looks at the chapter after the selected one).
	[JsonProperty] public bool[]	_openChapter;
	// The last cleared stage of each chapter, -1 when none; the stage after it can be played.
	[JsonProperty] public int[]		_openStage;
	[JsonProperty] public bool[][]	_clearStageMission0;
	[JsonProperty] public bool[][]	_clearStageMission1;
	[JsonProperty] public bool[][]	_clearStageMission2;
	[JsonProperty] public long[][]	_clearStageScore;
	[JsonProperty] public int[][]	_clearStageStar;
	[JsonProperty] public int[][]	_stagePlayCount;
	[JsonProperty] public int[][]	_clearWin;
	[JsonProperty] public int[][]	_clearLose;
	[JsonProperty] public bool[][]	_openCardCollection;
	// The card back in use: chapter * 50 + card.
	[JsonProperty] public int		_nowCardCollection;

	//============
	// * Saved: goods, account, timers (seconds)
	//============
	[JsonProperty] public int		_nowCoffeeBean;
	[JsonProperty] public int		_nowCash;
	// 0 wild card, 1 unlock, 2 undo
	[JsonProperty] public int[]		_nowItem;
	[JsonProperty] public string	_nickname;
	// The nation's code3, also the flag sprite name.
	[JsonProperty] public string	_country;
	[JsonProperty] public float		_coffeeBeanTime;
	[JsonProperty] public float		_nicknameTime;
	[JsonProperty] public float		_countryTime;
	[JsonProperty] public float		_serverDataUpdateTime;
	[JsonProperty] public float		_serverExpireTime;
	[JsonProperty] public float		_serverRankingTime;
	// DateTime.UtcNow.ToBinary() when the game was last left, 0 when never.
	[JsonProperty] public long		_lastLogoutTime;

	//============
	// * Session
	//============
	public ShopData						_item;
	public PopupBase					basePopup;
	public bool							autoAttackOnOff;
	public GlobalSound					m_GlobalSoundType;
	public bool							m_bAutoBalanceTest;
	public bool							m_bChapterComplete;
	public bool							m_bFreeCoinGet;
	public bool							m_bGooglePlayLogin;
	public bool							m_bNetworkConnect;
	public bool							m_bSettingsClose;
	public bool							m_bStageReadyReplay;
	public bool							m_bTutorialFirst;
	public bool							m_bTutorialStart;
	public float						m_fCheckEscTime;
	public float						m_fTimeStageClear;
	public long							m_lGameTotalScore;
	public long							m_lScoreStageClear;
	public int							m_nAutoBalanceLoopCount;
	public int							m_nChapterSelect;
	public int							m_nStageSelect;
	public int							m_nStagePage;
	public int							m_nStageRetry;
	public int							m_nStageSceneChange;
	public int							m_nGooglePlayRate;
	public int							m_nItemResultIndex;
	public int							m_nTutotialIndex		= -1;
	public GLConst.E_GAME_TYPE			m_nGameType				= GLConst.E_GAME_TYPE.TIME_ATTACK;
	public GLConst.E_STAGE_TYPE			m_nStageType			= GLConst.E_STAGE_TYPE.NORMAL;
	public GLConst.E_NETWORKERROR_TYPE	m_nNetworkErrorPopup;
	public GLConst.E_ITEM_TYPE[]		m_nItemSlot				= { ITEM_SLOT_EMPTY, ITEM_SLOT_EMPTY, ITEM_SLOT_EMPTY, ITEM_SLOT_EMPTY };

	// From the chapter table (SetStageCardData): stages per chapter, the index of the last
	// chapter, and each chapter's coffee-bean price of a play.
	public int[]						m_nChapterInStage		= new int[CHAPTER_COUNT];
	public int							m_nChapterTotal;
	public int[]						m_nChapterGold			= new int[CHAPTER_COUNT];

	// The selected stage's layout (StageCardSetting): columns, cards per column, and the stock.
	public int							m_nRowMax;
	public int[]						m_nRowTotal				= new int[7];
	public int							m_nCardTotal;
	public int							m_nJokerTotal;
	public int							m_nKeyTotal;
	public int							m_nStockTotal;

	private int							m_nMyRankIndex			= int.MaxValue;

	public GameDataManager()
	{
		InitGameData();

		string strFile = FilePath();
		if (File.Exists(strFile))
		{
			string openData = SecurityPlayerPrefs.Decrypt(File.ReadAllText(strFile, Encoding.UTF8));
			JsonConvert.PopulateObject(openData, this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
		}
	}

	internal static T[][] NewStageTable<T>()
	{
		T[][] table = new T[CHAPTER_COUNT][];
		for (int i = 0; i < CHAPTER_COUNT; i++)
		{
			table[i] = new T[CHAPTER_STAGE_MAX];
		}
		return table;
	}

	private static string FilePath()
	{
		return Application.persistentDataPath + "/GameDataFile.txt";
	}

	//============
	// * Save file
	//============
	public void FileGameDataSave()
	{
		File.WriteAllText(FilePath(), SecurityPlayerPrefs.Encrypt(JsonConvert.SerializeObject(this)), Encoding.UTF8);
	}

	/// <summary>
	/// Back to a new install: every saved value to its start and the file rewritten.
	/// </summary>
	public void FileGameDataInit()
	{
		InitGameData();
		FileGameDataSave();
	}

	private void InitGameData()
	{
		_openChapter		= new bool[CHAPTER_COUNT + 1];
		_openChapter[0]		= true;
		_openStage			= new int[CHAPTER_COUNT];
		for (int i = 0; i < CHAPTER_COUNT; i++)
		{
			_openStage[i] = -1;
		}

		InitPlayerData();

		_nowCoffeeBean			= 0;
		_nowCash				= 0;
		_nowItem				= new int[3];
		_nickname				= string.Empty;
		_country				= string.Empty;
		_coffeeBeanTime			= 0f;
		_nicknameTime			= 0f;
		_countryTime			= 0f;
		_serverDataUpdateTime	= 0f;
		_serverExpireTime		= 0f;
		_serverRankingTime		= 0f;
		_lastLogoutTime			= 0;
	}

	/// <summary>
	/// Clears the records of every stage (missions, stars, scores, counts) and the card
	/// collections, before they are read back from the server. The open chapters and stages stay.
	/// </summary>
	public void InitPlayerData()
	{
		_clearStageMission0	= NewStageTable<bool>();
		_clearStageMission1	= NewStageTable<bool>();
		_clearStageMission2	= NewStageTable<bool>();
		_clearStageScore	= NewStageTable<long>();
		_clearStageStar		= NewStageTable<int>();
		_stagePlayCount		= NewStageTable<int>();
		_clearWin			= NewStageTable<int>();
		_clearLose			= NewStageTable<int>();

		// The first card of the first chapter is open from the start (no star count opens it).
		_openCardCollection = new bool[CHAPTER_COUNT][];
		for (int i = 0; i < CHAPTER_COUNT; i++)
		{
			_openCardCollection[i] = new bool[CARD_COLLECTION_COUNT];
		}
		_openCardCollection[0][0]	= true;
		_nowCardCollection			= 0;
	}

	/// <summary>
	/// The first lesson cannot be skipped until the basic lesson has been done once; no lesson is
	/// running when the game starts.
	/// </summary>
	public void TutorialIDataLoad()
	{
		m_bTutorialFirst	= !GLS.Inst.ConfigData.TUTORIALBasic;
		m_bTutorialStart	= false;
		m_nTutotialIndex	= -1;
	}

	//============
	// * Server data
	//============
	/// <summary>
	/// The sign-in reply into the local state: account, goods, progress, and how long the session
	/// lasts before signing in again.
	/// </summary>
	public void LoginDataSetting(Network.Common.LoginData loginData)
	{
		Network.Common.Account account	= loginData.sessionData.account;
		Network.Common.Goods goods		= loginData.sessionData.goods;

		GLS.Inst.ConfigData.UUId	= account.uuid.ToString();
		_nickname					= account.nick_name;
		_country					= account.code3;
		_serverExpireTime			= loginData.sessionData.expire_second;

		GoodsSetting(goods);

		MyStageSetting(account.cch_index, account.cst_index);

		FileGameDataSave();
	}

	/// <summary>
	/// The server's goods into the local state (cash is bought and reward gold together).
	/// </summary>
	public void GoodsSetting(Network.Common.Goods goods)
	{
		_nowCoffeeBean	= int.Parse(goods.coffee_bean);
		_nowCash		= int.Parse(goods.iap_gold) + int.Parse(goods.reward_gold);
		_nowItem[0]		= int.Parse(goods.wild_card_count);
		_nowItem[1]		= int.Parse(goods.unlock_foundations_count);
		_nowItem[2]		= int.Parse(goods.undo_count);
	}

	/// <summary>
	/// The server's progress: chapter cch_index (from 1) is open, and its stage cst_index (over all
	/// chapters, chapter * 60 + stage + 1; 0 when none) is the last cleared. The chapters before it
	/// are complete. Progress only moves forward here, so plays not yet uploaded are kept.
	/// </summary>
	public void MyStageSetting(int cch_index, int cst_index)
	{
		int chapter	= cch_index - 1;
		int stage	= cst_index - chapter * SERVER_CHAPTER_STAGE - 1;

		if (chapter < 0 || chapter >= CHAPTER_COUNT)
		{
			return;
		}

		for (int i = 0; i < chapter; i++)
		{
			_openChapter[i] = true;
			if (_openStage[i] < m_nChapterInStage[i] - 1)
			{
				_openStage[i] = m_nChapterInStage[i] - 1;
			}
		}

		_openChapter[chapter] = true;
		if (_openStage[chapter] < stage)
		{
			_openStage[chapter] = stage;
		}
	}

	/// <summary>
	/// The stages the server's progress has reached count as cleared: every stage of the chapters
	/// before cch_index and the stages up to cst_index in its chapter get their clear mission and
	/// at least one star.
	/// </summary>
	public void StageInfoSetting(int cch_index, int cst_index)
	{
		int chapter	= cch_index - 1;
		int stage	= cst_index - chapter * SERVER_CHAPTER_STAGE - 1;

		if (chapter < 0 || chapter >= CHAPTER_COUNT)
		{
			return;
		}

		for (int c = 0; c <= chapter; c++)
		{
			int count = (c < chapter) ? m_nChapterInStage[c] : stage + 1;
			for (int s = 0; s < count && s < CHAPTER_STAGE_MAX; s++)
			{
				_clearStageMission0[c][s] = true;
				if (_clearStageStar[c][s] < 1)
				{
					_clearStageStar[c][s] = 1;
				}
			}
		}
	}

	/// <summary>
	/// From the chapter table: the stages of each chapter (its "stage" column) and the index of the
	/// last chapter; from the shop table: each chapter's price of a play, the gold_basic of the
	/// shop row that carries that chapter's number in cch_index.
	/// </summary>
	public void SetStageCardData()
	{
		m_nChapterTotal = 0;
		for (int i = 0; i < CHAPTER_COUNT; i++)
		{
			m_nChapterInStage[i]	= 0;
			m_nChapterGold[i]		= 0;
		}

		foreach (DataFormChapter chapter in GameData.Instance.mChapters.ToList())
		{
			if (chapter.sortNo < CHAPTER_COUNT)
			{
				m_nChapterInStage[chapter.sortNo] = int.Parse(chapter.stage);
				if (m_nChapterTotal < chapter.sortNo)
				{
					m_nChapterTotal = chapter.sortNo;
				}
			}
		}

		foreach (DataFormShop shop in GameData.Instance.mShops.ToList())
		{
			int cch = 0;
			if (int.TryParse(shop.cch_index, out cch) && cch >= 1 && cch <= CHAPTER_COUNT && m_nChapterGold[cch - 1] == 0)
			{
				m_nChapterGold[cch - 1] = int.Parse(shop.gold_basic);
			}
		}
	}

	/// <summary>
	/// The selected stage's row of the stage table into the layout of the round: the rows run
	/// through the chapters in order, as GameUIManager.GameMissionInfomation reads them.
	/// </summary>
	public void StageCardSetting()
	{
		// A lesson plays its own layout, the one its deals (Resources/Lessons) are written for: six
		// columns of four, 40 cards, 2 jokers, 1 key.
		if (m_bTutorialStart)
		{
			m_nRowMax		= 6;
			m_nRowTotal		= new int[] { 4, 4, 4, 4, 4, 4, 0 };
			m_nCardTotal	= 40;
			m_nJokerTotal	= 2;
			m_nKeyTotal		= 1;
			m_nStageType	= GLConst.E_STAGE_TYPE.TIME_ATTACK;
			return;
		}

		int row = m_nStageSelect;
		for (int i = 0; i < m_nChapterSelect; i++)
		{
			row += m_nChapterInStage[i];
		}

		DataFormStage stage = GameData.Instance.mStages.Get(row);

		m_nRowMax		= int.Parse(stage.tabluea_column_length);
		m_nRowTotal[0]	= int.Parse(stage.column_0);
		m_nRowTotal[1]	= int.Parse(stage.column_1);
		m_nRowTotal[2]	= int.Parse(stage.column_2);
		m_nRowTotal[3]	= int.Parse(stage.column_3);
		m_nRowTotal[4]	= int.Parse(stage.column_4);
		m_nRowTotal[5]	= int.Parse(stage.column_5);
		m_nRowTotal[6]	= int.Parse(stage.column_6);
		m_nCardTotal	= int.Parse(stage.out_cards);
		m_nJokerTotal	= int.Parse(stage.out_jokers);
		m_nKeyTotal		= int.Parse(stage.out_keys);
		m_nStageType	= GLConst.E_STAGE_TYPE.NORMAL;
	}

	/// <summary>
	/// The coffee beans a play of the selected chapter's stages costs.
	/// </summary>
	public int StageGoldMinus()
	{
		return m_nChapterGold[m_nChapterSelect];
	}

	/// <summary>
	/// The furthest chapter open.
	/// </summary>
	public int getLastClearChapter()
	{
		int last = 0;
		for (int i = 0; i < CHAPTER_COUNT; i++)
		{
			if (_openChapter[i])
			{
				last = i;
			}
		}
		return last;
	}

	//============
	// * Ranking
	//============
	/// <summary>
	/// Asks the server for the player's rank on the selected stage (RANKING_GET); MyRankIndex
	/// gives it once the reply is in.
	/// </summary>
	public void MyRanking()
	{
		m_nMyRankIndex = int.MaxValue;

		GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RANKING_GET;
		GLS.Inst.NetworkMgr.Ranking((m_nChapterSelect + 1).ToString(), (m_nChapterSelect * SERVER_CHAPTER_STAGE + m_nStageSelect + 1).ToString(), RankingCallBack);
	}

	/// <summary>
	/// The rank from the last MyRanking reply; int.MaxValue while none has come.
	/// </summary>
	public int MyRankIndex()
	{
		return m_nMyRankIndex;
	}

	void RankingCallBack(UnityHTTP.Request request)
	{
		if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
		{
			GLS.Inst.DebugLog("RankingCallBack Error Delay");
			return;
		}

		Network.Common.Mapping<int> rank = Network.Common.Variables.Response<Network.Common.Mapping<int>>(request.response.Text);
		if (!Network.Common.Variables.GetCookie(request.response) || rank == null)
		{
			return;
		}

		if (rank.code.logic == 0 && rank.code.rdb == 0 && rank.data.is_success)
		{
			m_nMyRankIndex = rank.data.value;
		}
	}

	//============
	// * Alert callbacks
	//============
	/// <summary>
	/// The server wants a newer client: the purchase under way is dropped.
	/// </summary>
	public void UpdateCashInit()
	{
		_item = null;
	}

	/// <summary>
	/// The update alert's button: opens the game's store page.
	/// </summary>
	public void UpdatePopupCallBack()
	{
		Application.OpenURL(STORE_URL);
	}

	/// <summary>
	/// The session has ended on the server: the session is dropped and the login screen comes back,
	/// where Play signs in again. Progress and goods stay.
	/// </summary>
	public void SessionPopupCallBack()
	{
		Network.Common.Variables.cookie			= null;
		Network.Common.Variables.is_logined		= false;
		GLS.Inst.ConfigData.Domain				= null;
		_serverExpireTime						= 0f;
		m_nStageSceneChange						= 0;
		FileGameDataSave();

		GLS.Inst.SceneMgr.LaunchScene(SceneType.LogoScene, 0f, true);
	}
}
