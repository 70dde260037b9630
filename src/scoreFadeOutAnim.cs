using DG.Tweening;
using UnityEngine;

/// <summary>
/// The floating score over the board: shows the points in the colour of the candies that made
/// them, rises, and removes itself.
/// </summary>
public class scoreFadeOutAnim : MonoBehaviour
{
	// Text colour by candy colour number 1 to 7; -1 (no colour) is white.
	public Color[] candyColors = new Color[]
	{
		new Color(0.93f, 0.2f, 0.2f, 1f),
		new Color(0.2f, 0.5f, 0.95f, 1f),
		new Color(0.3f, 0.8f, 0.25f, 1f),
		new Color(0.65f, 0.3f, 0.85f, 1f),
		new Color(1f, 0.55f, 0.1f, 1f),
		new Color(1f, 0.85f, 0.1f, 1f),
		new Color(1f, 0.45f, 0.7f, 1f)
	};

	public float riseHeight = 0.6f;
	public float duration = 0.8f;

	public void startAnimation(string score, int colorId)
	{
		TextMesh text = GetComponentInChildren<TextMesh>();
		if (text != null)
		{
			text.text = score;
			text.color = (colorId >= 1 && colorId <= candyColors.Length) ? candyColors[colorId - 1] : Color.white;
		}
		transform.DOMoveY(transform.position.y + riseHeight, duration).OnComplete(() => Destroy(gameObject));
	}
}
