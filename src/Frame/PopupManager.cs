using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the open popups and drives them the way SceneManager drives scenes. ShowPopup returns the
/// new popup before its LoadPopup runs, so callers set it up first (AlertPopup builds its object
/// only in SetMessageText). On the manager's next Update the popup loads, on the one after it runs
/// LateLoadPopup, and from then on UpdatePopup every frame and UpdateGUI from OnGUI.
/// </summary>
[AddComponentMenu("Project/Global/Managers/PopupManager")]
public class PopupManager : MonoBehaviour
{
    private class PopupState
    {
        public PopupBase m_Popup;
        public bool m_IsLoadCalled = false;
        public bool m_IsLateLoadCalled = false;
    }

    // 열려있는 팝업 리스트 (열린 순서)
    private List<PopupState> m_PopupList = new List<PopupState>();

    private void Update()
    {
        // A popup may show or destroy popups from its own calls, so the open list is walked on a
        // copy and a popup destroyed meanwhile is skipped.
        PopupState[] popupList = m_PopupList.ToArray();
        for (int i = 0; i < popupList.Length; i++)
        {
            PopupState state = popupList[i];
            if (false == m_PopupList.Contains(state))
            {
                continue;
            }

            if (false == state.m_IsLoadCalled)
            {
                state.m_IsLoadCalled = true;
                state.m_Popup.LoadPopup();
            }
            else if (false == state.m_IsLateLoadCalled)
            {
                state.m_IsLateLoadCalled = true;
                state.m_Popup.LateLoadPopup();
            }
            else
            {
                state.m_Popup.UpdatePopup();
            }
        }
    }

    private void OnGUI()
    {
        PopupState[] popupList = m_PopupList.ToArray();
        for (int i = 0; i < popupList.Length; i++)
        {
            if (true == popupList[i].m_IsLateLoadCalled && m_PopupList.Contains(popupList[i]))
            {
                popupList[i].m_Popup.UpdateGUI();
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        PopupState[] popupList = m_PopupList.ToArray();
        for (int i = 0; i < popupList.Length; i++)
        {
            popupList[i].m_Popup.OnApplicationPause(pause);
        }
    }

    private void OnApplicationQuit()
    {
        PopupState[] popupList = m_PopupList.ToArray();
        for (int i = 0; i < popupList.Length; i++)
        {
            popupList[i].m_Popup.OnApplicationQuit();
        }
    }

    /// <summary>
    /// Creates and keeps the popup of that type; its LoadPopup runs on the next Update.
    /// </summary>
    public PopupBase ShowPopup(PopupType type)
    {
        PopupState state = new PopupState();
        state.m_Popup = CreatePopup(type);
        m_PopupList.Add(state);

        return state.m_Popup;
    }

    /// <summary>
    /// Takes null and a popup that is already gone (callers pass GameDataManager's basePopup). The
    /// popup leaves the list before its DestroyPopup runs, so the callbacks fired there may show the
    /// next popup, and a second call for the same popup does nothing.
    /// </summary>
    public void DestroyPopup(PopupBase popup)
    {
        if (null == popup)
        {
            return;
        }

        int index = m_PopupList.FindIndex(state => state.m_Popup == popup);
        if (index < 0)
        {
            return;
        }

        m_PopupList.RemoveAt(index);
        popup.DestroyPopup();
    }

    /// <summary>
    /// Destroys the popups open at the time of the call, newest first. Popups shown by their
    /// destroy callbacks stay open.
    /// </summary>
    public void DestroyAllPopup()
    {
        PopupState[] popupList = m_PopupList.ToArray();
        for (int i = popupList.Length - 1; i >= 0; i--)
        {
            DestroyPopup(popupList[i].m_Popup);
        }
    }

    public bool HasPopup()
    {
        return m_PopupList.Count > 0;
    }

    // 내부 멤버 함수
    private PopupBase CreatePopup(PopupType type)
    {
        switch (type)
        {
            case PopupType.Alert:               return new AlertPopup();
            case PopupType.Cash:                return new CashPopUp();
            case PopupType.CashBuyResult:       return new CashBuyResultPopup();
            case PopupType.Confirm:             return new ConfirmPopup();
            case PopupType.CountryConfirm:      return new CountryConfirmPopup();
            case PopupType.CouponCode:          return new CouponCodePopup();
            case PopupType.CouponCodeAlert:     return new CouponCodeAlert();
            case PopupType.FreeShop:            return new FreeShopPopup();
            case PopupType.Friend:              return new FriendPopup();
            case PopupType.GamePause:           return new GamePausePopup();
            case PopupType.GameResult:          return new GameResultPopup();
            case PopupType.ItemBuyResult:       return new ItemBuyResultPopup();
            case PopupType.Language:            return new LanguagePopup();
            case PopupType.Logout:              return new LogoutPopup();
            case PopupType.NetworkError:        return new NetworkErrorPopup();
            case PopupType.NickCountryChange:   return new NickCountryChangePopup();
            case PopupType.NickNameError:       return new NickNameErrorPopup();
            case PopupType.NicknameConfirm:     return new NicknameConfirmPopup();
            case PopupType.PokerBonus:          return new PokerBonusPopup();
            case PopupType.Rating:              return new RatingPopup();
            case PopupType.Settings:            return new SettingsPopup();
            case PopupType.TutorialComple:      return new TutorialComplePopup();
            case PopupType.WebView:             return new WebViewPopup();
            case PopupType.ChapterClear:        return new ChapterClearPopup();
            case PopupType.ChapterComple:       return new ChapterComplePopup();
            case PopupType.CoffeeBeans:         return new CoffeeBeansPopup();
            case PopupType.Cost:                return new CostPopup();
            case PopupType.CountryChange:       return new CountryChangePopup();
            case PopupType.Lesson:              return new LessonPopup();
            case PopupType.NicknameChange:      return new NicknameChangePopup();
            case PopupType.Roulette:            return new RoulettePopup();
            case PopupType.Undo:                return new UndoPopup();
            case PopupType.Unlock:              return new UnlockPopup();
            case PopupType.WildCard:            return new WildCardPopup();
        }

        // Every PopupType has a case above.
        throw new System.ArgumentException("PopupManager::ShowPopup -> unknown popup type: " + type);
    }
}
