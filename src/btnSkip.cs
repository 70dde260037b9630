/*
 * Keeps a skip button placed for the current orientation: the spawner sets a portrait and a
 * landscape position, and while enabled the button moves to the landscape one on LandscapeLeft and
 * to the portrait one otherwise.
 */
using UnityEngine;

public class btnSkip : MonoBehaviour {
	 public static btnSkip instance; 	

	[HideInInspector]
	public Vector3 PortraitSkipBtnPosition = Vector3.zero;
	[HideInInspector]
	public Vector3 LandScapeSkipBtnPosition = Vector3.zero;

	void OnEnable() {
		OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
	}

	void Awake() 
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}


	public void HandleOnOrientationChanged(ScreenOrientation obj) {
		if (obj == ScreenOrientation.LandscapeLeft) {
			transform.GetComponent<RectTransform> ().anchoredPosition3D = LandScapeSkipBtnPosition;
		} else {
			transform.GetComponent<RectTransform> ().anchoredPosition3D = PortraitSkipBtnPosition;
		}
	}

	void OnDisable() {
		OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
	}

}
