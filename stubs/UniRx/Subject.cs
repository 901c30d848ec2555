// Stand-in for the UniRx plug-in: Unit and Subject<T>, a hot observable pushed by hand.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public struct Unit
	{
	}

	// After OnCompleted/OnError it ignores further values; later subscribers get the end at once.
	public class Subject<T> : IObservable<T>, IObserver<T>
	{
		List<IObserver<T>> observers = new List<IObserver<T>>();
		bool completed;
		Exception error;

		public void OnNext(T value)
		{
			if (completed) return;
			// A snapshot, so observers may (un)subscribe while being called; removed ones are skipped.
			foreach (var o in observers.ToArray())
				if (observers.Contains(o)) o.OnNext(value);
		}

		public void OnCompleted()
		{
			if (completed) return;
			completed = true;
			var all = observers;
			observers = new List<IObserver<T>>();
			foreach (var o in all) o.OnCompleted();
		}

		public void OnError(Exception e)
		{
			if (completed) return;
			completed = true;
			error = e;
			var all = observers;
			observers = new List<IObserver<T>>();
			foreach (var o in all) o.OnError(e);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (completed)
			{
				if (error != null) observer.OnError(error);
				else observer.OnCompleted();
				return Disposable.Empty;
			}
			observers.Add(observer);
			return Disposable.Create(() => observers.Remove(observer));
		}
	}
}
