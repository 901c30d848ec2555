using UnityEngine;

/// <summary>
/// Loops the whole Harmony clip at 24 frames per second from start.
/// </summary>
[RequireComponent(typeof(HarmonyAnimation))]
public class StepAnimation : MonoBehaviour {

	private HarmonyAnimation anim;
	// Use this for initialization
	void Start () {
		anim = GetComponent<HarmonyAnimation> ();
		anim.LoopAnimation (24, 0, 1f, null);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
