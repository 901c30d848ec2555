/*
 * Lays out a localized story paragraph across a main text box and a matching outline box, with an
 * optional first character styled apart from the rest. Start captures the object's default world
 * position and scale, and those of the optional per-language override transforms, then sets
 * colours and calls RefreshLanguage. Later refreshes come from OnEnable and LanguageChangedEventF.
 * The string is looked up with the currentLanguageF string, while the first-character offset,
 * transform override and English width use MenuManager's Language enum. Both boxes receive the
 * same text and contour, so they stay aligned.
 */
using System;
using UnityEngine;
using CatlikeCoding.Clipping;
using CatlikeCoding.TextBox;

public class CSVStoryTextSwitch : MonoBehaviour {

    private string currentLanguage;
    public string Key;

    /// <summary>
    /// When true, the first character is wrapped in a &lt;FirstCharacter&gt; tag inside the main
    /// boxes; when false, it is cut out and shown in firstCharTextObj instead.
    /// </summary>
    public bool stylizeFirstCharacter = true;

    /// <summary>
    /// Per-language index of the character treated as the first one, for strings that open with
    /// characters that should not be styled.
    /// </summary>
    public int russianFirstCharOffset;
    public int englishFirstCharOffset;

    public Color outlineColorOverride = new Color(1f, 1f, 1f, 1f);
    public Color internalColorOverride = new Color(1f, 1f, 1f, 1f);

    public Color firstCharacterColour = new Color(1f, 1f, 1f, 1f);
    public Color firstCharacterOutlineColour = new Color(1f, 1f, 1f, 1f);

    public OverrideTextBoxColor firstCharTextObj;
    public OverrideTextBoxColor mainTextObj;
    public OverrideTextBoxColor mainTextOutlineObj;

    public ClippedElement clippedElementObject;

    public bool keepToBottom = false;
    public bool keepToCenter = false;

    public float centerBound = 0f;
    public float lowerBound = 0f;

    public Transform englishTransformOverride;
    public Transform russianTransformOverride;

    private Vector3 englishOverridePosition;
    private Vector3 englishOverrideScale;

    private Vector3 russianOverridePosition;
    private Vector3 russianOverrideScale;

    private Vector3 defaultPosition;
    private Vector3 defaultLocalScale;

    /// <summary>
    /// Guards OnEnable, which runs before Start on first activation, when the default position and
    /// scale are not captured yet.
    /// </summary>
    private bool alreadyRefreshedOnce = false;

    public bool overrideEnglishWidth = false;
    public float englishWidthOverride = 0f;

    private Transform cachedTransform;

    /// <summary>
    /// The world position and scale read here are what RefreshLanguage's fallback restores. The
    /// override transforms are also read only once, so moving them later has no effect.
    /// </summary>
    void Start()
    {
        cachedTransform = transform;
        defaultPosition = transform.position;
        defaultLocalScale = transform.localScale;

        englishOverridePosition = englishTransformOverride ? englishTransformOverride.position : defaultPosition;
        russianOverridePosition = russianTransformOverride ? russianTransformOverride.position : defaultPosition;

        englishOverrideScale = englishTransformOverride ? englishTransformOverride.localScale : defaultLocalScale;
        russianOverrideScale = russianTransformOverride ? russianTransformOverride.localScale : defaultLocalScale;

        if (firstCharTextObj)
        {
            firstCharTextObj.SetColor(firstCharacterColour, firstCharacterOutlineColour);
        }

        if (stylizeFirstCharacter)
        {
            // SetColorAll also passes the first-character colours, which apply to the tagged span
            // the styled branch inserts.
            mainTextOutlineObj.SetColorAll(internalColorOverride, outlineColorOverride, firstCharacterColour, firstCharacterOutlineColour);
            mainTextObj.SetColorAll(internalColorOverride, outlineColorOverride, firstCharacterColour, firstCharacterOutlineColour);
        }
        else
        {
            mainTextOutlineObj.SetColor(internalColorOverride, outlineColorOverride);
            mainTextObj.SetColor(internalColorOverride, outlineColorOverride);
        }

        currentLanguage = MenuManager.instance.currentLanguageF;
        RefreshLanguage();
        alreadyRefreshedOnce = true;
    }

    private void Update()
    {

    }

