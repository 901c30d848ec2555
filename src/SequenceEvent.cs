/*
 * Pairs an element with the frame it plays on, plus further frames. It is Serializable so Unity
 * can store it, and both constructors leave the extra-frame list empty.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SequenceEvent
{
	public Element elementToPlay;
	
	public int frameToPlayOn;
	public List<int> otherFramesToPlayOn = new List<int>(1);
	
	public SequenceEvent(Element elementToPlay, int frameToPlayOn)
	{
		this.elementToPlay = elementToPlay;
		this.otherFramesToPlayOn = new List<int>(1);
		this.frameToPlayOn = frameToPlayOn;
	}
	
	public SequenceEvent() {}
}
