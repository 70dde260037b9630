using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;


/// <summary>
/// This class manages the UI for Rematch screen under level tournament.
/// </summary>
public class LevelTournament_Rematch : MonoBehaviour
{
    /// <summary>
    /// Power container
    /// </summary>
    public List<GameObject> PowerContainer = new List<GameObject>();

    /// <summary>
    /// The title text.
    /// </summary>

    public Text Title_txt;
 
    /// <summary>
    /// The rewards container.
    /// </summary>
    public Transform rewardsContainer;

    private List<RewardDetails> rewards = new List<RewardDetails>();

    private TournamentTypes CurrentActiveType;

    /// <summary>
    /// Shows the rewards of the current tournament.
    /// </summary>
    private void Start()
    {
        // With no current tournament no reward is enabled, and the list built below may be empty.
        if(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails != null)
        {
            rewards = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.rewards;
            CurrentActiveType = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType;
            // Shrink the row to fit: more than 6 rewards use 0.7 scale, 5 or 6 use 0.78, and 4 or
            // fewer keep full size.
            if (rewards.Count > 6)
            {
                rewardsContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            else if (rewards.Count > 4)
            {
                rewardsContainer.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);
            }
            for (int i = 0; i < rewards.Count; i++)
            {
                // A reward shows only when a PowerContainer entry is named after its Id; unmatched
                // rewards are skipped.
                int indxToEnable = PowerContainer.FindIndex(f => f.name == rewards[i].Id.ToString());
                if (indxToEnable > -1)
                {
                    PowerContainer[indxToEnable].SetActive(true);
                    if(PowerContainer[indxToEnable].name == "InfiniteLife")
                    {
                        // A value of 1 uses the two-hour text; other values are put into the
                        // hours-of-life text.
                        if(rewards[i].Value == 1)
                        {
                            PowerContainer[indxToEnable].transform.Find("Image/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetFormattedTextFromID("txt_2Hours", new TextFormation("###", rewards[i].Value.ToString()));
                        }
                        else
                        {
                            PowerContainer[indxToEnable].transform.Find("Image/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetFormattedTextFromID("txt_HoursLife", new TextFormation("###", rewards[i].Value.ToString()));
                        }
                    }
                    else
                    {
                        PowerContainer[indxToEnable].transform.Find("Image/Text").gameObject.SetActive(true);
                        PowerContainer[indxToEnable].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value.ToString();

                    }
                    // Moving each entry to the end lays the rewards out in list order.
                    PowerContainer[indxToEnable].transform.SetAsLastSibling();
                }
            }
        }
		List<GameObject> powerlist = new List<GameObject> ();
        if(rewardsContainer.Find("InfiniteLife")!=null && rewardsContainer.Find("InfiniteLife").gameObject.activeSelf)
        {
            // Infinite life is always placed last, after the other rewards.
            rewardsContainer.Find("InfiniteLife").SetAsLastSibling();
        }

		foreach (Transform child in rewardsContainer.transform) 
		{
			if (child.gameObject.activeSelf) {
				powerlist.Add (child.gameObject);
			}
		}
		// This finds the last visible reward so its trailing plus sign can be hidden. If no child
		// is active the list is empty and nothing is hidden.
		if(powerlist.Count > 0 && powerlist[powerlist.Count-1]!=null)
		{
			GameObject power = powerlist [powerlist.Count - 1];
			if(power != null && power.transform.Find("Image-plus")!=null)
			{
				power.transform.Find("Image-plus").gameObject.SetActive(false);
			}

		}
    }

    #region MonoBehaviour Callbacks

    /// <summary>
    /// Raises the close Pressed event.
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            OnClose();
        }
    }
    #endregion

    private bool isclose;
    private void Update()
    {
        // When the rematch timer drops below one second the screen closes itself once; isclose
        // stops it closing again on later frames.
        if (Singleton<LevelTournamentTimer_Repeat>.Instance.RemainingTime_Repeat < 1 && !isclose)
        {
            isclose = true;
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            OnClose();
        }
    }

    /// <summary>
    /// Raises the close event.
    /// </summary>
    private void OnClose()
    {
        /// Pops up the view that is currently being shown.
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);

    }



    /// <summary>
    /// Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
    }
}
