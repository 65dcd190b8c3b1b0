/*
 * Asks the player to confirm a filtered nickname, sends it to the server and handles the reply. OK
 * destroys the popup, logs an analytics event, sets the server URL and calls ChangeNickname with
 * ChangeNicknameCallBack, while Close returns to the nickname/country popup. The callback decodes
 * the response into RequestResult.changeNickname and Variables, and saves the nickname and expiry
 * into GameDataManager on the handled codes. It reopens the nickname/country popup on transport
 * errors, parse errors and the handled nickname codes.
 */
using UnityEngine;
using System;

using UnityHTTP;

using Network.Common;

public class NicknameConfirmPopup : PopupBase
{
	public StageScene						m_StageScene;

	private GameObject 						m_GUIParent;
	private GameObject						m_ConfirmPopup;
	
	private GameObject 						m_PopupParentObj;
	
	private GameObject						m_YesBtnObj;
	private GameObject 						m_NoBtnObj;
	
	private UILabel							m_MessageText;
	private UILabel							m_NickText;
	private UILabel							m_YesText;
	private UILabel							m_NoText;

	private System.Action<bool>				m_ConfirmCallBack;
	
	private string							m_NicknameString;
	
	public override void LoadPopup()
	{
		FindGameObjects();
		
		InitUIControls();
		
		m_ConfirmPopup.transform.localScale = Vector3.one;
		
		m_PopupParentObj.transform.localScale = Vector3.one;
	}
	
	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
		
