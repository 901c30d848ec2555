/*
 * Game event reporting that a game of the given GameType finished.
 */
using UnityEngine;

public class GameFinishedEvent : GameEvent {
	public GameType gameType;
}
