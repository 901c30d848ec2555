/*
 * Swaps a SoundElement's clip between English and Russian recordings, once in Start from
 * MenuManager's current language and again on every LanguageChangedEvent. Any other language
 * leaves the clip unchanged.
 */
using UnityEngine;

public class LocalizeSound : MonoBehaviour {

	public SoundElement soundElement;
	
	public AudioClip RussianSound;
	public AudioClip EnglishSound;
	
	void Awake ()
	{
		// Falls back to a SoundElement on the same object when none was assigned in the inspector.
		if(soundElement == null)
		{
			soundElement = GetComponent<SoundElement>();
		}
	}
	
	void OnLanguageChanged(LanguageChangedEvent e)
	{
		if(soundElement)
		{
			// Playback is stopped before the clip is swapped, so the old recording does not keep
			// playing under the new clip.
			soundElement.Stop();
			
			if(e.language == Language.English)
			{
				soundElement.audioSource.clip = EnglishSound;
			}
			
			else if (e.language == Language.Russian)
			{
				soundElement.audioSource.clip = RussianSound;
			}
		}
	}
	
	void Start()
	{		
		if(soundElement)
		{
			if(MenuManager.instance.currentLanguage == Language.English)
			{
				soundElement.audioSource.clip = EnglishSound;
			}
			
			else if (MenuManager.instance.currentLanguage == Language.Russian)
			{
				soundElement.audioSource.clip = RussianSound;
				
				Debug.Log("changed" + soundElement.audioSource.clip);
			}
		}
	}
	
	void OnEnable()
	{
		Events.instance.AddListener<LanguageChangedEvent>(OnLanguageChanged);
	}
	
    void OnDisable()
    {
		Events.instance.RemoveListener<LanguageChangedEvent>(OnLanguageChanged);
	}
}
