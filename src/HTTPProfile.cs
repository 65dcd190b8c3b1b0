/*
 * Sends an integer uuid under the key target_uuid and forwards the Request to m_CallBack on
 * success or HTTP error.
 */
using System;
using System.Collections;
using UnityHTTP;

public class HTTPProfile : HTTPProtocolBase
{
	public int	uuid;

	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		// The field is named uuid but the parameter key is target_uuid; the server sees only the
		// latter.
		protocol.Add("target_uuid",		Network.Encrypt.Encode(uuid.ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));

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
