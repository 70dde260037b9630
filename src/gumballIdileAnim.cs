/*
 * Alternates what happens each time the animator state is entered: odd entries show the parent's
 * "gum_ball_highlight_2" child, and even entries fire "CoinAnim". Leaving the state always hides
 * the highlight.
 */
using UnityEngine;

public class gumballIdileAnim : StateMachineBehaviour
{

	/// <summary>
	/// Because the counter starts at 1, the first entry shows the highlight and the second fires
	/// the trigger.
	/// </summary>
	private int animstartcount = 1;

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animstartcount % 2 == 0) {
			animator.SetTrigger ("CoinAnim");	
		} else {
			animator.transform.parent.Find ("gum_ball_highlight_2").gameObject.SetActive (true);
		}
		animstartcount++;
	}

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.transform.parent.Find ("gum_ball_highlight_2").gameObject.SetActive (false);
	}
}
