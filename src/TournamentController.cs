/// <summary>
/// The blast tournament: players are put in slots by the tournament server, score by the blasts
/// they make in levels, and the top ten of a slot win a reward when the tournament's time is over.
/// The server answers only while the tournament is between its start and end times; the time it
/// gives back (CompletionTime) is what TournamentTimerController counts down. The server's address
/// is the "TournamentApiUrl" setting; without it no tournament is offered.
/// </summary>
public class TournamentController : TournamentControllerBase<TournamentController, TournamentTimerController>
{
    public TournamentController() : base(string.Empty, "", "", "Blast_Tournament")
    {
    }

    protected override void SetApiUrl()
    {
        API_URL = KeyManager.Instance.GetFieldValue_string("TournamentApiUrl", string.Empty);
        if (string.IsNullOrEmpty(API_URL))
        {
            isTournamentAvailable = false;
        }
    }
}
