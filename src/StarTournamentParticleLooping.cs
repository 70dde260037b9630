/*
 * Replays a particle system and its children every RepeatRate seconds after StartDelay while
 * enabled; disabling the object cancels the repetition.
 */
using UnityEngine;


public class StarTournamentParticleLooping : MonoBehaviour
{

    public ParticleSystem thisParticle;
    public float RepeatRate = 4;
    public float StartDelay = 1;

    private void OnEnable()
    {
        InvokeRepeating("AniminateParticle", StartDelay, RepeatRate);
    }

    private void OnDisable()
    {

        CancelInvoke("AniminateParticle");
    }

    void AniminateParticle()
    {
        thisParticle.Play(true);
    }

}
