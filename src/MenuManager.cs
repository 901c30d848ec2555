/*
 * Owns the main menu and the purchase pages, holds the current language for other components, and
 * saves language choices. Awake hides the menu, publishes the static instance and restores the
 * saved language. MenuButtonPressed toggles the menu, raising EnteredMenuEvent on open and
 * ReturnedFromMenuEvent on close. On close, the time spent in the menu is taken off the page's
 * reading time. Listeners keep currentLanguage and currentLanguageF in step with language events,
 * and show the completion page once the full version is bought.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject mainMenu;
    public GameObject continueMenu;
    public GameObject purchasePage;
    public GameObject purchaseCompletedPage;
    public Language currentLanguage = Language.English;
    public Language defaultLanguage;
    public string currentLanguageF = "English";

    public static MenuManager instance;

    public bool noThanksSendsBackToStart = true;

    /// <summary>
    /// Set when a LanguageChangedEvent arrives while the menu is open; reported and reset when the
    /// menu closes.
    /// </summary>
    bool languageChangedThisMenuSession = false;

    float timeMenuLoaded;
    float timeSpentInMenu;

    void Awake()
    {
        mainMenu.SetActive(false);
        // Each MenuManager that wakes replaces the static instance, so the last one to wake is
        // used.
        instance = this;

        currentLanguage = defaultLanguage;

        // Saved values are read only after a language event has set this flag; otherwise
        // defaultLanguage stays in force.
        if (PlayerPrefs.GetInt("languageChanged") == 1)
        {

            if (PlayerPrefs.GetInt("language") == 1)
            {
                currentLanguage = Language.Russian;
            }
            else
            {
                currentLanguage = Language.English;
            }

            currentLanguageF = PlayerPrefs.GetString("languageF");

            // If only the enum choice was saved, the name is derived from it.
            if (string.IsNullOrEmpty(currentLanguageF))
            {
                switch (currentLanguage)
                {
                    case Language.English:
                        currentLanguageF = "English";
                        break;
                    case Language.Russian:
                        currentLanguageF = "Russian";
                        break;
                }
            }
        }
    }




    public void MenuButtonPressed()
    {
        if (mainMenu.activeSelf == false)
        {
            // The menu only opens when the page manager allows a page turn.
            if (PageManager.instance.canTurnPage)
            {
                mainMenu.gameObject.SetActive(true);

                timeMenuLoaded = Time.time;

                Events.instance.Raise(new EnteredMenuEvent());
            }
        }
        else
        {
            // Example: opened at Time.time 10.0 and closed at 25.5, so 15.5 seconds are taken off
            // pageReadingTime.
            timeSpentInMenu = Time.time - timeMenuLoaded;

            if (PageManager.instance)
            {
                PageManager.instance.pageReadingTime -= timeSpentInMenu;
            }

            mainMenu.gameObject.SetActive(false);
            ReturnedFromMenuEvent MenuEvent = new ReturnedFromMenuEvent();

            if (languageChangedThisMenuSession)
            {
                MenuEvent.languageChanged = true;
            }



            Events.instance.Raise(MenuEvent);



            languageChangedThisMenuSession = false;
        }


    }

    /// <summary>
    /// Hides the menu without raising ReturnedFromMenuEvent or adjusting the reading time.
    /// </summary>
    public void CloseMenu()
    {
        mainMenu.gameObject.SetActive(false);
    }


    public void ShowPurchasePage()
    {
        purchasePage.SetActive(true);
    }

    public void ClosePurchasePage()
    {
        if (purchasePage.activeSelf)
        {
            purchasePage.SetActive(false);
        }
    }





    void OnEnable()
    {
        Events.instance.AddListener<LanguageChangedEvent>(OnLanguageChanged);
        Events.instance.AddListener<LanguageChangedEventF>(OnLanguageChangedF);
		Events.instance.AddListener<FullVersionPurchasedEvent>(OnFullVersionPurchased);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<LanguageChangedEvent>(OnLanguageChanged);
        Events.instance.RemoveListener<LanguageChangedEventF>(OnLanguageChangedF);
		Events.instance.RemoveListener<FullVersionPurchasedEvent>(OnFullVersionPurchased);

    }

    void OnLanguageChangedF(LanguageChangedEventF e)
    {
        currentLanguageF = e.language;
        // Both language handlers set this flag, so Awake loads the saved choice in the next
        // session.
        PlayerPrefs.SetInt("languageChanged", 1);
        PlayerPrefs.SetString("languageF", e.language);
    }


    void OnLanguageChanged(LanguageChangedEvent e)
    {
        currentLanguage = e.language;
        PlayerPrefs.SetInt("languageChanged", 1);

        if (currentLanguage == Language.Russian)
        {
            // 1 for Russian, 0 for anything else; LanguageSwitch reads the same key.
            PlayerPrefs.SetInt("language", 1);
        }
        else
        {
            PlayerPrefs.SetInt("language", 0);
        }

        if (mainMenu.activeSelf)
        {
            // Only changes made while the menu is open are reported when it closes.
            languageChangedThisMenuSession = true;
        }

        Debug.Log("new language" + e.language);
    }

    void OnFullVersionPurchased(FullVersionPurchasedEvent e)
    {
        Debug.Log("Got Here 2");
        ClosePurchasePage();
        purchaseCompletedPage.SetActive(true);
    
    }
}
