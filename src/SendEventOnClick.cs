using UnityEngine;

/// <summary>
/// On click, broadcasts a ClickedEvent carrying this object. Listeners compare the object to decide
/// whether the event is theirs.
/// </summary>
public class SendEventOnClick : ClickableItem {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void ClickedOn()
	{
		ClickedEvent e = new ClickedEvent();
		e.gameObject = gameObject;
		
		Events.instance.Raise(e);
	}
}
