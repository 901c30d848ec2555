/*
 * Drives an AfterEffectAnimation as an Element. Play takes control of the animation and stops
 * whichever element held it before, and LateUpdate checks the frame counter each frame to end or
 * wrap playback. Stop chooses where the animation rests, clears control and fires onStopEvent.
 * frameFromLastUpdate holds the frame seen at the previous check, so a drop in currentFrame shows
 * that the animation wrapped.
 */
using UnityEngine;

public delegate void OnStopEventHandler();

public class AfterEffectElement : Element
{
    public AfterEffectAnimation afterAffectAnim;
    private bool passedFrameOne;
    public bool restartOnPlay = true;
    public bool playOnlySection;
    public int sectionStartFrame;
    public int sectionEndFrame;
    public bool clampOnEnd;
    public bool loop;
    public bool pauseOnStop;
    public bool restartOnEnable;
    public OnStopEventHandler onStopEvent;
    private int frameFromLastUpdate;

    private delegate void UsurpPlay(string geoName);

    private static event UsurpPlay ITakeAnim;

    // Use this for initialization
    void Awake()
    {
        if (!afterAffectAnim)
            afterAffectAnim = GetComponent<AfterEffectAnimation>();

        // The animation itself always loops, so one-shot playback comes from LateUpdate stopping
        // it when it wraps.
        afterAffectAnim.Loop = true;
        afterAffectAnim.PlayOnStart = false;
        // Every instance subscribes its name-filtered Stop to a static event shared by all
        // instances, so OnDestroy must remove it or the event keeps the destroyed component
        // referenced.
        ITakeAnim += Stop;
    }


    void Start()
    {
    }

    void OnDestroy()
    {
        ITakeAnim -= Stop;
    }

    void InvokeOnStopEvent()
    {
        if (onStopEvent != null)
            onStopEvent.Invoke();
    }

    void LateUpdate()
    {
        if (isPlaying)
        {
            if (playOnlySection)
            {
                // Outside the section, a one-shot element stops and any other is pulled back; e.g.
                // with section 10–20, frame 21 jumps to 10.
                if (afterAffectAnim.currentFrame > sectionEndFrame || afterAffectAnim.currentFrame < sectionStartFrame)
                    if (!loop && !mouseHeldDownLoop)
                        Stop();
                    else
                        afterAffectAnim.currentFrame = sectionStartFrame;
            }

            if (!loop && !mouseHeldDownLoop)
            {
                // A frame lower than last frame's value (say 59, then 0) means the looping clip
                // wrapped, so a non-looping element stops here.
                if (afterAffectAnim.currentFrame < this.frameFromLastUpdate)
                {
                    Stop();
                }
            }

            frameFromLastUpdate = afterAffectAnim.currentFrame;
        }
    }

    void Stop(string geoName)
    {
        if (geoName == afterAffectAnim.gameObject.name)
        {
            Stop();
        }
    }

    public override void Stop()
    {
        if (pauseOnStop)
        {
            afterAffectAnim.Stop();
        }
        else if (playOnlySection)
        {
            if (clampOnEnd)
                afterAffectAnim.GoToAndStop(sectionEndFrame);
            else
                afterAffectAnim.GoToAndStop(sectionStartFrame);
        }
        else
        {
            if (clampOnEnd)
                afterAffectAnim.GoToAndStop(afterAffectAnim.lastFrame);
            else
                afterAffectAnim.GoToAndStop(0);
        }
        // Resync after moving the playhead, so the next LateUpdate doesn't read the jump as a
        // wrap.
        frameFromLastUpdate = afterAffectAnim.currentFrame;
        this.isPlaying = false;
        if (afterAffectAnim.elementCurrentlyControlling == this)
        {
            afterAffectAnim.elementCurrentlyControlling = null;
        }
        InvokeOnStopEvent();
    }

    public override void Play()
    {
        afterAffectAnim.gameObject.SetActive(true);
        // Only one element drives an animation at a time; the previous owner is stopped first,
        // which also fires its onStopEvent.
        if (afterAffectAnim.elementCurrentlyControlling)
        {
            afterAffectAnim.elementCurrentlyControlling.Stop();
        }
        if (restartOnPlay)
            GoToBeginning();

        afterAffectAnim.Play();

        this.frameFromLastUpdate = this.afterAffectAnim.currentFrame;
        this.isPlaying = true;
        afterAffectAnim.elementCurrentlyControlling = this;
    }

    public bool TestIfOnOrPassedFrame(int frame)
    {
        // True when frame lies between the previous and current frame inclusive, or when the
        // playhead wrapped and frame was still ahead; e.g. previous 55, current 3, frame 58 counts
        // as passed.
        if (afterAffectAnim.currentFrame >= frame && this.frameFromLastUpdate <= frame)
            return true;
        else if (afterAffectAnim.currentFrame < this.frameFromLastUpdate && this.frameFromLastUpdate < frame)
            if (playOnlySection)
            {
                if (frame <= sectionEndFrame && frame >= sectionStartFrame)
                    return true;
                else return false;
            }
            else
                return true;
        return false;
    }

    public void OnEnable()
    {
        if (restartOnEnable)
        {
            GoToBeginning();
        }
    }

    void GoToBeginning()
    {
        if (playOnlySection)
            afterAffectAnim.currentFrame = sectionStartFrame;
        else
            afterAffectAnim.currentFrame = 0;
        afterAffectAnim.GoToCurrentFrame();
    }

    void GoToFirstFrame()
    {
    }
}
