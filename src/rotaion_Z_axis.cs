using UnityEngine;

/// <summary>
/// Spins its object round the z axis while enabled (the cream of the gum bubble).
/// </summary>
public class rotaion_Z_axis : MonoBehaviour
{
	public float speed = 90f;

	void Update()
	{
		Vector3 angles = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(angles.x, angles.y, angles.z + speed * Time.deltaTime);
	}
}
