/*
 * Shows this object and tints harmonyRenderer with the event's color when a placed clothing item
 * matches type, and another item of the same group hides it.
 */
using UnityEngine;

public class RespondToClothingItemPlaced : MonoBehaviour {

	public string group;
	public string type;

	public HarmonyRenderer harmonyRenderer;
	public HarmonyAnimElement animElementToPlayOnAwake;


	void Awake () {
		gameObject.SetActive (false);
		// The listener lives from Awake to OnDestroy, so events still arrive while the object is
		// inactive.
		Events.instance.AddListener<BlaClothingItemPlacedEvent> (OnClothingItemPlacedEvent);
		if(animElementToPlayOnAwake) {
			animElementToPlayOnAwake.Play ();
		}
	}

	void OnDestroy () {
		Events.instance.RemoveListener<BlaClothingItemPlacedEvent> (OnClothingItemPlacedEvent);
	}

	void OnClothingItemPlacedEvent (BlaClothingItemPlacedEvent eve) {
		Debug.Log ("recieved event");
		if(eve.type == type) {
			Debug.Log ("should be activating");
			if (!gameObject.activeSelf) {
				gameObject.SetActive (true);
			}
			harmonyRenderer.color = eve.color;
		} else if (eve.group == group) {
			gameObject.SetActive(false);
		}
	}
}
