/*
 * Shows the tournament total score in a UI Text, refreshed on each score-update event from the
 * controller that isStarTournament selects. OnEnable and OnDisable read the same flag, so it must
 * stay fixed while the component is enabled or the handler stays attached.
 */
using UnityEngine;
using UnityEngine.UI;
public class LeagueUserScore : MonoBehaviour {
	[SerializeField]
	private Text txtStar;

	[SerializeField]
	private bool isStarTournament = true;

	void OnEnable()
	{
		if(txtStar == null )
			txtStar = GetComponent<Text>();

		if (isStarTournament == true) {
			StarTournamentController.OnTournamentScoreUpdate += StarTournamentController_OnTournamentScoreUpdate;
			// Immediate call fills the label without waiting for the first event.
			StarTournamentController_OnTournamentScoreUpdate();
		} else {
			TournamentController.OnTournamentScoreUpdate += TournamentController_OnTournamentScoreUpdate;
			TournamentController_OnTournamentScoreUpdate();
		}

	
	}
	private void TournamentController_OnTournamentScoreUpdate()
	{
		txtStar.text = TournamentController.Instance.TournamentTotalScore.ToString(); 
	}
	private void StarTournamentController_OnTournamentScoreUpdate()
	{
		txtStar.text = StarTournamentController.Instance.TournamentTotalScore.ToString(); 
	}

	void OnDisable()
	{
		if (isStarTournament == true) {
			StarTournamentController.OnTournamentScoreUpdate -= StarTournamentController_OnTournamentScoreUpdate;
		} else {
			TournamentController.OnTournamentScoreUpdate -= TournamentController_OnTournamentScoreUpdate;
		}
	}
}
