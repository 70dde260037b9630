using UnityEngine;

/// <summary>
/// On the ring of a big worm block: keeps the worm's full health and shows the hit animation and
/// the ring part that matches the health left.
/// </summary>
public class bigWormAnim : MonoBehaviour
{
	public int totalWormHealth;

	public void hitAnim(int newHealth)
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("hit");
			animator.SetInteger("health", newHealth);
		}
		// The ring has one child per health point; the ones above the health left are hidden.
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i < newHealth);
		}
	}
}
