/// <summary>
/// One value per popup class; PopupManager.ShowPopup creates the class for the type. The last
/// eleven are the popups that the stage screen opens.
/// </summary>
public enum PopupType
{
    Alert = 0,              // AlertPopup
    Cash,                   // CashPopUp
    CashBuyResult,          // CashBuyResultPopup
    Confirm,                // ConfirmPopup
    CountryConfirm,         // CountryConfirmPopup
    CouponCode,             // CouponCodePopup
    CouponCodeAlert,        // CouponCodeAlert
    FreeShop,               // FreeShopPopup
    Friend,                 // FriendPopup
    GamePause,              // GamePausePopup
    GameResult,             // GameResultPopup
    ItemBuyResult,          // ItemBuyResultPopup
    Language,               // LanguagePopup
    Logout,                 // LogoutPopup
    NetworkError,           // NetworkErrorPopup
    NickCountryChange,      // NickCountryChangePopup
    NickNameError,          // NickNameErrorPopup
    NicknameConfirm,        // NicknameConfirmPopup
    PokerBonus,             // PokerBonusPopup
    Rating,                 // RatingPopup
    Settings,               // SettingsPopup
    TutorialComple,         // TutorialComplePopup
    WebView,                // WebViewPopup

    ChapterClear,           // ChapterClearPopup
    ChapterComple,          // ChapterComplePopup
    CoffeeBeans,            // CoffeeBeansPopup
    Cost,                   // CostPopup
    CountryChange,          // CountryChangePopup
    Lesson,                 // LessonPopup
    NicknameChange,         // NicknameChangePopup
    Roulette,               // RoulettePopup
    Undo,                   // UndoPopup
    Unlock,                 // UnlockPopup
    WildCard,               // WildCardPopup
}
