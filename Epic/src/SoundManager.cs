/*
 * Plays all game audio from one persistent singleton: short effects through efxSource, pitched
 * effects through a ring of extra AudioSources, and looping music and ambient tracks through fixed
 * pools of AmbientLoopSource slots. Loops fade in and out with LeanTween value tweens, and each
 * slot stores its tween id so a new fade can cancel the old one. Music plays at half the
 * SetMusicVolume value times the slot's scale, while ambient loops follow efxSource.volume times
 * their scale. A name list cleared every 10 frames stops the same one-shot from stacking.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a looping AudioSource with its target volume fraction, a flag set once a fade-out begins,
/// and the id of its current fade tween.
/// </summary>
public class AmbientLoopSource
{
    public AudioSource audioSource;
    public float volumeScale;
    public bool stopping;

    public int tweenId;
}

public class SoundManager : MonoBehaviour
{
    public AudioSource efxSource;

    public static SoundManager Instance = null;

    public SFX sfx;

    AudioSource[] audioSources;

    int currentAudioSourceIndex = 0;

    AmbientLoopSource[] ambientLoopSources;

    int currentAmbientLoopIndex = 0;

    AmbientLoopSource[] musicLoopSources;

    int currentMusicLoopIndex = 0;

    List<string> clipsPlaying;

    /// <summary>
    /// Stays 0 until SetMusicVolume is called, so music loops are silent before then.
    /// </summary>
    float musicVolume;

    float musicVolumeScale = 1;

    int frames;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        audioSources = new AudioSource[10];
        musicLoopSources = new AmbientLoopSource[5];
        ambientLoopSources = new AmbientLoopSource[10];
        clipsPlaying = new List<string>();
    }

    void Update()
    {
        frames++;

        // Example: a clip played by PlaySingle on frame 3 of the window is blocked until the list
        // clears at frame 10, so repeats can be dropped for up to 10 frames.
        if (frames >= 10)
        {
            clipsPlaying.Clear();
            frames = 0;
        }
    }

    public void SetSFXVolume(float vol)
    {
        efxSource.volume = vol;

        for (int i = 0; i < ambientLoopSources.Length; i++)
        {
            if (ambientLoopSources[i] != null && ambientLoopSources[i].audioSource != null)
            {
                // Ambient loops are rescaled now, and running ambient fades also read
                // efxSource.volume, so they pick up the new level.
                ambientLoopSources[i].audioSource.volume = vol * ambientLoopSources[i].volumeScale;
            }
        }
    }

    public void SetMusicVolume(float vol)
    {
        // Example: vol 1 gives musicVolume 0.5, and a slot with volumeScale 0.8 then plays at 0.4.
        musicVolume = vol * 0.5f;
        for (int i = 0; i < musicLoopSources.Length; i++)
        {
            if (musicLoopSources[i] != null && musicLoopSources[i].audioSource != null)
            {
                musicLoopSources[i].audioSource.volume = musicVolume * musicLoopSources[i].volumeScale;
            }
        }
    }

    public void PlayMusicLoop(AudioClip clip, float fadeTime = 0, float volScale = 1, float startTime = 0, bool allowSameTrackToOverlap = false)
    {
        Debug.Log("Play music loop " + clip.name + ", musicVolume: " + musicVolume);

        // If we're overlapping with a copy of this same track, do nothing...
        for (int i = 0; i < musicLoopSources.Length; i++)
        {
            // A copy of the clip that is playing and not fading out blocks a second copy; a
            // stopping copy doesn't, so the same track can restart during a fade-out.
            if (musicLoopSources[i] != null
                && musicLoopSources[i].audioSource != null
                && musicLoopSources[i].audioSource.clip == clip
                && !allowSameTrackToOverlap
                && musicLoopSources[i].audioSource.isPlaying
                && !musicLoopSources[i].stopping)
            {
                Debug.Log("Clip is already playing: " + clip.name);

                // ...unless we do want to overlap with a copy of the same
                // track (when allowSameTrackToOverlap = true)
                return;
            }
        }

        // Slots are created on first use and then reused round-robin; the sixth call lands on slot
        // 0 again and replaces whatever it was playing.
        if (musicLoopSources[currentMusicLoopIndex] == null || musicLoopSources[currentMusicLoopIndex].audioSource == null)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            musicLoopSources[currentMusicLoopIndex] = new AmbientLoopSource();
            musicLoopSources[currentMusicLoopIndex].audioSource = source;
            musicLoopSources[currentMusicLoopIndex].audioSource.loop = true;
        }

        musicLoopSources[currentMusicLoopIndex].volumeScale = volScale;
        musicLoopSources[currentMusicLoopIndex].audioSource.volume = 0f;
        musicLoopSources[currentMusicLoopIndex].stopping = false;
        musicLoopSources[currentMusicLoopIndex].audioSource.clip = clip;
        musicLoopSources[currentMusicLoopIndex].audioSource.time = startTime;
        musicLoopSources[currentMusicLoopIndex].audioSource.Play();

        Debug.Log("Playing on music source " + currentMusicLoopIndex);

        var musicSource = musicLoopSources[currentMusicLoopIndex];

        // Cancelling first keeps a pending StopAllMusic fade from finishing later and calling Stop
        // on the new clip.
        LeanTween.cancel(musicSource.tweenId);
        musicSource.tweenId = LeanTween.value(gameObject, 0, volScale, fadeTime).setOnUpdate((float val) =>
        {
            SetSingleMusicLoopVolume(val, musicSource);
        }).id;

        currentMusicLoopIndex++;

        if (currentMusicLoopIndex >= musicLoopSources.Length)
        {
            currentMusicLoopIndex = 0;
        }
    }

    public void StopAllMusic(float fadeTime)
    {
        for (int i = 0; i < musicLoopSources.Length; i++)
        {
            var musicSource = musicLoopSources[i];

            if (musicSource != null && musicSource.audioSource != null)
            {
                Debug.Log("Stopping music source " + i);
                LeanTween.cancel(musicSource.tweenId);
                // Fades from the slot's target scale, not its current volume, down to 0, then
                // stops the source.
                musicSource.tweenId = LeanTween.value(gameObject, musicSource.volumeScale, 0, fadeTime).setOnUpdate((float val) =>
                {
                    SetSingleMusicLoopVolume(val, musicSource);
                }).setOnComplete(() =>
                {
                    musicSource.audioSource.Stop();
                }).id;

                // Marks the slot so that PlayMusicLoop's duplicate check ignores it.
                musicSource.stopping = true;
            }
        }
    }

    private void SetSingleMusicLoopVolume(float volScale, AmbientLoopSource musicSource)
    {
        if (musicSource != null && musicSource.audioSource != null)
        {
            // Reads musicVolume on every tick, so a volume change during a fade takes effect at
            // once.
            musicSource.audioSource.volume = musicVolume * volScale;
        }
    }

    public void PlayRandom(AudioClip[] clips, float volScale = 1)
    {
        // The same int range rule as SFX.GetRandom applies: the index stays below Length, and the
        // array needs at least one clip.
        int index = Random.Range(0, clips.Length);

        PlaySingle(clips[index], volScale);
    }

    public void PlaySingle(AudioClip clip, float volScale = 1, bool allowOverlap = false)
    {
        // Clips are matched by name within the current window; allowOverlap both skips the check
        // and leaves the name unrecorded.
        if (!allowOverlap && clipsPlaying.Contains(clip.name))
        {
            return;
        }

        efxSource.PlayOneShot(clip, volScale);

        if (!allowOverlap)
        {
            clipsPlaying.Add(clip.name);
        }
    }

    public void PlaySingleWithPitch(AudioClip clip, float volScale = 1, float pitch = 1)
    {
        // Separate sources are used because pitch is a per-source setting; ten of them are cycled,
        // each created on first use.
        if (audioSources[currentAudioSourceIndex] == null)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            audioSources[currentAudioSourceIndex] = source;
        }
        // Copies the effect volume at play time; SetSFXVolume doesn't touch these sources
        // afterwards.
        audioSources[currentAudioSourceIndex].volume = efxSource.volume;
        audioSources[currentAudioSourceIndex].pitch = pitch;
        audioSources[currentAudioSourceIndex].PlayOneShot(clip, volScale);

        currentAudioSourceIndex++;

        if (currentAudioSourceIndex >= audioSources.Length)
        {
            currentAudioSourceIndex = 0;
        }
    }

    public AmbientLoopSource PlaySFXLoop(AudioClip clip, float fadeTime, float volScale = 1, float startTime = 0)
    {
        if (ambientLoopSources[currentAmbientLoopIndex] == null || ambientLoopSources[currentAmbientLoopIndex].audioSource == null)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            ambientLoopSources[currentAmbientLoopIndex] = new AmbientLoopSource();
            ambientLoopSources[currentAmbientLoopIndex].audioSource = source;
            ambientLoopSources[currentAmbientLoopIndex].audioSource.loop = true;
        }

        int checkSources = 0;

        // Skips slots that are playing and not fading out, checking at most Length of them; if all
        // ten allocated slots are busy, the index comes back to where it began and that slot is
        // taken over.
        while (ambientLoopSources[currentAmbientLoopIndex].audioSource.isPlaying && checkSources < ambientLoopSources.Length && !ambientLoopSources[currentAmbientLoopIndex].stopping)
        {
            IncrementAmbientLoopIndex();
            checkSources++;
        }

        var ambientSource = ambientLoopSources[currentAmbientLoopIndex];

        ambientSource.stopping = false;
        ambientSource.volumeScale = volScale;
        ambientSource.audioSource.volume = 0f;
        ambientSource.audioSource.clip = clip;
        ambientSource.audioSource.time = startTime;
        ambientSource.audioSource.Play();

        LeanTween.cancel(ambientSource.tweenId);
        ambientSource.tweenId = LeanTween.value(gameObject, 0, volScale, fadeTime).setOnUpdate((float val) =>
        {
            SetAmbientVolume(val, ambientSource);
        }).id;

        // Advances past the slot just used, so the next call starts its search one slot further
        // on.
        IncrementAmbientLoopIndex();

        return ambientSource;
    }

    private void IncrementAmbientLoopIndex()
    {
        currentAmbientLoopIndex++;

        if (currentAmbientLoopIndex >= ambientLoopSources.Length)
        {
            currentAmbientLoopIndex = 0;
        }
    }

    public void StopSFXLoop(AmbientLoopSource sfxSource, float fadeTime)
    {
        if (sfxSource != null && sfxSource.audioSource != null)
        {
            // Setting stopping lets PlaySFXLoop reuse this slot while it fades out.
            sfxSource.stopping = true;
            LeanTween.cancel(sfxSource.tweenId);
            sfxSource.tweenId = LeanTween.value(gameObject, sfxSource.volumeScale, 0, fadeTime).setOnUpdate((float val) =>
            {
                SetAmbientVolume(val, sfxSource);
            }).setOnComplete(() =>
            {
                sfxSource.audioSource.Stop();
            }).id;
        }
    }

    public void StopAllAmbient(float fadeTime)
    {
        for (int i = 0; i < ambientLoopSources.Length; i++)
        {
            // Empty or unallocated slots are skipped by StopSFXLoop's own null check.
            StopSFXLoop(ambientLoopSources[i], fadeTime);
        }
    }

    private void SetAmbientVolume(float volScale, AmbientLoopSource sfxSource)
    {
        if (sfxSource != null && sfxSource.audioSource != null)
        {
            sfxSource.audioSource.volume = efxSource.volume * volScale;
        }
    }
}
