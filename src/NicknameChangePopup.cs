/*
 * Shows a nickname input popup and routes its result to the next popup. LoadPopup instantiates the
 * prefab under the UI root and wires both buttons, LateLoadPopup registers it as GameDataManager's
 * basePopup, and each UpdatePopup copies the input label into m_InputMessageString. OK filters
 * that string and opens either the confirm popup with the cleaned name or the error popup, while
 * Close opens the nickname/country popup. Both paths destroy this popup first and pass
 * m_StageScene on.
 */
using UnityEngine;
using System;

using UnityHTTP;

using Network.Common;

public class NicknameChangePopup : PopupBase
{
	public StageScene						m_StageScene;

	private GameObject 						m_GUIParent;
	private GameObject						m_ConfirmPopup;
	
	private GameObject 						m_PopupParentObj;
	
	private GameObject						m_YesBtnObj;
	private GameObject 						m_NoBtnObj;
	private GameObject 						m_InputBoxObj;
	
	private UILabel							m_MessageText;
	private UILabel							m_NickText;
	private UILabel							m_YesText;
	private UILabel							m_NoText;
	private UIInput							m_uiInput;

	private System.Action<bool>				m_ConfirmCallBack;
	
	private string							m_InputMessageString;

	public override void LoadPopup()
	{
		FindGameObjects();

		InitUIControls();
		
		// Assigning transform.parent keeps the world scale, so the local scales are reset to one
		// to match the prefab under the UI root.
		m_ConfirmPopup.transform.localScale = Vector3.one;
		
		m_PopupParentObj.transform.localScale = Vector3.one;
	}

	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
		
		GameDataManager.instance.basePopup = this;
	}
	
	/// <summary>
	/// Only a still-pending callback gets false here; OnYesBtnClick clears it after sending true,
	/// so it is never called twice.
	/// </summary>
	public override void DestroyPopup()
	{
		if (m_ConfirmCallBack != null)
		{
			m_ConfirmCallBack(false);
			m_ConfirmCallBack = null;
		}
		
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);

		GameObject.Destroy(m_ConfirmPopup);
		GameDataManager.instance.basePopup = null;
	}

	public override void UpdatePopup()
	{
		getMessage();
		
		// Any non-space input clears the placeholder label, and the placeholder is not restored if
		// the input is emptied again.
		if(m_InputMessageString.Replace(" ", string.Empty) != string.Empty)
		{
			m_NickText.text = string.Empty;
		}
	}

	public void SetDelegate(System.Action<bool> dele)
	{
		m_ConfirmCallBack = dele;
	}

	public void AddDelegate(System.Action<bool> dele)
	{
		m_ConfirmCallBack += dele;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_ConfirmPopup = GameObject.Instantiate (Resources.Load("Prefabs/Popup/NicknameChangePopup")) as GameObject;
		m_ConfirmPopup.transform.parent = m_GUIParent.transform;

		m_PopupParentObj = m_ConfirmPopup.transform.FindChild("Popup").gameObject;

		m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;
		m_NoBtnObj = m_PopupParentObj.transform.FindChild("NoBtn").gameObject;
		
		m_NickText = m_PopupParentObj.transform.FindChild("MessageText/NickText").GetComponent<UILabel>();
		m_MessageText = m_PopupParentObj.transform.FindChild("MessageText/Text").GetComponent<UILabel>();
		
		m_YesText = m_PopupParentObj.transform.FindChild("YesBtn/Text").GetComponent<UILabel>();
		m_NoText = m_PopupParentObj.transform.FindChild("NoBtn/Text").GetComponent<UILabel>();
		
		m_InputBoxObj = m_PopupParentObj.transform.FindChild("Input").gameObject;
		
		m_uiInput = m_InputBoxObj.GetComponent<UIInput>();
	}
	
	private void InitUIControls()
	{
		m_YesText.text = Localization.Get("ok");
		m_NoText.text = Localization.Get("close");
		m_NickText.text = Localization.Get("inputHere");
		m_MessageText.text = Localization.Get("inputNicknameInfo");
	
		UIEventListener.Get(m_YesBtnObj).onClick = (GameObject sender) => { OnYesBtnClick(); };
		UIEventListener.Get(m_NoBtnObj).onClick = (GameObject sender) => { OnNoBtnClick(); };

	}
	
	public void getMessage()
	{
		m_InputMessageString = m_uiInput.label.text;
	}

	private void OnYesBtnClick()
	{
		// The callback gets true and is cleared before DestroyPopup, which would otherwise also
		// send it false.
		if (m_ConfirmCallBack != null)
		{
			m_ConfirmCallBack(true);
			m_ConfirmCallBack = null;
		}
		
		GLS.Inst.PopupMgr.DestroyPopup(this);
		
		string filteredStr = string.Empty;
		// Keeps only ASCII letters and digits plus characters inside the five listed ranges;
		// spaces, punctuation and every other character are dropped.
		foreach(char inputChar in m_InputMessageString)
		{
			if(('a' <= inputChar && inputChar <= 'z')
			|| ('A' <= inputChar && inputChar <= 'Z')
			|| ('0' <= inputChar && inputChar <= '9')
			|| (0xAC00 <= inputChar && inputChar <= 0xD7AF)
			|| (0x3131 <= inputChar && inputChar <= 0x314e)
			|| (0x314f <= inputChar && inputChar <= 0x3163)
			|| (0x3040 <= inputChar && inputChar <= 0x312F)
			|| (0x4E00 <= inputChar && inputChar <= 0x9FFF)
			   )
			{
				filteredStr += inputChar;
			}
		}
		string Nick_Name = filteredStr.Replace(" ", string.Empty);
		byte[] Nickname_Bytearray = System.Text.Encoding.Default.GetBytes(Nick_Name);
		
		// The name passes when its encoded form is over three bytes: "a b!c" filters to "abc",
		// three bytes, and goes to the error popup, while "abcd" goes on to confirmation.
		if(Nick_Name != string.Empty && Nickname_Bytearray.Length > 3)
		{
			getMessage();

			// The confirm popup receives the filtered name, not the raw input text.
			NicknameConfirmPopup confirmPop = GLS.Inst.PopupMgr.ShowPopup(PopupType.NicknameConfirm) as NicknameConfirmPopup;
			confirmPop.SetNicknameText(Nick_Name);
			
			confirmPop.m_StageScene = m_StageScene;
		}
		else
		{
			NickNameErrorPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.NickNameError) as NickNameErrorPopup;
			alert.SetMessageText(Localization.Get("nickNameError"));
			
			alert.m_StageScene = m_StageScene;
		}
	}
	
	private void OnNoBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
		
		NickCountryChangePopup nickCountryPop = GLS.Inst.PopupMgr.ShowPopup(PopupType.NickCountryChange) as NickCountryChangePopup;
		nickCountryPop.m_StageScene = m_StageScene;
	}
}
