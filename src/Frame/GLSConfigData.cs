using UnityEngine;

/// <summary>
/// The stored settings, reached as GLS.Inst.ConfigData. Every member reads and writes PlayerPrefs
/// on access and keeps no copy, so a PlayerPrefs.DeleteAll() shows at once (LogoScene reads the
/// settings again right after it). Strings are never null: setting null stores "" (LogoScene sets
/// Domain to null so that HTTPProtocolBase picks a new domain, which it does only for "").
/// </summary>
public class GLSConfigData
{
    // 앱 최초 실행 여부 (false 이면 SceneManager 가 시스템 언어를 읽는다)
    public bool APPStart
    {
        get { return GetBool("APPStart", false); }
        set { SetBool("APPStart", value); }
    }

    // 언어 (0: English ... 9: Thai, SceneManager / LanguagePopup 참조)
    public int LOCALIZATIONType
    {
        get { return PlayerPrefs.GetInt("LOCALIZATIONType", 0); }
        set { PlayerPrefs.SetInt("LOCALIZATIONType", value); }
    }

    // 로그인 상태
    public GLConst.E_LOGIN_STATE LOGINState
    {
        get { return (GLConst.E_LOGIN_STATE)PlayerPrefs.GetInt("LOGINState", (int)GLConst.E_LOGIN_STATE.NONE); }
        set { PlayerPrefs.SetInt("LOGINState", (int)value); }
    }

    // 계정 정보
    public string USERId
    {
        get { return GetString("USERId"); }
        set { SetString("USERId", value); }
    }

    public string DEVICEId
    {
        get { return GetString("DEVICEId"); }
        set { SetString("DEVICEId", value); }
    }

    public string SESSIONId
    {
        get { return GetString("SESSIONId"); }
        set { SetString("SESSIONId", value); }
    }

    public string UUId
    {
        get { return GetString("UUId"); }
        set { SetString("UUId", value); }
    }

    // 서버 도메인 ("" 이면 HTTPProtocolBase 가 새로 고른다)
    public string Domain
    {
        get { return GetString("Domain"); }
        set { SetString("Domain", value); }
    }

    // 설정 창 옵션
    public bool MUSICOn
    {
        get { return GetBool("MUSICOn", true); }
        set { SetBool("MUSICOn", value); }
    }

    public bool SOUNDEFFECTOn
    {
        get { return GetBool("SOUNDEFFECTOn", true); }
        set { SetBool("SOUNDEFFECTOn", value); }
    }

    public bool NOTIFICATIONOn
    {
        get { return GetBool("NOTIFICATIONOn", true); }
        set { SetBool("NOTIFICATIONOn", value); }
    }

    public bool ADSOn
    {
        get { return GetBool("ADSOn", true); }
        set { SetBool("ADSOn", value); }
    }

    // 랭킹 표시 여부 (GameResultPopup)
    public bool Ranking
    {
        get { return GetBool("Ranking", true); }
        set { SetBool("Ranking", value); }
    }

    // 튜토리얼 완료 / 보상 여부
    public bool TUTORIALBasic
    {
        get { return GetBool("TUTORIALBasic", false); }
        set { SetBool("TUTORIALBasic", value); }
    }

    public bool TUTORIALCards
    {
        get { return GetBool("TUTORIALCards", false); }
        set { SetBool("TUTORIALCards", value); }
    }

    public bool TUTORIALCardsReward
    {
        get { return GetBool("TUTORIALCardsReward", false); }
        set { SetBool("TUTORIALCardsReward", value); }
    }

    public bool TUTORIALUndo
    {
        get { return GetBool("TUTORIALUndo", false); }
        set { SetBool("TUTORIALUndo", value); }
    }

    public bool TUTORIALUndoReward
    {
        get { return GetBool("TUTORIALUndoReward", false); }
        set { SetBool("TUTORIALUndoReward", value); }
    }

    public bool TUTORIALUnlock
    {
        get { return GetBool("TUTORIALUnlock", false); }
        set { SetBool("TUTORIALUnlock", value); }
    }

    public bool TUTORIALUnlockReward
    {
        get { return GetBool("TUTORIALUnlockReward", false); }
        set { SetBool("TUTORIALUnlockReward", value); }
    }

    public bool TUTORIALWildCard
    {
        get { return GetBool("TUTORIALWildCard", false); }
        set { SetBool("TUTORIALWildCard", value); }
    }

    public bool TUTORIALWildCardReward
    {
        get { return GetBool("TUTORIALWildCardReward", false); }
        set { SetBool("TUTORIALWildCardReward", value); }
    }

    // 구글 플레이 평가 / 평가 보상 여부
    public bool GOOGLEPLAYRate
    {
        get { return GetBool("GOOGLEPLAYRate", false); }
        set { SetBool("GOOGLEPLAYRate", value); }
    }

    public bool GOOGLEPLAYRateReward
    {
        get { return GetBool("GOOGLEPLAYRateReward", false); }
        set { SetBool("GOOGLEPLAYRateReward", value); }
    }

    // 내부 멤버 함수
    private bool GetBool(string key, bool defaultValue)
    {
        return 0 != PlayerPrefs.GetInt(key, defaultValue ? 1 : 0);
    }

    private void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    private string GetString(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    private void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value ?? string.Empty);
    }
}
