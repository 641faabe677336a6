// Stand-in for Unity's PlayableDirector (timeline player): a duration and a played flag, no tracks.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public double duration;
        bool played;

        public void Play() => played = true;
    }
}
