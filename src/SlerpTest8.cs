using System.Collections;
using UnityEngine;

/// <summary>
/// Flies a boss trail (crystal ball, licorice) on an arc from the boss to the candy it hits, then
/// gives the trail back to the particle pool.
/// </summary>
public class SlerpTest8 : MonoBehaviour
{
	public float journeyTime = 1f;
	public float arcHeight = 1.2f;

	public void startAnimation(Vector3 from, Vector3 to)
	{
		StartCoroutine(Fly(from, to));
	}

	IEnumerator Fly(Vector3 from, Vector3 to)
	{
		yield return ArcFlight.Fly(transform, from, to, journeyTime, arcHeight);
		ParticleSpawner.ParticlePool.Despawn(transform, 0.5f);
		Destroy(this);
	}
}
