// Stand-in for Unity's TextMesh (3D text in the world) and UnityEngine.Rendering's SortingGroup:
// the text is kept for the screen listing; a sorting group only holds its order.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}

namespace UnityEngine.Windows { internal static class Placeholder { } }
