/*
 * Sends the horizontal part of each mouse drag on this area to the scroll bar, so dragging the
 * empty area scrolls the strip.
 */
using UnityEngine;

[RequireComponent(typeof(Selectable))]
public class ScrollBarArea : MonoBehaviour {

    public ScrollBar scrollBar;

    public Transform cachedTransform;

    Selectable selectable;

    void Awake()
    {
        // Fetched in Awake because OnEnable, which runs before Start, subscribes to it.
        selectable = GetComponent<Selectable>();
    }

	// Use this for initialization
	void Start () 
    {
        cachedTransform = transform;
	}

    void OnMouseMoved(Vector3 delta)
    {
        scrollBar.Scroll(delta.x);
    }

    void OnEnable()
    {
        selectable.mouseMovedEvent += OnMouseMoved;
    }

    void OnDisable()
    {
        selectable.mouseMovedEvent -= OnMouseMoved;
    }

}
