/*
 * Fades a set of sprites in or out while isPlaying, changing each alpha by fadeRate per second.
 * Playback ends when the first renderer reaches full or zero alpha.
 */
using UnityEngine;

public class FadeInSpriteElement : Element {
    public SpriteRenderer[] spriteRenderers;
    public bool getSpritesFromChildren;
    public bool fadeOut;
    public float fadeRate = 1.0f;

	// Use this for initialization
	void Start () 
	{
        if (this.getSpritesFromChildren)
        {
            spriteRenderers = transform.GetComponentsInChildren<SpriteRenderer>();
        }
        // A negative rate is clamped to zero, which leaves alpha unchanged, so the fade never ends
        // by itself.
        if (this.fadeRate < 0)
            fadeRate = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
	    if (isPlaying)
	    {
            if(spriteRenderers.Length > 0)
            {
                if (!fadeOut)
                {
                    // Only the first renderer is tested. On fade-in the loop below still applies
                    // one more step in the frame that stops it, while fade-out returns before
                    // changing alpha.
                    if (spriteRenderers[0].color.a >= 1.0f)
                        isPlaying = false;
                }
                if (fadeOut)
                {
                    if (spriteRenderers[0].color.a <= 0)
                    {
                        isPlaying = false;
                        return;
                    }
                }

                foreach (SpriteRenderer spriteRenderer in spriteRenderers)
                {
                    Color color = spriteRenderer.color;
                    float alphaValue = color.a;
                    if (fadeOut)
                        alphaValue -= this.fadeRate*Time.deltaTime;
                    else
                        alphaValue += this.fadeRate * Time.deltaTime;
                    spriteRenderer.color = new Color(color.r, color.g, color.b, alphaValue);
                }
            }
            else
            {
                this.isPlaying = false;
            }
	    }
	}
    
    public override void Stop()
    {
        this.isPlaying = false;
    }

    public override void Play()
    {
        this.isPlaying = true;
    }
}
