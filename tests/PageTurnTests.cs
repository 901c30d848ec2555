/*
 * Tests the page turn of the Book scene, on top of BookTest, which finds and clicks objects by
 * name, reaches PageManager and loads the scene. Book can first save a page under the CurrentPage
 * key of PlayerPrefs, which makes the continue menu appear, then runs 3 seconds of game time
 * before the test acts. The tests follow a forward turn through curl, load and fade, checking
 * events, timing, the camera and when turning is allowed again. They also cover backward and
 * wrapping turns and which pages are saved, the renderExtraFrame delay, and both answers of the
 * continue menu.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Tests started from the example's book scene, clicking its objects by name.</summary>
public abstract class BookTest : EngineTest
{
	/// <summary>
	/// GameObject.Find returns only active objects, so the tests read null as hidden or absent.
	/// </summary>
	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static void Click(string name) { Click(Find(name)); }
	protected static PageManager Pages { get { return PageManager.instance; } }

	protected static void Book(int savedPage = -1)
	{
		// The default -1 leaves PlayerPrefs untouched; any page 0 or above is saved before the
		// scene loads so the scene can offer to continue there.
		if (savedPage >= 0) PlayerPrefs.SetInt("CurrentPage", savedPage);
		EngineHost.LoadScene("Book");
		EngineHost.Run(3);
	}

	/// <summary>Next Page, then the curl, the load and the fade until the page may turn again.</summary>
	protected static void TurnForward()
	{
		Click("Next Page");
		// Four seconds covers the forward turn traced in NextPageCurlsLoadsFadesAndStartsThePage:
		// about 2 seconds of curl, 3 frames until the new page appears, then 1.5 seconds of fade.
		EngineHost.Run(4);
	}
}

public class PageTurnTests : BookTest
{
	[Fact]
	public void NextPageCurlsLoadsFadesAndStartsThePage()
	{
		Book();
		var turned = Capture<PageTurnedEvent>();
		var faded = Capture<UploadingPageFadedEvent>();
		var started = Capture<PageStartEvent>();
		var curl = UnityEngine.Object.FindObjectOfType<RotatePage>();
		var harmony = Find("Harmony Camera").GetComponent<HarmonyCamera>();
		Quaternion flat = curl.transform.rotation;
		Vector3 at = EngineHost.ScreenPoint(Find("Next Page").transform.position);
		// The drag begins on the Next Page button but is released 200 pixels above it, off the
		// button, so the page index must stay 0.
		EngineHost.Drag(at, at + new Vector3(0, 200, 0));
		Assert.Equal(0, Pages.pageIndex);         // let go off the button: no turn

		Click("Next Page");
		// t0 is taken on the clicking frame so the wait for PageTurnedEvent below can be timed;
		// the curl is expected to last about 2 seconds, within 1.9 to 2.1.
		float t0 = Time.time;
		Assert.True(curl.IsRotating());
		Assert.True(curl.GetComponent<MeshMorpher>().enabled);
		Assert.Equal(1, Pages.pageIndex);
		EngineHost.Step(10);
		Assert.NotEqual(flat, curl.transform.rotation);
		// During the curl the Uploading Page picture is shown and the old page's clone is already
		// gone.
		Assert.True(Find("Uploading Page") && !Find("Page0(Clone)"));
		Click("Next Page");                       // ignored while the curl runs
		Assert.Equal(1, Pages.pageIndex);

		while (turned.Count == 0) EngineHost.Step();
		Assert.InRange(Time.time - t0, 1.9f, 2.1f);
		Assert.False(curl.IsRotating() || curl.GetComponent<MeshMorpher>().enabled || curl.GetComponent<Renderer>().enabled);
		Assert.Equal(flat, curl.transform.rotation);
		Assert.False(harmony.enabled);            // CameraClearer: off on the turn...
		EngineHost.Step(3);
		Assert.NotNull(Find("Page1(Clone)"));
		Assert.True(harmony.enabled);             // ...on again once the loading picture fades
		Assert.False(Pages.canTurnPage);
		Click("Next Page");                       // ignored while the page may not turn
		Assert.Equal(1, Pages.pageIndex);

		// The remaining 1.5 seconds let the loading picture fade, after which PageStartEvent is
		// raised and turning is allowed again.
		EngineHost.Run(1.5f);
		Assert.Single(faded);
		Assert.Single(started);
		Assert.True(Pages.canTurnPage);
		Assert.Null(Find("Uploading Page"));
		// Page 1 is free, so it is saved as the current page.
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentPage"));
	}

	[Fact]
	public void BackwardSkipsTheCurlAndTurnsWrapAroundSavingOnlyFreePages()
	{
		Book();
		var turned = Capture<PageTurnedEvent>();
		Click("Previous Page");
		// Previous on page 0 wraps to the last page index.
		Assert.Equal(Scenes.PageCount - 1, Pages.pageIndex);
		Assert.False(UnityEngine.Object.FindObjectOfType<RotatePage>().IsRotating());
		Assert.Single(turned);
		EngineHost.Run(3);
		Assert.NotNull(Find("Page5(Clone)"));
		Assert.False(PlayerPrefs.HasKey("CurrentPage"));   // page 5 is past the free pages

		Click("Next Page");                                 // wraps to 0, again without a curl
		Assert.Equal(0, Pages.pageIndex);
		Assert.False(UnityEngine.Object.FindObjectOfType<RotatePage>().IsRotating());
		EngineHost.Run(3);
		Assert.NotNull(Find("Page0(Clone)"));
		// The -1 default tells a missing key apart from a saved page 0.
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentPage", -1));
	}

	[Fact]
	public void RenderExtraFrameStartsTheCurlALaterFrame()
	{
		Book();
		// The flag is set after the scene has loaded, so only this turn is affected.
		Pages.renderExtraFrame = true;
		var curl = UnityEngine.Object.FindObjectOfType<RotatePage>();
		Click("Next Page");
		Assert.Equal(1, Pages.pageIndex);
		// On the clicking frame the index has already moved to 1 and page 0 is still shown; the
		// curl starts one step later.
		Assert.False(curl.IsRotating());
		Assert.NotNull(Find("Page0(Clone)"));
		EngineHost.Step();
		Assert.True(curl.IsRotating());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ContinueMenuContinuesOnTheSavedPageOrStartsOver(bool proceed)
	{
		Book(1);
		var asked = Capture<ContinueMenuEvent>();
		var started = Capture<PageStartEvent>();
		Assert.True(MenuManager.instance.continueMenu.activeSelf);
		Click(proceed ? "Continue" : "Start Over");
		EngineHost.Run(3);
		Assert.Equal(proceed, Assert.Single(asked).shouldContinue);
		Assert.False(MenuManager.instance.continueMenu.activeSelf);
		Assert.Single(started);
		int page = proceed ? 1 : 0;
		Assert.Equal(page, Pages.pageIndex);
		Assert.NotNull(Find("Page" + page + "(Clone)"));
		// With page either 0 or 1, 1 - page names the other one, which must not have been loaded.
		Assert.Null(Find("Page" + (1 - page) + "(Clone)"));
	}
}
