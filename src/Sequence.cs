using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A timeline of elements: after Play, each event's element plays on its frames, counted at 24
/// frames per second of game time. isPlaying stays true until the last frame has had its time.
/// </summary>
public class Sequence : Element
{
	const float frameRate = 24f;

	public List<SequenceEvent> events = new List<SequenceEvent>();

	private float startTime;
	private int nextFrame;
	private int lastFrame;

	public override void Play()
	{
		startTime = Time.time;
		nextFrame = 0;
		lastFrame = 0;
		foreach (SequenceEvent e in events)
		{
			lastFrame = Mathf.Max(lastFrame, e.frameToPlayOn);
			foreach (int frame in e.otherFramesToPlayOn)
				lastFrame = Mathf.Max(lastFrame, frame);
		}
		isPlaying = true;
		// Frame 0 plays at once.
		PlayDueFrames();
	}

	public override void Stop()
	{
		isPlaying = false;
		foreach (SequenceEvent e in events)
			e.elementToPlay.Stop();
	}

	public override void ReEnable()
	{
		gameObject.SetActive(true);
		Play();
	}

	// LateUpdate, not Update: an Update here would hide Element's, which watches isPlaying.
	void LateUpdate()
	{
		if (!isPlaying)
			return;
		PlayDueFrames();
		if (isPlaying && Time.time - startTime >= (lastFrame + 1) / frameRate)
			isPlaying = false;
	}

	/// <summary>
	/// Plays every frame reached since the last call, so a long time step skips no event. The
	/// current frame is re-read each pass, as an element may restart or stop this sequence.
	/// </summary>
	void PlayDueFrames()
	{
		// The small margin keeps float rounding of the summed frame times from delaying a frame.
		while (isPlaying && nextFrame <= lastFrame && nextFrame <= (int)((Time.time - startTime) * frameRate + 0.001f))
		{
			int frame = nextFrame++;
			foreach (SequenceEvent e in events)
			{
				if (e.frameToPlayOn == frame || e.otherFramesToPlayOn.Contains(frame))
					e.elementToPlay.Play();
			}
		}
	}
}
