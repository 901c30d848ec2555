/*
 * Raises a ColorChangeEvent carrying color whenever this object's collider is clicked.
 */
using UnityEngine;

public class RaiseColorChangeOnClick : MonoBehaviour {

	public Color color;

	void OnMouseDown () {
		Events.instance.Raise (new ColorChangeEvent (color));
	}
}
