// Stand-in for UnityEngine.UI.GraphicRaycaster: a canvas's raycaster turns taps into clicks on its
// widgets; while it is disabled, taps on them do nothing (the typed commands check it).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour { }
}
