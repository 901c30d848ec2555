/*
 * Exercises the book's main menu in the example's Book scene: opening and closing it, switching
 * sections with tabs, dots and swipes, the MenuSwipeRedux component in a scene of its own, and the
 * page buttons that jump to a page. Each test loads the scene with Book, captures events with
 * Capture before acting, clicks objects by name and moves time on with EngineHost.Run or Step. It
 * then asserts on objects found by name and on the PageManager and MenuManager singletons.
 */
using UnityEngine;
using Xunit;

public class MenuTests : BookTest
{
	static GameObject MainMenu { get { return MenuManager.instance.mainMenu; } }
	/// <summary>
	/// Local x of the section strip; the section tests expect it to settle on the stops 0 and -60.
	/// </summary>
	static float StripX { get { return Find("Strip").transform.localPosition.x; } }

	static void Drag(float dx, bool release = true)
	{
		// Both points share height and depth and differ only by dx in world x, so the screen drag
		// is purely horizontal; with release false the pointer stays down and the test can read
		// the strip mid-drag.
		Vector3 from = EngineHost.ScreenPoint(new Vector3(0, -5, -5)), to = EngineHost.ScreenPoint(new Vector3(dx, -5, -5));
		EngineHost.Drag(from, to, 10, release);
	}

	[Fact]
	public void MenuButtonOpensOnlyWhenAPageMayTurnAndClosingTakesMenuTimeOffReading()
	{
		Book();
		var entered = Capture<EnteredMenuEvent>();
		var returned = Capture<ReturnedFromMenuEvent>();
		Click("Next Page");
		EngineHost.Run(2.2f);                 // the new page is loading: no turning, no menu
		Click("Menu");
		Assert.False(MainMenu.activeSelf);
		Assert.Empty(entered);
		EngineHost.Run(2);

		Click("Menu");
		Assert.True(MainMenu.activeSelf);
		Assert.Single(entered);
		// Reading time is noted before the menu stays open for 2 seconds; after closing it may
		// have grown by at most 0.1, so time spent in the menu is not counted as reading.
		float reading = Pages.pageReadingTime;
		EngineHost.Run(2);
		Click("Menu");
		Assert.False(MainMenu.activeSelf);
		Assert.Single(returned);
		Assert.InRange(Pages.pageReadingTime - reading, 0f, 0.1f);

		// The Close Menu button also hides the menu, but returned stays at one event, so only the
		// Menu button raises ReturnedFromMenuEvent.
		Click("Menu");
		Click("Close Menu");
		Assert.False(MainMenu.activeSelf);
		Assert.Single(returned);
	}

	[Fact]
	public void MenuSelectButtonShowsItsSectionAndHidesTheOthers()
	{
		Book();
		Click("Menu");
		// GameObject.Find only finds active objects, so a null result means the section is hidden;
		// UnityEngine.Object's bool conversion lets the results be combined with && and !.
		Assert.True(Find("Pages Section") && !Find("Store Section"));
		Click("Store Tab");
		Assert.True(Find("Store Section") && !Find("Pages Section"));
		Click("Pages Tab");
		Assert.True(Find("Pages Section") && !Find("Store Section"));
	}

	[Fact]
	public void DotsAndSwipeMoveBetweenSections()
	{
		Book();
		var toggled = Capture<MenuToggleSelectEvent>();
		Click("Menu");
		Click("Dot 1");
		EngineHost.Run(1);
		// Assert.Single returns the one captured event, so its index is checked in the same
		// statement.
		Assert.Equal(1, Assert.Single(toggled).index);
		Assert.Equal(-60f, StripX);
		Assert.True(Find("Dot 1 On") && !Find("Dot 0 On"));

		Drag(8);                               // a short flick to the right: the section before
		Assert.Equal(0, toggled[1].index);
		EngineHost.Run(1);
		Assert.Equal(0f, StripX);
		Assert.True(Find("Dot 0 On") && !Find("Dot 1 On"));

		Drag(-200, false);                     // held far to the left: stops 10 past the last stop
		// The held drag leaves a float position from screen conversion, so x is compared to 3
		// decimals: -60 plus the 10 of overshoot gives -70.
		Assert.Equal(-70f, StripX, 3);
		EngineHost.MouseUp();
		// One step after MouseUp lets the release be handled before a second of snapping runs.
		EngineHost.Step();
		EngineHost.Run(1);
		Assert.Equal(1, toggled[2].index);     // released nearest the second stop
		Assert.Equal(-60f, StripX);
	}

	[Fact]
	public void MenuSwipeReduxFollowsThePointerAfterTheFirstPress()
	{
		GameObject menu = null;
		// Only a camera and the swipe component, without the book, so no other script moves it.
		EngineHost.Scene(() => { Scenes.MainCamera(); menu = new GameObject("Swipe", typeof(MenuSwipeRedux)); });
		EngineHost.MouseMove(100, 50);
		EngineHost.Step(2);
		Assert.Equal(0f, menu.transform.localPosition.x);
		EngineHost.MouseDown(200, 50);
		EngineHost.Step();
		Assert.Equal(200f, menu.transform.localPosition.x);   // the first delta is the whole pointer position
		EngineHost.MouseUp();
		EngineHost.MouseMove(230, 80);
		EngineHost.Step(2);
		Assert.Equal(230f, menu.transform.localPosition.x);
		Object.Destroy(menu);
		EngineHost.Step();
		// The log count is taken one frame after Destroy, once the object is gone, and must not
		// grow over two more frames.
		int logged = EngineHost.Logs.Count;
		EngineHost.Step(2);
		Assert.Equal(logged, EngineHost.Logs.Count);	// no more deltas once destroyed
	}

	[Fact]
	public void GoToPageButtonGoesStraightToAFreePageAndALockedOneOpensThePurchasePage()
	{
		Book();
		var started = Capture<PageStartEvent>();
		Click("Menu");
		EngineHost.Step();                     // the buttons' Start lays the overlays
		// Only pages 2 and 3 are expected to carry the lock overlay pIconFilter(Clone); the others
		// are free or have none.
		for (int i = 0; i < Scenes.PageCount; i++)
			Assert.Equal(i == 2 || i == 3, Find("Go To Page " + i).transform.Find("pIconFilter(Clone)") != null);
		Click("Go To Page 1");
		Assert.False(MainMenu.activeSelf);
		// Jumping to a free page closes the menu without starting the curl.
		Assert.False(Object.FindObjectOfType<RotatePage>().IsRotating());
		EngineHost.Run(3);
		Assert.Equal(1, Pages.pageIndex);
		Assert.NotNull(Find("Page1(Clone)"));
		Assert.Single(started);

		Click("Menu");
		Click("Go To Page 2");
		// A locked page opens the purchase page over the still open menu and leaves the page index
		// at 1.
		Assert.True(MenuManager.instance.purchasePage.activeSelf);
		Assert.True(MainMenu.activeSelf);
		Assert.Equal(1, Pages.pageIndex);
	}
}
