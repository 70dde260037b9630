/*
 * Repositions a gems display for LandscapeRight in the same way as GameCurrency, using a
 * remembered baseline and a position derived from the screen size. On enable it calls
 * UserProfile.UpdateCoinBalance. Its UpdateWithDelay writes a formatted number into txtGems after
 * a delay. The only event it subscribes to is the orientation change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// This will update currency to the specified text component.
/// </summary>
public class GameGems : MonoBehaviour
{
	public bool doUpdatePosition;
	/// <summary>
	/// Text component.
	/// </summary>
	public Text txtGems;
	Vector2 localposition;
	Vector2 newposition = Vector2.zero;

    void Awake()
    {
    }

    void OnEnable()
    {
		if (doUpdatePosition) {
			// The baseline is read before subscribing, so the first orientation call measures from
			// the designed position.
			localposition = transform.GetComponent<RectTransform> ().anchoredPosition;
			OrientationDetector.OnOrientationChanged += OnOrientationChanged;
			OnOrientationChanged (OrientationDetector.Instance.currentOrientation);
		}
        UserProfile.UpdateCoinBalance();
    }

	void OnOrientationChanged(ScreenOrientation obj)
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			// Same as GameCurrency: screen height and negated width scaled by the parent, minus
			// the baseline, place the element for LandscapeRight.
			Vector2 pos = new Vector2 (Screen.height * transform.parent.localScale.y, -(Screen.width * transform.parent.localScale.x));
			transform.GetComponent<RectTransform> ().anchoredPosition = pos - localposition;
		} else {
			transform.GetComponent<RectTransform> ().anchoredPosition = localposition;
		}
	}

	IEnumerator ChangePosition(Vector2 pos)
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			if (newposition == Vector2.zero) {
				transform.GetComponent<RectTransform> ().anchoredPosition = pos - localposition;
			}
		} else {
			transform.GetComponent<RectTransform> ().anchoredPosition = localposition;
		}
		yield return new WaitForSeconds (.5F);

	}

    /// <summary>
    /// OnDisable.
    /// </summary>
    void OnDisable()
    {
		// Unsubscribes only when doUpdatePosition is set, matching the conditional subscription in
		// OnEnable.
		if (doUpdatePosition) {
			OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
		}
    }
    IEnumerator UpdateWithDelay(int currentBalance, float delay)
    {
        yield return new WaitForSeconds(delay);
        // With "##,#" a value of 0 formats as an empty string, and 2500 shows as "2,500".
        txtGems.text = currentBalance.ToString("##,#", CultureInfo.InvariantCulture);
    }
}
