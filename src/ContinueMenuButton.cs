/*
 * Raises a ContinueMenuEvent carrying the inspector-set shouldContinue flag whenever the attached
 * tk2d UI item is clicked.
 */
using UnityEngine;

public class ContinueMenuEvent : GameEvent
{
	public bool shouldContinue;
}

public class ContinueMenuButton : MonoBehaviour {
	private tk2dUIItem button;
	
	public bool shouldContinue;
	
	// Use this for initialization
	void Start () {
		button = GetComponent<tk2dUIItem>();
		// Subscribed once in Start, with no matching removal.
		button.OnClick += OnButtonPress;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnButtonPress()
	{
		ContinueMenuEvent contEvent = new ContinueMenuEvent();
		contEvent.shouldContinue = shouldContinue;
		print("gotClick");
		Events.instance.Raise(contEvent);
	}
}
