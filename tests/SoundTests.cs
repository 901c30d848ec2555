/*
 * Checks narration, sound elements, batched clones, volume sliders and autoplay. Some tests load
 * the Book scene and others use small scenes built with Sound. Sound makes a silent-until-played
 * AudioSource at volume 0.8 with a generated clip of the given length and sets soundType on
 * whichever sound base the component has. Until and Drag advance single frames, so timings are
 * scene seconds checked with about 0.05 s tolerance.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : EngineTest
{
	static AudioSource Narration() { return GameObject.Find("Narration").GetComponent<AudioSource>(); }

	/// <summary>
	/// The clip has seconds * 100 samples at 100 Hz, so 5 gives a 5 s clip.
	/// </summary>
	static T Sound<T>(string name, SoundType type, float seconds) where T : Component
	{
		var source = new GameObject(name).AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.volume = 0.8f;
		source.clip = AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);
		T sound = source.gameObject.AddComponent<T>();
		// T is only known to be a Component, so the cast goes through object.
		if (sound is SoundElement) ((SoundElement)(object)sound).soundType = type;
		if (sound is SoundEffectBase) ((SoundEffectBase)(object)sound).soundType = type;
		return sound;
	}

	/// <summary>Steps until the condition holds (at most 20 s) and returns the seconds it took.</summary>
	static float Until(Func<bool> condition)
	{
		// Gives up after 20 s and still returns the time passed, so a condition that never holds
		// fails the caller's assertion.
		float start = Time.time;
		while (!condition() && Time.time - start < 20) EngineHost.Step();
		return Time.time - start;
	}

	/// <summary>Presses the slider's middle, moves the pointer to world x on it, lets go and waits a few frames.</summary>
	static void Drag(string slider, float x)
	{
		Transform t = GameObject.Find(slider).transform;
		// Both points are world points turned to screen points; only x changes, so the drag stays
		// on the slider's line.
		Vector3 from = EngineHost.ScreenPoint(t.position), to = EngineHost.ScreenPoint(new Vector3(x, t.position.y, 0));
		EngineHost.MouseDown(from.x, from.y);
		EngineHost.Step();
		EngineHost.MouseMove(to.x, to.y);
		EngineHost.Step();
		EngineHost.MouseUp();
		EngineHost.Step(4);
	}

	[Fact]
	public void NarrationPlaysOnPageStartPausesInTheMenuAndResumesOrRestartsInTheNewLanguage()
	{
		var started = Capture<NarrationStartedEvent>();
		var ended = Capture<NarrationEndedEvent>();
		EngineHost.LoadScene("Book");
		EngineHost.Run(1);
		Assert.Equal(3f, started.Single().timeLeft);	// Language/English/Narration.wav
		Assert.True(Narration().isPlaying);

		Click(GameObject.Find("Menu"));
		// Marks the pause as one 1/60 s frame back, taken as the moment the menu click paused the
		// narration.
		float paused = Time.time - 1f / 60;
		Assert.False(Narration().isPlaying);
		EngineHost.Run(2);
		Click(GameObject.Find("Menu"));
		// On closing the menu, the narration restarts with only what was left of the 3 s clip.
		Assert.Equal(3f - paused, started.Last().timeLeft, 0.05f);
		Assert.Empty(ended);	// a pause in the menu is no end
		Assert.Equal(started.Last().timeLeft, Until(() => ended.Count == 1), 0.05f);

		Click(GameObject.Find("Menu"));
		Click(GameObject.Find("Russian"));
		Click(GameObject.Find("Menu"));
		// Changing language restarts narration with the new clip rather than resuming.
		Assert.Equal(4f, started.Last().timeLeft);	// Language/Russian/Narration.wav, from its start
		Assert.Same(Resources.Load<AudioClip>("Language/Russian/Narration"), Narration().clip);
		Assert.Equal(4f, Until(() => ended.Count == 2), 0.05f);
	}

	[Fact]
	public void SoundElementsFollowTheirLevelNarrationTheirWaitsFadePitchesAndMutex()
	{
		// Stored levels: SFX 0.5 and music 0.25. Against the 0.8 source, effect expects 0.4 and
		// music 0.2.
		PlayerPrefs.SetInt("sfxChanged", 1);
		PlayerPrefs.SetFloat("sfxVolume", 0.5f);
		PlayerPrefs.SetInt("musicChanged", 1);
		PlayerPrefs.SetFloat("musicVolume", 0.25f);
		SoundElement sfx = null, music = null, waits = null, late = null;
		SoundEffectBase effect = null;
		EngineHost.Scene(() =>
		{
			LanguageTests.Basics();
			sfx = Sound<SoundElement>("Sfx", SoundType.SFX, 5);
			sfx.lowerVolumeDuringNarration = true;
			sfx.duration = 1;
			sfx.soundPitchArray = sfx.gameObject.AddComponent<SoundPitchArray>();
			sfx.soundPitchArray.Notes = new[] { 1f, 2f };
			sfx.mutex = sfx.gameObject.AddComponent<SoundElementMutex>();
			music = Sound<SoundElement>("Music", SoundType.Music, 5);
			music.mutex = sfx.mutex;
			waits = Sound<SoundElement>("Waits", SoundType.SFX, 5);
			waits.playOnlyAfterNarrationFinished = true;
			waits.gameObject.AddComponent<PlayElementOnPiecePlaced>();
			late = Sound<SoundElement>("Late", SoundType.SFX, 5);
			late.playOnlyIfSecondsHavePassed = true;
			effect = Sound<SoundEffectBase>("Effect", SoundType.SFX, 5);
		});
		EngineHost.Step();
		Assert.Equal(0.1f, sfx.audioSource.volume, 0.001f);	// 0.8 * 0.5, ducked to a quarter until narration ends
		Assert.Equal(0.2f, music.audioSource.volume, 0.001f);
		Assert.Equal(0.4f, effect.audioSource.volume, 0.001f);
		waits.Play();
		late.Play();
		Assert.False(waits.audioSource.isPlaying || late.audioSource.isPlaying);

		Events.instance.Raise(new NarrationEndedEvent());
		// Once narration has ended and 3.1 s have passed, both gated elements may play.
		EngineHost.Run(3.1f);
		Assert.Equal(0.4f, sfx.audioSource.volume, 0.001f);
		waits.Play();
		late.Play();
		Assert.True(waits.audioSource.isPlaying && late.audioSource.isPlaying);

		Events.instance.Raise(new SFXVolumeChangedEvent { soundType = SoundType.SFX, newVolume = 0.75f });
		EngineHost.Step();
		// The SFX change to 0.75 gives 0.8 * 0.75 = 0.6 for SFX sources, while music stays at 0.2.
		Assert.Equal(0.6f, sfx.audioSource.volume, 0.001f);
		Assert.Equal(0.6f, effect.audioSource.volume, 0.001f);
		Assert.Equal(0.2f, music.audioSource.volume, 0.001f);
		Events.instance.Raise(new PiecePlacedEvent());
		Assert.True(waits.audioSource.isPlaying);	// stopped and played again, not left silent

		music.Play();
		sfx.Play();	// stops the mutex's owner
		Assert.False(music.audioSource.isPlaying);
		Assert.Same(sfx, sfx.mutex.elementWithLock);
		EngineHost.Run(1.5f);
		Assert.Equal(0.3f, sfx.audioSource.volume, 0.02f);	// half way through the fade after its duration
		EngineHost.Run(0.6f);
		Assert.False(sfx.isPlaying);	// stopped near silence, its volume restored
		Assert.Equal(0.6f, sfx.audioSource.volume, 0.001f);
		sfx.Play();
		Assert.Equal(2f, sfx.audioSource.pitch);	// the next note each play
		sfx.Play();
		Assert.Equal(1f, sfx.audioSource.pitch);
	}

	[Fact]
	public void BatchedSoundsOverlapInClonesThatGoOnceTheyHavePlayed()
	{
		BatchedSoundElement batched = null;
		EngineHost.Scene(() => { LanguageTests.Basics(); batched = Sound<BatchedSoundElement>("Pop", SoundType.SFX, 1); });
		// Clones are counted by name.
		Func<int> clones = () => EngineHost.SceneObjects.Count(g => g.name == "Pop(Clone)");
		batched.Play();
		EngineHost.Run(0.5f);
		batched.Play();
		EngineHost.Step();
		Assert.Equal(2, clones());
		// Each 1 s clip's clone goes about 1 s after its play: the first about 0.5 s from here,
		// the second 0.5 s later.
		Assert.Equal(0.5f, Until(() => clones() == 1), 0.05f);
		Assert.Equal(0.5f, Until(() => clones() == 0), 0.05f);
		Assert.False(batched.audioSource.isPlaying);
	}

	[Fact]
	public void VolumeSlidersSetTheLevelOnLettingGoAndKeepItForTheNextStart()
	{
		var changes = Capture<SFXVolumeChangedEvent>();
		EngineHost.LoadScene("Book");
		EngineHost.Run(1);
		Click(GameObject.Find("Menu"));
		EngineHost.Step(5);
		AudioSource demo = GameObject.Find("SFXVolume").GetComponent<AudioSource>();
		Assert.Empty(changes);	// the stored level set at start plays nothing
		Assert.False(demo.isPlaying);

		Drag("SFXVolume", -32.5f);	// a quarter of the way along
		Drag("NarrationVolume", -17.5f);
		// Each slider raises one change event when released, in drag order.
		Assert.Equal(new[] { SoundType.SFX, SoundType.Narration }, changes.Select(c => c.soundType));
		Assert.Equal(new[] { 0.25f, 0.75f }, changes.Select(c => c.newVolume));
		Assert.True(demo.isPlaying);
		Assert.Equal(0.25f, demo.volume);
		Assert.Equal(0.75f, Narration().volume);

		EngineHost.LoadScene("Book");
		EngineHost.Run(1);
		// After reloading, the levels set by the sliders are still in force.
		Assert.Equal(0.25f, SoundManager.instance.SFXVolume);
		Assert.Equal(0.75f, Narration().volume);
		Click(GameObject.Find("Menu"));
		EngineHost.Step(5);
		Assert.Equal(0.25f, GameObject.Find("SFXVolume").GetComponent<tk2dUIScrollbar>().Value);
		Assert.Equal(2, changes.Count);
	}

	[Fact]
	public void AutoplayTurnsAfterFiveSecondsThenAfterNarrationOrEightSecondsOutsideTheMenu()
	{
		var toggled = Capture<AutoPlayTurnedOnEvent>();
		var pageStarts = Capture<PageStartEvent>();
		// Turning is detected by the log line.
		Func<bool> turning = () => EngineHost.Logs.Count(l => l == "starting to turn page") > 0;
		EngineHost.LoadScene("Book");
		EngineHost.Run(1);
		Click(GameObject.Find("Menu"));
		Click(GameObject.Find("Autoplay"));
		Assert.True(toggled.Single().isTurnedOn);
		Assert.True(GameObject.Find("Autoplay On").activeSelf);
		Assert.Null(GameObject.Find("Autoplay Off"));
		EngineHost.Run(6);	// the menu holds the timer
		Click(GameObject.Find("Close Menu"));
		// The timer starts only after the menu closes and then needs 5 s.
		Assert.Equal(5f, Until(turning), 0.05f);

		// Page 1 starts with narration: its 3 s and 3 more.
		Until(() => pageStarts.Count == 2);
		EngineHost.Logs.Clear();
		Assert.Equal(6f, Until(turning), 0.05f);

		// Page 2 is locked; back on page 1 without narration the page start's 8 s count.
		Until(() => GameObject.Find("Purchase Page") != null);
		GameObject.Find("Narration").SetActive(false);
		Click(GameObject.Find("Previous Page"));
		Until(() => pageStarts.Count == 3);
		EngineHost.Logs.Clear();
		Assert.Equal(8f, Until(turning), 0.05f);
	}
}
