/*
 * On click, broadcasts the chosen language twice: as a LanguageChangedEvent with the Language
 * value and as a LanguageChangedEventF with the string. Listeners of either event type are told.
 */
using UnityEngine;

public class LanguageSelectButton : MonoBehaviour {

	tk2dUIItem button;
	
	public Language languageToActivate;
	public string languageToActivateF;
	
	void Awake()
	{
		button = GetComponent<tk2dUIItem>();
	}
	
	void HandleOnClick()
	{
		LanguageChangedEvent langEvent = new LanguageChangedEvent();
		langEvent.language = languageToActivate;
		Events.instance.Raise(langEvent);
		
		// The string is sent as set in its own inspector field, separately from the enum value
		// above.
		LanguageChangedEventF langEventF = new LanguageChangedEventF();
		langEventF.language = languageToActivateF;
		Events.instance.Raise(langEventF);
	}
	
	void OnEnable()
	{
		Events.instance.AddListener<LanguageChangedEvent>(OnLanguageChanged);
		button.OnClick += HandleOnClick;
	}
	
	void OnDisable()
	{
		Events.instance.RemoveListener<LanguageChangedEvent>(OnLanguageChanged);
		button.OnClick -= HandleOnClick;
	}
	
	void OnLanguageChanged(LanguageChangedEvent e)
	{
	}
	
}
