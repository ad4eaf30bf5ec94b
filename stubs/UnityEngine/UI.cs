// Stand-in for UnityEngine.UI (Unity UI): Graphic, Text, Image, Button, Slider and ScrollRect. Nothing is drawn;
// widgets keep their values and answer injected pointer events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Material m_Material;

        public static Material defaultGraphicMaterial { get; } = new Material { name = "Default UI Material" };

        public Color color { get; set; } = Color.white;

        public Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        /// <summary>
        /// Only IsActive is checked before invoking; Unity's Button also ignores every button but
        /// the left one and does nothing while not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive())
            {
                onClick.Invoke();
            }
        }

        internal override void OnCloned()
        {
            // listeners added in code belong to the original
            onClick = new ButtonClickedEvent();
        }
    }

    // The value range is Unity's default, 0 to 1.
    public class Slider : UIBehaviour
    {
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    // A scroll view: dragging moves content by the pointer's movement, and the content springs back to its rest
    // position (anchoredPosition zero) each frame after the drag ends (Unity's default Elastic movement).
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private const float Elasticity = 0.1f;

        private bool m_Dragging;
        private Vector2 m_PointerStartLocal;
        private Vector2 m_ContentStart;
        private Vector2 m_Velocity;

        public RectTransform content { get; set; }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive())
            {
                return;
            }
            // The start point comes from pressPosition with a null camera, whereas Unity takes
            // eventData.position with the press event camera; Unity's begin-drag also ignores
            // every button but the left one.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.pressPosition, null, out m_PointerStartLocal);
            m_ContentStart = content == null ? Vector2.zero : content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // eventData.button is never checked here; Unity's ScrollRect drags only with the left
            // button.
            if (!m_Dragging || !IsActive() || content == null)
            {
                return;
            }
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, null, out local))
            {
                return;
            }
            SetContentAnchoredPosition(m_ContentStart + (local - m_PointerStartLocal));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (content != null && position != content.anchoredPosition)
            {
                content.anchoredPosition = position;
            }
        }

        internal override void EngineUpdate()
        {
            if (m_Dragging || content == null)
            {
                return;
            }
            Vector2 pos = content.anchoredPosition;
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
                Mathf.SmoothDamp(pos.x, 0f, ref vx, Elasticity, float.PositiveInfinity, dt),
                Mathf.SmoothDamp(pos.y, 0f, ref vy, Elasticity, float.PositiveInfinity, dt));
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
        }
    }
}
