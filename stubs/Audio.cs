// Stand-in for the Unity engine's audio: a device, so no sound is made. Sources keep their state
// (playing, paused, stopped) and a clip that is not looped ends after its length in real time.
namespace UnityEngine
{
    /// <summary>
    /// Tracks only whether a source is playing and when its clip ends; pitch never shortens a clip
    /// here, unlike Unity, where a pitch of 2 ends it in half its length.
    /// </summary>
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public sealed class AudioClip : Object
    {
        public float length { get; }
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;

        internal AudioClip(string name, float length) { this.name = name; this.length = length; }

        public bool LoadAudioData() => true;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;

        bool playing;
        bool paused;
        double endsAt;
        double remaining;

        public bool isPlaying => playing && !paused && (loop || Time.realtimeSinceStartup < endsAt);

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            endsAt = Time.realtimeSinceStartup + delay + clip.length;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            remaining = endsAt - Time.realtimeSinceStartup;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            endsAt = Time.realtimeSinceStartup + remaining;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        internal override void OnActivated()
        {
            if (playOnAwake) Play();
        }

        internal override void OnDeactivated() => Stop();
    }
}
