/*
 * Resizes this background's RectTransform and a list of other RectTransforms to suit the device
 * orientation. On enable it subscribes to OrientationDetector's change event and runs its handler
 * once for the current orientation. The handler waits 0.1 s with Invoke, and OnChangeOrientation
 * then reads the orientation from the singleton rather than from the event argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class Episode_BgSetter : MonoBehaviour {

	RectTransform currentRect;
	bool SetPosition;
	public List<RectTransform> Objects = new List<RectTransform>();
	void OnEnable () {
		currentRect = this.GetComponent<RectTransform> ();
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		OrientationDetector_OnOrientationChanged (Singleton<OrientationDetector>.Instance.currentOrientation);
	}
	private void OnChangeOrientation()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == UnityEngine.ScreenOrientation.LandscapeLeft)
		{
			foreach (var trans in Objects) 
			{
				trans.anchorMin = new UnityEngine.Vector2(0.5f,0.5f);
				trans.anchorMax = new UnityEngine.Vector2(0.5f,0.5f);
				trans.pivot = new UnityEngine.Vector2(0.5f,0.5f);
				// The size is a square scaled by the screen aspect ratio: at 1920x1080 the ratio
				// is about 1.778, times 1136 gives 2019.6, truncated to 2019, so each object
				// becomes 2019x2019.
				var aspecratio = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
				int val =(int) (aspecratio*1136f);
				trans.sizeDelta = new Vector2(val,val);
				trans.anchoredPosition3D = new Vector3 (0f, 0f, 0f);				
			}
		}
		else
		{
            // SetPosition is never cleared, so the container layout is applied once per component
            // instance, the first time a non-LandscapeLeft orientation is handled.
            if (!SetPosition)
            {
				SetPosition = true;
          
			// The anchors span the parent's full height and sit at its horizontal centre, so a
			// sizeDelta of (1024, 0) gives a width of 1024 and a height equal to the parent's.
			currentRect.anchorMax = new UnityEngine.Vector2 (0.5f, 1f);
			currentRect.anchorMin = new UnityEngine.Vector2 (0.5f, 0f);

			currentRect.pivot = new UnityEngine.Vector2 (0.5f, 0.5f);

			// set width, height
			currentRect.sizeDelta = new UnityEngine.Vector2 (1024f, 0f);

			// set position
			UnityEngine.Vector2 vN = new UnityEngine.Vector2 (currentRect.offsetMax.x, 0f);
			// Zeroing the y offsets pins the top and bottom edges to the parent while keeping the
			// x offsets.
			UnityEngine.Vector2 vM = new UnityEngine.Vector2 (currentRect.offsetMin.x, 0f);
			currentRect.offsetMax = vN;
			currentRect.offsetMin = vM;
			currentRect.anchoredPosition = UnityEngine.Vector2.zero;
            }
			foreach (var trans in Objects) 
			{
				trans.anchorMax = new UnityEngine.Vector2 (0.5f, 0.5f);
				trans.anchorMin = new UnityEngine.Vector2 (0.5f, 0.5f);
				trans.pivot = new UnityEngine.Vector2 (0.5f, 0.5f);
				trans.anchoredPosition = UnityEngine.Vector2.zero;
				// Each object becomes a square whose side equals the container's current height.
				trans.sizeDelta = new UnityEngine.Vector2 (currentRect.rect.height, currentRect.rect.height);				
			}
		}
	}
	void OrientationDetector_OnOrientationChanged (UnityEngine.ScreenOrientation obj)
	{
		Invoke ("OnChangeOrientation", 0.1f);
	}
	void OnDisable () {
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}
}
