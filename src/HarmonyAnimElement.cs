/*
 * Drives a HarmonyAnimation as an Element. Play resets it, then loops or plays once either the
 * whole clip or only the frames from sectionStartFrame to sectionEndFrame, and sets isPlaying.
 * After a single pass, OnAnimationFinished clears isPlaying and, unless clampOnEnd is set, shows
 * the starting frame again.
 */
using UnityEngine;

public class HarmonyAnimElement : Element {

	public HarmonyAnimation harmonyAnimation;

	public float frameRate = 24;
	public float sectionStartFrame = 1f;
	public float sectionEndFrame = 2f;

	public bool playOnlySection;
	public bool loop;
	public bool clampOnEnd;

	void Awake () {
		if(!harmonyAnimation) {
			harmonyAnimation = GetComponent<HarmonyAnimation> ();
		}
	}

	public override	void Play () {

		HarmonyAnimation.CallbackEvents callbacks = new HarmonyAnimation.CallbackEvents ();
		callbacks.AddCallbackAtEnd (OnAnimationFinished);


		harmonyAnimation.ResetAnimation ();
		if(playOnlySection) {
			if(loop) {
				// The span is end minus start, so the defaults 1 and 2 give 1.
				harmonyAnimation.LoopFrames (frameRate, 0, sectionStartFrame, sectionEndFrame - sectionStartFrame, callbacks);
			} else {
				harmonyAnimation.PlayFrames (frameRate, 0, sectionStartFrame, sectionEndFrame - sectionStartFrame, 1, callbacks);
			}
		} else {
			if(loop) {
				harmonyAnimation.LoopAnimation (frameRate, 0, 1f, callbacks);
			} else {
				harmonyAnimation.PlayAnimation (frameRate, 0, 1f, 1, callbacks);
			}
		}
		isPlaying = true;
	}

	public override void Stop () {
		harmonyAnimation.StopAnimation ();
		isPlaying = false;
	}

	void OnAnimationFinished (GameObject sender) {
		// Looping plays leave isPlaying true here, so only Stop clears it.
		if(loop) {
			return;
		}
		if(!clampOnEnd) {
			if(playOnlySection) {
				harmonyAnimation.PlayFrames (frameRate, 0, sectionStartFrame, 1f, 1, null);
			} else {
				harmonyAnimation.PlayFrames (frameRate, 0, 1f, 1f, 1, null);
			}
		}
		isPlaying = false;
	}

	void Update () {

	}
}
