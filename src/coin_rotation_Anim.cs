/*
 * Runs on animator state entry and reads AudioManager.isSoundEnabled; nothing follows when the
 * flag is set.
 */
using UnityEngine;
using LannoLin.Controllers;

public class coin_rotation_Anim : StateMachineBehaviour
{
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (AudioManager.isSoundEnabled) {
		}
	}
}
