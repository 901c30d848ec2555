using UnityEngine;

/// <summary>
/// On a road prop: tells whatever enters its trigger about it. An obstacle sends OnHit(what) ("candy"
/// is eaten, anything else trips the runner); a trigger prop sends OnTrig(what) on enter and
/// OnTrigExit(what) on exit. Kill silences it until it is next enabled (pooled props are reused).
/// </summary>
public class MsgOnCollide : MonoBehaviour {

	public string what = "obstacle";
	public bool isTrigger;

	private bool killed;

	void OnEnable () {
		killed = false;
	}

	public void Kill () {
		killed = true;
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (killed) {
			return;
		}
		other.SendMessage (isTrigger ? "OnTrig" : "OnHit", what, SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerExit2D (Collider2D other) {
		if (!killed && isTrigger) {
			other.SendMessage ("OnTrigExit", what, SendMessageOptions.DontRequireReceiver);
		}
	}
}
