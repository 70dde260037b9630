using UnityEngine;
using System.Collections.Generic;
using System.Xml.XPath;

public partial class GameEditor : MonoBehaviour
{
    public GUISkin skn;
    bool isCreatorUpdated = false;
    bool doSavePassword = false;
    bool isSpecialUser = false;

    private GameObject Block;
    private GameObject Candy;

    public GameObject objectRoot1;
    public GameObject objectRoot11;
    public GameObject objectRoot2;
    /// <summary>
    /// Assigned at runtime rather than in the Inspector, so it stays null until the editor code
    /// picks one of the public roots.
    /// </summary>
    private GameObject objectRoot;
    /// <summary>
    /// Private and not serialized, so it starts null and must be set before use; it sits beside the
    /// two Inspector-assigned labels below.
    /// </summary>
    private TextMesh SelectedObjectText;
    public TextMesh SelectedObjectText1;
    public TextMesh SelectedObjectText2;
    int CurrentAddedRow;
    int CurrentAddedColumn;
    int CurrentAddedSpaceRow;
    int CurrentAddedSpaceColumn;

    public GameObject BlockContainer;
	public GameObject InnerGridContainer;
	public GameObject InnerGridID;
	public GameObject CandyContainer;
    public GameObject ExtraContainer;

    public GameObject blockScroll;
	public GameObject candyScroll;

    /// <summary>
    /// Reused by picking code; keeping it as a field avoids a new Ray each frame.
    /// </summary>
    Ray ray;
    /// <summary>
    /// Holds the result of the most recent raycast; it is only meaningful right after a
    /// Physics.Raycast call returns true.
    /// </summary>
    RaycastHit hit;

    public bool ks = false;
    public bool ds = false;
    public bool rachna = false;
    public bool nilesh = false;
    public bool mohil = false;
    public bool yagnesh = false;
    public bool hr = false;
    public bool pr = false;
    public bool o = false;
    public bool res = false;
    public bool dorrotec = false;
    public bool obtavan = false;
    public bool brirator = false;
    public bool lormedor = false;

    bool time = false;
    bool scoreTarget = false;
    bool ingredient = false;
    bool MultiIngredientEnable = false;
    bool princess;
    bool shapedHC;
    bool ringggUsed;
    bool fruitPizzaUsed;
    bool fillPrincess;
    bool doubleLayerPrincess;
    bool onFireOne;
    bool onFireTwo;
    bool jelly;
    bool stone;
    bool BottomFill;
    bool LeftFill;
    bool RightFill;
    bool isCone;

    bool fillBears;
    bool doubleLayerBears;
    bool bearsScreen;

    bool bears;
    bool attackScreen;

    bool boss1Screen;
    bool boss2Screen;
    bool boss3Screen;

    bool flower;
    bool boss1;
    bool boss2;
    bool boss3;
    bool bossOnFire;
    bool specialObject;
    bool order;

    bool fromTop;
    bool swipeRow;
    bool swipeCol;
    bool ProbabilityByMove;
    bool BossAttackCandyHealth;

    bool rocket2x2Health;
    bool rocket3x3Health;
    public GUISkin guiSkin;
    /// <summary>
    /// The many screen flags are independent bools, so nothing here prevents two option screens
    /// being open at once.
    /// </summary>
    bool candyScreen = false;
    bool moveCandyScreen;
    bool objectiveScreen = false;

    bool stickScreen;
    bool bugScreen;
    bool spiderScreen;
    bool diamondScreen;
    bool personScreen;
    bool princessScreen;
    bool shapedHCScreen;
    bool coneScreen;
    bool bigWormScreen;
    bool moldScreen;
    bool multiColorScreen;
    bool colorChangerScreen;
    bool wormEggScreen;
    bool honeyBeeScreen;
    bool fruitPizzaScreen;
    private bool stickWindowGenerated = false;
    private bool colorGeneratorScreen;
    private bool movingObjectScreen;
    private bool posAreaScreen;
    private bool counterScreen;
    private bool giftScreen;
    private bool PowerGeneratorScreen;
    private bool IceCreamScreen;
    private bool extraScreen;
    GameObject idsTxt;
    bool saveDialog = false;
    bool MultiboardEnabled = false;
    bool QuestModeEnable = false;
    bool MultiGoalEnable = false;

    Vector2 birdSCrollPosition;
    int xPos;
    Vector2 BirdSelectionWindow;

