using UnityEngine;

public delegate void SnappedToSpotEventHandler();
public delegate void FailedToSnapEventHandler();

/// <summary>
/// On drag release, snaps onto spot if within maxDistance, comparing x and y only; otherwise
/// reports a failed snap.
/// </summary>
[RequireComponent(typeof(DragWithMouse))]
public class SnapToSpot : MonoBehaviour
{
    DragWithMouse dragWithMouse;

    // where we are snapping
    public Transform spot;

    public float maxDistance = 5.0f;

    public bool onlySnapOnce;

    bool snappedOnce;

    public SnappedToSpotEventHandler snappedToSpotEvent;
    public FailedToSnapEventHandler failedToSnapEvent;

    // called on start of game by unity
    void Start()
    {
        dragWithMouse = GetComponent<DragWithMouse>();
    }

    // called once per frame by unity
    void Update()
    {
        // debug draw line from my position to the snap's position
        Debug.DrawLine(transform.position, spot.position, Color.yellow, 0, false);

        // we want to move towards the snap position only when we let go of the object
        if (dragWithMouse.justReleased)
        {
            // With onlySnapOnce, releases after the first snap neither snap nor fail.
            if (onlySnapOnce && snappedOnce)
            {
                return;
            }

            // Z is dropped so depth changes made while dragging never affect the distance.
            if(Vector3.Distance(new Vector3(transform.position.x, transform.position.y, 0), new Vector3(spot.position.x, spot.position.y, 0)) < maxDistance)
            {
                // Takes the spot's full position, z included.
                transform.position = spot.transform.position;
                Debug.Log("calling snapped to spot");
                snappedOnce = true;
                InvokeSnappedToSpot();
            }
            else
            {
                InvokeFailedToSnap();
            }
        }

    }

    void InvokeSnappedToSpot()
    {
        Debug.Log(snappedToSpotEvent == null);
        if (snappedToSpotEvent != null)
        {
            snappedToSpotEvent();
        }
    }

    void InvokeFailedToSnap()
    {
        if (failedToSnapEvent != null)
        {
            failedToSnapEvent();
        }
    }



}
