/*
 * Loops a bee's drop animation. One second after enabling, the Animator gets "MoveForDrop".
 * CallPressButtonAnim waits 0.8 seconds, shows the drop particle, and after two more seconds
 * triggers "MoveAfterDrop". afterFinalMoveComplete schedules the next cycle one second later, and
 * disabling cancels any pending scheduled trigger.
 */
using UnityEngine;
using Spine.Unity;

public class HoneyBee_Map2 : MonoBehaviour
{
    public GameObject Drop_Particle;
    public Animator animator;
    SkeletonAnimation beeController;

    private void OnEnable()
    {
        Invoke("CallBeeAnim", 1f);
    }

    void CallBeeAnim()
    {
        animator.SetTrigger("MoveForDrop");
    }

    public void CallPressButtonAnim()
    {
        StartCoroutine("CallDropAnimation");
    }

    System.Collections.IEnumerator CallDropAnimation()
    {
        yield return new WaitForSeconds(0.8f);
        Drop_Particle.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        animator.SetTrigger("MoveAfterDrop");
    }

    public void afterFinalMoveComplete()
    {
        Invoke("CallBeeAnim", 1f);
    }

    private void OnDisable()
    {
        CancelInvoke("CallBeeAnim");
    }
}
