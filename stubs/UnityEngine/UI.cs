// Stands in for the Unity engine: UnityEngine.UI (components that keep their values; grid layout; clicks and drags).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Setting overrideSprite here replaces sprite. In Unity the two are kept apart: the override
    /// is shown only while it is set, and sprite keeps its own value.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Material material { get; set; }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1;
        public bool preserveAspect { get; set; }
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1, fadeDuration = 0.1f
                };
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Image image { get { return (targetGraphic ?? GetComponent<Graphic>()) as Image; } set { targetGraphic = value; } }

        // Interactable here and in every CanvasGroup above, as Unity's Selectable.IsInteractable.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Any pointer button clicks in this stub. Unity's Button and Toggle react only to the left
        /// button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, value); } set { value = Mathf.Lerp(minValue, maxValue, value); } }
        public void OnDrag(PointerEventData eventData)
        {
            float width = ((RectTransform)transform).rect.width;
            if (IsInteractable() && width > 0) normalizedValue += eventData.delta.x / width;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        string current = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public string text
        {
            get { return current; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == current) return;
                current = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public float elasticity { get; set; } = 0.1f;
        public float scrollSensitivity { get; set; } = 1;
        public bool inertia { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public Vector2 velocity { get; set; }

        [NonSerialized] bool dragging;
        public void OnBeginDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            dragging = true;
            Vector2 d = new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
            // movementType and elasticity are not applied here, so content moves without limit.
            // Unity holds Clamped and Elastic content to the viewport.
            content.anchoredPosition += d;
            if (Time.unscaledDeltaTime > 0) velocity = d / Time.unscaledDeltaTime;
        }
        public void OnEndDrag(PointerEventData eventData) { dragging = false; }
        public bool IsActive() { return isActiveAndEnabled; }

        // Inertia: the content keeps moving after a drag and slows down (Unity's default deceleration rate 0.135).
        void LateUpdate()
        {
            if (dragging) return;
            if (content == null || !inertia || velocity.sqrMagnitude < 1) { velocity = Vector2.zero; return; }
            float dt = Time.unscaledDeltaTime;
            content.anchoredPosition += velocity * dt;
            velocity *= Mathf.Pow(0.135f, dt);
        }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        // Rows from the top left of the own rect, constraintCount cells a row (or as many as fit).
        void LateUpdate() { Layout(); }

        public void Layout()
        {
            RectTransform self = (RectTransform)transform;
            int n = 0;
            foreach (Transform c in self) if (c.gameObject.activeSelf) n++;
            float stepX = cellSize.x + spacing.x, stepY = cellSize.y + spacing.y;
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : constraint == Constraint.FixedRowCount ? Mathf.CeilToInt(n / (float)Math.Max(1, constraintCount))
                : Mathf.FloorToInt((self.rect.width - padding.left - padding.right + spacing.x) / stepX);
            columns = Math.Max(1, columns);
            Rect r = self.rect;
            int i = 0;
            foreach (Transform c in self)
            {
                RectTransform child = c as RectTransform;
                if (!c.gameObject.activeSelf || child == null) continue;
                child.sizeDelta = cellSize;
                // childAlignment is ignored in this stub, so the grid always starts at the top
                // left. Unity shifts the whole grid by the alignment.
                child.anchoredPosition = new Vector2(r.xMin + padding.left + (i % columns) * stepX + cellSize.x * child.pivot.x,
                    r.yMax - padding.top - (i / columns) * stepY - cellSize.y * (1 - child.pivot.y));
                i++;
            }
        }
    }
}
