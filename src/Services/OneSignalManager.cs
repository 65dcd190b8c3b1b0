using UnityEngine;

/// <summary>
/// Push notifications; the subscription follows the stored notification setting.
/// </summary>
public class OneSignalManager : MonoBehaviour
{
	void Start()
	{
		SetSubscription(GLS.Inst.ConfigData.NOTIFICATIONOn);
	}

	public void SetSubscription(bool enable)
	{
		OneSignal.SetSubscription(enable);
	}
}
