/*
 * An Element whose Play raises a PiecePlacedEvent for its gameType.
 */
using UnityEngine;

public class ScoreElement : Element {

	public GameType gameType;
	
	public override void Play ()
	{
		PiecePlacedEvent e = new PiecePlacedEvent();
		e.gameType = gameType;
		Events.instance.Raise(e);
	}

}
