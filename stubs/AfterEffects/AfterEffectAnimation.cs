// Stand-in for the After Effects player plug-in's AfterEffectAnimation, with this project's local edits (lastFrame, GoToCurrentFrame, elementCurrentlyControlling): steps frames on game time.
using UnityEngine;

public class AfterEffectAnimation : MonoBehaviour {

	public int totalFrames = 30;
	public float frameRate = 30f;
	public bool PlayOnStart = true;
	public bool Loop = true;

	// Frames are numbered from 0 to lastFrame.
	public int currentFrame { get; set; }
	public int lastFrame { get { return totalFrames - 1; } }
	public bool isPlaying { get; private set; }

	// The element driving this animation now (set and cleared by AfterEffectElement).
	public AfterEffectElement elementCurrentlyControlling { get; set; }

	float frameTime;	// how long the current frame has been shown, in frames

	void Start()
	{
		if (PlayOnStart)
			Play();
	}

	// After the last frame it wraps to 0 when looping, else it stops there.
	void Update()
	{
		if (!isPlaying)
			return;
		frameTime += Time.deltaTime * frameRate;
		while (isPlaying && frameTime >= 1f) {
			frameTime -= 1f;
			if (currentFrame < lastFrame)
				currentFrame++;
			else if (Loop)
				currentFrame = 0;
			else
				isPlaying = false;
		}
	}

	// Goes on from currentFrame.
	public void Play()
	{
		isPlaying = true;
	}

	public void Stop()
	{
		isPlaying = false;
	}

	public void GoToAndStop(int index)
	{
		currentFrame = index;
		GoToCurrentFrame();
		isPlaying = false;
	}

	// Shows currentFrame again (kept inside the clip) for a full frame time.
	public void GoToCurrentFrame()
	{
		currentFrame = Mathf.Clamp(currentFrame, 0, lastFrame);
		frameTime = 0f;
	}
}
