/*
 * Loads the Book scene and runs 3 s of game time to check start-up. With no saved page, the book
 * turns once to page 0, raises PageStartEvent once and keeps the continue menu hidden. With
 * CurrentPage saved as 1, it instantiates Page1 and shows the continue menu without raising
 * PageStartEvent.
 */
using UnityEngine;
using Xunit;

public class BookStartTests : EngineTest
{
	[Fact]
	public void FreshStartReachesPageStartOnPageZero()
	{
		var started = Capture<PageStartEvent>();
		var turned = Capture<PageTurnedEvent>();
		EngineHost.LoadScene("Book");
		EngineHost.Run(3);
		Assert.Single(turned);
		Assert.Single(started);
		Assert.Equal(0, PageManager.instance.pageIndex);
		Assert.NotNull(GameObject.Find("Page0(Clone)"));
		Assert.False(MenuManager.instance.continueMenu.activeSelf);
	}

	[Fact]
	public void SavedPageOpensTheContinueMenu()
	{
		// Set before LoadScene so that start-up finds the saved page.
		PlayerPrefs.SetInt("CurrentPage", 1);
		var started = Capture<PageStartEvent>();
		EngineHost.LoadScene("Book");
		EngineHost.Run(3);
		Assert.True(MenuManager.instance.continueMenu.activeSelf);
		Assert.Empty(started);
		Assert.NotNull(GameObject.Find("Page1(Clone)"));
	}
}
