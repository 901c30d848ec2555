/*
 * Rocks an object about z with swings that get shorter and reverse direction until they die out,
 * then restores the starting rotation.
 */
using UnityEngine;

public class Jiggle : MonoBehaviour {

	bool jiggling = false;

	Quaternion startingRotation;

	/// <summary>
	/// Speed in degrees per second for StartJiggle; the sign flips on each swing.
	/// </summary>
	float startingJiggleSpeed = 100;
	float startingJiggleSetTimerAmount = 0.05f;

	float jiggleSetTimerAmount = 0.1f;
	float jiggleTimer = 0.1f;
	float jiggleSpeed = 10;

	// Use this for initialization
	void Start () {
		
	}
	
	public void StartJiggle(){
		jiggling = true;

		jiggleSpeed = startingJiggleSpeed;
		jiggleSetTimerAmount = startingJiggleSetTimerAmount;
		// The first swing is half as long as the rest, so rotation swings about the start rather
		// than drifting to one side.
		jiggleTimer = jiggleSetTimerAmount;

		startingRotation = transform.rotation;
	}

	// Update is called once per frame
	void Update () {
		if(jiggling){
			transform.rotation *= Quaternion.Euler(0,0,jiggleSpeed * Time.deltaTime);

			jiggleTimer -= Time.deltaTime;

			// Each swing shortens the base time by 0.01 s and lasts twice that: 0.05 gives 0.08 s,
			// then 0.06, and so on, until the base drops below zero after about five reversals.
			if(jiggleTimer < 0){
				jiggleSetTimerAmount -= 0.01f;
				jiggleTimer = jiggleSetTimerAmount * 2;
				jiggleSpeed = -jiggleSpeed;

				if(jiggleSetTimerAmount < 0){
					StopJiggle(); 
				}
			}
		}
	}


	public void StopJiggle(){
		jiggling = false;
		transform.rotation = startingRotation;
	}
}
