/*
 * Chains Spine animations on track 0 by reacting to each completion. The kite goes from 2 to 3 to
 * 1, and 1 repeats until a random draw sends it back to 2. The dragon alternates between a
 * one-shot flight and a looping idle. The handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;

public class Map_5_KiteFlying : MonoBehaviour
{
    private Spine.Unity.SkeletonAnimation skeletonAnimation;

    private List<int> random = new List<int> { 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
    private int countForIdle = 2;

    // Use this for initialization
    void Start()
    {
        skeletonAnimation = this.GetComponent<Spine.Unity.SkeletonAnimation>();
        skeletonAnimation.state.Complete += Map1Anim;
    }


    void OnDestroy()
    {
        skeletonAnimation.state.Complete -= Map1Anim;
    }

    void Map1Anim(TrackEntry trackEntry)
    {
        // Only this branch checks the finished entry's name; the others compare the
        // AnimationState's string form.
        if (trackEntry.animation.name.ToString().Equals("Flying_Kite_2"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.AddAnimation(0, "Flying_Kite_3", false, 0f);
        }
        else if (skeletonAnimation.state.ToString().Equals("Flying_Kite_3"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.AddAnimation(0, "Flying_Kite_1", false, 0f);
        }
        else if (skeletonAnimation.state.ToString().Equals("Flying_Kite_1"))
        {
            // Two of the ten entries are 1, so Flying_Kite_2 follows 20% of the time. Otherwise
            // Flying_Kite_1 is queued again without clearing the track.
            if (random[Random.Range(0, random.Count)].Equals(1))
            {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.AddAnimation(0, "Flying_Kite_2", false, 0f);
            }
            else
            {
                skeletonAnimation.state.AddAnimation(0, "Flying_Kite_1", false, 0f);
            }
        }
        else if (skeletonAnimation.state.ToString().Equals("Flying_Dragon_Idle"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.AddAnimation(0, "Flying_Dragon", false, 0f);
        }
        else if (skeletonAnimation.state.ToString().Equals("Flying_Dragon"))
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.AddAnimation(0, "Flying_Dragon_Idle", true, 0f);
        }
    }
}
