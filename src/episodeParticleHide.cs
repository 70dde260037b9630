using UnityEngine;

/// <summary>
/// Shows or hides the particles under this object (the sparkles of a hard level's label).
/// </summary>
public class episodeParticleHide : MonoBehaviour
{
    private bool activeStatus = false;

    public bool ActiveStatus
    {
        get { return activeStatus; }
        set
        {
            activeStatus = value;
            foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
            {
                particle.gameObject.SetActive(value);
            }
        }
    }
}
