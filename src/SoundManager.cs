/*
 * Holds the SFX, narration and music volume levels. Awake restores any saved values from
 * PlayerPrefs. Each SFXVolumeChangedEvent updates and saves the category its soundType names.
 */
using UnityEngine;

public enum SoundType
{
	SFX,
	Narration,
	Music
}

public class SoundManager : MonoBehaviour {
	public static SoundManager instance;

	public float SFXVolume = 1f;
	public float NarrationVolume = 1f;
	public float MusicVolume = 1f;

	void Awake () {
		// The first instance to wake up keeps the static reference.
		if (instance == null)
			instance = this;

		// The flag tells a volume that was never saved apart from one saved as 0.
		// PlayerPrefs.GetFloat returns 0 for a missing key, which would otherwise silence the
		// default of 1.
		if (PlayerPrefs.GetInt("sfxChanged") == 1)
			SFXVolume = PlayerPrefs.GetFloat("sfxVolume");
		if (PlayerPrefs.GetInt("narrationChanged") == 1)
			NarrationVolume = PlayerPrefs.GetFloat("narrationVolume");
		if (PlayerPrefs.GetInt("musicChanged") == 1)
			MusicVolume = PlayerPrefs.GetFloat("musicVolume");
	}

	void OnEnable()
	{
		Events.instance.AddListener<SFXVolumeChangedEvent>(OnSFXVolumeChanged);
	}

	void OnDisable()
	{
		Events.instance.RemoveListener<SFXVolumeChangedEvent>(OnSFXVolumeChanged);
	}

	void OnSFXVolumeChanged(SFXVolumeChangedEvent e)
	{
		// Despite the handler's name, all three categories pass through here; a type matching none
		// of the branches is ignored.
		if (e.soundType == SoundType.SFX)
		{
			SFXVolume = e.newVolume;
			PlayerPrefs.SetFloat("sfxVolume", SFXVolume);
			PlayerPrefs.SetInt("sfxChanged", 1);
			Debug.Log("new sfxvolume"+ e.newVolume);
		}
		else if (e.soundType == SoundType.Narration)
		{
			NarrationVolume = e.newVolume;
			PlayerPrefs.SetFloat("narrationVolume", NarrationVolume);
			PlayerPrefs.SetInt("narrationChanged", 1);
			Debug.Log("new narrationvolume"+ e.newVolume);
		}
		else if (e.soundType == SoundType.Music)
		{
			MusicVolume = e.newVolume;
			PlayerPrefs.SetFloat("musicVolume", MusicVolume);
			PlayerPrefs.SetInt("musicChanged", 1);
			Debug.Log("new musicvolume"+ e.newVolume);
		}
	}
}
