/*
 * Sends a replacement user id, encoded with the hyphen-stripped publisher key, and hands the
 * Request to m_CallBack on both success and HTTP error.
 */
using System;
using System.Collections;
using UnityHTTP;

public class HTTPChangeUserID : HTTPProtocolBase
{
	public string userID;

	/// <summary>
	/// Both handlers call this without a null check, so a missing callback throws whichever way the
	/// request ends.
	/// </summary>
	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		protocol.Add("user_id",	Network.Encrypt.Encode(userID, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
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
