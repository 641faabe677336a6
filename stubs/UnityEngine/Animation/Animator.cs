// Stand-in for Unity's Animator: remembers the state asked for; parameters have no state machine to drive.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string state;

        public void Play(string stateName) => state = stateName;
        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { }
    }
}
