/*
 * Base for components that swap content to match the current language. It reads the language on
 * start. It reads it again whenever the object is re-enabled or a LanguageChangedEventF arrives.
 * Each time, it calls the subclass's UpdateObjects.
 */
using UnityEngine; 

public abstract class LanguageSwitch : MonoBehaviour {



    public GameObject russianObject;
    public GameObject englishObject;

    protected Language language;

    protected abstract void UpdateObjects();

    protected virtual void Awake() {

    }

    protected virtual void Start() {
        if (MenuManager.instance)
        {
            language = MenuManager.instance.currentLanguage;
        }
        else
        {
            // Without a MenuManager the saved preference is used: 1 means Russian and anything
            // else English, matching what MenuManager writes.
            language = PlayerPrefs.GetInt("language")==1?Language.Russian:Language.English;
        }


        UpdateObjects();
    }

    protected virtual void OnEnable() {
        Events.instance.AddListener<LanguageChangedEventF>(OnLanguageChanged);
        if (MenuManager.instance)
        {
           // UpdateObjects is skipped when the language did not change while the object was
           // disabled.
           if(language != MenuManager.instance.currentLanguage)
           {
               language = MenuManager.instance.currentLanguage;
               UpdateObjects();
           }
        }
    }

    protected virtual void OnDisable() {
        Events.instance.RemoveListener<LanguageChangedEventF>(OnLanguageChanged);
    }

    protected virtual void OnLanguageChanged(LanguageChangedEventF e) {
        if (MenuManager.instance)
        {
            // The event's string payload is not used; the enum is read again from MenuManager.
            language = MenuManager.instance.currentLanguage;
        }
        UpdateObjects();
    }

}
