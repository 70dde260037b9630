/*
 * Swaps an Animator's clips between portrait and landscape versions as the device orientation
 * changes. Awake caches the Animator's original controller. Each change builds a new override
 * controller on top of that cached controller, so overrides never pile up. The handler is
 * subscribed to OrientationDetector only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeAnimationRuntime : MonoBehaviour {

	RuntimeAnimatorController runtimeController;

	[SerializeField]
	public List<AnimationClipOverride> clipOverrides = new List<AnimationClipOverride>();

	void ChangeClips(){
		// Only LandscapeLeft counts as landscape; every other orientation maps the clips back to
		// portrait.
		bool doChangeAnimation =  (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) ? true : false;

		Animator animator = GetComponent<Animator>();

		AnimatorOverrideController overrideController = new AnimatorOverrideController();
		overrideController.runtimeAnimatorController = runtimeController;
		foreach(AnimationClipOverride ao in clipOverrides)
		{
			// In landscape the portrait clip's slot plays the landscape clip; otherwise the
			// landscape clip's slot is given the portrait clip.
			overrideController[doChangeAnimation? ao.PortraitClip.name : ao.LandscapeClip.name] = doChangeAnimation ? ao.LandscapeClip : ao.PortraitClip;
		}		
		animator.runtimeAnimatorController = overrideController;
	}

	// Use this for initialization
	void Awake () {	
		// Must be cached before any ChangeClips call so that each rebuild starts from the
		// unmodified controller.
		runtimeController = GetComponent<Animator>().runtimeAnimatorController;
		
		if(clipOverrides.Count > 0){
			if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
				ChangeClips();
		}
	}

	void OnEnable()
	{
		OrientationDetector.OnOrientationChanged +=OrientationDetector_OnOrientationChanged;
	}

	private void OrientationDetector_OnOrientationChanged (ScreenOrientation obj)
	{
		if(clipOverrides.Count > 0)
			ChangeClips();
	}

	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -=OrientationDetector_OnOrientationChanged;
	}

}

[System.Serializable]
public class AnimationClipOverride
{
	public AnimationClip PortraitClip;
	public AnimationClip LandscapeClip;

	public AnimationClipOverride(AnimationClip _PortraitClip, AnimationClip _LandscapeClip)
	{
		this.PortraitClip = _PortraitClip;
		this.LandscapeClip = _LandscapeClip;
	}
}
