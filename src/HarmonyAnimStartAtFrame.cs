/*
 * At Start, plays one frame of the element's animation from frameToStartOn at rate 1, using a
 * sibling HarmonyAnimElement when none is assigned.
 */
using UnityEngine;

public class HarmonyAnimStartAtFrame : MonoBehaviour {

	public HarmonyAnimElement animElement;
	public int frameToStartOn;

	void Awake () {
		if(animElement == null) {
			animElement = GetComponent<HarmonyAnimElement> ();
		}
	}

	void Start () {
		animElement.harmonyAnimation.PlayFrames (1, 0, frameToStartOn, 1, 1, null);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
