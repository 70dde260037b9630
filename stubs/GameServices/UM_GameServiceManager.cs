// Stand-in for the Ultimate Mobile plugin's UM_GameServiceManager: with nobody signed in there are no
// achievements or leaderboards to show or change, so every call is accepted and does nothing.
public class UM_GameServiceManager
{
	static readonly UM_GameServiceManager instance = new UM_GameServiceManager();

	public static UM_GameServiceManager Instance
	{
		get { return instance; }
	}

	UM_GameServiceManager()
	{
	}

	public void Disconnect()
	{
	}

	public void IncrementAchievement(string id, float percentages)
	{
	}

	public void UnlockAchievement(string id)
	{
	}

	public void ShowAchievementsUI()
	{
	}

	public void ShowLeaderBoardsUI()
	{
	}
}