    Vector2 shapedHCScrollPosition;
    bool PosBugProb;
    bool NegBugProb;
    bool BossAttackProb;
    string[] OnBoardDiamond_subValue;
    bool isFirst =  false;
    /// <summary>
    /// Unassigned arrays start null; code must create them before indexing.
    /// </summary>
    string []s;
    bool  breakH;
    bool NonbreakV;
    bool NonbreakH;
    bool  changeInSequence;
    bool MovingObjFromTop;
    bool MovingObjFromBottom;
    bool onBoardReverse;
    bool randomPlace;
    bool iceCreamUsed;
    bool goalpathgridGenerated = false;
    bool SpiderFromTop;
    bool spiderProb;
    /// <summary>
    /// Private, so it is not set in the Inspector and stays null until editor code assigns a 2D
    /// Toolkit sprite collection.
    /// </summary>
    private tk2dSpriteCollectionData baseCollection;
    private bool gridGenerated = false;


    // ---- Board layout ----
    /// <summary>
    /// Rows and columns are kept as text, as the row and column fields show them; every loop
    /// parses them again. NoOfRowsForMultiBoard is the row count the stacked boards ask for.
    /// </summary>
    string NoOfRows = "9";
    string NoOfColumns = "9";
    string NoOfRowsForMultiBoard = "9";
    /// <summary>
    /// Number of stacked 9-row boards (TotalScreens in the level file) and the one shown, both
    /// counted from 1.
    /// </summary>
    int MultiBoardValue = 1;
    int LastBoardValue = 1;
    int CurrentDisplayBoard = 1;
    int CurrentDisplayBoardGoalPath = 1;
    int currentDisplayBirdWindow = 1;
    int birdLastWindow = 1;
    /// <summary>
    /// Drawing origins of the main grid and of the side panel grid; the grid builders move them
    /// cell by cell and put them back when done.
    /// </summary>
    float BlockPosition_X = -7f;
    float BlockPosition_Y = 1.2f;
    float InnerBlockPosition_X = 1.5f;
    float InnerBlockPosition_Y = 4.5f;

    // ---- Touch editing ----
    /// <summary>
    /// The palette entry picked last: its tag is the block or candy id painted on a cell, its
    /// sprite id the look. Nothing is painted while the sprite id is below 0.
    /// </summary>
    string selectedObjectTag;
    int selectedObjectSpriteID = -1;
    /// <summary>
    /// Raycast masks: layer is the board being edited (256 blocks, 1024 candies), defLayer the
    /// palette.
    /// </summary>
    int layer = 256;
    int defLayer = 512;
    bool breakV;
    int breakCountForStick = 1;
    bool inUse = true;

    // ---- IMGUI state ----
    bool blockScreen = true;
    /// <summary>
    /// Becomes true once LoadLevel has filled the level data; the windows are drawn from then on.
    /// </summary>
    bool levelLoaded = false;
    string modeText = "Moves";
    Vector2 scrollPosition;
    Vector2 scrollPosition3;
    Vector2 scrollPositionbuttons;
    int yPoss = 40;
    int cone_Y = 40;

    // ---- Level settings (the level file's fields, as text where the editor shows text) ----
    string Colors;
    string author;
    string moveORtime;
    bool movesForLevel;
    string IdealRemainingMoves;
    string star1;
    string star2;
    string star3;
    bool TopFill;
    bool MovingMode;
    string targetScore;
    bool targetingJelly;
    string targetJelly;
    string targetIngredient;
    string ingredientExitCol;
    string ingredientEntryCol;
    string spObjCount;
    string CandybagEntryCol;
    bool isPrincessObj;

    /// <summary>
    /// Orders: one flag and one count per order id, filled with OrdersNo entries by Start.
    /// </summary>
    const int OrdersNo = 54;
    List<bool> Orders = new List<bool>();
    List<string> OrdersCount = new List<string>();

    /// <summary>
    /// Objects that fall from the top, indexed by object id (54 to 60 are the seven diamonds):
    /// flag, count, interval, entry column and counter.
    /// </summary>
    const int TopObjectsNo = 62;
    List<bool> top;
    List<string> topCount;
    List<string> topInterval;
    List<string> topColumn;
    List<string> topCounter;
    string blueDiamondEntryCol;
    string orangeDiamondEntryCol;
    string purpleDiamondEntryCol;
    string yellowDiamondEntryCol;
    string greenDiamondEntryCol;
    string redDiamondEntryCol;
    string pinkDiamondEntryCol;
    List<string> OnTopBlueDiamond_value;
    List<string> OnTopOrangeDiamond_value;
    List<string> OnTopPurpleDiamond_value;
    List<string> OnTopYellowDiamond_value;
    List<string> OnTopGreenDiamond_value;
    List<string> OnTopRedDiamond_value;
    List<string> OnTopPinkDiamond_value;
    string OnBoardDiamond_count;
    List<string> OnBoardDiamond_value;
    string colorDiamondCount;
    string diamondExitCol;

