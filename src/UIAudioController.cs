/*
 * Plays interface sounds through gameObject.audio_playOneShot and music on assigned AudioSources.
 * One-shot effects play only when AudioManager's sound flag is on, and music only when its music
 * flag is on. Music clips can be swapped for same-named downloaded clips. The level-complete music
 * runs as a start clip, a looping middle clip and an end clip, which separate calls start.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class UIAudioController : Singleton<UIAudioController>
{
    private AudioSource thisAudioSource;
    public AudioSource UIBGSound;
    public AudioClip MainManuBG;
    public AudioClip EpisodeBG;

    public AudioClip popupTransitionin;
    public AudioClip popupTransitionout;

    public AudioClip ButtonTapSound;
    public AudioClip Episode_Setting_Sound;

    [Header("Testing")]
    public AudioSource LevelcomplateSound;
    public AudioClip LevelComplateStart;
    public AudioClip LevelComplateMiddleLoop;
    public AudioClip LevelComplateEnd;


    void Awake()
    {
        // Runs before any other method here so that the sound and music flags they read are set
        // up.
        AudioManager.initAudioStatus();
        thisAudioSource = GetComponent<AudioSource>();
    }

    public void PlayButtonTapSound()
    {
        if (AudioManager.isSoundEnabled)
        {
            gameObject.audio_playOneShot(ButtonTapSound);
        }

    }

    public void PlaySoundClip(AudioClip clip)
    {
        if (AudioManager.isSoundEnabled && clip != null)
        {
            gameObject.audio_playOneShot(clip);
        }

    }


    public void PlayMusicClip(AudioSource audio_source, AudioClip clip)
    {
        if (AudioManager.isMusicEnabled && clip != null)
        {
            audio_source.clip = IsReplacedAudioAvailable(clip);
            audio_source.Play();
        }

    }

    /// <summary>
    /// Looks up clip.name among AudioReplaceManager's downloaded files and returns that clip when
    /// one is present, else the given clip. The clip must not be null, which PlayMusicClip checks
    /// first.
    /// </summary>
    public AudioClip IsReplacedAudioAvailable(AudioClip clip)
    {
        if (AudioReplaceManager.Instance.dict_downloadedFiles.ContainsKey(clip.name))
        {
            return AudioReplaceManager.Instance.dict_downloadedFiles[clip.name];
        }
        return clip;
    }

    public void DisableBGSoundForUI()
    {
        if (UIBGSound.isPlaying)
        {
            UIBGSound.DOFade(0, 2.5f).From();
            UIBGSound.Stop();
        }
    }

    public void EnableBGSoundForUI()
    {
        if (AudioManager.isMusicEnabled && !UIBGSound.isPlaying)
        {
            // Starts at 0.3 and tweens up to full volume over 2.5 seconds while playback begins.
            UIBGSound.volume = 0.3f;
            UIBGSound.DOFade(1, 2.5f);
            UIBGSound.audio_play(null);
        }
    }



    public void PlayPopupSound()
    {
        if (AudioManager.isSoundEnabled)
        {
            gameObject.audio_playOneShot(popupTransitionin);
        }
    }
    public void PlayDespawnSound()
    {
        if (AudioManager.isSoundEnabled)
        {
            gameObject.audio_playOneShot(popupTransitionout);
        }
    }


    public void OnEpisodeButtonClick(Transform ParticleParent, ButtonTypes buttonType, bool PlayTapSound = true)
    {
        if (PlayTapSound && AudioManager.isSoundEnabled)
            gameObject.audio_playOneShot(ButtonTapSound);

    }



    public void OnButtonTap(Button clickedbutton, ButtonTypes buttonType = ButtonTypes.None, bool PlayTapSound = true)
    {
        if (PlayTapSound && AudioManager.isSoundEnabled)
            gameObject.audio_playOneShot(ButtonTapSound);
    }


    public void OnButtonTap(Transform clickedbutton, ButtonTypes buttonType = ButtonTypes.None, bool PlayTapSound = true)
    {
        if (PlayTapSound && AudioManager.isSoundEnabled)
            gameObject.audio_playOneShot(ButtonTapSound);
    }

    /// <summary>
    /// Coroutine that plays the start clip once at full volume, waits 2.9 seconds, then switches to
    /// the looping middle clip. It does nothing if music is off.
    /// </summary>
    public IEnumerator startLevelCompleteLoop()
    {
        yield return new WaitForSeconds(0);
        if (AudioManager.isMusicEnabled)
        {
            LevelcomplateSound.Stop();
            LevelcomplateSound.loop = false;
            LevelcomplateSound.clip = LevelComplateStart;
            LevelcomplateSound.volume = 1;
            LevelcomplateSound.Play();
            yield return new WaitForSeconds(2.9f);
            StartLevelCompelteLoopSound();
        }

    }

    void StartLevelCompelteLoopSound()
    {
        LevelcomplateSound.loop = true;
        LevelcomplateSound.clip = LevelComplateMiddleLoop;
        LevelcomplateSound.Play();
    }

    public void EndLevelCompleteLoopMusic()
    {
        if (AudioManager.isMusicEnabled)
        {
            // Tweens the volume to 0.6 over three seconds, then restores full volume and plays the
            // end clip once without looping.
            LevelcomplateSound.DOFade(0.6f, 3).OnComplete(() =>
            {
                LevelcomplateSound.volume = 1;
                LevelcomplateSound.loop = false;
                LevelcomplateSound.clip = LevelComplateEnd;
                LevelcomplateSound.Play();
            });
        }
    }


}
