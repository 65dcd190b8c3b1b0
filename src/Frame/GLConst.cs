/// <summary>
/// The game's constants.
/// </summary>
public class GLConst
{
    // 카드 숫자 (A..K = 1..13, 조커 14 : CardUtility)
    public enum E_CARD_TEXT
    {
        NONE = 0,
        A = 1,
        TEN = 10,
        J = 11,
        Q = 12,
        K = 13,
        JOKER = 14,
    }

    // 카드 무늬
    public enum E_CARD_TYPE
    {
        NONE = 0,
        SPADE,
        HEART,
        CLOVER,
        DIAMOND,
        JOKER,
    }

    public enum E_GAME_TYPE
    {
        KLONDIKE = 0,
        TIME_ATTACK,
    }

    public enum E_ITEM_TYPE
    {
        OPEN_DECK = 0,
        PLUS_TIME,
    }

    public enum E_LOGIN_STATE
    {
        NONE = 0,
        GUEST,
        GOOGLE_PLAY,
        GAME_CENTER,
    }

    public enum E_NETWORKERROR_TYPE
    {
        LOGIN_OFFLINE = 0,
        GOOGLEPLAY_LOGOUT,
    }

    /// <summary>
    /// Poker hands, NONE = 0 ... ROYAL_STRAIGHT_FLUSH = 9 (the index tables of PokerEffectManager
    /// and PokerEffect). NO_LIKE is NONE: CardUtility returns NONE for "no hand", and the callers
    /// test against NO_LIKE before indexing with the hand value - 1.
    /// </summary>
    public enum E_POKER_ANSWER
    {
        NONE = 0,
        NO_LIKE = NONE,
        ONE_PAIR = 1,
        TWO_PAIR,
        THREE_OF_A_KIND,
        STRAIGHT,
        FLUSH,
        FULL_HOUSE,
        FOUR_OF_A_KIND,
        STRAIGHT_FLUSH,
        ROYAL_STRAIGHT_FLUSH,
    }

    /// <summary>
    /// Where the game scene returns to; int constants, because the same int field
    /// (GameDataManager.m_nStageSceneChange) is also set to the literal 1.
    /// </summary>
    public static class E_SCENE_CHANGE_TYPE
    {
        public const int CHAPTER_SCENE = 1;
        public const int STAGE_SCENE = 2;
        public const int GAME_SCENE = 3;
    }

    // TIME_ATTACK counts a time limit down; NORMAL counts the play time up (stars, time bonus)
    public enum E_STAGE_TYPE
    {
        TIME_ATTACK = 0,
        NORMAL = 1,
    }

    // 카드 테이블 위치 (LOCK_1..5 = 2..6, TABLEAU_1..7 = 7..13 : GameManager)
    public enum E_TABLE_POSITION
    {
        NONE = 0,
        DEALER = 1,
        LOCK_1 = 2,
        LOCK_2,
        LOCK_3,
        LOCK_4,
        LOCK_5,
        TABLEAU_1 = 7,
        TABLEAU_2,
        TABLEAU_3,
        TABLEAU_4,
        TABLEAU_5,
        TABLEAU_6,
        TABLEAU_7,
    }

    public enum E_UNITYADS_TYPE
    {
        U_COFFBEAN = 0,
        U_TV,
    }

    // 서버 결과 코드 (code.logic)
    public enum RDB_RESULT_CODE
    {
        SUCCESS = 0,
        SESSION_REFRESH = 12,
        UPDATE_GOOGLE_STORE = -99999999,
    }
}
