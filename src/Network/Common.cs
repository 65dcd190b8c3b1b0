using System.Collections.Generic;

// The request and reply forms of the game server. Every reply is JSON with the envelope url (the
// request path), code {logic, rdb} and data; logic 0 is success. Numbers that the callers parse
// from text arrive as strings.
namespace Network.Common
{
	#region Envelope

	public class Code
	{
		public int logic;
		public int rdb;
	}

	/// <summary>
	/// A reply whose payload is data.value (AUTH_SIGNIN, AUTH_GET_GOODS).
	/// </summary>
	public class Mapping<T>
	{
		public Code code;
		public MappingData<T> data;
	}

	public class MappingData<T>
	{
		public bool is_success;
		public T value;
	}

	#endregion

	#region Account

	public class LoginData
	{
		public SessionData sessionData;
	}

	public class SessionData
	{
		public Account account;
		public Goods goods;
		// 세션 유효 시간 (초) : 이 시간 동안은 다시 로그인하지 않는다
		public float expire_second;
	}

	public class Account
	{
		public int uuid;
		public string nick_name;
		// 국가 (nation 테이블의 index 와 code3)
		public string cna_index;
		public string code3;
		// 진행 : 가장 멀리 깬 스테이지 (cst_index 는 전체 번호, 챕터*60 + 스테이지 + 1; 없으면 0)
		public int cch_index;
		public int cst_index;
		// 이전 로그인 시각 (UTC, "yyyy-MM-dd HH:mm:ss")
		public string login_time;
	}

	public class Goods
	{
		public string coffee_bean;
		public string iap_gold;
		public string reward_gold;
		public string wild_card_count;
		public string unlock_foundations_count;
		public string undo_count;
	}

	public class GuestIDData
	{
		public string guest_id;
	}

	public class RequestGuestID
	{
		public string url;
		public Code code;
		public GuestIDData data;
	}

	/// <summary>
	/// The request form of AUTH_CHANGE_NATION; only index is sent.
	/// </summary>
	public class Nation
	{
		public string index;
		public string code3;
	}

	public class ChangeAuth
	{
		public string url;
		public Code code;
		public ChangeAuthData data;
	}

	public class ChangeAuthData
	{
		public bool is_success;
		public string nick_name;
		// 다음 변경까지 남은 시간 (초)
		public float expire_second;
		public string cna_index;
	}

	public class MyStage
	{
		public int cch_index;
		public int cst_index;
	}

	public class MyStageData
	{
		public MyStage my_stage;
	}

	public class RequestMyStage
	{
		public string url;
		public Code code;
		public MyStageData data;
	}

	#endregion

	#region Const tables

	public class LoadData
	{
		public string url;
		public Code code;
		public LoadDataData data;
	}

	public class LoadDataData
	{
		public ConstData const_data;
	}

	/// <summary>
	/// A LOAD_DATA reply fills only the table that was asked for.
	/// </summary>
	public class ConstData
	{
		public List<ConstNation> nation;
		public List<ConstDeck> deck;
		public List<ConstShop> shop;
		public List<ConstChapter> chapter;
		public List<ConstStage> stage;
	}

	public class ConstNation
	{
		public string index;
		public string code3;
		public string region;
		public string full_name;
	}

	public class ConstDeck
	{
		public string index;
		public string name;
		public string cch_index;
	}

	public class ConstChapter
	{
		public string index;
		public string name;
		public string is_use;
		public string stage;
		public string bonus_percent;
	}

	public class ConstShop
	{
		public string index;
		public string name;
		public string type;
		public string sell_type;
		public string sell_price;
		public string is_gift;
		public string tag;
		public string product;
		public string coffee_bean_added;
		public string coffee_bean_basic;
		public string gold_basic;
		public string gold_percent;
		public string cch_index;
		public string cst_index;
		public string wild_card_count;
		public string unlock_foundations_count;
		public string undo_count;
	}

	public class ConstStage
	{
		public string index;
		public string is_use;
		public string out_cards;
		public string out_jokers;
		public string out_keys;
		public string auto_gap;
		public string tabluea_column_length;
		public string column_0;
		public string column_1;
		public string column_2;
		public string column_3;
		public string column_4;
		public string column_5;
		public string column_6;
		public string normal_card_time_limit;
		public string joker_card_time_limit;
		public string normal_card_reached;
		public string joker_card_reached;
		public string bonus_percent;
		public string star_level;
		public string complete_added_gold;
		public string complete_added_coffee_been;
	}

