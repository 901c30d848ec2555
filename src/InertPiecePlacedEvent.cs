/*
 * Game event for an inert piece placed; PlayElementOnPiecePlaced filters it by gameType.
 */
using UnityEngine;

public class InertPiecePlacedEvent : GameEvent {
	public GameType gameType;
}
