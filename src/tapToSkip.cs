/*
 * Skips the sugar-crush animation: stops it and starts scoring if not done yet. After 0.1 seconds
 * it closes the top screen and marks the crush complete.
 */
using UnityEngine;

public class tapToSkip : MonoBehaviour
{
    public void tapProcess() 
    {
        StartCoroutine(GamePlay.instance.StopAnimationOfSugerCrush());
        if(!GamePlay.instance.isScoreUpdate)
            StartCoroutine(GamePlay.instance.CalculateScore(GamePlay.instance.moveCounterTemp));
        
        Invoke("close", 0.1f);
    }

    private void close() 
    {
        Singleton<LannoLin.Controllers.StackManager>.Instance.OnBackButtonPressed(true);
        GamePlay.instance.sugerCrushComplete = true;
    }
}
