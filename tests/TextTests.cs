/*
 * Checks the colour, fade and scroll components on CatlikeCoding TextBox story text. Text gives a
 * box two-style markup, and the tests expect renderer 0 to show the body "nce" and renderer 1 the
 * first character. Styles makes a fresh style asset for each use. Colours are read from each
 * renderer's colour and its material's _OutlineColor. Scroller builds a UI camera, menu and
 * collider before the tests raise page-start, language and drag input.
 */
using CatlikeCoding.Clipping;
using CatlikeCoding.TextBox;
using UnityEngine;
using Xunit;

public class TextTests : EngineTest
{
	// Story text with a body style and a first-character style; the styles are a shared asset.
	static TextBox Text(GameObject go, TextStyleCollection styles)
	{
		// Reuses a TextBox already on the object before adding one.
		var box = go.GetComponent<TextBox>() ?? go.AddComponent<TextBox>();
		box.styleCollection = styles;
		box.text = "<First>O</>nce";
		return box;
	}

	static TextStyleCollection Styles()
	{
		var styles = ScriptableObject.CreateInstance<TextStyleCollection>();
		styles.styles = new[] { new TextStyle { name = "Body" }, new TextStyle { name = "First" } };
		return styles;
	}

	static Color Outline(TextBox box, int i) { return box.GetTextRenderer(i).renderer.material.GetColor("_OutlineColor"); }

	[Fact]
	public void SimpleColorSwitchColoursACopyOfTheStylesAndEverySetterRaisesColorSet()
	{
		TextStyleCollection asset = Styles();
		SimpleColorSwitch sw = null;
		EngineHost.Scene(() =>
		{
			sw = new GameObject("Story", typeof(SimpleColorSwitch)).GetComponent<SimpleColorSwitch>();
			Text(sw.gameObject, asset);
			sw.internalColorOverride = Color.green;
			sw.outlineColorOverride = Color.black;
		});
		var colors = sw.GetComponent<OverrideTextBoxColor>();
		int raised = 0;
		colors.colorSetEvent += () => raised++;
		EngineHost.Step();
		TextBox box = colors.textBox;
		// The switch colours a copy of the styles, so the shared asset keeps its white body.
		Assert.NotSame(asset, box.styleCollection);
		Assert.Equal(Color.white, asset.styles[0].color);
		Assert.Equal(Color.green, box.styleCollection.styles[0].color);
		Assert.Equal(Color.green, box.GetTextRenderer(0).color);
		Assert.Equal("nce", box.GetTextRenderer(0).text);
		Assert.Equal(Color.black, Outline(box, 0));
		// The colour set at start raises one event, and the two setters below raise one each,
		// making 3.
		Assert.Equal(1, raised);

		colors.SetFirstCharacterColor(Color.red, Color.blue);
		Assert.Equal(Color.red, box.GetTextRenderer(1).color);
		Assert.Equal(Color.blue, Outline(box, 1));
		Assert.Equal(Color.green, colors.GetColor());
		colors.SetColorAll(Color.white, Color.red, Color.black, Color.green);
		// The argument order is body colour, body outline, first colour, first outline.
		Assert.Equal(new[] { Color.white, Color.black }, new[] { box.GetTextRenderer(0).color, box.GetTextRenderer(1).color });
		Assert.Equal(new[] { Color.red, Color.green }, new[] { Outline(box, 0), Outline(box, 1) });
		Assert.Equal(3, raised);
	}

	[Fact]
	public void SetColorAllOnASingleStyleBoxColoursOnlyTheBody()
	{
		var asset = ScriptableObject.CreateInstance<TextStyleCollection>();
		asset.styles = new[] { new TextStyle { name = "Body" } };
		OverrideTextBoxColor colors = null;
		EngineHost.Scene(() => { colors = new GameObject("Story", typeof(OverrideTextBoxColor)).GetComponent<OverrideTextBoxColor>(); Text(colors.gameObject, asset); });
		colors.SetColorAll(Color.red, Color.blue, Color.green, Color.black);
		// A single style gives one renderer, so the first-character colours have nothing to apply
		// to.
		Assert.Equal(1, colors.textBox.TextRendererCount);
		Assert.Equal(Color.red, colors.textBox.GetTextRenderer(0).color);
		Assert.Equal(Color.blue, colors.GetOutlineColor());
	}

	[Fact]
	public void FadeTextSetsAlphaByHeightOnlyOnceColoursWereSet()
	{
		FadeTextAtBottomAndTop fade = null;
		EngineHost.Scene(() =>
		{
			fade = new GameObject("Story", typeof(FadeTextAtBottomAndTop)).GetComponent<FadeTextAtBottomAndTop>();
			Text(fade.gameObject, Styles());
			// Alpha rises from 0 to 1 over y 0–100 and falls back to 0 over y 200–300. For
			// example, y 25 gives 0.25, y 250 gives 0.5, y 150 gives 1, and heights outside 0–300
			// give 0.
			fade.bottomFadeMinY = 0; fade.bottomFadeMaxY = 100;
			fade.topFadeMinY = 200; fade.topFadeMaxY = 300;
			fade.transform.position = new Vector3(0, 25, 0);
		});
		var colors = fade.GetComponent<OverrideTextBoxColor>();
		EngineHost.Step(2);
		// Before any colour is set, the fade leaves alpha at 1.
		Assert.Equal(1f, colors.GetColor().a);

		colors.SetColor(Color.green, Color.black);
		foreach (var yAlpha in new[] { new Vector2(25, 0.25f), new Vector2(250, 0.5f), new Vector2(150, 1), new Vector2(-10, 0), new Vector2(400, 0) })
		{
			fade.transform.position = new Vector3(0, yAlpha.x, 0);
			EngineHost.Step();
			Assert.Equal(new Color(0, 1, 0, yAlpha.y), colors.GetColor());
			Assert.Equal(new Color(0, 0, 0, yAlpha.y), colors.GetOutlineColor());
		}
	}

