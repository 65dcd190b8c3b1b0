/*
 * Runs the logo and login screen. On load it builds the login buttons from the saved login state
 * and winds down local cooldown timers by the time since the last exit. It then waits for a button
 * press or a Google Play sign-in. Each choice starts a chain of server requests in which each
 * step's success callback issues the next one: guest ID, sign-in, an optional nickname change, the
 * constant tables, and for a fresh Google Play sign-in the chapter records. The callbacks share
 * m_LoginState, which is copied into ConfigData.LOGINState when the chain finishes, and the retry
 * counter Variables.net_count. Setting m_LaunchNextScene ends the chain, and UpdateScene then
 * fades out and launches the stage scene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityHTTP;
using Network;
using Network.Common;

public class LogoScene : FadableScene
{
    private const string SCENE_RES_PATH	= "Prefabs/LogoScene/";
    private const string SCENE_TEX_PATH	= "Textures/LogoScene/";
    /// <summary>
    /// Upper bound for m_CurrLogoIndex. ShowLogoUpdate runs each frame while the index stays below
    /// it.
    /// </summary>
    private const int LOGO_COUNT		= 1;

    /// <summary>
    /// Shared UI root taken from GLS.Inst.UIMgrObj. FindGameObjects looks up LogoSceneUI beneath it
    /// and keeps it parented there.
    /// </summary>
    private GameObject m_UIManager		= null;
    private GameObject m_LogoScene		= null;

    /// <summary>
    /// Buttons whose onClick handlers InitHUD installs. For a returning user, LoadTextures turns
    /// the guest button into the Play button and hides the Google Play button.
    /// </summary>
    private GameObject m_GuestButtonObj	= null;
    private GameObject m_GooglePlayButtonObj = null;

    private GameObject SelectSpriteObj	= null;

    /// <summary>
    /// Labels and sprites filled by LoadTextures. Their text and sprite names depend on whether
    /// ConfigData.LOGINState is still NONE.
    /// </summary>
    private UILabel m_CopyRightText		= null;
    private UILabel m_GooglePlayText	= null;
    private UILabel m_GuestText			= null;

    private UISprite m_GooglePlaySprite	= null;
    private UISprite m_GuestSprite		= null;

    /// <summary>
    /// Chapter (1 to 4) whose records GetRecorderListCallBack is waiting for. The request for
    /// chapter 5 sets it to 0, so that reply ends the walk.
    /// </summary>
    private int m_nChapterRecordIndex	= 0;

    /// <summary>
    /// Only reset in this file. While it is below LOGO_COUNT, UpdateScene keeps calling
    /// ShowLogoUpdate.
    /// </summary>
    private int m_CurrLogoIndex			= 0;

    /// <summary>
    /// Time accumulated by ShowLogoUpdate. A value of exactly 0 starts the fade-in, which is why
    /// every path that sets m_LaunchNextScene also sets this back to 0.
    /// </summary>
    private float m_CurrDeltaTime		= 0.0f;

    /// <summary>
    /// Set by the login callbacks when the flow is done. UpdateScene consumes it on its next frame,
    /// so several callbacks can set it without launching twice.
    /// </summary>
    private bool m_LaunchNextScene		= false;

    /// <summary>
    /// True only after the Google Play button is pressed. DataStageCallBack restores chapter
    /// records from the server only when this is set.
    /// </summary>
    private bool m_bGoogleplayState		= false;

    /// <summary>
    /// Login state in progress. It is copied into ConfigData.LOGINState only once the flow succeeds
    /// or a returning user falls back after failed retries, so a failed first login leaves the
    /// saved state at NONE.
    /// </summary>
    GLConst.E_LOGIN_STATE m_LoginState	= GLConst.E_LOGIN_STATE.NONE;

    Animator m_Animator;

    /// <summary>
    /// Sets up the scene. The steps run in order because LoadTextures and InitHUD read the objects
    /// FindGameObjects looks up.
    /// </summary>
    public override void LoadScene()
    {
        base.LoadScene();

        // Stops any loops left from the previous scene before starting the logo music, and records
        // which global track is now playing.
        GLS.Inst.SoundMgr.StopLoopSounds();
        GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.Loop, GlobalSound.BGMLogoScene);
        GameDataManager.instance.m_GlobalSoundType = GlobalSound.BGMLogoScene;

        FindGameObjects();
        LoadTextures();
        InitHUD();

        // Runs before any login, so the nickname, country, data-update, ranking and expiry timers
        // already reflect the time away when SetLoginData checks _serverExpireTime and the
        // callbacks check _serverDataUpdateTime.
        SetGameGoodsData();

        GameDataManager.instance. TutorialIDataLoad ();

        // Resets the per-load state, because LoginErrorDele relaunches this same scene and the
        // values from the failed attempt must not carry over.
        m_CurrLogoIndex		= 0;
        m_CurrDeltaTime		= 0.0f;
        m_LaunchNextScene	= false;

        // Cleared so that ShowGPGSLoginUpdate handles a Google Play sign-in once for this load,
        // even if the service was already signed in before the scene started.
        GameDataManager.instance.m_bGooglePlayLogin = false;
        m_bGoogleplayState		= false;
        m_LoginState = GLConst.E_LOGIN_STATE.NONE;
    }


    public override void LateLoadScene()
    {

    }

    /// <summary>
    /// Hides the LogoSceneUI object before the base teardown. The object stays under the UI root
    /// and LoadScene re-activates it on the next load.
    /// </summary>
    public override void DestroyScene()
    {
        m_LogoScene.SetActive(false);

        // 기본 씬 파괴
        base.DestroyScene();
    }


    /// <summary>
    /// Runs each frame in this order: logo fade, Google Play sign-in detection, scene launch, then
    /// the Escape key.
    /// </summary>
    public override void UpdateScene()
    {
        base.UpdateScene();

        if (m_CurrLogoIndex < LOGO_COUNT)
        {
            ShowLogoUpdate();
        }
        // Both checks are needed. The sign-in flag can turn true before an ID is available, and
        // ShowGPGSLoginUpdate compares and stores that ID, so it waits until the ID is non-empty.
        if (GLS.Inst.GPGSMgr.bLogin)
        {
            if (GLS.Inst.GPGSMgr.GetIdGPGS().Length > 0)
            {
                ShowGPGSLoginUpdate();
            }
            
        }

        if (m_LaunchNextScene)
        {
            // The flag is cleared before launching, so the fade-out, the coffee bean update and
            // LaunchScene run once per request.
            m_LaunchNextScene = false;

            DoFadeOut();
            // Runs at launch time rather than in LoadScene. When no logout time is stored, it
            // falls back to the server login time, which only exists once a sign-in has filled
            // GameNetworkData.loginData.
            SetGameCoffeeBeanData ();

            GLS.Inst.SceneMgr.LaunchScene(SceneType.StageScene, 0f, false);
        }

        // Escape is checked last, after any launch started above.
        CheckEscapeKey();
    }

    /// <summary>
    /// Installs the click handlers. Both handlers only start work; the results arrive later through
    /// the network callbacks or through UpdateScene's sign-in check.
    /// </summary>
    private void InitHUD()
    {
        UIEventListener.Get(m_GuestButtonObj).onClick = (sender)=>
        {
            // The guest/Play button branches on the saved login state: NONE creates an account,
            // GUEST logs in directly, GOOGLE_PLAY signs in to Google Play first when online.
            if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.NONE) 
            {
                // Counts as online only when both the stored connection flag and IABMgr.isOnline()
                // agree. The same test gates every sign-in in this file.
                if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
                {
                    GoogleAnalyticsManager.instance.SetLogEvent("Unique", "account_guest", "guest 상태로 로그인", 1);

                    GoogleAnalyticsManager.instance.SetLogEvent("Unique", "account_create", "계정생성 시도", 1);
                    
                    // 게스트 로그인 상태 변경 (초기 설정)
                    m_LoginState		= GLConst.E_LOGIN_STATE.GUEST;

                    // The string passed to LoadingUI.Text is a key chosen per step, so the loading
                    // screen shows a different line for each stage of the chain.
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("cleaning");
                    // Each request in this file sets ServerUrl just before calling NetworkMgr,
                    // because the same field is reused for every endpoint.
                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GUEST_ID;
                    GLS.Inst.NetworkMgr.GuestID(GuestIDCallBack);
                }
                else
                {
                    // Offline first launch: the error popup's delegate rechecks connectivity, and
                    // the player has to press the button again to retry.
                    GameDataManager.instance.m_nNetworkErrorPopup = GLConst.E_NETWORKERROR_TYPE.LOGIN_OFFLINE;
                    NetworkErrorPopup networkErrorPopup = (NetworkErrorPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError);
                    networkErrorPopup.SetDelegate(NetworkErrorDele);
                }
            }
            else if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.GUEST)
            {
                // A returning guest needs no new ID and goes straight to the data refresh and
                // sign-in in SetLoginData.
                GoogleAnalyticsManager.instance.SetLogEvent("Log", "play_enter_fin", "Play 버튼 로그인", 1);
                SetLoginData(GLConst.E_LOGIN_STATE.GUEST);
            }
            else if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.GOOGLE_PLAY)
            {
                if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline()) 
                {
                    GoogleAnalyticsManager.instance.SetLogEvent("Log", "play_enter_fin", "Play 버튼 로그인", 1);
                    // If the service is already signed in, nothing starts here. UpdateScene's
                    // sign-in check calls ShowGPGSLoginUpdate while m_bGooglePlayLogin is still
                    // false.
                    if (!GLS.Inst.GPGSMgr.bLogin)
                    {
                        GLS.Inst.LoadingUI.Show(true);
                        GLS.Inst.LoadingUI.Text("cleaning");
                        GLS.Inst.GPGSMgr.InitializeGPGS();
                        GLS.Inst.GPGSMgr.LoginGPGS();
                    }
                }
                else
                {
                    // Offline, SetLoginData skips the server and launches the stage scene from
                    // local data.
                    SetLoginData(GLConst.E_LOGIN_STATE.GOOGLE_PLAY);
                }

            }
            else if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.GAME_CENTER)
            {
                // This state only acts when offline, and it then goes through the same offline
                // path as Google Play.
                if (!GameDataManager.instance.m_bNetworkConnect)
                {
                    SetLoginData(GLConst.E_LOGIN_STATE.GOOGLE_PLAY);
                }
            }
        };

        // The Google Play button always starts from the account-creation path, whatever was saved
        // before.
        UIEventListener.Get(m_GooglePlayButtonObj).onClick = (sender)=>
        {
            GLS.Inst.LoadingUI.Show(true);
            // Resetting the saved state to NONE makes ShowGPGSLoginUpdate take its NONE branch,
            // which fetches a guest ID under the GOOGLE_PLAY login state. This write to ConfigData
            // happens at once, before any request succeeds.
            GLS.Inst.ConfigData.LOGINState = GLConst.E_LOGIN_STATE.NONE;

            // Marks this as a fresh Google Play sign-in, so DataStageCallBack later restores the
            // chapter records.
            m_bGoogleplayState		= true;
            if (!GLS.Inst.GPGSMgr.bLogin)
            {
                GoogleAnalyticsManager.instance.SetLogEvent("Unique", "account_platform", "Cafe Solitaire에서 구글 플레이로 로그인", 1);
                
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.LoadingUI.Text("cleaning");
                GLS.Inst.GPGSMgr.InitializeGPGS();
                GLS.Inst.GPGSMgr.LoginGPGS();
            }
            else
            {
                // Already signed in: clearing the flag lets the next UpdateScene call
                // ShowGPGSLoginUpdate again, so the tap is handled without a new sign-in.
                GameDataManager.instance.m_bGooglePlayLogin = false;
            }
        };
    }

    /// Protocol: AUTH_SIGNIN
    void SetLoginData(GLConst.E_LOGIN_STATE loginState)
    {
        // const_data 갱신
        DataManager.GetClass().ReadNationSettingDataFile();
        // Re-reads the locally saved constant tables and stage card data before logging in, so the
        // emptiness check below sees what is actually on disk.
        DataManager.GetClass().ReadChapterSettingDataFile();
        DataManager.GetClass().ReadDeckSettingDataFile();
        DataManager.GetClass().ReadShopSettingDataFile();
        GameDataManager.instance.SetStageCardData();
        
        // If any const table read back empty, the update timer is zeroed. That forces the NATION,
        // DECK, SHOP, CHAPTER, STAGE download chain after login, even while the four-hour window
        // is still running.
        if(GameData.Instance.mNations.ToList().Count == 0 ||
           GameData.Instance.mChapters.ToList().Count == 0 ||
           GameData.Instance.mDecks.ToList().Count == 0 ||
           GameData.Instance.mShops.ToList().Count == 0 ||
           GameData.Instance.mStages.ToList().Count == 0){
            GameDataManager.instance._serverDataUpdateTime = 0;
        }
        
        // Online, the requested state is only stored in m_LoginState here. ConfigData.LOGINState
        // changes later, when the chain ends.
        if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
        {
            m_LoginState = loginState;
     
            GLS.Inst.LoadingUI.Show(true);

            // A zero or negative expiry time, which SetGameGoodsData counts down while the app is
            // closed, forces a full sign-in. Otherwise sign-in is skipped and the chain starts at
            // the stage request, then goods.
            if (GameDataManager.instance._serverExpireTime <= 0)
            {
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_SIGNIN;
                GLS.Inst.NetworkMgr.Login(GLS.Inst.ConfigData.USERId, GLS.Inst.ConfigData.DEVICEId, DEVICE_TYPE.PHONE, PLATFORM.ANDROID, LoginCallBack);
            }
            else
            {
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
                GLS.Inst.NetworkMgr.MyStage(MyStageCallBack);
            }
        }
        else
        {
            // Offline, the stage scene launches with local data and ConfigData.LOGINState is left
            // as it was.
            m_CurrDeltaTime		= 0.0f;
            m_LaunchNextScene	= true;
        }
    }

    /// <summary>
    /// Works out the coffee bean timer from how long the player was away, with a 1200-second limit.
    /// From the stored logout time if there is one, else from the server login time, else it starts
    /// a new 1200-second timer.
    /// </summary>
    void SetGameCoffeeBeanData()
    {
        // Stored as DateTime.ToBinary so it can be compared with _lastLogoutTime, which
        // ExitPopupCallBack writes in the same form.
        long since_login_time = System.DateTime.UtcNow.ToBinary ();

        if (GameDataManager.instance._lastLogoutTime != 0) {

            System.TimeSpan diff_span = System.DateTime.FromBinary (since_login_time) - System.DateTime.FromBinary (GameDataManager.instance._lastLogoutTime);

            // At 1200 seconds or more away, the timer is reset to 0 and the free-coin flag is set.
            // For example, 1500 seconds away gives _coffeeBeanTime 0 and m_bFreeCoinGet true.
            if (diff_span.TotalSeconds >= 1200d)
            {
                // reset coffee bean time auto increase.
                GameDataManager.instance.m_bFreeCoinGet = true;
                GameDataManager.instance._coffeeBeanTime = 0;
            } else {
                GameDataManager.instance.m_bFreeCoinGet = false;

                // Under 1200 seconds, the time away is taken off the remaining timer. For example,
                // 300 seconds away turns 1000 into 700; the result can go below zero.
                GameDataManager.instance._coffeeBeanTime -= (float)diff_span.TotalSeconds;
            }
        } else if( GameDataManager.instance._lastLogoutTime == 0 ) {
           
            // No logout time is stored, so the server account's login_time from the last sign-in
            // is used as the starting point instead.
            string str_login_time = Network.Common.GameNetworkData.loginData.sessionData.account.login_time;
            if ( str_login_time != null) {
                // The parsed time is subtracted from UtcNow. The 1200-second rule then works as in
                // the branch above: 200 seconds since login takes 200 off the timer.
                System.DateTime dtLoginTime = System.DateTime.Parse(str_login_time);
                System.TimeSpan diff_span = System.DateTime.UtcNow - dtLoginTime;

                if (diff_span.TotalSeconds >= 1200d)
                {
                    // reset coffee bean time auto increase.
                    GameDataManager.instance.m_bFreeCoinGet = true;
                    GameDataManager.instance._coffeeBeanTime = 0;
                } else {
                    GameDataManager.instance.m_bFreeCoinGet = false;

                    GameDataManager.instance._coffeeBeanTime -= (float)diff_span.TotalSeconds;
                }
            } else {
                //최초실행 관련 
                GameDataManager.instance.m_bFreeCoinGet = false;
                // With neither time available, this is treated as a first run: no free coin, and a
                // full 1200-second timer.
                GameDataManager.instance._coffeeBeanTime = 1200f;
            }
        }
    }

    /// <summary>
    /// Winds down local cooldowns by the time since the last exit. It runs only when a logout time
    /// is stored. Each elapsed value is clamped to zero below and to a cap above before it is
    /// subtracted.
    /// </summary>
    void SetGameGoodsData()
    {
        double gap_login_minutes = 0;

        float chng_nick_time = 0;
        float chng_flag_time = 0;
        float ranking_time = 0;

        // Read in the same ToBinary form that ExitPopupCallBack stores, so FromBinary gives a
        // comparable DateTime.
        long since_login_time = System.DateTime.UtcNow.ToBinary ();

        if (GameDataManager.instance._lastLogoutTime != 0) {

            System.TimeSpan diff_span = System.DateTime.FromBinary (since_login_time) - System.DateTime.FromBinary (GameDataManager.instance._lastLogoutTime);
            gap_login_minutes = diff_span.TotalMinutes;

            gap_login_minutes = double.Parse (gap_login_minutes.ToString ("N0"));


            // A negative gap (device clock moved back) counts as 0, and anything over 86400 counts
            // as 86400. For example, 30 hours away gives 86400, and 2 hours gives 7200.
            if (diff_span.TotalSeconds < 0) {
                chng_nick_time = 0;
            } else if (86400 < diff_span.TotalSeconds) {
                chng_nick_time = 86400;
            } else {
                chng_nick_time = (float)diff_span.TotalSeconds;
            }

            if (diff_span.TotalSeconds < 0) {
                chng_flag_time = 0;
            } else if (86400 < diff_span.TotalSeconds) {
                chng_flag_time = 86400;
            } else {
                chng_flag_time = (float)diff_span.TotalSeconds;
            }

            // The data-update elapsed time is capped at 14400, the same length DataStageCallBack
            // puts on _serverDataUpdateTime. Any longer absence counts as the full window.
            if (diff_span.TotalSeconds < 0)
            {
                ranking_time = 0;
            } else if (14400 < diff_span.TotalSeconds)
            {
                ranking_time = 14400;
            } else {
                ranking_time = (float)diff_span.TotalSeconds;
            }

            // Each timer is reduced by the clamped time and floored at 0. For example, a
            // _nicknameTime of 3000 after 1800 seconds away becomes 1200; after 3600 seconds away
            // it becomes 0.
            if (GameDataManager.instance._nicknameTime - chng_nick_time > 0) {
                GameDataManager.instance._nicknameTime -= chng_nick_time;
            } else {
                GameDataManager.instance._nicknameTime = 0;
            }
            
            if (GameDataManager.instance._countryTime - chng_flag_time > 0) {
                GameDataManager.instance._countryTime -= chng_flag_time;
            } else {
                GameDataManager.instance._countryTime = 0;
            }
            
            // Reaching 0 here makes the login callbacks download the constant tables again.
            if ( GameDataManager.instance._serverDataUpdateTime - ranking_time > 0 ) {
                GameDataManager.instance._serverDataUpdateTime -= ranking_time;
            } else {
                GameDataManager.instance._serverDataUpdateTime = 0;
            }
            
            // The ranking timer uses the 86400-capped nickname value rather than its own clamp.
            if ( GameDataManager.instance._serverRankingTime - chng_nick_time > 0 ) {
                GameDataManager.instance._serverRankingTime -= chng_nick_time;
            } else {
                GameDataManager.instance._serverRankingTime = 0;
            }
            
            // The expiry timer uses the 86400-capped country value. When it reaches 0,
            // SetLoginData does a full sign-in instead of going straight to the stage request.
            if ( GameDataManager.instance._serverExpireTime - chng_flag_time > 0 ) {
                GameDataManager.instance._serverExpireTime -= chng_flag_time;
            } else {
                GameDataManager.instance._serverExpireTime = 0;
            }
        }
    }

    /// <summary>
    /// Used by the offline error popups. It only rechecks connectivity; isConnectCallBack updates
    /// m_bNetworkConnect and does not retry the login.
    /// </summary>
    void NetworkErrorDele()
    {
        GLS.Inst.NetworkMgr.ServerUrl = Network.Define.DOMAIN_GOOGLE;
        GLS.Inst.NetworkMgr.isConnect(isConnectCallBack);
    }

    /// <summary>
    /// Static, so popups can use it as a delegate. It signs out of Google Play, wipes PlayerPrefs
    /// and the local game data file, clears the session cookie, and reloads this scene from
    /// scratch.
    /// </summary>
    public static void LoginErrorDele()
    {
        // 기존 게임 데이타 삭제
        GLS.Inst.GPGSMgr.LogoutGPGS();
        // Deletes every PlayerPrefs key, not only the login keys.
        PlayerPrefs.DeleteAll();
        GameDataManager.instance.FileGameDataInit();
        Network.Common.Variables.cookie = null;
        GameDataManager.instance.m_nStageSceneChange = 0;
        
        //로고씬으로 이동
        GLS.Inst.SceneMgr.LaunchScene(SceneType.LogoScene, 0f, true);
    }

    /// <summary>
    /// Looks up the scene's UI under the shared UI root. Each FindChild result is dereferenced at
    /// once, so a renamed child path throws here.
    /// </summary>
    private void FindGameObjects()
    {
        m_UIManager				= GLS.Inst.UIMgrObj;

        m_LogoScene				= m_UIManager.transform.FindChild("LogoSceneUI").gameObject;
        m_LogoScene.SetActive(true);
        // Kept under the UI root at unit scale, so the layout positions in LoadTextures apply in
        // the root's space.
        m_LogoScene.transform.parent = m_UIManager.transform;
        m_LogoScene.transform.localScale = new Vector3(1f, 1f, 1f);

        // buttonObj
        m_GuestButtonObj = m_LogoScene.transform.FindChild ("LoginObject/GuestButton").gameObject;
        m_GooglePlayButtonObj = m_LogoScene.transform.FindChild ("LoginObject/GooglePlayButton").gameObject;

        m_CopyRightText			= m_LogoScene.transform.FindChild("CopyRightLabel").GetComponent<UILabel>();
        m_GooglePlayText		= m_LogoScene.transform.FindChild("LoginObject/GooglePlayButton/Label").GetComponent<UILabel>();
        m_GuestText				= m_LogoScene.transform.FindChild("LoginObject/GuestButton/Label").GetComponent<UILabel>();

        m_GooglePlaySprite		= m_LogoScene.transform.FindChild("LoginObject/GooglePlayButton/Sprite").GetComponent<UISprite>();
        m_GuestSprite			= m_LogoScene.transform.FindChild("LoginObject/GuestButton/Sprite").GetComponent<UISprite>();
    }

    /// <summary>
    /// Sets the labels and the button layout. A first launch (state NONE) shows both buttons with
    /// the guest button on the left; any saved state hides the Google Play button and moves the
    /// guest button right as a Play button.
    /// </summary>
    private void LoadTextures()
    {
        m_CopyRightText.text	= Localization.Get("copyRight");

        if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.NONE)
        {
            m_GooglePlayText.text	= Localization.Get("googlePlay");
            m_GuestText.text		= Localization.Get("guest");

            m_GooglePlaySprite.spriteName = "button_image_google";
            m_GuestSprite.spriteName      = "button_image_guest";
            
            m_GooglePlayButtonObj.GetComponent<UISprite>().enabled = true;
            m_GooglePlaySprite.enabled      = true;
            
            // Places the button before the tween starts. The z value is taken from the world
            // position while x and y are local.
            m_GuestButtonObj.transform.localPosition = new Vector3(-390f, -250f, m_GuestButtonObj.transform.position.z);
            
            // A 1-second ping-pong tween from y -250 to -260 keeps the button bobbing 10 units up
            // and down.
            TweenPosition TP = TweenPosition.Begin(m_GuestButtonObj, 1.0f, new Vector3(-390f, -260f, m_GuestButtonObj.transform.position.z));
            TP.style = UITweener.Style.PingPong;
        }
        else
        {
            // The Google Play button is hidden by disabling its sprites and emptying its label.
            // Its object and click handler stay in place.
            m_GooglePlayButtonObj.GetComponent<UISprite>().enabled = false;
            m_GooglePlaySprite.enabled      = false;
            m_GooglePlayText.text	= string.Empty;
            m_GuestText.text		= Localization.Get("play");

            m_GuestSprite.spriteName      = "button_image_play";

            m_GuestButtonObj.transform.localPosition = new Vector3(390f, -250f, m_GuestButtonObj.transform.position.z);

            TweenPosition TP = TweenPosition.Begin(m_GuestButtonObj, 1.0f, new Vector3(390f, -260f, m_GuestButtonObj.transform.position.z));
            TP.style = UITweener.Style.PingPong;
        }
    }

    /// <summary>
    /// Starts the fade-in once. Time only accumulates while no fade is running.
    /// </summary>
    private void ShowLogoUpdate()
    {
        if (IsFadeIn || IsFadeOut)
        {
            // 연출에 영항을 주지 않기 위해 페이드 효과 연출중에는 로고이미지가 보이지 않도록 처리
            return;
        }

        // A value of exactly 0 means the fade-in hasn't started. Adding deltaTime right after
        // keeps it from firing again on the next frame.
        if (m_CurrDeltaTime == 0.0f)
        {
            DoFadeIn();
        }

        m_CurrDeltaTime += Time.deltaTime;
    }

    /// <summary>
    /// Handles a finished Google Play sign-in. It is called from UpdateScene each frame while
    /// signed in, and the m_bGooglePlayLogin flag limits the work to once.
    /// </summary>
    private void ShowGPGSLoginUpdate()
    {
        if(GameDataManager.instance.m_bGooglePlayLogin == false)
        {
            // Set before any request goes out, so later frames skip this method while the chain is
            // still running.
            GameDataManager.instance.m_bGooglePlayLogin = true;
            if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.NONE)
            {
                // Same analytics event as the guest account creation, because this path also
                // creates a guest account first.
                GoogleAnalyticsManager.instance.SetLogEvent( "Unique", "account_create", "계정생성 시도", 1 );
                
                // 구글 플레이 로그인 상태 변경(초기 패킷보내기전 미리 변경)
                m_LoginState = GLConst.E_LOGIN_STATE.GOOGLE_PLAY;

                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.LoadingUI.Text("cleaning");
                // A new Google Play user first gets a guest ID. GuestIDCallBack sees m_LoginState
                // GOOGLE_PLAY and signs in with the Google Play ID.
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GUEST_ID;
                GLS.Inst.NetworkMgr.GuestID(GuestIDCallBack);
            }
            else if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.GOOGLE_PLAY)
            {
                // Spaces are removed before checking for an empty ID. An empty saved ID goes
                // straight to SetLoginData without the account comparison.
                if(GLS.Inst.ConfigData.USERId.Replace (" ", string.Empty).Length > 0)
                {
                    // The saved user ID and the signed-in Google Play ID are compared without
                    // spaces. A match is a normal returning login.
                    if(GLS.Inst.ConfigData.USERId.Replace(" ", string.Empty) == GLS.Inst.GPGSMgr.GetIdGPGS().Replace(" ", string.Empty))
                    {
                        // 정상로그인... stage고 ranking이고 찌끄려보자...
                        SetLoginData(GLConst.E_LOGIN_STATE.GOOGLE_PLAY);
                    }
                    else
                    {
                        // 오류 계정으로 연결 되었습니다. 계정 전환 후 다시 시작해 주세요!
                        Crittercism.SetUsername("USERId = " + GLS.Inst.ConfigData.USERId + ", GPGSId = " + GLS.Inst.GPGSMgr.GetIdGPGS());
                        // A different Google Play account is signed in: the alert's delegate wipes
                        // local data and reloads the scene.
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("googleLoginError"), Localization.Get("ok"));
                        alertPopup.SetDelegate(LoginErrorDele);
                    }
                }
                else
                {
                    SetLoginData(GLConst.E_LOGIN_STATE.GOOGLE_PLAY);
                }
            }
        }
    }

    /// Protocol: AUTH_IS_CONNCT
    void isConnectCallBack(Request _request)
    {
        // Only records whether the connectivity probe succeeded. Error and Delay both count as
        // offline.
        GLS.Inst.DebugLog("isConnectCallBack");
        
        GLS.Inst.LoadingUI.Show(false);

        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GameDataManager.instance.m_bNetworkConnect = false;
           
            GLS.Inst.DebugLog("isConnectCallBack Error");
            return;
        }
        else
        {
            GameDataManager.instance.m_bNetworkConnect = true;
        }
    }

    /// Protocol: AUTH_GET_GUEST_ID
    void GuestIDCallBack(Request _request)
    {
        // Handles the new guest account. On success it stores the ID as both user and device ID,
        // sets a default nickname, and signs in under the user ID that fits m_LoginState.
        GLS.Inst.DebugLog("GuestIDCallBack");
        
        GLS.Inst.LoadingUI.Show(false);
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("GuestIDCallBack Error Delay");
            GLS.Inst.DebugLog("Variables.net_count = " + Variables.net_count);
            
            // Shared retry counter. The first two failures repeat the request; the third resets
            // the counter and shows an alert. For example, counts 1 and 2 retry, and count 3 gives
            // up.
            Variables.net_count ++;
              
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;
                AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            }
            else 
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GUEST_ID;
                GLS.Inst.NetworkMgr.GuestID(GuestIDCallBack);
            }
        }
        else
        {
            try
            {
                // Parses the response body. The null check below covers a body that parses to
                // nothing.
                RequestGuestID _ReqGuestID = Variables.Response<RequestGuestID>(_request.response.Text);

                // Returns without doing anything if the cookie can't be taken from the response or
                // the body is empty.
                if (!Variables.GetCookie(_request.response) || _ReqGuestID == null)
                    return;
                
                RequestResult.guestID = _ReqGuestID.data;
                
                // Stores the last URL and result code shared through Variables. Each callback here
                // does this before checking the code.
                Variables.url = _ReqGuestID.url;
                Variables.code = _ReqGuestID.code;
                
                // Success needs both the logic code to be SUCCESS and the rdb code to be 0. Every
                // callback in this file uses the same test.
                if (_ReqGuestID.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && _ReqGuestID.code.rdb == 0)
                {
                    GoogleAnalyticsManager.instance.SetLogEvent( "Unique", "account_create_fin", "계정생성 완료", 1 );

                    // The guest ID becomes both the user and device ID, so the guest ID is saved
                    // in the device ID even after a Google Play path replaces the user ID.
                    GLS.Inst.ConfigData.USERId = RequestResult.guestID.guest_id;
                    GLS.Inst.ConfigData.DEVICEId = RequestResult.guestID.guest_id;
                    
                    // Default nickname: the guest ID without its first three characters. For
                    // example, an ID "abc12345" gives "USER-12345". LoginCallBack later replaces
                    // names with this prefix for Google Play users.
                    GameDataManager.instance._nickname = "USER-" + RequestResult.guestID.guest_id.Substring(3);
                    GameDataManager.instance.FileGameDataSave();

                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("roasting");
                    
                    // A guest login clears the cookie before signing in. The Google Play branch
                    // below keeps it.
                    if(m_LoginState == GLConst.E_LOGIN_STATE.GUEST)
                    {
                        Variables.cookie = null;
                        GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_SIGNIN;
                        GLS.Inst.NetworkMgr.Login(GLS.Inst.ConfigData.USERId, GLS.Inst.ConfigData.DEVICEId, DEVICE_TYPE.PHONE, PLATFORM.ANDROID, LoginCallBack);
                    }
                    else if(m_LoginState == GLConst.E_LOGIN_STATE.GOOGLE_PLAY)
                    {
                        // USERId에 구글플레이 Id로 교체 한 후 Login
                        GLS.Inst.ConfigData.USERId = GLS.Inst.GPGSMgr.GetIdGPGS();
                        
                        // The user ID was replaced with the Google Play ID just above, but the
                        // device ID stays the guest ID.
                        GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_SIGNIN;
                        GLS.Inst.NetworkMgr.Login(GLS.Inst.ConfigData.USERId, GLS.Inst.ConfigData.DEVICEId, DEVICE_TYPE.PHONE, PLATFORM.ANDROID, LoginCallBack);
                    }
                }
                else
                {
                    // The update-required result clears cash state and shows an update popup. Its
                    // delegate runs when the player presses the button.
                    if (_ReqGuestID.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && _ReqGuestID.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        
                        // 원하는 팝업 버튼액션에 대해 적용 할 수 있도록 수정(사용자가 버튼을 누를 때)
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    
                    // The debug popup runs for any non-success code, including the update case
                    // above.
                    GLS.Inst.DebugAlertPopup(Define.AUTH_GET_GUEST_ID + " / rdb code " + _ReqGuestID.code.rdb + " / logic code " + _ReqGuestID.code.logic);
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a guest ID shorter than three characters failing
                // Substring, is only logged. The loading UI was already hidden and the chain stops
                // here.
                GLS.Inst.DebugLogError(Define.AUTH_GET_GUEST_ID + " / " + e.Message);
            }
        }
    }

    /// Protocol: AUTH_CHANGE_USER_ID
    void ChangeUserIDCallBack(Request _request)
    {
        // On success it switches the user ID to the Google Play ID, fills an empty nickname from
        // Google Play, and signs in again. Failures show an alert with no retry.
        GLS.Inst.DebugLog("ChangeUserIDCallBack");
        
        GLS.Inst.LoadingUI.Show(false);
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("ChangeUserIDCallBack Error Delay");
            
            AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
            alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
        }
        else
        {
            try
            {
                ChangeAuth _Change_Auth = Variables.Response<ChangeAuth>(_request.response.Text);
                if (!Variables.GetCookie(_request.response) || _Change_Auth == null)
                    return;
                
                RequestResult.changeUserID = _Change_Auth;
                
                Variables.url = _Change_Auth.url;
                Variables.code = _Change_Auth.code;
                
                if (_Change_Auth.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && _Change_Auth.code.rdb == 0)
                {
                    GLS.Inst.LoadingUI.Show(true);

                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_SIGNIN;
                    
                    GLS.Inst.ConfigData.USERId = GLS.Inst.GPGSMgr.GetIdGPGS();

                    // Only an empty nickname is replaced. A nickname that already exists,
                    // including a "USER-" default, is kept.
                    if(GameDataManager.instance._nickname.Length <= 0) {
                        GameDataManager.instance._nickname = GLS.Inst.GPGSMgr.GetNameGPGS();
                    } 
                    GLS.Inst.NetworkMgr.Login(GLS.Inst.ConfigData.USERId, GLS.Inst.ConfigData.DEVICEId, DEVICE_TYPE.PHONE, PLATFORM.ANDROID, LoginCallBack);
                }
                else
                {
                    if (_Change_Auth.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && _Change_Auth.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.            
                        // 원하는 팝업 버튼액션에 대해 적용 할 수 있도록 수정(사용자가 버튼을 누를 때)
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    
                    GLS.Inst.DebugAlertPopup(Define.AUTH_CHANGE_USER_ID + " / rdb code " + _Change_Auth.code.rdb + " / logic code " + _Change_Auth.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.AUTH_CHANGE_USER_ID + " / " + e.Message);
            }
        }
    }    

    /// Protocol: AUTH_SIGNIN
    void LoginCallBack(Request _request)
    {
        // Handles sign-in. Success stores the session data and then goes on to a nickname change,
        // the constant table download, or the scene launch. Failure codes restart parts of the
        // flow.
        GLS.Inst.DebugLog("LoginCallBack");
        GLS.Inst.LoadingUI.Show(false);
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("LoginCallBack Error Delay");
            
            Variables.net_count ++;
            
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;
             
                // After three failures, a first-time user (saved state NONE) gets an alert. A
                // returning user has its state saved and the scene launches with local data.
                if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.NONE)
                {
                    AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
                }
                else
                {
                    GLS.Inst.ConfigData.LOGINState = m_LoginState;
                    
                    m_CurrDeltaTime = 0.0f;
                    m_LaunchNextScene = true;
                }
                
            }
            else
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_SIGNIN;
                GLS.Inst.NetworkMgr.Login(GLS.Inst.ConfigData.USERId, GLS.Inst.ConfigData.DEVICEId, DEVICE_TYPE.PHONE, PLATFORM.ANDROID, LoginCallBack);
            }
        }
        else
        {
            try
            {
                Mapping<LoginData> loginResult = Variables.Response<Mapping<LoginData>>(_request.response.Text);
                
                if (!Variables.GetCookie(_request.response) || loginResult == null)
                    return;

                if (loginResult.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && loginResult.code.rdb == 0)
                {
                    // Stores the server's login data before LoginDataSetting reads it.
                    // SetGameCoffeeBeanData later reads login_time from it.
                    GameNetworkData.loginData = loginResult.data.value;
                    Variables.is_logined = true;
                    
                    // 로그인 관련 세팅
                    GameDataManager.instance.LoginDataSetting(GameNetworkData.loginData);

                    // Checks whether the account still has the default "USER-" nickname that
                    // GuestIDCallBack assigned.
                    string chkNick = GameNetworkData.loginData.sessionData.account.nick_name;

                    // The length test keeps Substring(0,5) from throwing. For example, "USER-123"
                    // (8 characters) matches, and only a Google Play login then swaps it for the
                    // Google Play display name.
                    if ( chkNick.Length > 4 && chkNick.Substring(0,5) == "USER-" && m_LoginState == GLConst.E_LOGIN_STATE.GOOGLE_PLAY){
                        string getNameGPGS = GLS.Inst.GPGSMgr.GetNameGPGS();

                        GLS.Inst.LoadingUI.Show(true);
                        GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_CHANGE_NICK_NAME;
                        GLS.Inst.NetworkMgr.ChangeNickname(getNameGPGS, ChangeNicknameCallBack);
                    } 
                    else 
                    {
                        // A timer at or below zero, from the empty-table check in SetLoginData or
                        // the countdown in SetGameGoodsData, starts the nation, deck, shop,
                        // chapter and stage download chain.
                        if(GameDataManager.instance._serverDataUpdateTime <= 0 )
                        {
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.LoadingUI.Text("thoroughly");
                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                            GLS.Inst.NetworkMgr.DataNation(LOAD_DATA.NATION, DataNationCallBack);
                        }
                        else
                        {
                            // Tables are still fresh: the login is final here, so the state is
                            // saved and the stage scene launches.
                            GLS.Inst.ConfigData.LOGINState = m_LoginState;
                            
                            m_CurrDeltaTime     = 0.0f;
                            m_LaunchNextScene   = true;
                        }
                    }
                }
                else
                {
                    // Session refresh: the stored domain and cookie are cleared and sign-in is
                    // repeated with the same IDs. With an empty user ID nothing is sent and only
                    // the debug popup below appears.
                    if (loginResult.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && loginResult.code.rdb == 0)
                    {
                        if (GLS.Inst.ConfigData.USERId.Length > 0)
                        {
                            GLS.Inst.ConfigData.Domain = null;
                            Variables.cookie = null;
                            
                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_SIGNIN;
                            GLS.Inst.NetworkMgr.Login(GLS.Inst.ConfigData.USERId, GLS.Inst.ConfigData.DEVICEId, DEVICE_TYPE.PHONE, PLATFORM.ANDROID, LoginCallBack);
                        }
                    }
                    else if (loginResult.code.logic == 11 && loginResult.code.rdb == 0)
                    {
                        // Result code 11 with rdb 0 requests a new guest ID under the currently
                        // saved login state. GuestIDCallBack then signs in again along the guest
                        // or Google Play path.
                        if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
                        {
                            // Guest 로그인 및 Google Play로 로그인 2개의 상황 케이스처리.
                            m_LoginState = GLS.Inst.ConfigData.LOGINState;
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GUEST_ID;
                            GLS.Inst.NetworkMgr.GuestID(GuestIDCallBack);
                        }
                        else
                        {
                            GameDataManager.instance.m_nNetworkErrorPopup = GLConst.E_NETWORKERROR_TYPE.LOGIN_OFFLINE;
                            NetworkErrorPopup networkErrorPopup = (NetworkErrorPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError);
                            networkErrorPopup.SetDelegate(NetworkErrorDele);
                        }
                    }
                    else if (loginResult.code.logic == 14 && loginResult.code.rdb == 0)
                    {
                        // Result code 14 shows the "allowed" alert, and its delegate quits the
                        // application.
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("allowed"), Localization.Get("ok"));
                        alertPopup.SetDelegate(AllowedPopupCallBack);
                    }
                    else if (loginResult.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && loginResult.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    
                    // The debug popup runs for every non-success code, including the ones handled
                    // above.
                    GLS.Inst.DebugAlertPopup(Define.RANKING_GET + " / rdb code " + loginResult.code.rdb + " / logic code " + loginResult.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.AUTH_SIGNIN + " / " + e.Message);
            }
        }
    }

    /// Protocol: AUTH_CHANGE_NICK_NAME
    void ChangeNicknameCallBack(Request _request)
    {
        // Handles the nickname change. Unless an update is required, the login goes on (tables or
        // scene launch) whether or not the server accepted the change.
        GLS.Inst.DebugLog("ChangeNicknameCallBack");
        GLS.Inst.LoadingUI.Show(false);
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("ChangeNicknameCallBack Error Delay");
            
            // A failed request is not retried. A returning user is launched with local data, and a
            // first-time user gets an alert.
            if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.NONE)
            {
                AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            }
            else 
            {
                GLS.Inst.ConfigData.LOGINState = m_LoginState;
                
                m_CurrDeltaTime = 0.0f;
                m_LaunchNextScene = true;
            }
        }
        else
        {
            try
            {
                ChangeAuth changeAuth = Variables.Response<ChangeAuth>(_request.response.Text);
                
                if (!Variables.GetCookie(_request.response) || changeAuth == null)
                    return;
                
                RequestResult.changeNickname = changeAuth;
                
                Variables.url = changeAuth.url;
                Variables.code = changeAuth.code;
                
                if (changeAuth.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && changeAuth.code.rdb == 0)
                {
                    // The accepted nickname and its cooldown are saved locally. SetGameGoodsData
                    // counts _nicknameTime down between sessions.
                    GameDataManager.instance._nickname = RequestResult.changeNickname.data.nick_name;

                    GameDataManager.instance._nicknameTime = RequestResult.changeNickname.data.expire_second;
                    GameDataManager.instance.FileGameDataSave();

                    if(GameDataManager.instance._serverDataUpdateTime <= 0 )
                    {
                        GLS.Inst.LoadingUI.Show(true);
                        GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                        GLS.Inst.NetworkMgr.DataNation(LOAD_DATA.NATION, DataNationCallBack);
                    }
                    else
                    {
                        GLS.Inst.ConfigData.LOGINState = m_LoginState;
                        
                        m_CurrDeltaTime     = 0.0f;
                        m_LaunchNextScene   = true;
                    }
                }
                else
                {
                    // An update-required result stops the chain at the update popup.
                    if (changeAuth.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && changeAuth.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    else
                    {
                        // The new cooldown is saved even when the change was rejected, so the
                        // rejected name doesn't block the login.
                        GameDataManager.instance._nicknameTime = RequestResult.changeNickname.data.expire_second;
                        GameDataManager.instance.FileGameDataSave();

                        if(GameDataManager.instance._serverDataUpdateTime <= 0)
                        {
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                            GLS.Inst.NetworkMgr.DataNation(LOAD_DATA.NATION, DataNationCallBack);
                        }
                        else
                        {
                            GLS.Inst.ConfigData.LOGINState = m_LoginState;
                            
                            m_CurrDeltaTime     = 0.0f;
                            m_LaunchNextScene   = true;
                        }

                    }
                    
                    GLS.Inst.DebugAlertPopup(Define.AUTH_CHANGE_NICK_NAME + " / rdb code " + changeAuth.code.rdb + " / logic code " + changeAuth.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.AUTH_CHANGE_NICK_NAME + " / " + e.Message);
            }
        }
    }

    /// Protocol: LOAD_DATA (NATION)
    public void DataNationCallBack(Request request)
    {
        // First link of the constant table chain: nation, deck, shop, chapter, stage. Each
        // callback binds its table, writes it to disk, re-reads it, then requests the next one
        // with the same retry rule.
        GLS.Inst.DebugLog("DataNationCallBack");
        
        // Failures use the shared counter: two retries, then an alert. The chain stops there with
        // no scene launch.
        if (request.state == RequestState.Error || request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("DataNationCallBack Error Delay");
            GLS.Inst.LoadingUI.Show(false);
            
            Variables.net_count ++;
            
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;
                AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            }
            else 
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                GLS.Inst.NetworkMgr.DataNation(LOAD_DATA.NATION, DataNationCallBack);
            }
        }
        else
        {
            try
            {
                LoadData load_data = Variables.Response<LoadData>(request.response.Text);
                
                if (!Variables.GetCookie(request.response) || load_data == null)
                    return;
                
                // 등록된 Data Binding
                GameNetworkData.constData.nation = load_data.data.const_data.nation;
                
                // The table was already bound from the response before this point, so constData
                // holds the server's section even if the result code below is not a success.
                Variables.url = load_data.url;
                Variables.code = load_data.code;
                
                // Success writes the table to disk and reads it back, so the settings in memory
                // match the saved file before the next request.
                if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && load_data.code.rdb == 0)
                {
                    // Analytics marker for the start of the constant table download.
                    GoogleAnalyticsManager.instance.SetLogEvent( "Log", "const_init", "const 테이블 받아오기 시작", 1 );
                    
                    DataManager.GetClass().WriteNationDataFile();

                    DataManager.GetClass().ReadNationSettingDataFile();
                    
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("thoroughly");

                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                    // Next link: deck.
                    GLS.Inst.NetworkMgr.DataDeck(LOAD_DATA.DECK, DataDeckCallBack);
                }
                else
                {
                    if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && load_data.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }

                    GLS.Inst.DebugAlertPopup(Define.LOAD_DATA + " / rdb code " + load_data.code.rdb + " / logic code " + load_data.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.LOAD_DATA + " / " + e.Message);
            }
        }
    }    

    /// Protocol: LOAD_DATA (DECK)
    void DataDeckCallBack(Request _request)
    {
        // Deck link of the chain. It follows the same bind, write, read and next-request steps as
        // the nation callback.
        GLS.Inst.DebugLog("DataDeckCallBack");
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("DataDeckCallBack Error Delay");
            GLS.Inst.LoadingUI.Show(false);
            
            Variables.net_count ++;
            
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;
                AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            }
            else 
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.LoadingUI.Text("thoroughly");

                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                GLS.Inst.NetworkMgr.DataDeck(LOAD_DATA.DECK, DataDeckCallBack);
            }
        }
        else
        {
            try
            {
                LoadData load_data = Variables.Response<LoadData>(_request.response.Text);
                
                if (!Variables.GetCookie(_request.response) || load_data == null)
                    return;
                
                // 등록된 Data Binding
                GameNetworkData.constData.deck = load_data.data.const_data.deck;
                
                Variables.url = load_data.url;
                Variables.code = load_data.code;
                
                if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && load_data.code.rdb == 0)
                {
                    // Writing then reading keeps the deck settings in memory the same as the saved
                    // file.
                    DataManager.GetClass().WriteDeckDataFile();

                    DataManager.GetClass().ReadDeckSettingDataFile();
                    
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("thoroughly");

                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                    // Next link: shop.
                    GLS.Inst.NetworkMgr.DataShop(LOAD_DATA.SHOP, DataShopCallBack);
                }
                else
                {
                    if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && load_data.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }

                    GLS.Inst.DebugAlertPopup(Define.RANKING_GET + " / rdb code " + load_data.code.rdb + " / logic code " + load_data.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.LOAD_DATA + " / " + e.Message);
            }
        }
    }

    /// Protocol: LOAD_DATA (SHOP)
    void DataShopCallBack(Request _request)
    {
        // Shop link of the chain, using the same pattern. The loading text switches to the next
        // step's key here.
        GLS.Inst.DebugLog("DataShopCallBack");
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("DataShopCallBack Error Delay");
            GLS.Inst.LoadingUI.Show(false);
            
            Variables.net_count ++;
            
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;
                AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            }
            else 
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.LoadingUI.Text("thoroughly");
                
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                GLS.Inst.NetworkMgr.DataShop(LOAD_DATA.SHOP, DataShopCallBack);
            }
        }
        else
        {
            try
            {
                LoadData load_data = Variables.Response<LoadData>(_request.response.Text);
                
                if (!Variables.GetCookie(_request.response) || load_data == null)
                    return;
                
                // 등록된 Data Binding
                GameNetworkData.constData.shop = load_data.data.const_data.shop;
                
                Variables.url = load_data.url;
                Variables.code = load_data.code;
                
                if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && load_data.code.rdb == 0)
                {
                    DataManager.GetClass().WriteShopDataFile();

                    DataManager.GetClass().ReadShopSettingDataFile();
                    
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("warming");

                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                    // Next link: chapter.
                    GLS.Inst.NetworkMgr.DataChapter(LOAD_DATA.CHAPTER, DataChapterCallBack);
                }
                else
                {
                    if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && load_data.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }

                    GLS.Inst.DebugAlertPopup(Define.RANKING_GET + " / rdb code " + load_data.code.rdb + " / logic code " + load_data.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.LOAD_DATA + " / " + e.Message);
            }
        }
    }

    /// Protocol: LOAD_DATA (CHAPTER)
    void DataChapterCallBack(Request _request)
    {
        // Chapter link of the chain. It hides the loading UI at the start and shows it again only
        // when the next request goes out.
        GLS.Inst.DebugLog("DataChapterCallBack");
        GLS.Inst.LoadingUI.Show(false);
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("DataChapterCallBack Error Delay");
            GLS.Inst.LoadingUI.Show(false);
            
            Variables.net_count ++;
            
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;
                AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            }
            else 
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.LoadingUI.Text("warming");
                
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                GLS.Inst.NetworkMgr.DataChapter(LOAD_DATA.CHAPTER, DataChapterCallBack);
            }
        }
        else
        {
            try
            {
                LoadData load_data = Variables.Response<LoadData>(_request.response.Text);
                
                if (!Variables.GetCookie(_request.response) || load_data == null)
                    return;
                
                // 등록된 Data Binding
                GameNetworkData.constData.chapter = load_data.data.const_data.chapter;
                
                Variables.url = load_data.url;
                Variables.code = load_data.code;
                
                // A successful chapter table leads to the stage request. The update code shows the
                // update popup instead.
                if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && load_data.code.rdb == 0)
                {
                    DataManager.GetClass().WriteChapterDataFile();

                    DataManager.GetClass().ReadChapterSettingDataFile();

                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("warming");

                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                    GLS.Inst.NetworkMgr.DataStage(LOAD_DATA.STAGE_, DataStageCallBack);
                }
                else if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && load_data.code.rdb == 0)
                {
                    GameDataManager.instance.UpdateCashInit();
                    
                    AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                    //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                    alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged straight to the Unity console here rather than through
                // GLS.
                UnityEngine.Debug.LogError(Define.LOAD_DATA + " / " + e.Message);
            }
        }
    }

    /// <summary>
    /// Last link of the chain. It stores the stage table, rebuilds stage card data, restarts the
    /// four-hour update window, saves the login state, then launches the scene or starts the
    /// chapter record restore.
    /// </summary>
    void DataStageCallBack(Request _request)
    {
        GLS.Inst.DebugLog("DataStageCallBack");
        
        GLS.Inst.LoadingUI.Show(false);
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("DataStageCallBack Error Delay");
           
            Variables.net_count ++;
            
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;
                AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
            }
            else 
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.LoadingUI.Text("warming");
                
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                GLS.Inst.NetworkMgr.DataStage(LOAD_DATA.STAGE_, DataStageCallBack);
            }
        }
        else
        {
            try
            {
                LoadData load_data = Variables.Response<LoadData>(_request.response.Text);
                
                // A missing cookie or empty body is logged and then ends the chain without
                // launching.
                if (!Variables.GetCookie(_request.response) || load_data == null)
                {
                    GLS.Inst.DebugLog("DataStageCallBack GetCookie");
                    return;
                }
                
                // 등록된 Data Binding
                GameNetworkData.constData.stage = load_data.data.const_data.stage;
                
                Variables.url = load_data.url;
                Variables.code = load_data.code;
                
                if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && load_data.code.rdb == 0)
                {
                    // Analytics marker for the end of the constant table download.
                    GoogleAnalyticsManager.instance.SetLogEvent( "Log", "const_fin", "const 테이블 받아오기 완료", 1 );

                    DataManager.GetClass().WriteStageDataFile();

                    DataManager.GetClass().ReadStageSettingDataFile();
                    // Stage card data is rebuilt after the new stage table is read, in the same
                    // order SetLoginData uses.
                    GameDataManager.instance.SetStageCardData();

                    // 자동으로 update시간을 초기화 한다.
                    GameDataManager.instance._serverDataUpdateTime = 4 * 60 * 60;
                    
                    // The constant tables are complete, so the pending login state is saved as the
                    // player's login state.
                    GLS.Inst.ConfigData.LOGINState = m_LoginState;
                    // Only a sign-in started from the Google Play button restores records.
                    // Returning Google Play users launch directly from the else branch.
                    if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.GOOGLE_PLAY && m_bGoogleplayState)
                    {
                        if(GameDataManager.instance._openChapter[0])
                        {
                            // Local player progress is reset before the server records are
                            // applied, so the restored stars and missions start from a clean
                            // state.
                            GameDataManager.instance.InitPlayerData();
                            
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.LoadingUI.Text("blending");
                            
                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                            int ch_index = 0;
                            // Chapter 1 is requested first. The index tells
                            // GetRecorderListCallBack which chapter the reply belongs to.
                            m_nChapterRecordIndex = 1;
                            ch_index = 1;
                            GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                        }
                    }
                    else
                    {
                        // The scene launches on UpdateScene's next frame.
                        m_CurrDeltaTime     = 0.0f;
                        m_LaunchNextScene   = true;
                    }
                }
                else
                {
                    if (load_data.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && load_data.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }

                    GLS.Inst.DebugAlertPopup(Define.RANKING_GET + " / rdb code " + load_data.code.rdb + " / logic code " + load_data.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.LOAD_DATA + " / " + e.Message);
            }
        }
    }

    /// <summary>
    /// Restores progress one chapter at a time from the server records: clear flags, best scores,
    /// stars and mission flags, then card unlocks. It requests the next open chapter or launches
    /// the stage scene.
    /// </summary>
    void GetRecorderListCallBack(Request _request)
    {
        GLS.Inst.DebugLog("GetRecorderListCallBack");

        GLS.Inst.LoadingUI.Show(false);
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("GetRecorderListCallBack Error Delay");
       
            // An Error or Delay response skips that chapter's records but still continues the walk
            // to the next open chapter, so one failed chapter doesn't stop the restore.
            if (m_nChapterRecordIndex == 1)
            {
                // ch_2
                if(GameDataManager.instance._openChapter[1])
                {
                    // On a failed request that chapter is skipped, and the next chapter is
                    // requested only if it is open.
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("blending");

                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                    int ch_index = 0;
                    m_nChapterRecordIndex = 2;
                    ch_index = 2;
                    GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                }
                else
                {
                    m_CurrDeltaTime     = 0.0f;
                    m_LaunchNextScene   = true;
                }
            }
            else if (m_nChapterRecordIndex == 2)
            {
                // ch_3
                if(GameDataManager.instance._openChapter[2])
                {
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("blending");
                    
                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                    int ch_index = 0;
                    m_nChapterRecordIndex = 3;
                    ch_index = 3;
                    GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                }
                else
                {
                    m_CurrDeltaTime     = 0.0f;
                    m_LaunchNextScene   = true;
                }
            }
            else if (m_nChapterRecordIndex == 3)
            {
                // ch_4
                if(GameDataManager.instance._openChapter[3])
                {
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("blending");

                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                    int ch_index = 0;
                    m_nChapterRecordIndex = 4;
                    ch_index = 4;
                    GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                }
                else
                {
                    m_CurrDeltaTime     = 0.0f;
                    m_LaunchNextScene   = true;
                }
            }
            else if (m_nChapterRecordIndex == 4)
            {
                // ch_5
                if(GameDataManager.instance._openChapter[4])
                {
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.LoadingUI.Text("blending");

                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                    int ch_index = 0;
                    // The index is set to 0 before chapter 5 is requested, so its reply falls into
                    // the final else and launches the scene.
                    m_nChapterRecordIndex = 0;
                    ch_index = 5;
                    GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                }
                else
                {
                    m_CurrDeltaTime     = 0.0f;
                    m_LaunchNextScene   = true;
                }
            }
            else
            {
                // An index of 0, after chapter 5 or when no restore is running, launches the stage
                // scene.
                m_CurrDeltaTime     = 0.0f;
                m_LaunchNextScene   = true;
            }
        }

        else
        {
            try
            {
                // Same parse and cookie check as the other callbacks. An empty result returns
                // without going on to the next chapter.
                ResponseRecorderData _ResReqData = Variables.Response<ResponseRecorderData>(_request.response.Text);
                
                if (!Variables.GetCookie(_request.response) || _ResReqData == null)
                    return;
                
                // chapter_index is declared outside the loop because the star total below uses the
                // value the loop leaves behind.
                int chapter_index = 0;
                int stage_index = 0;
                int ch_stars = 0;
                
                Variables.url = _ResReqData.url;
                Variables.code = _ResReqData.code;
                
                if (_ResReqData.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && _ResReqData.code.rdb == 0)
                {
                    // 등록된 Data Binding
                    RequestResult.recorder = _ResReqData.data.recorder;
                    
                    // Local best play time per stage, sized to the stage count of one chapter.
                    float[] stage_play_times = new float[GameDataManager.CHAPTER_STAGE_MAX];
                    long total_score = 0;
                    float play_time_second = 0f;
                    
                    byte nMissionType = 0;
                    
                    for (int i = 0; i < RequestResult.recorder.Count; i ++)
                    {

                        // The server sends a 1-based chapter and a stage number counted across all
                        // chapters. With N stages per server chapter, chapter 2 stage 3 arrives as
                        // cst N+3, giving chapter_index 1 and stage_index 2.
                        chapter_index = int.Parse(RequestResult.recorder[i].cch_index) -1;
                        stage_index = int.Parse(RequestResult.recorder[i].cst_index) - chapter_index*GameDataManager.SERVER_CHAPTER_STAGE - 1;

                        // A cleared stage is marked, and its best score is the larger of the
                        // stored score and score_total plus score_basic. For example, 900 plus 100
                        // replaces a stored 800 with 1000.
                        if(RequestResult.recorder[i].is_stage_clear == "1"){ // 스테이지 클리어
                            
                            GameDataManager.instance._clearStageMission0 [chapter_index][stage_index] = true;
                            total_score = long.Parse(RequestResult.recorder[i].score_total) + long.Parse(RequestResult.recorder[i].score_basic);

                            if (GameDataManager.instance._clearStageScore [chapter_index] [stage_index] < total_score)
                            {
                                GameDataManager.instance._clearStageScore [chapter_index] [stage_index] = total_score;
                            }
                            // Keeps the shortest positive time. The first record for a stage is
                            // taken as is, even if it is zero.
                            play_time_second = float.Parse(RequestResult.recorder[i].play_time_second);

                            if (stage_play_times[stage_index] == 0f || stage_play_times [stage_index] > play_time_second && play_time_second >0)
                            {
                                stage_play_times [stage_index] = play_time_second;
                            }
                        } 

                        // The mission type maps to star counts: 1 gives one star, 2 and 3 give two
                        // stars with different second missions, and 4 gives three stars. Other
                        // values change no flags.
                        nMissionType = byte.Parse(RequestResult.recorder[i].mission_type);
         
                        if(nMissionType == 1) { // 0001  기본미션
                            GameDataManager.instance._clearStageMission0 [chapter_index][stage_index] = true;
                            GameDataManager.instance._clearStageStar [chapter_index][stage_index] = 1;
                        }  else if(nMissionType == 2) { // 0010  -- 기본미션
                            GameDataManager.instance._clearStageMission0 [chapter_index][stage_index] = true;
                            GameDataManager.instance._clearStageMission1 [chapter_index][stage_index] = true;
                            GameDataManager.instance._clearStageStar [chapter_index][stage_index] = 2;
                        } else if(nMissionType == 3) { // 0100
                            GameDataManager.instance._clearStageMission0 [chapter_index][stage_index] = true;
                            GameDataManager.instance._clearStageMission2 [chapter_index][stage_index] = true;
                            GameDataManager.instance._clearStageStar [chapter_index][stage_index] = 2;
                        } else if(nMissionType == 4) { // 1000
                            GameDataManager.instance._clearStageMission0 [chapter_index][stage_index] = true;
                            GameDataManager.instance._clearStageMission1 [chapter_index][stage_index] = true;
                            GameDataManager.instance._clearStageMission2 [chapter_index][stage_index] = true;
                            GameDataManager.instance._clearStageStar [chapter_index][stage_index] = 3;
                        }

                        // A record with mission type 0 on the stage marked as the open one moves
                        // that chapter's open stage back by one. For example, open stage 5 becomes
                        // 4.
                        if(GameDataManager.instance._openStage[chapter_index] == stage_index && nMissionType == 0 ) {
                            GameDataManager.instance._openStage[chapter_index]--;
                        }
                    }                    

                    // Star totals needed for each card, by chapter row and card column. Both
                    // dimensions are 5, so chapter_index and CARD_COLLECTION_COUNT must stay
                    // within 5.
                    int[,] chanpter_stars = {{0, 24, 72, 120, 160}, {20, 60, 110, 150, 177}, {20, 60, 110, 150, 177},{20, 60, 110, 150, 177},{20, 60, 110, 150, 177}};
                
                    // ch_index 에 따른 획득 별 갯수 확인
                    for(int j=0; j<GameDataManager.CHAPTER_STAGE_MAX; ++j) {
                        // Adds up all star counts stored for chapter_index as the record loop left
                        // it: the chapter of the last record, or 0 if the list was empty.
                        ch_stars += GameDataManager.instance._clearStageStar [chapter_index][j];
                    }
                    
                    // A card unlocks once the chapter's stars reach its threshold. Unlocking is
                    // never undone here. In chapter 0 the first card is skipped by the i > 0 test.
                    for(int i=0; i<GameDataManager.CARD_COLLECTION_COUNT; ++i) {
                        if( chapter_index == 0 && i > 0) { // 1챕터 카드       
                            if( ch_stars >= chanpter_stars[chapter_index, i] && GameDataManager.instance._openCardCollection [chapter_index] [i] == false) {
                                GameDataManager.instance._openCardCollection [chapter_index] [i] = true;
                            }
                        } else if ( chapter_index >= 1) {
                            if( ch_stars >= chanpter_stars[chapter_index, i] && GameDataManager.instance._openCardCollection [chapter_index] [i] == false) {
                                GameDataManager.instance._openCardCollection [chapter_index] [i] = true;                    
                            }
                        }
                    
                    }
                    
                    // Walks chapters one request at a time. The index names the chapter just
                    // fetched, and the next fetch only runs if that chapter is open. After chapter
                    // 5 the index is set to 0, so its reply requests nothing more and launches the
                    // stage scene, as a closed chapter does.
                    if (m_nChapterRecordIndex == 1)
                    {
                        // ch_2
                        if(GameDataManager.instance._openChapter[1])
                        {
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.LoadingUI.Text("blending");

                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                            int ch_index = 0;
                            m_nChapterRecordIndex = 2;
                            ch_index = 2;
                            GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                        }
                        else
                        {
                            m_CurrDeltaTime     = 0.0f;
                            m_LaunchNextScene   = true;
                        }
                    }
                    else if (m_nChapterRecordIndex == 2)
                    {
                        // ch_3
                        if(GameDataManager.instance._openChapter[2])
                        {
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.LoadingUI.Text("blending");
                            
                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                            int ch_index = 0;
                            m_nChapterRecordIndex = 3;
                            ch_index = 3;
                            GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                        }
                        else
                        {
                            m_CurrDeltaTime     = 0.0f;
                            m_LaunchNextScene   = true;
                        }
                    }
                    else if (m_nChapterRecordIndex == 3)
                    {
                        // ch_4
                        if(GameDataManager.instance._openChapter[3])
                        {
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.LoadingUI.Text("blending");

                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                            int ch_index = 0;
                            m_nChapterRecordIndex = 4;
                            ch_index = 4;
                            GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                        }
                        else
                        {
                            m_CurrDeltaTime     = 0.0f;
                            m_LaunchNextScene   = true;
                        }
                    }
                    else if (m_nChapterRecordIndex == 4)
                    {
                        // ch_5
                        if(GameDataManager.instance._openChapter[4])
                        {
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.LoadingUI.Text("blending");

                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.RECORDER_GET;
                            int ch_index = 0;
                            m_nChapterRecordIndex = 0;
                            ch_index = 5;
                            GLS.Inst.NetworkMgr.GetRecorderList(ch_index, GetRecorderListCallBack);
                        }
                        else
                        {
                            m_CurrDeltaTime     = 0.0f;
                            m_LaunchNextScene   = true;
                        }
                    }
                    else
                    {
                        m_CurrDeltaTime     = 0.0f;
                        m_LaunchNextScene   = true;
                    }

                    
                    // Progress is saved after each chapter, including after the next request has
                    // been sent.
                    GameDataManager.instance.FileGameDataSave();
                    
                    GLS.Inst.DebugLog(Define.RECORDER_GET  + " is_success : " + _ResReqData.data.is_success);
                }
                else
                {
                    if (_ResReqData.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && _ResReqData.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    
                    GLS.Inst.DebugAlertPopup(Define.RECORDER_GET + " / rdb code " + _ResReqData.code.rdb + " / logic code " + _ResReqData.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.RECORDER_GET + " / " + e.Message);
            }
        }
    }

    /// <summary>
    /// Used when the session is still valid. It sets the player's current stage, then requests
    /// goods. Session refresh and code 11 restart sign-in the same way as in LoginCallBack.
    /// </summary>
    void MyStageCallBack(Request _request)
    {
        GLS.Inst.DebugLog("MyStageCallBack");
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("MyStageCallBack Error Delay");
            
            Variables.net_count ++;
            
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;
                
                // After three failures, a first-time user gets an alert and a returning user
                // launches with local data. Unlike LoginCallBack, the saved state is not written
                // here.
                if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.NONE)
                {
                    AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
                }else
                {
                    m_CurrDeltaTime 	= 0.0f;
                    m_LaunchNextScene	= true;
                }
            }
            else 
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_MY_STAGE;
                GLS.Inst.NetworkMgr.MyStage(MyStageCallBack);
            }
        }
        else
        {
            try
            {
                RequestMyStage _ReqMystage = Variables.Response<RequestMyStage>(_request.response.Text);
                
                if (!Variables.GetCookie(_request.response) || _ReqMystage == null)
                    return;
                
                Variables.url = _ReqMystage.url;
                Variables.code = _ReqMystage.code;
                
                if (_ReqMystage.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && _ReqMystage.code.rdb == 0)
                {
                    // Applies the server's current chapter and stage before the goods request goes
                    // out.
                    GameDataManager.instance.MyStageSetting (_ReqMystage.data.my_stage.cch_index, _ReqMystage.data.my_stage.cst_index);
                    
                    GLS.Inst.LoadingUI.Show(true);
                    GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GOODS;
                    GLS.Inst.NetworkMgr.Goods(GoodsCallBack);
                }
                else if (_ReqMystage.code.logic == (int)GLConst.RDB_RESULT_CODE.SESSION_REFRESH && _ReqMystage.code.rdb == 0)
                {
                    // Session refresh: the stored domain and cookie are cleared and a full sign-in
                    // replaces this shortcut.
                    if (GLS.Inst.ConfigData.USERId.Length > 0)
                    {
                        GLS.Inst.ConfigData.Domain = null;
                        Variables.cookie = null;
                        GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_SIGNIN;
                        GLS.Inst.NetworkMgr.Login(GLS.Inst.ConfigData.USERId, GLS.Inst.ConfigData.DEVICEId, DEVICE_TYPE.PHONE, PLATFORM.ANDROID, LoginCallBack);
                    }
                }
                else if (_ReqMystage.code.logic == 11 && _ReqMystage.code.rdb == 0)
                {
                    if (GameDataManager.instance.m_bNetworkConnect && GLS.Inst.IABMgr.isOnline())
                    {
                        // Guest 로그인 및 Google Play로 로그인 2개의 상황 케이스처리.
                        m_LoginState = GLS.Inst.ConfigData.LOGINState;
                        GLS.Inst.LoadingUI.Show(true);
                        GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GUEST_ID;
                        GLS.Inst.NetworkMgr.GuestID(GuestIDCallBack);
                    }
                    else
                    {
                        GameDataManager.instance.m_nNetworkErrorPopup = GLConst.E_NETWORKERROR_TYPE.LOGIN_OFFLINE;
                        NetworkErrorPopup networkErrorPopup = (NetworkErrorPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.NetworkError);
                        networkErrorPopup.SetDelegate(NetworkErrorDele);
                    }
                }
                else
                {
                    if (_ReqMystage.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && _ReqMystage.code.rdb == 0)
                    {
                        GameDataManager.instance.UpdateCashInit();
                        
                        AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                        alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                        //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                        alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                    }
                    
                    GLS.Inst.DebugAlertPopup(Define.AUTH_GET_MY_STAGE + " / rdb code " + _ReqMystage.code.rdb + " / logic code " + _ReqMystage.code.logic);
                }
            }
            catch (Exception e)
            {
                GLS.Inst.DebugLogError(Define.AUTH_GET_MY_STAGE + " / " + e.Message);
            }
        }
        
        // Runs after every branch, including those that just sent the next request with the
        // loading UI shown.
        GLS.Inst.LoadingUI.Show(false);
    }

    /// Protocol: AUTH_GET_GOODS
    void GoodsCallBack(Request _request)
    {
        // Applies the server's currency and item counts, saves them, then downloads the constant
        // tables if the update timer has run out, or else saves the login state and launches.
        GLS.Inst.DebugLog("GoodsCallBack");
        
        if (_request.state == RequestState.Error || _request.state == RequestState.Delay)
        {
            GLS.Inst.DebugLog("GoodsCallBack Error Delay");
            
            Variables.net_count ++;
            
            if(Variables.net_count > 2)
            {
                Variables.net_count = 0;

                if(GLS.Inst.ConfigData.LOGINState == GLConst.E_LOGIN_STATE.NONE)
                {
                    AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    alertPopup.SetMessageText(Localization.Get("couponError"), Localization.Get("ok"));
                }else
                {
                    m_CurrDeltaTime = 0.0f;
                    m_LaunchNextScene = true;
                }
            }
            else 
            {
                GLS.Inst.LoadingUI.Show(true);
                GLS.Inst.NetworkMgr.ServerUrl = Network.Define.AUTH_GET_GOODS;
                GLS.Inst.NetworkMgr.Goods(GoodsCallBack);
            }
        }
        else
        {
            try
            {
                Mapping<Goods> goodsResult = Variables.Response<Mapping<Goods>>(_request.response.Text);
                
                if (!Variables.GetCookie(_request.response) || goodsResult == null)
                    return;
                
                if (goodsResult.code.logic == (int)GLConst.RDB_RESULT_CODE.SUCCESS && goodsResult.code.rdb == 0)
                {
                    // A successful code with is_success false changes nothing and doesn't go on.
                    if (goodsResult.data.is_success)
                    {
                        RequestResult.goods = goodsResult.data.value;
                        
                        // 재화정보 갱신
                        GameDataManager.instance._nowCoffeeBean = int.Parse(RequestResult.goods.coffee_bean);
                        // Cash is the sum of two server balances. For example, iap_gold "10" and
                        // reward_gold "5" give 15. A value that isn't a number throws and is
                        // logged below.
                        GameDataManager.instance._nowCash = int.Parse(RequestResult.goods.iap_gold) + int.Parse(RequestResult.goods.reward_gold);
                        
                        // Item slots 0 to 2 take the wild card, unlock foundations and undo counts
                        // in that order.
                        GameDataManager.instance._nowItem[0] = int.Parse(RequestResult.goods.wild_card_count);
                        GameDataManager.instance._nowItem[1] = int.Parse(RequestResult.goods.unlock_foundations_count);
                        GameDataManager.instance._nowItem[2] = int.Parse(RequestResult.goods.undo_count);
                        
                        GameDataManager.instance.FileGameDataSave();
                        
                        // The parsed goods are dropped from RequestResult once they are copied
                        // into GameDataManager.
                        RequestResult.goods = null;
                        
                        // Same timer check as after sign-in, so this path also refreshes the
                        // tables when the four-hour window has passed.
                        if(GameDataManager.instance._serverDataUpdateTime <= 0 )
                        {
                            GLS.Inst.LoadingUI.Show(true);
                            GLS.Inst.NetworkMgr.ServerUrl = Network.Define.LOAD_DATA;
                            GLS.Inst.NetworkMgr.DataNation(LOAD_DATA.NATION, DataNationCallBack);
                        }
                        else
                        {
                            GLS.Inst.ConfigData.LOGINState = m_LoginState;

                            m_CurrDeltaTime = 0.0f;
                            m_LaunchNextScene = true;

                        }
                    }
                }
                else if (goodsResult.code.logic == (int)GLConst.RDB_RESULT_CODE.UPDATE_GOOGLE_STORE && goodsResult.code.rdb == 0)
                {
                    GameDataManager.instance.UpdateCashInit();
                    
                    AlertPopup alertPopup = (AlertPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Alert);
                    alertPopup.SetMessageText(Localization.Get("updateGoogle"), Localization.Get("update"));
                    //팝업 닫기 시에 호출할 델리게이트를 넘겨준다.
                    alertPopup.SetDelegate(GameDataManager.instance.UpdatePopupCallBack);
                }
                
                
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(Network.Define.AUTH_GET_GOODS + " / " + e.Message);
            }
            
        }
        // Runs after every branch, like the final hide in MyStageCallBack.
        GLS.Inst.LoadingUI.Show(false);
    }

    /// <summary>
    /// Escape first closes any open popups and the loading UI. Only with no popup open does it ask
    /// whether to quit.
    /// </summary>
    private void CheckEscapeKey()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && GLS.Inst.PopupMgr != null)
        {
            if (GLS.Inst.PopupMgr.HasPopup())
            {
                GLS.Inst.PopupMgr.DestroyAllPopup();
                GLS.Inst.LoadingUI.Show(false);
            }
            else if (GLS.Inst.SceneMgr != null)
            {
                // The confirm popup passes the player's choice to ExitPopupCallBack.
                ConfirmPopup confirmPopup = (ConfirmPopup)GLS.Inst.PopupMgr.ShowPopup(PopupType.Confirm);
                confirmPopup.SetMessageText(Localization.Get("gameExit"), Localization.Get("yes"));
                confirmPopup.SetDelegate(ExitPopupCallBack);
            }
        }
    }

    /// <summary>
    /// On confirm, stores the exit time. SetGameGoodsData and SetGameCoffeeBeanData measure time
    /// away from it on the next launch.
    /// </summary>
    private void ExitPopupCallBack(bool exit)
    {
        if (exit)
        {
            GameDataManager.instance._lastLogoutTime = System.DateTime.UtcNow.ToBinary ();

            // Saving and quitting only happen on Android or iPhone. On other platforms only the
            // logout time is updated in memory.
            if (GLS.Inst.IsAndroid() || GLS.Inst.IsIPhone())
            {
                    GameDataManager.instance.FileGameDataSave();
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// Delegate for the alert shown on login result code 14. Closing that alert quits the
    /// application.
    /// </summary>
    private void AllowedPopupCallBack()
    {
        Application.Quit();
    }
}
