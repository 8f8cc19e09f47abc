using AYellowpaper.SerializedCollections;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays each sound on its own temporary GameObject and AudioSource, and tracks at most one live
/// source per sound name.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioMixerGroup AudioMixer;  // Reference to the audio mixer group to route sounds through
    public bool Spatial = true;  // Whether the sounds should be 3D spatial audio or not
    public SoundAudioClip[] soundAudioClips;
    [System.Serializable]
    public class SoundAudioClip
    {
        public string sound;
        public RandomPool<AudioClip> audioClip;
    }
    public float Pitch;  // The pitch of the sound
    public bool PlayOnAwake;  // Whether the sound should play automatically when the object spawns
    public string ToPlayOnAwake;  // The sound to play on awake if PlayOnAwake is true

    private Dictionary<string, AudioSource> playingSounds = new Dictionary<string, AudioSource>();
    // Track if a sound is playing

    // Called when the script is first initialized (when the object is created)
    void Start()
    {
        // If PlayOnAwake is true, play the specified sound
        if (PlayOnAwake)
        {
            PlaySound(ToPlayOnAwake);
        }
    }



    // Plays a sound by its name (corresponds to an entry in soundAudioClips)
    public void PlaySound(string sound)
    {
        // Check if the sound is already playing
        if (playingSounds.ContainsKey(sound))
        {
            // If the sound is already playing, don't play it again
            if (playingSounds[sound] != null && playingSounds[sound].isPlaying)
            {
                // A name that is still playing is ignored, so repeated calls do not stack copies
                // of the same sound.
                return; // Sound is still playing, don't play again
            }
            // If the sound has stopped, remove it from the dictionary
            playingSounds.Remove(sound);
        }

        // Create a new GameObject to attach an AudioSource for playing the sound
        GameObject soundObject = new GameObject("Sound");
        // The position is copied once, so the sound stays where it started and does not follow
        // this object.
        soundObject.transform.position = transform.position;  // Set the sound's position to the object's position
        AudioSource audio = soundObject.AddComponent<AudioSource>();  // Add an AudioSource component
        audio.pitch = Pitch;  // Set the pitch of the sound
        if (Spatial)
        {
            audio.spatialBlend = 1;  // Make the sound spatial if Spatial is set to true
        }
        audio.clip = GetAudioClip(sound);  // Get the audio clip from the list
        if (audio.clip == null)
        {
            // Unknown names, or a pool that yields no clip, leave nothing behind and track
            // nothing.
            Destroy(soundObject);
            return;
        }
        audio.outputAudioMixerGroup = AudioMixer;  // Assign the audio mixer group
        audio.Play();  // Play the sound
        playingSounds[sound] = audio; // Track the sound

        // Start a coroutine to clean up the audio source after the clip finishes playing
        StartCoroutine(CleanUpAudioSource(soundObject, audio.clip.length / Mathf.Abs(audio.pitch), sound));
    }

    // Coroutine to destroy the sound object after it finishes playing
    private IEnumerator CleanUpAudioSource(GameObject soundGameObject, float delay, string sound)
    {
        // Wait for the audio clip to finish
        yield return new WaitForSeconds(delay);

        // Remove from dictionary
        if (playingSounds.ContainsKey(sound))
        {
            // Once the delay has passed, the name is freed so it can play again.
            playingSounds.Remove(sound);
        }

        // Destroy the sound GameObject after the delay
        Destroy(soundGameObject);
    }

    // Get the audio clip associated with a sound name from the list
    private AudioClip GetAudioClip(string sound)
    {
        // Check if the sound exists in the list, otherwise return null
        foreach(SoundAudioClip item in soundAudioClips)
        {
            if(item.sound == sound)
            {
                // The first entry with a matching name wins; later duplicates are never used.
                return item.audioClip.Draw();
            }
        }
        return null;
    }
}
