using UnityEngine;

public class MenuButton : MonoBehaviour {

	private tk2dUIItem button;
	
	// Use this for initialization
	void Start () {
		button = GetComponent<tk2dUIItem>();
		button.OnClick += OnClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClicked()
	{
		// All logic is left to MenuManager.
		MenuManager.instance.MenuButtonPressed();
	}
}
