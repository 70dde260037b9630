using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{
	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	#region Board moves
	// Seconds a swap (and a swap back) takes.
	const float SwapTime = 0.2f;

	/// <summary>
	/// Plays a gameplay clip after delay seconds, when sound is on. A missing clip plays nothing.
	/// </summary>
	public IEnumerator PlayClip(AudioClip clip, float delay = 0f)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		if (AudioManager.isSoundEnabled && clip != null && GamePlaySounds.instance != null)
		{
			GamePlaySounds.instance.transform.audio_playOneShot(clip);
		}
	}

	/// <summary>
	/// The cell that holds this piece, or the piece an object belongs to; null when it is not on
	/// the board.
	/// </summary>
	public BlockManager GetBlockFromCandy(GameObject candy)
	{
		if (candy == null)
		{
			return null;
		}
		for (Transform t = candy.transform; t != null; t = t.parent)
		{
			foreach (BlockManager b in totalBlockList)
			{
				if (b._Candy != null && b._Candy.transform == t)
				{
					return b;
				}
				if (b._Block != null && b._Block == t)
				{
					return b;
				}
			}
		}
		return null;
	}

	void SetLayerRecursively(GameObject obj, int layer)
	{
		if (obj != null)
		{
			obj.SetLayerRecursively(layer);
		}
	}

	/// <summary>
	/// Cells whose piece falls and can be swapped: the plain, jelly and spread cells (42 to 51) and
	/// the cells above 90.
	/// </summary>
	bool IsMovableCell(BlockManager b)
	{
		return b != null && b._Block != null && ((b._BlockType > 41 && b._BlockType < 52) || b._BlockType > 90);
	}

	static bool IsPowerTag(string tag)
	{
		return tag == "1" || tag == "2" || tag == "3" || tag == "4";
	}

	/// <summary>
	/// A piece that matches by its colour: a plain candy or a candy with a count on it. The powers
	/// do not match; they go off when swapped or tapped.
	/// </summary>
	bool IsMatchable(BlockManager b)
	{
		if (!IsMovableCell(b) || b._Candy == null || !b._Candy.activeSelf || b._Candy.name.Length < 7)
		{
			return false;
		}
		string tag = b._Candy.tag;
		return tag == "0" || tag == "5" || tag == "6" || tag == "7" || tag == "12";
	}

	static string ColorOf(BlockManager b)
	{
		return b._Candy.name.Substring(0, 7);
	}

	bool SameColor(BlockManager a, BlockManager b)
	{
		return IsMatchable(a) && IsMatchable(b) && ColorOf(a) == ColorOf(b) && !MatchIndicator.instance.StickInbetween(a, b);
	}

	/// <summary>
	/// The cells of the straight run of b's colour through b, along the row (horizontal true) or the
	/// column.
	/// </summary>
	List<BlockManager> GetLineOfColor(BlockManager b, bool horizontal)
	{
		List<BlockManager> line = new List<BlockManager>() { b };
		BlockManager current = b;
		BlockManager next = horizontal ? b._LeftAdjacentBlock : b._UpAdjacentBlock;
		while (next != null && SameColor(current, next))
		{
			line.Add(next);
			current = next;
			next = horizontal ? next._LeftAdjacentBlock : next._UpAdjacentBlock;
		}
		current = b;
		next = horizontal ? b._RightAdjacentBlock : b._DownAdjacentBlock;
		while (next != null && SameColor(current, next))
		{
			line.Add(next);
			current = next;
			next = horizontal ? next._RightAdjacentBlock : next._DownAdjacentBlock;
		}
		return line;
	}

	/// <summary>
	/// True when b is part of a row or column of at least three pieces of one colour.
	/// </summary>
	bool IsInLineMatch(BlockManager b)
	{
		return IsMatchable(b) && (GetLineOfColor(b, true).Count >= 3 || GetLineOfColor(b, false).Count >= 3);
	}

	/// <summary>
	/// The match through b: when b lies in a line of three or more, every piece of its colour
	/// joined to it side by side (so a bigger group makes a bigger power); otherwise empty.
	/// </summary>
	List<BlockManager> GetMatchGroup(BlockManager b)
	{
		if (!IsInLineMatch(b))
		{
			return new List<BlockManager>();
		}
		return GetColorGroup(b);
	}

	/// <summary>
	/// Every piece of b's colour joined to b side by side, b included; empty when b holds no piece
	/// that matches.
	/// </summary>
	public List<BlockManager> GetColorGroup(BlockManager b)
	{
		List<BlockManager> group = new List<BlockManager>();
		if (!IsMatchable(b))
		{
			return group;
		}
		Queue<BlockManager> open = new Queue<BlockManager>();
		group.Add(b);
		open.Enqueue(b);
		while (open.Count > 0)
		{
			BlockManager current = open.Dequeue();
			foreach (BlockManager next in GetAdjacentBlocks(current))
			{
				if (!group.Contains(next) && SameColor(current, next))
				{
					group.Add(next);
					open.Enqueue(next);
				}
			}
		}
		return group;
	}

	/// <summary>
	/// The separate matches among the given cells, each as one group.
	/// </summary>
	List<List<BlockManager>> FindMatches(IEnumerable<BlockManager> blocks)
	{
		List<List<BlockManager>> groups = new List<List<BlockManager>>();
		foreach (BlockManager b in blocks)
		{
			if (groups.Exists(g => g.Contains(b)))
			{
				continue;
			}
			List<BlockManager> group = GetMatchGroup(b);
			if (group.Count >= 3)
			{
				groups.Add(group);
			}
		}
		return groups;
	}

	/// <summary>
	/// Two side by side cells whose pieces may trade places: both hold a movable piece and no stick
	/// lies between them.
	/// </summary>
	public bool CanSwap(BlockManager first, BlockManager second)
	{
		if (!IsMovableCell(first) || !IsMovableCell(second) || first._Candy == null || second._Candy == null)
		{
			return false;
		}
		if (!first._AdjacentBlocks.Contains(second) || MatchIndicator.instance.StickInbetween(first, second))
		{
			return false;
		}
		int tag1, tag2;
		if (!int.TryParse(first._Candy.tag, out tag1) || !int.TryParse(second._Candy.tag, out tag2))
		{
			return false;
		}
		return IsSwappableTag(first._Candy.tag) && IsSwappableTag(second._Candy.tag);
	}

	/// <summary>
	/// Pieces that can be dragged: candies (plain, powers, counters, extra time and moves) and the
	/// coloured specials; fixed objects (locks, bags, generators ...) cannot.
	/// </summary>
	static bool IsSwappableTag(string tag)
	{
		switch (tag)
		{
			case "0": case "1": case "2": case "3": case "4": case "5": case "6": case "7":
			case "16": case "18": case "62":
				return true;
		}
		return false;
	}

	void MoveCandyToCell(GameObject candy, BlockManager target, float time)
	{
		Vector3 end = new Vector3(target._Block.localPosition.x, target._Block.localPosition.y, getCandyLocalPosByRow(target._RowID));
		candy.transform.DOLocalMove(end, time);
	}

	/// <summary>
	/// The player's swap of the pieces on first (the one touched) and second. A swap that makes no
	/// match and moves no power is swapped back and costs nothing; otherwise it is played as a move.
	/// </summary>
	public IEnumerator SwapCandies(BlockManager first, BlockManager second)
	{
		if (isDoneAfterMoveCalled || gameComplete || gameOver || inSugerCrush || !CanSwap(first, second))
		{
			yield break;
		}
		isDoneAfterMoveCalled = true;
		InputController.Instance.DisableInput();
		MatchIndicator.instance.StopHint();

		GameObject candy1 = first._Candy;
		GameObject candy2 = second._Candy;
		ExchangePieces(first, second);
		yield return new WaitForSeconds(SwapTime);

		List<BlockManager> updatedBlocks = null;
		if (IsPowerTag(candy1.tag) || IsPowerTag(candy2.tag))
		{
			// A power goes off when it is swapped; two powers make a combination. The touched
			// piece now lies on second, which is where the effect starts.
			updatedBlocks = new List<BlockManager>() { first, second };
			GamePlayInput.OnTouchObject = second;
		}
		else
		{
			List<BlockManager> matchOnSecond = GetMatchGroup(second);
			List<BlockManager> matchOnFirst = GetMatchGroup(first);
			if (matchOnSecond.Count > 0 || matchOnFirst.Count > 0)
			{
				// The badges tell CheckMatchingForSwipedBlocks which way a rocket made here points.
				MatchIndicator.instance.ShowBadges(matchOnSecond);
				MatchIndicator.instance.ShowBadges(matchOnFirst);
				updatedBlocks = new List<BlockManager>(matchOnSecond);
				foreach (BlockManager b in matchOnFirst)
				{
					if (!updatedBlocks.Contains(b))
					{
						updatedBlocks.Add(b);
					}
				}
				// A power made by this match appears where the touched piece went, or where the
				// other piece went if only that one matched.
				GamePlayInput.OnTouchObject = matchOnSecond.Count > 0 ? second : first;
			}
		}

		if (updatedBlocks == null)
		{
			MoveCandyToCell(candy1, first, SwapTime);
			MoveCandyToCell(candy2, second, SwapTime);
			first._Candy = candy1;
			second._Candy = candy2;
			yield return new WaitForSeconds(SwapTime);
			isDoneAfterMoveCalled = false;
			InputController.Instance.EnableInput();
			MatchIndicator.instance.StartHint();
			yield break;
		}
		yield return StartCoroutine(PlayMove(updatedBlocks));
	}

	/// <summary>
	/// A tap on a power sets it off as a move.
	/// </summary>
	public IEnumerator TapPower(BlockManager b)
	{
		if (isDoneAfterMoveCalled || gameComplete || gameOver || inSugerCrush || !IsMovableCell(b) || b._Candy == null || !IsPowerTag(b._Candy.tag))
		{
			yield break;
		}
		isDoneAfterMoveCalled = true;
		InputController.Instance.DisableInput();
		MatchIndicator.instance.StopHint();
		GamePlayUI.instance.TapBlasts++;
		if (b._Candy.tag == "4")
		{
			GamePlayUI.instance.RainbowTapCounts++;
		}
		GamePlayInput.OnTouchObject = b;
		finishMoveCalled = false;
		matchedBlock.Clear();
		affectedColumns.Clear();
		affectedBlock.Clear();
		addToMatchedBlock(new List<BlockManager>() { b }, false, 2);
		yield return StartCoroutine(UpdateMatchBlocks(0, true));
		if (affectedColumns.Count > 0)
		{
			GamePlayUI.instance.updateMovesCountText(true);
			yield return StartCoroutine(CheckAllAffectedColumns(true));
		}
		else
		{
			StartCoroutine(afterMove(false));
		}
	}

	IEnumerator PlayMove(List<BlockManager> updatedBlocks)
	{
		finishMoveCalled = false;
		matchedBlock.Clear();
		affectedColumns.Clear();
		affectedBlock.Clear();
		yield return StartCoroutine(CheckMatchingForSwipedBlocks(updatedBlocks));
	}

	/// <summary>
	/// Refills the columns that lost pieces: in each column the pieces fall down to the lowest free
	/// cells, and new pieces come in over the top for the cells left. A fixed object stops the fall;
	/// the cells under it get only what is above them under it. Then the new matches of the fallen
	/// pieces are cleared, the finished pieces are dropped, and CheckMatchingAutoUpdatedBlocks goes
	/// on with the move (finishMove: the move ends when the board is still).
	/// </summary>
	public IEnumerator CheckAllAffectedColumns(bool finishMove = false)
	{
		List<int> columns = new List<int>(affectedColumns);
		// A teleporter's exit column takes the pieces that fall through its entry.
		foreach (List<BlockManager> pair in teleportObjectsList)
		{
			if (columns.Contains(pair[0]._ColumnID) && !columns.Contains(pair[1]._ColumnID))
			{
				columns.Add(pair[1]._ColumnID);
			}
		}
		columns.Sort();
		affectedColumns.Clear();
		// The pieces cleared before this refill are gone; the pool may hand them out again.
		destroyedObject.Clear();
		float longestFall = 0f;
		foreach (int col in columns)
		{
			if (col < 0 || col >= TotalColumnCount)
			{
				continue;
			}
			if (!columnWithUpdate.Contains(col))
			{
				columnWithUpdate.Add(col);
			}
			float fall = FillColumn(col);
			if (fall > longestFall)
			{
				longestFall = fall;
			}
		}
		if (longestFall > 0f)
		{
			yield return new WaitForSeconds(longestFall);
		}
		columnWithUpdate.Clear();

		// The pieces that fell may have made new matches; they are cleared like a player's match
		// (a power comes only from the player's own move).
		matchedBlock.Clear();
		List<List<BlockManager>> groups = FindMatches(new List<BlockManager>(affectedBlock));
		foreach (List<BlockManager> group in groups)
		{
			AddScore(15 * group.Count, true, new Vector3(), "-1");
			addToMatchedBlock(group, true, 0);
		}
		affectedBlock.Clear();
		if (matchedBlock.Count > 0)
		{
			yield return StartCoroutine(UpdateMatchBlocks(0, true));
			showScore("-1");
		}
		DropFinishedPieces(ringggBlocksList, completedRinggg);
		DropFinishedPieces(iceCreamBlocksList, completedIceCream);
		DropFinishedPieces(fruitPizzaBlocksList, completedFruitPizza);
		yield return StartCoroutine(CheckMatchingAutoUpdatedBlocks(finishMove));
	}

	/// <summary>
	/// The finished pieces (their indexes in done) leave the board's list of pieces: their cells
	/// are given back to play, empty, and their columns refill. A broken ice cream's picture goes.
	/// </summary>
	void DropFinishedPieces(List<List<BlockManager>> pieces, List<int> done)
	{
		foreach (int piece in done.OrderByDescending(o => o))
		{
			foreach (BlockManager b in pieces[piece])
			{
				Transform popsicle = b._Block.Find("popsicle");
				if (popsicle != null)
				{
					popsicle.gameObject.SetActive(false);
				}
				b._BlockType = 47;
				b._BlockOuterSprite.gameObject.SetActive(false);
				if (!affectedColumns.Contains(b._ColumnID))
				{
					affectedColumns.Add(b._ColumnID);
				}
			}
			pieces.RemoveAt(piece);
		}
		done.Clear();
	}

	/// <summary>
	/// Lets the pieces of one column fall and fills it from the top. Returns how long the longest
	/// fall takes.
	/// </summary>
	float FillColumn(int col)
	{
		float longestFall = 0f;
		int row = TotalRowCount - 1;
		while (row >= 0)
		{
			// One stretch of cells a piece can fall through, from the bottom up; holes (type 2 and
			// under) and the cells of a ring, ice cream or pizza are passed over, a fixed cell ends
			// the stretch.
			// A teleporter's exit takes its pieces from the entry (teleport: the pair), so the stretch
			// goes on up the entry's column and this column goes on above the exit (resumeRow); the
			// cells under an entry take new pieces, the entry and its column above belonging to the
			// exit's stretch.
			List<BlockManager> stretch = new List<BlockManager>();
			int walkCol = col, teleport = -1, resumeRow = -1;
			while (row >= 0)
			{
				BlockManager b = _BlockList[row][walkCol];
				if (b._BlockType <= 2 || isRingggBlock(b) || isIceCreamBlock(b) || fruitPizzaBlocksList.Exists(o => o.Contains(b)))
				{
					row--;
					continue;
				}
				if (teleport == -1 && teleportObjectsList.Exists(p => p[0] == b))
				{
					row = -1;
					break;
				}
				if (!IsMovableCell(b) || (b._Candy != null && !IsFallingPiece(b._Candy)))
				{
					break;
				}
				stretch.Add(b);
				row--;
				if (teleport == -1 && (teleport = teleportObjectsList.FindIndex(p => p[1] == b)) != -1)
				{
					resumeRow = row;
					row = teleportObjectsList[teleport][0]._RowID;
					walkCol = teleportObjectsList[teleport][0]._ColumnID;
				}
			}
			// The stretch reaches the top when nothing fixed is above it in this column.
			bool openAtTop = row < 0;
			row = teleport != -1 ? resumeRow : row - 1;
			if (stretch.Count == 0)
			{
				continue;
			}
			List<GameObject> pieces = new List<GameObject>();
			foreach (BlockManager b in stretch)
			{
				if (b._Candy != null)
				{
					pieces.Add(b._Candy);
					b._Candy = null;
				}
			}
			int index = 0;
			for (; index < pieces.Count; index++)
			{
				BlockManager target = stretch[index];
				GameObject piece = pieces[index];
				if (piece.transform.localPosition.y != target._Block.localPosition.y)
				{
					float fall = CandyEffect.FallDuration(piece.transform.localPosition, target._Block.localPosition);
					longestFall = Mathf.Max(longestFall, fall);
					AddCandyToPosition(piece, target._RowID, target._ColumnID, false, fall, teleport, stretch[stretch.Count - 1]);
				}
				else
				{
					target._Candy = piece;
				}
			}
			if (openAtTop)
			{
				// New pieces start above the top cell of the stretch, one cell apart, so they come in
				// one after the other; the lowest free cell takes the one nearest the board.
				BlockManager top = stretch[stretch.Count - 1];
				float cellHeight = CellHeight();
				for (int n = 1; index < stretch.Count; index++, n++)
				{
					BlockManager target = stretch[index];
					GameObject piece = CandyGenerator.instance.GetNewCandyFromCandySpawner(null);
					piece.transform.localPosition = new Vector3(top._Block.localPosition.x, top._Block.localPosition.y + cellHeight * n, getCandyLocalPosByRow(target._RowID));
					float fall = CandyEffect.FallDuration(piece.transform.localPosition, target._Block.localPosition);
					longestFall = Mathf.Max(longestFall, fall);
					AddCandyToPosition(piece, target._RowID, target._ColumnID, true, fall, teleport, stretch[stretch.Count - 1]);
				}
			}
			else
			{
				for (; index < stretch.Count; index++)
				{
					EmptyCell(stretch[index]);
				}
			}
		}
		return longestFall;
	}

	/// <summary>
	/// Pieces that fall when the cell under them empties; fixed objects hold their cell.
	/// </summary>
	static bool IsFallingPiece(GameObject candy)
	{
		switch (candy.tag)
		{
			case "17": case "20": case "21": case "26": case "28": case "30": case "32": case "36": case "40": case "47": case "48":
			case "52": case "53": case "55": case "56": case "57": case "58": case "59": case "61":
				return false;
		}
		return true;
	}

	/// <summary>
	/// Marks a cell as emptied: its type takes the empty state (42, 43 and 46 become 44, 45 and
	/// 47).
	/// </summary>
	void EmptyCell(BlockManager b)
	{
		if (b._BlockType == 42)
		{
			b._BlockType = 44;
		}
		else if (b._BlockType == 43)
		{
			b._BlockType = 45;
		}
		else if (b._BlockType == 46)
		{
			b._BlockType = 47;
		}
	}

	/// <summary>
	/// Moves the pieces of two cells into each other's cell over SwapTime.
	/// </summary>
	void ExchangePieces(BlockManager first, BlockManager second)
	{
		GameObject candy1 = first._Candy;
		MoveCandyToCell(candy1, second, SwapTime);
		MoveCandyToCell(second._Candy, first, SwapTime);
		first._Candy = second._Candy;
		second._Candy = candy1;
	}

	/// <summary>
	/// The distance between two rows of the board.
	/// </summary>
	float CellHeight()
	{
		if (TotalRowCount > 1)
		{
			return Mathf.Abs(_BlockList[0][0]._Block.localPosition.y - _BlockList[1][0]._Block.localPosition.y);
		}
		return 1f;
	}
	#endregion

	#region In-game powers
	/// <summary>
	/// An in-game power of the power panel on cell b (1 hammer: the cell and its layer, 2 the row, 4
	/// the column, 3 every candy of b's colour). It is not a move: the moves left stay as they are.
	/// </summary>
	public IEnumerator PlayInGamePower(int powerId, BlockManager b)
	{
		isDoneAfterMoveCalled = true;
		InputController.Instance.DisableInput();
		MatchIndicator.instance.StopHint();
		GamePlayInput.OnTouchObject = b;
		finishMoveCalled = false;
		matchedBlock.Clear();
		affectedColumns.Clear();
		affectedBlock.Clear();
		GamePlayUI.instance.isPowerInUse = true;
		List<BlockManager> hit = new List<BlockManager>();
		bool downgrade = false;
		switch (powerId)
		{
			case 1:
				DowngradeBlockEnergy(b, false, false, false, null, null, true);
				hit.Add(b);
				break;
			case 2:
				hit.AddRange(GetEntireLineByBlock(b, 2, 0, 0, true));
				break;
			case 4:
				hit.AddRange(GetEntireLineByBlock(b, 1, 0, 0, true));
				break;
			case 3:
				hit.AddRange(GetAllSameTypedObject(b));
				downgrade = true;
				break;
		}
		// The line powers leave out the touched cell; its piece goes with the line and, being kept
		// as it is, sets off its own power.
		if (!hit.Contains(b) && b._Candy != null)
		{
			hit.Add(b);
		}
		hit = hit.OrderByDescending(o => o._RowID).ToList();
		SetCandyAnimationPosition(hit);
		addToMatchedBlock(hit, false, 0, downgrade);
		yield return StartCoroutine(UpdateMatchBlocks(0, true));
		if (affectedColumns.Count > 0)
		{
			yield return StartCoroutine(CheckAllAffectedColumns(false));
		}
		GamePlayUI.instance.isPowerInUse = false;
		yield return StartCoroutine(afterMove(false));
	}

	/// <summary>
	/// The swap power: the two pieces trade places whether or not that makes a match; the matches
	/// it makes are played, without taking a move.
	/// </summary>
	public IEnumerator PlaySwapPower(BlockManager first, BlockManager second)
	{
		isDoneAfterMoveCalled = true;
		InputController.Instance.DisableInput();
		MatchIndicator.instance.StopHint();
		GamePlayUI.instance.isPowerInUse = true;
		swapPowerUsedInLevel = true;
		ExchangePieces(first, second);
		yield return new WaitForSeconds(SwapTime);
		finishMoveCalled = false;
		matchedBlock.Clear();
		affectedColumns.Clear();
		affectedBlock.Clear();
		affectedBlock.Add(first);
		affectedBlock.Add(second);
		yield return StartCoroutine(CheckAllAffectedColumns(false));
		GamePlayUI.instance.isPowerInUse = false;
		yield return StartCoroutine(afterMove(false));
	}
	#endregion

	#region Board frame
	/// <summary>
	/// Lays the frame line under the lowest cell of each column, where the board ends.
	/// </summary>
	public void setBottomBoarder()
	{
		Transform blockRoot = GameProcess.instance.blockRoot;
		foreach (Transform child in blockRoot)
		{
			if (child.name == "BottomBorder")
			{
				Destroy(child.gameObject);
			}
		}
		float cellHeight = CellHeight();
		for (int col = 0; col < TotalColumnCount; col++)
		{
			for (int row = TotalRowCount - 1; row >= 0; row--)
			{
				BlockManager b = _BlockList[row][col];
				if (b._BlockType > 2 && b._Block != null)
				{
					GameObject border = (GameObject)Instantiate(GamePlayUI.instance.PrefabBorderLine);
					border.name = "BottomBorder";
					border.transform.SetParent(blockRoot, false);
					border.transform.localPosition = new Vector3(b._Block.localPosition.x, b._Block.localPosition.y - cellHeight / 2f, b._Block.localPosition.z);
					break;
				}
			}
		}
	}
	#endregion

	#region Possible moves
	/// <summary>
	/// A move the player can make now: the two cells of a swap that makes a match or moves a power,
	/// or a single power to tap. Null when the board has none.
	/// </summary>
	public List<BlockManager> FindPossibleMove()
	{
		foreach (BlockManager b in totalUsebleBlockList)
		{
			if (!IsMovableCell(b) || b._Candy == null)
			{
				continue;
			}
			if (IsPowerTag(b._Candy.tag))
			{
				return new List<BlockManager>() { b };
			}
			foreach (BlockManager other in new BlockManager[] { b._RightAdjacentBlock, b._DownAdjacentBlock })
			{
				if (other == null || !CanSwap(b, other))
				{
					continue;
				}
				GameObject candy1 = b._Candy;
				GameObject candy2 = other._Candy;
				b._Candy = candy2;
				other._Candy = candy1;
				bool makesMatch = IsInLineMatch(b) || IsInLineMatch(other);
				b._Candy = candy1;
				other._Candy = candy2;
				if (makesMatch)
				{
					return new List<BlockManager>() { b, other };
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Mixes the plain candies of the board among their cells until a move is possible and no match
	/// is left standing. Played when the board has no move.
	/// </summary>
	public IEnumerator ShuffleBoard()
	{
		if (shuffling)
		{
			yield break;
		}
		shuffling = true;
		noMatchCase = true;
		InputController.Instance.DisableInput();
		List<BlockManager> cells = GetNormalCandyBlock();
		List<GameObject> pieces = cells.Select(o => o._Candy).ToList();
		for (int attempt = 0; attempt < 50; attempt++)
		{
			ShuffleGenericList(pieces);
			for (int i = 0; i < cells.Count; i++)
			{
				cells[i]._Candy = pieces[i];
			}
			if (FindMatches(cells).Count == 0 && FindPossibleMove() != null)
			{
				break;
			}
		}
		for (int i = 0; i < cells.Count; i++)
		{
			MoveCandyToCell(cells[i]._Candy, cells[i], 0.5f);
		}
		yield return new WaitForSeconds(0.5f);
		shuffling = false;
		noMatchCase = false;
		if (!isHelpOn)
		{
			InputController.Instance.EnableInput();
		}
	}
	#endregion

	#region End of the level
	// Moves left when the level was won; each gives a power in the sugar crush and counts in the
	// score.
	[HideInInspector]
	public int moveCounterTemp;
	[HideInInspector]
	public bool isScoreUpdate;

	/// <summary>
	/// The finish of a won level (started by name from afterMove): every move left turns a candy
	/// into a rocket, then every power on the board goes off, and the moves left are scored. It ends
	/// with sugerCrushComplete, which GameProcess waits for.
	/// </summary>
	IEnumerator SugerCrush()
	{
		inSugerCrush = true;
		isScoreUpdate = false;
		sugerCrushComplete = false;
		MatchIndicator.instance.StopHint();
		InputController.Instance.DisableInput();
		moveCounterTemp = GamePlayUI.instance.totalMoves == -1 ? 0 : Mathf.Max(GamePlayUI.instance.moveCount, 0);
		yield return new WaitForSeconds(0.5f);

		List<BlockManager> candies = GetNormalCandyBlock();
		ShuffleGenericList(candies);
		int movesLeft = moveCounterTemp;
		for (int i = 0; i < movesLeft && i < candies.Count && inSugerCrush; i++)
		{
			GamePlayUI.instance.moveCount--;
			GamePlayUI.instance.updateMovesCountText(GamePlayUI.instance.moveCount);
			StartCoroutine(AddPowerEffectToCandy(candies[i], Random.Range(1, 3), false, false, false, false, 0, Booster.RIGHT, true));
			yield return new WaitForSeconds(0.15f);
		}
		yield return new WaitForSeconds(0.6f);

		for (int round = 0; round < 10 && inSugerCrush; round++)
		{
			List<BlockManager> powers = totalUsebleBlockList.FindAll(o => IsMovableCell(o) && o._Candy != null && IsPowerTag(o._Candy.tag));
			if (powers.Count == 0)
			{
				break;
			}
			matchedBlock.Clear();
			addToMatchedBlock(powers, false, 2);
			yield return StartCoroutine(UpdateMatchBlocks(0, true));
			if (affectedColumns.Count > 0)
			{
				yield return StartCoroutine(CheckAllAffectedColumns(false));
			}
		}
		if (!isScoreUpdate)
		{
			yield return StartCoroutine(CalculateScore(moveCounterTemp));
		}
		inSugerCrush = false;
		sugerCrushComplete = true;
	}

	/// <summary>
	/// Stops the sugar crush at once (the player tapped to skip it).
	/// </summary>
	public IEnumerator StopAnimationOfSugerCrush()
	{
		StopCoroutine("SugerCrush");
		inSugerCrush = false;
		yield return null;
	}

	/// <summary>
	/// Scores the moves that were left when the level was won.
	/// </summary>
	public IEnumerator CalculateScore(int movesLeft)
	{
		isScoreUpdate = true;
		if (movesLeft > 0)
		{
			AddScore(movesLeft * MoveLeftScore, true, new Vector3(), "-1");
			showScore("-1");
		}
		yield return new WaitForSeconds(0.3f);
	}

	const int MoveLeftScore = 500;

	/// <summary>
	/// Takes one move of the level (moves mode).
	/// </summary>
	void reduceMoveCounter()
	{
		GamePlayUI.instance.moveCount--;
		GamePlayUI.instance.updateMovesCountText(GamePlayUI.instance.moveCount);
	}

	/// <summary>
	/// Gives count more moves when the player buys a rescue; the rescue screen then lets play go
	/// on.
	/// </summary>
	public IEnumerator IncreaseMoveByRescue(int count)
	{
		yield return StartCoroutine(MoveIncrease(count));
	}

	/// <summary>
	/// Adds count moves, shown on the moves counter.
	/// </summary>
	public IEnumerator MoveIncrease(int count)
	{
		if (GamePlayUI.instance.totalMoves != -1)
		{
			GamePlayUI.instance.moveCount += count;
			GamePlayUI.instance.totalMoves += count;
			GamePlayUI.instance.updateMovesCountText(GamePlayUI.instance.moveCount);
			GamePlayUI.instance.txtMoves.transform.DOPunchScale(Vector3.one * 0.3f, 0.5f);
		}
		else
		{
			GameProcess.instance.AddTime(count * GameProcess.SecondsPerMove);
		}
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// The spin wheel's "+N moves" reward: it flies to the moves counter, the moves are added and
	/// the player goes on.
	/// </summary>
	public void SpinRewardAnim(Transform reward)
	{
		StartCoroutine(SpinRewardFlight(reward));
	}

	IEnumerator SpinRewardFlight(Transform reward)
	{
		int moves = reward.tag.TryParseInt(0);
		reward.DOMove(GamePlayUI.instance.txtMoves.transform.position, 0.6f);
		yield return new WaitForSeconds(0.6f);
		Destroy(reward.gameObject);
		if (GamePlayUI.instance.BlackBG != null)
		{
			GamePlayUI.instance.BlackBG.SetActive(false);
		}
		yield return StartCoroutine(MoveIncrease(moves));
	}
	#endregion
}
