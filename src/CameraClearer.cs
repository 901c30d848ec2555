/*
 * Turns the sibling HarmonyCamera off when a page turns and on again when the uploading page
 * starts fading.
 */
using UnityEngine;

public class CameraClearer : MonoBehaviour {

	HarmonyCamera camera;
	HarmonyRenderer renderer;

	void Awake () {
		camera = GetComponent<HarmonyCamera> ();
	}

	void OnEnable () {
		Events.instance.AddListener<PageTurnedEvent> (OnPageTurned);
		Events.instance.AddListener<UploadingPageStartedFadingEvent> (OnUploadingPageStartedFading);
	}

	void OnPageTurned (PageTurnedEvent eve) {
		camera.enabled = false;
	}

	void OnUploadingPageStartedFading (UploadingPageStartedFadingEvent eve) {
		camera.enabled = true;
	}

	/// <summary>
	/// Listeners are removed here to match OnEnable, so a disabled component ignores page events.
	/// </summary>
	void OnDisable () {
		Events.instance.RemoveListener<PageTurnedEvent> (OnPageTurned);
		Events.instance.RemoveListener<UploadingPageStartedFadingEvent> (OnUploadingPageStartedFading);
	}

	
}
