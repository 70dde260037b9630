/*
 * Restarts this object's particle system, children included, every 3 seconds, beginning 3 seconds
 * after Start.
 */
using UnityEngine;

public class onfireElectric : MonoBehaviour
{

	void Start ()
	{
		InvokeRepeating ("onfireElectricAnim", 3f, 3f);
	}

	void onfireElectricAnim ()
	{
		// Stopping before playing makes the effect start over from the beginning rather than carry
		// on.
		transform.GetComponent<ParticleSystem> ().Stop (true);
		transform.GetComponent<ParticleSystem> ().Play (true);
	}


}
