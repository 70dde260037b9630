using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Debug screen that shows per-level stats for every unlocked level.
/// </summary>
public class DataViewScreen : MonoBehaviour
{
    public Text
		GeneratePower, PowerComb, TwoRainbow, RainbowTapCounts, 
		HelpGeneratePower,HelpPowerComb,HelpTwoRainbow,HelpRainbowTapCounts,
		PlayingTime;

	public Transform LevelContainer;

	private List<int> HelpLevelNo = new List<int>(){1,2,4,5,7,9,13,17,20,23,28,36};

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
		
		// Clones the template row once per level. Rows are never cleared here, so enabling the
		// screen again adds duplicate rows unless the object is destroyed on disable.
		for (int i = 1; i <= UserProfile.LastUnlokedLevel; i++) {
			LevelData levelData = UserProfile.instance.GetLevelData (i, string.Empty);	

			GameObject individualData = Instantiate (LevelContainer.gameObject);
			individualData.name = "Levels-" + i;
			individualData.transform.SetParent (LevelContainer.parent);
			individualData.transform.localScale = Vector3.one;
			individualData.gameObject.SetActive (true);

			individualData.GetComponent<Text> ().text = "" + i + "";
			individualData.transform.Find ("RemainingMoves").GetComponent<Text> ().text = "" + levelData.RemainingMoves + "";
			individualData.transform.Find ("LevelRetry").GetComponent<Text> ().text = "" + levelData.TotalLevelRetry + "";
		}


	}
}
