using System;
using System.Collections.Generic;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using UnityEngine;

/// <summary>
/// The game's access to Firebase Analytics (analytics) and Remote Config (remoteConfig). The
/// remote values start at the game's defaults and take the fetched values when Firebase is
/// switched on and the fetch succeeds.
/// </summary>
public class FirebaseController : MonoBehaviour
{
	public static Analytics analytics = new Analytics();
	public static RemoteConfig remoteConfig = new RemoteConfig();

	void Start()
	{
		if (Constants.isFirebaseEnable)
		{
			remoteConfig.Fetch();
		}
	}

	/// <summary>
	/// Analytics events of the spin and rescue screens; sent only when Firebase is switched on.
	/// </summary>
	public class Analytics
	{
		public void LogScreenName(string screenName)
		{
			if (Constants.isFirebaseEnable)
			{
				FirebaseAnalytics.LogEvent("screen_view", "screen_name", screenName);
			}
		}

		public void LogVirtualCurrencySpent(VirtualCurrency currency, VirtualItem item, int amount)
		{
			if (Constants.isFirebaseEnable)
			{
				FirebaseAnalytics.LogEvent("spend_virtual_currency",
					new Parameter("virtual_currency_name", currency.ToString()),
					new Parameter("item_name", item.ToString()),
					new Parameter("value", (long)amount));
			}
		}

		public void SetUserProperty(UserProperty property, string value)
		{
			if (Constants.isFirebaseEnable)
			{
				FirebaseAnalytics.SetUserProperty(property.ToString(), value);
			}
		}
	}

	/// <summary>
	/// Remote values: spin_timer, the hours between free spins, and spin_purchase_coin, the coins a
	/// paid spin costs.
	/// </summary>
	public class RemoteConfig
	{
		public int spin_timer = 24;
		public int spin_purchase_coin = 10;

		public void Fetch()
		{
			FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>
			{
				{ "spin_timer", spin_timer },
				{ "spin_purchase_coin", spin_purchase_coin }
			});
			FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(task =>
			{
				if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
				{
					FirebaseRemoteConfig.ActivateFetched();
					spin_timer = (int)FirebaseRemoteConfig.GetValue("spin_timer").LongValue;
					spin_purchase_coin = (int)FirebaseRemoteConfig.GetValue("spin_purchase_coin").LongValue;
				}
				else
				{
					Debug.Log("Firebase: remote config not fetched");
				}
			});
		}
	}
}
