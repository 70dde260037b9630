using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pops a UI element in from nothing to full size once initDelay seconds have passed.
/// </summary>
public class ButtonUIState : MonoBehaviour
{
    public float initDelay;

    public void StartAnimationAfterDelay()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(initDelay);
    }
}