		GameDataManager.instance.basePopup = this;
	}
	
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
	
	public void SetDelegate(System.Action<bool> dele)
	{
		m_ConfirmCallBack = dele;
	}
	
	public void AddDelegate(System.Action<bool> dele)
	{
		m_ConfirmCallBack += dele;
	}
	
	/// <summary>
	/// Only stores the string; NickText is filled from m_NicknameString when InitUIControls runs,
	/// so a later call changes the name sent to the server but not the label.
	/// </summary>
	public void SetNicknameText(string text)
	{
		m_NicknameString = text;
	}

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_ConfirmPopup = GameObject.Instantiate (Resources.Load("Prefabs/Popup/NicknameConfirmPopup")) as GameObject;
		m_ConfirmPopup.transform.parent = m_GUIParent.transform;
		
		m_PopupParentObj = m_ConfirmPopup.transform.FindChild("Popup").gameObject;
		
		m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;
		m_NoBtnObj = m_PopupParentObj.transform.FindChild("NoBtn").gameObject;
		
		m_NickText = m_PopupParentObj.transform.FindChild("MessageText/NickText").GetComponent<UILabel>();
		m_MessageText = m_PopupParentObj.transform.FindChild("MessageText/Text").GetComponent<UILabel>();
		
		m_YesText = m_PopupParentObj.transform.FindChild("YesBtn/Text").GetComponent<UILabel>();
		m_NoText = m_PopupParentObj.transform.FindChild("NoBtn/Text").GetComponent<UILabel>();
	}
	
	private void InitUIControls()
	{
		m_YesText.text = Localization.Get("ok");
		m_NoText.text = Localization.Get("close");
		
		m_MessageText.text = Localization.Get("confirmNicknameInfo");
		m_NickText.text = m_NicknameString;
		
		UIEventListener.Get(m_YesBtnObj).onClick = (GameObject sender) => { OnYesBtnClick(); };
		UIEventListener.Get(m_NoBtnObj).onClick = (GameObject sender) => { OnNoBtnClick(); };
	}
	private void OnYesBtnClick()
	{
		// The callback gets true and is cleared before DestroyPopup, so it is not also sent false.
		if (m_ConfirmCallBack != null)
		{
			m_ConfirmCallBack(true);
			m_ConfirmCallBack = null;
		}
		
		GLS.Inst.PopupMgr.DestroyPopup(this);
		
		GoogleAnalyticsManager.instance.SetLogEvent("Log", "account_nick_try", "닉네임변경시도", 1);

		// The URL is set even when the name is empty; in that case no request is made and nothing
		// further happens.
		GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_CHANGE_NICK_NAME;
		if(m_NicknameString.Length > 0)
		{
			GLS.Inst.NetworkMgr.ChangeNickname(m_NicknameString, ChangeNicknameCallBack);
		}
	}
	
	private void OnNoBtnClick()
	{
		GLS.Inst.PopupMgr.DestroyPopup(this);
		
		NickCountryChangePopup nickCountryPop = GLS.Inst.PopupMgr.ShowPopup(PopupType.NickCountryChange) as NickCountryChangePopup;
		nickCountryPop.m_StageScene = m_StageScene;
	}

	/// <summary>
	/// Hides the loading indicator on every reply, then branches first on transport state and then
	/// on the server's logic and rdb codes.
	/// </summary>
	private void ChangeNicknameCallBack(Request request)
	{
		GLS.Inst.LoadingUI.Show(false);
		GLS.Inst.DebugLog("ChangeNicknameCallBack");
		// Error and Delay are handled alike: nothing is saved and the player goes back to the
		// nickname/country popup.
		if (request.state == RequestState.Error || request.state == RequestState.Delay)		// 통신 환경 열악 또는 rdb 서버 오류, 클라이언트에서는 둘 구분 못함
		{
			GLS.Inst.DebugLog("ChangeNicknameCallBack Error");
			NickCountryChangePopup nickCountryPop = GLS.Inst.PopupMgr.ShowPopup (PopupType.NickCountryChange) as NickCountryChangePopup;
			nickCountryPop.m_StageScene = m_StageScene;
		}
		else
		{
			try
			{							// 닉네임 변경 처리
				ChangeAuth responseJson = Variables.Response<ChangeAuth>(request.response.Text);
				// A missing cookie or an undecodable body returns here without reopening any
				// popup.
				if (Variables.GetCookie(request.response) == false || responseJson == null)
				{
					return;
				}
				// The decoded response is stored globally before branching, and the branches below
				// read nick_name and expire_second back from it.
				RequestResult.changeNickname = responseJson;
				Variables.url  = responseJson.url;
				Variables.code = responseJson.code;
				if (responseJson.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && responseJson.code.rdb == 0)				// 닉네임 변경 성공
				{
					// Both outcomes save the server's nick_name and expire_second and refresh the
					// stage UI; only a successful change logs the completion event and sets
					// m_bNickNameNationChange.
					if(responseJson.data.is_success)				// 닉네임 변경 가능
					{
						GoogleAnalyticsManager.instance.SetLogEvent("Log", "account_nick_fin", "닉네임변경완료", 1);

						GameDataManager.instance._nickname = Network.Common.RequestResult.changeNickname.data.nick_name;
						GameDataManager.instance._nicknameTime = Network.Common.RequestResult.changeNickname.data.expire_second;
						
						GameDataManager.instance.FileGameDataSave();
						m_StageScene.m_bNickNameNationChange = true;
						NickCountryChangePopup nickCountryPop = GLS.Inst.PopupMgr.ShowPopup (PopupType.NickCountryChange) as NickCountryChangePopup;
						nickCountryPop.m_StageScene = m_StageScene;
						m_StageScene.InitUIControls ();
					}
					else										// 닉네임 변경 불가능
					{

						GameDataManager.instance._nickname = Network.Common.RequestResult.changeNickname.data.nick_name;
						GameDataManager.instance._nicknameTime = Network.Common.RequestResult.changeNickname.data.expire_second;
						GameDataManager.instance.FileGameDataSave();
						
						NickCountryChangePopup nickCountryPop = GLS.Inst.PopupMgr.ShowPopup (PopupType.NickCountryChange) as NickCountryChangePopup;
						nickCountryPop.m_StageScene = m_StageScene;
						m_StageScene.InitUIControls ();
					}
				}
				else
				{
					
					// Each branch here also requires rdb code 0; any other combination reaches
					// only the debug alert, with no popup reopened.
					if (responseJson.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && responseJson.code.rdb == 0)		// 시스템 점검 자동 업데이트
					{
						GameDataManager.instance.UpdateCashInit();
						
						AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						alert.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
						alert.SetDelegate(new AlertPopup.AlertPopupDelegate(GameDataManager.instance.UpdatePopupCallBack));
					}
					else if (responseJson.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && responseJson.code.rdb == 0) 			// 세션 정보가 맞지 않음
					{
						AlertPopup alert = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
						alert.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
						alert.SetDelegate(new AlertPopup.AlertPopupDelegate(GameDataManager.instance.SessionPopupCallBack));
					}
					else if (responseJson.code.logic == 15 && responseJson.code.rdb == 0) 			// 로컬한 닉네임 시간
					{
						GameDataManager.instance._nicknameTime = Network.Common.RequestResult.changeNickname.data.expire_second;
						GameDataManager.instance.FileGameDataSave();
						
						NickCountryChangePopup nickCountryPop = GLS.Inst.PopupMgr.ShowPopup (PopupType.NickCountryChange) as NickCountryChangePopup;
						nickCountryPop.m_StageScene = m_StageScene;
						m_StageScene.InitUIControls ();
					}
					
					// Runs for every non-success reply, including the three handled codes above.
					GLS.Inst.DebugAlertPopup (Network.Define.AUTH_CHANGE_NICK_NAME + " / rdb code " + responseJson.code.rdb + " / " + "logic code " + responseJson.code.logic);
					
				}
			}
			catch (Exception e)
			{
				// 파싱 오류 등의 심각한 오류 발생
				GLS.Inst.DebugLogError(Network.Define.AUTH_CHANGE_NICK_NAME + " / " + e.Message);
				// Parsing or any other exception inside the try also returns the player to the
				// nickname/country popup.
				NickCountryChangePopup nickCountryPop = GLS.Inst.PopupMgr.ShowPopup (PopupType.NickCountryChange) as NickCountryChangePopup;
				nickCountryPop.m_StageScene = m_StageScene;
			}
		}
	}
	
	
	
}
