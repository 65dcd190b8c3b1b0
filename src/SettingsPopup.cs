/*
 * Builds and runs the settings popup: it instantiates a prefab under the UI root, fills its labels
 * from localization, shows toggle states read from GLS.Inst.ConfigData and wires each button to a
 * handler. LoadPopup must run first, because FindGameObjects caches every child object that
 * InitUIControls and the handlers use. The panel then slides in from off-screen to the centre.
 * Toggle handlers flip a ConfigData flag and move a knob sprite, while navigation handlers fire
 * the stored callback, destroy this popup through PopupMgr and open the next one, passing
 * m_StageScene along. UpdatePopup and UserIdNumTextOnFinished together repeat a scroll of an
 * over-wide user id label.
 */
using System;
using UnityEngine;

public class SettingsPopup : PopupBase
{
	public SettingsPopup()
	{
	}

	/// <summary>
	/// Order matters here: FindGameObjects instantiates the prefab and parks the panel at y =
	/// Screen.height * 2, and InitUIControls needs those cached references. The tween then moves
	/// the panel to the local origin over 0.5 s at constant speed. For example, on a
	/// 1920-pixel-high screen the panel starts at y = 3840 and slides down to 0.
	/// </summary>
	public override void LoadPopup()
	{
		this.FindGameObjects();
		this.InitUIControls();
		this.m_SettingsPopup.transform.localScale = Vector3.one;
		this.m_PopupParentObj.transform.localScale = Vector3.one;
		TweenPosition.Begin(this.m_PopupParentObj, 0.5f, new Vector3(0f, 0f, 0f)).method = UITweener.Method.Linear;
	}

