/*
 * Shows a per-language image by loading a Sprite from Resources at
 * Language/<language>/<spriteCollectionFilename> and assigning it to the SpriteRenderer. The
 * language comes from MenuManager in Start and on enable, and from each LanguageChangedEventF
 * while enabled; every change reloads the sprite.
 */
using UnityEngine;

/// <summary>
/// This switches SPRITE images between different languages that have the same name
/// </summary>
public class FImageLanguageSwitch : MonoBehaviour {

    string currentLanguage;
    public string spriteCollectionFilename;

    public SpriteRenderer spriteRenderer;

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
        Debug.Log("Languages/" + currentLanguage + "/" + spriteCollectionFilename);
        // A failed load, or an asset that is not a Sprite, gives null through the as cast, so the
        // renderer is left with no sprite.
        Sprite sprite = Resources.Load("Language/" + currentLanguage + "/" + spriteCollectionFilename) as Sprite;

        spriteRenderer.sprite = sprite;
    }

    void OnEnable()
    {
        Events.instance.AddListener<LanguageChangedEventF>(OnLanguageChanged);

        // OnEnable runs before Start and can run before MenuManager exists; the refresh is skipped
        // then and Start does it.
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
