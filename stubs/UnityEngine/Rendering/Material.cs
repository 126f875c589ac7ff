// Stand-in for the Unity engine's API: Material and Shader (hold their values; nothing is shaded).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Shader : Object
    {
        // No shader is compiled here: Find hands out a shader that carries the name asked for.
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
