/*
 * Moves a dragged object to originalZ + zOffset when DragWithMouse reports a drag start, and
 * restores the original z only on its returned-to-start event. That event fires only when
 * DragWithMouse has returnAfterDragging set. Awake must find DragWithMouse on the same object
 * before OnEnable subscribes.
 */
using UnityEngine;

public class ZOffsetOnDrag : MonoBehaviour {
	
	DragWithMouse dragWithMouse;
	float originalZ;
	
	public float zOffset = 0.0f;
	
	bool currentlyOffset = false;
	
	void Awake()
	{
		dragWithMouse = GetComponent<DragWithMouse>();	
		// The z captured here is the baseline for both setting and restoring the offset, so
		// dragging repeatedly never accumulates.
		originalZ = transform.position.z;
	}
	
	void OnEnable()
	{
		dragWithMouse.returnedToStartEvent += OnReturnedToStart;
		dragWithMouse.startedDragEvent += OnDrag;
	}
	
	void OnDisable()
	{
		dragWithMouse.returnedToStartEvent -= OnReturnedToStart;
		dragWithMouse.startedDragEvent -= OnDrag;
	}
	
	void OnDrag()
	{
		currentlyOffset = true;
	
		Vector3 position = transform.position;
		
		position.z = originalZ + zOffset;
		
		transform.position = position;
	
	}
	
	void OnReturnedToStart()
	{
		Debug.Log("returned to start called");
		// This guard skips the restore when no drag offset was applied.
		if(currentlyOffset)
		{
			Vector3 position = transform.position;
		
			position.z = originalZ;
		
			transform.position = position;
			
			currentlyOffset = false;
		}
	}
}
