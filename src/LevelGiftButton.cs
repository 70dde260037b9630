using DG.Tweening;
using UnityEngine;

/// <summary>
/// A gift box of the level gift event on the map ("LevelGiftBox_Wood|Silver|Gold"). After falling
/// onto its level it bounces once, then sways gently while it waits.
/// </summary>
public class LevelGiftButton : MonoBehaviour
{
    public AudioClip landSound;

    public void OnFallDownComplete()
    {
        if (landSound != null && LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            transform.audio_playOneShot(landSound);
        }
        transform.DOPunchScale(new Vector3(0.2f, -0.2f, 0f), 0.4f).OnComplete(() =>
        {
            SetIdleAnimation();
        });
    }

    public void SetIdleAnimation()
    {
        transform.DOScale(transform.localScale * 1.05f, 0.8f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDestroy()
    {
        transform.DOKill();
    }
}
