// Stand-in for Unity's Sprite: a named image asset without pixels.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
