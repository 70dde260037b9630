// Stand-in for the Ultimate Mobile plugin's UM_GameServiceManager: with nobody signed in there are no
// achievements or leaderboards to show or change, so every call is accepted and does nothing, and an
// achievement's progress reads 0.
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

	public float GetAchievementProgress(string id)
	{
		return 0f;
	}

	public void ShowAchievementsUI()
	{
	}

	public void ShowLeaderBoardsUI()
	{
	}
}
