/*
 * Scrolls content vertically, either by moving this object's transform or, with
 * affectClipBoxOffsetFactor and a ClipBox, by shifting the clip box's vertical viewport offset
 * factor. Mouse drags on this object's collider move it by the pointer's world-space delta. After
 * a PageStartEvent it auto-scrolls upward at defaultScrollSpeed until a drag stops it. Both paths
 * clamp to miny..maxy, which RefreshLanguage picks per language; these are world y positions in
 * transform mode but offset factors in clip-box mode.
 */
using System.Collections.Generic;
using UnityEngine;
using CatlikeCoding.Clipping;
using CatlikeCoding.TextBox;

public class ScrollingText : MonoBehaviour {
    public float miny_English = 0f;
    public float miny_Russian = 0f;

    public bool enableEnglish = true;
    public bool enableRussian = true;

    public float maxy_English = 150f;
    public float maxy_Russian = 150f;

    /// <summary>
    /// Stays false for a language other than English or Russian, which leaves Update doing nothing.
    /// </summary>
    private bool enabledForCurrent = false;

    private Transform cachedTransform;
    private bool swiping = false;

    private Vector3 lastMousePosition;

    private Camera uiCamera;

    private float miny;
    private float maxy;

    private float startedSwipingY = 0f;

    private bool scrolling = false;

    public bool stopOnFirstSwipe = true;
    public float defaultScrollSpeed = 3.5f;

    public bool affectClipBoxOffsetFactor = false;

    public ClipBox clipBox;

    public List<TextBox> textBoxesToReRender = new List<TextBox>();

    public bool adjustTextBoxesToClipBox = true;

    private Vector2 lastClipBoxOffset;

    private void Start()
    {
        cachedTransform = transform;
        // Requires an object tagged "UICamera" with a Camera. The pointer is converted through it,
        // so deltas are in world units.
        uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();

        RefreshLanguage();

        if (clipBox)
        {
            lastClipBoxOffset = clipBox.ViewportOffsetFactor;
            if (adjustTextBoxesToClipBox)
            {
                // The smoothing width is read from the first text box's material, so
                // textBoxesToReRender must hold at least one box whose material has
                // _ClipSmoothing.
                float clipSmoothing = textBoxesToReRender[0].GetTextRenderer(0).renderer.material.GetFloat("_ClipSmoothing");
                foreach (TextBox textBox in textBoxesToReRender)
                {
                    // Example: content extends.x of 100 and smoothing of 5 give a width of 190,
                    // keeping the text inside the smoothed edges on both sides.
                    textBox.width = (clipBox.ContentBounds.extends.x - clipSmoothing) * 2;
                    textBox.RenderText();
                }
                float worldclipboxrange = clipBox.BoxedCenterRange.x * clipBox.transform.lossyScale.x;
                // The lossyScale terms cancel, leaving clipSmoothing / BoxedCenterRange.x.
                // Smoothing 5 and range 50 give an x offset factor of 0.1.
                float offsetValue = clipSmoothing * clipBox.transform.lossyScale.x / worldclipboxrange;
                clipBox.ViewportOffsetFactor = new Vector2(offsetValue, clipBox.ViewportOffsetFactor.y);
            }
        }
    }

    private bool swipedLastFrame = false;

    /// <summary>
    /// In clip-box mode, also resets the vertical offset to the language's miny. Other languages
    /// keep the previous limits.
    /// </summary>
    void RefreshLanguage()
    {
        if (MenuManager.instance.currentLanguage == Language.English)
        {
            miny = miny_English;
            maxy = maxy_English;
            enabledForCurrent = enableEnglish;

            if(clipBox)
            {
                clipBox.ViewportOffsetFactor = new Vector2(clipBox.ViewportOffsetFactor.x, miny);
            }
        }
        else if (MenuManager.instance.currentLanguage == Language.Russian)
        {
            miny = miny_Russian;
            maxy = maxy_Russian;
            enabledForCurrent = enableRussian;
            if (clipBox)
            {
                clipBox.ViewportOffsetFactor = new Vector2(clipBox.ViewportOffsetFactor.x, miny);
            }
        }
    }


    void OnPageStart(PageStartEvent e)
    {
        scrolling = true;
    }

