using UnityEngine;

public class DisableButtonOnFullVersion : MonoBehaviour {
		
	public MenuSelectButton menuToActivateAfter;
	
	void OnEnable()
	{
		// Added before the check, so the OnDisable that SetActive(false) triggers removes the
		// listener again.
		Events.instance.AddListener<FullVersionPurchasedEvent>(OnFullVersionPurchased);

		// A null handler is treated as not purchased, and the button stays visible.
		if(InAppPurchaseHandler.instance && InAppPurchaseHandler.instance.HaveFullVersion)
			gameObject.SetActive(false);
	}
	
	void OnDisable()
	{
		Events.instance.RemoveListener<FullVersionPurchasedEvent>(OnFullVersionPurchased);
	}
	
	/// <summary>
	/// Switches the menu to the chosen section first and then hides this button.
	/// </summary>
	void OnFullVersionPurchased(FullVersionPurchasedEvent e)
	{
		menuToActivateAfter.HandleOnClick();
		gameObject.SetActive(false);
	}
	
}
