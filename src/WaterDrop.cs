/*
 * Plays a water drop and checks whether the catcher animation is inside its catch frames when the
 * drop reaches the test frame. A catch stops the drop and raises a placed piece event; a miss
 * stops the catcher and plays the lose element. Each Play allows one check.
 */
using UnityEngine;

public class WaterDrop : MonoBehaviour {

	public AfterEffectElement waterElement;
	public Element onLoseElement;
	public AfterEffectElement catcherElement;


	public int testFrame = 1;
	public int frameStart = 2;
	public int frameEnd = 4;

	private bool testingForCatch;

	private bool waitingForDisappointed;
	private float disappointedTimer;

	// Use this for initialization
	void Awake () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(testingForCatch){
			if(waterElement.isPlaying){
				if(waterElement.TestIfOnOrPassedFrame(testFrame)){
					// With frames 2 to 4, a catcher on frame 3 catches the drop and one on frame 5
					// misses it.
					if(catcherElement.afterAffectAnim.currentFrame >= frameStart && catcherElement.afterAffectAnim.currentFrame <= frameEnd){
						waterElement.Stop();
						testingForCatch = false;
						Events.instance.Raise(new PiecePlacedEvent());
					}else{
						PlayDisappointed();
						testingForCatch = false;
					}
				}
			}
		}
	}

	public void Play(){
		waterElement.gameObject.SetActive(true);
		waterElement.Play();
		testingForCatch = true;
	}

	
	void OnEnable(){
		waterElement.onStopEvent += OnElementStop;
	}
	
	void OnDisable(){
		waterElement.onStopEvent -= OnElementStop;
	}
	
	void OnElementStop(){
		//hide it
		waterElement.gameObject.SetActive(false);
		// A drop that stops before the test frame gives neither a catch nor a miss.
		testingForCatch = false;
	}

	void PlayDisappointed(){
		if(catcherElement.isPlaying){
			catcherElement.Stop();
		}
		onLoseElement.Play();
	}
}
