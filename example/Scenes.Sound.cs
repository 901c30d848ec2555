using System;
using UnityEngine;
using CatlikeCoding.TextBox;

public static partial class Scenes
{
	/// <summary>
	/// The book's language and sound parts: the title from the localisation CSV, the narration (built
	/// after the page manager, as a page's narration wakes after it) and, in the main menu, the language
	/// buttons, the SFX and narration volume sliders and the autoplay toggle.
	/// </summary>
	static void BookLanguageAndSound(GameObject mainMenu)
	{
		GameObject title = Child("Title", null, new Vector3(0, 30, 0));
		title.AddComponent<CSVSimpleTextSwitch>().Key = "title";
		title.GetComponent<TextBox>().styleCollection = Styles("Body");

		var narration = Child("Narration", null, Vector3.zero, typeof(AudioSource)).AddComponent<PlaySoundOnPageStart>();
		narration.GetComponent<AudioSource>().playOnAwake = false;
		narration.soundType = SoundType.Narration;
		narration.EnglishClip = Resources.Load<AudioClip>("Language/English/Narration");
		narration.RussianClip = Resources.Load<AudioClip>("Language/Russian/Narration");

		foreach (Language language in new[] { Language.English, Language.Russian })
		{
			var select = Button(language.ToString(), mainMenu, new Vector3(language == Language.English ? -40 : -28, 20, -5), typeof(LanguageSelectButton)).GetComponent<LanguageSelectButton>();
			select.languageToActivate = language;
			select.languageToActivateF = language.ToString();
		}
		Slider("SFXVolume", mainMenu, new Vector3(-25, 0, -5), SoundType.SFX);
		Slider("NarrationVolume", mainMenu, new Vector3(-25, -10, -5), SoundType.Narration);

		var autoPlay = Button("Autoplay", mainMenu, new Vector3(-40, -25, -5), typeof(AutoPlayToggle)).GetComponent<AutoPlayToggle>();
		autoPlay.toggleOn = Child("Autoplay On", autoPlay.gameObject, autoPlay.transform.position);
		autoPlay.toggleOff = Child("Autoplay Off", autoPlay.gameObject, autoPlay.transform.position);
	}

	/// <summary>A style collection with one style per name (style 0 is the body text).</summary>
	public static TextStyleCollection Styles(params string[] names)
	{
		var styles = ScriptableObject.CreateInstance<TextStyleCollection>();
		styles.styles = Array.ConvertAll(names, n => new TextStyle { name = n });
		return styles;
	}

	/// <summary>A volume slider 30 units wide: a tk2dUIScrollbar on a collider, with the demo sound it plays.</summary>
	static void Slider(string name, GameObject parent, Vector3 position, SoundType type)
	{
		GameObject go = Child(name, parent, position, typeof(BoxCollider2D), typeof(tk2dUIScrollbar), typeof(AudioSource), typeof(SFXSlider));
		go.GetComponent<BoxCollider2D>().size = new Vector2(30, 4);
		go.GetComponent<tk2dUIScrollbar>().length = 30;
		go.GetComponent<AudioSource>().playOnAwake = false;
		go.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/Click");
		go.GetComponent<SFXSlider>().soundType = type;
	}
}
