/*
 * Highlights the promo item that was clicked. A click tweens the parent's local position using the
 * item's negated local x, then publishes the item's local position on a static subject shared by
 * every CenterItem. Each clone fades to defaultCol if that position is its own, or to dullColor
 * otherwise. Only objects given data through CurrentData react.
 */
using UnityEngine;
using System;
using UniRx;

public class CenterItem : MonoBehaviour {

	public Color dullColor = new Color(255,255,255,255);
	public Color defaultCol = new Color (255,255,255,255);
	Color startColor;
	SpriteRenderer rend;

	const float animTime = .5f;

	void Start(){
		
		rend = gameObject.GetComponent<SpriteRenderer> (); 

		rend.color = startColor;

		// A fade is skipped when the colour already equals its target, so repeated clicks do not
		// restart it.
		animSubscription = newAnim.Subscribe (x=>{
			if(!isClone){
				return;
			}
			if( x == transform.localPosition){

				if(rend.color == defaultCol){
					// do nothing
				}else{
				iTween.ValueTo(gameObject,iTween.Hash("onupdate","ColorUpdate","from",dullColor,"to",defaultCol,"time",animTime));
				}
			}else{
				if(rend.color == dullColor){
				//	do nothing
				}else{
				iTween.ValueTo(gameObject,iTween.Hash("onupdate","ColorUpdate","from",defaultCol,"to",dullColor,"time",animTime));
				}
			}
		});
	}

	void OnDestroy(){
		animSubscription.Dispose ();
	}

	PromoData data;
	static Subject<Vector3> newAnim = new Subject<Vector3>();
	/// <summary>
	/// Starts as Disposable.Empty so OnDestroy can dispose it even if Start never ran.
	/// </summary>
	IDisposable animSubscription = Disposable.Empty;

	bool isClone = false;

	PromoPageLoader pageLoader;

	public void CurrentData(PromoData _data,PromoPageLoader loader){
		isClone = true;
		startColor = dullColor;
		data = _data;
		pageLoader = loader;
		pageLoader.firstDone.Subscribe (x=> {
			startColor = defaultCol;
		});
	}

	void Clicked(tk2dUIItem clickedUIItem){
		iTween.MoveTo(transform.parent.gameObject,iTween.Hash("isLocal",true,"position",(transform.parent.localPosition.UpX(-1 * transform.localPosition.x)),"time",animTime));
		print ("Click");
		newAnim.OnNext (transform.localPosition);
		pageLoader.currentActive.OnNext (data);
	}

	void ColorUpdate(Color col){
		rend.color = col;
	}

}
