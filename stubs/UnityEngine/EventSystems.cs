// Stand-in for UnityEngine.EventSystems (Unity engine): pointer events and their handler interfaces, EventSystem
// (static), UIBehaviour and EventTrigger. There is no raycasting: the host or a test injects pointer events aimed at a
// GameObject (EventSystem.PointerDown/PointerDrag/PointerUp/Click), and they go to the handlers of the first
// object, from the target up through its parents, whose active and enabled components handle that event.
using System;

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

    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }

        public bool dragging { get; set; }

        public bool eligibleForClick { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject pointerDrag { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public static class EventSystem
    {
        // the pointer event in progress (from PointerDown until PointerUp), or null
        private static PointerEventData s_Pointer;

        // Presses the pointer on target at a screen position: IPointerDownHandler.
        public static void PointerDown(GameObject target, Vector2 screenPosition)
        {
            PointerEventData e = new PointerEventData();
            e.position = screenPosition;
            e.pressPosition = screenPosition;
            e.eligibleForClick = true;
            s_Pointer = e;
            e.pointerPress = Execute<IPointerDownHandler>(target, e, (h, d) => h.OnPointerDown(d)) ?? FindHandler<IPointerClickHandler>(target);
            e.pointerDrag = FindHandler<IDragHandler>(target);
            if (e.pointerDrag != null)
            {
                Execute<IInitializePotentialDragHandler>(e.pointerDrag, e, (h, d) => h.OnInitializePotentialDrag(d));
            }
        }

        // The pointer in progress (pressed on target first if there is none), moved to a screen position.
        private static PointerEventData Move(GameObject target, Vector2 screenPosition)
        {
            if (s_Pointer == null)
            {
                PointerDown(target, screenPosition);
            }
            s_Pointer.position = screenPosition;
            return s_Pointer;
        }

        // Moves the pressed pointer to a screen position: IBeginDragHandler on the first move, then IDragHandler.
        public static void PointerDrag(GameObject target, Vector2 screenPosition)
        {
            PointerEventData e = Move(target, screenPosition);
            if (e.pointerDrag == null)
            {
                e.pointerDrag = FindHandler<IDragHandler>(target);
            }
            if (e.pointerDrag == null)
            {
                return;
            }
            // Unity begins a drag only after the pointer moves past the EventSystem's drag
            // threshold, but here the first move begins it.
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
            PointerEventData e = Move(target, screenPosition);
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
                    Execute<IPointerClickHandler>(clickTarget, e, (h, d) => h.OnPointerClick(d));
                }
            }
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

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// These bodies are empty: Unity's EventTrigger runs the matching entries of its triggers
        /// list, while this stub keeps no such list and does nothing.
        /// </summary>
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
