/*
 * An Element whose Play starts a Sequence, taken from this object when none is assigned.
 */
using UnityEngine;

public class PlaySequenceElement : Element {
	public Sequence sequenceToPlay;
	
	void Awake()
	{
		if(sequenceToPlay == null)
		{
			sequenceToPlay = GetComponent<Sequence>();
		}
	}
	
	public override void Play ()
	{
		sequenceToPlay.Play();
	}

}
