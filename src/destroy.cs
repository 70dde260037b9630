using UnityEngine;

public class destroy : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// The object removes itself one second after it starts.
		Destroy (gameObject, 1f);
	}
	// Update is called once per frame
	void Update ()
	{
	}
}
