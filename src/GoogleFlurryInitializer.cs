/*
 * Starts a Flurry Analytics session once, in Start, and logs fixed event names for an
 * age-verification popup being opened, being completed, and being completed with an age above 13.
 */
using UnityEngine;
using Prime31;
using LannoLin;

public class GoogleFlurryInitializer : Singleton<GoogleFlurryInitializer> {

	//BE CAREFUL BEFORE CHANGING THIS CODE
	string RestrictedFlurryAPIKey = "YOUR_FLURRY_API_KEY";

	void Start()
	{
		// The key is read from KeyManager under the Flurry plug-in entry. The field's initial
		// value is passed as the fallback.
		RestrictedFlurryAPIKey = KeyManager.Instance.GetPlugInKey("Flurry", "Key", "YOUR_FLURRY_API_KEY");
		
		//Flurry session tracking.
		if(!Debug.isDebugBuild){
			// A session starts only in non-debug builds. The three event methods call logEvent
			// without checking the build type.
			FlurryAnalytics.startSession(RestrictedFlurryAPIKey, false);
		}		
	}

	//Flurry events firing methods
	public void LogFlurryEventForAgePopupOpen(){
		FlurryAnalytics.logEvent("Verify_Age_PopUp");
	}
	public void LogFlurryEventForAgeEntered(){
		FlurryAnalytics.logEvent("Verify_Age_PopUp_Completed");
	}
	public void LogFlurryEventForAgeEnteredAbove13(){
		FlurryAnalytics.logEvent("Verify_Age_PopUp_Completed_Y");
	}
}
