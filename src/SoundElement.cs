/*
 * Plays an AudioSource as an Element. Start scales the inspector volume by SoundManager's level
 * for the sound type into normalVolume; each Update reapplies that level, lowered during
 * narration, and fades out sounds with a duration. Narration and volume events arrive through
 * Events, and a shared SoundElementMutex lets one sound cut off the previous one.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class SoundElement : Element
{
	
	public AudioSource audioSource;
	public SoundType soundType;
	public SoundElementMutex mutex;
	private float originalVolume;
	private float originalPitch;
	
	private float baseVolume
	{
		get {
			// Ducking applies only to non-narration sounds set to lower their volume while
			// narration runs: normalVolume 0.8 plays at 0.2.
			return narrationFinished || !lowerVolumeDuringNarration || soundType == SoundType.Narration ? normalVolume : duckRatio * normalVolume;
		}
	}
	
	public SoundPitchArray soundPitchArray;
	private int soundPitchArrayCurrentIndex;
	
	public float fadeDuration = 1f;
	public float duration = -1f;

	float normalVolume;
	float duckRatio = 0.25f;
	float duckVolume;
	float startedPlayingAtTime;
	bool narrationFinished;
	public bool playOnlyAfterNarrationFinished;
	public bool lowerVolumeDuringNarration;
	public bool playOnlyIfSecondsHavePassed;
	public float secondsToWait = 3f;
	float startedAtTime = 0f;
	
	void Awake()
	{
		if(!audioSource)
		{
			audioSource = GetComponent<AudioSource>();
		}
	}
	
	void Start()
	{
		originalVolume = audioSource.volume;

		if(soundType == SoundType.SFX)
		{
			audioSource.volume = originalVolume * SoundManager.instance.SFXVolume;
		}
		else if(soundType == SoundType.Narration)
		{
			audioSource.volume = originalVolume * SoundManager.instance.NarrationVolume;
		}
		else if(soundType == SoundType.Music)
		{
			audioSource.volume = originalVolume * SoundManager.instance.MusicVolume;
		}
		normalVolume = audioSource.volume;

		if(soundType == SoundType.Narration)
		{
			int pageIndex = 0;
			if(PageManager.instance){
				pageIndex = PageManager.instance.pageIndex;	
			}
			description = gameObject.name+pageIndex;
		}
		else
		{
			description = gameObject.name;
		}
		startedAtTime = Time.time;

		// With narration nearly muted, the narration-based gates are dropped so these sounds are
		// not held back.
		if(SoundManager.instance.NarrationVolume < 0.05)
		{
			playOnlyAfterNarrationFinished = false;
			lowerVolumeDuringNarration = false;
			playOnlyIfSecondsHavePassed = false;
		}
	}

	void Update()
	{
		// Mirroring the AudioSource keeps isPlaying current, including when a clip ends by itself.
		isPlaying = audioSource.isPlaying;
		base.Update();
		PlayElementOnClick playElementOnClick = GetComponent<PlayElementOnClick> ();
		if (playElementOnClick != null && playElementOnClick.loopWhenMouseHeldDown)
						audioSource.loop = mouseHeldDownLoop;

		audioSource.volume = baseVolume;
		
		// Fading starts duration seconds after Play; duration -1 disables it. With duration 2,
		// fadeDuration 1 and baseVolume 0.8, the volume is 0.4 at 2.5 seconds, and the sound stops
		// once under 0.05.
		float timeAfterDurationHasPassed = Time.time - startedPlayingAtTime - duration;
		
		if(audioSource.isPlaying && duration > 0f && timeAfterDurationHasPassed > 0f)
		{
			float fadedVolume = Mathf.Lerp(baseVolume, 0f, timeAfterDurationHasPassed / fadeDuration);
			if(fadedVolume < 0.05)
			{
				Stop ();
				audioSource.volume = baseVolume;
				
			}
			else
			{
				audioSource.volume = fadedVolume;
			}
		}
	}
	
	public override void Play ()
	{
		if(soundPitchArray != null)
		{
			// Pitches cycle through Notes in order, wrapping to the first after the last.
			if(soundPitchArrayCurrentIndex > soundPitchArray.Notes.Length-1)
			{
				soundPitchArrayCurrentIndex = 0;
			}
			audioSource.pitch = soundPitchArray.Notes[soundPitchArrayCurrentIndex];
			soundPitchArrayCurrentIndex++;
		}
		
		// The mutex owner is stopped and replaced even when the gates below then skip playback.
		if(mutex)
		{
			if(mutex.elementWithLock)
			{
				mutex.elementWithLock.Stop();
			}
			mutex.makeOwner(this);
		}

		if(playOnlyAfterNarrationFinished && !narrationFinished)
		{
			return;
		}
		
		// secondsToWait is counted from Start, not from the last play.
		if(playOnlyIfSecondsHavePassed && Time.time - startedAtTime < secondsToWait)
		{
			return;
		}
		startedPlayingAtTime = Time.time;
		audioSource.Play ();
	}
	
	public override void Stop ()
	{
		audioSource.Stop ();
		isPlaying = false;
	}

	void OnEnable()
	{
		Events.instance.AddListener<SFXVolumeChangedEvent>(OnVolumeChanged);
		Events.instance.AddListener<NarrationEndedEvent>(OnNarrationEnded);
		Events.instance.AddListener<NarrationStartedEvent>(OnNarrationStarted);
	}

	void OnDisable()
	{
		Events.instance.RemoveListener<SFXVolumeChangedEvent>(OnVolumeChanged);
		Events.instance.RemoveListener<NarrationEndedEvent>(OnNarrationEnded);
		Events.instance.RemoveListener<NarrationStartedEvent>(OnNarrationStarted);
	}

	void OnNarrationEnded (NarrationEndedEvent e)
	{
		narrationFinished = true;
	}

	void OnNarrationStarted (NarrationStartedEvent e)
	{
		narrationFinished = false;
	}

	void OnVolumeChanged(SFXVolumeChangedEvent e)
	{

		// originalVolume keeps the inspector value, so repeated changes do not compound.
		if(soundType == e.soundType)
		{
			audioSource.volume = originalVolume * e.newVolume;
			normalVolume = audioSource.volume;
		}
	}
}
