using System.Collections;
using UnityEngine;

/// <summary>
/// The player's frame ("MovingObject") on the episode map: it stands beside the level the player
/// is on and walks along the path (EpisodeFrameCurve) to a newly unlocked level. On the regular
/// map it stands 90 units beside the level toward the centre and 82 below it; on the tournament
/// map it stands on the level.
/// </summary>
public class EpisodeScreenFrameMove : MonoBehaviour
{
    /// <summary>
    /// The marker shown on the frame when friends are on the player's level.
    /// </summary>
    public GameObject multipleFriendFrame;

    private Vector3 left = new Vector3(-90, -82, 0);
    private Vector3 right = new Vector3(90, -82, 0);

    public void TransitObject(GameObject nextLevel)
    {
        GetComponent<EpisodeFrameCurve>().TransitObject(nextLevel);
    }

    public void DisableMultipleFriend()
    {
        if (multipleFriendFrame != null)
        {
            multipleFriendFrame.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the frame at the level tournament's current level.
    /// </summary>
    public void SetTransformPosition()
    {
        Transform level = FindLevel(LevelTournamentManager.Instance.CurrentLevelProgress);
        if (level != null)
        {
            PlaceAt(level);
        }
    }

    /// <summary>
    /// Puts the frame at the given level without walking.
    /// </summary>
    public IEnumerator SetPositionForFrame(int level)
    {
        Transform levelObject = FindLevel(level);
        if (levelObject != null)
        {
            PlaceAt(levelObject);
            gameObject.SetActive(true);
        }
        yield return null;
    }

    /// <summary>
    /// Walks the frame from the level before the given one to it, and waits until it arrives.
    /// </summary>
    public IEnumerator MoveToPath(int level)
    {
        Transform target = FindLevel(level);
        if (target == null)
        {
            yield break;
        }
        Transform previous = FindLevel(level - 1);
        if (previous != null)
        {
            PlaceAt(previous);
        }
        gameObject.SetActive(true);
        TransitObject(target.gameObject);
        yield return new WaitForSeconds(GetWalkTime());
    }

    /// <summary>
    /// Walks the frame to the last level of a completed event map, and waits until it arrives.
    /// </summary>
    public IEnumerator OnEventComplete(int totalLevels)
    {
        Transform target = FindLevel(totalLevels);
        if (target == null)
        {
            yield break;
        }
        gameObject.SetActive(true);
        TransitObject(target.gameObject);
        yield return new WaitForSeconds(GetWalkTime());
    }

    Transform FindLevel(int level)
    {
        if (EpisodeScreenManager.instance == null || EpisodeScreenManager.instance._container_episodeLevel == null)
        {
            return null;
        }
        return EpisodeScreenManager.instance._container_episodeLevel.Find("Level-" + level);
    }

    void PlaceAt(Transform level)
    {
        if (EpisodeScreenManager.instance.isEventLevel)
        {
            transform.position = level.position;
        }
        else
        {
            Vector3 position = level.localPosition;
            transform.localPosition = position + (position.x > 0 ? left : right);
        }
    }

    /// <summary>
    /// EpisodeFrameCurve walks the regular map in its delay and the tournament map in 1.5 s.
    /// </summary>
    float GetWalkTime()
    {
        if (EpisodeScreenManager.instance.isEventLevel)
        {
            return 1.5f;
        }
        return GetComponent<EpisodeFrameCurve>().delay;
    }
}
