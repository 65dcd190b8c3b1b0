/*
 * Sends the login parameters (user id, device id, device type and platform), each encoded with the
 * hyphen-stripped publisher key. It logs their plain values and passes the Request to m_CallBack
 * on success or HTTP error.
 */
using System;
using System.Collections;
using UnityHTTP;
using Newtonsoft.Json;
using Ionic.Zlib;

public class HTTPLogin : HTTPProtocolBase
{
	public string				userID;
	public string				deviceID;
	public Network.DEVICE_TYPE	deviceType;
	public Network.PLATFORM		platform;

	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		protocol.Add("user_id",			Network.Encrypt.Encode(userID, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		// Both enums are cast to int and sent as decimal text, so a value of 2 becomes "2".
		protocol.Add("device_type",		Network.Encrypt.Encode(((int)deviceType).ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		protocol.Add("platform",		Network.Encrypt.Encode(((int)platform).ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		protocol.Add("device_id",		Network.Encrypt.Encode(deviceID, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
		// These logs print the plain values, not the encoded ones, after the table has been built.
		GLS.Inst.DebugLog("user_id = " + userID);
		GLS.Inst.DebugLog("deviceType = " + deviceType);
		GLS.Inst.DebugLog("platform = " + platform);
		GLS.Inst.DebugLog("device_id = " + deviceID);
		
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
