using UnityEngine;

/// <summary>
/// The player's touches on the board (the touch library's IT_Gesture events): a drag from a piece
/// towards a side by side cell swaps the two, a tap on a power sets it off, and while an in-game
/// power is chosen a touch gives it its cell. It also holds the easing curves of the board's
/// tweens.
/// </summary>
public class GamePlayInput : MonoBehaviour
{
	public static GamePlayInput instance;

	// The cell the player touched last; a power made by the move appears there.
	public static BlockManager OnTouchObject;

	// Eases of the board's tweens: candies flying to the objectives, candies gathering into a new
	// power, and the fruit and ingredient collect animations.
	public AnimationCurve candycollectEase = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve EaseBackCustom = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));
	public AnimationCurve Apple = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve IngAnim = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	// A drag counts as a swipe once it has gone this part of a cell.
	public float swipeThreshold = 0.4f;

	private BlockManager touchedBlock;
	private Vector3 touchStart;
	private bool swiped;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		IT_Gesture.onTouchDownE += OnTouchDown;
		IT_Gesture.onDraggingE += OnDragging;
		IT_Gesture.onTouchUpE += OnTouchUp;
	}

	void OnDisable()
	{
		IT_Gesture.onTouchDownE -= OnTouchDown;
		IT_Gesture.onDraggingE -= OnDragging;
		IT_Gesture.onTouchUpE -= OnTouchUp;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// The board takes touches when input is on, the level has started and no move is being played.
	/// </summary>
	bool CanPlay()
	{
		return LannoLin.Controllers.InputController.canInput && GamePlay.instance != null && GameProcess.instance != null
			&& GameProcess.instance.introDone && !GamePlayUI.instance.isGamePaused && !GamePlay.instance.isDoneAfterMoveCalled
			&& !GamePlay.instance.gameComplete && !GamePlay.instance.gameOver && !GamePlay.instance.inSugerCrush;
	}

	/// <summary>
	/// During a tutorial only the cells it shows may be played.
	/// </summary>
	bool IsAllowed(BlockManager b)
	{
		return GamePlayUI.instance.HelpMatchCandyCount.Count == 0 || GamePlayUI.instance.HelpMatchCandyCount.Contains(b);
	}

	Vector3 ToBoard(Vector2 screenPos)
	{
		return GameProcess.instance.boardCam.ScreenPointToRay(screenPos).origin;
	}

	/// <summary>
	/// The cell under a screen point, or null.
	/// </summary>
	BlockManager BlockAt(Vector2 screenPos)
	{
		Vector3 point = ToBoard(screenPos);
		float halfCell = CellSize() / 2f;
		foreach (BlockManager b in GamePlay.instance.totalUsebleBlockList)
		{
			if (b._Block == null)
			{
				continue;
			}
			Vector3 p = b._Block.position;
			if (Mathf.Abs(point.x - p.x) <= halfCell && Mathf.Abs(point.y - p.y) <= halfCell)
			{
				return b;
			}
		}
		return null;
	}

	/// <summary>
	/// The width of a cell on the board in world units.
	/// </summary>
	float CellSize()
	{
		GamePlay gamePlay = GamePlay.instance;
		if (gamePlay.TotalColumnCount > 1)
		{
			return Mathf.Abs(gamePlay._BlockList[0][1]._Block.position.x - gamePlay._BlockList[0][0]._Block.position.x);
		}
		if (gamePlay.TotalRowCount > 1)
		{
			return Mathf.Abs(gamePlay._BlockList[1][0]._Block.position.y - gamePlay._BlockList[0][0]._Block.position.y);
		}
		return 1f;
	}

	void OnTouchDown(Vector2 pos)
	{
		touchedBlock = null;
		if (!CanPlay())
		{
			return;
		}
		BlockManager b = BlockAt(pos);
		if (b == null || !IsAllowed(b))
		{
			return;
		}
		if (GameProcess.instance.IsPowerSelected)
		{
			GameProcess.instance.UseSelectedPowerOn(b);
			return;
		}
		if (b._Candy == null)
		{
			return;
		}
		touchedBlock = b;
		OnTouchObject = b;
		touchStart = ToBoard(pos);
		swiped = false;
		MatchIndicator.instance.StopHint();
	}

	void OnDragging(DragInfo dragInfo)
	{
		if (touchedBlock == null || swiped || !CanPlay())
		{
			return;
		}
		Vector3 delta = ToBoard(dragInfo.pos) - touchStart;
		float threshold = CellSize() * swipeThreshold;
		if (Mathf.Abs(delta.x) < threshold && Mathf.Abs(delta.y) < threshold)
		{
			return;
		}
		swiped = true;
		BlockManager target;
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
		{
			target = delta.x > 0 ? touchedBlock._RightAdjacentBlock : touchedBlock._LeftAdjacentBlock;
		}
		else
		{
			// Row 0 is the top of the board, so a drag upwards goes to the row above.
			target = delta.y > 0 ? touchedBlock._UpAdjacentBlock : touchedBlock._DownAdjacentBlock;
		}
		if (target != null && IsAllowed(target) && GamePlay.instance.CanSwap(touchedBlock, target))
		{
			GamePlay.instance.StartCoroutine(GamePlay.instance.SwapCandies(touchedBlock, target));
		}
		else
		{
			MatchIndicator.instance.StartHint();
		}
	}

	void OnTouchUp(Vector2 pos)
	{
		BlockManager b = touchedBlock;
		touchedBlock = null;
		if (b == null || swiped || !CanPlay())
		{
			return;
		}
		if (BlockAt(pos) == b && b._Candy != null && (b._Candy.tag == "1" || b._Candy.tag == "2" || b._Candy.tag == "3" || b._Candy.tag == "4"))
		{
			GamePlay.instance.StartCoroutine(GamePlay.instance.TapPower(b));
		}
		else
		{
			MatchIndicator.instance.StartHint();
		}
	}
}
