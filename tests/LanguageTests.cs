/*
 * Tests language selection and the components that follow it. These cover CSV text and its parser,
 * file-based text and sprites, object toggles, sounds and scroll limits. Basics builds the scene
 * objects those components look for, and Choose raises the two change events the way the menu
 * does. Most tests build a scene, step once so every component reads the starting language, assert
 * the English state, then switch to Russian and check that each component updates. The first test
 * instead drives the shipped Book scene through menu clicks and reloads it to check the saved
 * choice.
 */
using System.Linq;
using CatlikeCoding.Clipping;
using CatlikeCoding.TextBox;
using UnityEngine;
using Xunit;

public class LanguageTests : EngineTest
{
	/// <summary>What the language and sound scripts need in a scene: a camera, the menu, the shipped CSV and the sound levels.</summary>
	internal static void Basics()
	{
		Scenes.MainCamera();
		new GameObject("Menus").AddComponent<MenuManager>().mainMenu = new GameObject("Main Menu");
		// Loads the localization CSV from Resources, so the key lookups below use the shipped
		// table.
		new GameObject("Localization").AddComponent<LocalizationTable>().csv = Resources.Load<TextAsset>("Localization");
		new GameObject("Sound", typeof(SoundManager));
	}

	/// <summary>Raises the choice as LanguageSelectButton does: the enum, then the folder name.</summary>
	internal static void Choose(Language language)
	{
		// Both events are raised, enum first, because some components listen to the enum form and
		// others to the folder-name form.
		Events.instance.Raise(new LanguageChangedEvent { language = language });
		Events.instance.Raise(new LanguageChangedEventF { language = language.ToString() });
	}

	static string Title() { return GameObject.Find("Title").GetComponent<TextBox>().RenderedText; }

	static GameObject Pair(GameObject host, out GameObject english, out GameObject russian)
	{
		english = Scenes.Child("English", host, Vector3.zero);
		russian = Scenes.Child("Russian", host, Vector3.zero);
		return host;
	}

	[Fact]
	public void ChoiceInTheMenuIsSavedReportedOnReturnAndReadAtTheNextStart()
	{
		var changed = Capture<LanguageChangedEvent>();
		var changedF = Capture<LanguageChangedEventF>();
		var returned = Capture<ReturnedFromMenuEvent>();
		EngineHost.LoadScene("Book");
		EngineHost.Run(1);
		Assert.Equal("The Robin", Title());
		// The clicks open the menu, pick Russian, close it, open it and close it again. Only the
		// first return reports a change, giving true then false.
		Click(GameObject.Find("Menu"));
		Click(GameObject.Find("Russian"));
		Click(GameObject.Find("Menu"));
		Click(GameObject.Find("Menu"));
		Click(GameObject.Find("Menu"));
		Assert.Equal(Language.Russian, changed.Single().language);
		Assert.Equal("Russian", changedF.Single().language);
		Assert.Equal(new[] { true, false }, returned.Select(r => r.languageChanged));
		Assert.Equal("Малиновка", Title());

		// A fresh load reads both saved values back, so the title is already Russian.
		EngineHost.LoadScene("Book");
		Assert.Equal(Language.Russian, MenuManager.instance.currentLanguage);
		Assert.Equal("Russian", MenuManager.instance.currentLanguageF);
		Assert.Equal("Малиновка", Title());
		// Without a saved folder name the enum's name is used.
		PlayerPrefs.DeleteKey("languageF");
		EngineHost.LoadScene("Book");
		Assert.Equal("Russian", MenuManager.instance.currentLanguageF);
	}

