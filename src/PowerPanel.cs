/*
 * Keeps one shared instance of a panel whose active child transforms are the power buttons.
 * Enabling collects them into powersList and disabling empties it. SetCanvasForWrongPower raises
 * or restores the canvas sorting of the child named Power-3, so the list must be filled before it
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PowerPanel : MonoBehaviour {

	public static PowerPanel instance;
	public List<Transform> powersList = new List<Transform>();


	void Awake() {
		// A second panel destroys its own GameObject, so instance keeps pointing at the first one.
		if (instance == null) {
			instance = this;
		} else {
			Destroy(this.gameObject);
		}
	}

	void OnEnable() {
		UpdatePowerBackImages();
	}

	void OnDisable() {
		powersList.Clear();
	}

	public void UpdatePowerBackImages() {
		List<Image> imagesList = new List<Image>();
		foreach (Transform power in transform) {
			if (power.gameObject.activeInHierarchy) {
				if (!powersList.Contains(power)) {
					powersList.Add(power);
				}
				imagesList.Add(power.GetChild(0).GetComponent<Image>());
			}
		}
	}

	public IEnumerator SetCanvasForWrongPower(bool In = true) {
		foreach (Transform child in powersList) {
			if (child.name == "Power-3") {
				if (In) {
					child.GetComponent<Canvas>().overrideSorting = true;
					child.GetComponent<Canvas>().sortingLayerName = "particle";
					child.GetComponent<Canvas>().sortingOrder = 4;
				} else {
					child.GetComponent<Canvas>().sortingOrder = 0;
					child.GetComponent<Canvas>().sortingLayerName = "Default";
					child.GetComponent<Canvas>().overrideSorting = false;
				}
				break;
			}
		}
		yield return null;
	}
}
