/*
 * Drives an Animator with an "Anim" state and a ShouldPlay flag as an Element. LateUpdate watches
 * the fractional normalized time; a drop means the clip wrapped, and AnimEnded then counts down
 * repeats, keeps looping or stops. Update fades the material alpha while playing, and ResetAlpha
 * sets the starting alpha from the visibility and fade settings.
 */
using UnityEngine;

public class SpriteElement : Element {

	Animator spriteToPlay;
	Renderer cachedRenderer;
	public bool invisWhenNotPlaying;
	public bool loop;
	public bool fadeIn;
	public bool fadeOut;
	public bool ClampOnEnd;
	public bool resetClampOnReenabled;

	public float fadeInSpeed = 1f;
	bool fadingIn;
	public float fadeOutSpeed = 1f;
	bool fadingOut;
	public float fadeOutNormalizedStartingTime;

	bool inAnimState;

	int hashedAnimName;
	int repeatQueue;
	float lastNormalizedTime;
	bool skipaframe;

	public override void SetRepeatQueue (int value)
	{
		repeatQueue = value;
	}

	void Awake()
	{
		spriteToPlay = GetComponent (typeof(Animator)) as Animator;
		cachedRenderer = renderer;
	}

	// Use this for initialization
	public void Start () 
	{
		if(invisWhenNotPlaying)
		{
			Color color = cachedRenderer.material.color;
			color.a = 0f;
			cachedRenderer.material.color = color;
		}
		if(fadeIn)
		{
			fadingIn = true;
		}
		hashedAnimName = Animator.StringToHash ("Anim");
		spriteToPlay.SetBool ("ShouldPlay", false);
	}
	
	public override void Play ()
	{
		spriteToPlay.speed = 1f;
		isPlaying = true;
		spriteToPlay.SetBool ("ShouldPlay", true);
		spriteToPlay.Play (hashedAnimName, 0, 0f);
		// -2 is below any fractional time, so no wrap can be detected until a real time is
		// recorded; skipaframe delays that by one more LateUpdate.
		lastNormalizedTime = -2f;
		skipaframe = true;
		ResetAlpha ();
	}

	public void ResetPosition()
	{
		spriteToPlay.Play(hashedAnimName, 0, 0f);
	}

	void ResetAlpha()
	{
		fadingOut = false;
		fadingIn = false;
		
		if(invisWhenNotPlaying)
		{
			// Sprites hidden when idle show fully only while playing without fade-in; with fade-in
			// they start at 0 and rise.
			if(isPlaying && !fadeIn)
			{
				Color color2 = cachedRenderer.material.color;
				color2.a = 1f;
				cachedRenderer.material.color = color2;
			}
			else
			{
				Color color = cachedRenderer.material.color;
				color.a = 0f;
				cachedRenderer.material.color = color;
			}
		}
		else
		{
			Color color2 = cachedRenderer.material.color;
			color2.a = 1f;
			cachedRenderer.material.color = color2;
		}
		
		if(fadeIn && isPlaying)
		{
			fadingIn = true;
		}
	}
	
	//called from anim
	public void AnimEnded()
	{
		// Each queued repeat lets the clip run once more: SetRepeatQueue(2) gives two extra cycles
		// before the third wrap stops it, unless loop is set.
		if(repeatQueue > 0)
		{
			repeatQueue--;
			ResetAlpha();
		}
		else if(loop)
		{
			ResetAlpha();
		}
		else
		{
			Stop();
		}
	}

	void FadeOut()
	{
		fadingOut = true;
		fadingIn = false;
	}

	void FadeIn()
	{
		fadingOut = false;
		fadingIn = true;
	}

	public override void Stop()
	{
		Debug.Log ("reachednormalizedTime");
		// Clamping freezes on the last pose at 0.99 with speed 0 and keeps the current alpha
		// instead of hiding it.
		if(ClampOnEnd)
		{
			spriteToPlay.Play (hashedAnimName, 0, 0.99f);
			spriteToPlay.speed =0f;
			isPlaying = false;
		}
		else
		{
			spriteToPlay.SetBool ("ShouldPlay", false);
			isPlaying = false;
			ResetAlpha();
		}

		lastNormalizedTime = -2f;
		skipaframe = true;
	}

	void OnEnable()
	{
		if(resetClampOnReenabled)
		{
			Debug.Log ("OnReenabled called");

			spriteToPlay.SetBool ("ShouldPlay", true);
			spriteToPlay.Play (hashedAnimName, 0, 0.01f);
			spriteToPlay.speed = 0f;
			isPlaying = false;
			ResetAlpha ();

			lastNormalizedTime = -2f;
			skipaframe = true;
		}
	}

	void Update()
	{
		if(isPlaying)
		{
			if(fadingOut)
			{
				Color color = cachedRenderer.material.color;
				color.a -= fadeOutSpeed * Time.deltaTime;
				cachedRenderer.material.color = color;
			}
			if(fadingIn)
			{
				Color color = cachedRenderer.material.color;
				color.a += fadeInSpeed * Time.deltaTime;
				cachedRenderer.material.color = color;
				if(color.a >= 1f)
				{
					fadingIn = false;
				}
			}
			
		}
	}

	void LateUpdate()
	{
		if(isPlaying)
		{
			float curNormalizedTime = spriteToPlay.GetCurrentAnimatorStateInfo(0).normalizedTime;
			// Dropping the whole part keeps the value in [0, 1): going from 0.97 to 0.02 counts as
			// a wrap.
			curNormalizedTime -= Mathf.Floor(curNormalizedTime);

			if(curNormalizedTime < lastNormalizedTime)
			{
				AnimEnded();
			}
			else if(fadeOut && !fadingOut && curNormalizedTime > fadeOutNormalizedStartingTime)
			{
				// With fadeOutNormalizedStartingTime 0.8, fading begins in the last fifth of each
				// cycle.
				FadeOut();
			}
			if(skipaframe)
			{
				skipaframe = false;
			}
			else
			{
				lastNormalizedTime = curNormalizedTime;
			}
		}
	}
	
}
