using UnityEngine;

public class RestoreButton : MonoBehaviour {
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
		InAppPurchaseHandler.instance.AttemptRestoreTheInApp();
	}
}
