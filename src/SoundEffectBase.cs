/*
 * Scales an AudioSource's inspector volume by the global SFX volume for SFX sounds, or by the
 * narration volume for every other type. It keeps that scaling current through
 * SFXVolumeChangedEvent, which applies only when the event's soundType matches.
 */
using UnityEngine;

public class SoundEffectBase : MonoBehaviour {

	public AudioSource audioSource;
	public SoundType soundType;
	
	float originalVolume;
	
	protected virtual void Start()
	{
		if(!audioSource)
		{
			audioSource = GetComponent<AudioSource>();
		}
		
		// Every later volume is computed from this original, so repeated changes do not compound;
		// for example, 0.8 with a new volume of 0.5 gives 0.4.
		originalVolume = audioSource.volume;
		
		if(soundType == SoundType.SFX)
		{
			audioSource.volume = originalVolume * SoundManager.instance.SFXVolume;
		}
		
		else
		{
			audioSource.volume = originalVolume * SoundManager.instance.NarrationVolume;
		}
	}
	
	protected virtual void OnEnable()
	{
        Events.instance.AddListener<SFXVolumeChangedEvent>(new Events.EventDelegate<SFXVolumeChangedEvent> (OnVolumeChanged));
	}
	
    protected virtual void OnDisable()
    {
        Events.instance.RemoveListener<SFXVolumeChangedEvent>(new Events.EventDelegate<SFXVolumeChangedEvent> (OnVolumeChanged));
    }
	
	void OnVolumeChanged(SFXVolumeChangedEvent e)
	{
		if(soundType == e.soundType)
		{
			audioSource.volume = originalVolume * e.newVolume;
		}
	}
}
