/*
 * Builds the cross-promotion scene: a camera, a CrossConnect object, a PromoPageLoader with a menu
 * point and an item template, a promo text object with title and description text boxes tied to
 * that loader, and two buttons. The loader, the text and the store button are linked by fields set
 * here, not found at run time.
 */
using CatlikeCoding.TextBox;
using UnityEngine;

/// <summary>The cross-promotion page: the promo list from the maker's server, a row of items, their text and store/web buttons.</summary>
public static partial class Scenes
{
	public static void Promo()
	{
		MainCamera();
		Child("Cross Connect", null, Vector3.zero, typeof(CrossConnect));

		GameObject loaderGo = Child("Promo Page Loader", null, Vector3.zero);
		GameObject menu = Child("Menu Point", loaderGo, new Vector3(0, 1, 0));
		// The template sits at the menu point's position and has a 3 by 3 collider; its colours
		// are white when at full strength and mid-grey when dull.
		GameObject templ = Child("Promo Item", loaderGo, new Vector3(0, 1, 0), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(tk2dUIItem), typeof(CenterItem));
		templ.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
		var item = templ.GetComponent<tk2dUIItem>();
		// The item sends "Clicked" by message to the template object itself, so only a script on
		// that object with that method name receives it.
		item.sendMessageTarget = templ;
		item.SendMessageOnClickMethodName = "Clicked";
		var center = templ.GetComponent<CenterItem>();
		center.defaultCol = Color.white;
		center.dullColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		var loader = loaderGo.AddComponent<PromoPageLoader>();
		loader.menuPnt = menu.transform;
		loader.templ = templ.transform;

		GameObject text = Child("Promo Text", null, new Vector3(0, -2, 0), typeof(OpenAppStore));
		Child("Title", text, new Vector3(0, -1.5f, 0), typeof(TextBox), typeof(TextboxLink));
		Child("Description", text, new Vector3(0, -2.5f, 0), typeof(TextBox), typeof(TextboxLink));
		// PromoText is added after the Title and Description children exist, and gets the loader
		// as myParent.
		text.AddComponent<PromoText>().myParent = loader;

		GameObject store = Button("Open Store", null, new Vector3(-4, -4, 0), typeof(OpenStoreButton));
		// The store button gets the OpenAppStore from the text object, not an object of its own.
		store.GetComponent<OpenStoreButton>().openAppStore = text.GetComponent<OpenAppStore>();
		GameObject web = Button("Web Link", null, new Vector3(4, -4, 0), typeof(WebLinkButton));
		web.GetComponent<WebLinkButton>().webAddress = "http://promo.example/";
		// One chained assignment shrinks both buttons' colliders from Button's default 8 by 8 to 2
		// by 1.
		store.GetComponent<BoxCollider2D>().size = web.GetComponent<BoxCollider2D>().size = new Vector2(2, 1);
	}
}
