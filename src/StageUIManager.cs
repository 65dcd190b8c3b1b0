/*
 * Runs a stage screen's server sync and its start-of-game fade. Each UpdateMetaData call can start
 * one request: first a reward purchase, then one queued recorder or recharge command taken from
 * StageDataManager. m_bMetaDataNetwork marks a request in flight, and the callbacks clear it.
 * Successful recorder or recharge replies chain to MyStage and then Goods, which copy currency and
 * item counts into GameDataManager and save them. GetRecorderListCallBack walks chapters 1 to 5
 * through m_nChapterRecordIndex and merges server records into local scores, stars and card
 * unlocks. Small coroutines handle input lockout, a delayed quit and loading friend images.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Network.Common;


public class StageUIManager : MonoBehaviour {
	public StageScene m_StageScene;

	/// <summary>
	/// Cursor for the chapter walk in GetRecorderListCallBack. When it is 1, 2, 3 or 4, the next
	/// request is for chapter 2, 3, 4 or 5, sent only if that chapter is open. After chapter 5 is
	/// requested it drops to 0, so the reply to that request ends the walk.
	/// </summary>
	private int m_nChapterRecordIndex = 0;
	/// <summary>
	/// Seconds of Time.deltaTime gathered by GameStartEffect. It is reset to 0 when the effect
	/// finishes so the next run starts from zero.
	/// </summary>
	private float m_FadeInDeltaTime = 0;
	/// <summary>
	/// Local position captured by SetGameStartEffect and put back when the effect ends, because the
	/// effect moves the sprite upward each frame.
	/// </summary>
	private Vector3 m_GameStartPos = Vector3.zero;
	/// <summary>
	/// While true, each UpdateMetaData call advances GameStartEffect by one step; GameStartEffect
	/// sets it back to false when the fade completes.
	/// </summary>
	public bool m_bGameStartFlag = false;
	/// <summary>
	/// Shop index of the reward being bought. ShopBuyCallBack reads it to resend the same purchase
	/// on retry and to pick which ConfigData reward flag to clear; it is reset to 0 after a
	/// successful buy.
	/// </summary>
	private int m_nTutoRewardIndex = 0;
	/// <summary>
	/// Value sent as the purchase's product field, taken from the matched shop entry's
	/// coffee_bean_basic. Unlike the index, it is not reset after a purchase.
	/// </summary>
	private int m_nTutoRewardProduct = 0;
	private UISprite m_GameStartCoffeeBean;
	/// <summary>
	/// Working colour for the start sprite; only its alpha is changed before it is written back to
	/// the sprite.
	/// </summary>
	private Color m_CurrColor;
	/// <summary>
	/// Busy flag shared by UpdateMetaData and every callback. While it is true, UpdateMetaData
	/// starts no reward purchase and no queued command, so at most one of these requests is in
	/// flight.
	/// </summary>
	private bool m_bMetaDataNetwork = false;
	/// <summary>
	/// Number of friend images finished in the current batch; each finished image also uses it as
	/// its sortNo.
	/// </summary>
	private int pictureCount = 0;

	/// <summary>
	/// Starts a coroutine that downloads a fixed address and logs either the error or the response
	/// body.
	/// </summary>
	public void StartWWWTest()
	{
		StartCoroutine( StartWWW() );
	}

	private IEnumerator StartWWW(){
		
		WWW www = new WWW( "http://www.google.com" );        
		yield return www;
		if( www.error != null ){
			Debug.Log( "www.error = " + www.error );
		}else{
			Debug.Log( "www.text = " + www.text );
		}
	}

	/// <summary>
	/// Holds m_StageScene.m_bKeyPress true for half a second. Overlapping calls each run their own
	/// timer, so the first timer to expire clears the flag even if a later one is still waiting.
	/// </summary>
	private IEnumerator KeyPressDelay() {
		m_StageScene.m_bKeyPress = true;
		yield return new WaitForSeconds(0.5f);
		m_StageScene.m_bKeyPress = false;
	}

	public void SetKeyPressDelay() {
		StartCoroutine( KeyPressDelay() ); 
	}

	private IEnumerator ApplicationQuitDelay() {
		// WaitForSeconds counts scaled time, so a zero Time.timeScale would postpone the quit.
		yield return new WaitForSeconds(1.0f);
		Application.Quit();
	}

	public void SetApplicationQuitDelay() {
		StartCoroutine( ApplicationQuitDelay() ); 
	}

	/// <summary>
	/// Moves the start sprite upward and fades it for about one second of frame time, then resets
	/// it and starts the game. It relies on SetGameStartEffect having set m_GameStartCoffeeBean and
	/// m_GameStartPos first.
	/// </summary>
	private void GameStartEffect() {		
		Vector3 oldPos = m_GameStartCoffeeBean.transform.localPosition;
		Vector3 pos = new Vector3(oldPos.x, m_GameStartCoffeeBean.transform.localPosition.y, m_GameStartCoffeeBean.transform.localPosition.z);
		// Scaling by deltaTime makes the rise 100 local units per second whatever the frame rate;
		// at 60 fps that is about 1.67 units per frame.
		pos.y += 100 * Time.deltaTime;
		m_GameStartCoffeeBean.transform.localPosition = pos;
		if (m_FadeInDeltaTime < 1.0) {
			m_FadeInDeltaTime += Time.deltaTime; 
			// Progress runs from 0 up to 0.2π over the second, so alpha = 1 − sin(progress) eases
			// down. At 0.5 s: progress ≈ 0.314 and alpha ≈ 0.69. At 1.0 s: progress ≈ 0.628 and
			// alpha ≈ 0.41. The sprite is then hidden on the next call rather than faded to zero.
			float progress = ( m_FadeInDeltaTime / 1.0f ) * 0.2f * Mathf.PI;
			m_CurrColor.a = 1 - Mathf.Sin ( progress );
		} else {	
			m_CurrColor.a = 0;
			m_FadeInDeltaTime = 0;
			m_bGameStartFlag = false;
			m_StageScene.m_bKeyPress = false;
			m_GameStartCoffeeBean.transform.localPosition = m_GameStartPos;
			// Alpha goes back to 1 before the sprite is hidden, so the next activation starts
			// fully opaque instead of at the faded value.
			m_CurrColor.a = 1;
			m_GameStartCoffeeBean.color = m_CurrColor;
			m_GameStartCoffeeBean.gameObject.SetActive(false);
			// GameStart is called only after the flags are cleared, so the scene starts with
			// m_bKeyPress false and the effect no longer running.
			m_StageScene.GameStart();
		}	 
		// Writes the new alpha on each step; in the finishing branch this writes the
		// already-restored opaque colour a second time.
		m_GameStartCoffeeBean.color = m_CurrColor;
	}

	/// <summary>
	/// Must run before m_bGameStartFlag is set, because GameStartEffect dereferences the sprite
	/// found here. If the child path is missing, FindChild returns null and the GetComponent call
	/// throws.
	/// </summary>
	public void SetGameStartEffect(){
		m_GameStartCoffeeBean = transform.FindChild ( "ReadyPopup/Popup/StartView" ).GetComponent<UISprite>();
		m_GameStartPos = m_GameStartCoffeeBean.transform.localPosition;
		m_GameStartCoffeeBean.gameObject.SetActive(true);
	}

	/// <summary>
	/// Buys the reward for one tutorial. It scans the shop list for entries with product 2 whose
	/// index equals the argument, and the last match wins. The busy flag is set first so
	/// UpdateMetaData starts nothing else meanwhile. With no match, the index and product fields
	/// keep their previous values. int.Parse throws on non-numeric shop fields, and nothing in this
	/// method catches that.
	/// </summary>
	private void TutorialReward( int index ) {
		m_bMetaDataNetwork = true;
		for ( int i = 0; i < GameData.Instance.mShops.ToList().Count; i ++ ) {
			if ( int.Parse( GameData.Instance.mShops.Get( i ).product ) == 2 && int.Parse( GameData.Instance.mShops.Get( i ).index ) == index  ) {
				m_nTutoRewardIndex = int.Parse( GameData.Instance.mShops.Get( i ).index );
				m_nTutoRewardProduct = int.Parse( GameData.Instance.mShops.Get( i ).coffee_bean_basic );
			}	
		}
		
		GLS.Inst.LoadingUI.Show( true );
		// ServerUrl is set before each call to NetworkMgr. The same pattern is used for every
		// request in this class.
		GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
		Network.Common.CShop Shop = new Network.Common.CShop();
		Shop.index = m_nTutoRewardIndex.ToString();
		Shop.product = m_nTutoRewardProduct.ToString();
		GLS.Inst.NetworkMgr.ShopBuy( Shop, ShopBuyCallBack );
	}

	/// <summary>
	/// Same purchase flow as TutorialReward, but it matches any shop entry with product 10,
	/// whatever its index; the last such entry wins. ShopBuyCallBack clears GOOGLEPLAYRateReward
	/// only when the bought index is 27.
	/// </summary>
	private void GooglePlayReward()
	{		
		m_bMetaDataNetwork = true;
		for ( int i = 0; i < GameData.Instance.mShops.ToList().Count; i ++ ) {
			if ( int.Parse( GameData.Instance.mShops.Get( i ).product ) == 10) {
				
				m_nTutoRewardIndex = int.Parse( GameData.Instance.mShops.Get( i ).index );
				m_nTutoRewardProduct = int.Parse( GameData.Instance.mShops.Get( i ).coffee_bean_basic );
				
			}	
		}
		
		GLS.Inst.LoadingUI.Show( true );
		GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
		Network.Common.CShop Shop = new Network.Common.CShop();
		Shop.index = m_nTutoRewardIndex.ToString();
		Shop.product = m_nTutoRewardProduct.ToString();
		GLS.Inst.NetworkMgr.ShopBuy( Shop, ShopBuyCallBack );
	}

	/// <summary>
	/// Does nothing on the network unless GameDataManager reports a connection and the IAB manager
	/// is online. The busy flag is re-checked before each step, so a reward purchase started above
	/// blocks the tutorial rewards and the queued commands for this call. The start effect below
	/// runs whether or not there is a connection.
	/// </summary>
	public void UpdateMetaData() {
		string Command = string.Empty;
		if ( GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline() ) {
			// A reward is sent only while both the feature flag and its reward flag are true. The
			// reward flag is cleared on a successful purchase, which stops it being sent again.
			if ( m_bMetaDataNetwork == false && GLS.Inst.ConfigData.GOOGLEPLAYRate == true && GLS.Inst.ConfigData.GOOGLEPLAYRateReward == true ) {
				GooglePlayReward();
			}																											  											  

			// The else-if chain sends at most one tutorial reward per call, taking indices 102 to
			// 105 in order. A later tutorial waits until earlier ones are rewarded, or until their
			// reward flags are cleared.
			if ( m_bMetaDataNetwork == false && GLS.Inst.ConfigData.TUTORIALCards == true && GLS.Inst.ConfigData.TUTORIALCardsReward == true ){
				TutorialReward(102);
			} else if  ( m_bMetaDataNetwork == false && GLS.Inst.ConfigData.TUTORIALWildCard == true && GLS.Inst.ConfigData.TUTORIALWildCardReward == true ){
				TutorialReward(103);
			} else if  ( m_bMetaDataNetwork == false && GLS.Inst.ConfigData.TUTORIALUnlock == true && GLS.Inst.ConfigData.TUTORIALUnlockReward == true ){
				TutorialReward(104);
			} else if  ( m_bMetaDataNetwork == false && GLS.Inst.ConfigData.TUTORIALUndo == true && GLS.Inst.ConfigData.TUTORIALUndoReward == true ){
				TutorialReward(105);
			}

			try
			{
				// A null or empty queue skips this step. Otherwise one command is taken from
				// StageDataManager and matched against the two supported server URLs; any other
				// command is ignored.
				if ( StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl != null && StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl.Count > 0 && m_bMetaDataNetwork == false ) {				
					Command = StageDataManager.instance.PopMetaDataSettingTable();  
					if (Command == Network.Define.RECORDER_SET) {					
						// If there is no recorder data to send, MetaClearMetaDataTable is called
						// instead of sending a request, and the busy flag stays false.
						if ( StageDataManager.instance.m_ListStageRecorderSettingTable.recorder != null && StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count > 0 ) {
							GLS.Inst.LoadingUI.Show( true );				
							// The flag is set before the request goes out, so later calls skip
							// until RecorderCallBack clears it.
							m_bMetaDataNetwork = true;
							GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_SET;
							GLS.Inst.NetworkMgr.Recorder( StageDataManager.instance.PopStageRecorderSettingTable(), RecorderCallBack );
						} else {
							StageDataManager.instance.MetaClearMetaDataTable();
						}
					} else if ( Command == Network.Define.SHOP_RECHARGE ) {
						if ( StageDataManager.instance.m_ListReChargeSettingTable.reCharge != null && StageDataManager.instance.m_ListReChargeSettingTable.reCharge.Count > 0 ) {
							GLS.Inst.LoadingUI.Show( true );				
							m_bMetaDataNetwork = true;
							GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_RECHARGE;
							// The recharge request takes the next entry from PopReChargeTable;
							// ReChargeCallBack handles the reply.
							GLS.Inst.NetworkMgr.ReCharge( 1, StageDataManager.instance.PopReChargeTable(), ReChargeCallBack );					
						} else {
							StageDataManager.instance.MetaClearMetaDataTable();
						}		
					}
				}
			}catch( Exception e )
			{
				// Only the exception message is logged. The start effect below still runs in the
				// same call.
				GLS.Inst.DebugLogError( e.Message );
			}
		}
		
		if ( m_bGameStartFlag == true ) {
			GameStartEffect();
		}
	}

	/// <summary>
	/// Handles a recorder upload reply. It clears the busy flag on entry, so every exit path lets
	/// UpdateMetaData send again. On Error or Delay it hides the loading UI and returns without
	/// touching any StageDataManager table.
	/// </summary>
	void RecorderCallBack( UnityHTTP.Request request)
	{
		m_bMetaDataNetwork = false;
		GLS.Inst.DebugLog("RecorderCallBack");		
		if ( request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay ) {
			GLS.Inst.DebugLog("RecorderCallBack Error");
			GLS.Inst.LoadingUI.Show( false );
			return;
		}
		
		try {
			ResponseRecorder Recorder = Network.Common.Variables.Response<ResponseRecorder>(request.response.Text);				
			// A failed cookie check or an unparsable body also ends here, with no tables changed.
			if ( Network.Common.Variables.GetCookie( request.response ) == false || Recorder == null ) {
				return;
			}
			
			// The response url and code are copied into the shared Network.Common.Variables before
			// the result is checked, so even failure replies update them.
			Network.Common.Variables.url =  Recorder.url;
			Network.Common.Variables.code =  Recorder.code;
			
			// On success both tables are cleared for this upload. The recorder setting table is
			// cleared once the metadata queue is empty. MyStage is requested only after the
			// recorder list has emptied, which refreshes stage and goods once rather than after
			// each upload.
			if( Recorder.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && Recorder.code.rdb == 0 ) {										
				if ( Recorder.data.is_success == true ) {
					StageDataManager.instance.MetaClearMetaDataTable();	
					StageDataManager.instance.MetaClearStageRecorderTable();	
					
					if ( StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl.Count == 0 ) {
						StageDataManager.instance.ClearStageRecorderSettingTable();	
					}
					if ( StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count == 0 ) {
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
						GLS.Inst.NetworkMgr.MyStage( MyStageCallBack );
					}					
				} else {
					// When is_success is false, MyStage is requested only if
					// LoadStageRecorderSettingTable returns false and the recorder list is empty.
					StageDataManager.instance.MetaClearMetaDataTable();	
					StageDataManager.instance.MetaClearStageRecorderTable();	
					
					if ( StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl.Count == 0 ) {
						StageDataManager.instance.ClearStageRecorderSettingTable();	
					}
					if ( !StageDataManager.instance.LoadStageRecorderSettingTable() && StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count == 0 ) {
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
						GLS.Inst.NetworkMgr.MyStage( MyStageCallBack );
					}
				}
			} else {			
				// Update-required and session-refresh codes show an alert and leave the tables as
				// they are. Any other failure code is cleaned up the same way as a success.
				if( Recorder.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && Recorder.code.rdb == 0 )	{
					GameDataManager.instance.UpdateCashInit();
					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "updateGoogle" ),Localization.Get( "update" ) );
					popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}else if( Recorder.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && Recorder.code.rdb == 0 ) {
					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "sessionUpdate" ), Localization.Get( "ok" ) );
					popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}else {
					StageDataManager.instance.MetaClearMetaDataTable();	
					StageDataManager.instance.MetaClearStageRecorderTable();	
					
					if ( StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl.Count == 0 ) {
						StageDataManager.instance.ClearStageRecorderSettingTable();	
					}
					if ( StageDataManager.instance.m_ListStageRecorderSettingTable.recorder.Count == 0 ) {
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
						GLS.Inst.NetworkMgr.MyStage( MyStageCallBack );
					}
				}
				// A warning with both codes is logged for every non-success reply.
				GLS.Inst.DebugLogWarning( Network.Define.RECORDER_SET + " / rdb code " + Recorder.code.rdb + " / logic code " + Recorder.code.logic );
			}
		} catch (System.Exception ex) {
			GLS.Inst.DebugLogError( Network.Define.RECORDER_SET +" / "+ex.Message );	
		}
	}


	/// <summary>
	/// Handles a recharge reply with the same exit rules as RecorderCallBack: the busy flag is
	/// cleared first, and Error or Delay only hides the loading UI.
	/// </summary>
	void ReChargeCallBack( UnityHTTP.Request request)
	{
		GLS.Inst.DebugLog("ReChargeCallBack");
		m_bMetaDataNetwork = false;
		if ( request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay ) {
			GLS.Inst.DebugLog("ReChargeCallBack Error");
			GLS.Inst.LoadingUI.Show( false );
			return;
		}
		
		try {
			ShopBuy Recorder = Network.Common.Variables.Response<ShopBuy>(request.response.Text);
			if ( Network.Common.Variables.GetCookie( request.response ) == false || Recorder == null ) {
				return;
			}
			// The goods are stored in RequestResult before the code check, so every branch below
			// reads the same copy.
			RequestResult.goods = Recorder.data.goods;
			Network.Common.Variables.url =  Recorder.url;
			Network.Common.Variables.code =  Recorder.code;
			if( Recorder.code.logic == 0 && Recorder.code.rdb == 0 ) {												
				GameDataManager.instance._nowCoffeeBean  = int.Parse( RequestResult.goods.coffee_bean );				
				// Cash is the sum of the two gold fields; for example, iap_gold "300" and
				// reward_gold "50" give 350. The item slots are 0 = wild card, 1 = unlock
				// foundations and 2 = undo, as in the other callbacks.
				GameDataManager.instance._nowCash  = int.Parse( RequestResult.goods.iap_gold ) + int.Parse( RequestResult.goods.reward_gold );
				GameDataManager.instance._nowItem[ 0 ]  = int.Parse( RequestResult.goods.wild_card_count );
				GameDataManager.instance._nowItem[ 1 ]  = int.Parse( RequestResult.goods.unlock_foundations_count );
				GameDataManager.instance._nowItem[ 2 ]  = int.Parse( RequestResult.goods.undo_count );
				GameDataManager.instance.FileGameDataSave(); 
				StageDataManager.instance.MetaClearMetaDataTable();	
				StageDataManager.instance.MetaClearReChargeTable();	
				
				// The recharge setting table is cleared, and MyStage is requested, only once the
				// metadata queue has emptied.
				if ( StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl.Count == 0 ) {
					StageDataManager.instance.ClearReChargeSettingTable();	
					GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
					GLS.Inst.NetworkMgr.MyStage( MyStageCallBack );
				}	
			} else {			
				// These branches compare literal codes, where the other callbacks compare
				// GLConst.RDB_RESULT_CODE values.
				if( Recorder.code.logic == -99999999 && Recorder.code.rdb == 0 )	{
					GameDataManager.instance.UpdateCashInit();
					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "updateGoogle" ),Localization.Get( "update" ) );
					popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}else if( Recorder.code.logic == 12 && Recorder.code.rdb == 0 ) {
					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "sessionUpdate" ), Localization.Get( "ok" ) );
					popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}else {
					GameDataManager.instance._nowCoffeeBean  = int.Parse( RequestResult.goods.coffee_bean );				
					GameDataManager.instance._nowCash  = int.Parse( RequestResult.goods.iap_gold ) + int.Parse( RequestResult.goods.reward_gold );
					GameDataManager.instance._nowItem[ 0 ]  = int.Parse( RequestResult.goods.wild_card_count );
					GameDataManager.instance._nowItem[ 1 ]  = int.Parse( RequestResult.goods.unlock_foundations_count );
					GameDataManager.instance._nowItem[ 2 ]  = int.Parse( RequestResult.goods.undo_count );
					GameDataManager.instance.FileGameDataSave(); 
					StageDataManager.instance.MetaClearMetaDataTable();	
					StageDataManager.instance.MetaClearReChargeTable();	
					
					if ( StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl.Count == 0 ) {
						StageDataManager.instance.ClearReChargeSettingTable();	
						GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
						GLS.Inst.NetworkMgr.MyStage( MyStageCallBack );
					}	
				}
				GLS.Inst.DebugLogWarning( Network.Define.SHOP_RECHARGE + " / rdb code " + Recorder.code.rdb + " / logic code " + Recorder.code.logic );
			}
		} catch (System.Exception ex) {
			GLS.Inst.DebugLogError( Network.Define.SHOP_RECHARGE + " / "  +ex.Message );	
		}
	}

	/// <summary>
	/// Second link of the refresh chain, reached from RecorderCallBack or ReChargeCallBack. It
	/// hides the loading UI on entry. On success it stores the player's current chapter and stage,
	/// then shows the loading UI again and requests Goods. Error or Delay shows an alert whose text
	/// comes from the "couponError" key.
	/// </summary>
	void MyStageCallBack( UnityHTTP.Request request)  {
		GLS.Inst.DebugLog("MyStageCallBack");
		GLS.Inst.LoadingUI.Show( false );
		if ( request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay ) {
			GLS.Inst.DebugLog("MyStageCallBack Error Delay");
			var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
			popup.SetMessageText( Localization.Get( "couponError" ), Localization.Get( "ok" ) );
			return;
		}
		try {
			RequestMyStage MyStage = Network.Common.Variables.Response<RequestMyStage>(request.response.Text);
			
			if ( Network.Common.Variables.GetCookie( request.response ) == false || MyStage == null ) {				
				return;
			}
			
			Network.Common.Variables.url =  MyStage.url;
			Network.Common.Variables.code =  MyStage.code;
			
			if( MyStage.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && MyStage.code.rdb == 0 ) {					
				// The same chapter and stage indices go to both MyStageSetting and
				// StageInfoSetting.
				GameDataManager.instance.MyStageSetting( MyStage.data.my_stage.cch_index, MyStage.data.my_stage.cst_index );
				GameDataManager.instance.StageInfoSetting( MyStage.data.my_stage.cch_index, MyStage.data.my_stage.cst_index );	
				
				GLS.Inst.LoadingUI.Show( true );
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GOODS;
				GLS.Inst.NetworkMgr.Goods( GoodsCallBack );
				
			}else{
				if( MyStage.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && MyStage.code.rdb == 0 )	{
					GameDataManager.instance.UpdateCashInit();					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "updateGoogle" ),Localization.Get( "update" ) );
					popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}else if( MyStage.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && MyStage.code.rdb == 0 ) {					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "sessionUpdate" ), Localization.Get( "ok" ) );
					popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}				
				// Every non-success reply raises a debug alert with both codes, including after
				// the update and session popups.
				GLS.Inst.DebugAlertPopup( Network.Define.AUTH_GET_MY_STAGE + " / rdb code " + MyStage.code.rdb + " / logic code " + MyStage.code.logic );
			}			
		} catch (System.Exception ex) {
			GLS.Inst.DebugLogError( Network.Define.AUTH_GET_MY_STAGE +" / "+ex.Message );	
		}
	}

	/// <summary>
	/// Last link of the refresh chain. It copies the server goods into GameDataManager and saves
	/// them, but only when both codes report success and is_success is true.
	/// </summary>
	void GoodsCallBack( UnityHTTP.Request request) {
		GLS.Inst.DebugLog("GoodsCallBack");		
		if ( request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay ) {
			GLS.Inst.DebugLog("GoodsCallBack Error Delay");
			GLS.Inst.LoadingUI.Show( false );
			return;
		}
		try {
			Mapping<Goods> Good = Network.Common.Variables.Response<Mapping<Goods>>(request.response.Text);
			
			if ( Network.Common.Variables.GetCookie( request.response ) == false || Good == null ) {				
				GLS.Inst.LoadingUI.Show( false );
				return;
			}
			
			if( Good.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && Good.code.rdb == 0 ) {
				if ( Good.data.is_success == true ) {	
					// RequestResult.goods holds the value only while it is being copied and is set
					// to null afterwards.
					RequestResult.goods = Good.data.value;				
					GameDataManager.instance._nowCoffeeBean  = int.Parse( RequestResult.goods.coffee_bean );				
					GameDataManager.instance._nowCash  = int.Parse( RequestResult.goods.iap_gold ) + int.Parse( RequestResult.goods.reward_gold );
					GameDataManager.instance._nowItem[ 0 ]  = int.Parse( RequestResult.goods.wild_card_count );
					GameDataManager.instance._nowItem[ 1 ]  = int.Parse( RequestResult.goods.unlock_foundations_count );
					GameDataManager.instance._nowItem[ 2 ]  = int.Parse( RequestResult.goods.undo_count );
					GameDataManager.instance.FileGameDataSave(); 
					// m_bStageReadyReplay is set after every goods refresh that applies;
					// ShopBuyCallBack sets it too.
					GameDataManager.instance.m_bStageReadyReplay = true;
					RequestResult.goods = null;
				}
			} else {				
				if( Good.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && Good.code.rdb == 0 )	{
					GameDataManager.instance.UpdateCashInit();					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "updateGoogle" ),Localization.Get( "update" ) );
					popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}else if( Good.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && Good.code.rdb == 0 ) {					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "sessionUpdate" ), Localization.Get( "ok" ) );
					popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}
			}
			
		} catch (System.Exception ex) {
			// This callback logs through Debug.LogError directly, where the others use
			// GLS.Inst.DebugLogError.
			Debug.LogError( Network.Define.AUTH_GET_GOODS +" / " + ex.Message );	
		}		
		// Error, Delay, a failed cookie check or a null response hide the loading UI that
		// MyStageCallBack showed before their early return; every other path hides it here.
		GLS.Inst.LoadingUI.Show( false );
		
	}
		
	/// <summary>
	/// Handles one chapter of server play records and then requests the next open chapter. Error
	/// stops the walk. Delay skips this chapter's data and moves on to the next chapter without
	/// retrying. A parsed success merges the records into GameDataManager and saves.
	/// </summary>
	void GetRecorderListCallBack( UnityHTTP.Request request) 
	{
		GLS.Inst.DebugLog("GetRecorderListCallBack");
		GLS.Inst.LoadingUI.Show( false );
		if ( request.state == UnityHTTP.RequestState.Error ) {
			return;
		} else if ( request.state == UnityHTTP.RequestState.Delay ) {
			GLS.Inst.DebugLog("GetRecorderListCallBack Error Delay");				
			// The four branches below differ only in the cursor step: 1→2, 2→3, 3→4, and 4→0 while
			// requesting chapter 5. If the next chapter is not open, no request is made and the
			// cursor keeps its value.
			if ( m_nChapterRecordIndex == 1 ) {				
				if ( GameDataManager.instance._openChapter[1] )  {
					GLS.Inst.LoadingUI.Show( true );
					GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
					int nChapter = 0;
					m_nChapterRecordIndex = 2;
					nChapter = 2;
					GLS.Inst.NetworkMgr.GetRecorderList( nChapter, GetRecorderListCallBack);
				}
			} else if ( m_nChapterRecordIndex == 2 ) {		
				if ( GameDataManager.instance._openChapter[2] ) {
					GLS.Inst.LoadingUI.Show( true );
					GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
					int nChapter = 0;
					m_nChapterRecordIndex = 3;
					nChapter = 3;
					GLS.Inst.NetworkMgr.GetRecorderList( nChapter, GetRecorderListCallBack);
				}
			} else if ( m_nChapterRecordIndex == 3 ) {		
				if ( GameDataManager.instance._openChapter[3] ) {
					GLS.Inst.LoadingUI.Show( true );
					GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
					int nChapter = 0;
					m_nChapterRecordIndex = 4;
					nChapter = 4;
					GLS.Inst.NetworkMgr.GetRecorderList( nChapter, GetRecorderListCallBack);
				}
			} else if ( m_nChapterRecordIndex == 4 ) {		
				if ( GameDataManager.instance._openChapter[4] ) {
					GLS.Inst.LoadingUI.Show( true );
					GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
					int nChapter = 0;
					m_nChapterRecordIndex = 0;
					nChapter = 5;
					GLS.Inst.NetworkMgr.GetRecorderList( nChapter, GetRecorderListCallBack);
				}
			}
		} else {
			try {							
				ResponseRecorderData Recorder = Network.Common.Variables.Response<ResponseRecorderData>(request.response.Text);				
				if ( Network.Common.Variables.GetCookie( request.response ) == false || Recorder == null ) {
					return;
				}				
				int nChapter = 0;
				int nStage = 0;
				int nCounter = 0;
				Network.Common.Variables.url =  Recorder.url;
				Network.Common.Variables.code =  Recorder.code;
				if( Recorder.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && Recorder.code.rdb == 0 ) {							
					RequestResult.recorder = Recorder.data.recorder; 
					float[] fPlayTime = new float[GameDataManager.CHAPTER_STAGE_MAX];
					long nStageScore = 0;
					float fPlayInfoTime = 0;
					byte nStageInfo = 0;
					for ( int i = 0; i < RequestResult.recorder.Count; i ++ ){
						// Server indices are 1-based and the stage number runs across chapters.
						// For example, cch_index "1" with cst_index "7" gives chapter 0, stage 6.
						// For cch_index "2", SERVER_CHAPTER_STAGE is also subtracted from the
						// stage.
						nChapter = int.Parse( RequestResult.recorder[ i ].cch_index ) - 1;
						nStage = int.Parse( RequestResult.recorder[ i ].cst_index ) - ( nChapter * GameDataManager.SERVER_CHAPTER_STAGE ) - 1;										 						
						if ( RequestResult.recorder[ i ].is_stage_clear == "1" ) {
							// A cleared stage's score is score_total plus score_basic, kept only
							// if it beats the stored score. For example, 1200 + 300 = 1500
							// replaces a stored 1400, but not a stored 1600.
							nStageScore = long.Parse( RequestResult.recorder[ i ].score_total ) + long.Parse( RequestResult.recorder[ i ].score_basic );
							if ( GameDataManager.instance._clearStageScore[ nChapter ][ nStage ] < nStageScore  ) {
								GameDataManager.instance._clearStageScore[ nChapter ][ nStage ] = nStageScore ;							
							}
							fPlayInfoTime = float.Parse( RequestResult.recorder[ i ].play_time_second );
							// The first time seen for a stage is always taken, even if it is 0.
							// Later times replace it only when positive and smaller, so the
							// fastest recorded clear wins.
							if ( fPlayTime[ nStage ] == 0 || ( fPlayTime[ nStage ] > fPlayInfoTime && fPlayInfoTime > 0 ) ) {							
								fPlayTime[ nStage ] = fPlayInfoTime;						
							}
						}						
						// mission_type maps to flags and stars: 1 sets mission 0 and 1 star; 2
						// sets missions 0 and 1 and 2 stars; 3 sets missions 0 and 2 and 2 stars;
						// 4 sets all three and 3 stars. Flags are only ever set, never cleared.
						// Stars are overwritten rather than maxed. Any other value leaves them
						// unchanged.
						nStageInfo = byte.Parse( RequestResult.recorder[ i ].mission_type );						
						if ( nStageInfo == 1 ){
							GameDataManager.instance._clearStageMission0[ nChapter ][ nStage ] = true;
							GameDataManager.instance._clearStageStar[ nChapter ][ nStage ] = 1;
						}else if ( nStageInfo == 2 ){
							GameDataManager.instance._clearStageMission0[ nChapter ][ nStage ] = true;
							GameDataManager.instance._clearStageMission1[ nChapter ][ nStage ] = true;
							GameDataManager.instance._clearStageStar[ nChapter ][ nStage ] = 2;
						}else if ( nStageInfo == 3 ){
							GameDataManager.instance._clearStageMission0[ nChapter ][ nStage ] = true;
							GameDataManager.instance._clearStageMission2[ nChapter ][ nStage ] = true;
							GameDataManager.instance._clearStageStar[ nChapter ][ nStage ] = 2;
						}else if ( nStageInfo == 4 ){
							GameDataManager.instance._clearStageMission0[ nChapter ][ nStage ] = true;
							GameDataManager.instance._clearStageMission1[ nChapter ][ nStage ] = true;
							GameDataManager.instance._clearStageMission2[ nChapter ][ nStage ] = true;
							GameDataManager.instance._clearStageStar[ nChapter ][ nStage ] = 3;
						}
						// A mission_type of 0 on the stage currently marked as open moves the open
						// marker back one stage.
						if ( GameDataManager.instance._openStage[ nChapter ] == nStage && nStageInfo == 0 ) {	
							GameDataManager.instance._openStage[ nChapter ] --;
						}			
					}		
					// Star thresholds per chapter for each card collection. nChapter still holds
					// the chapter of the last record processed, or 0 if the list was empty, so
					// only that chapter's stars are totalled and compared.
					int[,] nSyncCardOpenCount = new int[GameDataManager.CHAPTER_COUNT,GameDataManager.CARD_COLLECTION_COUNT] {{0,24,72,120,160},{20,60,110,150,177},{20,60,110,150,177},{20,60,110,150,177},{20,60,110,150,177}};								
					for ( int i = 0; i < GameDataManager.CHAPTER_STAGE_MAX; i ++ ) {
						nCounter += GameDataManager.instance._clearStageStar[ nChapter ][ i ];		
					}					
					for ( int i = 0; i < GameDataManager.CARD_COLLECTION_COUNT; i ++ ) {
						// Chapter 0 never touches collection 0. For example, 80 stars in chapter 0
						// open collections 1 (24) and 2 (72) but not 3 (120). In chapter 1, 20
						// stars open collection 0.
						if ( nChapter == 0 && i > 0  ) {
							if ( nCounter >= nSyncCardOpenCount[ nChapter, i ] && GameDataManager.instance._openCardCollection[ nChapter ][ i ] == false ) {
								GameDataManager.instance._openCardCollection[ nChapter ][ i ] = true;
							}							
						} else if ( nChapter >= 1 ) {
							if ( nCounter >= nSyncCardOpenCount[ nChapter, i ] && GameDataManager.instance._openCardCollection[ nChapter ][ i ] == false ) {
								GameDataManager.instance._openCardCollection[ nChapter ][ i ] = true;
							}		
						}
					}					
					// Continues the walk only after a successful merge; this uses the same cursor
					// steps as the Delay branch above.
					if ( m_nChapterRecordIndex == 1 ) {				
						if ( GameDataManager.instance._openChapter[1] )  {
							GLS.Inst.LoadingUI.Show( true );
							GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
							int nNextChapter = 0;							
							m_nChapterRecordIndex = 2;
							nNextChapter = 2;
							GLS.Inst.NetworkMgr.GetRecorderList( nNextChapter, GetRecorderListCallBack);
						}
					} else if ( m_nChapterRecordIndex == 2 ) {				
						if ( GameDataManager.instance._openChapter[2] )  {
							GLS.Inst.LoadingUI.Show( true );
							GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
							int nNextChapter = 0;							
							m_nChapterRecordIndex = 3;
							nNextChapter = 3;
							GLS.Inst.NetworkMgr.GetRecorderList( nNextChapter, GetRecorderListCallBack);
						}
					}  else if ( m_nChapterRecordIndex == 3 ) {				
						if ( GameDataManager.instance._openChapter[3] )  {
							GLS.Inst.LoadingUI.Show( true );
							GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
							int nNextChapter = 0;							
							m_nChapterRecordIndex = 4;
							nNextChapter = 4;
							GLS.Inst.NetworkMgr.GetRecorderList( nNextChapter, GetRecorderListCallBack);
						}
					}  else if ( m_nChapterRecordIndex == 4 ) {				
						if ( GameDataManager.instance._openChapter[4] )  {
							GLS.Inst.LoadingUI.Show( true );
							GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
							int nNextChapter = 0;							
							m_nChapterRecordIndex = 0;
							nNextChapter = 5;
							GLS.Inst.NetworkMgr.GetRecorderList( nNextChapter, GetRecorderListCallBack);
						}
					}	
					// Saved whether or not another chapter is requested, so each merged chapter is
					// saved as soon as it arrives.
					GameDataManager.instance.FileGameDataSave();
					GLS.Inst.DebugLog( Network.Define.RECORDER_GET + " is_success : " + Recorder.data.is_success );
				} else {
					// Update-required and session-refresh codes raise their popups. All
					// non-success codes also raise a debug alert, and the merged data and the walk
					// stay untouched.
					if( Recorder.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && Recorder.code.rdb == 0 )	{
						GameDataManager.instance.UpdateCashInit();						
						var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
						popup.SetMessageText( Localization.Get( "updateGoogle" ),Localization.Get( "update" ) );
						popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
					}else if( Recorder.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && Recorder.code.rdb == 0 ) {						
						var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
						popup.SetMessageText( Localization.Get( "sessionUpdate" ), Localization.Get( "ok" ) );
						popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
					}										
					GLS.Inst.DebugAlertPopup( Network.Define.RECORDER_GET + " / rdb code " + Recorder.code.rdb + " / logic code " + Recorder.code.logic );
				}
				
				
			} catch (System.Exception ex) {
				GLS.Inst.DebugLogError( Network.Define.RECORDER_GET +" / "+ex.Message );	
			}
		}
	}

	/// <summary>
	/// Handles a reward purchase reply. On Error or Delay it retries the same purchase from the
	/// stored index and product. The shared Variables.net_count allows two resends: failures one
	/// and two retry, and failure three clears the busy flag and resets the counter.
	/// </summary>
	void ShopBuyCallBack( UnityHTTP.Request request) {
		GLS.Inst.DebugLog("ShopBuyCallBack");
		GLS.Inst.LoadingUI.Show( false );
		if ( request.state == UnityHTTP.RequestState.Error || request.state == UnityHTTP.RequestState.Delay ) {
			GLS.Inst.DebugLog("ShopBuyCallBack Error");
			Variables.net_count ++;
			if ( Variables.net_count > 2 ) {
				m_bMetaDataNetwork = false;
				Variables.net_count = 0;
			} else {
				GLS.Inst.LoadingUI.Show( true );
				GLS.Inst.NetworkMgr.ServerUrl = Network.Define.SHOP_BUY;
				Network.Common.CShop Shop = new Network.Common.CShop();
				Shop.index = m_nTutoRewardIndex.ToString();
				Shop.product = m_nTutoRewardProduct.ToString();
				GLS.Inst.NetworkMgr.ShopBuy( Shop, ShopBuyCallBack );
			}
		
			return;
		}
		try {
			ShopBuy Recorder = Network.Common.Variables.Response<ShopBuy>(request.response.Text);
			if ( Network.Common.Variables.GetCookie( request.response ) == false || Recorder == null ) {
				// A failed cookie check or a null reply still frees UpdateMetaData by clearing the
				// busy flag.
				m_bMetaDataNetwork = false;
				return;
			}
			// The purchase goods are stored in the login session data, and cash and coffee beans
			// are read back from there.
			GameNetworkData.loginData.sessionData.goods = Recorder.data.goods;
			Network.Common.Variables.url =  Recorder.url;
			Network.Common.Variables.code =  Recorder.code;
			
			if( Recorder.code.logic == 0 && Recorder.code.rdb == 0 ) {				
				m_bMetaDataNetwork = false;				
				GameDataManager.instance._nowCash  = int.Parse( GameNetworkData.loginData.sessionData.goods.iap_gold ) + int.Parse( GameNetworkData.loginData.sessionData.goods.reward_gold );
				int coffeeBean = GameDataManager.instance._nowCoffeeBean;
				GameDataManager.instance._nowCoffeeBean  = int.Parse( GameNetworkData.loginData.sessionData.goods.coffee_bean );					
				// The bean count before the purchase is kept so the gain can be logged. For
				// example, 100 before and "150" from the server logs an income of 50.
				coffeeBean = GameDataManager.instance._nowCoffeeBean - coffeeBean;
				GoogleAnalyticsManager.instance.SetLogEvent( "Log", "coffee_income", "커피콩_구매습득", coffeeBean );
				GameDataManager.instance.m_nItemResultIndex = 0;
				GameDataManager.instance.m_bStageReadyReplay = true;
				// Clearing the matching reward flag stops UpdateMetaData from buying that reward
				// again. The index is then reset to 0 so a stale value cannot match later.
				if ( m_nTutoRewardIndex == 102 ) {
					GLS.Inst.ConfigData.TUTORIALCardsReward = false;
				} else if ( m_nTutoRewardIndex == 103 ) {
					GLS.Inst.ConfigData.TUTORIALWildCardReward = false;
				} else if ( m_nTutoRewardIndex == 104 ) {
					GLS.Inst.ConfigData.TUTORIALUnlockReward = false;
				} else if ( m_nTutoRewardIndex == 105 ) {
					GLS.Inst.ConfigData.TUTORIALUndoReward = false;
				}else if ( m_nTutoRewardIndex == 27 ) {
					GLS.Inst.ConfigData.GOOGLEPLAYRateReward = false;
				}
				m_nTutoRewardIndex = 0;
				
			}else{
				// On failure the busy flag is still cleared, but the reward flags stay true, so a
				// later UpdateMetaData call can try the same reward again.
				m_bMetaDataNetwork = false;
				if( Recorder.code.logic == -99999999 && Recorder.code.rdb == 0 )	{
					GameDataManager.instance.UpdateCashInit();
					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "updateGoogle" ),Localization.Get( "update" ) );
					popup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
				}else if( Recorder.code.logic == 12 && Recorder.code.rdb == 0 ) {
					
					var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Alert ) as AlertPopup;
					popup.SetMessageText( Localization.Get( "sessionUpdate" ), Localization.Get( "ok" ) );
					popup.SetDelegate(GameDataManager.instance.SessionPopupCallBack);
				}
				GLS.Inst.DebugAlertPopup( Network.Define.SHOP_BUY + " / rdb code " + Recorder.code.rdb + " / logic code " + Recorder.code.logic );
			}
		} catch (System.Exception ex) {
			GLS.Inst.DebugLogError( Network.Define.SHOP_BUY + " / "  + ex.Message );	
		}
	}

	/// <summary>
	/// Resets pictureCount to 0 on each call, then starts one image load for the given friend.
	/// </summary>
	public void SetFacebookLoadImage( string name,string id, string url ) {
		pictureCount = 0;
		StartCoroutine( FacebookLoadImage( name,id,url ) );
	}	

	/// <summary>
	/// Downloads a friend image and adds a friend entry whose sortNo is its finishing order. When
	/// pictureCount reaches m_StageScene.friendCount, it opens the friend popup at index 0. The
	/// DXT1 128×128 texture is only a container: LoadImageIntoTexture replaces its contents with
	/// the downloaded image.
	/// </summary>
	private IEnumerator FacebookLoadImage( string name,string id, string url )
	{
		WWW wwwUrl = new WWW( url );
		Texture2D textFb = new Texture2D( 128, 128, TextureFormat.DXT1, false );
		yield return wwwUrl;
		wwwUrl.LoadImageIntoTexture ( textFb );

		DataFormFriend form = new DataFormFriend();
		form.sortNo = pictureCount;
		form.id = id;
		form.nickName = name;
		form.profileImg = textFb;
		GameData.Instance.mFriends.Add( form );	
		pictureCount++;
		if ( pictureCount >= m_StageScene.friendCount) {
			var popup = GLS.Inst.PopupMgr.ShowPopup( PopupType.Friend ) as FriendPopup;
			popup.SetPopupIndex( 0 );
		}
	}	
}
