/*
 * Tests in-app purchase in the Book scene, with Reign.InAppAPI.TestAnswerPaid deciding whether buy
 * and restore answer paid. Dispose resets that static flag so a paid answer cannot carry into
 * later tests. The tests check that buying restores first, that restore and buy unlock only on a
 * paid answer, and that the full version is saved for later starts. They also cover how locked
 * pages show the purchase page and No Thanks leaves it, and how a locked page blocks each
 * interactive component. The last test checks that Escape quits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PurchaseTests : BookTest
{
	/// <summary>
	/// The exact log line counted for each interaction blocked on a locked page.
	/// </summary>
	const string Blocked = "Blocking interaction - need full version.";
	static InAppPurchaseHandler Store { get { return InAppPurchaseHandler.instance; } }
	static MenuManager Menus { get { return MenuManager.instance; } }

	public override void Dispose()
	{
		Reign.InAppAPI.TestAnswerPaid = false;
		base.Dispose();
	}

	[Fact]
	public void BuyRestoresFirstThenBuysAndOnlyAPaidAnswerUnlocksTheBook()
	{
		Book();
		var purchased = Capture<FullVersionPurchasedEvent>();
		Click("Menu");
		Click("Store Tab");
		Click("Unlock");
		// Logs are filtered to those about restoring or buying; the expected order shows a restore
		// attempt precedes the buy.
		Assert.Equal(new[] { "Attempting to restore before buying", "restore was failure", "buy was failure" },
			EngineHost.Logs.Where(l => l.Contains("restor") || l.Contains("buy")));
		Assert.False(Store.HaveFullVersion);
		Assert.Empty(purchased);

		Reign.InAppAPI.TestAnswerPaid = true;
		Click("Unlock");
		Assert.Contains("buy was successful", EngineHost.Logs);
		Assert.True(Store.HaveFullVersion);
		// The saved flag is what the later Book() call reads to start with the full version.
		Assert.Equal(1, PlayerPrefs.GetInt("HaveFullVersion"));
		Assert.Single(purchased);
		Assert.True(Menus.purchaseCompletedPage.activeSelf);
		// DisableButtonOnFullVersion hides the store tab and opens the pages; the locked pages' overlays went
		Assert.True(Find("Pages Section") && !Find("Store Tab") && !Find("Store Section") && !Find("pIconFilter(Clone)"));

		Reign.InAppAPI.TestAnswerPaid = false;
		Book();                                        // a later start reads the saved full version
		Assert.True(Store.HaveFullVersion);
		Click("Menu");
		EngineHost.Step();
		// Step lets the menu's buttons run their Start, after which neither the store tab nor any
		// lock overlay may be active.
		Assert.False(Find("Store Tab") || Find("pIconFilter(Clone)"));
		var selects = Capture<MenuSelectEvent>();
		Events.instance.Raise(new FullVersionPurchasedEvent());
		Assert.Empty(selects);                         // the hidden store tab no longer listens
	}

	[Fact]
	public void RestoreFailsWithTheStoreAndUnlocksOnAPaidAnswer()
	{
		Book();
		TurnForward();
		TurnForward();                                  // page 2 is locked: the purchase page shows
		var started = Capture<PageStartEvent>();
		// With a failing answer the purchase page stays open.
		Click("Restore");
		Assert.Contains("restore was failure", EngineHost.Logs);
		Assert.False(Store.HaveFullVersion);
		Assert.True(Menus.purchasePage.activeSelf);

		Reign.InAppAPI.TestAnswerPaid = true;
		Click("Restore");
		Assert.Contains("restore was success", EngineHost.Logs);
		Assert.True(Store.HaveFullVersion);
		Assert.False(Menus.purchasePage.activeSelf);
		Assert.True(Menus.purchaseCompletedPage.activeSelf);
		Click("Okay");                                  // outside the menu the page starts
		Assert.False(Menus.purchaseCompletedPage.activeSelf);
		Assert.Single(started);
	}

	[Fact]
	public void LockedPageShowsThePurchasePageAndNoThanksLeavesIt()
	{
		Book();
		var started = Capture<PageStartEvent>();
		TurnForward();
		TurnForward();
		Assert.Equal(2, Pages.pageIndex);
		Assert.True(Menus.purchasePage.activeSelf);
		Assert.Single(started);                         // page 1 only
		// Page 1 is the last free page reached, so it stays saved although page 2 is now shown.
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentPage"));

		Click("No Thanks");                             // outside the menu: back to page 0
		Assert.False(Menus.purchasePage.activeSelf);
		EngineHost.Run(3);
		Assert.True(Pages.pageIndex == 0 && Find("Page0(Clone)") && started.Count == 2);

		Click("Menu");
		Click("Go To Page 3");
		Click("No Thanks");                             // inside the menu: stays
		Assert.False(Menus.purchasePage.activeSelf);
		Assert.True(Menus.mainMenu.activeSelf);
		Assert.True(Find("Page0(Clone)") && Find("Uploading Page") == null);
	}

	/// <summary>
	/// An Element that only counts Play and Stop calls, so the test can tell whether a component
	/// triggered it.
	/// </summary>
	class Counting : Element
	{
		public int plays, stops;
		public override void Play() { plays++; }
		public override void Stop() { stops++; }
	}

	[Fact]
	public void LockedPageBlocksEveryInteractionAndFreePagesAct()
	{
		var go = new Dictionary<string, GameObject>();
		Counting onClick = null, onStart = null, onFrame = null;
		EngineHost.Scene(() => {
			Scenes.MainCamera();
			new GameObject("Store", typeof(InAppPurchaseHandler)).GetComponent<InAppPurchaseHandler>().totalFreePages = 2;
			// Each name is both the object's name and the component type added to it by name
			// below.
			string[] names = { "DragWithMouse", "DragRigidWithMouse", "DragRigidWithMouseTight", "Selectable", "LeafFloat", "PlayStopElementsOnClick" };
			for (int i = 0; i < names.Length; i++)
			{
				go[names[i]] = Scenes.Child(names[i], null, new Vector3(-5 + 2 * i, 0, 0), typeof(BoxCollider2D), typeof(Rigidbody2D));
				go[names[i]].GetComponent<Rigidbody2D>().gravityScale = 0;
				go[names[i]].AddComponent(names[i]);
			}
			onClick = go["PlayStopElementsOnClick"].AddComponent<Counting>();
			var stopPlay = go["PlayStopElementsOnClick"].GetComponent<PlayStopElementsOnClick>();
			// The same counter is in both lists, so one click counts both a stop and a play.
			stopPlay.elementsToStop.Add(onClick);
			stopPlay.elementsToPlay.Add(onClick);
			onStart = new GameObject("On Start", typeof(Counting), typeof(PlayElementOnPageStart)).GetComponent<Counting>();
			var anim = new GameObject("On Frame", typeof(Counting), typeof(AfterEffectAnimation), typeof(PlayElementOnAEAnim));
			onFrame = anim.GetComponent<Counting>();
			anim.GetComponent<PlayElementOnAEAnim>().AEObserved = anim.GetComponent<AfterEffectAnimation>();
			go["LeafFloat"].GetComponent<Rigidbody2D>().isKinematic = true;
		});

		// Index 2 comes first, locked with 2 free pages, then free page 1; counters are not reset
		// between passes, so the free pass's checks include the locked pass's counts.
		foreach (int page in new[] { 2, 1 })
		{
			bool acts = page < 2;
			Store.pageIndex = page;
			EngineHost.Logs.Clear();
			var held = new List<bool>();
			foreach (GameObject g in go.Values)
			{
				Vector3 p = EngineHost.ScreenPoint(g.transform.position);
				EngineHost.MouseDown(p.x, p.y);
				EngineHost.Step();
				// What acting means differs per component: LeafFloat straightens, the tight rigid
				// drag turns kinematic, the click counter plays once, and the drags and Selectable
				// take the pointer.
				held.Add(g.name == "LeafFloat" ? g.transform.rotation == Quaternion.identity    // straightened
					: g.name == "DragRigidWithMouseTight" ? g.GetComponent<Rigidbody2D>().isKinematic
					: g.name == "PlayStopElementsOnClick" ? onClick.plays == 1
					: ClickOnManager.currentItem == g);     // the drags and Selectable hold the pointer
				EngineHost.MouseUp();
				EngineHost.Step();
			}
			Events.instance.Raise(new PageStartEvent());
			EngineHost.Run(0.2f);
			Assert.All(held, h => Assert.Equal(acts, h));
			Assert.Equal(acts ? 1 : 0, onStart.plays);
			Assert.Equal(acts, onFrame.plays > 0);
			// Counts add up over both passes: the locked pass gives 1 stop and no play, the free
			// pass one more stop, so 1 then 2.
			Assert.Equal(acts ? 2 : 1, onClick.stops);     // stopping is not blocked
			int blocked = EngineHost.Logs.Count(l => l == Blocked);
			// The locked pass must log the blocked line at least 9 times over the six presses, the
			// page start and the frames run; the free pass none.
			Assert.True(acts ? blocked == 0 : blocked >= 9, blocked + " blocked");
		}
	}

	[Fact]
	public void EscapeQuits()
	{
		Book();
		// Pressing Escape alone requests no quit; the request comes only on its release.
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Step();
		Assert.False(EngineHost.QuitRequested);
		EngineHost.KeyUp(KeyCode.Escape);
		EngineHost.Step();
		Assert.True(EngineHost.QuitRequested);
	}
}
