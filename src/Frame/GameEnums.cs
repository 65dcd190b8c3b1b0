/// <summary>
/// The scenes. 0..4 index SceneManager's scene array; None lies outside it. The names are also the
/// resource folders of each scene's sounds (SoundManager).
/// </summary>
public enum SceneType
{
    GooleScene = 0,
    StartScene = 1,
    LogoScene = 2,
    StageScene = 3,
    GameScene = 4,
    None = 5,
}

public enum GameSceneState
{
    GameReady = 0,
    GameStart,
    GameOver,
    GameOverCard,
    GameOverTime,
    GameOverWin,
    GameOverEnd,
}

// 사운드 재생 방식
public enum PlayType
{
    OneShot = 0,
    Loop,
}

// 전역 사운드 (이름이 AudioClips/GlobalSound 의 클립 이름)
public enum GlobalSound
{
    BGMLogoScene = 0,
    button_close,
    card_deck_change,
    error_popup,
    open_window,
}

// 로고 씬 사운드 (AudioClips/LogoScene, 사용하는 클립 없음)
public enum LogoSceneSound
{
}

// 스테이지 씬 사운드 (이름이 AudioClips/StageScene 의 클립 이름)
public enum StageSceneSound
{
    Roulette = 0,
    collect_gold,
}

// 게임 씬 사운드 (이름이 AudioClips/GameScene 의 클립 이름)
public enum GameSceneSound
{
    cant_move = 0,
    card_bonus,
    card_get,
    card_move_lock,
    close_slot,
    combo,
    deck_card,
    extra_time,
    fail,
    family,
    hintGrass,
    item_keycard,
    item_undo,
    item_wildcard,
    out_of_move,
    ranker_popup,
    result_clap1_2,
    result_clap3,
    result_star1,
    result_star2,
    result_star3,
    win,
    wrong_card_draw,
}

// 상점 상품 코드 (서버 shop 테이블의 product)
public enum ShopType
{
    CASH = 2,
}

/// <summary>
/// Item product codes of the server shop table (its product field). They must differ from the
/// other product codes the game tests: 2 (cash / coffee beans), 6, 9 and 10 (FreeShopPopup).
/// The order follows the item slots: _nowItem[0] wild card, [1] unlock, [2] undo.
/// </summary>
public enum ProductType
{
    WILDCARD = 3,
    UNLOCK = 4,
    UNDO = 5,
}

// 상점 판매 방식 (서버 shop 테이블의 sell_type)
public enum ShopProduct
{
    USER_SELL_PAY = 1,
}

// 상점 재화 종류 (서버 shop 테이블의 type)
public enum Type
{
    RUBY = 3,
}