    // Colour probabilities by move: lap stages, each with its move interval and 7 colour values.
    string lap;
    List<string> byMoveInterval;
    List<List<string>> ColorToDisplayProbByMove;

    // Bosses. Colour flags and probabilities are indexed by colour number 1 to 7.
    string bossAttackInterval;
    string boss1HealthCount;
    string boss2HealthCount;
    string boss3HealthCount;
    List<bool> ColorToDisplayForBoss;
    List<string> ColorToDisplayProbForBoss;
    const int BossAttacksNo = 34;
    List<bool> boss1AttacksList;
    List<string> boss1AttacksListProb;
    List<bool> boss2AttacksList;
    List<string> boss2AttacksListProb;
    List<bool> boss3AttacksList;
    List<string> boss3AttacksListProb;
    string stripeHEnergy;
    string stripeVEnergy;
    string stripeLEnergy;
    string stripeREnergy;
    string bombEnergy;
    string rainbowEnergy;
    string combEnergy;
    string MatchProbForEdgeBlocks;
    string MatchProbForEdgeBlocksRandom;
    string rocket2x2HealthValue;
    string rocket3x3HealthValue;
    string totalMatchForOnFire;
    List<bool> dirForMegaBlast;
    List<string> dirForMegaBlastProb;

    // Multi-board goal paths: one list of "row_col" cells per board.
    List<List<string>> Goalpath;
    /// <summary>
    /// Teleport cells as "row_col"; a removed one stays as "cleared" so the others keep their
    /// numbers.
    /// </summary>
    List<string> teleportBlocks;
    List<string> HoneyBeereInfo;

    /// <summary>
    /// Pieces placed by position. Each kind has a fixed number of slots; an unused slot holds
    /// "-1". Row and column of a piece both hold its shape id.
    /// </summary>
    int totalAvailablePrincess = 15;
    int totalAvailableShapedHC = 15;
    int totalAvailableBears = 10;
    int totalAvailableRing = 10;
    const int ConesNo = 5;
    const int PosAreasNo = 15;
    List<bool> customDesign;
    List<string> princessX;
    List<string> princessY;
    List<string> princessRow;
    List<string> princessCol;
    List<bool> flipShape;
    List<string> shapedHCX;
    List<string> shapedHCY;
    List<string> shapedHCRow;
    List<string> shapedHCCol;
    List<string> shapedHCColor;
    List<string> shapedHCCount;
    List<string> ringggX;
    List<string> ringggY;
    List<string> ringggHealth;
    List<string> fruitPizzaX;
    List<string> fruitPizzaY;
    List<string> fruitPizzaId;
    List<string> iceCreamX;
    List<string> iceCreamY;
    List<string> iceCreamShape;
    List<string> iceCreamCount;
    List<string> coneX;
    List<string> coneY;
    List<string> coneRow;
    List<string> coneCol;
    List<string> coneVariationId;
    List<string> bearsX;
    List<string> bearsY;
    List<string> bearsRow;
    List<string> bearsCol;
    List<bool> flipShapeBears;
    List<string> posAreaX;
    List<string> posAreaY;
    List<string> posAreaWidth;
    List<string> posAreaHeight;

    // Cells covered by each placed piece and the preview objects spawned for them.
    List<List<int>> princessBlockRowList = new List<List<int>>();
    List<List<int>> princessBlockColList = new List<List<int>>();
    List<List<int>> bearsBlockRowList = new List<List<int>>();
    List<List<int>> bearsBlockColList = new List<List<int>>();
    List<List<int>> ringggBlockRowList = new List<List<int>>();
    List<List<int>> ringggBlockColList = new List<List<int>>();
    List<List<int>> fruitPizzaBlockRowList = new List<List<int>>();
    List<List<int>> fruitPizzaBlockColList = new List<List<int>>();
    List<List<int>> fruitPizzaIdList = new List<List<int>>();
    List<List<int>> iceCreamBlockRowList = new List<List<int>>();
    List<List<int>> iceCreamBlockColList = new List<List<int>>();
    List<List<int>> coneBlockRowList = new List<List<int>>();
    List<List<int>> coneBlockColList = new List<List<int>>();
    List<GameObject> ringObjects = new List<GameObject>();
    List<GameObject> fruitPizzaObjects = new List<GameObject>();
    List<GameObject> iceCreamObjects = new List<GameObject>();
    List<GameObject> coneObjects = new List<GameObject>();
    List<GameObject> shapedHcObjects = new List<GameObject>();

