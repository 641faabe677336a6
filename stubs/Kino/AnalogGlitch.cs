// Stand-in for Kino's AnalogGlitch image effect: holds its settings (no rendering).
using UnityEngine;

namespace Kino
{
    public class AnalogGlitch : MonoBehaviour
    {
        public float scanLineJitter;
    }
}
