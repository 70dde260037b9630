/*
 * Hides the first child, then loops forever: after 6 seconds the child is shown for 1.5 seconds,
 * which gives a 7.5-second cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RainbowIdle : MonoBehaviour
{
	// Use this for initialization

	private void OnEnable ()
	{
		transform.GetChild (0).gameObject.SetActive (false);
		// The coroutine is started by name, so stopping it by name first prevents a re-enable from
		// running two loops.
		StopCoroutine ("StartAnimation");
		StartCoroutine ("StartAnimation");
	}

	IEnumerator StartAnimation ()
	{
		yield return new WaitForSeconds (6);
		transform.GetChild (0).gameObject.SetActive (true);
		yield return new WaitForSeconds (1.5f);
		transform.GetChild (0).gameObject.SetActive (false);
		StartCoroutine ("StartAnimation");
	}
}