	/// <summary>
	/// Registers this popup as the current GameDataManager.basePopup and clears m_bSettingsClose.
	/// DestroyPopup and OnCloseBtnClick set basePopup back to null.
	/// </summary>
	public override void LateLoadPopup()
	{
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.open_window);
		GameDataManager.instance.m_bSettingsClose = false;
		GameDataManager.instance.basePopup = this;
	}

	/// <summary>
	/// Runs the pending callback at most once, then destroys the instantiated prefab root and
	/// clears the shared basePopup reference. Because every other path that fires the callback also
	/// nulls it, the callback does not run a second time here.
	/// </summary>
	public override void DestroyPopup()
	{
		if (this.m_SettingsCallBack != null)
		{
			this.m_SettingsCallBack();
			this.m_SettingsCallBack = null;
		}
		UnityEngine.Object.Destroy(this.m_SettingsPopup);
		GameDataManager.instance.basePopup = null;
	}

	/// <summary>
	/// Drives the pause between scroll passes of the user id label. The timer runs only while
	/// UserIdNumTextStart is set, and UserIdNumTextOnFinished sets it when a pass ends. After 3 s
	/// the label snaps back to its start position and a fresh TweenPosition is added with the same
	/// 3 s delay and 5 s duration. So after a pass ends, the label sits at its end for about 3 s,
	/// snaps back, waits 3 s, then scrolls for 5 s again.
	/// </summary>
	public override void UpdatePopup()
	{
		if (this.UserIdNumTextStart)
		{
			this.UserIdNumTextTime += Time.deltaTime;
			if (this.UserIdNumTextTime > 3f)
			{
				this.UserIdNumTextTime = 0f;
				this.UserIdNumTextStart = false;
				this.m_UserIdNumText.transform.localPosition = this.textDefaultPosition;
				Vector2 endPos = this.m_UserIdNumText.transform.localPosition;
				// Shifts the label left by its width beyond 230, so its right end lines up with
				// where a 230-wide label would end. For example, a width of 400 gives an offset of
				// 170.
				endPos.x -= this.m_UserIdNumText.width - 230f;
				// Each pass adds its own tween component, and UserIdNumTextOnFinished destroys
				// that component once the pass ends.
				this.twPos = this.m_UserIdNumText.gameObject.AddComponent<TweenPosition>();
				this.twPos.delay = 3f;
				this.twPos.duration = 5f;
				this.twPos.from = this.textDefaultPosition;
				this.twPos.to = endPos;
				this.twPos.style = UITweener.Style.Once;
				this.twPos.SetOnFinished(new EventDelegate.Callback(this.UserIdNumTextOnFinished));
			}
		}
	}

	/// <summary>
	/// Replaces any callback that was registered before.
	/// </summary>
	public void SetDelegate(SettingsPopup.SettingsPopupDelegate dele)
	{
		this.m_SettingsCallBack = dele;
	}

	/// <summary>
	/// Appends to the existing invocation list, so every registered handler runs when the callback
	/// fires. If no callback is stored yet, the combined delegate is just dele.
	/// </summary>
	public void AddDelegate(SettingsPopup.SettingsPopupDelegate dele)
	{
		this.m_SettingsCallBack = (SettingsPopup.SettingsPopupDelegate)Delegate.Combine(this.m_SettingsCallBack, dele);
	}

	/// <summary>
	/// Loads and instantiates the settings prefab under GLS.Inst.UIMgrObj and caches each child by
	/// its hierarchy path. The paths must match the prefab exactly, because FindChild and
	/// GetComponent results are dereferenced at once.
	/// </summary>
	private void FindGameObjects()
	{
		Vector3 localPosition = Vector3.zero;
		this.m_GUIParent = GLS.Inst.UIMgrObj;
		this.m_SettingsPopup = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Popup/SettingsPopup")) as GameObject);
		this.m_SettingsPopup.transform.parent = this.m_GUIParent.transform;
		this.m_PopupParentObj = this.m_SettingsPopup.transform.FindChild("Popup").gameObject;
		// Keeps the panel's z but sets x to 0 and y to twice the screen height, so it starts far
		// above view until the LoadPopup tween runs.
		localPosition = this.m_PopupParentObj.transform.localPosition;
		localPosition.x = 0f;
		localPosition.y = Screen.height * 2f;
		this.m_PopupParentObj.transform.localPosition = localPosition;
		this.m_SoundEffectBtnObj = this.m_PopupParentObj.transform.FindChild("SoundEffectsView/EffectsSprite").gameObject;
		this.m_MusicBtnObj = this.m_PopupParentObj.transform.FindChild("MusicView/MusicSprite").gameObject;
		this.m_NotificationBtnObj = this.m_PopupParentObj.transform.FindChild("NotificationView/NotificationSprite").gameObject;
		this.m_AdsBtnObj = this.m_PopupParentObj.transform.FindChild("AdsView/AdsSprite").gameObject;
		this.m_CouponBtnObj = this.m_PopupParentObj.transform.FindChild("CouponSprite").gameObject;
		this.m_LanguageBtnObj = this.m_PopupParentObj.transform.FindChild("LanguageSprite").gameObject;
		this.m_RestoreBtnObj = this.m_PopupParentObj.transform.FindChild("RestoreSprite").gameObject;
		this.m_ConnectYDBtnObj = this.m_PopupParentObj.transform.FindChild("ConnectSprite").gameObject;
		this.m_GooglePlayOnObj = this.m_PopupParentObj.transform.FindChild("GooglePlayView/OnSprite").gameObject;
		this.m_GooglePlayOffObj = this.m_PopupParentObj.transform.FindChild("GooglePlayView/OffSprite").gameObject;
		this.m_GameCenterOnObj = this.m_PopupParentObj.transform.FindChild("GameCenterView/OnSprite").gameObject;
		this.m_GameCenterOffObj = this.m_PopupParentObj.transform.FindChild("GameCenterView/OffSprite").gameObject;
		this.m_FacebookOnObj = this.m_PopupParentObj.transform.FindChild("FacebookView/OnSprite").gameObject;
		this.m_FacebookOffObj = this.m_PopupParentObj.transform.FindChild("FacebookView/OffSprite").gameObject;
		this.m_KtplayOnObj = this.m_PopupParentObj.transform.FindChild("KtplayView/OnSprite").gameObject;
		this.m_KtplayOffObj = this.m_PopupParentObj.transform.FindChild("KtplayView/OffSprite").gameObject;
		this.m_HelpBtnObj = this.m_PopupParentObj.transform.FindChild("HelpView/HelpSprite").gameObject;
		this.m_CloseBtnObj = this.m_PopupParentObj.transform.FindChild("QuitSprite").gameObject;
		this.m_SettingsText = this.m_PopupParentObj.transform.FindChild("NationLabel").GetComponent<UILabel>();
		this.m_UserIdText = this.m_PopupParentObj.transform.FindChild("UserIdView/Label").GetComponent<UILabel>();
		this.m_UserIdNumText = this.m_PopupParentObj.transform.FindChild("UserIdView/Panel/UserIdLabel").GetComponent<UILabel>();
		this.m_SoundEffectsText = this.m_PopupParentObj.transform.FindChild("SoundEffectsView/EffectLabel").GetComponent<UILabel>();
		this.m_MusicText = this.m_PopupParentObj.transform.FindChild("MusicView/MusicLabel").GetComponent<UILabel>();
		this.m_NotificationText = this.m_PopupParentObj.transform.FindChild("NotificationView/NotificationLabel").GetComponent<UILabel>();
		this.m_AdsText = this.m_PopupParentObj.transform.FindChild("AdsView/AdsLabel").GetComponent<UILabel>();
		this.m_CouponCodeText = this.m_PopupParentObj.transform.FindChild("CouponSprite/Label").GetComponent<UILabel>();
		this.m_LanguageText = this.m_PopupParentObj.transform.FindChild("LanguageSprite/Label").GetComponent<UILabel>();
		this.m_RestoreText = this.m_PopupParentObj.transform.FindChild("RestoreSprite/Label").GetComponent<UILabel>();
		this.m_ConnectYDText = this.m_PopupParentObj.transform.FindChild("ConnectSprite/Label").GetComponent<UILabel>();
		this.m_GooglePlayText = this.m_PopupParentObj.transform.FindChild("GooglePlayView/Label").GetComponent<UILabel>();
		this.m_GameCenterText = this.m_PopupParentObj.transform.FindChild("GameCenterView/Label").GetComponent<UILabel>();
		this.m_FacebookText = this.m_PopupParentObj.transform.FindChild("FacebookView/Label").GetComponent<UILabel>();
		this.m_KtplayText = this.m_PopupParentObj.transform.FindChild("KtplayView/Label").GetComponent<UILabel>();
		this.m_HeplText = this.m_PopupParentObj.transform.FindChild("HelpView/Label").GetComponent<UILabel>();
		this.m_VersionText = this.m_PopupParentObj.transform.FindChild("VersionLabel").GetComponent<UILabel>();
		this.m_CloseText = this.m_PopupParentObj.transform.FindChild("QuitSprite/Label").GetComponent<UILabel>();
		this.m_SoundEffectSprite = this.m_PopupParentObj.transform.FindChild("SoundEffectsView/OnSprite").GetComponent<UISprite>();
		this.m_MusicSprite = this.m_PopupParentObj.transform.FindChild("MusicView/OnSprite").GetComponent<UISprite>();
		this.m_NotificationSprite = this.m_PopupParentObj.transform.FindChild("NotificationView/OnSprite").GetComponent<UISprite>();
		this.m_AdsSprite = this.m_PopupParentObj.transform.FindChild("AdsView/OnSprite").GetComponent<UISprite>();
	}

	/// <summary>
	/// Fires at the end of each 5 s scroll pass. It removes the finished tween and restarts the 3 s
	/// timer that UpdatePopup watches.
	/// </summary>
	private void UserIdNumTextOnFinished()
	{
		UnityEngine.Object.Destroy(this.twPos);
		this.UserIdNumTextTime = 0f;
		this.UserIdNumTextStart = true;
	}

	/// <summary>
	/// Fills every label from localization and sets how the platform account rows look. It also
	/// mirrors the four ConfigData switches on their knob sprites and attaches a click handler to
	/// each button object.
	/// </summary>
	private void InitUIControls()
	{
		this.m_SettingsText.text = Localization.Get("settings");
		this.m_UserIdText.text = Localization.Get("userid");
		// Expects the stored id to have at least three characters, because Substring(0, 3) throws
		// on anything shorter.
		string userId = GLS.Inst.ConfigData.USERId;
		string idPrefix = userId.Substring(0, 3);
		// An id starting with "SAM" is shown without those three characters. For example,
		// "SAM12345" is shown as "12345".
		if (idPrefix == "SAM")
		{
			this.m_UserIdNumText.text = GLS.Inst.ConfigData.USERId.Substring(3);
		}
		else
		{
			this.m_UserIdNumText.text = GLS.Inst.ConfigData.USERId;
		}
		this.m_SoundEffectsText.text = Localization.Get("soundEffects");
		this.m_MusicText.text = Localization.Get("music");
		this.m_NotificationText.text = Localization.Get("notification");
		this.m_AdsText.text = Localization.Get("ads");
		this.m_CouponCodeText.text = Localization.Get("couponcode");
		this.m_LanguageText.text = Localization.Get("language");
		this.m_RestoreText.text = Localization.Get("restore");
		this.m_ConnectYDText.text = Localization.Get("connectYD");
		this.m_GooglePlayText.text = Localization.Get("googlePlay");
		this.m_GameCenterText.text = Localization.Get("gameCenter");
		this.m_FacebookText.text = Localization.Get("faceBook");
		this.m_KtplayText.text = Localization.Get("ktplay");
		this.m_HeplText.text = Localization.Get("help");
		this.m_VersionText.text = string.Format(Localization.Get("version"), Util.GetVersionName());
		this.m_CloseText.text = Localization.Get("close");
		// Remembers the label's resting position. UpdatePopup uses it for every later reset and as
		// each tween's start.
		this.textDefaultPosition = this.m_UserIdNumText.transform.localPosition;
		// The id scrolls only when the label is wider than 230. This first pass reuses the
		// TweenPosition component found on the label, while later passes add new ones in
		// UpdatePopup.
		if (this.m_UserIdNumText.width > 230)
		{
			Vector2 endPos = this.m_UserIdNumText.transform.localPosition;
			endPos.x -= this.m_UserIdNumText.width - 230f;
			this.twPos = this.m_UserIdNumText.gameObject.GetComponent<TweenPosition>();
			this.twPos.delay = 3f;
			this.twPos.duration = 5f;
			this.twPos.from = this.textDefaultPosition;
			this.twPos.to = endPos;
			this.twPos.style = UITweener.Style.Once;
			this.twPos.SetOnFinished(new EventDelegate.Callback(this.UserIdNumTextOnFinished));
		}
		// Sets default visibility before the platform branches below. On Android and other
		// platforms the Google Play row then follows the GPGS login state. On iPhone that row is
		// hidden and the Game Center objects are shown.
		this.m_GooglePlayOnObj.SetActive(false);
		this.m_GooglePlayOffObj.SetActive(true);
		this.m_GameCenterOnObj.SetActive(false);
		this.m_GameCenterOffObj.SetActive(false);
		this.m_GameCenterText.enabled = false;
		this.m_KtplayOnObj.SetActive(false);
		this.m_KtplayOffObj.SetActive(true);
		if (GLS.Inst.IsAndroid())
		{
			if (GLS.Inst.GPGSMgr.bLogin)
			{
				this.m_GooglePlayOnObj.SetActive(true);
				this.m_GooglePlayOffObj.SetActive(false);
			}
			else
			{
				this.m_GooglePlayOnObj.SetActive(false);
				this.m_GooglePlayOffObj.SetActive(true);
			}
			this.m_GameCenterOnObj.SetActive(false);
			this.m_GameCenterOffObj.SetActive(false);
			this.m_GameCenterText.enabled = false;
		}
		else if (GLS.Inst.IsIPhone())
		{
			this.m_GooglePlayOnObj.SetActive(false);
			this.m_GooglePlayOffObj.SetActive(false);
			this.m_GooglePlayText.enabled = false;
			this.m_GameCenterOnObj.SetActive(true);
			this.m_GameCenterOffObj.SetActive(true);
		}
		else
		{
			if (GLS.Inst.GPGSMgr.bLogin)
			{
				this.m_GooglePlayOnObj.SetActive(true);
				this.m_GooglePlayOffObj.SetActive(false);
			}
			else
			{
				this.m_GooglePlayOnObj.SetActive(false);
				this.m_GooglePlayOffObj.SetActive(true);
			}
			this.m_GameCenterOnObj.SetActive(false);
			this.m_GameCenterOffObj.SetActive(false);
			this.m_GameCenterText.enabled = false;
		}
		// The Facebook row always shows its "on" object, whatever the platform.
		this.m_FacebookOnObj.SetActive(true);
		this.m_FacebookOffObj.SetActive(false);
		// Each switch shows its knob at x = +30 with the "on" sprite when the flag is set, and at
		// x = -30 with the "off" sprite when it is not. The click handlers keep to the same
		// convention.
		if (GLS.Inst.ConfigData.SOUNDEFFECTOn)
		{
			this.m_SoundEffectSprite.gameObject.transform.localPosition = new Vector3(30f, 0f, 0f);
			this.m_SoundEffectSprite.spriteName = "setting_toggle_circle_on";
		}
		else
		{
			this.m_SoundEffectSprite.gameObject.transform.localPosition = new Vector3(-30f, 0f, 0f);
			this.m_SoundEffectSprite.spriteName = "setting_toggle_circle_off";
		}
		if (GLS.Inst.ConfigData.MUSICOn)
		{
			this.m_MusicSprite.transform.localPosition = new Vector3(30f, 0f, 0f);
			this.m_MusicSprite.spriteName = "setting_toggle_circle_on";
		}
		else
		{
			this.m_MusicSprite.transform.localPosition = new Vector3(-30f, 0f, 0f);
			this.m_MusicSprite.spriteName = "setting_toggle_circle_off";
		}
		if (GLS.Inst.ConfigData.NOTIFICATIONOn)
		{
			this.m_NotificationSprite.transform.localPosition = new Vector3(30f, 0f, 0f);
			this.m_NotificationSprite.spriteName = "setting_toggle_circle_on";
		}
		else
		{
			this.m_NotificationSprite.transform.localPosition = new Vector3(-30f, 0f, 0f);
			this.m_NotificationSprite.spriteName = "setting_toggle_circle_off";
		}
		if (GLS.Inst.ConfigData.ADSOn)
		{
			this.m_AdsSprite.transform.localPosition = new Vector3(30f, 0f, 0f);
			this.m_AdsSprite.spriteName = "setting_toggle_circle_on";
		}
		else
		{
			this.m_AdsSprite.transform.localPosition = new Vector3(-30f, 0f, 0f);
			this.m_AdsSprite.spriteName = "setting_toggle_circle_off";
		}
		// The lambdas ignore the sender and forward to the handlers. Assigning onClick replaces
		// any listener already set on that object.
		UIEventListener.Get(this.m_SoundEffectBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnSoundEffectBtnClick();
		};
		UIEventListener.Get(this.m_MusicBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnMusicBtnClick();
		};
		UIEventListener.Get(this.m_NotificationBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnNotificationBtnClick();
		};
		UIEventListener.Get(this.m_AdsBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnAdsBtnClick();
		};
		UIEventListener.Get(this.m_CouponBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnCouponBtnClick();
		};
		UIEventListener.Get(this.m_LanguageBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnLanguageBtnClick();
		};
		UIEventListener.Get(this.m_RestoreBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnRestoreBtnClick();
		};
		UIEventListener.Get(this.m_ConnectYDBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnConnectYDBtnClick();
		};
		UIEventListener.Get(this.m_CloseBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnCloseBtnClick();
		};
		UIEventListener.Get(this.m_GooglePlayOnObj).onClick = delegate(GameObject sender)
		{
			this.OnGooglePlayOnClick();
		};
		UIEventListener.Get(this.m_GooglePlayOffObj).onClick = delegate(GameObject sender)
		{
			this.OnGooglePlayOffClick();
		};
		UIEventListener.Get(this.m_GameCenterOnObj).onClick = delegate(GameObject sender)
		{
			this.OnGameCenterOnClick();
		};
		UIEventListener.Get(this.m_GameCenterOffObj).onClick = delegate(GameObject sender)
		{
			this.OnGameCenterOffClick();
		};
		UIEventListener.Get(this.m_FacebookOnObj).onClick = delegate(GameObject sender)
		{
			this.OnFacebookOnClick();
		};
		UIEventListener.Get(this.m_FacebookOffObj).onClick = delegate(GameObject sender)
		{
			this.OnFacebookOffClick();
		};
		UIEventListener.Get(this.m_KtplayOnObj).onClick = delegate(GameObject sender)
		{
			this.OnKtplayOnClick();
		};
		UIEventListener.Get(this.m_KtplayOffObj).onClick = delegate(GameObject sender)
		{
			this.OnKtplayOffClick();
		};
		UIEventListener.Get(this.m_HelpBtnObj).onClick = delegate(GameObject sender)
		{
			this.OnHelpBtnClick();
		};
	}

	/// <summary>
	/// The flag is flipped before the check, so the confirming one-shot sound plays only when
	/// effects have just been turned on.
	/// </summary>
	private void OnSoundEffectBtnClick()
	{
		GLS.Inst.ConfigData.SOUNDEFFECTOn = !GLS.Inst.ConfigData.SOUNDEFFECTOn;
		if (GLS.Inst.ConfigData.SOUNDEFFECTOn)
		{
			this.m_SoundEffectSprite.transform.localPosition = new Vector3(30f, 0f, 0f);
			this.m_SoundEffectSprite.spriteName = "setting_toggle_circle_on";
			GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
		}
		else
		{
			this.m_SoundEffectSprite.transform.localPosition = new Vector3(-30f, 0f, 0f);
			this.m_SoundEffectSprite.spriteName = "setting_toggle_circle_off";
		}
	}

	/// <summary>
	/// Turning music on starts the looping BGMLogoScene track. Turning it off stops all loop
	/// sounds.
	/// </summary>
	private void OnMusicBtnClick()
	{
		GLS.Inst.ConfigData.MUSICOn = !GLS.Inst.ConfigData.MUSICOn;
		if (GLS.Inst.ConfigData.MUSICOn)
		{
			this.m_MusicSprite.transform.localPosition = new Vector3(30f, 0f, 0f);
			this.m_MusicSprite.spriteName = "setting_toggle_circle_on";
			GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.Loop, GlobalSound.BGMLogoScene);
		}
		else
		{
			this.m_MusicSprite.transform.localPosition = new Vector3(-30f, 0f, 0f);
			this.m_MusicSprite.spriteName = "setting_toggle_circle_off";
			GLS.Inst.SoundMgr.StopLoopSounds();
		}
	}

	/// <summary>
	/// Keeps the notification subscription in step with the stored flag before updating the knob.
	/// </summary>
	private void OnNotificationBtnClick()
	{
		GLS.Inst.ConfigData.NOTIFICATIONOn = !GLS.Inst.ConfigData.NOTIFICATIONOn;
		if (GLS.Inst.ConfigData.NOTIFICATIONOn)
		{
			GLS.Inst.OneSignalMgr.SetSubscription(true);
			this.m_NotificationSprite.transform.localPosition = new Vector3(30f, 0f, 0f);
			this.m_NotificationSprite.spriteName = "setting_toggle_circle_on";
		}
		else
		{
			GLS.Inst.OneSignalMgr.SetSubscription(false);
			this.m_NotificationSprite.transform.localPosition = new Vector3(-30f, 0f, 0f);
			this.m_NotificationSprite.spriteName = "setting_toggle_circle_off";
		}
	}

	/// <summary>
	/// Turning ads off needs confirmation: a Confirm popup is shown and AdsCallBack makes the
	/// change. Turning ads on takes effect at once, without a prompt.
	/// </summary>
	private void OnAdsBtnClick()
	{
		if (GLS.Inst.ConfigData.ADSOn)
		{
			ConfirmPopup confirmPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Confirm) as ConfirmPopup;
			confirmPopup.SetMessageText(Localization.Get("adSetting"), Localization.Get("yes"));
			confirmPopup.SetDelegate(new Action<bool>(this.AdsCallBack));
		}
		else
		{
			// This branch runs only when ADSOn was false, so after the flip the flag is always
			// true and the "on" knob is shown.
			GLS.Inst.ConfigData.ADSOn = !GLS.Inst.ConfigData.ADSOn;
			if (GLS.Inst.ConfigData.ADSOn)
			{
				this.m_AdsSprite.transform.localPosition = new Vector3(30f, 0f, 0f);
				this.m_AdsSprite.spriteName = "setting_toggle_circle_on";
			}
			else
			{
				this.m_AdsSprite.transform.localPosition = new Vector3(-30f, 0f, 0f);
				this.m_AdsSprite.spriteName = "setting_toggle_circle_off";
			}
		}
	}

	/// <summary>
	/// Fires and clears the callback before this popup is destroyed, then opens the coupon popup
	/// and passes on the stage scene.
	/// </summary>
	private void OnCouponBtnClick()
	{
		if (this.m_SettingsCallBack != null)
		{
			this.m_SettingsCallBack();
			this.m_SettingsCallBack = null;
		}
		GLS.Inst.PopupMgr.DestroyPopup(this);
		CouponCodePopup couponCodePopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.CouponCode) as CouponCodePopup;
		couponCodePopup.m_StageScene = this.m_StageScene;
	}

	/// <summary>
	/// Follows the same hand-off as the coupon button, but opens the language popup.
	/// </summary>
	private void OnLanguageBtnClick()
	{
		if (this.m_SettingsCallBack != null)
		{
			this.m_SettingsCallBack();
			this.m_SettingsCallBack = null;
		}
		GLS.Inst.PopupMgr.DestroyPopup(this);
		LanguagePopup languagePopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Language) as LanguagePopup;
		languagePopup.m_StageScene = this.m_StageScene;
	}

	private void OnRestoreBtnClick()
	{
	}

	/// <summary>
	/// Opens a fixed web page in the external browser while GameDataManager reports a connection.
	/// Otherwise it shows the network error popup and leaves this popup open.
	/// </summary>
	private void OnConnectYDBtnClick()
	{
		if (GameDataManager.instance.m_bNetworkConnect)
		{
			Application.OpenURL("https://policy.example/privacy_policy.htm");
		}
		else
		{
			NetworkErrorPopup networkErrorPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError) as NetworkErrorPopup;
		}
	}

	/// <summary>
	/// The callback is cleared before DestroyPopup is requested, so the null check in DestroyPopup
	/// keeps it from firing twice.
	/// </summary>
	private void OnCloseBtnClick()
	{
		if (this.m_SettingsCallBack != null)
		{
			this.m_SettingsCallBack();
			this.m_SettingsCallBack = null;
		}
		GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.button_close);
		GLS.Inst.PopupMgr.DestroyPopup(this);
		GameDataManager.instance.basePopup = null;
	}

	/// <summary>
	/// When both the GameDataManager flag and IABMgr.isOnline are true, this popup is replaced by
	/// the logout popup. Otherwise GOOGLEPLAY_LOGOUT is stored in shared GameDataManager state
	/// before the network error popup opens. Both paths pass m_StageScene along.
	/// </summary>
	private void OnGooglePlayOnClick()
	{
		if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
		{
			GLS.Inst.PopupMgr.DestroyPopup(this);
			LogoutPopup logoutPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.Logout) as LogoutPopup;
			logoutPopup.m_StageScene = this.m_StageScene;
		}
		else
		{
			GLS.Inst.PopupMgr.DestroyPopup(this);
			GameDataManager.instance.m_nNetworkErrorPopup = GLConst.E_NETWORKERROR_TYPE.GOOGLEPLAY_LOGOUT;
			NetworkErrorPopup networkErrorPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError) as NetworkErrorPopup;
			networkErrorPopup.m_StageScene = this.m_StageScene;
		}
	}

	/// <summary>
	/// Starts a Google Play login only when online and not yet logged in: it closes this popup,
	/// shows the loading UI, sets nKind to 0, then initializes GPGS and logs in. When already
	/// logged in and online, the click does nothing.
	/// </summary>
	private void OnGooglePlayOffClick()
	{
		if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
		{
			if (!GLS.Inst.GPGSMgr.bLogin)
			{
				GLS.Inst.PopupMgr.DestroyPopup(this);
				GLS.Inst.LoadingUI.Show(true);
				GLS.Inst.GPGSMgr.nKind = 0;
				GLS.Inst.GPGSMgr.InitializeGPGS();
				GLS.Inst.GPGSMgr.LoginGPGS();
			}
		}
		else
		{
			GLS.Inst.PopupMgr.DestroyPopup(this);
			GameDataManager.instance.m_nNetworkErrorPopup = GLConst.E_NETWORKERROR_TYPE.GOOGLEPLAY_LOGOUT;
			NetworkErrorPopup networkErrorPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError) as NetworkErrorPopup;
			networkErrorPopup.m_StageScene = this.m_StageScene;
		}
	}

	private void OnGameCenterOnClick()
	{
	}

	private void OnGameCenterOffClick()
	{
	}

	/// <summary>
	/// Opens a fixed external page when connected, or shows the network error popup and keeps this
	/// popup open.
	/// </summary>
	private void OnFacebookOnClick()
	{
		if (GameDataManager.instance.m_bNetworkConnect)
		{
			Application.OpenURL("https://social.example/page");
		}
		else
		{
			NetworkErrorPopup networkErrorPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError) as NetworkErrorPopup;
		}
	}

	private void OnFacebookOffClick()
	{
	}

	private void OnKtplayOnClick()
	{
		if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
		{
		}
		else
		{
			NetworkErrorPopup networkErrorPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError) as NetworkErrorPopup;
		}
	}

	/// <summary>
	/// When offline, this closes the popup and shows the network error popup with the same
	/// GOOGLEPLAY_LOGOUT type that the Google Play handlers use.
	/// </summary>
	private void OnKtplayOffClick()
	{
		if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
		{
		}
		else
		{
			GLS.Inst.PopupMgr.DestroyPopup(this);
			GameDataManager.instance.m_nNetworkErrorPopup = GLConst.E_NETWORKERROR_TYPE.GOOGLEPLAY_LOGOUT;
			NetworkErrorPopup networkErrorPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError) as NetworkErrorPopup;
			networkErrorPopup.m_StageScene = this.m_StageScene;
		}
	}

	/// <summary>
	/// Only a connected device leaves the settings popup. It fires the callback, closes this popup
	/// and opens the in-app web view on a fixed support page. When offline, the error popup appears
	/// on top of this one.
	/// </summary>
	private void OnHelpBtnClick()
	{
		if (GameDataManager.instance.m_bNetworkConnect)
		{
			if (this.m_SettingsCallBack != null)
			{
				this.m_SettingsCallBack();
				this.m_SettingsCallBack = null;
			}
			GLS.Inst.PopupMgr.DestroyPopup(this);
			WebViewPopup webViewPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.WebView) as WebViewPopup;
			webViewPopup.SetWebView("https://support.example/support/home");
			webViewPopup.m_StageScene = this.m_StageScene;
		}
		else
		{
			NetworkErrorPopup networkErrorPopup = GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError) as NetworkErrorPopup;
		}
	}

	/// <summary>
	/// Invoked by the Confirm popup that OnAdsBtnClick opens. On true, it flips ADSOn and marks the
	/// stage scene's matching flag. Each flag is only ever set to true here, never cleared. This
	/// needs m_StageScene to have been assigned by whoever opened the popup.
	/// </summary>
	private void AdsCallBack(bool value)
	{
		if (value)
		{
			GLS.Inst.ConfigData.ADSOn = !GLS.Inst.ConfigData.ADSOn;
			if (GLS.Inst.ConfigData.ADSOn)
			{
				if (!this.m_StageScene.m_bAdjustAdOn)
				{
					this.m_StageScene.m_bAdjustAdOn = true;
				}
				this.m_AdsSprite.transform.localPosition = new Vector3(30f, 0f, 0f);
				this.m_AdsSprite.spriteName = "setting_toggle_circle_on";
			}
			else
			{
				if (!this.m_StageScene.m_bAdjustAdOff)
				{
					this.m_StageScene.m_bAdjustAdOff = true;
				}
				this.m_AdsSprite.transform.localPosition = new Vector3(-30f, 0f, 0f);
				this.m_AdsSprite.spriteName = "setting_toggle_circle_off";
			}
		}
	}

	/// <summary>
	/// Set by the code that opens this popup. It is handed to every follow-up popup, and its ad
	/// flags are written in AdsCallBack.
	/// </summary>
	public StageScene m_StageScene;

	private GameObject m_GUIParent;

	/// <summary>
	/// Root of the instantiated prefab. DestroyPopup destroys this object to remove the whole
	/// popup.
	/// </summary>
	private GameObject m_SettingsPopup;

	/// <summary>
	/// The "Popup" child under which all controls sit. It is the object slid in by LoadPopup.
	/// </summary>
	private GameObject m_PopupParentObj;

	/// <summary>
	/// Fired and nulled when the popup closes or hands off to the coupon, language or help popups.
	/// </summary>
	private SettingsPopup.SettingsPopupDelegate m_SettingsCallBack;

	private GameObject m_SoundEffectBtnObj;

	private GameObject m_MusicBtnObj;

	private GameObject m_NotificationBtnObj;

	private GameObject m_AdsBtnObj;

	private GameObject m_CouponBtnObj;

	private GameObject m_LanguageBtnObj;

	private GameObject m_RestoreBtnObj;

	private GameObject m_ConnectYDBtnObj;

	private GameObject m_GooglePlayOnObj;

	private GameObject m_GooglePlayOffObj;

	private GameObject m_GameCenterOnObj;

	private GameObject m_GameCenterOffObj;

	private GameObject m_FacebookOnObj;

	private GameObject m_FacebookOffObj;

	private GameObject m_KtplayOnObj;

	private GameObject m_KtplayOffObj;

	private GameObject m_HelpBtnObj;

	private GameObject m_CloseBtnObj;

	private UILabel m_UserIdText;

	private UILabel m_UserIdNumText;

	private UILabel m_SettingsText;

	private UILabel m_SoundEffectsText;

	private UILabel m_MusicText;

	private UILabel m_NotificationText;

	private UILabel m_AdsText;

	private UILabel m_CouponCodeText;

	private UILabel m_LanguageText;

	private UILabel m_RestoreText;

	private UILabel m_ConnectYDText;

	private UILabel m_GooglePlayText;

	private UILabel m_GameCenterText;

	private UILabel m_FacebookText;

	private UILabel m_KtplayText;

	private UILabel m_HeplText;

	private UILabel m_VersionText;

	private UILabel m_CloseText;

	private UISprite m_SoundEffectSprite;

	private UISprite m_MusicSprite;

	private UISprite m_NotificationSprite;

	private UISprite m_AdsSprite;

	/// <summary>
	/// Resting local position of the user id label, captured in InitUIControls before any scroll.
	/// </summary>
	private Vector3 textDefaultPosition = Vector3.zero;

	/// <summary>
	/// Set when a scroll pass ends, and cleared once UpdatePopup has waited 3 s and started the
	/// next pass.
	/// </summary>
	private bool UserIdNumTextStart;

	/// <summary>
	/// Seconds accumulated by UpdatePopup since the last scroll pass ended.
	/// </summary>
	private float UserIdNumTextTime;

	/// <summary>
	/// The tween of the current scroll pass, destroyed when the pass finishes.
	/// </summary>
	private TweenPosition twPos;

	/// <summary>
	/// Parameterless callback run when the popup closes or hands off to another popup.
	/// </summary>
	public delegate void SettingsPopupDelegate();
}
