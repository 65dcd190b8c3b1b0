/*
 * Lesson menu offering five tutorials: basic, special cards, wild card, unlock and undo. LoadPopup
 * instantiates the prefab, parks the panel far above its final spot, looks up its widgets, enables
 * and colours each entry from the ConfigData tutorial flags, wires the handlers, then tweens the
 * panel to the origin. Until TUTORIALBasic is set, the close button is hidden and a marker sprite
 * bobs, so the player can leave only by choosing a lesson. Each lesson click fires the callback,
 * destroys the popup, records the chosen index in GameDataManager and calls
 * StageScene.TutorialGameStart.
 */
using UnityEngine;


public class LessonPopup : PopupBase
{
    /// <summary>
    /// Must be set before a lesson is chosen, since every lesson handler calls TutorialGameStart on
    /// it.
    /// </summary>
    public StageScene m_StageScene = null;

    GameObject m_GUIParent;
    GameObject m_LessonPopup;
    GameObject m_PopupParentObj;
    GameObject m_BasicBtnObj;
    GameObject m_CardsBtnObj;
    GameObject m_WildCardBtnObj;
    GameObject m_UnlockBtnObj;
    GameObject m_UndoBtnObj;
    GameObject m_CloseBtnObj;

    /// <summary>
    /// Marker sprite that bobs while TUTORIALBasic is false and is hidden once it is true.
    /// </summary>
    GameObject SelectSpriteObj;

    UILabel m_LessonText;
    UILabel m_BasicText;
    UILabel m_CardsText;
    UILabel m_WildCardText;
    UILabel m_UnlockText;
    UILabel m_UndoText;
    UILabel m_CloseText;

    LessonPopupDelegate m_LessonPopupCallBack = null;

    public delegate void LessonPopupDelegate();

    public override void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();

        // Assigning the parent keeps the world scale, so both levels are reset to unit scale
        // before the tween starts.
        m_LessonPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;

        // Moves the panel from its off-screen start to the origin over 0.5 seconds at constant
        // speed.
        TweenPosition.Begin(m_PopupParentObj, 0.5f, new Vector3(0.0f, 0.0f, 0.0f)).method = UITweener.Method.Linear;

