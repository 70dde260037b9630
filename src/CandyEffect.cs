using DG.Tweening;
using UnityEngine;

/// <summary>
/// On every board piece: drops the piece into its cell. The fall takes longer the further it goes,
/// and a piece new to the board comes in over the top of its column.
/// </summary>
public class CandyEffect : MonoBehaviour
{
	// Seconds per unit of height fallen, and the bounds of a fall.
	private const float SecondsPerUnit = 0.12f;
	private const float MinFallTime = 0.15f;
	private const float MaxFallTime = 0.6f;

	/// <summary>
	/// How long a fall from start to end (local positions) takes.
	/// </summary>
	public static float FallDuration(Vector3 start, Vector3 end)
	{
		return Mathf.Clamp(Vector3.Distance(start, end) * SecondsPerUnit, MinFallTime, MaxFallTime);
	}

	/// <summary>
	/// Moves the piece from where it is to end (a local position). A new piece shows only once it
	/// has started to fall, and bounces when it lands.
	/// </summary>
	public void FallingAnimation(Vector3 end, bool isNewCandy)
	{
		transform.DOKill();
		float duration = FallDuration(transform.localPosition, end);
		if (isNewCandy)
		{
			transform.localScale = Vector3.one;
			gameObject.SetActive(true);
		}
		transform.DOLocalMove(end, duration).SetEase(isNewCandy ? Ease.OutBounce : Ease.OutQuad);
	}
}
