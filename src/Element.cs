/*
 * Base class for playable pieces: subclasses override Play and Stop and set isPlaying, and this
 * class turns changes of that flag into observables. Init lazily builds an ObserveValue over
 * isPlaying, and the per-frame Check in Update drives the notifications.
 */
using System;
using UnityEngine;
using UniRx;

public class Element : MonoBehaviour
{
    public string description;
    public bool isPlaying;
    ObserveValue<bool> watchIsPlaying;
    public bool mouseHeldDownLoop;

    public IObservable<bool> OnIsPlaying
    {
        get
        {
            // Init runs here too, because subscribers may ask for the stream before the first
            // Update has built it.
            Init();
            print("Start Element " + this.gameObject.name);
            return watchIsPlaying.OnChange;
        }
    }

    public IObservable<bool> OnStartedPlaying
    {
        get
        {
            Init();
            return OnIsPlaying.Where(x => x == true);
        }
    }

    public IObservable<bool> OnStoppedPlaying
    {
        get
        {
            Init();
            return OnIsPlaying.Where(x => x == false);
        }
    }

    public virtual bool isCloned()
    {
        return false;
    }

    public virtual void Play()
    {
    }

    public virtual void Stop()
    {
    }

    public virtual void SetRepeatQueue(int value)
    {
    }

    public virtual void ReEnable()
    {
        this.gameObject.SetActive(true);
    }

    void Start()
    {
    }

    protected void Update()
    {
        Init();
        watchIsPlaying.Check();
    }

    void Awake()
    {
    }

    void Init()
    {
        if (watchIsPlaying == null)
        {
            watchIsPlaying = new ObserveValue<bool>(() => isPlaying);
        }
    }

    IDisposable DoOn(IObservable<bool> when, Action task)
    {
        return when.Subscribe(_ => task());
    }

    /// <summary>
    /// Plays other each time this element reports that it stopped; disposing the result breaks the
    /// chain.
    /// </summary>
    public IDisposable ChainTo(Element other)
    {
        return DoOn(OnStoppedPlaying, () => other.Play());
    }
}
