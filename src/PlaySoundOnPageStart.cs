/*
 * Plays its AudioSource on each PageStartEvent. Narration sounds pick the Russian or English clip
 * and raise NarrationStartedEvent with the time remaining. Update polls the source to raise
 * NarrationEndedEvent when narration finishes. Entering the menu stops the sound and saves its
 * position; returning resumes narration from that position, or from zero if the language changed
 * in the meantime.
 */
using UnityEngine;

public class PlaySoundOnPageStart : SoundEffectBase {

	bool isPlaying;
		
	public AudioClip RussianClip;
	public AudioClip EnglishClip;
	
	//pause stuff
	float pauseTime = 0;
	
	protected override void Start()
	{
        base.Start();
	}
	
	void Update()
	{
		// The end of a clip is detected by polling, because isPlaying is set only after Play and
		// cleared once the source reports that it has stopped.
		if(isPlaying)
		{
			if(isPlaying == true)
			{
				if(audioSource.isPlaying == false)
				{
					isPlaying = false;
				
					if(soundType == SoundType.Narration)
					{
						Events.instance.Raise(new NarrationEndedEvent());
					}
				}
			}
		}
	}
	
	protected override void OnEnable()
	{
        base.OnEnable();
        
		Events.instance.AddListener<PageStartEvent>(new Events.EventDelegate<PageStartEvent> (OnPageStart));
        Events.instance.AddListener<LanguageChangedEvent>(new Events.EventDelegate<LanguageChangedEvent>(OnLanguageChanged));
        Events.instance.AddListener<ReturnedFromMenuEvent>(new Events.EventDelegate<ReturnedFromMenuEvent>(OnReturnedFromMenu));
        Events.instance.AddListener<EnteredMenuEvent>(new Events.EventDelegate<EnteredMenuEvent>(OnMenuEntered));
	}
	
    protected override void OnDisable()
    {
        base.OnDisable();
        
		Events.instance.RemoveListener<PageStartEvent>(new Events.EventDelegate<PageStartEvent>(OnPageStart));
		Events.instance.RemoveListener<LanguageChangedEvent>(new Events.EventDelegate<LanguageChangedEvent>(OnLanguageChanged));
        Events.instance.RemoveListener<ReturnedFromMenuEvent>(new Events.EventDelegate<ReturnedFromMenuEvent>(OnReturnedFromMenu));
        Events.instance.RemoveListener<EnteredMenuEvent>(new Events.EventDelegate<EnteredMenuEvent>(OnMenuEntered));
	}
	
	void OnPageStart(PageStartEvent e)
	{
		// OnEnable registers this handler before Start runs, so a page start can arrive while
		// audioSource is still unassigned.
		if(!audioSource)
		{
			audioSource = gameObject.GetComponent<AudioSource>();
		}
		
		if(soundType == SoundType.Narration)
		{
			// Any language other than Russian falls back to the English clip.
			if(MenuManager.instance.currentLanguage == Language.Russian)
			{
				audioSource.clip = RussianClip;
			}
			
			else
			{
				audioSource.clip = EnglishClip;
			}
		}
		
		
		audioSource.Play();
		isPlaying = true;
		
		
		if(soundType == SoundType.Narration)
		{
			NarrationStartedEvent narrationStartedEvent = new NarrationStartedEvent();
			// The time reported is the full clip length because playback starts from the
			// beginning.
			narrationStartedEvent.timeLeft = audioSource.clip.length;
			Events.instance.Raise(narrationStartedEvent);
		}
	}
	
	void OnMenuEntered(EnteredMenuEvent e)
	{
		// Records the playback position so that OnReturnedFromMenu can resume from it.
		pauseTime = audioSource.time;
		
		audioSource.Stop();
		// Paused, not ended: no NarrationEndedEvent follows.
		isPlaying = false;
	}
	
	void OnReturnedFromMenu(ReturnedFromMenuEvent e)
	{
		if(soundType == SoundType.Narration)
		{
			Debug.Log("returned after menu");
		
		
			// After a language change, the saved position belongs to the other recording, so
			// playback restarts from zero.
			if(e.languageChanged)
			{
				audioSource.time = 0;
				
				audioSource.Play();
				isPlaying = true;
				
				
				
				NarrationStartedEvent narrationStartedEvent = new NarrationStartedEvent();
				narrationStartedEvent.timeLeft = audioSource.clip.length;
				Events.instance.Raise(narrationStartedEvent);
			}
			
			else
			{
				
				
				audioSource.Play();
				audioSource.time = pauseTime;
				
				isPlaying = true;
				
				NarrationStartedEvent narrationStartedEvent = new NarrationStartedEvent();
				// For example, a 40-second clip paused at 15 seconds reports 25 seconds left.
				narrationStartedEvent.timeLeft = audioSource.clip.length - pauseTime;
				Events.instance.Raise(narrationStartedEvent);
			}
		}
	}
	
	void OnLanguageChanged(LanguageChangedEvent e)
	{	
		// This only swaps the clip and does not play it; when the player returns from the menu
		// with languageChanged set, OnReturnedFromMenu starts it from zero.
		if(soundType == SoundType.Narration)
		{
			if(e.language == Language.Russian)
			{
				audioSource.clip = RussianClip;
			}
			
			else
			{
				audioSource.clip = EnglishClip;
			}
		}
	}
}
