/*
 * Playing turns on a DragWithMouse component, taken from the same object when none is assigned.
 */
using UnityEngine;

public class EnableDragWithMouseElement : Element 
{
    public DragWithMouse dragWithMouse;

	void Awake () 
	{
	    if(this.dragWithMouse == null)
	        dragWithMouse = GetComponent<DragWithMouse>();
	}
	
	public override void Play () 
	{
        dragWithMouse.enabled = true;
	}
}
