/*
 * Destroys its GameObject as soon as it is disabled, so deactivating it removes it.
 */
using UnityEngine;

public class DataViewScreenDestroy : MonoBehaviour
{
	void OnDisable()
	{
		Destroy(gameObject);
	}
}
