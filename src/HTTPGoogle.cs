/*
 * Derives from HTTPProtocolGoogle rather than HTTPProtocolBase. It sends an empty parameter table
 * and passes the Request to m_CallBack on both response and error.
 */
using System;
using System.Collections;
using UnityHTTP;
using Newtonsoft.Json;
using Ionic.Zlib;

public class HTTPGoogle : HTTPProtocolGoogle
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