	#endregion

	#region Play records

	/// <summary>
	/// {type, count} pairs of a play record (poker hands, combos).
	/// </summary>
	public class Array
	{
		public int type;
		public int count;
	}

	/// <summary>
	/// One play record as it is sent (RECORDER_SET sends a list of them as JSON).
	/// </summary>
	public class RequestRecorder
	{
		public int cch_index;
		public int cst_index;
		public int is_stage_clear;
		public int score_total;
		public int play_time_second;
		public int auto_count;
		public int stock_card_count;
		public int up_card_count;
		public int column_0;
		public int column_1;
		public int column_2;
		public int column_3;
		public int column_4;
		public int column_5;
		public int column_6;
		public int use_coffee_bean_count;
		public int use_wild_card_count;
		public int use_unlock_foundations_count;
		public int use_undo_count;
		public List<Array> array_poker;
		public List<Array> array_combo;
		public string create_time;
		public string close_time;
	}

	public class ResponseRecorder
	{
		public string url;
		public Code code;
		public RecorderSetBody data;
	}

	public class RecorderSetBody
	{
		public bool is_success;
	}

	public class ResponseRecorderData
	{
		public string url;
		public Code code;
		public RecorderGetBody data;
	}

	public class RecorderGetBody
	{
		public bool is_success;
		public List<RecorderData> recorder;
	}

	/// <summary>
	/// A stage's record as RECORDER_GET returns it. mission_type: 0 not cleared, 1 cleared, 2
	/// cleared with the score mission, 3 with the time mission, 4 with both.
	/// </summary>
	public class RecorderData
	{
		public string cch_index;
		public string cst_index;
		public string is_stage_clear;
		public string mission_type;
		public string play_time_second;
		public string score_basic;
		public string score_total;
	}

	#endregion

	#region Shop

	/// <summary>
	/// The request form of SHOP_BUY; only index is sent (as cs_index).
	/// </summary>
	public class CShop
	{
		public string index;
		public string product;
	}

	public class ShopBuy
	{
		public string url;
		public Code code;
		public ShopBuyData data;
	}

	public class ShopBuyData
	{
		public Goods goods;
	}

	/// <summary>
	/// The request form of SHOP_RECHARGE, sent as JSON.
	/// </summary>
	public class ReChargeParameter
	{
		public CoffeeBean coffee_bean;
		public string request_date;
	}

	public class CoffeeBean
	{
		public History history;
		public int re_charge_count;
		public int coffee_bean_count;
	}

	public class History
	{
		public List<Charge> charge;
		public List<Use> use;
	}

	public class Charge
	{
		public int type;
		public int count;
		public string date;
	}

	public class Use
	{
	}

	public class ProductDetail
	{
		public List<ProductInfo> Product;
	}

	public class ProductInfo
	{
		public string price;
	}

	public class AdvertisingSetData
	{
		public bool is_success;
	}

	public class ResponseAdvertisingSetData
	{
		public string url;
		public Code code;
		public AdvertisingSetData data;
	}

	#endregion

	#region Coupon

	/// <summary>
	/// The request form of COUPON_USE_C.
	/// </summary>
	public class RequestCouponUseC
	{
		public int uuid;
		public string serial_no;
		public string personal_id;
		public string personal_ip;
	}

	public class ResponseCouponGet
	{
		public Code code;
	}

	public class ResponseCoupon
	{
		public Code code;
		public CouponData data;
	}

	public class CouponData
	{
		public GoodsChange goods_change;
	}

	public class GoodsChange
	{
		public Goods before;
		public Goods after;
	}

	#endregion

	#region Shared state

	/// <summary>
	/// The signed-in account and the const tables, kept for the whole run.
	/// </summary>
	public static class GameNetworkData
	{
		public static LoginData loginData;
		public static ConstData constData;
	}

	/// <summary>
	/// The last payload of each kind of reply, handed from a callback to the code that reads it.
	/// </summary>
	public static class RequestResult
	{
		public static Goods goods;
		public static GuestIDData guestID;
		public static ChangeAuth changeNickname;
		public static ChangeAuth changeNation;
		public static ChangeAuth changeUserID;
		public static CouponData couponData;
		public static AdvertisingSetData advertisingSet;
		public static List<RecorderData> recorder;
		public static ProductDetail productDetail;
	}

	#endregion
}
