/*
 * Volume slider for sound effects or narration. It starts at the SoundManager volume; when
 * scrolling stops, it plays a sample at the new level and raises SFXVolumeChangedEvent.
 */
using UnityEngine;

public class SFXSlider : MonoBehaviour {

	tk2dUIScrollbar scrollBar;
	
	int framesSinceLastScroll;
	bool scrolling;
	
	public SoundType soundType = SoundType.SFX;
	
	AudioSource demoAudioSource;
	
	bool alreadyLoaded;
    
	void Awake () {
		scrollBar = GetComponent<tk2dUIScrollbar>();
		scrollBar.Value = 1;
		scrollBar.OnScroll += OnScroll;
		
		demoAudioSource = GetComponent<AudioSource>();
	}
	
	void Start()
	{
		if(soundType == SoundType.SFX)
			scrollBar.Value = SoundManager.instance.SFXVolume;
		else
			scrollBar.Value = SoundManager.instance.NarrationVolume;
	}
	
	void Update () {
		
		if(scrolling)
		{
			framesSinceLastScroll++;
			
			// Scrolling counts as stopped once two Updates pass with no OnScroll call.
			if(framesSinceLastScroll == 2)
			{
				OnStoppedScrolling();
			}
		}
	}
	
	void OnScroll(tk2dUIScrollbar scrollBar)
	{
		scrolling = true;
		framesSinceLastScroll = 0;
	}
	
	void OnStoppedScrolling()
	{		
		// The first stop after loading only sets alreadyLoaded, so no sample plays and no event is
		// raised for it.
		if(alreadyLoaded)
		{
			scrolling = false;
			demoAudioSource.volume = scrollBar.Value;
			demoAudioSource.Play();
			
			SFXVolumeChangedEvent e = new SFXVolumeChangedEvent();
			e.newVolume = scrollBar.Value;
			e.soundType = soundType;
			Events.instance.Raise(e);
		}
		
		alreadyLoaded = true;
	}
}
