using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's access to AppsFlyer: starts tracking when it is switched on, keeps the attribution
/// (organic or not, media source, campaign) that AppsFlyer reports for the install, and reports
/// the player's id and purchases.
/// </summary>
public class AppsFlyerManager : Singleton<AppsFlyerManager>
{
	/// <summary>"Organic", or "Non-organic" for an install that came from a campaign.</summary>
	[HideInInspector]
	public string af_status = "Organic";
	[HideInInspector]
	public string MediaSource = string.Empty;
	[HideInInspector]
	public string CampaignId = string.Empty;
	[HideInInspector]
	public string CampaignName = string.Empty;

	void Start()
	{
		if (Constants.isAppFlyerEnable)
		{
			AppsFlyer.setAppsFlyerKey(KeyManager.Instance.GetPlugInKey("AppsFlyer", "DevKey", string.Empty));
			AppsFlyer.trackAppLaunch();
		}
	}

	/// <summary>
	/// Called by the AppsFlyer plugin with the install's conversion data as JSON.
	/// </summary>
	public void didReceiveConversionData(string conversionData)
	{
		Dictionary<string, object> data = Facebook.MiniJSON.Json.Deserialize(conversionData) as Dictionary<string, object>;
		if (data == null)
		{
			return;
		}
		if (data.ContainsKey("af_status"))
		{
			af_status = data["af_status"].ToString();
		}
		if (data.ContainsKey("media_source"))
		{
			MediaSource = data["media_source"].ToString();
		}
		if (data.ContainsKey("campaign_id"))
		{
			CampaignId = data["campaign_id"].ToString();
		}
		if (data.ContainsKey("campaign"))
		{
			CampaignName = data["campaign"].ToString();
		}
	}

	public void SetCustomerId(string customerId)
	{
		if (Constants.isAppFlyerEnable)
		{
			AppsFlyer.setCustomerUserID(customerId);
		}
	}

	/// <summary>
	/// Reports a paid purchase with its USD price.
	/// </summary>
	public void TrackPurchaseEventEvent(SkuData skuData)
	{
		if (Constants.isAppFlyerEnable)
		{
			Dictionary<string, string> eventValues = new Dictionary<string, string>
			{
				{ "af_revenue", skuData.baseprice },
				{ "af_content_id", skuData.sku },
				{ "af_currency", "USD" },
				{ "af_quantity", "1" }
			};
			AppsFlyer.trackRichEvent("af_purchase", eventValues);
		}
	}
}