    void Update()
    {
        if(enabledForCurrent)
        {
            if (swiping)
            {
                // On the first frame of a drag only the pointer position is recorded, so the first
                // delta is measured from a known previous frame rather than a stale one.
                if (swipedLastFrame)
                {
                    Vector3 mousePos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
                    float del = mousePos.y - lastMousePosition.y;

                    if (affectClipBoxOffsetFactor && clipBox)
                    {
                        
                        // Converts a world-space drag into offset-factor units. Example: a range
                        // of 2 at lossy scale 100 spans 200 world units, so a 20-unit drag adds
                        // 0.1. A zero range skips the move but still clamps.
                        float worldclipboxrange = clipBox.BoxedCenterRange.y * clipBox.transform.lossyScale.y;
                        if (worldclipboxrange != 0)
                        {
                            clipBox.ViewportOffsetFactor += new Vector2(0, del / worldclipboxrange);
                        }

                        if (clipBox.ViewportOffsetFactor.y > maxy)
                        {
                            clipBox.ViewportOffsetFactor = new Vector2(clipBox.ViewportOffsetFactor.x, maxy);
                        }
                        if (clipBox.ViewportOffsetFactor.y < miny)
                        {
                            clipBox.ViewportOffsetFactor = new Vector2(clipBox.ViewportOffsetFactor.x, miny);
                        }

                        // Text boxes are re-rendered only when the clamped offset actually
                        // changed, for example not while dragging against a limit.
                        if (clipBox.ViewportOffsetFactor != lastClipBoxOffset)
                        {
                            foreach (TextBox textBox in textBoxesToReRender)
                            {
                                textBox.RenderText();
                            }
                        }

                        lastClipBoxOffset = clipBox.ViewportOffsetFactor;
                    }
                    else
                    {
                        cachedTransform.position = new Vector3(cachedTransform.position.x, cachedTransform.position.y + del, cachedTransform.position.z);

                        if (cachedTransform.position.y > maxy)
                        {
                            cachedTransform.position = new Vector3(cachedTransform.position.x, maxy, cachedTransform.position.z);
                        }
                        if (cachedTransform.position.y < miny)
                        {
                            cachedTransform.position = new Vector3(cachedTransform.position.x, miny, cachedTransform.position.z);
                        }
                    }
                }

                swipedLastFrame = true;
                lastMousePosition = uiCamera.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                swipedLastFrame = false;

                if (scrolling)
                {
                    if (affectClipBoxOffsetFactor && clipBox)
                    {

                        float worldclipboxrange = clipBox.BoxedCenterRange.y * clipBox.transform.lossyScale.y;
                        if (worldclipboxrange != 0)
                        {
                            // Uses the same conversion as dragging, with a per-frame step of
                            // defaultScrollSpeed * deltaTime; at 3.5 and 0.02 s that is 0.07 world
                            // units.
                            clipBox.ViewportOffsetFactor += new Vector2(0, defaultScrollSpeed * Time.deltaTime / worldclipboxrange);
                        }

                        if (clipBox.ViewportOffsetFactor.y > maxy)
                        {
                            clipBox.ViewportOffsetFactor = new Vector2(clipBox.ViewportOffsetFactor.x, maxy);
                        }
                        if (clipBox.ViewportOffsetFactor.y < miny)
                        {
                            clipBox.ViewportOffsetFactor = new Vector2(clipBox.ViewportOffsetFactor.x, miny);
                        }

                        if (clipBox.ViewportOffsetFactor != lastClipBoxOffset)
                        {
                            foreach (TextBox textBox in textBoxesToReRender)
                            {
                                textBox.RenderText();
                            }
                        }

                        lastClipBoxOffset = clipBox.ViewportOffsetFactor;

                    }
                    else
                    {
                        cachedTransform.position = cachedTransform.position += new Vector3(0, defaultScrollSpeed * Time.deltaTime, 0);

                        if (cachedTransform.position.y > maxy)
                        {
                            cachedTransform.position = new Vector3(cachedTransform.position.x, maxy, cachedTransform.position.z);
                        }
                        if (cachedTransform.position.y < miny)
                        {
                            cachedTransform.position = new Vector3(cachedTransform.position.x, miny, cachedTransform.position.z);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ending a drag leaves scrolling untouched, so with stopOnFirstSwipe off the auto-scroll
    /// resumes on release.
    /// </summary>
    void OnMouseUp()
    {
        if (swiping)
        {
            swiping = false;
        }
    }

    void OnMouseDown()
    {
        Debug.Log("clicked");
        startedSwipingY = cachedTransform.position.y;

        swiping = true;

        if (stopOnFirstSwipe)
        {
            scrolling = false;
            
        }
    }





    /// <summary>
    /// Lerps by amount * deltaTime but never moves less than amount * 4 * deltaTime, so the
    /// approach does not stall. Example: with amount 2 at 0.02 s and 1 unit from the target, the
    /// lerp step is 0.04, below 0.16, so MoveTowards moves 0.16.
    /// </summary>
    private Vector3 CapLerp(Vector3 current, Vector3 target, float amount)
    {
        Vector3 newPosition = Vector3.Lerp(current, target, amount * Time.deltaTime);

        if (Vector3.Distance(current, newPosition) < amount * 4 * Time.deltaTime)
        {
            return Vector3.MoveTowards(current, target, amount * 4 * Time.deltaTime);
        }
        else
        {
            return newPosition;
        }

    }

    /// <summary>
    /// Listeners are added and removed in pairs, so a disabled object gets neither page-start nor
    /// language events.
    /// </summary>
    void OnEnable()
    {
        Events.instance.AddListener<PageStartEvent>(OnPageStart);
        Events.instance.AddListener<LanguageChangedEventF>(OnLanguageChanged);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<PageStartEvent>(OnPageStart);
        Events.instance.RemoveListener<LanguageChangedEventF>(OnLanguageChanged);
    }

    void OnLanguageChanged(LanguageChangedEventF e)
    {
        // Re-reads the new language's limits, then snaps to its miny; in clip-box mode
        // RefreshLanguage has already reset the offset to it.
        RefreshLanguage();
        if (!affectClipBoxOffsetFactor || !clipBox)
        {
            cachedTransform.position = new Vector3(cachedTransform.position.x, miny, cachedTransform.position.z);
        }
    }
}
