/*
 * Lets one object at a time be grabbed with the mouse, tracked by ClickOnManager.currentItem. A
 * press on its collider selects it. Each frame while selected, it turns the cursor into a world
 * position and reports nonzero movement through mouseMovedEvent. Releasing the button, or
 * disabling the object, deselects it and raises mouseReleasedEvent. Presses are refused past the
 * free pages when the full version is not owned.
 */
using UnityEngine;

public delegate void MouseReleasedEventHandler();
public delegate void SelectedEventHandler();
public delegate void MouseMovedEventHandler(Vector3 delta);

public class Selectable : MonoBehaviour
{
    Camera myCamera;

    public Transform cachedTransform;

    public bool selected;

    public Vector3 mouseWorldPosition;
    Vector3 lastMousePosition;

    public Vector3 mouseDelta;

    public bool draggable = true;

    Vector3 selectedOffset;

    public event MouseReleasedEventHandler mouseReleasedEvent;
    public event SelectedEventHandler selectedEvent;
    public event MouseMovedEventHandler mouseMovedEvent;

    void Start()
    {
        // cache the main camera in the scene
        myCamera = Camera.main;

        cachedTransform = transform;
    }

    void Update()
    {
        if (selected)
        {
            mouseWorldPosition = myCamera.ScreenToWorldPoint(Input.mousePosition);

            mouseDelta = mouseWorldPosition - lastMousePosition;

            // Only frames with real movement raise mouseMovedEvent.
            if (mouseDelta != Vector3.zero)
            {
                InvokeMouseMoved(mouseDelta);
            }

            lastMousePosition = mouseWorldPosition;

            // The release is raised after this frame's movement, so listeners get the final
            // position first.
            if (!Input.GetMouseButton(0))
            {
                selected = false;
                if (ClickOnManager.currentItem == gameObject)
                {
                    ClickOnManager.currentItem = null;
                }

                InvokeMouseReleased();
            }
        }
    }

    public Vector3 GetSelectedOffset()
    {
        return selectedOffset;
    }

    void OnMouseDown()
    {
        // Page indexes from totalFreePages upwards need the full version; with 3 free pages, pages
        // 0 to 2 stay open.
        if (!InAppPurchaseHandler.instance.HaveFullVersion &&
            InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages - 1)
        {
            print("Blocking interaction - need full version.");
            return;
        }

        // Another object that is already held blocks this press; the same object can press again.
        if (ClickOnManager.currentItem == null || ClickOnManager.currentItem == gameObject)
        {

            ClickOnManager.currentItem = gameObject;

            selected = true;

            mouseWorldPosition = myCamera.ScreenToWorldPoint(Input.mousePosition);
            lastMousePosition = mouseWorldPosition;

            selectedOffset = mouseWorldPosition - cachedTransform.position;


            InvokeSelected();
            // ScrollItem sets dragStart in its select handler first, so this zero move has no
            // vertical offset, calls Scroll(0) and stops the bar's momentum on grab.
            InvokeMouseMoved(Vector3.zero);
        }
    }

    void OnDisable()
    {
        // Frees the global hold and raises release, so listeners are not left in the middle of a
        // drag.
        if (ClickOnManager.currentItem == gameObject)
        {
            ClickOnManager.currentItem = null;
            selected = false;

            InvokeMouseReleased();
        }
    }

    #region EventInvocation

    void InvokeSelected()
    {
        if (selectedEvent != null)
        {
            selectedEvent();
        }
    }

    void InvokeMouseReleased()
    {
        if (mouseReleasedEvent != null)
        {
            mouseReleasedEvent();
        }
    }

    void InvokeMouseMoved(Vector3 delta)
    {
        if (mouseMovedEvent != null)
        {
            mouseMovedEvent(delta);
        }
    }

    #endregion

}
