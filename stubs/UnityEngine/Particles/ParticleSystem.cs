// Stand-in for Unity's ParticleSystem: no particles; playing state and start lifetime only.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear }

    public class ParticleSystem : Component
    {
        bool playing;
        public float startLifetime = 5f;

        public bool isPlaying => playing;

        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => playing = false;
        public void Clear() { }
    }
}
