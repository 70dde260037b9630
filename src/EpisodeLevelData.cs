/*
 * Bundles episode numbers and flags into one object. The full constructor copies each argument
 * into its matching public field, and every optional argument defaults to false or 0.
 */
using UnityEngine;

public class EpisodeLevelData
{
	public int _currentEpisodeNumber;
	public bool _unlockLevel;
	public bool _unlockEpisode;
	public bool _callBoostScreen;
	public bool _swapEpisode;
	public bool _isSpecialEpisode;
	public int _currentSpecialEpsiode;
	public bool _ShowTreasureAnim;

	/// <summary>
	/// Leaves every field at its default, which is 0 or false.
	/// </summary>
	public EpisodeLevelData ()
	{
	}

	public EpisodeLevelData (int currentEpisodeNumber, bool UnlockLevel = false, bool UnlockEpisode = false, 
		bool CallBoostScreen = false, bool SwapEpisodes = false, bool IsSpecialEpisode = false, int CurrentSpecialEpsiode = 0, bool ShowTreasureAnim = false)
	{
		_currentEpisodeNumber = currentEpisodeNumber;
		_unlockLevel = UnlockLevel;
		_unlockEpisode = UnlockEpisode;
		_callBoostScreen = CallBoostScreen;
		_swapEpisode = SwapEpisodes;
		_isSpecialEpisode = IsSpecialEpisode;
		_currentSpecialEpsiode = CurrentSpecialEpsiode;
		_ShowTreasureAnim = ShowTreasureAnim;
	}
}
