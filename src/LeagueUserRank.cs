/*
 * Shows the player's tournament rank as "#" plus a number in a UI Text and rewrites it whenever
 * the chosen controller raises its rank-update event. isStarTournament selects the controller for
 * both subscribing and unsubscribing, so changing it while enabled would leave the first handler
 * attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueUserRank : MonoBehaviour {
	[SerializeField]
	private Text txtRank;

	[SerializeField]
    private bool isStarTournament = true;

	void OnEnable()
	{
		// Falls back to a Text on the same GameObject when none is assigned.
		if(txtRank == null)
			txtRank = GetComponent<Text>();
        if (isStarTournament == true) {
            StarTournamentController.OnTournamentRankUpdate += StarTournamentController_OnTournamentRankUpdate;
            // Called once at once so the label is current before any event fires.
            StarTournamentController_OnTournamentRankUpdate();
        }
        else {
            TournamentController.OnTournamentRankUpdate += TournamentController_OnTournamentRankUpdate;
            TournamentController_OnTournamentRankUpdate();
        }
		
	}
	public void TournamentController_OnTournamentRankUpdate()
	{
		txtRank.text = "#" +  TournamentController.Instance.UserRank.ToString();
	}
    public void StarTournamentController_OnTournamentRankUpdate() {
        txtRank.text = "#" + StarTournamentController.Instance.UserRank.ToString();
	}

	void OnDisable()
	{
        if (isStarTournament == true) {
            StarTournamentController.OnTournamentRankUpdate -= StarTournamentController_OnTournamentRankUpdate;
        } else {
            TournamentController.OnTournamentRankUpdate -= TournamentController_OnTournamentRankUpdate;
        }
		
	}
}
