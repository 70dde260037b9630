/*
 * Offers a public method that destroys the GameObject this component is on.
 */
using UnityEngine;

public class DestroyScoop : MonoBehaviour {

	public void destroySelf()
	{
		if (gameObject != null) {
			Destroy (gameObject);
		}
	}
}
