using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// The board's hints: after the player has been idle a while it shows a move the board offers
/// (and has the board mixed when there is none), and it keeps the badges that tell which power a
/// group of candies would make. It also answers whether a stick lies between two cells. Added to
/// the gameplay root with the other board components when a level starts.
/// </summary>
public class MatchIndicator : MonoBehaviour
{
	public static MatchIndicator instance;

	// A tutorial's hint object; the tutorials remove it when the player acts.
	[HideInInspector]
	public GameObject BlackBgHelpMatchHint;

	// Seconds of idle play before the hint shows.
	public float hintDelay = 5f;

	private List<BlockManager> hintBlocks = new List<BlockManager>();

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

	/// <summary>
	/// Starts the idle wait again from now.
	/// </summary>
	public void StartHint()
	{
		StopHint();
		StartCoroutine("ShowHint");
	}

	/// <summary>
	/// Stops the wait and the hint shown.
	/// </summary>
	public void StopHint()
	{
		StopCoroutine("ShowHint");
		foreach (BlockManager b in hintBlocks)
		{
			if (b._Candy != null)
			{
				b._Candy.transform.DOKill();
				b._Candy.transform.localScale = Vector3.one;
			}
		}
		hintBlocks.Clear();
	}

	IEnumerator ShowHint()
	{
		yield return new WaitForSeconds(hintDelay);
		GamePlay gamePlay = GamePlay.instance;
		while (gamePlay != null && (!InputController.canInput || gamePlay.isDoneAfterMoveCalled || GamePlayUI.instance.isGamePaused || gamePlay.isHelpOn))
		{
			yield return null;
		}
		if (gamePlay == null || gamePlay.gameComplete || gamePlay.gameOver || gamePlay.inSugerCrush)
		{
			yield break;
		}
		List<BlockManager> move = gamePlay.FindPossibleMove();
		if (move == null)
		{
			// No move is left: the board is mixed, and the wait starts over.
			yield return gamePlay.StartCoroutine(gamePlay.ShuffleBoard());
			StartCoroutine("ShowHint");
			yield break;
		}
		hintBlocks.AddRange(move);
		foreach (BlockManager b in hintBlocks)
		{
			b._Candy.transform.DOScale(Vector3.one * 1.15f, 0.4f).SetLoops(-1, LoopType.Yoyo);
		}
	}

	/// <summary>
	/// Puts on every candy the badge of the power its group would make if matched now, and takes
	/// the badge off the others.
	/// </summary>
	public IEnumerator SetBadgeOnCandy(float delay = 0)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		GamePlay gamePlay = GamePlay.instance;
		if (gamePlay == null)
		{
			yield break;
		}
		List<BlockManager> done = new List<BlockManager>();
		foreach (BlockManager b in gamePlay.totalUsebleBlockList)
		{
			if (done.Contains(b) || b._Candy == null || b._Candy.tag != "0")
			{
				continue;
			}
			List<BlockManager> group = gamePlay.GetColorGroup(b);
			if (group.Count == 0)
			{
				group.Add(b);
			}
			done.AddRange(group);
			ShowBadges(group);
		}
	}

	/// <summary>
	/// Shows the power badge of one group on its plain candies: "H-Rocket-Badge" or
	/// "V-Rocket-Badge" (by the group's longer side), "Bomb-Badge", "Rainbow-Badge"; none when
	/// the group is too small for a power.
	/// </summary>
	public void ShowBadges(List<BlockManager> group)
	{
		string badgeName = null;
		if (group.Count >= Constants.NoOfMatchRainbow)
		{
			badgeName = "Rainbow-Badge";
		}
		else if (group.Count >= Constants.NoOfMatchBomb)
		{
			badgeName = "Bomb-Badge";
		}
		else if (group.Count >= Constants.NoOfMatchStripe)
		{
			int minRow = int.MaxValue, maxRow = int.MinValue, minCol = int.MaxValue, maxCol = int.MinValue;
			foreach (BlockManager b in group)
			{
				minRow = Mathf.Min(minRow, b._RowID);
				maxRow = Mathf.Max(maxRow, b._RowID);
				minCol = Mathf.Min(minCol, b._ColumnID);
				maxCol = Mathf.Max(maxCol, b._ColumnID);
			}
			badgeName = (maxCol - minCol > maxRow - minRow) ? "H-Rocket-Badge" : "V-Rocket-Badge";
		}
		foreach (BlockManager b in group)
		{
			if (b._Candy == null || b._Candy.tag != "0")
			{
				continue;
			}
			Transform badge = b._Candy.transform.Find("CandyBadge");
			if (badge == null)
			{
				continue;
			}
			if (badgeName == null)
			{
				badge.gameObject.SetActive(false);
			}
			else
			{
				badge.gameObject.SetActive(true);
				tk2dSprite sprite = badge.GetComponent<tk2dSprite>();
				if (sprite != null)
				{
					sprite.SetSprite(badgeName);
				}
			}
		}
	}

	/// <summary>
	/// True when a stick joins the two side by side cells, so nothing passes between them.
	/// </summary>
	public bool StickInbetween(BlockManager a, BlockManager b)
	{
		if (a == null || b == null)
		{
			return false;
		}
		if (a._RowID == b._RowID)
		{
			BlockManager left = a._ColumnID < b._ColumnID ? a : b;
			BlockManager right = left == a ? b : a;
			return left._RightStick || right._LeftStick;
		}
		if (a._ColumnID == b._ColumnID)
		{
			BlockManager upper = a._RowID < b._RowID ? a : b;
			BlockManager lower = upper == a ? b : a;
			return upper._BottomStick || lower._TopStick;
		}
		return false;
	}
}
