/*
 * Shows the localized string for Key on the TextBox on the same object and keeps it current. Awake
 * caches the components, and Start applies the override colours and does the first render.
 * OnEnable and OnDisable register OnLanguageChanged with the Events hub, so a language change
 * re-runs RefreshLanguage. Each refresh sets and renders the text, then can move the object
 * vertically so its rendered height rests against a chosen bound.
 */
using UnityEngine;
using CatlikeCoding.Clipping;
using CatlikeCoding.TextBox;


[RequireComponent(typeof(TextBox))]
[RequireComponent(typeof(OverrideTextBoxColor))]
public class CSVSimpleTextSwitch : MonoBehaviour
{
    private string currentLanguage;
    public string Key;

    private TextBox mainTextObj;
    private OverrideTextBoxColor textColor;

    public Color outlineColorOverride = new Color(1f, 1f, 1f, 1f);
    public Color internalColorOverride = new Color(1f, 1f, 1f, 1f);

    public bool hasOutline = true;

    public bool keepToBottom = false;
    public bool keepToCenter = false;

    public float centerBound = 0f;
    public float lowerBound = 0f;

    private Transform cachedTransform;

    /// <summary>
    /// Components are looked up in Awake because OnEnable, which may call RefreshLanguage, runs
    /// before Start.
    /// </summary>
    private void Awake()
    {
        cachedTransform = transform;
        mainTextObj = GetComponent<TextBox>();
        textColor = GetComponent<OverrideTextBoxColor>();
    }
    private void Start()
    {
        currentLanguage = MenuManager.instance.currentLanguageF;
        textColor.SetColor(internalColorOverride, outlineColorOverride);
        RefreshLanguage();
    }

    private void Update()
    {

    }

    /// <summary>
    /// The text is rendered before the bounds are read, so the height reflects the new string.
    /// Example: lowerBound -100 and a rendered height of 30 put the local y at -70, while
    /// keepToCenter uses half the height instead. keepToBottom wins if both flags are set.
    /// </summary>
    void RefreshLanguage()
    {
        mainTextObj.SetText(LocalizationTable.instance.GetLocalizedText(currentLanguage, Key));
        mainTextObj.RenderText();
        if (keepToBottom)
        {
            Bounds bounds = mainTextObj.renderer.bounds;

            cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, lowerBound + bounds.size.y, cachedTransform.localPosition.z);
        }
        else if (keepToCenter)
        {
            Bounds bounds = mainTextObj.renderer.bounds;

            cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, centerBound + bounds.extents.y, cachedTransform.localPosition.z);
        }

    }

    void OnEnable()
    {
        Events.instance.AddListener<LanguageChangedEventF>(OnLanguageChanged);
        // MenuManager.instance may not exist yet on the first enable; in that case Start does the
        // first refresh.
        if (MenuManager.instance)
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
