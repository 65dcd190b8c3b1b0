using System;
using UnityHTTP;

/// <summary>
/// The server requests the game makes through GLS.Inst.NetworkMgr. ServerUrl is the path of the
/// next request; each call builds the request and reports to its callback with the finished
/// Request (state Error or Delay on failure).
/// </summary>
public interface INetworkManager
{
	string ServerUrl { get; set; }

	void isConnect(Action<Request> callBack);
	void Login(string userID, string deviceID, Network.DEVICE_TYPE deviceType, Network.PLATFORM platform, Action<Request> callBack);
	void GuestID(Action<Request> callBack);
	void ChangeNickname(string nickName, Action<Request> callBack);
	void ChangeNation(Network.Common.Nation nation, Action<Request> callBack);
	void Goods(Action<Request> callBack);
	void MyStage(Action<Request> callBack);

	void DataNation(Network.LOAD_DATA key, Action<Request> callBack);
	void DataDeck(Network.LOAD_DATA key, Action<Request> callBack);
	void DataShop(Network.LOAD_DATA key, Action<Request> callBack);
	void DataChapter(Network.LOAD_DATA key, Action<Request> callBack);
	void DataStage(Network.LOAD_DATA key, Action<Request> callBack);

	void Recorder(Network.Common.RequestRecorder recorder, Action<Request> callBack);
	void GetRecorderList(int cchIndex, Action<Request> callBack);
	void ShopBuy(Network.Common.CShop shop, Action<Request> callBack);
	void ReCharge(int isMeta, Network.Common.ReChargeParameter reChargeParameter, Action<Request> callBack);
	void SetAdvertising(int coffeeBean, Action<Request> callBack);
	void CouponUseC(Network.Common.RequestCouponUseC coupon, Action<Request> callBack);
	void CouponGet(string serialNo, Action<Request> callBack);
}
