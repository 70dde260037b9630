/*
 * Plays a looping clip through this object's audio source while music is enabled, following the
 * AudioManager music toggle. Enabling the object resumes or starts the clip. Turning music off
 * stops it, turning it on restarts it from the start, and disabling the object pauses it.
 */
using UnityEngine;
using LannoLin.Controllers;

public class PlaySounds : MonoBehaviour {

    public AudioClip SoundClip;
    public bool isBGSound = true;

    void OnEnable() {

        AudioManager.OnMusicStatusChangedEvent += OnMusicChangeEvent;
        if (isBGSound && AudioManager.isMusicEnabled) {
            transform.audioSource().loop = true;
            if (transform.audioSource().isPlaying) {
                transform.audioSource().UnPause();
            }else {
                transform.audioSource().clip = SoundClip;
                transform.audioSource().Play();
            }
        }
    }    

    void OnMusicChangeEvent(bool obj) {
        if (!obj) {
            transform.audioSource().Stop();
        }else {
            transform.audioSource().loop = true;
            transform.audioSource().clip = SoundClip;
            transform.audioSource().Play();
        }
    }

    void OnDisable() {
        // This unsubscribe pairs with the subscribe in OnEnable, so repeated enable cycles leave
        // no duplicate handlers.
        AudioManager.OnMusicStatusChangedEvent -= OnMusicChangeEvent;
        if (AudioManager.isMusicEnabled) {
            transform.audioSource().Pause();
        }
    }    
}    
