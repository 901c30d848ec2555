/*
 * Shows the Russian or English object for the current language, taking the language directly from
 * each LanguageChangedEvent rather than from MenuManager.
 */
using UnityEngine;

public class TextLanguageSwitch : MonoBehaviour {
    Language currentLanguage;
    public GameObject russianObject;
    public GameObject englishObject;

    // Use this for initialization
    void Start() {
        // Requires MenuManager.instance to be set already, which MenuManager's Awake does.
        currentLanguage = MenuManager.instance.currentLanguage;
        RefreshLanguage();
    }

    // Update is called once per frame
    void Update() {

    }

    void RefreshLanguage()
    {
        switch(currentLanguage)
        {
            case Language.Russian:
                russianObject.SetActive(true);
                englishObject.SetActive(false);
                break;
            case Language.English:
                russianObject.SetActive(false);
                englishObject.SetActive(true);
                break;
        }
    }

    void OnEnable() {
        Events.instance.AddListener<LanguageChangedEvent>(OnLanguageChanged);
        // The refresh runs only once a MenuManager exists; otherwise Start does the first refresh.
        if(MenuManager.instance)
        {
            currentLanguage = MenuManager.instance.currentLanguage;
            RefreshLanguage();
        }
    }

    void OnDisable() {
        Events.instance.RemoveListener<LanguageChangedEvent>(OnLanguageChanged);
    }

    private void OnLanguageChanged(LanguageChangedEvent e) {
        // The enum payload is used as it arrives, so this stays in step even before MenuManager's
        // own handler has run.
        currentLanguage = e.language;
        RefreshLanguage();
    }

}
