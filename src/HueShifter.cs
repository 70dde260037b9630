/*
 * Sets colour and blend parameters on this object's material: "_ColorTop", "_ColorMid",
 * "_ColorBot" and "_Middle". setColor maps a colour id to a top and bottom pair and writes them to
 * slots chosen by position. Position 4 instead starts two DOTween tweens that hand off to each
 * other on completion, so "_ColorTop" shifts back and forth for as long as the object lives.
 * setMiddle tweens "_Middle" toward a target value.
 */
using UnityEngine;
using DG.Tweening;

public class HueShifter : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}

	private void Updatecolor1 ()
	{
		float newVal;
		// This tweens a value from 0.001 to 0.99 over one second, and each step writes the colour
		// (v, 1-v, v/2). For example, v = 0.5 gives (0.5, 0.5, 0.25). On completion it starts the
		// reverse tween.
		Tweener t = DOTween.To (delegate (float newVal1) {
			if (newVal1 >= 0) {
				newVal = newVal1;
				GetComponent<Renderer> ().material.SetColor ("_ColorTop", new Color (newVal, 1 - newVal, newVal / 2));
			}
		}, 0.001f, 0.99f, 1f).OnComplete (() => Updatecolor2 ());
	}

	private void Updatecolor2 ()
	{
		float newVal;
		Tweener t = DOTween.To (delegate (float newVal1) {
			if (newVal1 >= 0) {
				newVal = newVal1;
				GetComponent<Renderer> ().material.SetColor ("_ColorTop", new Color (newVal, 1 - newVal, newVal / 2));
			}
		}, 0.99f, 0.001f, 1).OnComplete (() => Updatecolor1 ());
	}

	public void setColor (int Position, string ColorId)
	{
		// An id outside "1" to "7" leaves both colours white.
		Color ColorTop = new Color (1, 1, 1);
		Color ColorBottom = new Color (1, 1, 1);

		if (ColorId == "1") {
			ColorTop = new Color (fValue (0), fValue (15), fValue (50), 1);
			ColorBottom = new Color (fValue (0), fValue (114), fValue (172), 1);
		} else if (ColorId == "2") {
			ColorTop = new Color (fValue (50), fValue (21), fValue (0), 1); ;
			ColorBottom = new Color (fValue (176), fValue (69), fValue (0), 1); ;
		} else if (ColorId == "3") {
			ColorTop = new Color (fValue (31), fValue (0), fValue (50), 1); ;
			ColorBottom = new Color (fValue (89), fValue (0), fValue (155), 1); ;
		} else if (ColorId == "4") {
			ColorTop = new Color (fValue (50), fValue (49), fValue (0), 1); ;
			ColorBottom = new Color (fValue (155), fValue (125), fValue (0), 1); ;
		} else if (ColorId == "5") {
			ColorTop = new Color (fValue (12), fValue (44), fValue (0), 1); ;
			ColorBottom = new Color (fValue (10), fValue (140), fValue (0), 1); ;
		} else if (ColorId == "6") {
			ColorTop = new Color (fValue (69), fValue (0), fValue (0), 1); ;
			ColorBottom = new Color (fValue (157), fValue (0), fValue (0), 1); ;
		} else if (ColorId == "7") {
			ColorTop = new Color (fValue (50), fValue (0), fValue (45), 1); ;
			ColorBottom = new Color (fValue (155), fValue (0), fValue (132), 1); ;
		}
		// Position 1 fills top and mid, and position 2 fills mid and bottom. Position 3 writes
		// only the bottom colour to "_ColorBot". Position 4 ignores the id and starts the looping
		// hue tween. Any other position changes nothing.
		if (Position == 1) {
			GetComponent<Renderer> ().material.SetColor ("_ColorTop", ColorTop);
			GetComponent<Renderer> ().material.SetColor ("_ColorMid", ColorBottom);
		} else if (Position == 2) {
			GetComponent<Renderer> ().material.SetColor ("_ColorMid", ColorTop);
			GetComponent<Renderer> ().material.SetColor ("_ColorBot", ColorBottom);
		} else if (Position == 3) {
			GetComponent<Renderer> ().material.SetColor ("_ColorBot", ColorBottom);
		} else if (Position == 4) {
			Updatecolor1 ();
		}
	}

	public void setMiddle (float val)
	{
		float newVal;
		// The tween starts from the material's current "_Middle", so repeated calls continue from
		// wherever the last one reached. Each call runs for 0.5 seconds.
		Tweener t = DOTween.To (delegate (float newVal1) {
			if (newVal1 >= 0) {
				newVal = newVal1;
				GetComponent<Renderer> ().material.SetFloat ("_Middle", newVal);
			}
		}, GetComponent<Renderer> ().material.GetFloat ("_Middle"), val, 0.5f);
	}

	float fValue (float f)
	{
		// Converts a 0–255 channel value to Unity's 0–1 range. For example, 172 becomes about
		// 0.675.
		return f / 255;
	}
}