        if (!GLS.Inst.ConfigData.TUTORIALBasic)
        {
            // Copies the marker's position and lowers it by 10, so the ping-pong tween swings it
            // repeatedly between its prefab position and 10 units below.
            Vector3 lightPos = SelectSpriteObj.transform.localPosition;
            lightPos.y -= 10.0f;
            TweenPosition.Begin(SelectSpriteObj, 0.5f, lightPos).style = UITweener.Style.PingPong;
        }
    }
    public override void LateLoadPopup()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
        // Resets the flag that LanguagePopup's close handler sets to true.
        GameDataManager.instance.m_bSettingsClose = false;
        GameDataManager.instance.basePopup = this;
    }
    public override void DestroyPopup()
    {
        if (m_LessonPopupCallBack != null) { m_LessonPopupCallBack(); }
        m_LessonPopupCallBack = null;

        Destroy(m_LessonPopup);

        GameDataManager.instance.basePopup = null;
    }
    public override void UpdatePopup()
    {
    }

    /// <summary>
    /// SetDelegate replaces the stored callback; AddDelegate appends to it.
    /// </summary>
    public void SetDelegate(LessonPopupDelegate dele) { m_LessonPopupCallBack = dele; }
    public void AddDelegate(LessonPopupDelegate dele) { m_LessonPopupCallBack += dele; }

    void FindGameObjects()
    {
        Vector3 startPos = Vector3.zero;

        m_GUIParent = GLS.Inst.UIMgrObj;
        m_LessonPopup = Instantiate(Resources.Load("Prefabs/Popup/LessonPopup")) as GameObject;
        m_LessonPopup.transform.parent = m_GUIParent.transform;
        m_PopupParentObj = m_LessonPopup.transform.FindChild("Popup").gameObject;


        startPos = m_PopupParentObj.transform.localPosition;
        startPos.x = 0.0f;
        // Starts the panel at x 0 and y twice the screen height while keeping its z, for example y
        // 2160 on a 1080-pixel screen. LoadPopup then tweens it down to the origin.
        startPos.y = Screen.height * 2;
        m_PopupParentObj.transform.localPosition = startPos;

        // The click targets are the OnSprite children, so hiding one in InitUIControls leaves that
        // lesson without a clickable button.
        m_BasicBtnObj = m_PopupParentObj.transform.FindChild("BasicSprite/OnSprite").gameObject;
        m_CardsBtnObj = m_PopupParentObj.transform.FindChild("CardsSprite/OnSprite").gameObject;
        m_WildCardBtnObj = m_PopupParentObj.transform.FindChild("WildCardSprite/OnSprite").gameObject;
        m_UnlockBtnObj = m_PopupParentObj.transform.FindChild("UnlockSprite/OnSprite").gameObject;
        m_UndoBtnObj = m_PopupParentObj.transform.FindChild("UndoSprite/OnSprite").gameObject;
        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("QuitSprite").gameObject;

        SelectSpriteObj = m_PopupParentObj.transform.FindChild("SelectSprite").gameObject;

        m_LessonText = m_PopupParentObj.transform.FindChild("NationLabel").GetComponent<UILabel>();
        m_BasicText = m_PopupParentObj.transform.FindChild("BasicSprite/Label").GetComponent<UILabel>();
        m_CardsText = m_PopupParentObj.transform.FindChild("CardsSprite/Label").GetComponent<UILabel>();
        m_WildCardText = m_PopupParentObj.transform.FindChild("WildCardSprite/Label").GetComponent<UILabel>();
        m_UnlockText = m_PopupParentObj.transform.FindChild("UnlockSprite/Label").GetComponent<UILabel>();
        m_UndoText = m_PopupParentObj.transform.FindChild("UndoSprite/Label").GetComponent<UILabel>();
        m_CloseText = m_PopupParentObj.transform.FindChild("QuitSprite/Label").GetComponent<UILabel>();
    }
    void InitUIControls()
    {
        m_LessonText.text = Localization.Get("solitaireLesson");
        m_BasicText.text = Localization.Get("basic");
        m_CardsText.text = Localization.Get("specialCardsLine");
        m_WildCardText.text = Localization.Get("itemWildCard");
        m_UnlockText.text = Localization.Get("itemUnlock");
        m_UndoText.text = Localization.Get("itemUndo");
        m_CloseText.text = Localization.Get("close");

        // Basic is always offered; every other lesson is offered only once its ConfigData tutorial
        // flag is true.
        m_BasicBtnObj.SetActive(true);
        m_CardsBtnObj.SetActive(GLS.Inst.ConfigData.TUTORIALCards);
        m_WildCardBtnObj.SetActive(GLS.Inst.ConfigData.TUTORIALWildCard);
        m_UnlockBtnObj.SetActive(GLS.Inst.ConfigData.TUTORIALUnlock);
        m_UndoBtnObj.SetActive(GLS.Inst.ConfigData.TUTORIALUndo);

        // Locked entries get a grey label (128/255 per channel), and unlocked ones get the shared
        // highlight colour.
        if (!GLS.Inst.ConfigData.TUTORIALCards)
        {
            m_CardsText.color = new Color(0.50196078f, 0.50196078f, 0.50196078f);
        }
        else
        {
            m_CardsText.color = new Color(1.0f, 0.78823529f, 0.27843137f);
        }
        if (!GLS.Inst.ConfigData.TUTORIALWildCard)
        {
            m_WildCardText.color = new Color(0.50196078f, 0.50196078f, 0.50196078f);
        }
        else
        {
            m_WildCardText.color = new Color(1.0f, 0.78823529f, 0.27843137f);
        }
        if (!GLS.Inst.ConfigData.TUTORIALUnlock)
        {
            m_UnlockText.color = new Color(0.50196078f, 0.50196078f, 0.50196078f);
        }
        else
        {
            m_UnlockText.color = new Color(1.0f, 0.78823529f, 0.27843137f);
        }
        if (!GLS.Inst.ConfigData.TUTORIALUndo)
        {
            m_UndoText.color = new Color(0.50196078f, 0.50196078f, 0.50196078f);
        }
        else
        {
            m_UndoText.color = new Color(1.0f, 0.78823529f, 0.27843137f);
        }

        // Before the basic tutorial is done, the close button is hidden, so the player must choose
        // a lesson; afterwards the marker is hidden instead.
        if (!GLS.Inst.ConfigData.TUTORIALBasic)
        {
            m_CloseBtnObj.SetActive(false);
        }
        else if (GLS.Inst.ConfigData.TUTORIALBasic)
        {
            SelectSpriteObj.SetActive(false);
        }

        // Called last so the handlers attach to the objects configured above. Each call replaces
        // the onClick handlers rather than adding to them.
        InitHUD();
    }

    void InitHUD()
    {
        UIEventListener.Get(m_BasicBtnObj).onClick = (sender) =>
        {
            // Clicks are ignored while GameDataManager.m_fCheckEscTime is above zero.
            if (GameDataManager.instance.m_fCheckEscTime > 0.0f) { return; }
            OnBasicBtnClick();
        };
        UIEventListener.Get(m_CardsBtnObj).onClick = (sender) =>
        {
            if (GameDataManager.instance.m_fCheckEscTime > 0.0f) { return; }
            OnCardsBtnClick();
        };
        UIEventListener.Get(m_WildCardBtnObj).onClick = (sender) =>
        {
            if (GameDataManager.instance.m_fCheckEscTime > 0.0f) { return; }
            OnWildCardBtnClick();
        };
        UIEventListener.Get(m_UnlockBtnObj).onClick = (sender) =>
        {
            if (GameDataManager.instance.m_fCheckEscTime > 0.0f) { return; }
            OnUnlockBtnClick();
        };
        UIEventListener.Get(m_UndoBtnObj).onClick = (sender) =>
        {
            if (GameDataManager.instance.m_fCheckEscTime > 0.0f) { return; }
            OnUndoBtnClick();
        };
        UIEventListener.Get(m_CloseBtnObj).onClick = (sender) =>
        {
            if (GameDataManager.instance.m_fCheckEscTime > 0.0f) { return; }
            OnCloseBtnClick();
        };
    }

    /// <summary>
    /// The lesson handlers share one order: run and clear the callback, play the close sound,
    /// destroy the popup and clear basePopup. They then set m_bTutorialStart and the tutorial index
    /// (Basic 0 through Undo 4) before TutorialGameStart reads them.
    /// </summary>
    void OnBasicBtnClick()
    {
        if (m_LessonPopupCallBack != null) { m_LessonPopupCallBack(); }
        // Cleared before destruction, so a later DestroyPopup on this instance does not run it
        // again.
        m_LessonPopupCallBack = null;

        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
        GameDataManager.instance.basePopup = null;

        // Logs the analytics event only on the first basic run, while TUTORIALBasic is still
        // false.
        if (!GLS.Inst.ConfigData.TUTORIALBasic)
        {
            GoogleAnalyticsManager.instance.SetLogEvent("Unique", "tut_1_enter", "1차 튜토리얼 | Basic 시작 (입장)", 1);
        }

        GameDataManager.instance.m_bTutorialStart = true;
        GameDataManager.instance.m_nTutotialIndex = 0;

        m_StageScene.TutorialGameStart();
    }
    void OnCardsBtnClick()
    {
        if (m_LessonPopupCallBack != null) { m_LessonPopupCallBack(); }
        m_LessonPopupCallBack = null;

        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
        GameDataManager.instance.basePopup = null;

        GameDataManager.instance.m_bTutorialStart = true;
        GameDataManager.instance.m_nTutotialIndex = 1;

        m_StageScene.TutorialGameStart();
    }
    void OnWildCardBtnClick()
    {
        if (m_LessonPopupCallBack != null) { m_LessonPopupCallBack(); }
        m_LessonPopupCallBack = null;

        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
        GameDataManager.instance.basePopup = null;

        GameDataManager.instance.m_bTutorialStart = true;
        GameDataManager.instance.m_nTutotialIndex = 2;

        m_StageScene.TutorialGameStart();
    }
    void OnUnlockBtnClick()
    {
        if (m_LessonPopupCallBack != null) { m_LessonPopupCallBack(); }
        m_LessonPopupCallBack = null;

        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
        GameDataManager.instance.basePopup = null;

        GameDataManager.instance.m_bTutorialStart = true;
        GameDataManager.instance.m_nTutotialIndex = 3;

        m_StageScene.TutorialGameStart();
    }
    void OnUndoBtnClick()
    {
        if (m_LessonPopupCallBack != null) { m_LessonPopupCallBack(); }
        m_LessonPopupCallBack = null;

        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
        GameDataManager.instance.basePopup = null;

        GameDataManager.instance.m_bTutorialStart = true;
        GameDataManager.instance.m_nTutotialIndex = 4;

        m_StageScene.TutorialGameStart();
    }
    /// <summary>
    /// Closing only runs the callback and destroys the popup; no tutorial state changes.
    /// </summary>
    void OnCloseBtnClick()
    {
        if (m_LessonPopupCallBack != null) { m_LessonPopupCallBack(); }
        m_LessonPopupCallBack = null;

        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        GLS.Inst.PopupMgr.DestroyPopup(this);
        GameDataManager.instance.basePopup = null;
    }
}
