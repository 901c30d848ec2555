/*
 * Toggles an auto-play setting on each tap. It swaps which of two indicator objects is visible and
 * raises an AutoPlayTurnedOnEvent with the new state through the shared Events hub.
 */
using UnityEngine;

public class AutoPlayToggle : MonoBehaviour {
	
	tk2dUIItem button;
	
	public GameObject toggleOn;
	public GameObject toggleOff;
	
	private bool isTurnedOn;
	
	/// <summary>
	/// Starts showing the off indicator, which matches isTurnedOn's default of false.
	/// </summary>
	void Awake () {
		button = GetComponent<tk2dUIItem>();
		toggleOff.SetActive(true);
		toggleOn.SetActive(false);
	}
	
	void HandleOnClick() {
		if(!isTurnedOn)
		{
			toggleOn.SetActive(true);
			toggleOff.SetActive(false);
			isTurnedOn = true;
			
			AutoPlayTurnedOnEvent autoEvent = new AutoPlayTurnedOnEvent();
			autoEvent.isTurnedOn = true;
			Events.instance.Raise(autoEvent);
		}
		else
		{
			toggleOn.SetActive(false);
			toggleOff.SetActive(true);
			isTurnedOn = false;
			
			AutoPlayTurnedOnEvent autoEvent = new AutoPlayTurnedOnEvent();
			autoEvent.isTurnedOn = false;
			Events.instance.Raise(autoEvent);
		}
	}
	
	void OnEnable () {
		button.OnClick += HandleOnClick;
	}
	
	void OnDisable () {
		button.OnClick -= HandleOnClick;
	}
}
