/*
 * Shows a congratulation popup for a cleared chapter, naming the finished country and the next
 * one, and showing the finished country's sprite. The caller must call SetChapterData before
 * LoadPopup, because InitUIControls reads the index to pick entries from two parallel five-entry
 * tables. Closing goes through the popup manager. DestroyPopup runs any registered callback once,
 * destroys the prefab instance and clears the shared basePopup reference.
 */
using UnityEngine;

public class ChapterClearPopup : PopupBase
{
	private GameObject m_AlertPopup;
	private GameObject m_PopupParentObj;
	private GameObject m_GUIParent;
	private GameObject m_CloseBtnObj;
	private UILabel m_TitleText;
	private UILabel m_NationText;
	private UILabel m_NextNationText;
	private UILabel m_UnlockText;
	private UILabel m_CloseText;
	private UISprite m_ChapterSprite;
	public delegate void AlertPopupDelegate();
	/// <summary>
	/// DestroyPopup runs this chain and then clears it; SetDelegate replaces the chain and
	/// AddDelegate appends to it.
	/// </summary>
	private AlertPopupDelegate m_AlertCallBack = null;

	/// <summary>
	/// Zero-based chapter position in the name and sprite tables. For example, 1 selects the ITALY
	/// key and sprite, and the next-country label uses the SPAIN key at 2. It must be 0 to 3 so
	/// that index + 1 stays inside the five entries.
	/// </summary>
	private int m_nChapterIndex;

	#region Public
	public override void LoadPopup()
	{
		this.FindGameObjects();
		this.InitUIControls();
		// Setting transform.parent keeps the world scale, so the local scale of both levels is
		// forced back to one.
		m_AlertPopup.transform.localScale = Vector3.one;
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
		// Registers this popup as the current one. The coffee-bean shop callback destroys whatever
		// popup is stored here.
		GameDataManager.instance.basePopup = this;
	}

	public override void DestroyPopup()
	{
		// The callback is nulled after it runs, so a second DestroyPopup call does not fire it
		// again.
		if (m_AlertCallBack != null)
		{
			m_AlertCallBack();
			m_AlertCallBack = null;
		}
		Destroy(m_AlertPopup);
		GameDataManager.instance.basePopup = null;
	}

	public void SetChapterData(int index)
	{
		m_nChapterIndex = index;
	}

	public void SetDelegate(AlertPopupDelegate dele)
	{
		m_AlertCallBack = dele;
	}

	public void AddDelegate(AlertPopupDelegate dele)
	{
		m_AlertCallBack += dele;
	}
	#endregion

	#region Private Methods
	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_AlertPopup = Instantiate(Resources.Load("Prefabs/Popup/ChapterClearPopup")) as GameObject;
		m_AlertPopup.transform.parent = m_GUIParent.transform;
		// Child paths must match the prefab hierarchy exactly. FindChild returns null for a
		// missing path, and the gameObject or GetComponent access that follows would then throw.
		m_PopupParentObj = m_AlertPopup.transform.FindChild("Popup").gameObject;
		m_CloseBtnObj = m_PopupParentObj.transform.FindChild("CloseSprite").gameObject;
		m_TitleText = m_PopupParentObj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
		m_NationText = m_PopupParentObj.transform.FindChild("NationLabel").GetComponent<UILabel>();
		m_NextNationText = m_PopupParentObj.transform.FindChild("NextNationLabel").GetComponent<UILabel>();
		m_UnlockText = m_PopupParentObj.transform.FindChild("UnlockLabel").GetComponent<UILabel>();
		m_CloseText = m_PopupParentObj.transform.FindChild("CloseSprite/Label").GetComponent<UILabel>();
		m_ChapterSprite = m_PopupParentObj.transform.FindChild("ChpterSprite").GetComponent<UISprite>();
	}

	private void InitUIControls()
	{
        // Both tables are indexed by chapter, so their orders must stay aligned.
        string[] chapterSpriteName = {"ch_france", "ch_italy", "ch_spain", "ch_america", "ch_japan"};
        string[] chapterNameKey = {"cafeFRANCE", "cafeITALY", "cafeSPAIN", "cafeUS", "cafeJAPAN"};
        m_TitleText.text = Localization.Get("congrats");
		m_NationText.text = string.Format(Localization.Get("chapterCom"),
                                          Localization.Get(chapterNameKey[m_nChapterIndex]));
        // Reads one slot ahead of the chapter index.
        m_NextNationText.text = Localization.Get(chapterNameKey[m_nChapterIndex + 1]);
		m_UnlockText.text = Localization.Get("chapterComUnlock");
		m_CloseText.text = Localization.Get("close");
        m_ChapterSprite.spriteName = chapterSpriteName[m_nChapterIndex];
        // Resizes the sprite to the chosen image's native pixel size.
        m_ChapterSprite.MakePixelPerfect();
        // The close click goes through the popup manager instead of calling DestroyPopup directly.
        UIEventListener.Get (m_CloseBtnObj).onClick = delegate(GameObject sender) {
			this.OnCloseBtnClick();
		};
	}

	private void OnCloseBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
	#endregion
}
