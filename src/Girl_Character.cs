using UnityEngine;

/// <summary>
/// The story character beside the board: she looks afraid when few moves are left, and sad or glad
/// while the rescue offer is open and after it.
/// </summary>
public class Girl_Character : MonoBehaviour
{
	public static Girl_Character instance;

	Animator animator;

	void Awake()
	{
		instance = this;
		animator = GetComponent<Animator>();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// The rescue screen has opened (true: the level was won after all).
	/// </summary>
	public void OnRescue(bool isWin)
	{
		if (animator != null)
		{
			animator.SetBool("Afraid", false);
			animator.SetTrigger(isWin ? "Happy" : "Sad");
		}
	}

	public void OnRescueComplete()
	{
		if (animator != null)
		{
			animator.SetBool("Afraid", false);
			animator.SetTrigger("Happy");
		}
	}

	public void StartAfraidAnimation()
	{
		if (animator != null)
			animator.SetBool("Afraid", true);
	}
}
