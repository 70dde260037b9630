/*
 * An animator state behaviour that, on state entry, sets the next star's bool by GameObject name,
 * so "1" objects set "Star2" and "2" objects set "Star3".
 */
using UnityEngine;

public class StarAnimmation : StateMachineBehaviour {

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.gameObject.name == "Star_Animation_Root1")
		{
			animator.SetBool ("Star2", true);
		}
		else if (animator.gameObject.name == "Star_Animation_Root2")
		{
			animator.SetBool ("Star3", true);
		}

		// The root names and the plain animation names are checked separately. Any other name sets
		// nothing.
		if (animator.gameObject.name == "Star_Animation1")
		{
			animator.SetBool ("Star2", true);
		}
		else if (animator.gameObject.name == "Star_Animation2")
		{
			animator.SetBool ("Star3", true);
		}
	}

}