	[Fact]
	public void CsvGridHasSpareCellsAndKeepsQuotedCommasQuotesAndLineBreaks()
	{
		// The blank line is skipped and doubled quotes unescape, so the quoted field becomes b,"c"
		// and the quoted line break stays inside d, e. The grid is 3 by 3 for 2 by 2 data, with
		// the spare cells left null. Indexes run [column, row].
		string[,] grid = CSVReader.SplitCsvGrid("a,\"b,\"\"c\"\"\"\r\n\r\n\"d\ne\"\n");
		Assert.Equal(new[] { 2, 2 }, new[] { grid.GetUpperBound(0), grid.GetUpperBound(1) });
		Assert.Equal("b,\"c\"", grid[1, 0]);
		Assert.Equal("d\ne", grid[0, 1]);
		Assert.Null(grid[1, 1]);

		EngineHost.Scene(() => { Basics(); new GameObject("Demo").AddComponent<ReadDemo>().csv = Resources.Load<TextAsset>("Localization"); });
		EngineHost.Step();
		Assert.Equal("Once upon a time, a robin lived in a tree.", LocalizationTable.instance.GetLocalizedText("English", "page1"));
		Assert.Equal("Малиновка", LocalizationTable.instance.GetLocalizedText("Russian", "title"));
		// ReadDemo logs the table with rows joined by | and ending in two empty cells.
		Assert.Contains("key|English|Russian||\ntitle|The Robin|Малиновка||\n", EngineHost.Logs.Single(l => l.StartsWith("key|")));
	}

	static OverrideTextBoxColor Box(string name, GameObject parent, TextFont font = null)
	{
		GameObject go = Scenes.Child(name, parent, Vector3.zero);
		var box = go.AddComponent<OverrideTextBoxColor>();
		go.GetComponent<TextBox>().styleCollection = Scenes.Styles("Body", "FirstCharacter");
		// A font given here decides the advance the outline's left contour uses for the first
		// letter.
		go.GetComponent<TextBox>().styleCollection.styles[0].font = font;
		return box;
	}

	[Fact]
	public void CsvTextSwitchesShowTheKeysTextAndFollowTheLanguage()
	{
		CSVSimpleTextSwitch simple = null;
		CSVStoryTextSwitch styled = null, boxed = null;
		EngineHost.Scene(() =>
		{
			Basics();
			simple = new GameObject("Simple").AddComponent<CSVSimpleTextSwitch>();
			simple.GetComponent<TextBox>().styleCollection = Scenes.Styles("Body");
			simple.Key = "title";
			// keepToBottom puts the text's bottom at lowerBound: 2 plus a one-unit-high line gives
			// y 3.
			simple.keepToBottom = true;
			simple.lowerBound = 2;
			styled = new GameObject("Styled").AddComponent<CSVStoryTextSwitch>();
			styled.russianTransformOverride = Scenes.Child("Russian Place", null, new Vector3(5, 6, 0)).transform;
			styled.russianTransformOverride.localScale = new Vector3(2, 2, 1);
			boxed = new GameObject("Boxed").AddComponent<CSVStoryTextSwitch>();
			boxed.stylizeFirstCharacter = false;
			// With first-character styling off, the first letter goes to its own box and the main
			// text starts after it. In Russian, offset 1 moves that letter to index 1 and drops it
			// from the main text.
			boxed.firstCharTextObj = Box("First", boxed.gameObject, new TextFont { defaultAdvance = 2, characters = "и", advances = new[] { 3f } });
			boxed.russianFirstCharOffset = 1;
			foreach (CSVStoryTextSwitch s in new[] { styled, boxed })
			{
				s.Key = "page1";
				s.mainTextObj = Box("Main", s.gameObject);
				s.mainTextOutlineObj = Box("Outline", s.gameObject);
			}
		});
		EngineHost.Step();
		Assert.Equal("The Robin", simple.GetComponent<TextBox>().RenderedText);
		Assert.Equal(3f, simple.transform.localPosition.y);	// lowerBound + the text's height
		Assert.Equal("<FirstCharacter>O</>nce upon a time, a robin lived in a tree.", styled.mainTextOutlineObj.textBox.text);
		Assert.Equal("O", styled.mainTextObj.textBox.GetTextRenderer(1).text);
		Assert.Equal("O", boxed.firstCharTextObj.textBox.RenderedText);
		Assert.Equal("nce upon a time, a robin lived in a tree.", boxed.mainTextObj.textBox.RenderedText);
		// The contour is ten times the letter's advance: 2 gives 20 here, and the Russian letter's
		// advance of 3 gives 30.
		Assert.Equal(new Vector2(20, 0), boxed.mainTextOutlineObj.textBox.leftContour[0]);

		Choose(Language.Russian);
		Assert.Equal("Малиновка", simple.GetComponent<TextBox>().RenderedText);
		Assert.Equal("<FirstCharacter>Ж</>ила-была малиновка, на дереве.", styled.mainTextObj.textBox.text);
		Assert.Equal("и", boxed.firstCharTextObj.textBox.RenderedText);	// the one letter at the offset
		Assert.Equal("Жла-была малиновка, на дереве.", boxed.mainTextObj.textBox.RenderedText);
		Assert.Equal(new Vector2(30, 0), boxed.mainTextOutlineObj.textBox.leftContour[0]);	// that letter's advance
		// Russian moves the styled text to the override's position and scale, and switching back
		// to English restores the scale of one.
		Assert.Equal(new Vector3(5, 6, 0), styled.transform.position);
		Assert.Equal(new Vector3(2, 2, 1), styled.transform.localScale);

		Choose(Language.English);
		Assert.Equal(Vector3.one, styled.transform.localScale);	// the override's scale is undone too
	}

