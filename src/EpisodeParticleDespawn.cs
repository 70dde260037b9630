/*
 * Ends a spawned effect Duration seconds after each enable. The inspector flags, checked in order,
 * decide whether it is destroyed, reparented, or deactivated. Activeoff makes DisableAndSetParent
 * act once per enable, even though deactivation fires OnDisable, which calls it again.
 */
using UnityEngine;

public class EpisodeParticleDespawn : MonoBehaviour
{
    public bool doDestroyObject;
    public bool SetParentAfterCompletion;

    public Transform parent;

    public bool DiactivateOnDisable;

    public bool setparentOnDisable;

    private bool Activeoff = false;

    public float Duration = 3f;

    void OnEnable()
    {
        Activeoff = false;        
        // A Duration of 0 sets no timer, so the object stays until it is disabled elsewhere.
        if (Duration != 0)
        {
            CancelInvoke("DisableThisObject");
            Invoke("DisableThisObject", Duration);
        }
    }

    void OnDisable()
    {
        DisableAndSetParent();
    }

    private void DisableThisObject()
    {
        if (doDestroyObject && gameObject != null)
        {
            Destroy(gameObject);
        }
        else  if (SetParentAfterCompletion)
        {
            // Falls back to the screen manager's transform when no parent is set; the object stays
            // active in this branch.
            if (parent != null && transform != null)
            {
                transform.SetParent(parent);
            }
            else if (EpisodeScreenManager.instance != null)
            {
                transform.SetParent(EpisodeScreenManager.instance.transform);
            }
        }
        else
        {
            DisableAndSetParent();
        }
    }

    void DisableAndSetParent()
    {
        if (!Activeoff)
        {
            Activeoff = true;
            // Reparents only when both flags are set and both the parent and this object are
            // active.
            if (DiactivateOnDisable && setparentOnDisable && parent != null && parent.gameObject.activeSelf && this.transform.gameObject.activeSelf)
            {
                transform.SetParent(parent);
            }
            // Deactivating fires OnDisable, but Activeoff is already true, so that second call
            // does nothing.
            this.gameObject.SetActive(false);
        }
    }
}
