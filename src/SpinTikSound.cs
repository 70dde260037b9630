/*
 * Plays a tick clip on a 2D collision with an object whose name differs from the last one heard,
 * only while sound is enabled.
 */
using LannoLin.Controllers;
using UnityEngine;

public class SpinTikSound : MonoBehaviour
{
    public AudioClip collisionSound;
    private string s = "1";

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (s != coll.gameObject.name)
        {
            if (AudioManager.isSoundEnabled)
            {
                transform.audio_playOneShot(collisionSound);
                s = coll.gameObject.name;
            }
        }
    }
}
