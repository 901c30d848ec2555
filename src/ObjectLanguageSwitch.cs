using UnityEngine;

/// <summary>
/// This is the V1 old presumably garbage way of doing language switches (two objects, with on/off toggle).
/// </summary>
public class ObjectLanguageSwitch : MonoBehaviour {

    /// <summary>
    /// Uses the Language enum and LanguageChangedEvent rather than the string-based language used
    /// by the switches above.
    /// </summary>
    Language currentLanguage;

    public GameObject russianObject;
    public GameObject englishObject;

    void Start () 
    {
        currentLanguage = MenuManager.instance.currentLanguage;
        RefreshLanguage();
	}

	// Update is called once per frame
	void Update () 
    {
	
	}

    void RefreshLanguage()
    {
        // Handles only Russian and English. Any other value leaves both objects as they are.
        if(currentLanguage == Language.Russian)
        {
            russianObject.SetActive(true);
            englishObject.SetActive(false);
        }
        else if(currentLanguage == Language.English)
        {
            russianObject.SetActive(false);
            englishObject.SetActive(true);
        }
    }

    void OnEnable()
    {
        // Listens only while enabled. On re-enable the language is read from MenuManager when it
        // exists.
        Events.instance.AddListener<LanguageChangedEvent>(OnLanguageChanged);

        if (MenuManager.instance)
        {
            currentLanguage = MenuManager.instance.currentLanguage;
            RefreshLanguage();
        }
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<LanguageChangedEvent>(OnLanguageChanged);
    }

    void OnLanguageChanged(LanguageChangedEvent e)
    {
        currentLanguage = e.language;
        RefreshLanguage();
    }
}
