using UnityEngine;

/// <summary>
/// Event carrying a colour that was picked.
/// </summary>
public class ColorChangeEvent : GameEvent {
	public Color color;

	public ColorChangeEvent (Color color) {
		this.color = color;
	}
}
