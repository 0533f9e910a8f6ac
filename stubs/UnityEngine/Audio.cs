// Stand-in for the Unity engine: audio sources and clips that keep their settings and play nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        bool playing;

        /// <summary>Played and not stopped or paused since.</summary>
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
        /// <summary>The clips PlayOneShot sounded, in order; a disabled source sounds none, as in Unity.</summary>
        public readonly System.Collections.Generic.List<AudioClip> OneShots = new System.Collections.Generic.List<AudioClip>();
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (enabled) OneShots.Add(clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
