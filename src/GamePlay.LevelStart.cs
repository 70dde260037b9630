/*
 * Runs the start of a level and places any boost powers chosen before it. SetGamePlay is a
 * coroutine that first finds the UI text fields for each active objective and adds every grid
 * block to affectedBlock. It then picks at most one tutorial component for the current level and
 * waits for the column check to finish. Last, it either unpauses and places boost powers or leaves
 * control to the tutorial, and it starts the episode's background music.
 * CallPlaceSelectedBoostPowers uses the mode 0 count from GetNormalCandyBlock to decide whether
 * the boost powers can be placed now or must wait, in which case it sets shouldCallBoostPowers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using LannoLin.Controllers;
using DG.Tweening;
using Facebook.Unity;
using System.Xml.XPath;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Must be run through StartCoroutine, because it yields several times and starts nested
	/// coroutines whose completion it waits for.
	/// </summary>
	public IEnumerator SetGamePlay()
	{
		movecntforSText = 5;

		scoreAnim(100.ToString(), new Vector3(100, -100, -2), -1);

		// Every block in every positive area gets its background sprite swapped. Each block must
		// have a child named "BgBox(Clone)" holding a tk2dSprite, or the chained GetComponent call
		// throws.
		foreach (List<BlockManager> ob in positiveAreas)
		{
			foreach (BlockManager bm in ob)
			{
				bm._Block.Find("BgBox(Clone)").GetComponent<tk2dSprite>().SetSprite("Positive-area-pattern");
			}
		}

		LevelScoreTxt = GamePlayUI.instance.ScoreContainer.Find("txt-score").GetComponent<Text>();

		// The flag is set before the first yield, so it is already true while the coroutine waits
		// below.
		SetGamePlayCallFlag = true;

		// If the fire help view is showing, setup waits until it closes. Otherwise it waits a
		// fixed second before going on.
		if (GamePlayUI.instance.onFireHelpViewFlag)
			yield return new WaitUntil(() => !GamePlayUI.instance.onFireHelpViewFlag);
		else
			yield return new WaitForSeconds(1f);

		helpMatchPowerCombFlag = true;

		GamePlayUI.instance.StopInGamePowerAnim();

		Departure = 0;
		Boarding = TotalRowCount;

		GamePlayUI.instance.isHelpOnScreen = true;
		GamePlayUI.instance.isPowerInUse = false;

		ObjectiveRootContainer = GamePlayUI.instance.ObjectiveRoot;

		// Index 1 and index 2 are read without a length check, so objectives must have at least
		// three entries. Indexes 3, 4 and 5 are guarded by Length. For example, with Length 4 only
		// the stone text is looked up among the guarded ones.
		if (objectives [1]) {
			Transform tempObj = ObjectiveRootContainer.Find ("ObjJelly");
			if (tempObj != null) {
				jellyTxt = tempObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}
		if (objectives.Length > 3 && objectives [3]) {
			Transform tempObj = ObjectiveRootContainer.Find ("ObjStone");
			if (tempObj != null) {
				stoneTxt = tempObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}

		if (objectives.Length > 5 && objectives [5]) {
			Transform tempObj = ObjectiveRootContainer.Find ("ObjIng");
			if (tempObj != null) {
				ingTxt = tempObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}
		if (objectives.Length > 4 && objectives [4]) {
			Transform tempObj = ObjectiveRootContainer.Find ("ObjPrincess");
			if (tempObj != null) {
				princessTxt = tempObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}

		// Each order's counter text is found by appending its OrderNo to "img-gameobjective-".
		// Orders whose container is missing keep their previous OrderText.
		if (objectives [2]) {
			Transform tempObj = null;
			for (int i = 0; i < OrderDetails.Count; i++) {
				tempObj = ObjectiveRootContainer.Find ("img-gameobjective-" + OrderDetails [i].OrderNo);
				if (tempObj != null) {
					OrderDetails [i].OrderText = tempObj.Find ("txt-Count").GetComponent<Text> ();
				}
				// Orders numbered 6 or less add a candy type name one higher than the order
				// number, so OrderNo 2 adds "Candy_3". The Contains check keeps names unique when
				// two orders share a number. Orders above 6 add nothing.
				if (OrderDetails [i].OrderNo <= 6) {
					if (!lst_Ordertype.Contains ("Candy_" + (OrderDetails [i].OrderNo + 1))) {
						lst_Ordertype.Add ("Candy_" + (OrderDetails [i].OrderNo + 1));
					}
				}
			}
		}

		// Input stays disabled through the whole setup. This method turns it back on only in the
		// non-help branch, after the boost powers are placed.
		InputController.Instance.DisableInput ();


		// Every block in the grid is appended to affectedBlock before CheckAllAffectedColumns runs
		// below. Entries already in the list are kept.
		foreach (List<BlockManager> lst_blockman in _BlockList)
		{
			affectedBlock.AddRange(lst_blockman);
		}

		ObjectiveRootContainer.gameObject.SetActive (true);

		GameProcess.instance.introDone = true;

		// Save flushes the level number to storage right away instead of waiting for the
		// application to quit.
		PlayerPrefs.SetString("lastPlayedLevel", UserProfile.CurrentLevel.ToString());
		PlayerPrefs.Save();

		// This is reset on every run and becomes true only when a matching help case below runs.
		helpLevel = false;

		bool isStorystep = false;
		// Tutorials are considered only when Constants.showHelp is set and
		// GetCurrentRunningSpecialTheme returns an empty string.
		if (Constants.showHelp && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
		{
			if(GamePlayUI.instance.HelpDetails != null && GamePlayUI.instance.HelpDetails.lst_HelpDetails.Count > 0)
			{
				// Find returns the first entry whose HelpLevel equals the current level, or null
				// when this level has no tutorial entry.
				var helpData = GamePlayUI.instance.HelpDetails.lst_HelpDetails.Find (o => o.HelpLevel == UserProfile.CurrentLevel);
				if (helpData != null) {
					// Nearly every case does the same things: it sets helpLevel and isHelpOn, sets
					// its own counter to 1, and adds the matching tutorial component to this
					// GameObject. A HelpDesc that matches no case leaves helpLevel false, so the
					// level starts as a normal one.
					switch (helpData.HelpDesc) {
						case "simplematchhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.SimpleMatchHelpCount = 1;
								this.transform.gameObject.AddComponent<SimpleMatchHelp> ();
								break;
							}
						case "stripehelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.StripeHelpCount = 1;
								this.transform.gameObject.AddComponent<StripeHelp> ();
								break;
							}
						case "bombhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.BombHelpCount = 1;
								this.transform.gameObject.AddComponent<BombHelp> ();
								break;
							}
						case "rainbowhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.RainbowHelpCount = 1;
								this.transform.gameObject.AddComponent<RainbowHelp> ();
								break;
							}
						case "rainbow_bombhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.RainbowBombHelpCount = 1;
								this.transform.gameObject.AddComponent<RainbowBombHelp> ();
								break;
							}
						case "frozenfruithelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.FrozenFruitHelpCount = 1;
								this.transform.gameObject.AddComponent<FrozenFruitHelp> ();
								break;
							}
						case "bigwormhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.bigWormHelpCount = 1;
								this.transform.gameObject.AddComponent<BigWormHelp> ();
								break;
							}
						// The hammer, horizontal stripe and vertical stripe cases all add
						// PowerLevelHelp. They differ only in which counter they set to 1.
						case "hammer_powerhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.powerLevelHammerHelpCount = 1;
								this.transform.gameObject.AddComponent<PowerLevelHelp> ();
								break;
							}
						case "honeycombhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.honeyCombHelpCount = 1;
								this.transform.gameObject.AddComponent<HelpMatchHonyComb> ();
								break;
							}
						case "smallwarmhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.SmallWormHelpCount = 1;
								this.transform.gameObject.AddComponent<SmallWormHelp> ();
								break;
							}
						case "bubblejellyhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.BubbleJellyHelpCount = 1;
								this.transform.gameObject.AddComponent<BubbleJellyHelp> ();
								break;
							}
						case "horizontal_stripehelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.powerLevelHStripeHelpCount = 1;
								this.transform.gameObject.AddComponent<PowerLevelHelp> ();
								break;
							}
						case "vertical_stripehelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.powerLevelVStripeHelpCount = 1;
								this.transform.gameObject.AddComponent<PowerLevelHelp> ();
								break;
							}
						case "ingredienthelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.IngredientHelpCount = 1;
								this.transform.gameObject.AddComponent<IngredientHelp> ();
								break;
							}
						case "licorisetinhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.LicoriseTinHelpCount = 1;
								this.transform.gameObject.AddComponent<LicoriseTinHelp> ();
								break;
							}
						case "coconuthelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.CoconutHelpCount = 1;
								this.transform.gameObject.AddComponent<CoconutHelp> ();
								break;
							}
						case "popsticlehelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.popsticleHelpCount = 1;
								this.transform.gameObject.AddComponent<PopsticleHelp> ();
								break;
							}
						case "gumballhelp":
							{
								helpLevel = true;
								isHelpOn = true;
								this.FruitBasketHelpCount = 1;
								this.transform.gameObject.AddComponent<GumBallHelp> ();
								break;
							}
						case "wobbletoyhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.WobbleToyHelpCount = 1;
								this.transform.gameObject.AddComponent<WobbleToyHelp> ();
								break;
							}
						case "spreadjelluhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.SpreadJellyHelpCount = 1;
								this.transform.gameObject.AddComponent<SpreadJellyHelp> ();
								break;
							}
						case "pizzahelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.PizzaHelpCount = 1;
								this.transform.gameObject.AddComponent<PizzaHelp> ();
								break;
							}
						case "coloredtinhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.ColoredTinHelpCount = 1;
								this.transform.gameObject.AddComponent<ColoredTinHelp> ();
								break;
							}
						case "pwoerbreakobject":
							{
								isHelpOn = true;
								helpLevel = true;
								this.PowerBreakHelpCount = 1;
								this.transform.gameObject.AddComponent<PowerBreakHelp> ();
								break;
							}
						case "wirecandyhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.WireCandyHelpCount = 1;
								this.transform.gameObject.AddComponent<WireCandyHelp> ();
								break;
							}
						case "positiveobjectivehelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.PositiveObjectHelpCount = 1;
								this.transform.gameObject.AddComponent<PositiveObjectHelp> ();
								break;
							}

						case "sixlayerhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.SixLayerHelpCount = 1;
								this.transform.gameObject.AddComponent<SixLayerHelp> ();
								break;
							}
						case "teleporterhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.TeleporterHelpCount = 1;
								this.transform.gameObject.AddComponent<TeleporterHelp> ();
								break;
							}
						case "movablewormhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.MovableWormHelpCount = 1;
								this.transform.gameObject.AddComponent<MovableWormHelp> ();
								break;
							}
						case "coloredgumballhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.ColoredFruitBasketHelpCount = 1;
								this.transform.gameObject.AddComponent<ColoredGumBallHelp> ();
								break;
							}
						case "cakehelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.CakeHelpCount = 1;
								this.transform.gameObject.AddComponent<CakeHelp> ();
								break;
							}
						case "largepizzahelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.LargePizzaHelpCount = 1;
								this.transform.gameObject.AddComponent<LargePizzaHelp> ();
								break;
							}
						case "licorisemachinehelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.LicorizeMachineHelpCount = 1;
								// This case also writes 0 to the "HelpDone" preference before
								// adding its component.
								PlayerPrefs.SetInt ("HelpDone", 0);
								this.transform.gameObject.AddComponent<LicorizeMachineHelp> ();
								break;
							}
						case "moldhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.MoldHelpCount = 1;
								this.transform.gameObject.AddComponent<MoldHelp> ();
								break;
							}
						case "colorchangerhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.ColorChangerHelpCount = 1;
								this.transform.gameObject.AddComponent<ColorChangerHelp> ();
								break;
							}
						case "cageopenclosehelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.CageOpenCloseHelpCount = 1;
								this.transform.gameObject.AddComponent<CageOpenCloseHelp> ();
								break;
							}
						case "tingeneratorhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.TinGeneratorHelpCount = 1;
								this.transform.gameObject.AddComponent<TinGeneratorHelp> ();
								break;
							}
						case "wormegghelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.WormEggHelpCount = 1;
								this.transform.gameObject.AddComponent<WormEggHelp> ();
								break;
							}
						case "honeybeehelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.HoneyBeeHelpCount = 1;
								this.transform.gameObject.AddComponent<HoneyBeeHelp> ();
								break;
							}
						case "bigjawbreakerhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.BigJawBreakerHelpCount = 1;
								this.transform.gameObject.AddComponent<BigJawBreakerHelp> ();
								break;
							}
						case "bubblemachinehelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.BubbleMachineHelpCount = 1;
								this.transform.gameObject.AddComponent<BubbleMachineHelp> ();
								break;
							}
						// This case sets neither helpLevel nor isHelpOn, so the level continues
						// down the non-help path below.
						case "touch3DHelp":
							{
								if (UnityEngine.SystemInfo.deviceName != "iPad6,7" && Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "EN" && AudioManager.currentDevice != "iPad6,7") {
								}
								break;
							}
						case "openclosehelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.OpenCloseHelpCount = 1;
								this.transform.gameObject.AddComponent<OpenCloseHelp> ();
								break;
							}
						case "bigwormwithmorehealthhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.BigWormWithMoreHealthHelpCount = 1;
								this.transform.gameObject.AddComponent<BigWormWithMoreHealthHelp> ();
								break;
							}
						case "surprisebombhelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.SurpriseBombHelpCount = 1;
								this.transform.gameObject.AddComponent<HelpSurpriseBomb> ();
								break;
							}
						case "juicermachinehelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.JuicerMachineHelpCount = 1;
								this.transform.gameObject.AddComponent<JuicerMachineHelp> ();
								break;
							}
						case "fruittarthelp":
							{
								isHelpOn = true;
								helpLevel = true;
								this.FruitTartHelpCount = 1;
								this.transform.gameObject.AddComponent<FruitTartHelp> ();
								break;
								}
				} 
				}
			}
		}

		successfulMoveLogic();

		// The column check over the affectedBlock list filled above must finish before pausing,
		// hints or input are changed.
		yield return StartCoroutine(CheckAllAffectedColumns(true));

		// On a level without a tutorial, the hint is stopped and then started again. The game is
		// unpaused unless objectives[8] is set. Boost powers are placed before input is enabled,
		// so the player cannot move while they are placed.
		if (!helpLevel)
		{
			GamePlayUI.instance.isHelpOnScreen = false;
			MatchIndicator.instance.StopHint();
			MatchIndicator.instance.StartHint();
			if (!isStorystep && !objectives[8])
				GamePlayUI.instance.isGamePaused = false;

			yield return StartCoroutine(CallPlaceSelectedBoostPowers());
			InputController.Instance.EnableInput();
		}

		// On a tutorial level, the game is unpaused unless helpMatchBoss3Stage is 1. Input stays
		// disabled here.
		if ((helpLevel) && !isStorystep && helpMatchBoss3Stage != 1)
		{
			GamePlayUI.instance.isGamePaused = false;
		}

		// The episode is the level number divided by 30, rounded up. Level 30 gives 1, level 31
		// gives 2 and level 60 gives 2.
		int EpisodeNo = UserProfile.CurrentLevel % 30 == 0 ?
							UserProfile.CurrentLevel / 30 : (UserProfile.CurrentLevel / 30) + 1;

		// SoundNo cycles through 1, 2 and 3: episodes 1, 2 and 3 map to themselves and episode 4
		// maps back to 1. It is used as a 1-based index, so GameplayBgSounds needs at least three
		// clips.
		int temp = EpisodeNo % 3;
		SoundNo = temp == 0 ? 3 : temp;

		if (AudioManager.isMusicEnabled)
		{
			GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.GameplayBgSounds[SoundNo - 1];
			// The volume starts at 0.3 and DOFade raises it to 1 over one second.
			GamePlayUI.instance.gameplayBG.volume = 0.3f;
			GamePlayUI.instance.gameplayBG.DOFade(1, 1);
			GamePlayUI.instance.gameplayBG.loop = true;
			GamePlayUI.instance.gameplayBG.audio_play();
		}
	}

	/// <summary>
	/// Collects grid blocks by one of two filters. Mode 0 keeps blocks that have a candy, a
	/// _BlockType from 42 to 51 inclusive, and a candy tag of "0". Mode 1 keeps blocks of five
	/// listed types whose candy is missing or has one of the listed tags. Any other mode returns an
	/// empty list.
	/// </summary>
	List<BlockManager> GetNormalCandyBlock(int mode = 0)
	{
		List<BlockManager> lst = new List<BlockManager> ();
		foreach (List<BlockManager> lst_block in _BlockList) {
			
			foreach (BlockManager bm in lst_block) {
				if (mode == 0) {
					// The null checks come before any member access, so empty grid cells in
					// _BlockList are skipped instead of throwing.
					if (bm != null && bm._Candy != null && bm._BlockType > 41 && bm._BlockType < 52 && bm._Candy.tag == "0") {
						lst.Add (bm);
					}
				} else if (mode == 1) {
					if (bm != null) {
						if (bm._BlockType == 23 || bm._BlockType == 26 || bm._BlockType == 46 || bm._BlockType == 47 || bm._BlockType == 5)
						{
							if (bm._Candy == null || bm._Candy.tag == "0" || bm._Candy.tag == "8" || bm._Candy.tag == "43" || bm._Candy.tag == "54" ||
                                bm._Candy.tag == "13" || bm._Candy.tag == "47" || bm._Candy.tag == "51" || bm._Candy.tag == "60") {
								lst.Add (bm);
							}
						}
					}
				}
			}
		}

		return lst;
	}

	/// <summary>
	/// Starts the placement for callers that are not coroutines. It returns at once without waiting
	/// for placement to finish.
	/// </summary>
	public void PlaceGameplayPowers()
	{
		StartCoroutine(CallPlaceSelectedBoostPowers());
	}

	/// <summary>
	/// The order is fixed: the watch-video reward animation, then the trophy powers, then the boost
	/// powers, and each step waits for the one before it.
	/// </summary>
	public IEnumerator CallPlaceSelectedBoostPowers()
	{
		yield return StartCoroutine(callWatchVideoRewardAnim());
		yield return StartCoroutine(CallPlaceTrophyPowers());
		// Boost placement is skipped if this GameObject was destroyed or deactivated during the
		// earlier waits.
		if (gameObject != null && gameObject.activeSelf)
		{
			bool isPowerSelectedFromBoost = false;
			// A single power that is marked used or marked as a free power is enough to attempt
			// placement.
			foreach (PowerDetails pw in GameProcess.instance.powerDetails)
			{
				if (pw.isUsed || pw.isGetFreePower)
				{
					isPowerSelectedFromBoost = true;
					break;
				}
			}
			
			if (isPowerSelectedFromBoost)
			{
				// Placement needs at least five mode 0 blocks. With four, placement is put off and
				// shouldCallBoostPowers is set to true so it can be tried again later.
				if (GetNormalCandyBlock().Count < 5)
				{
					isPowerSelectedFromBoost = false;
					shouldCallBoostPowers = true;
				}
				
				if(isPowerSelectedFromBoost)
				{
					// The coroutine is started by its string name. shouldCallBoostPowers is
					// cleared only after that coroutine completes.
					yield return StartCoroutine("PlaceSelectedBoostPowers");
					shouldCallBoostPowers = false;
				}
			}
		}
	}
}
