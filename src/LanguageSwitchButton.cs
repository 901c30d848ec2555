/*
 * Switches a tk2d sprite between language variants by replacing the last two characters of its
 * current sprite name with the language's suffix.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dSprite))]
public class LanguageSwitchButton : LanguageSwitch
{
    tk2dSprite sprite;
    Dictionary<Language, string> languageSuffixes;
    bool haveNotSetButton;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    protected override void Awake()
    {
        // Set up in Awake so the sprite and the suffix table exist before the base OnEnable or
        // Start calls UpdateObjects.
        sprite = GetComponent<tk2dSprite>();
        languageSuffixes = new Dictionary<Language, string>();
        languageSuffixes.Add(Language.English, "en");
        languageSuffixes.Add(Language.Russian, "ru");
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnLanguageChanged(LanguageChangedEventF e)
    {
        base.OnLanguageChanged(e);
    }

    protected override void UpdateObjects()
    {
        string name = sprite.CurrentSprite.name;
        // Example: "play_en" loses "en" to give "play_", then becomes "play_ru" for Russian, so
        // every variant name must end in a two-letter suffix.
        string shortName = name.Substring(0, name.Length - 2);
        sprite.SetSprite(shortName + languageSuffixes[language]);
    }




}
