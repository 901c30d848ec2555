/*
 * Closes the purchase page and, when the main menu is not showing, goes straight to page 0.
 */
using UnityEngine;

public class NoThanksButton : MonoBehaviour {
	
	tk2dUIItem button;
	
	void Start () {
		button = GetComponent<tk2dUIItem>();
		button.OnClick += OnButtonPress;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnButtonPress()
	{
		MenuManager.instance.ClosePurchasePage();
		
		if(!MenuManager.instance.mainMenu.activeSelf)
			PageManager.instance.GoToPageImmediate(0);
	}
}
