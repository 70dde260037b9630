/*
 * Singleton exposing analytics calls for screens, events, transactions and purchased items. Every
 * method body here is empty, so calling any of them has no effect; EnableGoogleAnalytics only
 * tests Constants.isGoogleAnalyticsEnable.
 */
using UnityEngine;
using System.Security;
using LannoLin;

public class GoogleAnalyticsManager : Singleton<GoogleAnalyticsManager>
{

	public GoogleAnalyticsManager()
	{

	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	//Logging mechanics
	public void Init()
	{
	}

	private void EnableGoogleAnalytics()
	{
		if (Constants.isGoogleAnalyticsEnable)
		{
		}
	}

	public void GoogleAnalyticsLogScreens(string screenName)
	{
	}

	public void GoogleAnalyticsLogEvents(string EventCategory, string EventAction, string EventLable, int value = 0)
	{
	}

	public void GoogleAnalyticsLogTransaction(string transactionId, string affiliation, float revenue)
	{

	}

	public void GoogleAnalyticsLogItem(string transactionId, string productName, string productSkuLastName,
						string productCategory, float revenue)
	{
	}
}
