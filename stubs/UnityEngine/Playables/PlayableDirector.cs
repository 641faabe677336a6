// Stand-in for Unity's PlayableDirector (timeline player): a duration, no tracks; Play does nothing.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public double duration;

        public void Play() { }
    }
}
