/*
 * Asks the player to confirm a country change, showing the current and chosen nation names and
 * flag sprites, and on confirmation sends the change to the server. The picker closes itself,
 * shows this popup and calls SetCountryIndex with a position in mNations; InitUIControls reads
 * that position whenever LoadPopup runs. Yes closes the popup, shows the loading overlay and calls
 * NetworkMgr.ChangeNation. ChangeNationCallBack then updates and saves GameDataManager and returns
 * to the NickCountryChangePopup. No returns there at once.
 */
using UnityEngine;
using System;
using Network.Common;


public class CountryConfirmPopup : PopupBase
{
	public StageScene m_StageScene;
	private GameObject m_GUIParent;
	private GameObject m_ConfirmPopup;

	private GameObject m_PopupParentObj;
	
	private GameObject m_YesBtnObj;
    private GameObject m_NoBtnObj;

    private UILabel m_MessageText;
    private UILabel m_OriginalText;
    private UILabel m_ChangeText;
    private UILabel m_YesText;
    private UILabel m_NoText;

    private UISprite m_OriginalSprite;
    private UISprite m_ChangeSprite;

	/// <summary>
	/// Receives true when the player confirms and false when the popup is destroyed any other way;
	/// it is cleared after its one call.
	/// </summary>
	private Action<bool> m_ConfirmCallBack;
	private int m_CountryIndex;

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
    public void SetDelegate(Action<bool> dele)
    {
        m_ConfirmCallBack = dele;
    }

    public void AddDelegate(Action<bool> dele)
    {
        m_ConfirmCallBack += dele;
    }

	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		m_ConfirmPopup = Instantiate(Resources.Load("Prefabs/Popup/CountryConfirmPopup")) as GameObject;
		m_ConfirmPopup.transform.parent = m_GUIParent.transform;
		m_PopupParentObj = m_ConfirmPopup.transform.FindChild("Popup").gameObject;

        m_YesBtnObj = m_PopupParentObj.transform.FindChild("YesBtn").gameObject;
        m_NoBtnObj = m_PopupParentObj.transform.FindChild("NoBtn").gameObject;

        m_MessageText = m_PopupParentObj.transform.FindChild("MessageText/Text").GetComponent<UILabel>();
        m_OriginalText = m_PopupParentObj.transform.FindChild("ChangeView/OriginalLabel").GetComponent<UILabel>();
        m_ChangeText = m_PopupParentObj.transform.FindChild("ChangeView/ChangeLabel").GetComponent<UILabel>();
        m_YesText = m_PopupParentObj.transform.FindChild("YesBtn/Text").GetComponent<UILabel>();
        m_NoText = m_PopupParentObj.transform.FindChild("NoBtn/Text").GetComponent<UILabel>();

