using System;

namespace Network
{
	/// <summary>
	/// Server addresses, request paths and the key of the request-field encoding. A request goes to
	/// ConfigData.Domain + path, so every path starts with "/" and no domain ends with one.
	/// </summary>
	public static class Define
	{
		// 서버 주소 설정 : 이 기계의 게임 서버 (환경 변수 GAME_SERVER_URL)
		const string SERVER_URL_SETTING		= "GAME_SERVER_URL";
		const string SERVER_URL_DEFAULT		= "http://127.0.0.1:8765";

		/// <summary>
		/// Read on every use, so a changed setting applies to the next domain choice.
		/// </summary>
		static string ServerBase()
		{
			string url = Environment.GetEnvironmentVariable(SERVER_URL_SETTING);
			if (string.IsNullOrEmpty(url))
			{
				url = SERVER_URL_DEFAULT;
			}
			return url.TrimEnd('/');
		}

		// 서버 도메인 (HTTPProtocolBase 가 둘 중 하나를 고른다)
		public static string DOMAIN_0		{ get { return ServerBase(); } }
		public static string DOMAIN_1		{ get { return ServerBase(); } }
		// 접속 확인 주소 : 모든 요청 전에 받아 보고, isConnect 가 post 한다
		public static string DOMAIN_GOOGLE	{ get { return ServerBase() + "/probe"; } }

		// 요청 필드 암호화 키 (호출하는 쪽에서 "-" 를 지우고 쓴다)
		public const string PUBLISHER_PRIVATE_KEY	= "7c1e94d2-5a38-4f6b-b0d7-e2a9c4536f18";

		// 인증
		public const string AUTH_GET_GUEST_ID		= "/auth/get_guest_id";
		public const string AUTH_SIGNIN				= "/auth/signin";
		public const string AUTH_CHANGE_NICK_NAME	= "/auth/change_nick_name";
		public const string AUTH_CHANGE_USER_ID		= "/auth/change_user_id";
		public const string AUTH_CHANGE_NATION		= "/auth/change_nation";
		public const string AUTH_GET_MY_STAGE		= "/auth/get_my_stage";
		public const string AUTH_GET_GOODS			= "/auth/get_goods";

		// 상수 테이블
		public const string LOAD_DATA				= "/load/data";

		// 플레이 기록, 랭킹
		public const string RECORDER_GET			= "/recorder/get";
		public const string RECORDER_SET			= "/recorder/set";
		public const string RANKING_GET				= "/ranking/get";

		// 상점
		public const string SHOP_BUY				= "/shop/buy";
		public const string SHOP_RECHARGE			= "/shop/re_charge";
		public const string SHOP_IAP				= "/shop/iap";

		// 광고
		public const string ADVERTISING_SET			= "/advertising/set";
		public const string ADVERTISING_GET			= "/advertising/get";

		// 쿠폰
		public const string COUPON_GET				= "/coupon/get";
		public const string COUPON_USE_C			= "/coupon/use_c";
	}

	// Sent as their integer values (HTTPLogin, HTTPDataAll).
	public enum DEVICE_TYPE
	{
		PHONE = 0,
	}

	public enum PLATFORM
	{
		ANDROID = 0,
	}

	// 상수 테이블 종류 (LOAD_DATA 의 key)
	public enum LOAD_DATA
	{
		NATION = 0,
		DECK = 1,
		CHAPTER = 2,
		SHOP = 3,
		STAGE_ = 4,
	}
}
