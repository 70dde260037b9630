using System.Collections;
using UnityEngine;

/// <summary>
/// Flies a trophy bonus from the crown to its candy and turns that candy into the power it carries
/// (1 vertical rocket, 2 horizontal rocket, 3 bomb, 4 rainbow).
/// </summary>
public class SlerpTrophyTrail : MonoBehaviour
{
	public float journeyTime = 0.8f;
	public float arcHeight = 1f;

	public void startAnimation(Vector3 from, Vector3 to, BlockManager target, int powerKind, int candyNo)
	{
		StartCoroutine(Fly(from, to, target, powerKind, candyNo));
	}

	IEnumerator Fly(Vector3 from, Vector3 to, BlockManager target, int powerKind, int candyNo)
	{
		yield return ArcFlight.Fly(transform, from, to, journeyTime, arcHeight);
		if (GamePlay.instance != null && target != null && target._Candy != null)
		{
			GamePlay.instance.StartCoroutine(GamePlay.instance.AddPowerEffectToCandy(target, powerKind, false, false, false, false, candyNo, Booster.RIGHT, false, false, false, true));
		}
		gameObject.SetActive(false);
		ParticleSpawner.ParticlePool.Despawn(transform, 0.001f);
		transform.SetParent(ParticleSpawner.PartiplePoolRoot);
		Destroy(this);
	}
}
