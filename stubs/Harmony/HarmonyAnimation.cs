// Stand-in for the Toon Boom Harmony SDK's HarmonyAnimation (older API, without the `reverse` parameter): plays clip frames on game time and raises end callbacks.
using System.Collections.Generic;
using UnityEngine;

public class HarmonyAnimation : MonoBehaviour {

	public delegate void CallbackEventDelegate(GameObject sender);

	public class CallbackEvents {
		List<CallbackEventDelegate> atEnd = new List<CallbackEventDelegate>();

		public void AddCallbackAtEnd(CallbackEventDelegate callback)
		{
			atEnd.Add(callback);
		}

		internal void RaiseAtEnd(GameObject sender)
		{
			foreach (CallbackEventDelegate callback in atEnd)
				callback(sender);
		}
	}

	// Length in frames of each clip; frames are numbered from 1.
	public float[] clipFrameCounts = { 24f };

	// The frame shown now.
	public float currentFrame { get; private set; }

	bool playing;
	float frameRate, startFrame, nFrames;
	float elapsed;		// frames played in the current pass
	int timesLeft;		// passes still to play, 0 = loop forever
	CallbackEvents callbacks;

	public void ResetAnimation()
	{
		playing = false;
		callbacks = null;
		currentFrame = 1f;
	}

	public void StopAnimation()
	{
		playing = false;
	}

	public void PlayAnimation(float frameRate, int clipIdx, float startFrame, int nTimes, CallbackEvents callbacks)
	{
		PlayFrames(frameRate, clipIdx, startFrame, clipFrameCounts[clipIdx] - startFrame + 1f, nTimes, callbacks);
	}

	public void LoopAnimation(float frameRate, int clipIdx, float startFrame, CallbackEvents callbacks)
	{
		PlayFrames(frameRate, clipIdx, startFrame, clipFrameCounts[clipIdx] - startFrame + 1f, 0, callbacks);
	}

	public void LoopFrames(float frameRate, int clipIdx, float startFrame, float nFrames, CallbackEvents callbacks)
	{
		PlayFrames(frameRate, clipIdx, startFrame, nFrames, 0, callbacks);
	}

	// Plays nFrames frames from startFrame nTimes over (0 = loop); the end callbacks run once, when the last pass is over.
	public void PlayFrames(float frameRate, int clipIdx, float startFrame, float nFrames, int nTimes, CallbackEvents callbacks)
	{
		this.frameRate = frameRate;
		this.startFrame = startFrame;
		this.nFrames = Mathf.Max(nFrames, 1f);
		this.callbacks = callbacks;
		timesLeft = Mathf.Max(nTimes, 0);
		elapsed = 0f;
		currentFrame = startFrame;
		playing = true;
	}

	void Update()
	{
		if (!playing)
			return;
		elapsed += Time.deltaTime * frameRate;
		while (elapsed >= nFrames && timesLeft != 1) {
			elapsed -= nFrames;
			if (timesLeft > 1)
				timesLeft--;
		}
		if (elapsed < nFrames) {
			currentFrame = startFrame + Mathf.Floor(elapsed);
			return;
		}
		// The last pass is over: hold its last frame and raise the end callbacks, which may start a new play.
		playing = false;
		currentFrame = startFrame + Mathf.Ceil(nFrames) - 1f;
		CallbackEvents ended = callbacks;
		callbacks = null;
		if (ended != null)
			ended.RaiseAtEnd(gameObject);
	}
}