	[Fact]
	public void FileSwitchesLoadTheLanguagesTextImageAndSpriteCollection()
	{
		EasyFontTextMesh text = null;
		SpriteRenderer image = null;
		tk2dSprite sprite = null;
		EngineHost.Scene(() =>
		{
			Basics();
			var t = new GameObject("Text").AddComponent<FTextLanguageSwitch>();
			t.filename = "Story";
			text = t.textMesh = t.gameObject.AddComponent<EasyFontTextMesh>();
			var i = new GameObject("Image").AddComponent<FImageLanguageSwitch>();
			i.spriteCollectionFilename = "Cover";
			image = i.spriteRenderer = i.gameObject.AddComponent<SpriteRenderer>();
			var s = new GameObject("Sprite").AddComponent<Ftk2dSpriteLanguageSwitch>();
			s.spriteCollectionFilename = "Buttons";
			sprite = s.spriteRenderer = s.gameObject.AddComponent<tk2dSprite>();
			// The sprite is set by name in the English collection, and the switch keeps that name
			// when it swaps in the Russian one.
			sprite.SetSprite(Resources.Load<tk2dSpriteCollectionData>("Language/English/Buttons"), "next");
		});
		EngineHost.Step();
		Assert.Equal("Once upon a time", text.Text);
		Assert.Same(Resources.Load("Language/English/Cover"), image.sprite);

		Choose(Language.Russian);
		Assert.Equal("Жили-были", text.Text);
		Assert.Same(Resources.Load("Language/Russian/Cover"), image.sprite);
		Assert.Same(Resources.Load("Language/Russian/Buttons"), sprite.Collection);
		Assert.Equal("next", sprite.CurrentSprite.name);
	}

	[Fact]
	public void ObjectSwitchesShowTheLanguagesObjectAndTheButtonItsSprite()
	{
		GameObject[] english = new GameObject[3], russian = new GameObject[3];
		LanguageSwitchButton button = null;
		EngineHost.Scene(() =>
		{
			Basics();
			var o = Pair(new GameObject("Object"), out english[0], out russian[0]).AddComponent<ObjectLanguageSwitch>();
			o.englishObject = english[0]; o.russianObject = russian[0];
			var t = Pair(new GameObject("Text"), out english[1], out russian[1]).AddComponent<TextLanguageSwitch>();
			t.englishObject = english[1]; t.russianObject = russian[1];
			var s = Pair(new GameObject("Switch"), out english[2], out russian[2]).AddComponent<LanguageSwitchObject>();
			s.englishObject = english[2]; s.russianObject = russian[2];
			button = new GameObject("Button").AddComponent<LanguageSwitchButton>();
			var flags = ScriptableObject.CreateInstance<tk2dSpriteCollectionData>();
			flags.spriteNames = new[] { "flag_en", "flag_ru" };
			// The button starts on flag_ru but shows flag_en after the first step, because it
			// follows the current language, not its initial sprite.
			button.GetComponent<tk2dSprite>().SetSprite(flags, "flag_ru");
		});
		EngineHost.Step();
		Assert.All(english, go => Assert.True(go.activeSelf));
		Assert.All(russian, go => Assert.False(go.activeSelf));
		Assert.Equal("flag_en", button.GetComponent<tk2dSprite>().CurrentSprite.name);

		Choose(Language.Russian);
		Assert.All(english, go => Assert.False(go.activeSelf));
		Assert.All(russian, go => Assert.True(go.activeSelf));
		Assert.Equal("flag_ru", button.GetComponent<tk2dSprite>().CurrentSprite.name);
	}

