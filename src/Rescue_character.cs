/*
 * MonoBehaviour exposing the isCatMode and isCaremalMode flags. Start, the Spine animation-state
 * handlers, the fairy boss-mode methods and OnDestroy contain no statements, so calling them has
 * no effect.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Rescue_character : MonoBehaviour
{    
    
    public bool isCatMode = false;
    public bool isCaremalMode = false;
    


    void Start()
    {
     
    }

    void CatAnimationController_state_Complete(Spine.AnimationState state, int trackIndex, int loopCount)    {
    }
    void Fairyanimationcontroller_state_Start(Spine.AnimationState state, int trackIndex)    {
    }    
    void Fairyanimationcontroller_state_Complete(Spine.AnimationState state, int trackIndex, int loopCount)    {
    }
    public void StartFairyIntroForBoss()    {

		    }

    public void StartFairyHappyForBossMode ()
    {
    }

    public void StartFairySadForBossMode ()
    {
    }

    private void OnDestroy()
    {
    }
}
