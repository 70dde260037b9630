/// <summary>
/// The last-level record of one episode (an element of UserProfile.AllEpisodeLastLevelDetails).
/// </summary>
[System.Serializable]
public class EpisodeLevels
{
}
