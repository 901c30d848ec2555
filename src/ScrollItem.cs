/*
 * Lets an object ride in a ScrollBar slot and be pulled off it to be dragged to a snap spot.
 * attachedMode picks the behaviour each frame: attached sits on its slot, unattached follows the
 * mouse, returning glides back after a failed snap, and barReturning glides to a slot after the
 * list changes. Selectable provides drag input. SnapToSpot reports success or failure. ScrollBar
 * owns the list and computes offsetScrollBarPosition.
 */
using UnityEngine;

public class ScrollPosition
{
    public float position;
};

[RequireComponent(typeof(Selectable))]
public class ScrollItem : MonoBehaviour
{
    public enum AttachedMode
    {
        attached,
        unattached,
        returning,
        barReturning
    }

    public ScrollBar scrollBar;
    public int originalScrollBarIndex = -1;

    /// <summary>
    /// Vertical mouse movement from the press point, in world units, beyond which a drag takes the
    /// item off the bar.
    /// </summary>
    public float yTolerance = 2f;

    public float xOffset;

    public Transform cachedTransform;

    Selectable selectable;

    AttachedMode attachedMode;

    float startingYPosition;
    float startingZPosition;

    public float scrollBarPosition;
    public float offsetScrollBarPosition;

    SnapToSpot snapToSpot;

    bool snapped;

    public int currentCycle;

    /// <summary>
    /// Set by BarReturn and cleared at the end of each Update, so arrival is not checked in the
    /// first Update after the slot changes.
    /// </summary>
    bool justStartedReturning;

    public bool useScaleForDrag = true;

    public Vector3 scaleForDrag = new Vector3(1f, 1f, 1f);

    Vector3 dragStart;

    Vector3 originalScale;

    public bool bringToFrontOnSelect;
    public float frontZPosition;

    float originalZPosition;

    void Awake()
    {
        selectable = GetComponent<Selectable>();
        snapToSpot = GetComponent<SnapToSpot>();
    }

	// Use this for initialization
	void Start () 
    {
        cachedTransform = transform;
        originalScale = transform.localScale;
        startingYPosition = cachedTransform.position.y;
        startingZPosition = cachedTransform.position.z;

        originalZPosition = transform.localPosition.z;

        if (scrollBar)
        {
            // Joins the bar at the end of its list and remembers that index and its starting x.
            scrollBar.scrollItems.Add(this);
            originalScrollBarIndex = scrollBar.scrollItems.Count - 1;
            xOffset = cachedTransform.position.x;
        }
	}
	
	// Update is called once per frame 
	void Update () 
    {
        // Only x follows the slot. y goes back to the starting height and z is left as it is.
        Vector3 targetPosition = new Vector3(offsetScrollBarPosition, startingYPosition, transform.position.z);

        if (attachedMode == AttachedMode.attached)
        {
            cachedTransform.position = targetPosition;
        }
        else if (attachedMode == AttachedMode.returning)
        {
            // CapLerp moves a fraction 4*deltaTime of the gap, but at least 16 units per second (4
            // * 4), so the approach does not slow to a crawl near the end.
            cachedTransform.position = MathHelper.CapLerp(cachedTransform.position, targetPosition, 4f);

            if (Vector3.Distance(cachedTransform.position, targetPosition) < .5f && !justStartedReturning)
            {
                Attach();
            }
        }
        else if (attachedMode == AttachedMode.barReturning)
        {
            // When the new slot is more than 60% of the bar away horizontally (81 units for a bar
            // of 135), the item attaches and lands on its slot next frame instead of gliding
            // across.
            if (Mathf.Abs(cachedTransform.position.x - offsetScrollBarPosition) > .6 * scrollBar.barLength)
            {
                Attach();
            }
            else
            {
                cachedTransform.position = MathHelper.CapLerp(cachedTransform.position, targetPosition, 4f);
            }

            if (Vector3.Distance(cachedTransform.position, targetPosition) < .5f && !justStartedReturning)
            {
                Attach();
            }
        }


        justStartedReturning = false;
	}

    void OnMouseMoved(Vector3 delta)
    {
        // Movement while selected without the button held is ignored.
        if (selectable.selected && !Input.GetMouseButton(0))
        {
            return;
        }

        if (attachedMode != AttachedMode.unattached)
        {
            //horiz scroll
            if (Mathf.Abs(selectable.mouseWorldPosition.y - dragStart.y) > yTolerance)
            {
                Detach();
                transform.position += delta;
            }
            else
            {
                scrollBar.Scroll(delta.x);
            }
        }
        else
        {
            transform.position += delta;
        }
    }


    public AttachedMode GetAttachedMode()
    {
        return attachedMode;
    }

    void OnFailedToSnap()
    {
        Debug.Log("received failed snap");
        Return();
    }

    public void BarReturn()
    {
        attachedMode = AttachedMode.barReturning;
        justStartedReturning = true;
    }

    /// <summary>
    /// If the item is not in the list it is inserted at the centre, which sets every item, this one
    /// too, to barReturning. This item is then switched to returning.
    /// </summary>
    public void Return()
    {
        snapped = false;
        if (!scrollBar.scrollItems.Contains(this))
        {
            scrollBar.ProperlyInsertAtCenter(this);
        }
        else
        {
            Debug.LogWarning("already in scroll bar");
        }

        attachedMode = AttachedMode.returning;
    }

    /// <summary>
    /// Brings the item forward and applies the drag scale. It then halts the bar's momentum and
    /// leaves the list, which sends the other items to their new slots.
    /// </summary>
    public void Detach()
    {
        if (bringToFrontOnSelect)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, frontZPosition);
        }
        if (useScaleForDrag)
        {
            transform.localScale = scaleForDrag;
        }
        scrollBar.StopScrolling();
        scrollBar.ProperlyRemove(this);
        attachedMode = AttachedMode.unattached;
    }

    public void Attach()
    {
        // Puts back the z and scale changed by Detach.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, originalZPosition); 
        attachedMode = AttachedMode.attached;
        transform.localScale = originalScale;
    }

    void OnSnappedToSpot()
    {
        snapped = true;
    }

    void OnSelect()
    {
        dragStart = selectable.mouseWorldPosition;
    }

    void OnEnable()
    {
        snapToSpot.snappedToSpotEvent += OnSnappedToSpot;
        selectable.mouseMovedEvent += OnMouseMoved;
        selectable.selectedEvent += OnSelect;
        snapToSpot.failedToSnapEvent += OnFailedToSnap;
    }

    void OnDisable()
    {
        snapToSpot.snappedToSpotEvent -= OnSnappedToSpot;
        selectable.mouseMovedEvent -= OnMouseMoved;
        selectable.selectedEvent -= OnSelect;
        snapToSpot.failedToSnapEvent -= OnFailedToSnap;

        // Leaves the list when disabled so no empty slot stays behind.
        if (scrollBar)
        {
            scrollBar.ProperlyRemove(this);
        }
    }

}
