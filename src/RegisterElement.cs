/*
 * Keeps a static name-to-Element registry: each enabled object registers its Element under its
 * GameObject name and unregisters when disabled or destroyed. RegEvt lets callers ask for an
 * element by name before it exists; the request is held and run when that name registers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

public class RegisterElement : ObservableMonoBehaviour
{
	static Dictionary<string,Element> _regs = new Dictionary<string, Element>();
	static Dictionary<string,List<Action<Element>>> _heldEvt = 
		new Dictionary<string, List<Action<Element>>>();

	private Element localElement;
	private string name;
	private Action unReg;

	public override void Awake ()
	{
		if(localElement == null)
		{
			localElement = gameObject.GetComponent<Element>();
		}
		OnEnableAsObservable ().Subscribe (x => {
			Register();
		});
		OnDisableAsObservable ().Subscribe (x => {
			UnRegister();
		});
		base.Awake ();
	}


	void Register()
	{
		name = gameObject.name;
		// A taken name is kept by its current owner if this Element isCloned; otherwise the newest
		// registration wins.
		if(_regs.ContainsKey(name)){
			if(localElement.isCloned()){
				Debug.LogError("Name "+ name +" Is Taken and request is cloned. ignoring");
				return;
			} else {
				Debug.LogError("Name "+ name +" Is Taken. overwriting");
			}
		}
		_regs[name] = localElement;
		RunSub ();
		// Unregistering removes the name once, and only while it still names this element; the
		// closure clears itself so a later disable or destroy does nothing.
		unReg = () => {Element e; if(_regs.TryGetValue(name, out e) && e == localElement) _regs.Remove(name); unReg = null;};
	}

	void UnRegister()
	{
		if(unReg != null){
			unReg();
		}
	}

	void RunSub()
	{
		name = gameObject.name;
		if(_heldEvt.ContainsKey(name))
		{
			// Held callbacks run in the order they were added, each receiving this element, then
			// the list is dropped so they run only once.
			foreach(Action<Element> a in _heldEvt[name])
			{
				a(_regs[name]);
			}
			_heldEvt.Remove(name);
		}
	}

	public override void OnDestroy ()
	{
		UnRegister ();
	}

	public static Element Get(string key)
	{
		// Throws KeyNotFoundException when nothing is registered under key.
		return _regs[key];
	}

	public static IDisposable RegEvt(string key, Action<Element> evt)
	{
		if(_regs.ContainsKey(key))
		{
			evt(_regs[key]);
			return Disposable.Empty;
		} else {
			if(!_heldEvt.ContainsKey(key))
			{
				_heldEvt.Add(key,new List<Action<Element>>());
			}
			_heldEvt[key].Add(evt);
			return Disposable.Create(()=>{
				if(_heldEvt.ContainsKey(key))
				{
					_heldEvt[key].Remove(evt);
				}
			});
		}
	}
}
