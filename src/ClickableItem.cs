using UnityEngine;

/// <summary>
/// Base class for click targets. Subclasses override ClickedOn, which does nothing by default.
/// </summary>
public class ClickableItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public virtual void ClickedOn() 
	{
		
	}
	
}
