using UnityEngine;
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

}
