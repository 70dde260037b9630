/*
 * Moves a list of layer objects in parallax as this ScrollRect content scrolls vertically.
 * OnValueChange shifts each layer by the content's y movement since the last call, times the
 * layer's MoveFactor. Every orientation change disables the parent ScrollRect. For non-portrait
 * orientations, it is enabled again 0.3 s later, after startpos is rebased to the current
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class Scrolling_Event : MonoBehaviour {

	float startpos;
	float offset;
	float xPos;
	float lastpos;
	[SerializeField]
	public List<MovePositionDetailsNew> objectDetails= new List<MovePositionDetailsNew>();

	/// <summary>
	/// At 1 it leaves the MoveFactor scaling unchanged.
	/// </summary>
	private float smotthing_factor =1f;
	private float scrollDirection = -1f;
	private Rect uvRect_front = new Rect(0f, 0f, 27f, 0.98f);
	private Rect uvRect_back = new Rect(0f, 0f, 23f, 0.98f);
	float newpos;
	bool isScrolling;
	bool UpdateOffset;
	RectTransform currentObj;
	void Awake()
	{
		startpos = GetComponent<RectTransform> ().anchoredPosition.y;
		currentObj = GetComponent<RectTransform> ();
	}
	void OnEnable()
	{

		// A NaN position is reset to zero so the position reads below stay valid numbers.
		if (float.IsNaN (currentObj.anchoredPosition.x))
		{
			currentObj.anchoredPosition3D = UnityEngine.Vector3.zero;
		}
		xPos = Mathf.Abs (GetComponent<RectTransform> ().anchoredPosition.y);
	
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		OrientationDetector_OnOrientationChanged (Singleton<OrientationDetector>.Instance.currentOrientation);
	}

	void OrientationDetector_OnOrientationChanged (UnityEngine.ScreenOrientation obj)
	{
		if (obj == UnityEngine.ScreenOrientation.Portrait)
		{
			transform.parent.GetComponent<ScrollRect> ().enabled = false;
		}
		else
		{
			transform.parent.GetComponent<ScrollRect> ().enabled = false;
			Invoke ("EnableScrollRect", 0.3f);
		}
	}

	void EnableScrollRect()
	{
		// Rebasing before re-enabling means the layout shift from the rotation is not passed on to
		// the layers.
		startpos = GetComponent<RectTransform> ().anchoredPosition.y;
		xPos = Mathf.Abs (GetComponent<RectTransform> ().anchoredPosition.y);
		newpos = GetComponent<RectTransform> ().anchoredPosition.y - startpos;

		transform.parent.GetComponent<ScrollRect> ().enabled = true;
	}

	void OnDisable () {
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}
	public void OnValueChange(UnityEngine.Vector2 pos)
	{
		xPos = Mathf.Abs (GetComponent<RectTransform> ().anchoredPosition.y);
		// Delta since the last call: if startpos was 100 and y is now 130, newpos is 30, and a
		// layer with MoveFactor 0.5 moves up by 15.
		newpos = GetComponent<RectTransform> ().anchoredPosition.y - startpos;
		if(xPos > lastpos)
		{
			scrollDirection =1f;
		}
		else
		{
			scrollDirection =-1f;
		}
		foreach(MovePositionDetailsNew trans in objectDetails)
		{
			float newval =trans.ObjectToMove.transform.GetComponent<RectTransform>().anchoredPosition.y + (newpos*trans.MoveFactor*smotthing_factor);


			trans.ObjectToMove.GetComponent<RectTransform>().anchoredPosition = new Vector3(trans.ObjectToMove.transform.GetComponent<RectTransform>().anchoredPosition.x,newval);

		}
		// Resetting the baseline makes each call apply only new movement, not the total since
		// enable.
		startpos = GetComponent<RectTransform> ().anchoredPosition.y;

		// Debounce: each change restarts the 0.1 s timer, so OnScrollEnd runs only once changes
		// stop.
		CancelInvoke ("OnScrollEnd");
		Invoke ("OnScrollEnd",0.1f);	
		lastpos = xPos;
	}
	void OnScrollEnd()
	{
		isScrolling = false;
	}
}
