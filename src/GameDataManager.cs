using System.Collections.Generic;

/// <summary>
/// Merges level data fetched from the server into the local level records.
/// </summary>
public class GameDataManager : Singleton<GameDataManager>
{
	/// <summary>
	/// Writes each changed level into the local records. Both lists are sorted by level number;
	/// addedLevelNos names the changed levels and levels holds their data. UpdateLevelData keeps
	/// the better of the stored and the merged stars, score and moves. The level file is saved
	/// once by the caller afterwards.
	/// </summary>
	public void Update_Level_Data(List<int> addedLevelNos, List<LevelData> levels)
	{
		foreach (int levelNo in addedLevelNos)
		{
			LevelData data = levels.Find(f => f.LevelNo == levelNo);
			if (data != null)
			{
				UserProfile.instance.UpdateLevelData(data, false, string.Empty);
			}
		}
	}
}
