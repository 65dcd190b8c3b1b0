/*
 * Lets the player pick one of ten UI languages. LoadPopup allocates the ten-slot button array,
 * instantiates the prefab under the UI root and caches the buttons and labels. LanguageFunction
 * then applies the stored ConfigData.LOCALIZATIONType: it sets Localization.language and moves a
 * check mark beside the matching button. Each button click writes its index into LOCALIZATIONType,
 * re-runs that step, and refreshes both the StageScene's labels and this popup's own. Closing runs
 * the callback, sets GameDataManager.m_bSettingsClose, destroys the popup and reopens the settings
 * popup with the same StageScene.
 */
using UnityEngine;


public class LanguagePopup : PopupBase
{
    /// <summary>
    /// Must be assigned before any language button is clicked, since OnNationSelectClick calls
    /// InitUIControls on it. It is also handed to the reopened settings popup.
    /// </summary>
    public StageScene m_StageScene = null;

    GameObject m_GUIParent;
    GameObject m_LanguagePopup;
    GameObject m_PopupParentObj;
    LanguagePopupDelegate m_LanguageCallBack = null;

    /// <summary>
    /// Slot i holds the prefab child "NationView/(i+1)", and i is also the LOCALIZATIONType value
    /// its click sets.
    /// </summary>
    GameObject[] m_NationSelectObj;
    /// <summary>
    /// The single check mark that LanguageFunction moves next to the selected language button.
    /// </summary>
    GameObject m_NationCheckObj;
    GameObject m_CloseBtnObj;

    UILabel m_LanguageText;
    UILabel m_CloseText;

    Vector3 m_CheckPosition;
    public delegate void LanguagePopupDelegate();

