/*
 * Raises a single PageStartEvent when this object's Start runs.
 */
using UnityEngine;

public class FakeStartEvent : MonoBehaviour {

    void Start()
    {
        Events.instance.Raise(new PageStartEvent());
    }
}
