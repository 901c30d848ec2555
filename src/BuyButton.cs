using UnityEngine;

public class BuyButton : MonoBehaviour {

	private tk2dUIItem button;
	
	
	// Use this for initialization
	void Start () {
		button = GetComponent<tk2dUIItem>();
		// Subscribed once in Start and never removed.
		button.OnClick += OnButtonPress;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnButtonPress()
	{
		InAppPurchaseHandler.instance.BuyTheInApp();
	}
	
}
