// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the
// widgets keep their state and fire their events as the engine does when values change; the
// typed commands click, type, pick and toggle through them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        /// <summary>A listener that throws is logged and the others still run, as in the engine.</summary>
        public void Invoke()
        {
            foreach (UnityAction l in listeners.ToList())
            {
                try { l(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> l in listeners.ToList())
            {
                try { l(arg0); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        /// <summary>
        /// Stays null until other code assigns it; in Unity an enabled EventSystem sets itself as
        /// current.
        /// </summary>
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        /// <summary>
        /// Always false in this stub; Unity reports whether the pointer is over an object hit by
        /// its UI raycasts.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Sets the colour's alpha at once and ignores the duration; Unity fades the canvas
        /// renderer's alpha over the duration and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
        public void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite, overrideSprite;
        public float fillAmount = 1f;
        public Type type;
        public bool preserveAspect, fillCenter = true;
        public float pixelsPerUnitMultiplier = 1f;
        /// <summary>
        /// Does nothing here; Unity resizes the rect to the sprite's native pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public bool resizeTextForBestFit;
        public float lineSpacing = 1f;
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        /// <summary>
        /// Reads the Image on the same object and ignores assignment; Unity's image gets and sets
        /// targetGraphic as an Image.
        /// </summary>
        public Image image { get => GetComponent<Image>(); set { } }
        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
        public bool IsInteractable() => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        public bool AnyTogglesOn() => FindObjectsOfType<Toggle>().Any(t => t.group == this && t.isOn);
        public Toggle GetFirstActiveToggle() => FindObjectsOfType<Toggle>().FirstOrDefault(t => t.group == this && t.isOn);
        public void SetAllTogglesOff()
        {
            foreach (Toggle t in FindObjectsOfType<Toggle>().Where(t => t.group == this)) t.isOn = false;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;
        [NonSerialized] private bool on;
        public bool isOn
        {
            get => on;
            set
            {
                // Any toggle may be switched off here; in Unity a toggle in a group without
                // allowSwitchOff stays on when it is the only one on.
                if (on == value) return;
                on = value;
                if (on && group != null)
                    foreach (Toggle t in FindObjectsOfType<Toggle>().Where(t => t != this && t.group == group && t.isOn)) t.isOn = false;
                onValueChanged.Invoke(on);
            }
        }
        public void SetIsOnWithoutNotify(bool value) => on = value;
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public ContentType contentType;
        public LineType lineType;
        public int characterLimit;
        public int caretPosition;
        public bool readOnly;
        public Text textComponent;
        public Graphic placeholder;
        [NonSerialized] private string value = "";
        public bool isFocused => EventSystem.current?.currentSelectedGameObject == gameObject;

        public string text
        {
            get => value;
            set
            {
                string v = value ?? "";
                if (this.value == v) return;
                this.value = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>The text component shows the field's text.</summary>
        public void SetTextWithoutNotify(string v)
        {
            value = v ?? "";
            if (textComponent != null) textComponent.text = value;
        }
        public void ForceLabelUpdate() { }
        public void MoveTextEnd(bool shift) => caretPosition = value.Length;
        public void ActivateInputField() => Select();
        public void DeactivateInputField() { }

        /// <summary>What a user's typing does: the field is cleared, then each character is
        /// entered as a keystroke (within the limit and the content type), then editing ends.</summary>
        public void Type(string typed)
        {
            text = "";
            foreach (char c in typed)
            {
                if (characterLimit > 0 && value.Length >= characterLimit) break;
                if (contentType == ContentType.IntegerNumber && !(char.IsDigit(c) || c == '-' && value.Length == 0)) continue;
                if (contentType == ContentType.DecimalNumber && !(char.IsDigit(c) || c == ',' || c == '.' || c == '-' && value.Length == 0)) continue;
                text = value + c;
                caretPosition = value.Length;
            }
            onEndEdit.Invoke(value);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public Text itemText;
        private Text caption;
        /// <summary>Setting the caption shows the selected option in it, as the engine does.</summary>
        public Text captionText { get => caption; set { caption = value; RefreshShownValue(); } }
        public Image captionImage;
        public RectTransform template;
        [NonSerialized] private int selected;

        public int value
        {
            get => selected;
            set
            {
                if (selected == value || options.Count == 0) return;
                int v = value < 0 ? 0 : value > options.Count - 1 ? options.Count - 1 : value;
                selected = v;
                RefreshShownValue();
                onValueChanged.Invoke(selected);
            }
        }
        public void SetValueWithoutNotify(int v)
        {
            // Stores the index unclamped, so an out-of-range one shows an empty caption; Unity
            // clamps here as in the value setter.
            selected = v;
            RefreshShownValue();
        }
        public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void AddOptions(List<Sprite> list) { options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
            RefreshShownValue();
        }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = selected >= 0 && selected < options.Count ? options[selected].text : "";
        }
        /// <summary>
        /// Neither opens nor closes a list here; Unity builds and shows the option list from the
        /// template.
        /// </summary>
        public void Show() { }
        public void Hide() { }
    }

    public class Scrollbar : Selectable
    {
        public float value, size = 1f;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        public bool wholeNumbers;
        [NonSerialized] private float current;
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity, normalizedPosition;
        public float verticalNormalizedPosition = 1f, horizontalNormalizedPosition;
        [NonSerialized] private Scrollbar vbar, hbar;
        /// <summary>
        /// Unity returns null when no scrollbar is assigned; this stub makes a Scrollbar object
        /// under this one on first read.
        /// </summary>
        public Scrollbar verticalScrollbar { get => vbar ??= Bar("Scrollbar Vertical"); set => vbar = value; }
        public Scrollbar horizontalScrollbar { get => hbar ??= Bar("Scrollbar Horizontal"); set => hbar = value; }
        private Scrollbar Bar(string barName)
        {
            GameObject go = Engine.MakeSceneObject(barName);
            go.transform.SetParent(transform);
            return go.AddComponent<Scrollbar>();
        }
        public void StopMovement() => velocity = Vector2.zero;
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
    }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childControlWidth, childControlHeight, childForceExpandWidth, childForceExpandHeight;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100), spacing;
        public int constraintCount;
    }
    public class ContentSizeFitter : UIBehaviour { }
    public class LayoutElement : UIBehaviour
    {
        public float minWidth, minHeight, preferredWidth, preferredHeight;
    }
    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both are empty, so no layout group ever positions or sizes its children in this stub.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}
