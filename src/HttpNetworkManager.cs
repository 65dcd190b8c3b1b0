/*
 * Builds and sends each client request by adding a protocol component to a shared GameObject,
 * filling its public fields and calling SendRequest. Start must run first, because it creates that
 * GameObject and sets the default URL and timeouts, and every request method depends on it.
 * Callers pass an Action<Request> that components such as HTTPLogin and HTTPDataAll invoke on both
 * response and HTTP error, so the same callback must tell success from failure. Two timeouts are
 * kept: a long one adjustable through RequestTimeout and a short one that cannot be changed from
 * outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityHTTP;

public class HttpNetworkManager : MonoBehaviour, INetworkManager
{
	/// <summary>
	/// Base address copied into every protocol; it stays empty until ServerUrl is set after Start.
	/// </summary>
	private string		HTTP_URL				= default(string);
	/// <summary>
	/// Long timeout used by OpenCards, DataAll, DataAchievement and Profile; RequestTimeout changes
	/// it.
	/// </summary>
	private float		HTTP_REQ_TIMEOUT		= default(float);	
	/// <summary>
	/// Short timeout for most calls; no property exposes it, so only Start sets it.
	/// </summary>
	private float		HTTP_REQ_SHORTTIMEOUT	= default(float);
	/// <summary>
	/// Holder for every protocol component this manager adds; null until Start runs.
	/// </summary>
	private GameObject	m_ProtocolObj			= default(GameObject);

	#region INetwork Property

	public string ServerUrl
	{
		// Start overwrites this with an empty string, so set it only after Start has run.
		set { HTTP_URL = value; }
		get { return HTTP_URL; }
	}
	
	public float RequestTimeout
	{
		// Affects only the calls that read HTTP_REQ_TIMEOUT; isConnect and the short-timeout calls
		// ignore it.
		set { HTTP_REQ_TIMEOUT = value; }
		get { return HTTP_REQ_TIMEOUT; }
	}

	#endregion

	private void Start ()
	{
		// Each request adds a new component here, so concurrent requests of the same type keep
		// their fields apart instead of sharing one instance.
		m_ProtocolObj = new GameObject("Protocols");
		// Parented to this object's parent, which makes the holder a sibling of the manager rather
		// than a child.
		m_ProtocolObj.transform.parent = transform.parent;
		
		// These reset any values given through ServerUrl or RequestTimeout before Start ran.
		HTTP_URL				= string.Empty;
		HTTP_REQ_TIMEOUT		= 20.0f;
		HTTP_REQ_SHORTTIMEOUT	= 5.0f;
	}
	
	private void Update ()
	{
	}
	
	/* 초기접속 시 상태를 체크한다. */
	public void isConnect(Action<Request> callBack)
	{
		// Uses HTTPGoogle and a fixed 5-second timeout, independent of both stored timeout fields
		// and of RequestTimeout.
		HTTPGoogle protocol = m_ProtocolObj.AddComponent<HTTPGoogle>();
		protocol.m_URL					= HTTP_URL;
		protocol.m_RequestTimeout			= 5.0f;
		protocol.m_CallBack				= callBack;
		protocol.SendRequest();
	}

	/* 로그인 */
	public void Login(string userID, string deviceID, Network.DEVICE_TYPE deviceType, Network.PLATFORM platform, Action<Request> callBack)
	{
		// Fields and callback are assigned before SendRequest, the order every method here
		// follows.
		HTTPLogin protocol = m_ProtocolObj.AddComponent<HTTPLogin>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.userID				= userID;
		protocol.deviceID				= deviceID;
		protocol.deviceType			= deviceType;
		protocol.platform				= platform;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 게스트 아이디 발급 */
	public void GuestID(Action<Request> callBack)
	{
		// Uses HTTPBase, so no parameters are sent; apart from the timeout, this request is built
		// the same way as in Goods, MyStage and OpenCards.
		HTTPBase protocol = m_ProtocolObj.AddComponent<HTTPBase>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 유저 아이디 변경 */
	public void ChangeUserID(string userID, Action<Request> callBack)
	{
		// The new id is encoded inside HTTPChangeUserID, not here.
		HTTPChangeUserID protocol = m_ProtocolObj.AddComponent<HTTPChangeUserID>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.userID				= userID;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 닉네임 변경 */
	public void ChangeNickname(string nickName, Action<Request> callBack)
	{
		HTTPChangeNickname protocol = m_ProtocolObj.AddComponent<HTTPChangeNickname>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.nickName				= nickName;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 국가 변경 */
	public void ChangeNation(Network.Common.Nation nation, Action<Request> callBack)
	{
		// Passes the whole Nation; only its index is sent.
		HTTPChangeNation protocol = m_ProtocolObj.AddComponent<HTTPChangeNation>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.nation				= nation;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 보유한 아이템 리스트 요청 */
	public void Goods(Action<Request> callBack)
	{
		// Same empty HTTPBase request as GuestID, with the short timeout.
		HTTPBase protocol = m_ProtocolObj.AddComponent<HTTPBase>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 사전 정보의 스테이쥬 요청 */
	public void MyStage(Action<Request> callBack)
	{
		HTTPBase protocol = m_ProtocolObj.AddComponent<HTTPBase>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 카드 오픈 정보 요청 */
	public void OpenCards(Action<Request> callBack)
	{
		// The only HTTPBase request given the long timeout.
		HTTPBase protocol = m_ProtocolObj.AddComponent<HTTPBase>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_TIMEOUT;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 데이터 전체 다운로드 */
	public void DataAll(Network.LOAD_DATA key,  Action<Request> callBack)
	{
		// The key alone selects which data set is asked for; DataAll and DataAchievement build the
		// same request with the long timeout.
		HTTPDataAll protocol = m_ProtocolObj.AddComponent<HTTPDataAll>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_TIMEOUT;
		protocol.key					= key;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 업적 데이터 다운로드 */
	public void DataAchievement(Network.LOAD_DATA key,  Action<Request> callBack)
	{
		HTTPDataAll protocol = m_ProtocolObj.AddComponent<HTTPDataAll>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_TIMEOUT;
		protocol.key					= key;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 챕터 데이터 다운로드 */
	public void DataChapter(Network.LOAD_DATA key,  Action<Request> callBack)
	{
		HTTPDataAll protocol = m_ProtocolObj.AddComponent<HTTPDataAll>();
		protocol.m_URL				= HTTP_URL;
		// Unlike DataAll and DataAchievement, this method and the remaining Data methods use the
		// short timeout.
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.key					= key;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 덱 데이터 다운로드 */
	public void DataDeck(Network.LOAD_DATA key,  Action<Request> callBack)
	{
		HTTPDataAll protocol = m_ProtocolObj.AddComponent<HTTPDataAll>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.key					= key;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 국가 데이터 다운로드 */
	public void DataNation(Network.LOAD_DATA key,  Action<Request> callBack)
	{
		HTTPDataAll protocol = m_ProtocolObj.AddComponent<HTTPDataAll>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.key					= key;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 상점 데이터 다운로드 */
	public void DataShop(Network.LOAD_DATA key,  Action<Request> callBack)
	{
		HTTPDataAll protocol = m_ProtocolObj.AddComponent<HTTPDataAll>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.key					= key;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 스테이지 데이터 다운로드 */
	public void DataStage(Network.LOAD_DATA key,  Action<Request> callBack)
	{
		HTTPDataAll protocol = m_ProtocolObj.AddComponent<HTTPDataAll>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.key					= key;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 랭킹 정보 요청 */
	public void Ranking(string cchIndex, string cstIndex,  Action<Request> callBack)
	{
		// Both indices are passed as strings to HTTPRanking.
		HTTPRanking protocol = m_ProtocolObj.AddComponent<HTTPRanking>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.cchIndex				= cchIndex;
		protocol.cstIndex				= cstIndex;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 프로필 정보 요청 */
	public void Profile(int uuid, Action<Request> callBack)
	{
		HTTPProfile protocol = m_ProtocolObj.AddComponent<HTTPProfile>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_TIMEOUT;
		protocol.uuid					= uuid;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 커피콩 사용 기록 요청 */
	public void Recorder(Network.Common.RequestRecorder recorder, Action<Request> callBack)
	{
		HTTPRecorder protocol = m_ProtocolObj.AddComponent<HTTPRecorder>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		
		// HTTPRecorder.recorder holds a list, so the single entry is wrapped in a new one-element
		// list on each call.
		List<Network.Common.RequestRecorder> list = new List<Network.Common.RequestRecorder>();
		list.Add(recorder);
		protocol.recorder				= list;
		
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 커피콩 샵 구매 */
	public void ShopBuy(Network.Common.CShop shop, Action<Request> callBack)
	{
		HTTPShopBuy protocol = m_ProtocolObj.AddComponent<HTTPShopBuy>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.shop					= shop;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 커피콩 IAP 요청 */
	public void ShopIap(string order_id, string auth_key, int cs_index, Action<Request> callBack)
	{
		// Order id, auth key and shop index are copied onto the component one by one.
		HTTPShopIap protocol = m_ProtocolObj.AddComponent<HTTPShopIap>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.order_id				= order_id;
		protocol.auth_key				= auth_key;
		protocol.cs_index				= cs_index;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	 /* 커피콩 Cash 충전 */
	public void ReCharge(int isMeta, Network.Common.ReChargeParameter reChargeParameter, Action<Request> callBack)
	{
		HTTPReCharge protocol = m_ProtocolObj.AddComponent<HTTPReCharge>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		// isMeta is an int, passed unchanged alongside the recharge parameters.
		protocol.isMeta				= isMeta;
		protocol.reChargeParameter	= reChargeParameter;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}
	
	/* 쿠폰 사용 요청 : 사용 가능 */
	public void CouponUseC(Network.Common.RequestCouponUseC coupon, Action<Request> callBack)
	{
		// HTTPCouponUseC sends the RequestCouponUseC as four separately encoded fields.
		HTTPCouponUseC protocol = m_ProtocolObj.AddComponent<HTTPCouponUseC>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.coupon				= coupon;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 쿠폰 사용 요청 : 선물함 */
	public void CouponGet(string serialNo, Action<Request> callBack)
	{
		// Only the serial number is sent here, compared with the four fields sent by CouponUseC.
		HTTPCouponGet protocol = m_ProtocolObj.AddComponent<HTTPCouponGet>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.serialNo				= serialNo;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}
	
	/* 커피콩 사용 기록 요청 */
	public void GetRecorderList(int cchIndex, Action<Request> callBack)
	{
		// Sends only an integer cch index, whereas Recorder sends a one-item list of records.
		HTTPGetRecorderList protocol = m_ProtocolObj.AddComponent<HTTPGetRecorderList>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.cchIndex				= cchIndex;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 광고 정보 요청 : 럽미 */
	public void SetAdvertising(int coffeeBean, Action<Request> callBack)
	{
		// coffeeBean is passed as an int to HTTPSetAdvertising.
		HTTPSetAdvertising protocol = m_ProtocolObj.AddComponent<HTTPSetAdvertising>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.coffeeBean			= coffeeBean;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}

	/* 광고 정보 요청 : 럽마스 */
	public void GetAdvertising(string oid, int show_result, Action<Request> callBack)
	{
		// Uses HTTPGetAdvertising, which encodes oid and show_result, unlike the
		// HTTPSetAdvertising used by SetAdvertising.
		HTTPGetAdvertising protocol = m_ProtocolObj.AddComponent<HTTPGetAdvertising>();
		protocol.m_URL				= HTTP_URL;
		protocol.m_RequestTimeout		= HTTP_REQ_SHORTTIMEOUT;
		protocol.oid					= oid;
		protocol.show_result			= show_result;
		protocol.m_CallBack			= callBack;
		protocol.SendRequest();
	}
}
