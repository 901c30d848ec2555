/*
 * Empty game event; PlayElementOnPageStart plays its element when it is raised.
 */
using UnityEngine;

public class PageStartEvent : GameEvent {
}
