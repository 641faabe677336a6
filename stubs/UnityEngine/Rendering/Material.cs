// Stand-in for Unity's Material: named shader property values (colors, floats, textures, vectors), state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> colors;
        Dictionary<string, float> floats;
        Dictionary<string, Texture> textures;
        Dictionary<string, Vector4> vectors;
        internal Renderer owner;   // the renderer this instance was made for by Renderer.material

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.Colors);
            floats = new Dictionary<string, float>(source.Floats);
            textures = new Dictionary<string, Texture>(source.Textures);
            vectors = new Dictionary<string, Vector4>(source.Vectors);
        }

        Dictionary<string, Color> Colors => colors ??= new Dictionary<string, Color>();
        Dictionary<string, float> Floats => floats ??= new Dictionary<string, float>();
        Dictionary<string, Texture> Textures => textures ??= new Dictionary<string, Texture>();
        Dictionary<string, Vector4> Vectors => vectors ??= new Dictionary<string, Vector4>();

        // "_Color" is white until set, as in Unity's common shaders.
        public Color color { get => Colors.TryGetValue("_Color", out var c) ? c : Color.white; set => Colors["_Color"] = value; }

        public void SetColor(string name, Color value) => Colors[name] = value;
        public void SetFloat(string name, float value) => Floats[name] = value;
        public void SetTexture(string name, Texture value) => Textures[name] = value;
        public void SetVector(string name, Vector4 value) => Vectors[name] = value;
    }
}
