/*
 * Base component for posting one encrypted form to the game server. SendRequest first fetches a
 * probe address. Only if that succeeds does StartRequest build the subclass's form, pick a server
 * domain when none is set, send the form, and pass the outcome to ProcessResponse or
 * ProcessHTTPError. While it waits, Update adds up elapsed time; once that passes m_RequestTimeout
 * it reports a Delay error and removes the component.
 */
using UnityEngine;
using System.Collections;
using UnityHTTP;

public abstract class HTTPProtocolBase : MonoBehaviour
{
    public string m_URL;
    /// <summary>
    /// Zero or below turns the timeout off; a failed probe then reaches neither ProcessResponse nor
    /// ProcessHTTPError.
    /// </summary>
    public float m_RequestTimeout;

    protected Request m_Request;
    private float m_RequestDuration = 0.0f;
    private bool m_IsCheckingTimeout = false;
	const bool allowCarrierDataNetwork = false;
	const string pingAddress = "8.8.8.8"; // Google Public DNS server    
	const float waitingTime = 2.0f;
	Ping ping;
	float pingStartTime;

    protected abstract Hashtable MakeSendingPacket();
    protected abstract void ProcessResponse(Request request);
    protected abstract void ProcessHTTPError(Request request);

    void Start()
    {
        
    }
    
    private IEnumerator StartWWW()
	{
		WWW www = new WWW(Network.Define.DOMAIN_GOOGLE);
		yield return www;

		if (www.error == null)
		{
		   StartCoroutine(StartRequest());
		}
	}


    void Update()
    {
        if (m_RequestTimeout > 0.0f && m_IsCheckingTimeout)
        {
            CheckRequestTimeout();
        }
    }

    public void SendRequest()
    {
        m_RequestDuration = 0.0f;
        m_IsCheckingTimeout = true;

        // A request of its own until StartRequest replaces it, so a timeout during the probe
        // marks and reports this send, not an older one.
        m_Request = new Request("post", m_URL, null);

		StartCoroutine(StartWWW());
    }
    
    IEnumerator StartRequest()
    {
		// Restarting the timer here keeps the time spent on the probe out of the timeout.
		m_RequestDuration = 0.0f;
		m_IsCheckingTimeout = true;

        Hashtable data = MakeSendingPacket();

        if (!Network.Common.Variables.SetCookie(ref data))
        {
			// A failed SetCookie only waits one frame; the request is still built and sent with
			// the form as it stands.
			yield return 0;
        }

        if (GLS.Inst.ConfigData.Domain == string.Empty
            && GLS.Inst.ConfigData.Domain.Length == 0) {
            // The chosen domain is stored in the config, so later requests reuse it instead of
            // choosing again.
            if (Util.GetRand(0, 1) == 0)
            {
                GLS.Inst.ConfigData.Domain = Network.Define.DOMAIN_0;
            }
            else {
                GLS.Inst.ConfigData.Domain = Network.Define.DOMAIN_1;
            }
        }

        GLS.Inst.DebugLog("m_URL = " + GLS.Inst.ConfigData.Domain + m_URL);
		Network.Common.Variables.theRequest = new Request("post", GLS.Inst.ConfigData.Domain + m_URL, data);

        // Only the probe address is sent asynchronously; every other path is sent synchronously.
        if (m_URL == "http://www.google.com")
        {
            Network.Common.Variables.theRequest.synchronous = false;
        }
        else
        {
            Network.Common.Variables.theRequest.synchronous = true;
        }
		m_Request = Network.Common.Variables.theRequest;

        Network.Common.Variables.theRequest.Send((request) =>
        {
            m_IsCheckingTimeout = false;

            // An exception thrown inside ProcessResponse is caught here too, so a subclass can get
            // a response call and then an error call for the same request.
            try
            {
                if (!Network.Common.Variables.theRequest.isDone || string.IsNullOrEmpty(request.response.Text))
                {
 				    GLS.Inst.DebugLog("request.response.Text = " + request.response.Text);
                    GLS.Inst.DebugLog("ProcessHTTPError 1");

					request.state = RequestState.Error;
					ProcessHTTPError(request);
                }
                else
                {
                    ProcessResponse(request);
                    Network.Common.Variables.net_count = 0;
                }
            }
            catch
            {
				GLS.Inst.DebugLog("ProcessHTTPError 2");

				request.state = RequestState.Error;
				ProcessHTTPError(request);
            }
        });

        Destroy(this);
    }

    void CheckRequestTimeout()
    {
        m_RequestDuration += Time.deltaTime;

        // Example: with a 10 second timeout, the error fires on the first frame where the summed
        // frame times go past 10.
        if (m_RequestDuration > m_RequestTimeout)
        {
            m_IsCheckingTimeout = false;
            GameDataManager.instance.m_bNetworkConnect = false;

			m_Request.state = RequestState.Delay;
			ProcessHTTPError(m_Request);

            // DestroyImmediate removes the component at once, so Update stops checking in this
            // same frame.
            DestroyImmediate(this);
        }
    }
}
