/*
 * Plays the star reveal on the level-complete screen and stops it at the number of stars the level
 * earned. On entering a state tagged "star1", "star2" or "star3", it compares the tag with the
 * earned star count. On leaving any state it plays the animator object's sound. Once the count has
 * been reached, it freezes all three active stars in their rest pose.
 */
using UnityEngine;
using LannoLin.Controllers;

public class LevelCompleteStarAnimation : StateMachineBehaviour {

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        // Each tag matches only its own count. For example, with LevelStar 2 entering "star1"
        // changes nothing, while entering "star2" sets StarValue to 0, which the controller can
        // use to stop advancing.
        if (stateInfo.IsTag("star1")) {
            if (LevelComplete.levData.LevelStar == 1) {
                animator.SetInteger("StarValue", 0);
            }
        }
        if (stateInfo.IsTag("star2")) {
            if (LevelComplete.levData.LevelStar == 2) {
                animator.SetInteger("StarValue", 0);
            }
        }

        if (stateInfo.IsTag("star3")) {
            if (LevelComplete.levData.LevelStar == 3) {
                animator.SetInteger("StarValue", 0);
            }
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (AudioManager.isSoundEnabled && animator.transform.audioSource() != null) {
            animator.transform.audio_playOneShot(animator.transform.audioSource().clip);
        }
        // A StarValue of 0 means the earned star has been shown. The animator is switched off and
        // each star's rotation and scale are reset so no star is left mid-pose.
        if (animator.GetInteger("StarValue") == 0) {
            animator.enabled = false;
            animator.transform.Find("star-1/star-active").localEulerAngles = Vector3.zero;
            animator.transform.Find("star-2/star-active").localEulerAngles = Vector3.zero;
            animator.transform.Find("star-3/star-active").localEulerAngles = Vector3.zero;
            animator.transform.Find("star-1/star-active").localScale = Vector3.one;
            animator.transform.Find("star-2/star-active").localScale = Vector3.one;
            animator.transform.Find("star-3/star-active").localScale = Vector3.one;
        }
    }
}
