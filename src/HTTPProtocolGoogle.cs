/*
 * Follows the same request and timeout flow as the server base, minus the probe and the domain
 * choice: m_URL is posted as a full address, always asynchronously. A finished request with a
 * non-empty body goes to ProcessResponse. Anything else, or any exception, goes to
 * ProcessHTTPError with state Error. A timeout reports state Delay and leaves the shared
 * network-connect flag untouched.
 */
using UnityEngine;
using System.Collections;
using UnityHTTP;

public abstract class HTTPProtocolGoogle : MonoBehaviour
{
    public string m_URL;
    public float m_RequestTimeout;

    protected Request m_Request;
    private float m_RequestDuration = 0.0f;
    private bool m_IsCheckingTimeout = false;

    protected abstract Hashtable MakeSendingPacket();
    protected abstract void ProcessResponse(Request request);
    protected abstract void ProcessHTTPError(Request request);


    void Start()
    {
        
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
        StartCoroutine(StartRequest());
    }

    IEnumerator StartRequest()
    {
        m_RequestDuration = 0.0f;
        m_IsCheckingTimeout = true;

        Hashtable data = MakeSendingPacket();

        if (!Network.Common.Variables.SetCookie(ref data))
        {
            // A failed SetCookie only delays sending by one frame.
            yield return 0;
        }

        GLS.Inst.DebugLog("m_URL = " + m_URL);

        Network.Common.Variables.theRequest = new Request("post", m_URL, data);
        Network.Common.Variables.theRequest.synchronous = false;
		m_Request = Network.Common.Variables.theRequest;

        Network.Common.Variables.theRequest.Send((request) =>
        {
            m_IsCheckingTimeout = false;

            try
            {
                // Unlike the server base, a success here leaves the shared net_count as it is.
                if (request.isDone && !string.IsNullOrEmpty(request.response.Text))
                {
                    GLS.Inst.DebugLog("ProcessResponse = " + request.response.Text);
                    ProcessResponse(request);
                }
                else
                {
                    GLS.Inst.DebugLog("ProcessHTTPError 1");
					request.state = RequestState.Error;
					ProcessHTTPError(request);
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

        if (m_RequestDuration > m_RequestTimeout)
        {
            // Clearing the flag before the deferred Destroy keeps Update from reporting the
            // timeout again if it runs once more.
            m_IsCheckingTimeout = false;

			m_Request.state = RequestState.Delay;
			ProcessHTTPError(m_Request);

            Destroy(this);
        }
    }
}
