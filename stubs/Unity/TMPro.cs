// Stand-in for TextMesh Pro: text components that keep their text for the screen listing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }
    public enum HorizontalAlignmentOptions { Left = 1, Center = 2, Right = 4, Justified = 8, Flush = 16, Geometry = 32 }
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight, Justified }

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36;
        public TextOverflowModes overflowMode;
        public HorizontalAlignmentOptions horizontalAlignment;
        public TextAlignmentOptions alignment;
        public TMP_Text linkedTextComponent;
        public bool enableAutoSizing;
        /// <summary>
        /// Always false in this stub, unlike TextMesh Pro, which reports real overflow.
        /// </summary>
        public bool isTextOverflowing => false;
        public void SetText(string value) => text = value;
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder;
    }
}
