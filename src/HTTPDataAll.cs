/*
 * Requests one data set chosen by a LOAD_DATA value and forwards the Request to m_CallBack on
 * success or HTTP error.
 */
using System;
using System.Collections;
using UnityHTTP;

public class HTTPDataAll : HTTPProtocolBase
{
	public Network.LOAD_DATA key;

	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		// The enum goes out as its numeric value in text, so a member equal to 3 is encoded as the
		// string "3".
		protocol.Add("key",				Network.Encrypt.Encode(((int)key).ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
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
