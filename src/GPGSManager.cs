using UnityEngine;
using GooglePlayGames;
using System;

/// <summary>
/// Wraps Unity's Social API backed by the Google Play Games platform. Every query and report below
/// is skipped while bLogin is false, so calls made before sign-in are dropped, not queued.
/// </summary>
public class GPGSManager : MonoBehaviour
{
    /// <summary>
    /// Deferred action to run once sign-in succeeds: 1 opens the achievements screen, 2 the
    /// leaderboard, any other value does nothing. It is reset to 0 after a successful sign-in, so a
    /// pending request fires at most once.
    /// </summary>
    public Int32 nKind { get; set; }

    public GPGSManager()
    {
    }
    public Boolean bLogin { get; set; }

    /// <summary>
    /// Never read or written inside this class.
    /// </summary>
    public Boolean bInit { get; set; }

    /// <summary>
    /// Must run before LoginGPGS: Activate makes Play Games the active Social platform, which the
    /// cast in LogoutGPGS depends on. It also marks the player as signed out.
    /// </summary>
    public void InitializeGPGS()
    {
        bLogin = false;

        PlayGamesPlatform.Activate();

    }

    /// <summary>
    /// Does nothing when already signed in, so a repeat call never starts a second authentication.
    /// The result arrives later through LoginCallBackGPGS.
    /// </summary>
    public void LoginGPGS()
    {
        if (!bLogin)
        {
            Social.localUser.Authenticate(LoginCallBackGPGS);
        }
    }

    /// <summary>
    /// The sign-in result becomes bLogin, and every other method here checks that flag.
    /// </summary>
    public void LoginCallBackGPGS( Boolean result)
    {
        bLogin = result;

        if(bLogin)
        {
            if (nKind == 1)
            {
                ShowAchievementsUI();
            }
            else if(nKind == 2)
            {
                ShowLeaderboardUI();
            }
            // Cleared only on success; after a failed sign-in a pending nKind stays set and fires
            // on the next successful sign-in.
            nKind = 0;
        }
        else
        {
            // On failure only the game-wide flag is cleared here; on success this class never sets
            // it true, so that is left to other code.
            GameDataManager.instance.m_bGooglePlayLogin = false;
        }

        // Runs on both success and failure, so any loading indicator shown before sign-in is
        // hidden whatever the outcome.
        GLS.Inst.LoadingUI.Show(false);
    }

    // GPGS 로그아웃
    public void LogoutGPGS()
    {
        // Skipped when signed out, so the loading indicator and the game-wide flag are left
        // untouched in that case.
        if (bLogin)
        {
            // 로그아웃
            ((PlayGamesPlatform)Social.Active).SignOut();
            bLogin = false;
            GLS.Inst.LoadingUI.Show(false);
            GameDataManager.instance.m_bGooglePlayLogin = false;
        }
    }


    /// <summary>
    /// Returns null when not signed in; callers must handle null here and in the two name and id
    /// getters below.
    /// </summary>
    public Texture2D GetImageGPGS()
    {
        if (bLogin)
        {
            return Social.localUser.image;
        }
        return null;
    }

    public string GetNameGPGS()
    {
        if (bLogin)
        {
            return Social.localUser.userName;
        }
        return null;
    }

    public string GetIdGPGS()
    {
        if (bLogin)
        {
            return Social.localUser.id;
        }
        return null;
    }


    /// <summary>
    /// Only opens when signed in; to open it right after a sign-in, set nKind to 2 and call
    /// LoginGPGS instead.
    /// </summary>
    public void ShowLeaderboardUI()
    {
        if (bLogin)
        {
            // 리더보드 창 보이기
            Social.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// Only opens when signed in; to open it right after a sign-in, set nKind to 1 and call
    /// LoginGPGS instead.
    /// </summary>
    public void ShowAchievementsUI()
    {
        if (bLogin)
        {
            // 업적 창 보이기
            Social.ShowAchievementsUI();
        }
    }
    
    /// <summary>
    /// The total score is read before the sign-in check. The leaderboard id is passed as a fixed
    /// string, and the outcome in the callback is ignored.
    /// </summary>
    public void PostToTouchablesLeaderboard()
    {
        Int64 nScore = GameDataManager.instance.m_lGameTotalScore;

        if (bLogin)
        {
            Social.ReportScore(nScore, "LEADERBOARD_ID_TOUCHABLES", (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }

    /// <summary>
    /// Each PostToCard_deck_NN method reports 100 percent progress, which fully unlocks that deck's
    /// achievement in one step. Calling it again sends the same report again. The success flag is
    /// ignored, so a failed report is neither retried nor surfaced.
    /// </summary>
    public void PostToCard_deck_11Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_11", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }

    public void PostToCard_deck_12Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_12", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_13Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_13", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_14Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_14", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_15Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_15", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_21Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_21", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_22Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_22", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_23Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_23", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_24Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_24", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_25Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_25", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_31Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_31", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_32Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_32", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_33Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_33", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_34Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_34", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_35Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_35", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_41Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_41", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_42Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_42", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_43Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_43", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_44Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_44", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_45Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_45", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_51Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_51", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_52Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_52", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_53Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_53", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_54Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_54", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    public void PostToCard_deck_55Achievements()
    {
        if (bLogin)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_CARD_DECK_55", 100.0f, (bool success) =>
            {
                // 결과는 success를 통해 체크할 수 있음.
            });
        }
    }
    
}
