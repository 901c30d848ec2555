/*
 * Empty game event; SoundElement listens to it to mark narration finished.
 */
using UnityEngine;

public class NarrationEndedEvent : GameEvent {
}
