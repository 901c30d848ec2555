using UnityEngine;

public class OpenStoreButton : MonoBehaviour
{
	public OpenAppStore openAppStore;
	
	tk2dUIItem button;
	
	public void Awake()
	{
		if (!openAppStore)
		{
			Debug.LogError("Forgot to set open app store script.");	
		}
		
		// Awake runs before OnEnable, so the button is cached by the time the click handler is
		// attached.
		button = GetComponent<tk2dUIItem>();
	}
	
	private void OnEnable()
	{
		button.OnClick += OnButtonPressed;
	}
	
	private void OnDisable()
	{
		// Detaching here balances OnEnable, so repeated enable cycles never stack duplicate
		// handlers.
		button.OnClick -= OnButtonPressed;
	}
	
	private void OnButtonPressed()
	{
		openAppStore.OpenStore(button);
		
		Debug.Log("Opening App Store");
	}
}
