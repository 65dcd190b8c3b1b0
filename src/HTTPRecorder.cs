/*
 * Posts the recorder list as one encrypted JSON field and passes every outcome to m_CallBack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityHTTP;

public class HTTPRecorder : HTTPProtocolBase
{
	public List<Network.Common.RequestRecorder> recorder;
    public System.Action<Request> m_CallBack;

	protected override Hashtable MakeSendingPacket()
	{
		Hashtable data = new Hashtable();

		// Json.NET turns a null list into the text null and an empty list into [], so a field is
		// sent in both cases.
		string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(recorder);

		GLS.Inst.DebugLog("jsonString = " + jsonString);

		data.Add("meta_data", Network.Encrypt.Encode(jsonString, Network.Define.PUBLISHER_PRIVATE_KEY.Replace("-", string.Empty)));

		return data;
	}

    protected override void ProcessResponse(Request request)
    {
		m_CallBack(request);
    }

    protected override void ProcessHTTPError(Request request)
    {
		m_CallBack(request);
    }
}
