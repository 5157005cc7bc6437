// Stand-in for Unity's TextMesh (text drawn in the 2D world) and UnityEngine.Rendering's
// SortingGroup: the text is kept for the screen listing; a sorting group only holds its order.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
        public float lineSpacing = 1f;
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
