/*
 * After a 1.5-second delay, shows the SpawningScreen panel at full scale, anchored 100 units left,
 * when GamePlayUI.withCreator is set; otherwise removes this component.
 */
using UnityEngine;
using System.Collections;

public class CreatorManager : MonoBehaviour
{
	public GameObject SpawningScreen;

	IEnumerator Start ()
	{
		yield return new WaitForSeconds (1.5f);
		if (GamePlayUI.withCreator) {
			SpawningScreen.transform.localScale = Vector3.one;
			SpawningScreen.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (-100, 0, 0);
			SpawningScreen.SetActive (true);
		} else {
			Destroy (GetComponent<CreatorManager> ());
		}
	}
}
