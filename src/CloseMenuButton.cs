/*
 * Closes the menu through MenuManager when the attached tk2d UI item is clicked, listening only
 * while enabled.
 */
using UnityEngine;

public class CloseMenuButton : MonoBehaviour {

	tk2dUIItem button;
	
	void Awake () {
		button = GetComponent<tk2dUIItem>();
	}
	
	void OnEnable () {
		button.OnClick += OnButtonClicked;
	}
	
	void OnDisable () {
		button.OnClick -= OnButtonClicked;
	}
	
	void OnButtonClicked()
	{
		MenuManager.instance.CloseMenu();
	}
}
