/*
 * Game event carrying the index of the selected menu toggle.
 */
using UnityEngine;

public class MenuToggleSelectEvent : GameEvent {
	public int index;
}
