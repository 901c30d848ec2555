/*
 * Moves a tk2dSprite to the sprite collection for the current language, loaded from
 * Language/<language>/<spriteCollectionFilename>, and keeps the sprite's name. The language is
 * kept up to date the same way as the other switches.
 */
using UnityEngine;

/// <summary>
/// This switches TK2D SPRITE images between different languages that have the same name
/// </summary>
public class Ftk2dSpriteLanguageSwitch : MonoBehaviour {

    string currentLanguage;
    public string spriteCollectionFilename;

    public tk2dSprite spriteRenderer;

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
        tk2dSpriteCollectionData spriteCollection = Resources.Load("Language/" + currentLanguage + "/" + spriteCollectionFilename) as tk2dSpriteCollectionData;
        // The name of the sprite now shown is looked up in the new collection, so the collections
        // for every language must use the same sprite names.
        string originalName = spriteRenderer.CurrentSprite.name;

        spriteRenderer.SetSprite(spriteCollection, originalName);
    }

    void OnEnable()
    {
        Events.instance.AddListener<LanguageChangedEventF>(OnLanguageChanged);

        // Guards against enabling before MenuManager exists; Start performs the first refresh.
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
