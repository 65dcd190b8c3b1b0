/*
 * Posts the two ranking indexes, each encrypted with the publisher key with its hyphens removed,
 * and hands both outcomes to m_CallBack.
 */
using UnityEngine;
using System.Collections;
using UnityHTTP;

public class HTTPRanking : HTTPProtocolBase
{
	public string cchIndex;
	public string cstIndex;
	public System.Action<Request> m_CallBack;

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable data = new Hashtable();
		data.Add("cch_index", Network.Encrypt.Encode(cchIndex, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));
		data.Add("cst_index", Network.Encrypt.Encode(cstIndex, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));

		GLS.Inst.DebugLog("cchIndex = " + cchIndex);
		GLS.Inst.DebugLog("cstIndex = " + cstIndex);

		return data;
	}

	/// <summary>
	/// Successes and failures both arrive here; failures carry the state Error or Delay set by the
	/// base class. m_CallBack is called without a null check, so it must be assigned before
	/// sending.
	/// </summary>
	protected override void ProcessResponse(Request request)
	{
		m_CallBack(request);
	}

	protected override void ProcessHTTPError(Request request)
	{
		m_CallBack(request);
	}
}
