/*
 * Shows the Russian or English object to match the current language and hides the other.
 */
using UnityEngine;

public class LanguageSwitchObject : LanguageSwitch
{

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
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
        // Only English and Russian are handled; for any other value both objects keep their
        // current state.
        switch (language)
        {
            case Language.English:
                russianObject.SetActive(false);
                englishObject.SetActive(true);
                break;
            case Language.Russian:
                russianObject.SetActive(true);
                englishObject.SetActive(false);
                break;

        }
    }




}
