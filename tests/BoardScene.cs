using System;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The booted game with the prefabs a level needs, as Resources hold them: the gameplay screen
/// (GamePlayUI with its named panels, the cell and candy prefabs it points at), the objective popup,
/// the booster screen and the board's effects. A level is started from the booster screen.
/// </summary>
static class BoardScene
{
	public static GameObject Add(Transform parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		else
			go.SetActive(false);
		foreach (Type component in components)
			go.AddComponent(component);
		return go;
	}

	public static GameObject Prefab(string path, params Type[] components)
	{
		GameObject go = Add(null, path.Substring(path.LastIndexOf('/') + 1), components);
		EngineLoop.SetResource(path, go);
		return go;
	}

	public static void Lay()
	{
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);

		GameObject screen = Prefab("GamePlay", typeof(RectTransform), typeof(GamePlayUI), typeof(AudioSource));
		GamePlayUI ui = screen.GetComponent<GamePlayUI>();
		ui.GamePlayRootPanel = Add(screen.transform, "GamePlay");
		Add(ui.GamePlayRootPanel.transform, "GamePlaySounds", typeof(GamePlaySounds));
		Transform canvas = (ui.GamePlayUICanvas = Add(screen.transform, "Canvas", typeof(RectTransform), typeof(Canvas))).transform;
		Add(canvas, "Background", typeof(RectTransform));
		ui.TopPanel = Add(canvas, "TopPanel", typeof(RectTransform));
		Add(ui.TopPanel.transform, "txt-LevelNo", typeof(Text));
		Add(ui.TopPanel.transform, "MaskObject");
		ui.PowerPanel = Add(canvas, "PowerPanel", typeof(RectTransform));
		Transform powers = Add(ui.PowerPanel.transform, "Powers-Panel").transform;
		for (int i = 1; i <= 8; i++)
		{
			Transform power = Add(powers, "Power-" + i).transform;
			Add(Add(power, "power-count-bg").transform, "count", typeof(Text));
			Transform image = Add(power, "power-img", typeof(Animator)).transform;
			Add(image, "power-bottom_child", typeof(RectTransform));
			Add(image, "power-enable_highlight");
			foreach (string name in new[] { "power-count-plus", "btn-power-enable", "btn-power-disable", "power-lock" })
				Add(power, name);
		}
		ui.txtMoves = Add(canvas, "txt-Moves", typeof(Text), typeof(Animator)).GetComponent<Text>();
		ui.ScoreContainer = Add(canvas, "Score").transform;
		Add(ui.ScoreContainer, "txt-score", typeof(Text));
		ui.StarPanel = Add(canvas, "StarPanel").transform;
		Add(ui.StarPanel, "barfill", typeof(Image));
		for (int i = 1; i <= 3; i++)
			Add(Add(ui.StarPanel, "star-panel-" + i).transform, "star-enable");
		ui.ObjectiveRoot = ObjectiveSlots(Add(canvas, "ObjectivePanel", typeof(Canvas)).transform, "ObjectiveRoot");
		Add(canvas, "Girl", typeof(Animator), typeof(Girl_Character));
		ui.btnPause = Add(canvas, "btnPause", typeof(Canvas), typeof(PauseButton));

		ui.PrefabBlock = Add(null, "Block", typeof(BoxCollider2D));
		ui.PrefabBlackBgBlock = Add(null, "BlackBgBlock", typeof(SpriteRenderer));
		// Tutorial prefabs whose copies come active: kept under an inactive holder.
		Transform shelf = Add(null, "Prefabs").transform;
		ui.PrefabBlackBgHelp = Add(shelf, "BlackBgHelp", typeof(RectTransform), typeof(BlackBgHelp));
		Add(ui.PrefabBlackBgHelp.transform, "BlackBg", typeof(SpriteRenderer));
		Add(Add(ui.PrefabBlackBgHelp.transform, "handParent1", typeof(Animator)).transform, "handImage", typeof(SpriteRenderer));
		ui.PrefabHelpBox1 = Add(shelf, "HelpBox1", typeof(RectTransform), typeof(Animator));
		Add(ui.PrefabHelpBox1.transform, "HelpText", typeof(Text));
		Add(ui.PrefabHelpBox1.transform, "Fairy");
		Transform jelly = Add(ui.PrefabBlock.transform, "root").transform;
		Add(jelly, "Jelly_Inner", typeof(tk2dSprite));
		Add(jelly, "Jelly_Outer", typeof(tk2dSprite));
		ui.PrefabBgBox = Add(null, "BgBox", typeof(tk2dSprite));
		ui.PrefabBorderLine = Add(null, "Border");
		GameObject candy = Add(null, "Candy", typeof(tk2dSprite), typeof(MeshRenderer), typeof(Animator), typeof(CandyEffect));
		Add(candy.transform, "CandyBadge", typeof(tk2dSprite));
		Add(candy.transform, "Candy_1_highlight", typeof(SpriteRenderer));
		ui.fruitSprites = new Sprite[7];
		ui.PrefabCandy = new System.Collections.Generic.List<GameObject> { candy };

