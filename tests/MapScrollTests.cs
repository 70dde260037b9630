/*
 * Checks the episode map's scroll rule: the content's y is minus the level button's y plus 1136 /
 * 5.5. The rule holds both when the map opens at the last unlocked level and after an animated
 * move. The loading scene runs first. The total level count is set to the episode total for the
 * map and put back before the asserts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapScrollTests : GameTest
{
	[Fact]
	public void AnAnimatedMoveToALevelSlidesTheMapToWhereTheScrollRuleSetsIt()
	{
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(3f);
		int totalLevels = UserProfile.TotalLevels;
		UserProfile.SetTotalLevel(UserProfile.EpisodeTotalLevels);

		// The map of one 30-level section: its scrolled content (3200 + 225 tall) and the level buttons.
		GameObject map = new GameObject("EpisodeScreen");
		map.SetActive(false);
		EpisodeScrollManager scroll = map.AddComponent<EpisodeScrollManager>();
		// The static instance is cleared so it cannot point to a manager from an earlier test.
		EpisodeScrollManager.Instance = null;
		scroll.episodeScroll = map.AddComponent<ScrollRect>();
		scroll.episodeContent = new GameObject("Content");
		scroll.episodeContent.AddComponent<RectTransform>().sizeDelta = new Vector2(640, 3425);
		scroll.levelContainer = new GameObject("Levels");
		for (int level = 1; level <= 3; level++)
		{
			Transform button = new GameObject("Level-" + level).transform;
			button.SetParent(scroll.levelContainer.transform, false);
			// The buttons are 1000 apart, so each level's y is 1000 times its number.
			button.localPosition = new Vector3(0, 1000 * level, 0);
		}
		scroll.episodeData = new List<VirtualEpisodeContent> { new VirtualEpisodeContent {
			episodeBg = new List<GameObject> { new GameObject("Background") }, startLevel = 1, endLevel = 30, levelButtons = new List<GameObject>() } };
		map.SetActive(true);
		EngineLoop.RunSeconds(0.5f);
		// The map opened at the last unlocked level, 1 (at y 1000): -(1000 - 1136 / 5.5).
		RectTransform content = scroll.episodeContent.GetComponent<RectTransform>();
		Assert.Equal(-793, content.anchoredPosition.y);

		scroll.MoveEpisodeToLevel(2, true);
		// The animated move leaves the position unchanged at the call; the content only moves as
		// frames run.
		Assert.Equal(-793, content.anchoredPosition.y);
		EngineLoop.RunSeconds(1f);
		UserProfile.SetTotalLevel(totalLevels);

		// It slides on to level 2 (at y 2000): -(2000 - 1136 / 5.5).
		Assert.Equal(-1793, content.anchoredPosition.y);
		Assert.Empty(Errors);
	}
}