	// A menu for the current language, a UI camera like the main one and a scroller with a collider.
	static ScrollingText Scroller(Language language)
	{
		Scenes.MainCamera();
		Scenes.MainCamera().tag = "UICamera";
		var menu = new GameObject("Menus").AddComponent<MenuManager>();
		menu.mainMenu = new GameObject("Main Menu");
		menu.defaultLanguage = language;
		var go = new GameObject("Scroller", typeof(BoxCollider2D));
		go.GetComponent<BoxCollider2D>().size = new Vector2(4, 4);
		var scroller = go.AddComponent<ScrollingText>();
		scroller.miny_English = -1; scroller.maxy_English = 2;
		return scroller;
	}

	static Vector3 Press(GameObject go)
	{
		Vector3 p = EngineHost.ScreenPoint(go.transform.position);
		EngineHost.MouseDown(p.x, p.y);
		EngineHost.Step();
		return p;
	}

	/// <summary>
	/// Screen pixels per world unit, used to move the pointer by whole units.
	/// </summary>
	const float PixelsPerUnit = 768 / 10f;

	[Fact]
	public void ScrollerMovesUpFromPageStartSnapsBackOnLanguageChangeAndFollowsDragsWithinLimits()
	{
		ScrollingText scroller = null;
		EngineHost.Scene(() => scroller = Scroller(Language.English));
		Transform t = scroller.transform;
		EngineHost.Run(0.5f);
		Assert.Equal(0f, t.position.y);
		Events.instance.Raise(new PageStartEvent());
		EngineHost.Run(0.5f);
		// After a page start the text moves up, reaching 1.75 in 0.5 s, and stops at the upper
		// limit 2.
		Assert.Equal(1.75f, t.position.y, 3);
		EngineHost.Run(1);
		Assert.Equal(2f, t.position.y);
		Events.instance.Raise(new LanguageChangedEventF { language = "Russian" });
		Assert.Equal(-1f, t.position.y);

		Vector3 p = Press(scroller.gameObject);
		Assert.Equal(-1f, t.position.y);
		// Dragging up one unit moves the text from -1 to 0. Dragging down three units is clamped
		// to the lower limit -1.
		EngineHost.MouseMove(p.x, p.y + PixelsPerUnit);
		EngineHost.Step();
		Assert.Equal(0f, t.position.y, 3);
		EngineHost.MouseMove(p.x, p.y - 3 * PixelsPerUnit);
		EngineHost.Step();
		Assert.Equal(-1f, t.position.y);
		EngineHost.MouseUp();
		EngineHost.Run(1);
		// After release the text does not move again by itself.
		Assert.Equal(-1f, t.position.y);
		Press(scroller.gameObject);
		Assert.Equal(-1f, t.position.y);
	}

	[Fact]
	public void ClipBoxScrollerFitsItsTextAndShiftsTheOffsetWithinTheLanguagesLimits()
	{
		ScrollingText scroller = null;
		TextBox box = null;
		EngineHost.Scene(() =>
		{
			scroller = Scroller(Language.Russian);
			scroller.miny_Russian = 0.1f; scroller.maxy_Russian = 0.3f;
			scroller.affectClipBoxOffsetFactor = true;
			scroller.clipBox = new GameObject("Clip", typeof(ClipBox)).GetComponent<ClipBox>();
			scroller.clipBox.contentSize = new Vector2(40, 10);
			box = Text(new GameObject("Story"), Styles());
			box.GetTextRenderer(0).renderer.material.SetFloat("_ClipSmoothing", 2);
			scroller.textBoxesToReRender.Add(box);
		});
		ClipBox clip = scroller.clipBox;
		EngineHost.Step();
		Assert.Equal(36f, box.width);
		// The scroller drives the clip box's offset factor, and its y starts at the Russian lower
		// limit 0.1.
		Assert.Equal(new Vector2(0.2f, 0.1f), clip.ViewportOffsetFactor);
		Assert.Equal(1, box.RenderCount);

		Events.instance.Raise(new PageStartEvent());
		EngineHost.Step();
		// The first frame after a page start adds 3.5 / 60 / 10 ≈ 0.0058 to the offset, and each
		// changed frame re-renders the text.
		Assert.Equal(0.1f + 3.5f / 60 / 10, clip.ViewportOffsetFactor.y, 4);
		Assert.Equal(2, box.RenderCount);
		EngineHost.Run(1);
		int renders = box.RenderCount;
		EngineHost.Step(10);
		Assert.Equal(0.3f, clip.ViewportOffsetFactor.y);
		// Once the offset holds at 0.3, no more renders happen.
		Assert.Equal(renders, box.RenderCount);

		Vector3 p = Press(scroller.gameObject);
		EngineHost.MouseMove(p.x, p.y - PixelsPerUnit);
		EngineHost.Step();
		// Dragging down one unit takes the offset from 0.3 to 0.2, leaving the scroller's own
		// position at 0. The matching render comes on the following frame.
		Assert.Equal(0.2f, clip.ViewportOffsetFactor.y, 4);
		Assert.Equal(0f, scroller.transform.position.y);
		EngineHost.Step();
		Assert.Equal(renders + 1, box.RenderCount);
	}
}
