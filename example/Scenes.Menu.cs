using System.Collections.Generic;
using UnityEngine;

/// <summary>The book's main menu sections (pages to go to, the store) and the purchase pages' buttons.</summary>
public static partial class Scenes
{
	static void BookMenu(MenuManager menu)
	{
		GameObject mainMenu = menu.mainMenu;
		GameObject pagesSection = Child("Pages Section", mainMenu, new Vector3(0, 0, -5));
		GameObject storeSection = Child("Store Section", mainMenu, new Vector3(0, 0, -5));
		Button("Unlock", storeSection, new Vector3(0, 0, -5), typeof(BuyButton));
		storeSection.SetActive(false);

		// A strip of go-to-page buttons, three to a stop (MenuSwipe's stops sit every 60 units to the left), and
		// dots for the stops. tk2d buttons made after MenuSwipe click after its Update has ended the press.
		GameObject strip = Child("Strip", pagesSection, new Vector3(0, 0, -5));
		var swipe = strip.AddComponent<MenuSwipe>();
		swipe.uiCamera = Camera.main;
		swipe.xpositions = new List<float> { 0, -60 };
		for (int i = 0; i < PageCount; i++)
		{
			GameObject go = Button("Go To Page " + i, strip, new Vector3(-20 + 20 * i, 5, -5), typeof(GoToPageButton));
			go.GetComponent<GoToPageButton>().pageToGoTo = i;
			Child("Icon", go, go.transform.position);
		}
		for (int i = 0; i < 2; i++)
		{
			var dot = Button("Dot " + i, pagesSection, new Vector3(-5 + 10 * i, -15, -5), typeof(RadioPageSelectButton)).GetComponent<RadioPageSelectButton>();
			dot.GetComponent<BoxCollider2D>().size = new Vector2(4, 4);
			dot.index = i;
			dot.toggleOn = Child("Dot " + i + " On", dot.gameObject, dot.transform.position);
			dot.toggleOn.SetActive(i == 0);
		}

		var pagesTab = Button("Pages Tab", mainMenu, new Vector3(-40, 30, -5), typeof(MenuSelectButton)).GetComponent<MenuSelectButton>();
		pagesTab.pageToDisplay = pagesSection;
		pagesTab.activeOnStart = true;
		GameObject storeTab = Button("Store Tab", mainMenu, new Vector3(-28, 30, -5), typeof(MenuSelectButton), typeof(DisableButtonOnFullVersion));
		storeTab.GetComponent<MenuSelectButton>().pageToDisplay = storeSection;
		storeTab.GetComponent<DisableButtonOnFullVersion>().menuToActivateAfter = pagesTab;

		Button("Buy", menu.purchasePage, new Vector3(-20, -10, -7), typeof(BuyButton));
		Button("Restore", menu.purchasePage, new Vector3(0, -10, -7), typeof(RestoreButton));
		Button("No Thanks", menu.purchasePage, new Vector3(20, -10, -7), typeof(NoThanksButton));
		Button("Okay", menu.purchaseCompletedPage, new Vector3(0, -10, -7), typeof(OkayButton)).GetComponent<OkayButton>().MenuToClose = menu.purchaseCompletedPage;
	}
}
