using UnityEngine;

/// <summary>
/// On a worm blocker: plays its hit animation when a match beside it hurts it.
/// </summary>
public class wormAnim : MonoBehaviour
{
	public void hitAnim()
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("hit");
		}
	}
}
