// Stand-in for the UnityEngine.Animations namespace (constraints are unused): its Axis flags.
namespace UnityEngine.Animations
{
    [System.Flags]
    public enum Axis { None = 0, X = 1, Y = 2, Z = 4 }
}
