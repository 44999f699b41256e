// Part of the engine stand-in (Unity is not available here): ParticleSystem holder; it remembers whether it plays, emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
        public void Clear(bool withChildren = true) { }
    }
}
