/*
 * Stops a piece from being dragged again once it has snapped to its spot.
 */
using UnityEngine;


public class DisableDragWithMouseOnSnap : MonoBehaviour {

	public SnapToSpot snapToSpot;
	
	private DragWithMouse dragWithMouse;
	
	// Use this for initialization
	void Awake () {
		// An assigned snap source may be elsewhere; only when none is assigned is one looked up on
		// this object.
		if(snapToSpot == null){
			snapToSpot = GetComponent<SnapToSpot>();
		}
		dragWithMouse = GetComponent<DragWithMouse>();
	}
	
	void OnEnable(){
		snapToSpot.snappedToSpotEvent += OnSnappedToSpot;
	}
	
	void OnDisable(){
		snapToSpot.snappedToSpotEvent -= OnSnappedToSpot;
	}
	
	void OnSnappedToSpot(){
		dragWithMouse.enabled = false;
	}
}
