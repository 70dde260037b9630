/*
 * Toggles GameObjects when a Spine skeleton on the same GameObject fires animation events or
 * starts a track. Each name list is parallel to an object list, so the position of the matching
 * name picks the object to enable or disable. Handlers are added in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

public class ActivateSpineParticles : MonoBehaviour
{
	private SkeletonAnimation skeletonAnimation;

	[Header("ToActivate")]
	[SerializeField]
	private List<string> AnimationStateName;
	[SerializeField]
	private List<GameObject> ParticleObj;
	[Header("ToDeactivate")]
	[SerializeField]
	private List<string> AnimationStateNameToDeactive;
	[SerializeField]
	private List<GameObject> ParticleObjToDeactivate;

	[SerializeField]
	private List<string> AnimationStartToCheck;
	[SerializeField]
	private List<GameObject> ObjToDeactivateOnAnimStart;

	void Start()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.Event += CustomEvent;
		skeletonAnimation.state.Start += SkeletonAnimation_state_Start;
	}

	private void SkeletonAnimation_state_Start(Spine.TrackEntry trackEntry)
	{
		// This matches the AnimationState's ToString text, not the started track's animation. The
		// object at the matched index is disabled only when the object list reaches that index.
		AnimationStartToCheck.Exists(o =>
		{
			if (skeletonAnimation.state.ToString().Equals(o))
			{
				if (ObjToDeactivateOnAnimStart.Count > AnimationStartToCheck.IndexOf(o))
				{
					ObjToDeactivateOnAnimStart[AnimationStartToCheck.IndexOf(o)].SetActive(false);
					return true;
				}
				else
					return false;
			}
			else
				return false;
		});
	}

	void CustomEvent(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		// One event name may appear in both lists, so a single event can enable one object and
		// disable another. In each list only the first equal entry acts, because IndexOf returns
		// the first position.
		AnimationStateName.Exists(o =>
		{
			if (e.Data.name == o)
			{
				ActivateParticle(AnimationStateName.IndexOf(o));
				return true;
			}
			else
				return false;
		});

		AnimationStateNameToDeactive.Exists(o =>
		{
			if (e.Data.name == o)
			{
				DeActivateParticle(AnimationStateNameToDeactive.IndexOf(o));
				return true;
			}
			else
				return false;
		});
	}

	void DeActivateParticle(int particleIndex)
	{
		// This uses the deactivate list ParticleObjToDeactivate, indexed by the position in the deactivate
		// name list.
		ParticleObjToDeactivate[particleIndex].SetActive(false);
	}
	void ActivateParticle(int particleIndex)
	{
		ParticleObj[particleIndex].SetActive(true);
	}

    private void OnDestroy()
    {
        skeletonAnimation.state.Event -= CustomEvent;
        skeletonAnimation.state.Start -= SkeletonAnimation_state_Start;
    }

}
