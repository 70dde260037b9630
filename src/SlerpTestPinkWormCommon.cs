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
		StartCoroutine(ArcFlight.Fly(transform, from, to, journeyTime, arcHeight));
	}
}
