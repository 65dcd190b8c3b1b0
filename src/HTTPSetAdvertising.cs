/*
 * Posts the coffee bean count as a decimal string, encrypted with the publisher key minus its
 * hyphens, and passes every outcome to m_CallBack.
 */
using UnityEngine;
using System.Collections;
using UnityHTTP;

public class HTTPSetAdvertising : HTTPProtocolBase
{
    public int coffeeBean;
	/// <summary>
	/// Both paths call this without a null check.
	/// </summary>
	public System.Action<Request> m_CallBack;

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable data = new Hashtable();
		data.Add("coffee_bean_only", Network.Encrypt.Encode(coffeeBean.ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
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
