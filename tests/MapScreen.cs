/*
 * Registers two inactive prefabs as resources: the episode map screen and the content of its first
 * section. Each carries the components and named children that the map's code reads. SetPrefabs
 * must run before the game loads either resource by name. It clears the three static instances
 * first. Add parents each child without keeping its world position, and Prefab makes each template
 * inactive with a RectTransform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The episode map as Resources hold it, for a game with one 30-level section: the map screen
/// (EpisodeScreen, EpisodeScreenManager and the friends' pictures, with the named panels and
/// buttons they look up) and the section's scrolled content with its level buttons and frame.
/// </summary>
static class MapScreen
{
	/// <summary>
	/// Parenting with worldPositionStays false keeps the child's local position at zero under UI
	/// parents.
	/// </summary>
	static GameObject Add(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// The object starts inactive, so nothing on it wakes while it is only a template. It is
	/// registered under its own name, which is the name the game loads it by.
	/// </summary>
	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<RectTransform>();
		EngineLoop.SetResource(name, go);
		return go;
	}

	public static void SetPrefabs()
	{
		// A map of an earlier launch in this test process is gone.
		EpisodeScreen.instance = null;
		EpisodeScreenManager.instance = null;
		EpisodeScrollManager.Instance = null;
		GameObject map = Prefab("EpisodeScreen");
		EpisodeScreen screen = map.AddComponent<EpisodeScreen>();
		EpisodeScreenManager manager = map.AddComponent<EpisodeScreenManager>();
		map.AddComponent<FacebookEpisodeFriendsData>();
		screen.FBBadge = Add(map.transform, "FBBadge");
		Add(screen.FBBadge.transform, "txt-badge").AddComponent<Text>();
		screen.SpotAdContainer = Add(map.transform, "SpotAdContainer");
		screen.OfferContainer = Add(map.transform, "offer-container");
		screen.ThemeSaleContainer = Add(map.transform, "ThemeSaleContainer");
		screen.btn_tournament = Add(map.transform, "btn-tournament");
		screen.btn_startournamet = Add(map.transform, "btn-startournament");
		manager.btn_5LevelTournament = Add(map.transform, "btn-5LevelTournament");
		manager.btn_10LevelTournament = Add(map.transform, "btn-10LevelTournament");
		manager.btn_TrophyTournament = Add(map.transform, "btn-TrophyTournament");
		manager.MovingObject_Episode = Add(map.transform, "MovingObject_Episode").transform;
		// These children are found only by name and carry no component.
		foreach (string name in new[] { "btn-SpecialEvent", "left-side-panel", "Bottom-Panel" })
			Add(map.transform, name);
		RightSide_Panel panel = Add(map.transform, "right-side-panel-main").AddComponent<RightSide_Panel>();
		panel.go_Background = Add(panel.transform, "Background");
		// The inner panel is looked up by name and needs an Image. RightSide_Panel stays on the
		// outer object.
		Add(panel.transform, "right-side-panel").AddComponent<RectTransform>().gameObject.AddComponent<Image>();
		panel.SettingsButton = Add(panel.transform, "btn-settings").AddComponent<Image>();
		panel.MapButton = Add(panel.transform, "btn-map").AddComponent<Image>();
		panel.InboxButton = Add(panel.transform, "btn-inbox").AddComponent<Image>();

		// The section number is part of the resource name. The Canvas and ScrollRect sit on the
		// root beside the scroll manager, which points to that same ScrollRect.
		GameObject content = Prefab("EpisodeScreen-Content-1");
		content.AddComponent<Canvas>();
		EpisodeScrollManager scroll = content.AddComponent<EpisodeScrollManager>();
		scroll.episodeScroll = content.AddComponent<ScrollRect>();
		scroll.episodeContent = Add(content.transform, "EpisodeContainer");
		scroll.episodeContent.AddComponent<RectTransform>();
		scroll.levelContainer = Add(scroll.episodeContent.transform, "LevelContainer");
		Add(scroll.levelContainer.transform, "MovingObject").AddComponent<EpisodeScreenFrameMove>();
		// Thirty buttons named Level-1 to Level-30, matching startLevel 1 and endLevel 30 of the
		// section entry below.
		for (int level = 1; level <= 30; level++)
			Add(scroll.levelContainer.transform, "Level-" + level);
		// The single section entry, with its background under the scrolled content and an empty
		// levelButtons list.
		scroll.episodeData = new List<VirtualEpisodeContent> { new VirtualEpisodeContent {
			episodeBg = new List<GameObject> { Add(scroll.episodeContent.transform, "Background") }, startLevel = 1, endLevel = 30, levelButtons = new List<GameObject>() } };
	}
}
