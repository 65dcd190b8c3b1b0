/*
 * Sends the chosen nation's index to the server and forwards the result to m_CallBack on success
 * or HTTP error.
 */
using System;
using System.Collections;
using UnityHTTP;
using Network.Common;

public class HTTPChangeNation : HTTPProtocolBase
{
	public Nation nation;

	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		// Encoded with the publisher key after all its hyphens are removed, the same way as every
		// other protocol field.
		protocol.Add("cna_index",	Network.Encrypt.Encode(nation.index, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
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
