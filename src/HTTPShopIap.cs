/*
 * Posts a purchase receipt made of the order id, the auth key and the shop index, each encrypted
 * with the publisher key minus its hyphens, and passes every outcome to m_CallBack.
 */
using UnityEngine;
using System.Collections;
using UnityHTTP;

public class HTTPShopIap : HTTPProtocolBase
{
    public string order_id;
    public string auth_key;
    public int cs_index;
	public System.Action<Request> m_CallBack;

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable data = new Hashtable();

		data.Add("order_id",    Network.Encrypt.Encode(order_id, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		data.Add("auth_key",    Network.Encrypt.Encode(auth_key, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		// The cs_index field is sent under the form key csh_index, so the name the server receives
		// differs from the field name.
		data.Add("csh_index",   Network.Encrypt.Encode(cs_index.ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));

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
