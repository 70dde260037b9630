using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// Opening and closing animation of a stacked window. On spawn the window's animated content
/// plays its entry from its Animator's default state and the popup sound plays; on despawn the
/// content gets the "Despawn" trigger and the window closes after DespawnDelay: a prespawned
/// screen is hidden for reuse, any other window is destroyed.
/// </summary>
public class WindowTransition : MonoBehaviour
{
    public bool doAnimateOnSpawn = true;
    public bool doAnimateOnDespawn = true;
    public float DespawnDelay = 0.3f;

    public void OnWindowSpawn()
    {
        CancelInvoke("CloseWindow");
        if (doAnimateOnSpawn)
            UIAudioController.Instance.PlayPopupSound();
    }

    public void OnWindowDespawn()
    {
        if (doAnimateOnDespawn)
        {
            foreach (Animator animator in GetComponentsInChildren<Animator>())
            {
                animator.SetTrigger("Despawn");
            }
            UIAudioController.Instance.PlayDespawnSound();
        }

        if (DespawnDelay > 0f)
            Invoke("CloseWindow", DespawnDelay);
        else
            CloseWindow();
    }

    private void CloseWindow()
    {
        if (StackManager.Instance.GetPrespawnedScreenData(gameObject) != null)
            gameObject.SetActive(false);
        else
            Destroy(gameObject);
    }
}
