/*
 * Plays background music on two looping AudioSources and crossfades between them, so one source
 * fades out while the other fades in. PlayMusic and ChangeMusic start a fade to a given clip;
 * StopMusic silences both sources and then starts a random track from the playlist. Playlist
 * tracks are drawn without repeats from a pool that refills once it is empty. The active and
 * inactive sources swap roles at the end of each completed fade. The fades run on unscaled time,
 * so they keep going while Time.timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour
{
    private AudioSource primaryAudioSource;
    private AudioSource secondaryAudioSource;

    [SerializeField] private AudioMixerGroup musicMixer;
    [SerializeField] private float crossfadeDuration = 1.0f;

    [SerializeField] public AudioClip[] playlist; // Playlist of music tracks
    private AudioClip currentNarrativeClip; // Store the last narrative music clip
    private Coroutine crossfadeCoroutine;
    /// <summary>
    /// At the end of each completed crossfade this field and inactiveSource swap, so activeSource
    /// always names the source that was last faded in.
    /// </summary>
    AudioSource activeSource; // Tracks which AudioSource is currently active
    AudioSource inactiveSource;
    private bool isPlayingNarrativeMusic = false; // Tracks if narrative music is playing
    /// <summary>
    /// Clips not yet drawn in the current round. PlayNextPlaylistTrack removes each clip it draws
    /// and refills the pool from playlist once the pool is empty.
    /// </summary>
    private List<AudioClip> playlistPool;

    private void Start()
    {
        // Create two AudioSources
        primaryAudioSource = gameObject.AddComponent<AudioSource>();
        secondaryAudioSource = gameObject.AddComponent<AudioSource>();

        // Configure both AudioSources
        primaryAudioSource.loop = true;
        primaryAudioSource.outputAudioMixerGroup = musicMixer;

        secondaryAudioSource.loop = true;
        secondaryAudioSource.outputAudioMixerGroup = musicMixer;

        // Initially, primary is active
        activeSource = primaryAudioSource;
        inactiveSource = secondaryAudioSource;

        // A copy, so removing drawn clips never changes the serialized playlist array.
        playlistPool = new List<AudioClip>(playlist);
    }

    /// <summary>
    /// Play a specific music track for a dialogue.
    /// </summary>
    public void PlayMusic(AudioClip clip)
    {
        // The flag and the stored clip are updated before the null check, so they change even when
        // the call only logs a warning.
        isPlayingNarrativeMusic = true;
        currentNarrativeClip = clip;

        if (clip == null)
        {
            Debug.LogWarning("MusicManager: No audio clip provided to play.");
            return;
        }

        // Stopping a fade partway leaves both volumes where they were and the roles unswapped; the
        // next fade starts from that state.
        if (crossfadeCoroutine != null)
            StopCoroutine(crossfadeCoroutine);

        // The same clip on the active source is restarted from the beginning rather than faded
        // into itself.
        if (activeSource.clip == clip)
        {
            activeSource.Play();
        }
        else
        {
            crossfadeCoroutine = StartCoroutine(CrossfadeMusic(clip));
        }
    }

    /// <summary>
    /// Stop music completely.
    /// </summary>
    public void StopMusic()
    {
        isPlayingNarrativeMusic = false;
        currentNarrativeClip = null;

        if (crossfadeCoroutine != null)
            StopCoroutine(crossfadeCoroutine);

        activeSource.Stop();
        activeSource.clip = null;

        inactiveSource.Stop();
        inactiveSource.clip = null;

        // The flag was cleared just above, so this draws a playlist track, and PlayMusic sets the
        // flag to true again.
        HandleMusicEnd();
    }

    public void ChangeMusic(AudioClip newClip)
    {
        isPlayingNarrativeMusic = true;
        currentNarrativeClip = newClip;

        if (newClip == null)
        {
            Debug.LogWarning("MusicManager: No audio clip provided to change music.");
            // A null clip stops the music, which then starts a random playlist track.
            StopMusic();
            return;
        }

        // Unlike PlayMusic, the same clip keeps playing from its current position.
        if (activeSource.clip == newClip)
            return;

        if (crossfadeCoroutine != null)
            StopCoroutine(crossfadeCoroutine);

        crossfadeCoroutine = StartCoroutine(CrossfadeMusic(newClip));
    }

    private void HandleMusicEnd()
    {
        if (isPlayingNarrativeMusic)
        {
            StartCoroutine(SchedulePlaylistStart());
        }
        else
        {
            PlayNextPlaylistTrack();
        }
    }

    private void PlayNextPlaylistTrack()
    {
        if (playlistPool.Count == 0)
        {
            // Refill pool when it's empty
            playlistPool = new List<AudioClip>(playlist);
        }
    
        // The integer Random.Range excludes its upper bound, so the index is always within the
        // pool. The playlist must not be empty.
        int randIndex = Random.Range(0, playlistPool.Count);
        AudioClip nextClip = playlistPool[randIndex];
    
        playlistPool.RemoveAt(randIndex);
    
        // A clip that matches the one already loaded is thrown away and another is drawn, so the
        // same track is not picked twice in a row.
        if (nextClip == activeSource.clip)
        {
            PlayNextPlaylistTrack();
            return;
        }
    
        PlayMusic(nextClip);
    }

    private IEnumerator SchedulePlaylistStart()
    {
        if (activeSource.clip == null)
        {
            isPlayingNarrativeMusic = false;
            PlayNextPlaylistTrack();
            yield break;
        }

        // For a 30-second clip and a 1-second fade, this waits 29 seconds, so the next track
        // starts while the last second plays.
        float timeRemaining = activeSource.clip.length - crossfadeDuration;

        if (timeRemaining > 0f)
        {
            yield return new WaitForSeconds(timeRemaining);
        }

        isPlayingNarrativeMusic = false;
        PlayNextPlaylistTrack();
    }


    private void Update()
    {
        if (isPlayingNarrativeMusic) return;

        // Both sources loop, so isPlaying normally stays true until Stop is called on the source.
        if (!activeSource.isPlaying && activeSource.clip != null)
        {
            PlayNextPlaylistTrack();
        }
    }

    private IEnumerator CrossfadeMusic(AudioClip newClip)
    {
        inactiveSource.clip = newClip;
        inactiveSource.Play();
        inactiveSource.volume = 0f;

        float elapsedTime = 0f;

        while (elapsedTime < crossfadeDuration)
        {
            // Unscaled time keeps the fade moving while NarrativeManager has Time.timeScale at 0.
            // With a 1-second fade and 0.25-second frames, t goes 0.25, 0.5, 0.75, 1.
            elapsedTime += Time.unscaledDeltaTime;
            float t = elapsedTime / crossfadeDuration;
            activeSource.volume = 1f - t;
            inactiveSource.volume = t;
            yield return null;
        }

        // The faded-out source is stopped and set back to full volume before it becomes the
        // inactive source.
        activeSource.Stop();
        activeSource.volume = 1f;

        (activeSource, inactiveSource) = (inactiveSource, activeSource);

        crossfadeCoroutine = null;
    }
}
