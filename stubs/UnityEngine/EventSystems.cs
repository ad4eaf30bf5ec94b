// Stand-in for UnityEngine.EventSystems (Unity engine): pointer events and their handler interfaces, EventSystem,
// UIBehaviour and EventTrigger. There is no raycasting: the host or a test injects pointer events aimed at a
// GameObject (EventSystem.PointerDown/PointerDrag/PointerUp/Click), and they go to the handlers of the first
// object, from the target up through its parents, whose active and enabled components handle that event.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public bool used { get; private set; }

        public GameObject selectedObject { get; set; }

        public void Use()
        {
            used = true;
        }

        public void Reset()
        {
            used = false;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public Vector2 scrollDelta { get; set; }

        public InputButton button { get; set; }

        public int pointerId { get; set; }

        public int clickCount { get; set; }

        public float clickTime { get; set; }

        public bool dragging { get; set; }

        public bool eligibleForClick { get; set; }

        public bool useDragThreshold { get; set; } = true;

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject rawPointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        public Camera enterEventCamera { get; set; }

        public Camera pressEventCamera { get; set; }

        public bool IsPointerMoving()
        {
            return delta.sqrMagnitude > 0f;
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static PointerEventData s_Pointer;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public GameObject firstSelectedGameObject { get; set; }

        public bool sendNavigationEvents { get; set; } = true;

        public int pixelDragThreshold { get; set; } = 5;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return s_Pointer != null && s_Pointer.pointerPress != null;
        }

        // ---- stand-in pointer injection ----

        // The pointer event in progress (from PointerDown until PointerUp), or null.
        public static PointerEventData CurrentPointer
        {
            get { return s_Pointer; }
        }

        // Presses the pointer on target at a screen position: IPointerDownHandler.
        public static void PointerDown(GameObject target, Vector2 screenPosition)
        {
            PointerEventData e = new PointerEventData(current);
            e.position = screenPosition;
            e.pressPosition = screenPosition;
            e.delta = Vector2.zero;
            e.eligibleForClick = true;
            e.clickTime = Time.unscaledTime;
            e.rawPointerPress = target;
            e.pointerEnter = target;
            s_Pointer = e;
            e.pointerPress = Execute<IPointerDownHandler>(target, e, (h, d) => h.OnPointerDown(d)) ?? FindHandler<IPointerClickHandler>(target);
            e.pointerDrag = FindHandler<IDragHandler>(target);
            if (e.pointerDrag != null)
            {
                Execute<IInitializePotentialDragHandler>(e.pointerDrag, e, (h, d) => h.OnInitializePotentialDrag(d));
            }
        }

        // Moves the pressed pointer to a screen position: IBeginDragHandler on the first move, then IDragHandler.
        public static void PointerDrag(GameObject target, Vector2 screenPosition)
        {
            PointerEventData e = s_Pointer;
            if (e == null)
            {
                PointerDown(target, screenPosition);
                e = s_Pointer;
            }
            e.delta = screenPosition - e.position;
            e.position = screenPosition;
            if (e.pointerDrag == null)
            {
                e.pointerDrag = FindHandler<IDragHandler>(target);
            }
            if (e.pointerDrag == null)
            {
                return;
            }
            if (!e.dragging)
            {
                e.dragging = true;
                e.eligibleForClick = false;
                Execute<IBeginDragHandler>(e.pointerDrag, e, (h, d) => h.OnBeginDrag(d));
            }
            Execute<IDragHandler>(e.pointerDrag, e, (h, d) => h.OnDrag(d));
        }

        // Releases the pointer: IPointerUpHandler, then IEndDragHandler after a drag, else IPointerClickHandler.
        public static void PointerUp(GameObject target, Vector2 screenPosition)
        {
            PointerEventData e = s_Pointer;
            if (e == null)
            {
                PointerDown(target, screenPosition);
                e = s_Pointer;
            }
            e.delta = screenPosition - e.position;
            e.position = screenPosition;
            GameObject pressed = e.pointerPress ?? target;
            Execute<IPointerUpHandler>(pressed, e, (h, d) => h.OnPointerUp(d));
            if (e.dragging && e.pointerDrag != null)
            {
                Execute<IEndDragHandler>(e.pointerDrag, e, (h, d) => h.OnEndDrag(d));
            }
            else if (e.eligibleForClick)
            {
                GameObject clickTarget = FindHandler<IPointerClickHandler>(target);
                if (clickTarget != null && clickTarget == FindHandler<IPointerClickHandler>(pressed))
                {
                    e.clickCount = 1;
                    Execute<IPointerClickHandler>(clickTarget, e, (h, d) => h.OnPointerClick(d));
                }
            }
            e.dragging = false;
            e.pointerPress = null;
            e.pointerDrag = null;
            s_Pointer = null;
        }

        // A tap on target (down and up at its position): a Button's onClick runs.
        public static void Click(GameObject target)
        {
            Vector2 pos = Vector2.zero;
            if (target != null)
            {
                Vector3 p = target.transform.position;
                pos = new Vector2(p.x, p.y);
            }
            PointerDown(target, pos);
            PointerUp(target, pos);
        }

        private static GameObject FindHandler<T>(GameObject target) where T : class, IEventSystemHandler
        {
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
            {
                foreach (T h in t.gameObject.GetComponents<T>())
                {
                    Behaviour b = h as Behaviour;
                    if (b == null || b.isActiveAndEnabled)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        private static GameObject Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            GameObject go = FindHandler<T>(target);
            if (go == null)
            {
                return null;
            }
            foreach (T h in go.GetComponents<T>())
            {
                Behaviour b = h as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    call(h, data);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            return go;
        }

        internal static void ResetPointer()
        {
            s_Pointer = null;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        BeginDrag = 13,
        EndDrag = 14
    }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
