// Stand-in for Unity's Texture, Texture2D and RenderTexture: named assets without pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }
}
