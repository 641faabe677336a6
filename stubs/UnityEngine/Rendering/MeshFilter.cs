// Stand-in for Unity's MeshFilter and TextMesh: the mesh / text a renderer shows.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
