// Part of the engine stand-in (Unity is not available here): audio sources and clips; nothing is heard, every play is logged as `sound <object> <clip>`.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        float len;
        internal AudioClip(string name, float length) { this.name = name; len = length; }
        public float length { get { return len; } }
    }

    public class AudioSource : Behaviour
    {
        float started = -1f; // Time.time of the last Play, -1 when stopped

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return clip != null && started >= 0f && (loop || Time.time - started < clip.length); }
        }

        public void Play()
        {
            started = Time.time;
            Log(clip);
        }

        public void PlayOneShot(AudioClip clip) { Log(clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Log(clip); }
        public void Stop() { started = -1f; }

        void Log(AudioClip c)
        {
            Host.Log("sound " + gameObject.name + " " + (c == null ? "-" : c.name));
        }
    }
}
