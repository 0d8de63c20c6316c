/*
 * Static helpers that read the first touch on touch-capable devices and the left mouse button
 * elsewhere. They report whether input is held, whether a press just started, and where the
 * pointer is; isClick keeps state between calls in touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseInputWrapper {

    public static bool touched;

    public static bool isTouch()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            GameObject obj = EventSystem.current.currentSelectedGameObject;
        }
        Touch firstTouch = new Touch();
        bool haveFirstTouch = false;
        if (Input.touchSupported && Input.touchCount > 0)
        {
            firstTouch = Input.GetTouch(0);
            haveFirstTouch = true;
        }
        // On touch devices only the Began, Moved and Stationary phases count as held, so Ended and
        // Canceled read as released.
        bool pressed = !Input.touchSupported ? Input.GetMouseButton(0) : haveFirstTouch && (firstTouch.phase.Equals(TouchPhase.Began) || firstTouch.phase.Equals(TouchPhase.Moved) || firstTouch.phase.Equals(TouchPhase.Stationary));
        return pressed;
    }

    public static bool isClick()
    {

        if (EventSystem.current.IsPointerOverGameObject())
        {
            GameObject obj = EventSystem.current.currentSelectedGameObject;
        }

        Touch firstTouch = new Touch();
        bool haveFirstTouch = false;
        if (Input.touchSupported && Input.touchCount > 0)
        {
            firstTouch = Input.GetTouch(0);
            haveFirstTouch = true;
        }
        bool pressed = !Input.touchSupported ? Input.GetMouseButton(0) : haveFirstTouch && (firstTouch.phase.Equals(TouchPhase.Began) || firstTouch.phase.Equals(TouchPhase.Moved) || firstTouch.phase.Equals(TouchPhase.Stationary));
        if (!pressed)
        {
            touched = false;
        }
        // Rising-edge detection: the first held call returns true and sets touched, later held
        // calls return false, and a released call clears touched.
        pressed = !touched && pressed;
        if (pressed)
        {
            touched = true;
        }
        return pressed;
    }

    public static Vector2 getTouchPosition()
    {
        // On touch-capable devices this needs at least one active touch, since GetTouch(0) is read
        // directly.
        return !Input.touchSupported ? new Vector2(Input.mousePosition.x, Input.mousePosition.y) : Input.GetTouch(0).position;
    }

    public static bool isMouseDown()
    {
        return Input.GetMouseButtonDown(0);
    }

    public static bool isMouseUp()
    {
        return Input.GetMouseButtonUp(0);
    }

}
