// Stand-in for TextMesh Pro's input field. For what src/ calls it behaves as the UI InputField
// (text, content type, onValueChanged/onEndEdit, typing), so it derives from it: the typed
// commands type into it and the screen listing shows it like one.
namespace TMPro
{
    public class TMP_InputField : UnityEngine.UI.InputField { }
}
