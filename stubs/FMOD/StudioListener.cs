// Stand-in for FMOD for Unity's StudioListener component (no sound, so no state).
using UnityEngine;

namespace FMODUnity
{
    public class StudioListener : MonoBehaviour
    {
    }
}
