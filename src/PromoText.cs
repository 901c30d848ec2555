/*
 * Shows the current promo's title and description in child text boxes and passes the promo to
 * OpenAppStore. It refreshes whenever PromoPageLoader publishes a promo.
 */
using UnityEngine;
using System;
using UniRx;
public class PromoText : MonoBehaviour 
{
	TextboxLink title;
	TextboxLink desc;
	OpenAppStore store;
	public PromoPageLoader myParent;
	// Use this for initialization
	void Start () 
	{
		this.title = this.transform.FindChild("Title").GetComponent<TextboxLink>();
		this.desc = this.transform.FindChild("Description").GetComponent<TextboxLink>();
		this.store = gameObject.GetComponent<OpenAppStore>();
		myParent.currentActive.Subscribe (x => UpText (x));
		myParent.firstDone.Subscribe (x => UpText (x));
		// Catches up if the loader published before this subscribed, because its subjects don't
		// replay.
		if (myParent.currentData != null) {
						UpText(myParent.currentData);
		}
	}

	void UpText(PromoData promo)
	{
		Debug.Log ("UpTextCalled");
		this.title.SetText (promo.title);
		this.desc.SetText (promo.desc);
		this.store.SetData (promo);
	}
}
