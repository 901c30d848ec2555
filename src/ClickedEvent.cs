/*
 * Game event carrying the GameObject that was clicked, for Events listeners.
 */
using UnityEngine;

public class ClickedEvent : GameEvent {

	public GameObject gameObject;
	
}
