/*
 * Posts the chosen shop entry's index, encrypted, under cs_index and passes every outcome to
 * m_CallBack.
 */
using UnityEngine;
using System.Collections;
using UnityHTTP;

public class HTTPShopBuy : HTTPProtocolBase
{
    public Network.Common.CShop shop;
	public System.Action<Request> m_CallBack;

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable data = new Hashtable();
		data.Add("cs_index", Network.Encrypt.Encode(shop.index, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		// Logs through Unity's Debug.Log directly, not the shared DebugLog helper the other
		// requests use.
		Debug.Log("cs_index = " + shop.index);
		return data;
	}

    protected override void ProcessResponse(Request request)
    {
		m_CallBack(request);
    }

    protected override void ProcessHTTPError(Request request)
    {
		m_CallBack(request);
    }
}