    // Counters and values of the special candies.
    string bombCounter;
    string counterObjCount;
    string colorBlastCount;
    string giftCount;
    string lockCounter;
    string extraTime;
    string extraMove;
    string colorGeneratorCount;
    List<bool> candyColorsToChange;
    List<string> moldCandyId;
    List<string> multiColorCandyId;
    const int CandyIdsNo = 30;
    string onBoardPowerProb;
    string onBoardPowers;
    string onBoardWormProb;
    string onBoardReverseIds;

    // Bugs and spiders: moves and what their surprises give, by index, with a probability each.
    string eggPosAddMove;
    string posBugMove;
    string negBugMove;
    string spiderMove;
    string topSpiderCounter;
    string topSpiderInterval;
    string topSpiderAddMove;
    List<bool> posBugSurprise;
    List<string> posBugSurpriseProb;
    List<bool> negBugSurprise;
    List<string> negBugSurpriseProb;
    List<bool> spiderSurprise;
    List<string> spiderSurpriseProb;
    /// <summary>
    /// Per-colour counts given by bug surprises; "-1" means not set, and such a count is not
    /// written.
    /// </summary>
    string normalMoveCount, blueMoveCount, orangeMoveCount, purpleMoveCount, yellowMoveCount, greenMoveCount, redMoveCount, pinkMoveCount;
    string normalHcCount, blueHcCount, orangeHcCount, purpleHcCount, yellowHcCount, greenHcCount, redHcCount, pinkHcCount;
    string normalGiftCount, blueGiftCount, orangeGiftCount, purpleGiftCount, yellowGiftCount, greenGiftCount, redGiftCount, pinkGiftCount;
    string normalTimeCount, blueTimeCount, orangeTimeCount, purpleTimeCount, yellowTimeCount, greenTimeCount, redTimeCount, pinkTimeCount;
    string normalLockCount, blueLockCount, orangeLockCount, purpleLockCount, yellowLockCount, greenLockCount, redLockCount, pinkLockCount;
    string frogMoveCount;

    // Power lists: which powers a source may give (by slot) and the probability of each.
    List<bool> powerBlockPowerList;
    List<string> powerBlockPowerProb;
    List<bool> PosAreaPowerList;
    List<string> PosAreaPowerProb;
    List<bool> powerList;
    List<string> powerProb;
    List<bool> powerGeneratorPowerList;
    List<string> powerGeneratorPowerProb;
    List<bool> wormOnBoardList;
    List<string> wormOnBoardProb;
    List<bool> wormFromTopList;
    List<string> wormFromTopProb;

    // Objects that move in from the top or the bottom, 7 slots each.
    const int MovingObjectsNo = 7;
    List<bool> topMovingObj;
    List<string> topMovingObjCount;
    List<string> topMovingObjInterval;
    List<string> topMovingObjAddMove;
    List<bool> bottomMovingObj;
    List<string> bottomMovingObjCount;
    List<string> bottomMovingObjInterval;
    List<string> bottomMovingObjAddMove;
    string movingObjTopExitCol;
    string movingObjBottomExitCol;
    string movingObjTopEntryCol;
    string movingObjBottomEntryCol;

    // Swiping rows and columns: flag, direction and interval per row or column id.
    List<bool> swipeRowId;
    List<string> swipeRowDirection;
    List<string> swipeRowInterval;
    List<bool> swipeColId;
    List<string> swipeColDirection;
    List<string> swipeColInterval;

    /// <summary>
    /// Sticks between two cells: parallel lists, entry i of each describes the same stick. The
    /// ids are integers kept as text.
    /// </summary>
    List<string> stickBlock1RowId;
    List<string> stickBlock1ColId;
    List<string> stickBlock2RowId;
    List<string> stickBlock2ColId;
    List<bool> isStickBreakable;
    List<string> stickBreakCount;

}
