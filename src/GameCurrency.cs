/*
 * Keeps a Text showing the coin balance. On enable it subscribes to UserProfile.OnCoinUpdated and
 * then calls UpdateCoinBalance, which refreshes the display. When doUpdatePosition is set, it also
 * remembers its designed position and moves the element on LandscapeRight, restoring the position
 * in other orientations.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// This will update currency to the specified text component.
/// </summary>
public class GameCurrency : MonoBehaviour
{
	public bool doUpdatePosition;
	/// <summary>
	/// Text component.
	/// </summary>
	public Text txtCurrency;
	Vector2 localposition;
	Vector2 newposition = Vector2.zero;

    void Awake()
    {
    }

    void OnEnable()
    {
        UserProfile.OnCoinUpdated += OnCurrencyUpdatedEvent;
		if (doUpdatePosition) {
			// Captures the designed position as the baseline before the first orientation change
			// can move the element, then applies the current orientation at once.
			localposition = transform.GetComponent<RectTransform> ().anchoredPosition;
			OrientationDetector.OnOrientationChanged += OnOrientationChanged;
			OnOrientationChanged (OrientationDetector.Instance.currentOrientation);
		}
        UserProfile.UpdateCoinBalance();
    }

	void OnOrientationChanged(ScreenOrientation obj)
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			// Builds a point from the screen size scaled by the parent. With a 1080 high, 1920
			// wide screen and parent scale 0.5 this is (540, -960); with a baseline of (20, -30)
			// the result is (520, -930).
			Vector2 pos = new Vector2 (Screen.height * transform.parent.localScale.y, -(Screen.width * transform.parent.localScale.x));
			transform.GetComponent<RectTransform> ().anchoredPosition = pos - localposition;
		} else {
			// Every orientation other than LandscapeRight restores the captured baseline.
			transform.GetComponent<RectTransform> ().anchoredPosition = localposition;
		}
	}

	IEnumerator ChangePosition(Vector2 pos)
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			// Moves the element only while newposition is still zero.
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
        // Unsubscribing here keeps the static events from holding this component after it is
        // disabled.
        UserProfile.OnCoinUpdated -= OnCurrencyUpdatedEvent;
		if (doUpdatePosition) {
			OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
		}

    }

    #region Callbacks
    /// <summary> 
    /// This will be called when UserProfile data updated
    /// </summary>
    /// <param name="currentBalance">Current balance.</param>
    void OnCurrencyUpdatedEvent(int currentBalance,float delay)
    {
		if (txtCurrency != null)
        {
            // Zero is written directly because the "##,#" format has no zero placeholder and would
            // render 0 as an empty string.
            if (currentBalance == 0)
            {
                txtCurrency.text = currentBalance.ToString();
            }
            else
            {
                // Other values appear after the delay; 12345 is shown as "12,345" under the
                // invariant culture regardless of device locale.
                StartCoroutine(UpdateWithDelay(currentBalance,delay));
            }
        }
    }

    IEnumerator UpdateWithDelay(int currentBalance, float delay)
    {
        yield return new WaitForSeconds(delay);
        txtCurrency.text = currentBalance.ToString("##,#", CultureInfo.InvariantCulture);
    }
    #endregion Callbacks
}
