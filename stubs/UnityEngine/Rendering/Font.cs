// Stand-in for Unity's Font: a named asset.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