    void RefreshLanguage()
    {
        // If either box lacks a TextBox, the refresh stops before anything changes.
        if (!mainTextObj.textBox || !mainTextOutlineObj.textBox)
        {
            return;
        }
        string text = LocalizationTable.instance.GetLocalizedText(currentLanguage, Key);
        string inputText = String.Empty;



        int firstCharOffset = 0;

        if (MenuManager.instance.currentLanguage == Language.English)
        {
            firstCharOffset = englishFirstCharOffset;
        }
        else if (MenuManager.instance.currentLanguage == Language.Russian)
        {
            firstCharOffset = russianFirstCharOffset;
        }

        // The separate first-character object is hidden here because the tag styles the character
        // inline.
        if (stylizeFirstCharacter)
        {
            if (firstCharTextObj)
            {
                firstCharTextObj.gameObject.SetActive(false);
            }

            string startKey = "<FirstCharacter>";

            inputText = text.Insert(0, startKey);
            // The start tag is 16 characters long, so this insert lands right after the chosen
            // character. Example: "Once" with offset 0 becomes "<FirstCharacter>Once", then
            // "<FirstCharacter>O</>nce".
            inputText = inputText.Insert(firstCharOffset + startKey.Length + 1, "</>");

            mainTextObj.textBox.SetText(inputText);
            mainTextOutlineObj.textBox.SetText(inputText);
        }
        else
        {
            if (firstCharTextObj)
            {
                // Example: "(Once" with offset 1 sends "O" to firstCharTextObj and "(nce" to both
                // main boxes. Offset 0 takes the simpler Substring(1) path.
                firstCharTextObj.textBox.SetText(text.Substring(firstCharOffset, 1));

                if (firstCharOffset != 0)
                {
                    mainTextObj.textBox.SetText(text.Substring(0, firstCharOffset) + text.Substring(firstCharOffset + 1));
                    mainTextOutlineObj.textBox.SetText(text.Substring(0, firstCharOffset) + text.Substring(firstCharOffset + 1));
                }
                else
                {
                    mainTextObj.textBox.SetText(text.Substring(1));
                    mainTextOutlineObj.textBox.SetText(text.Substring(1));
                }

                // Reads the glyph advance of the removed character from the first style's font;
                // ten times this value becomes the x of the first two contour corners.
                float pixelSize = firstCharTextObj.textBox.styleCollection.styles[0].font[text.Substring(firstCharOffset, 1).ToCharArray()[0]].advance;

                // The contour runs at x = advance*10 from y 0 to -4, then at x = 0 from -4 to -40.
                // The same array is assigned to both main boxes.
                Vector2[] corners = new Vector2[]
                                    {
                                        new Vector2(pixelSize * 10, 0),
                                        new Vector2(pixelSize * 10, -4),
                                        new Vector2(0, -4),
                                        new Vector2(0, -40)
                                    };
                mainTextObj.textBox.leftContour = corners;
                mainTextOutlineObj.textBox.leftContour = corners;
            }
            else
            {
                mainTextObj.textBox.SetText(text);
                mainTextOutlineObj.textBox.SetText(text);
            }
            if (firstCharTextObj)
            {
                firstCharTextObj.textBox.RenderText();
            }
        }

        // Only English can also change the box width. A language without an override transform
        // falls to the else branch.
        if (MenuManager.instance.currentLanguage == Language.English && englishTransformOverride)
        {
            transform.position = englishOverridePosition;
            transform.localScale = englishOverrideScale;
            if(overrideEnglishWidth)
            {
                mainTextObj.textBox.width = englishWidthOverride;
                mainTextOutlineObj.textBox.width = englishWidthOverride;
            }
        }
        else if (MenuManager.instance.currentLanguage == Language.Russian && russianTransformOverride)
        {
            transform.position = russianOverridePosition;
            transform.localScale = russianOverrideScale;
        }
        else
        {
            // Falls back to the world position and local scale captured in Start.
            transform.position = defaultPosition;
            transform.localScale = defaultLocalScale;
        }

        // Rendering comes after the text, width and transform changes, and the outline box's
        // bounds are read after it so they match the new layout. Bottom and center alignment then
        // work as in CSVSimpleTextSwitch, but measured on the outline box.
        mainTextObj.textBox.RenderText();
        mainTextOutlineObj.textBox.RenderText();

        if (keepToBottom)
        {
            Bounds bounds = mainTextOutlineObj.renderer.bounds;

            cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, lowerBound + bounds.size.y, cachedTransform.localPosition.z);
        }
        else if (keepToCenter)
        {
            Bounds bounds = mainTextOutlineObj.renderer.bounds;

            cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, centerBound + bounds.extents.y, cachedTransform.localPosition.z);
        }
    }

    void OnEnable()
    {
        Events.instance.AddListener<LanguageChangedEventF>(OnLanguageChanged);
        if (MenuManager.instance && alreadyRefreshedOnce)
        {
            currentLanguage = MenuManager.instance.currentLanguageF;
            RefreshLanguage();
        }
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<LanguageChangedEventF>(OnLanguageChanged);
    }

    void OnLanguageChanged(LanguageChangedEventF e)
    {
        currentLanguage = e.language;
        RefreshLanguage();
    }
}
