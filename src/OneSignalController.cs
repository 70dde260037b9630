using UnityEngine;

/// <summary>
/// The game's access to OneSignal push notifications: registers when it is switched on, keeps the
/// player id OneSignal gives the device, and sets the tags that target notifications.
/// </summary>
public class OneSignalController : Singleton<OneSignalController>
{
	/// <summary>OneSignal's id of this device; empty until OneSignal has given one.</summary>
	[HideInInspector]
	public string Userid = string.Empty;

	void Start()
	{
		if (Constants.isOneSignalEnable)
		{
			OneSignal.StartInit(KeyManager.Instance.GetPlugInKey("OneSignal", "AppId", string.Empty)).EndInit();
			OneSignal.IdsAvailable((playerId, pushToken) =>
			{
				Userid = playerId;
			});
		}
	}

	public void SetTag(string key, string value)
	{
		if (Constants.isOneSignalEnable)
		{
			OneSignal.SendTag(key, value);
		}
	}
}
