/*
 * Sends four fields of a RequestCouponUseC: uuid, serial number, personal id and personal IP. Each
 * is encoded separately with the same key, and the Request goes to m_CallBack on success or HTTP
 * error.
 */
using System;
using System.Collections;
using UnityHTTP;
using Network.Common;

public class HTTPCouponUseC : HTTPProtocolBase
{
	public RequestCouponUseC coupon;

	public Action<Request> m_CallBack;

	#region User Event_Send

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable protocol = new Hashtable();
		
		// Only uuid is converted with ToString before encoding; the other three fields are passed
		// as they are.
		protocol.Add("uuid",			Network.Encrypt.Encode(coupon.uuid.ToString(), Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		protocol.Add("serial_no",		Network.Encrypt.Encode(coupon.serial_no, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		protocol.Add("personal_id",		Network.Encrypt.Encode(coupon.personal_id, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		protocol.Add("personal_ip",		Network.Encrypt.Encode(coupon.personal_ip, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		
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
