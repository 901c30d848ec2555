/*
 * Plays each request on a fresh copy of this object: the clone subscribes to its own stop
 * notification to destroy itself, then starts the base playback.
 */
using System;
using UnityEngine;
using UniRx;

public class BatchedSoundElement : SoundElement
{
    public override bool isCloned()
    {
        return true;
    }

    public override void Play()
    {
        GameObject clone = Instantiate(this.gameObject) as GameObject;
        BatchedSoundElement cloneSoundElement = clone.GetComponent<BatchedSoundElement>();
        cloneSoundElement.BatchPlay();
    }

    public void BatchPlay()
    {
        this.OnStoppedPlaying.Subscribe(x => DestroyImmediate(gameObject));

        base.Play();
    }
}