        m_OriginalSprite = m_PopupParentObj.transform.FindChild("ChangeView/OriginalSprite").GetComponent<UISprite>();
        m_ChangeSprite = m_PopupParentObj.transform.FindChild("ChangeView/ChangeSprite").GetComponent<UISprite>();
    }
	private void InitUIControls()
	{
        m_YesText.text = Localization.Get("ok");
        m_NoText.text = Localization.Get("close");

        m_MessageText.text = Localization.Get("confirmCountryInfo");

        // Finds the current country's name by matching code3. If no nation matches, the label
        // keeps its prefab text.
        for ( int i = 0; i < GameData.Instance.mNations.ToList().Count; i++ )
        {
            if( GameData.Instance.mNations.Get(i).code3 == GameDataManager.instance._country )
            {
                m_OriginalText.text = GameData.Instance.mNations.Get(i).full_name;
                break;
            }
        }

        m_ChangeText.text = GameData.Instance.mNations.Get(m_CountryIndex).full_name;

        // Sprite names are looked up by the three-letter code, for both the current and the chosen
        // nation.
        m_OriginalSprite.spriteName = GameDataManager.instance._country;
        m_ChangeSprite.spriteName = GameData.Instance.mNations.Get(m_CountryIndex).code3;


        UIEventListener.Get(m_YesBtnObj).onClick = (sender) => {
            OnYesBtnClick();
        };

        UIEventListener.Get(m_NoBtnObj).onClick = (sender) => {
            OnNoBtnClick();
        };
    }

	private void OnYesBtnClick()
	{
		// Clearing the callback after passing true stops the DestroyPopup call below from invoking
		// it again with false.
		if( m_ConfirmCallBack != null )
		{
			m_ConfirmCallBack(true);
			m_ConfirmCallBack = null;
		}

		GLS.Inst.PopupMgr.DestroyPopup(this);

        GoogleAnalyticsManager.instance.SetLogEvent("Log", "account_nation_try", "국가변경시도", 1);

        GLS.Inst.LoadingUI.Show(true);

        GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_CHANGE_NATION;

        Nation nation = new Nation();
        // The server receives the nation's own index as a string plus its code3, both read from
        // the chosen list position.
        nation.index = GameData.Instance.mNations.Get(m_CountryIndex).index.ToString();
        nation.code3 = GameData.Instance.mNations.Get(m_CountryIndex).code3;

        if (nation != null)
        {
            GLS.Inst.NetworkMgr.ChangeNation(nation, ChangeNationCallBack);
        }
	}

    private void OnNoBtnClick()
    {
        GLS.Inst.PopupMgr.DestroyPopup(this);

        NickCountryChangePopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NickCountryChange) as NickCountryChangePopup;
        _popup.m_StageScene = m_StageScene;
    }

    /// <summary>
    /// Runs after this popup was already passed to DestroyPopup, so it depends on m_StageScene
    /// having been set by the caller. The loading overlay is hidden first, so every path below
    /// leaves it off.
    /// </summary>
    private void ChangeNationCallBack(UnityHTTP.Request request)
    {
        GLS.Inst.LoadingUI.Show(false);

        // Both Error and Delay show the generic error alert and change nothing locally.
        if (request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay)
        {
            AlertPopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
            _popup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            return;
        }

        try
        {
            ChangeAuth data = Variables.Response<ChangeAuth>(request.response.Text);
            // When GetCookie returns false, the method returns without any alert.
            if (!Variables.GetCookie(request.response))
            {
                return;
            }

            if (data != null)
            {
                // The response, url and code are stored globally before the result is checked, so
                // they are kept even when the change fails.
                RequestResult.changeNation = data;
                Variables.url = data.url;
                Variables.code = data.code;
                // Success needs both codes: logic SUCCESS and rdb 0. Logic SUCCESS with rdb 1 goes
                // to the else branch, and because the other two checks also need rdb 0, it ends in
                // the last case.
                if (data.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && data.code.rdb == 0)
                {
                    GoogleAnalyticsManager.instance.SetLogEvent("Log", "account_nation_fin", "국가변경완료", 1);

                    for( int i = 0; i < GameData.Instance.mNations.ToList().Count; i++ )
                    {
                        // The server's cna_index is parsed and matched against each nation's
                        // index. A non-numeric value throws and lands in the catch, and no match
                        // leaves _country unchanged.
                        if(GameData.Instance.mNations.Get(i).index == Int32.Parse(RequestResult.changeNation.data.cna_index) )
                        {
                            GameDataManager.instance._country = GameData.Instance.mNations.Get(i).code3;
                            break;
                        }
                    }

                    GameDataManager.instance._countryTime = RequestResult.changeNation.data.expire_second;
                    GameDataManager.instance.FileGameDataSave();

                    // Flags the stage scene as changed, reopens the nickname/country popup and
                    // then rebuilds the stage UI.
                    m_StageScene.m_bNickNameNationChange = true;

                    NickCountryChangePopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NickCountryChange) as NickCountryChangePopup;
                    _popup.m_StageScene = m_StageScene;
                    m_StageScene.InitUIControls();
                }
                else
                {
                    if (data.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && data.code.rdb == 0)
                    {//버전이 오래됨
                        GameDataManager.instance.UpdateCashInit();//캐시 초기화
                        AlertPopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
                        _popup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        _popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    else if (data.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && data.code.rdb == 0)
                    {//세션끊어짐.
                        AlertPopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
                        _popup.SetMessageText(Localization.Get("sessionUpdate"), Localization.Get("ok"));
                        _popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
                    }
                    else
                    {
                        // Any other result code still stores and saves expire_second, even though
                        // the country is not changed, and then returns to the nickname/country
                        // popup.
                        GameDataManager.instance._countryTime = RequestResult.changeNation.data.expire_second;
                        GameDataManager.instance.FileGameDataSave();

                        NickCountryChangePopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NickCountryChange) as NickCountryChangePopup;
                        _popup.m_StageScene = m_StageScene;
                        m_StageScene.InitUIControls();
                    }

                    // Every non-success result, including both alert cases above, is also reported
                    // with its rdb and logic codes.
                    GLS.Inst.DebugAlertPopup(Network.Define.AUTH_CHANGE_NATION + " / rdb code " + data.code.rdb + " / logic code " + data.code.logic);
                }
            }
        }
        catch (Exception ex)
        {
            // Parse failures and any other exception in the block above are logged, and the player
            // sees the same alert as for a network error.
            GLS.Inst.DebugLogError(Network.Define.AUTH_CHANGE_NATION + " / " + ex.Message);
            AlertPopup _popup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert) as AlertPopup;
            _popup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
        }
    }

    /// <summary>
    /// Takes a position in mNations, not a nation index; InitUIControls and OnYesBtnClick both read
    /// it.
    /// </summary>
    public void SetCountryIndex(int index)
    {
        m_CountryIndex = index;
    }
}
