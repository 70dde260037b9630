using System.Collections;
using UnityEngine;

/// <summary>
/// Flies a collected candy on an arc into its honey jar, after delay seconds, and then lets the
/// board count it (GamePlay.destroyCandiesForColorBlast).
/// </summary>
public class SlerpTest9 : MonoBehaviour
{
	public float delay;
	public float journeyTime = 0.6f;
	public float arcHeight = 0.8f;

	public void startAnimation(Vector3 from, Vector3 to, collectCandyComplete onComplete)
	{
		StartCoroutine(Fly(from, to, onComplete));
	}

	IEnumerator Fly(Vector3 from, Vector3 to, collectCandyComplete onComplete)
	{
		transform.position = from;
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		yield return ArcFlight.Fly(transform, from, to, journeyTime, arcHeight);
		// The component goes first: the candy returns to the pool and gets a new one next time.
		Destroy(this);
		if (GamePlay.instance != null)
		{
			GamePlay.instance.destroyCandiesForColorBlast(onComplete);
		}
	}
}
