/*
 * Empty game event; listeners through Events react to its type alone.
 */
using UnityEngine;

public class UploadingPageFadedEvent : GameEvent {
}
