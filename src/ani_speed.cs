/*
 * Starts the Animator at speed 1.5 on enable and raises it by 0.02 every frame.
 */
using UnityEngine;
using DG.Tweening;

public class ani_speed : MonoBehaviour
{
	private void OnEnable ()
	{
		GetComponent<Animator> ().speed = 1.5f;
	}

	private void Update ()
	{
		// There is no cap: after 50 frames the speed is 2.5, and the rate of growth depends on
		// frame rate.
		GetComponent<Animator> ().speed = GetComponent<Animator> ().speed + 0.02f;
	}
}
