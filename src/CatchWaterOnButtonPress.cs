/*
 * A button press plays the catch animation and arms two countdowns that Update runs down: after
 * 0.3 seconds the drop-disable sequence plays and sequenceToStop stops, and after 0.7 seconds a
 * PiecePlacedEvent with default fields is raised.
 */
using UnityEngine;

public class CatchWaterOnButtonPress : MonoBehaviour
{
	float waitToScoreTimer = 1f;
	float waitToCatchWaterTimer = 1f;
	bool waitingToScore;
	bool waitingToCatchWater;
	
	public AfterEffectElement catchAnimation;
	public tk2dUIItem button;
	public Sequence sequenceToStop;
	public Sequence dropDisableSequence;
	
	void Update()
	{
		if(waitingToScore)
		{
			waitToScoreTimer -= Time.deltaTime;
			if(waitToScoreTimer <= 0f)
			{
				Events.instance.Raise(new PiecePlacedEvent());
				waitingToScore = false;
			}
		}
		
		if(waitingToCatchWater)
		{
			waitToCatchWaterTimer -= Time.deltaTime;
			if(waitToCatchWaterTimer <= 0f)
			{
				dropDisableSequence.Play();
				sequenceToStop.Stop();
				waitingToCatchWater = false;
			}
		}
	}
	
	void OnButtonPressed()
	{
		// Presses while the catch animation still plays are ignored, so the countdowns cannot be
		// restarted midway.
		if(!catchAnimation.isPlaying)
		{
			catchAnimation.Play();
			waitToScoreTimer = 0.7f;
			waitingToScore = true;
			waitToCatchWaterTimer = 0.3f;
			waitingToCatchWater = true;
		}
	}
	
	void OnEnable()
	{
		button.OnClick += OnButtonPressed;
	}
	
	void OnDisable()
	{
		button.OnClick -= OnButtonPressed;
	}
}
