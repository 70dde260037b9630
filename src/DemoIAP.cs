/*
 * Requests a connection from the in-app purchase client at start. When the service reports back,
 * it logs the product count and each product's ids and localized price, or else the failure
 * message.
 */
using UnityEngine;

public class DemoIAP : MonoBehaviour { 

	void Start () {
		// Start runs after OnEnable, so the handler is already attached when the connection is
		// requested.
		UM_InAppPurchaseManager.Client.Connect();
	}

	void OnEnable() {
		UM_InAppPurchaseManager.Client.OnServiceConnected += UM_InAppPurchaseManager_Client_OnServiceConnected; 
	}

	void UM_InAppPurchaseManager_Client_OnServiceConnected (UM_BillingConnectionResult obj) {
		if (obj.isSuccess) {
             Debug.Log("FB IAP Count: " + UM_InAppPurchaseManager.InAppProducts.Count);
            foreach (UM_InAppProduct p in UM_InAppPurchaseManager.InAppProducts) {
                Debug.Log("FB IAP Id: " + p.id + " : " + p.IOSId + " : ");
                Debug.Log("FB IAP LocalPrice: " + p.LocalizedPrice);
			}
		} else {
            Debug.Log("FB IAP FAILED: " + obj.message);
		}
	}

	void OnDisable() {
		UM_InAppPurchaseManager.Client.OnServiceConnected -= UM_InAppPurchaseManager_Client_OnServiceConnected;
	}

	void Update () {
	
	}
}
