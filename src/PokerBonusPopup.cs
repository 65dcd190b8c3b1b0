/*
 * Displays a fixed table of nine poker hand bonuses with a close button. LoadPopup allocates two
 * nine-slot label arrays, FindGameObjects fills them from the PokerView rows in a fixed order, and
 * InitUIControls writes a localized hand name and a literal amount into each slot by index. Close
 * goes through the popup manager, and DestroyPopup runs the optional callback with no arguments
 * and clears basePopup.
 */
using UnityEngine;


public class PokerBonusPopup : PopupBase
{
	public delegate void AlertPopupDelegate();
	
	private GameObject 			m_GUIParent;
	private GameObject			m_AlertPopup;
	
	private GameObject 			m_PopupParentObj;

	private GameObject			m_MessageTextObj;
	private GameObject			m_CloseTextObj;
	private GameObject			m_CloseBtnObj;
	
	private UILabel				m_TitleText;
	private UILabel				m_HandText;
	private UILabel[]			m_PokerText;
	private UILabel[]			m_PokerNumText;

	private UILabel				m_CloseText;
	
	private AlertPopupDelegate	m_AlertCallBack;

	private string				m_MessageString;

	public override void LoadPopup()
	{
		// The arrays must exist before FindGameObjects assigns into them by index; size 9 must
		// match the loop bound and both string tables in InitUIControls.
		m_PokerText = new UILabel[9];
		m_PokerNumText = new UILabel[9];
		
		FindGameObjects();
		
		InitUIControls();
		
		m_AlertPopup.transform.localScale = Vector3.one;
		
		m_PopupParentObj.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Registers this popup as the current one; no open sound is played here.
	/// </summary>
	public override void LateLoadPopup()
	{
		GameDataManager.instance.basePopup = this;
	}
	
	public override void DestroyPopup()
	{
		// The callback carries no result and fires on any close, then is cleared so a second
		// DestroyPopup does not call it again.
		if (m_AlertCallBack != null)
		{
			m_AlertCallBack();
			m_AlertCallBack = null;
		}
		
		GameObject.Destroy(m_AlertPopup);
		
		GameDataManager.instance.basePopup = null;
	}

	public void SetDelegate(AlertPopupDelegate dele)
	{
		m_AlertCallBack = dele;
	}
	
	public void AddDelegate(AlertPopupDelegate dele)
	{
		m_AlertCallBack += dele;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_AlertPopup = GameObject.Instantiate (Resources.Load("Prefabs/Popup/PokerBonusPopup")) as GameObject;
		m_AlertPopup.transform.parent = m_GUIParent.transform;

		m_PopupParentObj = m_AlertPopup.transform.FindChild("Popup").gameObject;
		
		m_TitleText = m_PopupParentObj.transform.FindChild("NationLabel").GetComponent<UILabel>();
		m_HandText = m_PopupParentObj.transform.FindChild("StageLabel").GetComponent<UILabel>();

		// Index order defines the row mapping: slot i of this array and of m_PokerNumText belong
		// to the same PokerView child.
		m_PokerText[0] = m_PopupParentObj.transform.FindChild("PokerView/OnePair/Label").GetComponent<UILabel>();
		m_PokerText[1] = m_PopupParentObj.transform.FindChild("PokerView/TwoPair/Label").GetComponent<UILabel>();
		m_PokerText[2] = m_PopupParentObj.transform.FindChild("PokerView/ThreePair/Label").GetComponent<UILabel>();
		m_PokerText[3] = m_PopupParentObj.transform.FindChild("PokerView/Straight/Label").GetComponent<UILabel>();
		m_PokerText[4] = m_PopupParentObj.transform.FindChild("PokerView/Flush/Label").GetComponent<UILabel>();
		m_PokerText[5] = m_PopupParentObj.transform.FindChild("PokerView/FullHouse/Label").GetComponent<UILabel>();
		m_PokerText[6] = m_PopupParentObj.transform.FindChild("PokerView/FourOfAKind/Label").GetComponent<UILabel>();
		m_PokerText[7] = m_PopupParentObj.transform.FindChild("PokerView/StraightFlush/Label").GetComponent<UILabel>();
		m_PokerText[8] = m_PopupParentObj.transform.FindChild("PokerView/RoyalStraightFlush/Label").GetComponent<UILabel>();
		
		m_PokerNumText[0] = m_PopupParentObj.transform.FindChild("PokerView/OnePair/NumberLabel").GetComponent<UILabel>();
		m_PokerNumText[1] = m_PopupParentObj.transform.FindChild("PokerView/TwoPair/NumberLabel").GetComponent<UILabel>();
		m_PokerNumText[2] = m_PopupParentObj.transform.FindChild("PokerView/ThreePair/NumberLabel").GetComponent<UILabel>();
		m_PokerNumText[3] = m_PopupParentObj.transform.FindChild("PokerView/Straight/NumberLabel").GetComponent<UILabel>();
		m_PokerNumText[4] = m_PopupParentObj.transform.FindChild("PokerView/Flush/NumberLabel").GetComponent<UILabel>();
		m_PokerNumText[5] = m_PopupParentObj.transform.FindChild("PokerView/FullHouse/NumberLabel").GetComponent<UILabel>();
		m_PokerNumText[6] = m_PopupParentObj.transform.FindChild("PokerView/FourOfAKind/NumberLabel").GetComponent<UILabel>();
		m_PokerNumText[7] = m_PopupParentObj.transform.FindChild("PokerView/StraightFlush/NumberLabel").GetComponent<UILabel>();
		m_PokerNumText[8] = m_PopupParentObj.transform.FindChild("PokerView/RoyalStraightFlush/NumberLabel").GetComponent<UILabel>();
		
		m_CloseTextObj = m_PopupParentObj.transform.FindChild("QuitSprite/Label").gameObject;
		m_CloseBtnObj = m_PopupParentObj.transform.FindChild("QuitSprite").gameObject;
		
		m_CloseText = m_CloseTextObj.GetComponent<UILabel>();
	}

	private void InitUIControls()
	{
		string[] key = {"onePairBonus" , "twoPairBonus", "threeKindBonus", "straightBonus", "flushBonus", "fullHouseBonus", "fourKindBonus", "straightFlushBonus", "royalStraightFlushBonus"};
		// Amounts are literal, pre-formatted display strings, not localized; entry i pairs with
		// key[i], so index 3 shows the straightBonus text next to 30,000.
		string[] pokerNum = { "500" , "1,000", "5,000", "30,000", "10,000", "60,000", "100,000", "200,000", "350,000"};
		m_TitleText.text = Localization.Get("pokerLucky");
		m_HandText.text  = Localization.Get("pokerHand");
		m_CloseText.text = Localization.Get("close");

		for(int i = 0 ; i < 9 ; i ++)
		{
			m_PokerText[i].text = Localization.Get(key[i]);
			m_PokerNumText[i].text = pokerNum[i];
		}
		UIEventListener.Get(m_CloseBtnObj).onClick = (GameObject sender) => { OnCloseBtnClick(); };
	}

	private void OnCloseBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
	}
}
