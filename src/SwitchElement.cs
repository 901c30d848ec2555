/*
 * Swaps which of two objects is active each Play, optionally playing the newly enabled object's
 * Sequence. Without pingPong every Play repeats the forward swap; with it, Plays alternate between
 * forward and back.
 */
using UnityEngine;

public class SwitchElement : Element 
{
	public GameObject objectToDisable;
	public GameObject objectToEnable;
	public bool pingPong;
	public bool playSequencesOnEnable;
	private Sequence objectToEnableSequence;
	private Sequence objectToDisableSequence;
	private bool forward = true;
	
	void Awake()
	{
		// Sequences are looked up only here, so playSequencesOnEnable must be set before Awake to
		// take effect.
		if(playSequencesOnEnable)
		{
			if(objectToEnable)
			{
				objectToEnableSequence = objectToEnable.GetComponent<Sequence>();
			}
			if(objectToDisable)
			{
				objectToDisableSequence = objectToDisable.GetComponent<Sequence>();
			}
		}
	}
	
	void Update()
	{
	}
	
	public override void Play ()
	{
		// The back step re-enables objectToDisable and plays its sequence instead.
		if(pingPong && !forward)
		{
			forward = true;
			if(objectToDisable)
			{
				objectToDisable.SetActive(true);
			}
			if(objectToEnable)
			{
				objectToEnable.SetActive(false);
			}
			if(playSequencesOnEnable && objectToDisableSequence)
			{
				objectToDisableSequence.Play();
			}
		}
		else
		{
			if(pingPong)
			{
				forward = false;
			}
			if(objectToDisable)
			{
				objectToDisable.SetActive(false);
			}
			if(objectToEnable)
			{
				objectToEnable.SetActive(true);
			}
			if(playSequencesOnEnable && objectToEnableSequence)
			{
				objectToEnableSequence.Play();
			}
		}
	}
}
