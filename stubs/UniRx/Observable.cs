// Stand-in for the UniRx plug-in: Observable factories and operators, run on the engine's frames
// and game time (Time.time) through MainThreadDispatcher, not on threads.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	// UniRx's own token (not System.Threading's): set when the FromCoroutine subscription is disposed.
	public struct CancellationToken
	{
		readonly BooleanDisposable source;

		internal CancellationToken(BooleanDisposable source)
		{
			this.source = source;
		}

		public bool IsCancellationRequested { get { return source != null && source.IsDisposed; } }
	}

	public static class Observable
	{
		// Cold: each Subscribe starts the coroutine on the dispatcher; disposing cancels the token and
		// stops the coroutine at its next step.
		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
		{
			return Create<T>(observer => {
				var cancel = new BooleanDisposable();
				MainThreadDispatcher.StartRoutine(RunUntilCancelled(coroutine(observer, new CancellationToken(cancel)), cancel));
				return cancel;
			});
		}

		static IEnumerator RunUntilCancelled(IEnumerator routine, BooleanDisposable cancel)
		{
			while (!cancel.IsDisposed && routine.MoveNext())
				yield return routine.Current;
		}

		// Ticks 0, 1, 2... every period of game time, at most once a frame.
		public static IObservable<long> Interval(TimeSpan period)
		{
			return Create<long>(observer => {
				float seconds = (float)period.TotalSeconds;
				float next = Time.time + seconds;
				long count = 0;
				return MainThreadDispatcher.EveryFrame(() => {
					if (Time.time < next) return;
					next += seconds;
					observer.OnNext(count++);
				});
			});
		}

		// Ticks 0 once, dueTime of game time later, then completes.
		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return Create<long>(observer => {
				float due = Time.time + (float)dueTime.TotalSeconds;
				IDisposable frame = null;
				frame = MainThreadDispatcher.EveryFrame(() => {
					if (Time.time < due) return;
					frame.Dispose();
					observer.OnNext(0);
					observer.OnCompleted();
				});
				return frame;
			});
		}

		// Ticks 0, 1, 2... once a frame.
		public static IObservable<long> EveryUpdate()
		{
			return Create<long>(observer => {
				long count = 0;
				return MainThreadDispatcher.EveryFrame(() => observer.OnNext(count++));
			});
		}

		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
		{
			return Create<TR>(observer => source.Subscribe(new AnonymousObserver<T>(
				x => observer.OnNext(selector(x)), observer.OnError, observer.OnCompleted)));
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(observer => source.Subscribe(new AnonymousObserver<T>(
				x => { if (predicate(x)) observer.OnNext(x); }, observer.OnError, observer.OnCompleted)));
		}

		public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(observer => {
				bool skipping = true;
				return source.Subscribe(new AnonymousObserver<T>(x => {
					if (skipping && predicate(x)) return;
					skipping = false;
					observer.OnNext(x);
				}, observer.OnError, observer.OnCompleted));
			});
		}

		// Values and completion arrive dueTime of game time later; errors at once.
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Create<T>(observer => {
				float due = (float)dueTime.TotalSeconds;
				var queue = new Queue<KeyValuePair<float, Action>>();
				var timer = MainThreadDispatcher.EveryFrame(() => {
					while (queue.Count > 0 && Time.time >= queue.Peek().Key)
						queue.Dequeue().Value();
				});
				var subscription = source.Subscribe(new AnonymousObserver<T>(
					x => queue.Enqueue(new KeyValuePair<float, Action>(Time.time + due, () => observer.OnNext(x))),
					observer.OnError,
					() => queue.Enqueue(new KeyValuePair<float, Action>(Time.time + due, observer.OnCompleted))));
				return Disposable.Create(() => { queue.Clear(); subscription.Dispose(); timer.Dispose(); });
			});
		}

		static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
		{
			return new AnonymousObservable<T>(subscribe);
		}

		class AnonymousObservable<T> : IObservable<T>
		{
			readonly Func<IObserver<T>, IDisposable> subscribe;
			public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
			public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
		}
	}

	class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;

		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext;
			this.onError = onError;
			this.onCompleted = onCompleted;
		}

		public void OnNext(T value) { onNext(value); }
		public void OnError(Exception error) { onError(error); }
		public void OnCompleted() { onCompleted(); }
	}

	public static class ObservableExtensions
	{
		// Without an onError handler an error is thrown, as UniRx does.
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, e => { throw e; }, () => {}));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, onError, () => {}));
		}
	}
}
