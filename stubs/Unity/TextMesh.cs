// Stand-in for Unity's TextMesh (text drawn in the 2D world): it keeps its text for the screen listing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
        public float lineSpacing = 1f;
    }
}
