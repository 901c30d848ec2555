/*
 * Game event for a placed piece, with the object and GameType; ScoreElement raises it.
 */
using UnityEngine;

public class PiecePlacedEvent : GameEvent {
	public GameObject objectPlaced;
	public GameType gameType;
}