    public override void LoadPopup()
    {
        // Allocated before FindGameObjects, which fills every slot. The ten here must match the
        // loop bound there and the ten handlers in InitHUD.
        m_NationSelectObj = new GameObject[10];

        FindGameObjects();
        InitUIControls();
        InitHUD();
        // Runs after the lookups, so the check mark and the button positions it copies already
        // exist.
        LanguageFunction();

        m_LanguagePopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }
    public override void LateLoadPopup()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
        GameDataManager.instance.basePopup = this;
    }
    public override void DestroyPopup()
    {
        if (m_LanguageCallBack != null) { m_LanguageCallBack(); }
        m_LanguageCallBack = null;

        Destroy(m_LanguagePopup);

        GameDataManager.instance.basePopup = null;
    }

    public void SetDelegate(LanguagePopupDelegate dele) { m_LanguageCallBack = dele; }
    public void AddDelegate(LanguagePopupDelegate dele) { m_LanguageCallBack += dele; }

    void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;
        m_LanguagePopup = Instantiate(Resources.Load("Prefabs/Popup/LanguagePopup")) as GameObject;
        m_LanguagePopup.transform.parent = m_GUIParent.transform;
        m_PopupParentObj = m_LanguagePopup.transform.FindChild("Popup").gameObject;

        //Nation button
        for (int i = 0; i < 10; ++i)
        {
            // For i = 0 the path is "NationView/1"; the last one is "NationView/10".
            m_NationSelectObj[i] = m_PopupParentObj.transform.FindChild("NationView" + "/" + (i + 1).ToString()).gameObject;
        }
        m_NationCheckObj = m_PopupParentObj.transform.FindChild("CheckSprite").gameObject;

        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("QuitSprite").gameObject;

        m_LanguageText = m_PopupParentObj.transform.FindChild("NationLabel").GetComponent<UILabel>();
        m_CloseText = m_PopupParentObj.transform.FindChild("QuitSprite/Label").GetComponent<UILabel>();
    }
    void InitUIControls()
    {
        m_LanguageText.text = Localization.Get("language");
        m_CloseText.text = Localization.Get("close");
    }
    void InitHUD()
    {
        // Uses = rather than +=, so any onClick handler already on these objects is replaced.
        UIEventListener.Get(m_CloseBtnObj).onClick = (sender) =>
        {
            OnCloseBtnClick();
        };


        // Each handler stores its own array index as the language type before refreshing. With one
        // handler per slot, a type set from here always stays within 0 to 9.
        UIEventListener.Get(m_NationSelectObj[0]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 0;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[1]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 1;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[2]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 2;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[3]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 3;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[4]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 4;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[5]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 5;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[6]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 6;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[7]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 7;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[8]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 8;
            OnNationSelectClick();
        };
        UIEventListener.Get(m_NationSelectObj[9]).onClick = (sender) =>
        {
            GLS.Inst.ConfigData.LOCALIZATIONType = 9;
            OnNationSelectClick();
        };
    }

    void OnCloseBtnClick()
    {
        if (m_LanguageCallBack != null) { m_LanguageCallBack(); }
        m_LanguageCallBack = null;

        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
        // Set before the settings popup is shown; LessonPopup.LateLoadPopup sets the same flag
        // back to false.
        GameDataManager.instance.m_bSettingsClose = true;
        GLS.Inst.PopupMgr.DestroyPopup(this);

        // Reopens the settings popup after this one is destroyed and passes on the StageScene
        // reference.
        SettingsPopup settingPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Settings) as SettingsPopup;
        settingPopup.m_StageScene = m_StageScene;
    }

    /// <summary>
    /// Order matters: the language must change first so that the Localization.Get calls made by
    /// both InitUIControls methods return text in the newly chosen language.
    /// </summary>
    void OnNationSelectClick()
    {
        LanguageFunction();
        m_StageScene.InitUIControls();
        InitUIControls();
    }

    /// <summary>
    /// Maps types 0 to 9 onto a Localization.language name and moves the check mark to an x offset
    /// set per language. It takes y and z from the matching button, so the mark sits on that row.
    /// For example, type 4 puts it at x -162 on the row of button slot 4. Any other type changes
    /// neither the language nor the check mark.
    /// </summary>
    void LanguageFunction()
    {
        if (GLS.Inst.ConfigData.LOCALIZATIONType == 0)
        {
            Localization.language = "English";
            m_NationCheckObj.transform.localPosition = new Vector3(-80.0f, m_NationSelectObj[0].transform.localPosition.y, m_NationSelectObj[0].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 1)
        {
            Localization.language = "Deutsch";
            m_NationCheckObj.transform.localPosition = new Vector3(-80.0f, m_NationSelectObj[1].transform.localPosition.y, m_NationSelectObj[1].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 2)
        {
            Localization.language = "Español";
            m_NationCheckObj.transform.localPosition = new Vector3(-85.0f, m_NationSelectObj[2].transform.localPosition.y, m_NationSelectObj[2].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 3)
        {
            Localization.language = "Français";
            m_NationCheckObj.transform.localPosition = new Vector3(-90.0f, m_NationSelectObj[3].transform.localPosition.y, m_NationSelectObj[3].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 4)
        {
            Localization.language = "Bahasa Indonesia";
            m_NationCheckObj.transform.localPosition = new Vector3(-162.0f, m_NationSelectObj[4].transform.localPosition.y, m_NationSelectObj[4].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 5)
        {
            Localization.language = "日本語";
            m_NationCheckObj.transform.localPosition = new Vector3(-60.0f, m_NationSelectObj[5].transform.localPosition.y, m_NationSelectObj[5].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 6)
        {
            Localization.language = "Portugués";
            m_NationCheckObj.transform.localPosition = new Vector3(-100.0f, m_NationSelectObj[6].transform.localPosition.y, m_NationSelectObj[6].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 7)
        {
            Localization.language = "简体字";
            m_NationCheckObj.transform.localPosition = new Vector3(-67.0f, m_NationSelectObj[7].transform.localPosition.y, m_NationSelectObj[7].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 8)
        {
            Localization.language = "繁體字";
            m_NationCheckObj.transform.localPosition = new Vector3(-67.0f, m_NationSelectObj[8].transform.localPosition.y, m_NationSelectObj[8].transform.localPosition.z);
        }
        else if (GLS.Inst.ConfigData.LOCALIZATIONType == 9)
        {
            Localization.language = "ภาษาไทย";
            m_NationCheckObj.transform.localPosition = new Vector3(-85.0f, m_NationSelectObj[9].transform.localPosition.y, m_NationSelectObj[9].transform.localPosition.z);
        }
    }
}
