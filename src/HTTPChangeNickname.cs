/*
 * Sends a new nickname to the server, logs the plain value, and passes the Request to m_CallBack
 * whether it succeeds or fails.
 */
using System;
using System.Collections;
using UnityHTTP;

public class HTTPChangeNickname : HTTPProtocolBase
{
	public string nickName;

	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		protocol.Add("nick_name",	Network.Encrypt.Encode(nickName, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
		// Logs the unencoded nickname, not the encoded form added above.
		GLS.Inst.DebugLog("nickName = " + nickName);
		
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
