/*
 * Turns a ScrollRect into a circular joystick. Drag events clamp the content inside a radius of
 * half the rect's width, and FixedUpdate polls that position to raise callbacks. Pointer down
 * resets the press state and starts the long-press timer. CheckDrag then fires a begin callback
 * once, drag callbacks after the first real movement, and an end callback after release. Positions
 * passed out are divided by the radius, so their length is at most 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using GameFramework;

public class ScrollCircle : ScrollRect, IPointerDownHandler, IPointerUpHandler
{
    public Canvas canvas;

    //returns the current direction
    public Action<Vector2> OnDragBeginCallback;
    public Action<Vector2> OnDragCallback;
    public Action<Vector2, bool, bool> OnDragEndCallback; // joy pos, dragging, longPressed

    public Action OnLongPress;
    public Action OnDown;
    public Action OnUp;

    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }

    protected override void Start()
    {
        base.Start();
        canvas = GetComponentInParent<Canvas>();
        Radius = rectTransform.sizeDelta.x;
    }

    void FixedUpdate()
    {
        CheckDrag();
        CheckLongPress();
    }

    float _radius;
    float _pressTime;
    bool _checkLongPress;
    bool _longPressed;

    bool _pressed;
    bool _moved;

    public float Radius
    {
        // Stores half the given width; a width of 200 gives a radius of 100.
        set { _radius = value * .5f; }
        get { return _radius; }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        DoDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        DoDrag(eventData);
    }

    void CheckLongPress()
    {
        if (_checkLongPress)
        {
            if (_moved)
            {
                _checkLongPress = false;
                return;
            }
            // This runs from FixedUpdate, where Time.deltaTime is the fixed step, so the 1.5
            // second threshold is counted in fixed steps. OnLongPress fires at most once per
            // press, and only if the stick has not moved.
            _pressTime += Time.deltaTime;
            if (_pressTime >= 1.5f)
            {
                if (OnLongPress != null)
                {
                    OnLongPress();
                }
                _checkLongPress = false;
                _longPressed = true;
            }
        }
    }

    void CheckDrag()
    {
        Vector2 current = content.anchoredPosition;
        current = current / Radius;
        if (_pointerDown)
        {
            if (!_pressed)
            {
                _pressed = true;
                if (OnDragBeginCallback != null)
                {
                    OnDragBeginCallback(current);
                }
            }
            // Once the normalized offset passes 0.01, the press counts as moved until the next
            // pointer down, so drag callbacks keep coming even if the stick returns to the center.
            if (_pressed && !_moved
                && current.magnitude > 0.01f)
            {
                _moved = true;
            }
            if (_moved)
            {
                if (OnDragCallback != null)
                {
                    OnDragCallback(current);
                }
            }
        }
        else if (_pressed)
        {
            // The end callback runs on the first fixed step after release and reads the content
            // position at that step.
            _pressed = false;
            if (OnDragEndCallback != null)
            {
                OnDragEndCallback(current, _moved, _longPressed);
            }
        }

    }

    Vector2 DoDrag(PointerEventData eventData)
    {
        if (!_pointerDown)
        {
            return Vector2.zero;
        }
        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, canvas.worldCamera, out localPoint))
        {
            // With radius 100, a touch at (150, 0) is clamped to (100, 0) and reported as (1, 0),
            // while a touch at (50, 0) gives (0.5, 0).
            if (localPoint.magnitude > Radius)
            {
                SetContentAnchoredPosition(localPoint.normalized * Radius);
            }
            else
            {
                SetContentAnchoredPosition(localPoint);
            }

            var v = content.anchoredPosition;
            v = v / Radius;
            return v;
        }
        return Vector2.zero;
    }

    bool _pointerDown;
    public void OnPointerDown(PointerEventData eventData)
    {
        _pointerDown = true;

        _moved = false;
        _checkLongPress = true;
        _longPressed = false;
        _pressTime = 0;

        if (OnDown != null)
        {
            OnDown();
        }

        // Radius is read again on each press and release, so size changes of the rect are picked
        // up.
        Radius = rectTransform.sizeDelta.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Radius = rectTransform.sizeDelta.x;
        _pointerDown = false;
        _checkLongPress = false;

        if (OnUp != null)
        {
            OnUp();
        }
    }
}
