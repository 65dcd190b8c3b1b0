// Stand-in for OneSignal (the push-notification SDK): it keeps whether this device is subscribed
// and prints each change.
using UnityEngine;

public static class OneSignal
{
	public static bool Subscribed { get; private set; } = true;

	public static void SetSubscription(bool enable)
	{
		Subscribed = enable;
		Debug.Log("OneSignal: subscription " + (enable ? "on" : "off"));
	}
}
