/*
 * Waits Delay seconds after Start, then activates this object's first child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ADObject : MonoBehaviour {
	public float Delay;
	// Use this for initialization
	void Start () {
		StopCoroutine ("DespawnObject");
		StartCoroutine ("DespawnObject");
	}

	IEnumerator DespawnObject(){
		yield return new WaitForSeconds (Delay);
		// Needs at least one child; GetChild(0) throws otherwise.
		transform.GetChild (0).gameObject.SetActive (true);
	}
}
