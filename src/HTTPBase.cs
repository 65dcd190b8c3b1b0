/*
 * Protocol component with no request parameters: it sends an empty table and hands the finished
 * Request to m_CallBack on both success and HTTP error.
 */
using System;
using System.Collections;
using UnityHTTP;
using Ionic.Zlib;

public class HTTPBase : HTTPProtocolBase
{
	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		return new Hashtable();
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
