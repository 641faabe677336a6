// Stand-in for Unity's AudioSource: no sound; a non-looping clip counts as playing for its length
// in real (unscaled) time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;
        float startTime;

        public bool isPlaying =>
            playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length);

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.unscaledTime + delay;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip) { }
    }
}
