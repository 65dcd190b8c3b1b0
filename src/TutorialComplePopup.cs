/*
 * Builds the tutorial-complete popup from a Resources prefab and fills its labels and icon for the
 * tutorial that GameDataManager's current tutorial index points at. LoadPopup must find the
 * prefab's children before InitUIControls writes to them. LateLoadPopup then plays the open sound
 * and registers this popup as basePopup. DestroyPopup fires the stored callback once, destroys the
 * instance and clears basePopup.
 */
using System;
using UnityEngine;

public class TutorialComplePopup : PopupBase
{
    public delegate void AlertPopupDelegate();
    private GameObject m_GUIParent;
    private GameObject m_AlertPopup;
    private GameObject m_PopupParentObj;
    private GameObject m_CloseBtnObj;

    private UISprite m_TutoSprite;
    private UILabel m_TitleText;
    private UILabel m_HandText;
    private UILabel m_TutoNameText;
    private UILabel m_CloseText;

    /// <summary>
    /// DestroyPopup invokes this and then sets it to null, so it runs at most once per assignment.
    /// </summary>
    private AlertPopupDelegate m_AlertCallBack = null;

    public override void LoadPopup()
    {
        FindGameObjects();
        InitUIControls();
        m_AlertPopup.transform.localScale = Vector3.one;
        m_PopupParentObj.transform.localScale = Vector3.one;
    }

    public override void LateLoadPopup()
    {
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
        GameDataManager.instance.basePopup = this;
    }

    public override void DestroyPopup()
    {
        if(m_AlertCallBack != null)
        {
            m_AlertCallBack();
            m_AlertCallBack = null;
        }
        GameObject.Destroy(m_AlertPopup);
        GameDataManager.instance.basePopup = null;
    }

    /// <summary>
    /// Replaces any callback set earlier; AddDelegate below appends to it instead, so every
    /// combined handler runs on destroy.
    /// </summary>
    public void SetDelegate(AlertPopupDelegate dele)
    {
        m_AlertCallBack = dele;
    }
    public void AddDelegate(AlertPopupDelegate dele)
    {
        m_AlertCallBack += dele;
    }
	
	#region View
    private void FindGameObjects()
    {
        m_GUIParent = GLS.Inst.UIMgrObj;
        // The instance is parented under the UI manager object. The child paths below must match
        // the prefab's hierarchy, or FindChild returns null and the following GetComponent or
        // gameObject access throws.
        m_AlertPopup = GameObject.Instantiate(Resources.Load("Prefabs/Popup/TutorialComplePopup")) as GameObject;
        m_AlertPopup.transform.parent = m_GUIParent.transform;
        m_PopupParentObj = m_AlertPopup.transform.FindChild("Popup").gameObject;
        m_TitleText = m_PopupParentObj.transform.FindChild("TutoCompleLabel").GetComponent<UILabel>();
        m_HandText = m_PopupParentObj.transform.FindChild("TutoLabel").GetComponent<UILabel>();
        m_TutoNameText = m_PopupParentObj.transform.FindChild("TutoNameLabel").GetComponent<UILabel>();

        m_TutoSprite = m_PopupParentObj.transform.FindChild("TutoSprite").GetComponent<UISprite>();
        m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseSprite").gameObject;
        m_CloseText = m_PopupParentObj.transform.FindChild("CloseSprite/Label").GetComponent<UILabel>();
    }

    private void InitUIControls()
    {
		// Both arrays are indexed by the same tutorial index, so their entries must stay in
		// matching order. Index 2 gives the icon "03_wildcard_icon" and the title key
		// "wildCardTitle"; an index outside 0 to 4 throws IndexOutOfRangeException.
		string[] spriteNameList = { "01_basic_icon", "02_special_cards_icon", "03_wildcard_icon", "04_unlock_icon", "05_undo_icon" };
		string[] strLanNameList = { "basic", "specialCards", "wildCardTitle", "unlockTitle", "undoTitle" };
        m_TitleText.text = Localization.Get("tutoCom");
        m_HandText.text = Localization.Get("tutoComView");
        m_TutoNameText.text = Localization.Get(strLanNameList[GameDataManager.instance.m_nTutotialIndex]);
        m_CloseText.text = Localization.Get("close");
        m_TutoSprite.spriteName = spriteNameList[GameDataManager.instance.m_nTutotialIndex];
        // Resizes the sprite to the chosen icon's own atlas size after the sprite name changes.
        m_TutoSprite.MakePixelPerfect();

        UIEventListener.Get(m_CloseBtnObj).onClick = (GameObject sender) =>
        {
            OnCloseBtnClick();
        };
    }
	#endregion
	
	#region Action
    private void OnCloseBtnClick()
    {
        GLS.Inst.PopupMgr.DestroyPopup(this);

    }
    #endregion
}
