// Stand-in for UnityEngine.UI (Unity UI): Graphic, Text, Image, RawImage, Selectable, Button, Slider, ScrollRect,
// CanvasScaler and GraphicRaycaster. Nothing is drawn; widgets keep their values and answer injected pointer events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Material m_Material;

        public static Material defaultGraphicMaterial { get; } = new Material { name = "Default UI Material" };

        public virtual Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public virtual void SetAllDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = color;
            c.a = alpha;
            color = c;
        }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            color = targetColor;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public bool supportRichText { get; set; } = true;

        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public Sprite sprite { get; set; }

        public Sprite overrideSprite { get; set; }

        public Type type { get; set; }

        public float fillAmount { get; set; } = 1f;

        public bool preserveAspect { get; set; }

        public Texture mainTexture
        {
            get { return sprite == null ? null : sprite.texture; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public Graphic targetGraphic { get; set; }

        public virtual bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }

        internal override void OnCloned()
        {
            // listeners added in code belong to the original
            m_OnClick = new ButtonClickedEvent();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_Value;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public bool wholeNumbers { get; set; }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers)
                {
                    v = Mathf.Round(v);
                }
                if (v == m_Value)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, m_Value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        internal override void OnCloned()
        {
            onValueChanged = new SliderEvent();
        }
    }

    // A scroll view: dragging moves content by the pointer's movement; with Elastic movement the content springs
    // back to its rest position (anchoredPosition zero) each frame after the drag ends.
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;

        private bool m_Dragging;
        private Vector2 m_PointerStartLocal;
        private Vector2 m_ContentStart;
        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public MovementType movementType { get; set; } = MovementType.Elastic;

        public float elasticity { get; set; } = 0.1f;

        public bool inertia { get; set; } = true;

        public float decelerationRate { get; set; } = 0.135f;

        public float scrollSensitivity { get; set; } = 1f;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        protected RectTransform viewRect
        {
            get { return viewport != null ? viewport : transform as RectTransform; }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive())
            {
                return;
            }
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.pressPosition, eventData.pressEventCamera, out m_PointerStartLocal);
            m_ContentStart = m_Content == null ? Vector2.zero : m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local))
            {
                return;
            }
            SetContentAnchoredPosition(m_ContentStart + (local - m_PointerStartLocal));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null)
            {
                return;
            }
            Vector2 current = m_Content.anchoredPosition;
            if (!horizontal)
            {
                position.x = current.x;
            }
            if (!vertical)
            {
                position.y = current.y;
            }
            if (position != current)
            {
                m_Content.anchoredPosition = position;
                onValueChanged.Invoke(position);
            }
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        internal override void EngineUpdate()
        {
            if (m_Dragging || m_Content == null || movementType != MovementType.Elastic)
            {
                return;
            }
            Vector2 pos = m_Content.anchoredPosition;
            if (pos == Vector2.zero)
            {
                m_Velocity = Vector2.zero;
                return;
            }
            float dt = Time.unscaledDeltaTime;
            if (dt <= 0f)
            {
                return;
            }
            float vx = m_Velocity.x;
            float vy = m_Velocity.y;
            Vector2 next = new Vector2(
                Mathf.SmoothDamp(pos.x, 0f, ref vx, elasticity, float.PositiveInfinity, dt),
                Mathf.SmoothDamp(pos.y, 0f, ref vy, elasticity, float.PositiveInfinity, dt));
            m_Velocity = new Vector2(vx, vy);
            if (next.magnitude < 0.01f)
            {
                next = Vector2.zero;
                m_Velocity = Vector2.zero;
            }
            SetContentAnchoredPosition(next);
        }

        internal override void OnCloned()
        {
            m_Dragging = false;
            onValueChanged = new ScrollRectEvent();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public ScaleMode uiScaleMode { get; set; }

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
