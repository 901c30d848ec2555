/*
 * An Element whose Play raises a PiecePlacedEvent, while Stop does nothing.
 */
using UnityEngine;

public class PlacePieceElement : Element {

	public override void Play ()
	{
		Events.instance.Raise (new PiecePlacedEvent ());
	}
	
	public override void Stop ()
	{
		
	}
}
