// Stand-in for the UniRx plug-in: Disposable, CompositeDisposable and the AddTo extension.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public static class Disposable
	{
		public static readonly IDisposable Empty = Create(() => {});

		// The action runs on the first Dispose only.
		public static IDisposable Create(Action disposeAction)
		{
			return new AnonymousDisposable(disposeAction);
		}

		class AnonymousDisposable : IDisposable
		{
			Action action;
			public AnonymousDisposable(Action action) { this.action = action; }
			public void Dispose()
			{
				var a = action;
				action = null;
				if (a != null) a();
			}
		}
	}

	// Disposes everything it holds once; anything added after that is disposed at once.
	public class CompositeDisposable : IDisposable
	{
		List<IDisposable> items = new List<IDisposable>();
		bool disposed;

		public void Add(IDisposable item)
		{
			if (disposed) item.Dispose();
			else items.Add(item);
		}

		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			var all = items;
			items = new List<IDisposable>();
			foreach (var item in all) item.Dispose();
		}
	}

	// Set by disposing; backs the CancellationToken of FromCoroutine.
	class BooleanDisposable : IDisposable
	{
		public bool IsDisposed { get; private set; }
		public void Dispose() { IsDisposed = true; }
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}
	}
}
