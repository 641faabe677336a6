// Stand-in for Unity's VideoPlayer: prepares at once but never plays, so isPlaying stays false.
namespace UnityEngine.Video
{
    public enum VideoSource { Url = 1 }

    public class VideoPlayer : Behaviour
    {
        public VideoSource source;
        public string url;
        bool prepared;

        public bool isPrepared => prepared;
        public bool isPlaying => false;

        public void Prepare() => prepared = true;
        public void Play() { }
    }
}
