/// <summary>
/// Gives the difficulty class of a level of the map, which LevelReader uses to pick the level file
/// variant: the levels marked hard for this player are Hard, every other level is Medium.
/// </summary>
public class LevelDifficultiesGetter
{
	private static LevelDifficultiesGetter _instance;

	public static LevelDifficultiesGetter instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LevelDifficultiesGetter();
			}
			return _instance;
		}
	}

	public LevelDifficulty GetLevelDifficulty(int levelNo)
	{
		if (UserProfile.instance.HardLevelDataFromList.Contains(levelNo))
		{
			return LevelDifficulty.Hard;
		}
		return LevelDifficulty.Medium;
	}
}
