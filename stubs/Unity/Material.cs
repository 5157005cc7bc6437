// Stand-in for Unity's materials and shaders (UnityEngine.Material, Shader): a material holds its
// shader and main texture; nothing is drawn here.
namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>Unity's built-in shaders are always found by name.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name ?? "";
        }
    }

    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }
}
