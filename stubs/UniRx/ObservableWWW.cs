// Stand-in for the UniRx plug-in: ObservableWWW, a WWW request as a one-value observable.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
	public static class ObservableWWW
	{
		// Emits the response text then completes, or errors with the WWW error.
		public static IObservable<string> Get(string url)
		{
			return Observable.FromCoroutine<string>((observer, cancellationToken) => Fetch(url, observer));
		}

		static IEnumerator Fetch(string url, IObserver<string> observer)
		{
			var www = new WWW(url);
			while (!www.isDone) yield return null;
			if (!string.IsNullOrEmpty(www.error)) observer.OnError(new Exception(www.error));
			else
			{
				observer.OnNext(www.text);
				observer.OnCompleted();
			}
		}
	}
}
