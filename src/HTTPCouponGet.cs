/*
 * Sends one coupon serial number to the server and passes the resulting Request to m_CallBack on
 * success or HTTP error.
 */
using System;
using System.Collections;
using UnityHTTP;

public class HTTPCouponGet : HTTPProtocolBase
{
	public string serialNo;
	
	/// <summary>
	/// Both handlers invoke this, so it receives successful and failed requests alike.
	/// </summary>
	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		protocol.Add("serial_no",		Network.Encrypt.Encode(serialNo, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
		return protocol;
	}

	#endregion

	#region User Event_Callback

	protected override void ProcessResponse(Request request)
	{
		m_CallBack(request);
	}

	#endregion
	
	#region User Event_Error

	protected override void ProcessHTTPError(Request request)
	{
		m_CallBack(request);
	}

	#endregion
}
