/*
 * Posts a recharge request. Json.NET serializes the parameter object to JSON, and the meta flag is
 * sent as a decimal string; both are encrypted with the publisher key minus its hyphens.
 */
using UnityEngine;
using System.Collections;
using UnityHTTP;

public class HTTPReCharge : HTTPProtocolBase
{
	public int isMeta;
	public Network.Common.ReChargeParameter reChargeParameter;
	public System.Action<Request> m_CallBack;

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable data = new Hashtable();

		string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(reChargeParameter);

        data.Add("is_meta", Network.Encrypt.Encode(isMeta.ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
        data.Add("meta_data", Network.Encrypt.Encode(jsonString, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));

		GLS.Inst.DebugLog("isMeta = " + isMeta);
		GLS.Inst.DebugLog("jsonString = " + jsonString);

		return data;
	}

	/// <summary>
	/// Success and error both reach m_CallBack, so the request's state is what tells them apart.
	/// </summary>
	protected override void ProcessResponse(Request request)
	{
		m_CallBack(request);
	}

	protected override void ProcessHTTPError(Request request)
	{
		m_CallBack(request);
	}
}
