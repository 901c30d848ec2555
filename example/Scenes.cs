using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes the Unity project held, built from the project's own classes with blank placeholder
/// pages and art. The example registers them; the tests load them the same way.
/// </summary>
public static partial class Scenes
{
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("Book", Book);
		EngineHost.RegisterScene("WebDAVConnect", () => { MainCamera(); new GameObject("WebDAVConnect", typeof(WebDAVConnect)); });
		EngineHost.RegisterScene("WebDAVBrowse", () => { MainCamera(); new GameObject("WebDAVBrowse", typeof(WebDAVBrowse)); });
		EngineHost.RegisterScene("PageTurner", PageTurnerScene);
	}

	public static Camera MainCamera()
	{
		var go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		return go.AddComponent<Camera>();
	}

	public static GameObject Child(string name, GameObject parent, Vector3 position, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = position;
		return go;
	}

	/// <summary>A tk2d button: a 2D collider the mouse can hit, a tk2dUIItem and the given scripts.</summary>
	public static GameObject Button(string name, GameObject parent, Vector3 position, params Type[] scripts)
	{
		GameObject go = Child(name, parent, position, typeof(BoxCollider2D), typeof(tk2dUIItem));
		go.GetComponent<BoxCollider2D>().size = new Vector2(8, 8);
		foreach (Type t in scripts) go.AddComponent(t);
		return go;
	}

	public const int PageCount = 6, FreePages = 2;

	/// <summary>The book: cameras, menus, the page manager with its pages, the page curl and the loading picture.</summary>
	public static void Book()
	{
		MainCamera();
		GameObject harmony = Child("Harmony Camera", null, new Vector3(0, 0, -10), typeof(Camera), typeof(HarmonyCamera), typeof(CameraClearer));

		GameObject store = Child("Store", null, Vector3.zero, typeof(InAppPurchaseHandler));
		store.GetComponent<InAppPurchaseHandler>().totalFreePages = FreePages;
		Child("Sound", null, Vector3.zero, typeof(SoundManager));
		Child("Localization", null, Vector3.zero, typeof(LocalizationTable)).GetComponent<LocalizationTable>().csv = Resources.Load<TextAsset>("Localization");
		Child("Click Manager", null, Vector3.zero, typeof(ClickOnManager));

		GameObject menus = Child("Menus", null, new Vector3(0, 0, -5));
		GameObject mainMenu = Child("Main Menu", menus, new Vector3(0, 0, -5));
		Button("Close Menu", mainMenu, new Vector3(40, 30, -5), typeof(CloseMenuButton));
		GameObject continueMenu = Child("Continue Menu", menus, new Vector3(0, 0, -6));
		Button("Continue", continueMenu, new Vector3(-15, 0, -6), typeof(ContinueMenuButton)).GetComponent<ContinueMenuButton>().shouldContinue = true;
		Button("Start Over", continueMenu, new Vector3(15, 0, -6), typeof(ContinueMenuButton));
		continueMenu.SetActive(false);
		GameObject purchasePage = Child("Purchase Page", menus, new Vector3(0, 0, -7));
		purchasePage.SetActive(false);
		GameObject purchaseCompleted = Child("Purchase Completed Page", menus, new Vector3(0, 0, -7));
		purchaseCompleted.SetActive(false);
		var menu = menus.AddComponent<MenuManager>();
		menu.mainMenu = mainMenu;
		menu.continueMenu = continueMenu;
		menu.purchasePage = purchasePage;
		menu.purchaseCompletedPage = purchaseCompleted;
		BookMenu(menu);

		GameObject curl = Child("Rotate Page", null, new Vector3(0, 0, -1), typeof(MeshRenderer), typeof(MeshMorpher), typeof(RotatePage));
		curl.GetComponent<RotatePage>().harmonyCamera = harmony.GetComponent<Camera>();
		curl.GetComponent<Renderer>().enabled = false;

		GameObject loading = Child("Uploading Page", null, new Vector3(0, 0, -2), typeof(SpriteRenderer));
		var uploading = loading.AddComponent<UploadingPage>();
		uploading.sprRenderer = loading.GetComponent<SpriteRenderer>();
		uploading.spritePaths = new List<string> { "Loading/Loading" };
		uploading.engSpritePaths = new List<string> { "Loading/Loading" };
		uploading.useExactNumbers = false;
		loading.SetActive(false);

		GameObject buttons = Child("Main Buttons", null, new Vector3(0, 0, -3));
		Button("Next Page", buttons, new Vector3(45, -35, -3), typeof(NextPageButton));
		Button("Previous Page", buttons, new Vector3(-45, -35, -3), typeof(PreviousPageButton));
		Button("Menu", buttons, new Vector3(45, 35, -3), typeof(MenuButton));

		var pages = Child("Page Manager", null, Vector3.zero).AddComponent<PageManager>();
		for (int i = 0; i < PageCount; i++) pages.pagePaths.Add("Pages/Page" + i);
		pages.uploadingPage = uploading;
		pages.mainButtons = buttons.transform;
		BookLanguageAndSound(mainMenu);
	}
}
