using UnityEngine;
using UniRx;

public class ExtraPageStartEventElement : Element
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    /// <summary>
    /// Each Play raises a fresh PageStartEvent through the global Events instance.
    /// </summary>
    public override void Play()
    {
        Events.instance.Raise(new PageStartEvent());
    }
}
