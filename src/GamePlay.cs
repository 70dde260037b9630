using System.Collections.Generic;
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
, BigWormWithMoreHealthHelpCount, SurpriseBombHelpCount, JuicerMachineHelpCount, FruitTartHelpCount,
ShapedHCHelpCount, TwoLayerJawbreakerHelpCount;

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

	#region Board
	/// <summary>
	/// The board cells, indexed [row][column]; row 0 is the top row. Every cell of the level grid
	/// has an entry, holes included (their _BlockType is below 2).
	/// </summary>
	[HideInInspector]
	public List<List<BlockManager>> _BlockList = new List<List<BlockManager>>();
	// Every cell of the grid, and the cells a piece can stand in (_BlockType above 2).
	[HideInInspector]
	public List<BlockManager> totalBlockList = new List<BlockManager>(), totalUsebleBlockList = new List<BlockManager>();
	// Level flags in the order of the XML Objectives element: score, jelly, order, stone,
	// princess, ingredient, flower, special, boss, bears, quest. A flag drops to false once met.
	[HideInInspector]
	public bool[] objectives = new bool[11];
	[HideInInspector]
	public int targetScore;
	// The one, two and three star scores from the XML Star element.
	[HideInInspector]
	public List<int> starTarget = new List<int>() { 0, 0, 0 };
	[HideInInspector]
	public List<OrderManager> OrderDetails = new List<OrderManager>();
	[HideInInspector]
	public List<int> OrderNoToTrack = new List<int>();
	List<string> lst_Ordertype = new List<string>();
	// Colour numbers the boss shows (XML ColorToDisplayForBoss/ColorNoForBoss).
	[HideInInspector]
	public List<int> ColorToDisplayForBoss = new List<int>();
	// World scale of the board against the reference aspect; blasts that are placed in world space
	// multiply by it.
	float aspectDiff = 1f;
	GetHighrLowerBoundry TakeBoundry = new GetHighrLowerBoundry();
	int moveInterval;
	#endregion

	#region Pieces from the top (XML FromTop)
	// Parallel lists, one entry per FromTop id: the id, how many are left, the move interval
	// ("3" or a '/' schedule "3/5/2"), the columns ("2/5", or -1 for any) and the counter values.
	[HideInInspector]
	public List<int> topNo = new List<int>();
	[HideInInspector]
	public List<int> topCounts = new List<int>();
	[HideInInspector]
	public List<string> topInterval = new List<string>();
	[HideInInspector]
	public List<string> topColumnId = new List<string>();
	[HideInInspector]
	public List<string> topCounter = new List<string>();
	[HideInInspector]
	public List<int> topCounterId = new List<int>();
	List<int> fromTopIdToFall = new List<int>();
	List<int> doneFromTopForMove = new List<int>();
	List<int> generateBunchCandyNo = new List<int>();
	List<int> generateBunchCandyColumnId = new List<int>();
	List<int> candyBagToBringForceFully = new List<int>();
	[HideInInspector]
	public List<int> ingEntryColumns = new List<int>(), CandybagEntryColumns = new List<int>();
	[HideInInspector]
	public List<BlockManager> ingExit = new List<BlockManager>();
	int candyNoForRandomBunch;
	// The first settling of the board, when the level starts, is no move of the player's.
	bool boardGenerateMove = true;
	#endregion

	#region Move state
	List<int> affectedColumns = new List<int>();
	List<int> columnWithUpdate = new List<int>();
	List<int> DoneTeleportForThisCol = new List<int>();
	List<BlockManager> affectedBlock = new List<BlockManager>(), affectedBlockTemp = new List<BlockManager>();
	List<BlockManager> matchedBlock = new List<BlockManager>(), selectedBlocks = new List<BlockManager>();
	List<BlockManager> preDowngradedBlocks = new List<BlockManager>(), downgradedBlocks = new List<BlockManager>();
	List<BlockManager> AllElementList = new List<BlockManager>(), StoneJamAllElementList = new List<BlockManager>();
	List<BlockManager> GetEntireLineBlockList = new List<BlockManager>(), checkedForAdding = new List<BlockManager>();
	List<BlockManager> doneForMegaBlast = new List<BlockManager>(), validBlockList = new List<BlockManager>();
	List<BlockManager> chkforbirdBlock = new List<BlockManager>(), affectedColorGenerator = new List<BlockManager>();
	List<BlockManager> sixLayerDowngraded = new List<BlockManager>(), downgradedSticksList = new List<BlockManager>();
	List<BlockManager> readyMines = new List<BlockManager>(), doneMines = new List<BlockManager>();
	List<BlockManager> readyJuiceMachines = new List<BlockManager>(), readyTinMachine = new List<BlockManager>();
	List<BlockManager> readyBubbleFish = new List<BlockManager>(), readyForHoneyBee = new List<BlockManager>();
	List<GameObject> destroyedObject = new List<GameObject>();
	[HideInInspector]
	public List<StickManager> groupOfStick = new List<StickManager>(), downgradedSticks = new List<StickManager>(), afterRemoveGroupOfStick = new List<StickManager>();
	List<GameObject> LeftWithRays = new List<GameObject>(), RightWithRays = new List<GameObject>();
	Dictionary<string, List<Vector3>> CandyCollectPosition = new Dictionary<string, List<Vector3>>();
	List<Vector3> CandyFallingPositionList = new List<Vector3>();
	List<Transform> bubbleShineList = new List<Transform>();
	// Name suffixes (after "Candy_N,") of the pieces made by powers.
	List<string> powersName = new List<string>() { "V-stripe", "H-stripe", "Bomb", "Chocolate" };
	bool WrapBlastSoundCheck = true;
	bool helpMatchPowerCombFlag;
	int colorblastSoundCounter = 1, objCollectCnt, fishCollectCombo = 1, hitbyuserCount;
	float speedCount = 0.6f, candycollectDuration = 11f, boss_hit_splash_z = -7.5f;
	#endregion

	#region Objects on the board
	List<GameObject> bombContainer = new List<GameObject>(), allBombCounter = new List<GameObject>(), TNTContainer = new List<GameObject>();
	List<GameObject> colorBlastContainer = new List<GameObject>(), generateColorBlast = new List<GameObject>(), completedHoneyComb = new List<GameObject>();
	List<GameObject> colorDiamondContainer = new List<GameObject>(), generateColorDiamond = new List<GameObject>();
	List<GameObject> LockContainer = new List<GameObject>(), locksReadyToBlast = new List<GameObject>();
	List<GameObject> giftContainer = new List<GameObject>(), giftsReadyToSurprise = new List<GameObject>();
	List<GameObject> ingList = new List<GameObject>(), ingEmptyList = new List<GameObject>(), ingReadyToGet = new List<GameObject>();
	List<GameObject> candyBagList = new List<GameObject>(), colorChangerList = new List<GameObject>(), powerBlastObj = new List<GameObject>();
	List<List<GameObject>> powerBlastBigObj = new List<List<GameObject>>();
	List<int> reducedPowerBlastBigObj = new List<int>();
	List<GameObject> OpenCloseObjList = new List<GameObject>(), EMoveOpenCloseObjList = new List<GameObject>(), wormEggObjList = new List<GameObject>();
	List<GameObject> bubbleFishObjList = new List<GameObject>();
	List<GameObject> movingUpObjectList = new List<GameObject>(), movingDownObjectList = new List<GameObject>();
	List<GameObject> bugContainer = new List<GameObject>(), bugsNotToReset = new List<GameObject>(), spiderContainer = new List<GameObject>();
	List<shapedHCManager> shapedHCList = new List<shapedHCManager>(), doneShapedHC = new List<shapedHCManager>();
	[HideInInspector]
	public List<List<BlockManager>> teleportObjectsList = new List<List<BlockManager>>(), teleportColumns = new List<List<BlockManager>>();
	[HideInInspector]
	public List<List<BlockManager>> positiveAreas = new List<List<BlockManager>>();
	// The cells over each bird (princess), and those of them still under glass.
	[HideInInspector]
	public List<List<BlockManager>> princessBlocks = new List<List<BlockManager>>(), princessBlocksList = new List<List<BlockManager>>();
	// The cells of each ring, ice cream and fruit pizza; the first is the top left one.
	[HideInInspector]
	public List<List<BlockManager>> ringggBlocksList = new List<List<BlockManager>>(), iceCreamBlocksList = new List<List<BlockManager>>(), fruitPizzaBlocksList = new List<List<BlockManager>>();
	List<int> doneRingggs = new List<int>(), completedRinggg = new List<int>(), donePrincess = new List<int>();
	List<int> doneIceCreams = new List<int>(), completedIceCream = new List<int>(), doneFruitPizzas = new List<int>(), completedFruitPizza = new List<int>();
	// Honey jars ready to release their bees, with their parallel settings.
	List<int> _HcandyNo = new List<int>(), _TotalHCCount = new List<int>();
	List<string> _OnHoneyCombCount = new List<string>(), _HoneyCombColumns = new List<string>();
	int extraMove;
	#endregion

	#region Level settings read from the XML
	[HideInInspector]
	public List<int> posAreaPowersList = new List<int>(), GiftSurprisePowersList = new List<int>(), spiderSurprise = new List<int>();
	[HideInInspector]
	public List<float> posAreaPowersProb = new List<float>(), GiftSurprisePowersProb = new List<float>(), spiderSurpriseProb = new List<float>();
	[HideInInspector]
	public List<int> bossAttacksList = new List<int>(), dirForMegaBlast = new List<int>(), bossAttackBlockType = new List<int>();
	[HideInInspector]
	public List<float> bossAttacksListProb = new List<float>(), dirForMegaBlastProb = new List<float>();
	// Moving objects entering from the top or the bottom: parallel lists per object id.
	[HideInInspector]
	public List<int> topMovingObjId = new List<int>(), topMovingObjCount = new List<int>(), topMovingObjAddMove = new List<int>(), topMovingObjAddCounter = new List<int>();
	[HideInInspector]
	public List<int> bottomMovingObjId = new List<int>(), bottomMovingObjCount = new List<int>(), bottomMovingObjAddMove = new List<int>(), bottomMovingObjAddCounter = new List<int>();
	[HideInInspector]
	public List<string> topMovingObjInterval = new List<string>(), bottomMovingObjInterval = new List<string>();
	[HideInInspector]
	public List<string> topMovingObjEntryColumn = new List<string>(), bottomMovingObjEntryColumn = new List<string>();
	[HideInInspector]
	public int topSpiderInterval = 1;
	// Counts the special pieces start with when the level gives none: a bomb's countdown (XML
	// BombCounter), the moves a moves candy adds (MoveAddValue), the candies a honey jar takes
	// (ColorBlast), the hits a gift takes (GiftBlast); and how many candies a colour generator
	// recolours (colorGeneratorCount).
	[HideInInspector]
	public int BombCounterStart = 10, MoveAddValue = 5, ColorBlastCount = 10, GiftBlastCount = 3, colorGeneratorCount = 3;
	#endregion
}
