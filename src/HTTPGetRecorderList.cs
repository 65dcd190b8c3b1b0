/*
 * Sends a single cch_index value and forwards the resulting Request to m_CallBack on both success
 * and HTTP error.
 */
using System;
using System.Collections;
using UnityHTTP;

public class HTTPGetRecorderList : HTTPProtocolBase
{
	public int	cchIndex;
	
	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		// The int is turned into decimal text before encoding; for example, 12 becomes "12".
		protocol.Add("cch_index",				Network.Encrypt.Encode(cchIndex.ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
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
