/*
 * Runs one fire's burn and put out animations. Each page start lights the flame. Extinguishing
 * stops it, plays the put out animation, marks the spot done and starts a countdown. When that
 * countdown ends, a placed piece event is raised.
 */
using UnityEngine;

public class FireSpot : MonoBehaviour {

	public AfterEffectElement firePutOutElement;
	public AfterEffectElement flameBurnElement;

	public float afterAnimTimer = 2.0f;
	public bool afterAnimTimerRunning = false;

	public bool extinguished = false;

	public Transform fireTarget;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (afterAnimTimerRunning) {
			afterAnimTimer -= Time.deltaTime;
			// The countdown is not reset, so it runs once per fire unless afterAnimTimer is set
			// again.
			if(afterAnimTimer < 0){
				afterAnimTimerRunning = false;
				AfterAnimation();
			}
		}
	}

	public void ExtinguishFlame(){

		Debug.Log("extinguish");
		flameBurnElement.Stop();
		firePutOutElement.Play();
		extinguished = true;
		afterAnimTimerRunning = true;
	}

	void AfterAnimation(){
		//play an event
		Events.instance.Raise(new PiecePlacedEvent());
	}


	void OnEnable(){
		Events.instance.AddListener<PageStartEvent>(OnPageStart);
	}

	void OnDisable(){
		Events.instance.RemoveListener<PageStartEvent>(OnPageStart);
	}

	void OnPageStart(PageStartEvent e){

		flameBurnElement.Play();
	}
}
