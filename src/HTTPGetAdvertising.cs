/*
 * Sends an oid string and an integer show result, both encoded, and passes the Request to
 * m_CallBack whether it succeeds or fails.
 */
using System;
using System.Collections;
using UnityHTTP;

public class HTTPGetAdvertising : HTTPProtocolBase
{
	public string	oid;
	public int		show_result;
	
	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		protocol.Add("oid",				Network.Encrypt.Encode(oid, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		// The integer is sent as decimal text, so a show_result of 1 is encoded as "1".
		protocol.Add("show_result",		Network.Encrypt.Encode(show_result.ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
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
