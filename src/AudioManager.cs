/*
 * Plays music, sound effects, dialogue and footsteps through static Action fields that other
 * scripts invoke directly. OnEnable binds each Action to a handler on this instance, and OnDisable
 * removes them. An invocation while no instance is enabled therefore hits a null delegate and
 * throws. Volumes come from PlayerPrefs in setVolumes, which runs at Start, on onVolumesChanged
 * and when focus returns. Start also launches a coroutine that replays the music clip at long
 * random intervals while _canPlay, written by onPlayMenuBg and toggleMusic, stays true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] public static Action<bool> playFootsteps;
    [SerializeField] public static Action<bool> playMusic;
    [SerializeField] public static Action<bool> playDialogue;
    [SerializeField] public static Action<bool> fadeMusic;
    [SerializeField] public static Action<bool> onToggleMusic;
    [SerializeField] public static Action onSuccess;
    [SerializeField] public static Action onVolumesChanged;
    [SerializeField] public static Action<InteractionAudioType> playInteraction;

    [SerializeField] public AudioClip buttonClick;
    [SerializeField] public AudioClip success;
    [SerializeField] public AudioClip close;
    [SerializeField] public AudioSource musicSource;
    [SerializeField] public AudioSource sfxSource;
    [SerializeField] public AudioSource dialogueSource;
    [SerializeField] public AudioSource footStepsSource;
    [SerializeField] public AudioClip water;
    [SerializeField] public AudioClip flush;
    [SerializeField] public AudioClip paperUnfold;
    [SerializeField] public AudioClip poppyNoise;
    [SerializeField] public AudioClip creak;
    
    /// <summary>
    /// Gates the ambient music loop in playMusicRoutine, which reads it only at the top of each
    /// loop pass.
    /// </summary>
    private bool _canPlay = true;
    private float _musicVolume;
    private float _sfxVolume;
    private void Start()
    {
        setVolumes();

        StartCoroutine(playMusicRoutine());
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        
        playMusic += onPlayMenuBg;
        playDialogue += onPlayDialogue;
        playFootsteps += onPlayFootSteps;
        onSuccess += onSuccessfulAssign;
        onVolumesChanged += setVolumes;
        fadeMusic += fadeOutMusic;
        onToggleMusic += toggleMusic;
        playInteraction += onPlayInteraction;

    }

    private void OnDisable()
    {
        playMusic -= onPlayMenuBg;
        playDialogue -= onPlayDialogue;
        playFootsteps -= onPlayFootSteps;
        onVolumesChanged -= setVolumes;
        fadeMusic -= fadeOutMusic;
        onToggleMusic -= toggleMusic;
        onSuccess -= onSuccessfulAssign;
        playInteraction -= onPlayInteraction;

        
    }

    void setVolumes()
    {
        // Both levels default to 0.25 when never saved, and music is then scaled by 0.2. The
        // default music volume is therefore 0.05, while effects and dialogue play at 0.25; the
        // footsteps source volume is not set here.
        _musicVolume = PlayerPrefs.GetFloat("music_volume", 0.25f);
        _sfxVolume = PlayerPrefs.GetFloat("sfx_volume", 0.25f);
        musicSource.volume = _musicVolume * 0.2f;
        sfxSource.volume = _sfxVolume;
        dialogueSource.volume = _sfxVolume;
    }
    
    void onButtonClicked(bool b)
    {
        // Skips the click while any effect is still playing, so clicks do not stack.
        if (b && !sfxSource.isPlaying)
        {
            sfxSource.PlayOneShot(buttonClick, 0.25f);
        }

    }

    void onSuccessfulAssign()
    {
        sfxSource.PlayOneShot(success, 0.25f);
    }

    void onUIClosedAudio()
    {
        sfxSource.PlayOneShot(close, 0.25f);
    }

    void onPlayMenuBg(bool b)
    {
        if (b)
        {
            musicSource.Play();
            musicSource.loop = true;
        }
        else
        {
            musicSource.Stop();
        }

        // Starting this music clears _canPlay, so the ambient loop ends at its next check;
        // stopping it sets _canPlay again but does not restart that loop.
        _canPlay = !b;
    }

    void onPlayFootSteps(bool b)
    {
        if (b)
        {
            footStepsSource.Play();
        }
        else
        {
            footStepsSource.Stop();
        }
    }

    void onPlayDialogue(bool b)
    {
        if (b)
        {
            dialogueSource.Play();
        }
        else
        {
            dialogueSource.Stop();
        }
    }

    void fadeOutMusic(bool b)
    {
        if (b)
            StartCoroutine(fadeOutMusic(musicSource, 0.5f));
    }

    void toggleMusic(bool b)
    {
        _canPlay = b;
    }

    void onPlayInteraction(InteractionAudioType type)
    {
        // Creak, and any type not matched below, plays the creak clip.
        AudioClip clip = creak;
        
        if (type == InteractionAudioType.Paper)
        {
            clip = paperUnfold;
        }
        else if (type == InteractionAudioType.Water)
        {
            clip = water;
        }
        else if (type == InteractionAudioType.Flush)
        {
            clip = flush;
        }
        else if (type == InteractionAudioType.Poppy)
        {
            clip = poppyNoise;
        }
        sfxSource.PlayOneShot(clip);
    }
    
    IEnumerator fadeOutMusic(AudioSource source, float time)
    {
        float t = 0;
        float originalVol = source.volume;
        while (t < time)
        {
            // The fade is linear: with time 0.5 and t 0.25, the volume is half the starting level.
            source.volume = originalVol * ((time - t )/ time);
            t += Time.deltaTime;
            yield return null;
        }
        source.Stop();
        // Waits one frame after stopping, then restores the starting volume so the next Play is
        // not silent.
        yield return null;
        source.volume = originalVol;
    }

    IEnumerator playMusicRoutine()
    {
        // The int overload of Random.Range excludes its maximum, so the first play comes after 10
        // to 14 whole seconds and each later gap is 180 to 239 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(10, 15));
        while (_canPlay)
        {
            musicSource.Play();
            
            // Polls every 5 seconds, so the gap timer starts up to 5 seconds after the clip ends.
            while (musicSource.isPlaying)
            {
                yield return new WaitForSeconds(5);
            }
        
            yield return new WaitForSeconds(UnityEngine.Random.Range(180, 240));
            
        }
        
        
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            // Mutes music only; regaining focus rereads the saved levels rather than restoring a
            // cached value.
            musicSource.volume = 0;
        }
        else
        {
            setVolumes();
        }
    }
}
