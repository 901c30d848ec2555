/*
 * Counts extinguished fires and decides between a dance and the victory ending. The goal equals
 * the number of fire spots.
 */
using UnityEngine;

public class FireArray : MonoBehaviour {

	public FireSpot[] fireSpots;

	public Sequence[] AntsDanceElements;
	public AfterEffectElement[] AntsRunElements;
	public SwitchElement playOnVictory;

	private int scoreToWin;
	public int score;

	// Use this for initialization
	void Start () {
		scoreToWin = fireSpots.Length;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void ExtinguishedFire(){
		score++;
		// With three fire spots, the first two calls play the dances and the third plays the run
		// scenes, raises the finish event and plays the victory element.
		if(score >= scoreToWin){
			foreach(AfterEffectElement cutScene in AntsRunElements){
				cutScene.Play();
			}
			Events.instance.Raise(new GameFinishedEvent());

			playOnVictory.Play();

		}else{
			foreach(Sequence dance in AntsDanceElements){
				dance.Play();
			}
		}
	}
}
