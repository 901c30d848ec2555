/*
 * Plays one water drop when a king animation reaches its pour frame; after that no more drops play
 * until either animation stops.
 */
using UnityEngine;

public class PourWaterOnFrame : MonoBehaviour {


	public AfterEffectElement kingElementA;
	public AfterEffectElement kingElementB;

	public Sequence waterDropA;
	public Sequence waterDropB;

	public int frameToPourA = 2;
	public int frameToPourB = 10;

	private bool testingForPour = true;

	// Update is called once per frame
	void Update () {
		if(testingForPour){
			if(kingElementA.isPlaying){
				// On or past, so a frame skipped in a slow update still triggers the pour.
				if(kingElementA.TestIfOnOrPassedFrame(frameToPourA)){
					waterDropA.Play();
					// Clearing the flag keeps the pour to one drop; OnElementStop sets it again.
					testingForPour = false;
				}
			}
			if(kingElementB.isPlaying){
				if(kingElementB.TestIfOnOrPassedFrame(frameToPourB)){
					waterDropB.Play();
					testingForPour = false;
				}
			}
		}	
	}

	
	void OnEnable(){
		kingElementA.onStopEvent += OnElementStop;
		kingElementB.onStopEvent += OnElementStop;
	}
	
	void OnDisable(){
		kingElementA.onStopEvent -= OnElementStop;
		kingElementB.onStopEvent -= OnElementStop;
	}
	
	void OnElementStop(){
		testingForPour = true;
	}
}
