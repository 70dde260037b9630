using System.Collections;
using UnityEngine;

/// <summary>
/// The arc flight shared by the Slerp* components: moves a transform from one point to another in
/// journeyTime seconds, lifted by up to arcHeight halfway, and leaves it on the end point.
/// </summary>
public static class ArcFlight
{
	public static IEnumerator Fly(Transform transform, Vector3 from, Vector3 to, float journeyTime, float arcHeight)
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
