// Stand-in for the UniRx plug-in: old UniRx's TypedMonoBehaviour and ObservableMonoBehaviour.
using System;
using UnityEngine;

namespace UniRx
{
	// Declares as public virtuals the Unity messages that subclasses override and call through base.
	public abstract class TypedMonoBehaviour : MonoBehaviour
	{
		public virtual void Awake() { }
		public virtual void Start() { }
		public virtual void OnEnable() { }
		public virtual void OnDisable() { }
		public virtual void OnDestroy() { }
	}

	public class ObservableMonoBehaviour : TypedMonoBehaviour
	{
		Subject<Unit> onEnable;
		Subject<Unit> onDisable;

		public override void OnEnable()
		{
			if (onEnable != null) onEnable.OnNext(new Unit());
			base.OnEnable();
		}

		public override void OnDisable()
		{
			if (onDisable != null) onDisable.OnNext(new Unit());
			base.OnDisable();
		}

		public IObservable<Unit> OnEnableAsObservable()
		{
			return onEnable ?? (onEnable = new Subject<Unit>());
		}

		public IObservable<Unit> OnDisableAsObservable()
		{
			return onDisable ?? (onDisable = new Subject<Unit>());
		}
	}
}
