// Plain stand-in for Unity's assets and media components, written from this game's calls: sprites,
// materials, renderers, cameras, UI rect transforms, the animator (its parameters recorded, clip
// events registered by the host) and audio sources that play for their clip's length over their
// pitch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
        public Material[] sharedMaterials => materials;
    }

    public class RectTransform : Component
    {
        public Vector2 anchorMin;
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        [System.NonSerialized] public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state = "";
        [SerializeField] List<(string name, float delay, string message)> clipEvents = new List<(string, float, string)>();

        /// <summary>Host side: when this parameter or state is set, send the message after the delay, as a clip's event would.</summary>
        public void AddClipEvent(string name, float delay, string message) => clipEvents.Add((name, delay, message));

        void Fire(string name)
        {
            foreach (var e in clipEvents.Where(e => e.name == name))
                Engine.Schedule(this, e.delay / Mathf.Max(speed, 1e-3f), () => gameObject.SendMessage(e.message));
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            if (value) Fire(name);
        }

        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Fire(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
            Fire(stateName);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1, spatialBlend;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float startedAt = float.NaN, level = 1;

        public float volume { get => level; set => level = Mathf.Clamp01(value); }

        public bool isPlaying => !float.IsNaN(startedAt) && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length / Mathf.Abs(pitch));
        public void Play() => startedAt = Time.realtimeSinceStartup;
        public void Stop() => startedAt = float.NaN;
        public void PlayOneShot(AudioClip oneShot) => Debug.Log("Sound: " + oneShot.name);
    }
}
