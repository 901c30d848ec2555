/*
 * Links registered elements by name so that when one starts playing, its paired effect plays too.
 */
using UnityEngine;
using UniRx;
using System;

public class FeedEvents : MonoBehaviour {
	CompositeDisposable clean = new CompositeDisposable();

	// Use this for initialization
	void Start () {
		Sub("Eating Sequence", "fxEat");
		Sub("Exploding Sequence", "fxExplode");
	}

	void Sub(string regTo, string regWith) {
		// The link is set up when the named element registers; the returned handle is collected so
		// that disabling this component ends the link.
		RegisterElement.RegEvt(regTo, (Element elem) => {
			var fx = RegisterElement.Get(regWith);
			elem.OnStartedPlaying.Subscribe( (_) => {
				fx.Play();
			});
		}).AddTo(clean);		
	}

	void OnDisable () {
		clean.Dispose();
	}
}
