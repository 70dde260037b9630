/*
 * Shows a stats panel: each enable zeroes two combination counters, fills in the total session
 * duration and rebuilds one text row per unlocked level, showing its remaining moves and retry
 * count. Closing only deactivates the DataViewScreen object found under the UI canvas.
 */
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;
using System.Collections.Generic;

public class DataViewScreen : MonoBehaviour
{
    public Text
		GeneratePower, PowerComb, TwoRainbow, RainbowTapCounts, 
		HelpGeneratePower,HelpPowerComb,HelpTwoRainbow,HelpRainbowTapCounts,
		PlayingTime;

	public Transform LevelContainer;

	private List<int> HelpLevelNo = new List<int>(){1,2,4,5,7,9,13,17,20,23,28,36};

	private List<GameObject> levelRows = new List<GameObject>();

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        GameUIController.Instance.UICanvas.transform.Find("DataViewScreen").gameObject.SetActive(false);
    }

    void OnEnable()
    {
        PowerComb.text = "0";
        HelpPowerComb.text = "0";

        PlayingTime.text = UserProfile.instance.GetTotalSessionDuration(1, false);

        SetLevels();
    }

	private void SetLevels()
	{
		
		// Clones the template row once per level. Rows from a previous enable are removed
		// first, so enabling the screen again rebuilds the list.
		foreach (GameObject row in levelRows) {
			if (row != null)
				Destroy (row);
		}
		levelRows.Clear ();

		// Rows are clones of the LevelContainer template placed beside it under the same parent,
		// named Levels-1 up to the last unlocked level; a level without data shows 0 for both
		// values.
		for (int i = 1; i <= UserProfile.LastUnlokedLevel; i++) {
			LevelData levelData = UserProfile.instance.GetLevelData (i, string.Empty);	

			GameObject individualData = Instantiate (LevelContainer.gameObject);
			levelRows.Add (individualData);
			individualData.name = "Levels-" + i;
			individualData.transform.SetParent (LevelContainer.parent);
			// SetParent keeps world scale by default, so the local scale is reset to one.
			individualData.transform.localScale = Vector3.one;
			individualData.gameObject.SetActive (true);

			individualData.GetComponent<Text> ().text = "" + i + "";
			individualData.transform.Find ("RemainingMoves").GetComponent<Text> ().text = "" + (levelData == null ? 0 : levelData.RemainingMoves) + "";
			individualData.transform.Find ("LevelRetry").GetComponent<Text> ().text = "" + (levelData == null ? 0 : levelData.TotalLevelRetry) + "";
		}


	}
}
