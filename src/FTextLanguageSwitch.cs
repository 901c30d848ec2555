/*
 * Sets an EasyFontTextMesh's text from a TextAsset at Language/<language>/<filename>. The language
 * is read from MenuManager and updated by LanguageChangedEventF, as in the image switch.
 */
using UnityEngine;

/// <summary>
/// This switches SDFont text between different languages that have the same name
/// </summary>
public class FTextLanguageSwitch : MonoBehaviour {

    string currentLanguage;
    public string filename;

    public EasyFontTextMesh textMesh;

    void Start () 
    {
        currentLanguage = MenuManager.instance.currentLanguageF;
        RefreshLanguage();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void RefreshLanguage()
    {
        Debug.Log("Languages/" + currentLanguage + "/" + filename);
        // A TextAsset must exist at this path: a failed load leaves text null, and reading
        // text.text then throws.
        TextAsset text = Resources.Load("Language/" + currentLanguage + "/" + filename) as TextAsset;

        textMesh.Text = text.text;
    }

    void OnEnable()
    {
        Events.instance.AddListener<LanguageChangedEventF>(OnLanguageChanged);

        // Skipped when OnEnable runs before MenuManager exists; Start refreshes later.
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
