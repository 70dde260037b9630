/*
 * While enabled, replays the particle system and its children after StartDelay and then every
 * RepeatRate seconds, 1 s and 4 s by default. OnDisable cancels the schedule, so re-enabling does
 * not add a second repeat.
 */
using UnityEngine;

public class TournamentParticleLooping : MonoBehaviour
{
    public ParticleSystem thisParticle;
    public float RepeatRate = 4f;
    public float StartDelay = 1f;

    void OnEnable()
    {
        InvokeRepeating("AniminateParticle", StartDelay, RepeatRate);
    }

    void OnDisable()
    {
        CancelInvoke("AniminateParticle");
    }

    void AniminateParticle()
    {
        thisParticle.Play(true);
    }
}
