/*
 * Plays Animator states picked by weighted chance and switches on lists of particle objects,
 * either at once or half a second later. The Animator is fetched in Awake, which
 * CallRandomAnimation relies on.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatorRandomChange : MonoBehaviour
{
    private Animator CurrentAnimator;

    [SerializeField]
    private List<GameObject> LeafParticles = new List<GameObject>();

    [SerializeField]
    private List<GameObject> LeafGlowParticles = new List<GameObject>();

    [SerializeField]
    private List<string> AnimationStateName = new List<string>();

    private List<int> RandomAnimation = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1 };

    // Use this for initialization
    void Awake ()
    {
        CurrentAnimator = this.GetComponent<Animator>();
    }
	
    public void CallRandomAnimation()
    {
        // A zero draw (9 in 10) plays AnimationStateName[0]. The one-in-ten draw picks any name,
        // index 0 included, so with three names the first plays about 93% of the time. The list
        // must not be empty.
        string animeState = (RandomAnimation[Random.Range(0, RandomAnimation.Count)].Equals(0)) ? AnimationStateName[0] : AnimationStateName[Random.Range(0, AnimationStateName.Count)];
        CurrentAnimator.Play(animeState);
    }

    public void Activateparticles()
    {
        if (LeafParticles.Count > 0)
        {
            foreach (GameObject leaf in LeafParticles)
            {
                if (leaf != null)
                {
                    leaf.SetActive(true);
                }
            }
        }
    }

    public void ActiveGlow()
    {
        // Cancelling first restarts the half-second wait, so rapid calls turn the glow on once,
        // 0.5 s after the last call.
        CancelInvoke("GlowParticles");
        Invoke("GlowParticles",0.5f);
    }

    private void GlowParticles()
    {
        if (LeafGlowParticles.Count > 0)
        {
            foreach (GameObject leaf in LeafGlowParticles)
            {
                if (leaf != null)
                {
                    leaf.SetActive(true);
                }
            }
        }
    }
}
