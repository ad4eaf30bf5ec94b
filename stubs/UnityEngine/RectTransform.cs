// Stand-in for UnityEngine (Unity engine): RectTransform, RectTransformUtility, Canvas and CanvasGroup.
// The rect follows Unity's anchor rules (anchors, pivot, sizeDelta, anchoredPosition) relative to the parent
// RectTransform's rect; a root RectTransform's parent area is the screen.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Unity's Edge also has Left = 0, which this stub leaves out.
        /// </summary>
        public enum Edge
        {
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        /// <summary>
        /// Unity exposes the anchors as public anchorMin and anchorMax. Here they have no accessor,
        /// so only SetInsetAndSizeFromParentEdge or a copy changes them.
        /// </summary>
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal override void CopyExtraStateFrom(Transform t)
        {
            RectTransform r = t as RectTransform;
            if (r != null)
            {
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_Pivot = r.m_Pivot;
                m_SizeDelta = r.m_SizeDelta;
            }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        private Rect ParentRect()
        {
            RectTransform p = parent as RectTransform;
            if (p != null)
            {
                return p.rect;
            }
            return new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height);
        }

        // The point in the parent's space that anchoredPosition is measured from.
        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            Vector2 a = new Vector2(Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference();
                return new Vector2(localPosition.x - r.x, localPosition.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect();
                Vector2 size = new Vector2(m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * pr.width, m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * pr.height);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        // Anchors the rect to one parent edge, inset from it, with the given size along that axis.
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 min = m_AnchorMin;
            Vector2 max = m_AnchorMax;
            min[axis] = anchor;
            max[axis] = anchor;
            m_AnchorMin = min;
            m_AnchorMax = max;
            Vector2 sd = m_SizeDelta;
            sd[axis] = size;
            m_SizeDelta = sd;
            Vector2 pos = anchoredPosition;
            pos[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            anchoredPosition = pos;
        }
    }

    public static class RectTransformUtility
    {
        // The screen point on the rect's plane, in world space. No canvas here has a camera (overlay canvases), so
        // world space is screen pixels.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null)
            {
                return false;
            }
            // Both cam and the rect's rotation are ignored. Unity casts a ray from the screen
            // point onto the rect's own plane, so its point differs for a tilted rect, and a null
            // rect throws there instead of returning false.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// This is always null here and has no setter, while Unity's worldCamera can be assigned.
        /// </summary>
        public Camera worldCamera { get; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
