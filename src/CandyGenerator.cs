using UnityEngine;

/// <summary>
/// Makes the board's candies: takes a piece from the pool (CandySpawner), or makes one from the
/// gameplay screen's candy prefab when the pool is empty, and gives it a colour and a plain
/// candy's state. Added to the gameplay root with the other board components when a level starts.
/// </summary>
public class CandyGenerator : MonoBehaviour
{
	public static CandyGenerator instance;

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
	/// A plain candy for a board cell, its colour drawn by the level's colour odds. current, when
	/// given, is recoloured and reset instead of taking a new piece.
	/// </summary>
	public GameObject GetNewCandyFromCandySpawner(GameObject current)
	{
		return GetNewCandy(GamePlay.instance.getCandyAsPerProb(), current);
	}

	/// <summary>
	/// A plain candy of colour candyNo (1 to 7), from current or from the pool.
	/// </summary>
	public GameObject GetNewCandy(int candyNo, GameObject current = null)
	{
		GameObject candy = current;
		Transform board = GameProcess.instance.blockRoot;
		if (candy == null)
		{
			Transform pooled = CandySpawner.CandyPool.Spawn(board);
			if (pooled != null)
			{
				candy = pooled.gameObject;
			}
			else
			{
				candy = (GameObject)Instantiate(GamePlayUI.instance.PrefabCandy[0]);
				candy.transform.SetParent(board, false);
			}
		}
		SetCandyColor(candy, candyNo);
		return candy;
	}

	/// <summary>
	/// Makes the piece a plain candy named "Candy_N" with that colour's sprite and highlight.
	/// </summary>
	void SetCandyColor(GameObject candy, int candyNo)
	{
		candy.SetActive(true);
		candy.name = "Candy_" + candyNo;
		candy.tag = "0";
		candy.transform.localScale = Vector3.one;
		candy.transform.localEulerAngles = Vector3.zero;
		tk2dSprite sprite = candy.GetComponent<tk2dSprite>();
		if (sprite != null)
		{
			sprite.SetSprite(candy.name);
			sprite.color = Color.white;
		}
		Renderer candyRenderer = candy.GetComponent<Renderer>();
		if (candyRenderer != null)
		{
			candyRenderer.enabled = true;
		}
		Transform badge = candy.transform.Find("CandyBadge");
		if (badge != null)
		{
			badge.gameObject.SetActive(false);
		}
		// The highlight child carries the colour in its name ("Candy_N_highlight").
		foreach (Transform child in candy.transform)
		{
			if (child.name.EndsWith("_highlight"))
			{
				child.name = candy.name + "_highlight";
				SpriteRenderer highlight = child.GetComponent<SpriteRenderer>();
				if (highlight != null && GamePlayUI.instance.fruitSprites != null && candyNo <= GamePlayUI.instance.fruitSprites.Length)
				{
					highlight.sprite = GamePlayUI.instance.fruitSprites[candyNo - 1];
				}
			}
		}
	}
}
