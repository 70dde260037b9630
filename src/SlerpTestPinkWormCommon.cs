using System.Collections;
using UnityEngine;

/// <summary>
/// Flies a pink worm's shot (or a juice drop) on an arc to the cell it lands on. The caller removes
/// the object once it has landed.
/// </summary>
public class SlerpTestPinkWormCommon : MonoBehaviour
{
	public float journeyTime = 1f;
	public float arcHeight = 1.5f;

	public void startAnimation(Vector3 from, Vector3 to)
	{
		StartCoroutine(Fly(from, to));
	}

	IEnumerator Fly(Vector3 from, Vector3 to)
	{
		float elapsed = 0f;
		while (elapsed < journeyTime)
		{
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(elapsed / journeyTime);
			transform.position = Vector3.Lerp(from, to, t) + Vector3.up * (Mathf.Sin(t * Mathf.PI) * arcHeight);
			yield return null;
		}
		transform.position = to;
	}
}
