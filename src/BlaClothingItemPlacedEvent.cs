using UnityEngine;

/// <summary>
/// A clothing piece was put on: pieces of the same type show in its colour, others of its group hide.
/// </summary>
public class BlaClothingItemPlacedEvent : GameEvent {
	public string type;
	public string group;
	public Color color;
}
