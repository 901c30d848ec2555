/*
 * Wraps a WWW download in a coroutine-backed observable that emits the decoded Texture2D once and
 * completes, or reports the WWW error.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

public class DownloadImg
{
    public static IObservable<Texture2D> GetWWW(string url)
    {
        return Observable.FromCoroutine<Texture2D>((observer, cancellationToken) => GetWWWCore(url, observer, cancellationToken));
    }

    static IEnumerator GetWWWCore(string url, IObserver<Texture2D> observer, CancellationToken cancellationToken)
    {
        var www = new WWW(url);
        while (!www.isDone && !cancellationToken.IsCancellationRequested)
        {
            yield return null;
        }
        // A cancelled subscription ends without notifying the observer.
        if (cancellationToken.IsCancellationRequested) { www.Dispose(); yield break; }
        if (www.error != null)
        {
            observer.OnError(new Exception(www.error));
        }
        else
        {
            // LoadImageIntoTexture replaces the 4x4 size and contents with the downloaded image.
            Texture2D tex = new Texture2D(4, 4, TextureFormat.RGB24, false);
            www.LoadImageIntoTexture(tex);
            

            observer.OnNext(tex);
            observer.OnCompleted();
        }
        www.Dispose();
    }


}
