using System;
using UnityEngine;
using UniRx;

public class MenuSwipeRedux : MonoBehaviour 
{
	private Transform trans;
	private Vector3 prevMouse;
	private Vector3 deltaMouse;
	private IDisposable swipe = Disposable.Empty;
	
	void Awake()
	{
		this.trans = this.transform;
	}
	
	void Start () 
	{
		// Nothing moves until the first press; after that the transform follows the mouse every
		// frame, pressed or not, until this object is destroyed.
		swipe = Observable.EveryUpdate()
			.SkipWhile(_ => !Input.GetMouseButtonDown(0))
			.Subscribe(_ =>
					{
						Vector3 oldPosition = this.trans.localPosition;
						this.CalcMouseDelta();
						this.trans.localPosition = new Vector3(oldPosition.x + this.deltaMouse.x,oldPosition.y,oldPosition.z);
					})
			;
	}
	
	void OnDestroy()
	{
		swipe.Dispose();
	}
	
	void CalcMouseDelta()
	{
		// prevMouse starts at zero, so the first delta is the whole mouse position.
		this.deltaMouse = Input.mousePosition - this.prevMouse;
		print (this.deltaMouse);
		this.prevMouse = Input.mousePosition;
	}
}
