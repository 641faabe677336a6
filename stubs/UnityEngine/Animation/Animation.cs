// Stand-in for Unity's legacy Animation: remembers which clip was asked for; nothing moves.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        string current;

        public bool Play(string animation) { current = animation; return true; }
        public void CrossFade(string animation, float fadeLength) => current = animation;
        public void Stop() => current = null;
    }
}
