using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// Watches a value through its getter: each Check pushes the value to OnChange if it differs from
/// the one seen last (the first is read at construction), so changes that revert between two
/// checks are not seen. Dispose stops the polling started by EveryFrame.
/// </summary>
public class ObserveValue<T> : IDisposable
{
	Func<T> getter;
	T last;
	Subject<T> onChange = new Subject<T>();
	CompositeDisposable polling = new CompositeDisposable();

	public ObserveValue(Func<T> getter)
	{
		this.getter = getter;
		last = getter();
	}

	public IObservable<T> OnChange
	{
		get { return onChange; }
	}

	public void Check()
	{
		T value = getter();
		if (!EqualityComparer<T>.Default.Equals(value, last))
		{
			last = value;
			onChange.OnNext(value);
		}
	}

	/// <summary>
	/// Checks once every frame until the result or this is disposed.
	/// </summary>
	public IDisposable EveryFrame()
	{
		return Observable.EveryUpdate().Subscribe(_ => Check()).AddTo(polling);
	}

	public void Dispose()
	{
		polling.Dispose();
	}
}
