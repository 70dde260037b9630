using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
#if UNITY_EDITOR
using UnityEditor;
#endif

public partial class GamePlay : MonoBehaviour
{
	public static GamePlay instance;
	int Departure;
	int Boarding;

	int starSet;
	public int starsInLevel;

	public bool ingCollecting;

	bool finishMoveCalled = false, shownBlackBg, splashDone, pingForMatchSound, shuffling, powerGenerated, jarDestroyed, jellyLowDone, jellyHighDone,
		wallnutBreakFullDone, wallnutBreakHalfDone, frozenBreak;
	public bool helpLevel, isDoneAfterMoveCalled;

	/***********************************************************/
	//Powerups All of these are hide in inspector
	[HideInInspector]
	public bool fillPrincess, isStickUsed, gameComplete, noMatchCase, gameOver;

	[HideInInspector]
	public bool sugerCrushComplete, askedOnce, swapPowerUsedInLevel, isRainbowAndOtherPower;
	/***********************************************************/





	/***********************************************************/
	//Help variables
	private int newCandyCounter;


	[HideInInspector]
	public bool isHelpOn;
    [HideInInspector]
    public int SimpleMatchHelpCount, StripeHelpCount, helpMatch5Stage, BombHelpCount, RainbowHelpCount, RainbowBombHelpCount, level6HelpCount, FrozenFruitHelpCount,
SmallWormHelpCount, BubbleJellyHelpCount, popsticleHelpCount, FruitBasketHelpCount, WobbleToyHelpCount, SpreadJellyHelpCount, level38HelpCount,
IngredientHelpCount, LicoriseTinHelpCount, CoconutHelpCount, bigWormHelpCount, powerLevelHammerHelpCount, powerLevelHStripeHelpCount,
powerLevelVStripeHelpCount, honeyCombHelpCount, PowerBreakHelpCount, WireCandyHelpCount, PositiveObjectHelpCount, BirdHelpCount,
PizzaHelpCount, ColoredTinHelpCount, SixLayerHelpCount, TeleporterHelpCount, MovableWormHelpCount, ColoredFruitBasketHelpCount, CakeHelpCount, LicorizeMachineHelpCount,
MoldHelpCount, ColorChangerHelpCount, CageOpenCloseHelpCount, TinGeneratorHelpCount, WormEggHelpCount, helpMatchPowerCombStage
, LargePizzaHelpCount, HoneyBeeHelpCount, BigJawBreakerHelpCount, BubbleMachineHelpCount, OpenCloseHelpCount
, BigWormWithMoreHealthHelpCount, SurpriseBombHelpCount, JuicerMachineHelpCount, FruitTartHelpCount;

    private int hitCount;
	[HideInInspector]
	public int totalStone, totalPrincess, totalIng;

	[HideInInspector]
	public int jellyCounter, onBoardJelly, stoneCounter, princessCounter;

	[HideInInspector]
	public int ingCounter;

	[HideInInspector]
	public int TotalColumnCount;
	[HideInInspector]
	public int TotalRowCount;

	[HideInInspector]
	public int posBugInterval;
	[HideInInspector]
	public int negBugInterval;

	[HideInInspector]
	public int levelScore;

	[HideInInspector]
	public int helpSurprisePowerStage, helpMatchRabbitStage,
				   helpMatchNewGiftStage, helpMatchOnfireStage, helpMatchBossStage, helpMatchBoss2Stage,
				   helpMatchBoss3Stage, helpMatchBirdStage, RescueUseCountInLevel, helpMatchWrapperStage, helpMatch8Stage;

	[HideInInspector]
	public int totalBoss, bossAttackInterval, bossHealthCount, bossNo,
				   helpSwapPowerStage, helpCountPowerStage, totalStartTarget;

	Transform ObjectiveRootContainer;

	[HideInInspector]
	public bool randomPlaceForPowerGenerator;

	public GameObject healthBar;

	[HideInInspector]
	public bool ShowTournamentParticle;
	[HideInInspector]
	public int TournamentBlastCounter;
	[HideInInspector]
	public Text LevelScoreTxt;
	Text ingTxt, princessTxt, jellyTxt, stoneTxt;
	#region Top Spider
	[HideInInspector]
	public int topSpiderCounter, topSpiderAddMove, topSpiderAddCounter, spiderInterval;
	bool isSSCombination, isOtherCombination;
	int movecntforSText;
	#endregion

	#region Update Database
	bool shouldCallBoostPowers, shouldCallTrophyPowers, shouldCallVideoRewardPowers;
	int previousLevelStars;
	#endregion

	public int CurrentAddedSpaceRow, CurrentAddedSpaceColumn;
	public bool CatPathLeftRight;

	#region Shuffling Child Card
	bool SetGamePlayCallFlag;

	#endregion

	#region SOUND HANDLING
	int SoundNo, PowerBlockCount, BirdCount;
	#endregion


	bool bossAttackAvailableMoreThenHalf;
	public int BossDizzinessFlag;
	private int totalbossAttackBlock;
	private bool doneCheckingColorGenerator;
	private bool successfullMove;
	public int successfullMoves;
	int totalOfObjectiveCounter;
	public bool inSugerCrush;
	int GlassPairNo;

	[HideInInspector]
	public bool changeInSequence, spreadJamUsed;
	int Bombcount;
	bool pinkWormJumpDone, pinkWormThrowDone, pinkWormLaughDone, PinkWormMakeHurdleDone;
	public bool BossThrowCrystlePowerFlag;

	int WireCandyBreak, CageBreakSound, spreadJamReduced, licoriseMachineLayerReduced,
		ParachuteCollectSound, OneLayer, TwoLayer, ThreeLayer, WallNutFull, WallNutHalf;

	bool coconutFull, coconutHalf;

	int WoodenTopCount, WoodenBreakCount;

	int ProcessCnt;
	bool jawBreakerDestroyDone, bigJawBreakerLayerDone, bigJawBreakerDestroyDone;

	int wormDeathSoundCounter, singleLayerMovingWormDeath, doubleLayerMovingWormDeath, singleLayerStaticWormDeath, doubleLayerStaticWormDeath, singleLayerFlyingWormDeath, doubleLayerFlyingWormDeath;

	int collectionCnt;

	int FruitSound;
	int shellSoundCount, PopCornChocolateCount;
	bool wormEggBreakDone;
	bool cageBreakDone, birdFlyDone, cageOpenDone, cageCloseDone;
	int collectedOpenCloseCounter;
	bool OvenOpenClose, OvenOpenClose_Bounce;
	int cakeBoxCnt, cakecollectCnt;
	bool minePieceCutDone, fishThrowingDone, juiceMachineFillDone, pinkWormAngryDone, pinkWormAngry2Done;
	int MultiColorStickBreak;

	public int cumulatedScore;
	float HoneyCombDelay, CandyCollectDelay;
	int HBeeCount;
	bool wormOnBoard;
	bool spiderLaugh;

	bool curruntlyShowingScore;
}
