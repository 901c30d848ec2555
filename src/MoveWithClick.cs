using UnityEngine;

/// <summary>
/// While the mouse button is held, moves this object along x toward the pointer at speed world
/// units per second; does nothing while stunned.
/// </summary>
public class MoveWithClick : MonoBehaviour {

	public float speed = 300f;
	public bool stunned;

	void Update () {
		if (stunned || !Input.GetMouseButton (0)) {
			return;
		}
		Vector3 pointer = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		Vector3 position = transform.position;
		position.x = Mathf.MoveTowards (position.x, pointer.x, speed * Time.deltaTime);
		transform.position = position;
	}
}