	[Fact]
	public void LanguageSwitchObjectWithoutAMenuShowsTheSavedLanguage()
	{
		// No Basics here, so there is no menu; the switch reads the saved value 1 itself and shows
		// Russian.
		PlayerPrefs.SetInt("language", 1);
		GameObject english = null, russian = null;
		EngineHost.Scene(() =>
		{
			var s = Pair(new GameObject("Switch"), out english, out russian).AddComponent<LanguageSwitchObject>();
			s.englishObject = english; s.russianObject = russian;
		});
		EngineHost.Step();
		Assert.True(russian.activeSelf && !english.activeSelf);
	}

	[Fact]
	public void SoundAndScrollLimitsFollowTheLanguage()
	{
		// The saved Russian choice makes the sound pick the Russian clip at start.
		PlayerPrefs.SetInt("languageChanged", 1);
		PlayerPrefs.SetInt("language", 1);
		SoundElement sound = null;
		ScrollingText scroll = null, off = null, clip = null;
		AudioClip englishClip = AudioClip.Create("en", 100, 1, 100, false), russianClip = AudioClip.Create("ru", 100, 1, 100, false);
		EngineHost.Scene(() =>
		{
			Basics();
			new GameObject("UI Camera", typeof(Camera)).tag = "UICamera";
			sound = new GameObject("Voice").AddComponent<SoundElement>();
			var localize = sound.gameObject.AddComponent<LocalizeSound>();
			localize.EnglishSound = englishClip;
			localize.RussianSound = russianClip;
			scroll = new GameObject("Scroll").AddComponent<ScrollingText>();
			off = new GameObject("Off").AddComponent<ScrollingText>();
			// scroll gets a Russian range of 1 to 2, off opts out of Russian limits, and clip
			// adjusts its clip box's offset instead of its own position.
			scroll.miny_Russian = 1;
			scroll.maxy_Russian = 2;
			off.enableRussian = false;
			clip = new GameObject("Clip").AddComponent<ScrollingText>();
			clip.clipBox = clip.gameObject.AddComponent<ClipBox>();
			clip.affectClipBoxOffsetFactor = true;
			clip.adjustTextBoxesToClipBox = false;
			clip.miny_English = 0.5f;
		});
		EngineHost.Step();
		Assert.Same(russianClip, sound.audioSource.clip);
		Assert.True(sound.audioSource.isPlaying);	// playOnAwake

		Events.instance.Raise(new PageStartEvent());
		EngineHost.Run(1);
		// After a page start and one second, scroll sits at its Russian upper limit, and off has
		// not moved.
		Assert.Equal(2f, scroll.transform.position.y);
		Assert.Equal(0f, off.transform.position.y);

		Choose(Language.English);
		Assert.Same(englishClip, sound.audioSource.clip);
		Assert.False(sound.audioSource.isPlaying);
		Assert.Equal(0f, scroll.transform.position.y);	// the English lower limit
		Assert.Equal(0.5f, clip.clipBox.ViewportOffsetFactor.y);	// a clip box resets its offset...
		Assert.Equal(0f, clip.transform.position.y);	// ...and stays in place
	}
}
