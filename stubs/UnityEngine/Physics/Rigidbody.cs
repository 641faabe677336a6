// Stand-in for Unity's Rigidbody: state only (the game only switches isKinematic); nothing is simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }
}
