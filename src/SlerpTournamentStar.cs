using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// On the map: a star of a finished level flies to the star-tournament button, which bounces as it
/// arrives. Stars after the first leave a little later, one after the other.
/// </summary>
public class SlerpTournamentStar : MonoBehaviour
{
	public float arcHeight = 1f;
	public float delayPerStar = 0.2f;

	public void startAnimation(Vector3 from, Vector3 to, float targetScale, float journeyTime, int index, bool isFirst)
	{
		StartCoroutine(Fly(from, to, targetScale, journeyTime, index, isFirst));
	}

	IEnumerator Fly(Vector3 from, Vector3 to, float targetScale, float journeyTime, int index, bool isFirst)
	{
		transform.position = from;
		transform.DOScale(Vector3.one * targetScale, 0.3f).SetEase(Ease.OutBack);
		yield return new WaitForSeconds(0.3f + (isFirst ? 0f : delayPerStar * index));
		yield return ArcFlight.Fly(transform, from, to, journeyTime, arcHeight);
		if (EpisodeScreenManager.instance != null)
		{
			EpisodeScreenManager.instance.StarButtonAnimation();
		}
		Destroy(gameObject);
	}
}