		Add(Prefab("Level-Objective-00", typeof(RectTransform), typeof(LevelObjective)).transform, "Panel", typeof(RectTransform), typeof(DG.Tweening.DOTweenAnimation));
		BoostScreen boost = Prefab("BoostScreen", typeof(RectTransform), typeof(BoostScreen)).GetComponent<BoostScreen>();
		boost.ObjectiveRootContainer = ObjectiveSlots(boost.transform, "Objectives");
		LayLevelComplete();
		Prefab("Prefabs/GamePlay/scoreTxt", typeof(TextMesh), typeof(scoreFadeOutAnim));
		Add(Prefab("Particles/Candy_1_Anim", typeof(tk2dSprite)).transform, "badge", typeof(tk2dSprite));
		Transform rocket = Add(Prefab("Particles/Rocket-Power").transform, "idle", typeof(Animator)).transform;
		for (int i = 0; i < 2; i++)
			Add(Add(rocket, "half" + i, typeof(Animator)).transform, "sprite", typeof(SpriteRenderer));
		Add(Add(Prefab("Particles/soda idle_Blast").transform, "idle", typeof(Animator)).transform, "sprite");
		Add(Prefab("Particles/rainbow_single").transform, "Candy_1_Fish_Wrapper", typeof(tk2dSprite));
		Prefab("Particles/LightningBoltSplinePrefab", typeof(LightningSplineScriptForRainbow));
		Add(Prefab("Particles/rainbow_power").transform, "fish", typeof(tk2dSprite));
		Transform blast = Prefab("Particles/Rainbow_blast-blue").transform;
		foreach (string colour in new[] { "blue", "orange", "purple", "yellow", "green", "red" })
			Add(blast, "basic-" + colour);
	}

	/// <summary>
	/// The four objective slots the board and the booster screen fill, each with its image and count.
	/// </summary>
	static Transform ObjectiveSlots(Transform parent, string name)
	{
		Transform root = Add(parent, name).transform;
		for (int i = 1; i <= 4; i++)
		{
			GameObject slot = Add(root, "objective-" + i);
			Add(Add(slot.transform, "img-objective", typeof(Image)).transform, "img-status").SetActive(false);
			Add(slot.transform, "txt-Count", typeof(Text));
			slot.SetActive(false);
		}
		return root;
	}

	/// <summary>
	/// The level complete screen: its stars, score, title and buttons, and the objective icons.
	/// </summary>
	static void LayLevelComplete()
	{
		LevelComplete screen = Prefab("LevelComplete", typeof(RectTransform), typeof(Canvas), typeof(ResetHardLevelDesign), typeof(LevelComplete)).GetComponent<LevelComplete>();
		screen.GetComponent<ResetHardLevelDesign>().txtHardParticle = Add(screen.transform, "HardParticle");
		Add(screen.transform, "FacebookContainer", typeof(FacebookPanel));
		Transform main = Add(Add(screen.transform, "LevelComplete-Content").transform, "MainContent", typeof(RectTransform)).transform;
		Set(screen, "MainContent", main);
		Set(screen, "TextContent", Add(main, "Text-Content", typeof(RectTransform)).transform);
		Transform buttons = Add(main, "Bottom-Panel", typeof(RectTransform)).transform;
		foreach (string name in new[] { "btn-next", "btn-rate", "btn-share" })
			Add(buttons, name);
		Transform title = Add(main, "Title").transform;
		screen.ScoreTitleText = Add(title, "Text", typeof(Text)).GetComponent<Text>();
		foreach (string name in new[] { "Text-Reward", "Text-RewardTitle", "Image" })
			Add(title, name);
		screen.ScoreText = Add(main, "Score", typeof(Text)).GetComponent<Text>();
		screen.levelTitle = Add(main, "LevelTitle", typeof(Text)).GetComponent<Text>();
		Transform stars = Add(main, "Stars").transform;
		Transform shines = Add(stars, "star_shines").transform;
		Transform[] star = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			star[i] = Add(stars, "star" + (i + 1)).transform;
			Add(Add(star[i], "star-active").transform, "star_trail");
			Add(star[i], "starParticle");
			Add(shines, "shine" + i);
		}
		screen.star1 = star[0];
		screen.star2 = star[1];
		screen.star3 = star[2];
		screen.displayGameplayMode = Add(main, "GameplayMode").transform;
		Add(screen.displayGameplayMode, "objective-0");
		Set(screen, "TournamentContent", Add(main, "TournamentContent"));
		Add(main.Find("TournamentContent"), "txt-blastCount", typeof(Text));
		Set(screen, "StarTournamentContent", Add(main, "StarTournamentContent"));
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Level n's file with the given (old, new) replacements, in place of the shipped one.
	/// </summary>
	public static void EditLevel(int n, params string[] replacements)
	{
		string text = Resources.Load<TextAsset>("Xmls/Levels/Level-" + n).text;
		for (int i = 0; i < replacements.Length; i += 2)
			text = text.Replace(replacements[i], replacements[i + 1]);
		EngineLoop.SetResource("Xmls/Levels/Level-" + n, new TextAsset(text));
	}

	/// <summary>
	/// Opens level n's booster screen as the map does; the caller presses Play.
	/// </summary>
	public static BoostScreen OpenBoostScreen(int n)
	{
		UserProfile.SetCurrentLevel(n);
		BoostScreen boost = StackManager.Instance.SpawnUIScreen("BoostScreen").GetComponent<BoostScreen>();
		EngineLoop.RunFrames(1);
		return boost;
	}

	/// <summary>
	/// Starts level n from its booster screen and runs until the board takes moves.
	/// </summary>
	public static GamePlay Play(int n)
	{
		return Play(OpenBoostScreen(n));
	}

	public static GamePlay Play(BoostScreen boost)
	{
		boost.OnPlayButtonPressed(null);
		EngineLoop.RunSeconds(9f);
		return GamePlay.instance;
	}

	/// <summary>
	/// Level 1 laid out with one move and a target that any match reaches.
	/// </summary>
	public static TextAsset OneMoveLevel()
	{
		string level = Resources.Load<TextAsset>("Xmls/Levels/Level-1").text;
		return new TextAsset(level.Replace("<NoOfMoves>20<", "<NoOfMoves>1<").Replace("<TargetScore>2000<", "<TargetScore>20<"));
	}

	/// <summary>
	/// Plays level n, laid out as OneMoveLevel, from its booster screen; lets the level complete
	/// screen show its results and presses Next there.
	/// </summary>
	public static LevelComplete Win(int n)
	{
		EngineLoop.SetResource("Xmls/Levels/Level-" + n, OneMoveLevel());
		return Win(OpenBoostScreen(n));
	}

	public static LevelComplete Win(BoostScreen boost)
	{
		var move = Play(boost).FindPossibleMove();
		Swipe(move[0], move[1]);
		EngineLoop.RunSeconds(3f);
		LevelComplete complete = StackManager.Instance.PeekScreen().GetComponent<LevelComplete>();
		complete.OnNextButtonPressed(null);
		EngineLoop.RunSeconds(1f);
		return complete;
	}

	/// <summary>
	/// Drags the first piece onto the second, as the touch library reports a finger doing it, and
	/// runs until the board is still.
	/// </summary>
	public static void Swipe(BlockManager from, BlockManager to)
	{
		Vector2 start = ScreenPoint(from), end = ScreenPoint(to);
		IT_Gesture.RaiseTouchDown(start);
		IT_Gesture.RaiseDragging(new DragInfo { pos = end, delta = end - start });
		IT_Gesture.RaiseTouchUp(end);
		RunUntilStill();
	}

	public static void Touch(BlockManager block)
	{
		IT_Gesture.RaiseTouchDown(ScreenPoint(block));
		RunUntilStill();
	}

	static void RunUntilStill()
	{
		EngineLoop.RunFrames(2);
		for (int frame = 0; frame < 60 * 30 && GamePlay.instance != null && (GamePlay.instance.isDoneAfterMoveCalled || GamePlay.instance.inSugerCrush); frame++)
			EngineLoop.RunFrames(1);
		EngineLoop.RunSeconds(3f);
	}

	/// <summary>
	/// Where the board camera (orthographic, size 5) shows the cell.
	/// </summary>
	static Vector2 ScreenPoint(BlockManager block)
	{
		Camera camera = GameProcess.instance.boardCam;
		Vector3 offset = block._Block.position - camera.transform.position;
		return new Vector2((offset.x / (5f * camera.aspect) + 1f) / 2f * Screen.width, (offset.y / 5f + 1f) / 2f * Screen.height);
	}
}
