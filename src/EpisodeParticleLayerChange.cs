/*
 * Puts the particle renderer on the "particle" sorting layer while enabled. It goes back to
 * "Default" on disable or after Duration seconds, whichever comes first.
 */
using UnityEngine;

public class EpisodeParticleLayerChange : MonoBehaviour
{
    public float Duration = 2f;

    void OnEnable()
    {
        transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "particle";
        // A Duration of 0 keeps the renderer on "particle" until the object is disabled.
        if (Duration != 0)
        {
            CancelInvoke("DisableThisObject");
            Invoke("DisableThisObject", Duration);
        }
    }

    void OnDisable()
    {
        transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Default";
    }

    private void DisableThisObject()
    {
        transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Default";
    }
}
