/*
 * Tracks whether the full version is unlocked and drives the Reign in-app purchase flow for it.
 * The unlocked flag is saved in PlayerPrefs under "HaveFullVersion" and reloaded in Start. Start
 * also sets the purchase IDs for each store and initialises the purchase manager. A buy request
 * first tries a restore, and only calls Buy after a restore has failed once. Success on either
 * path goes through JustGotTheFullVersion, which saves the flag and raises
 * FullVersionPurchasedEvent for listeners such as the menu.
 */
using UnityEngine;

public class InAppPurchaseHandler : MonoBehaviour
{
    bool waiting = false;
    string[] restoreInAppStatusText;

    public bool HaveFullVersion = false;
    public static InAppPurchaseHandler instance;
    public int pageIndex;
    public int totalFreePages;
    bool shouldDisplay = false;

    void Awake()
    {
        // The first instance to wake keeps the static reference; later ones leave it unchanged.
        if (!instance)
        {
            instance = this;
        }

    }

    public void JustGotTheFullVersion()
    {
        // Stored as 1 so that Start in a later session restores HaveFullVersion without a store
        // call.
        PlayerPrefs.SetInt("HaveFullVersion", 1);
        HaveFullVersion = true;
       
        Events.instance.Raise(new FullVersionPurchasedEvent());
        
        Debug.Log("Got Here");
    }

    public void ResetInAppPurchases()
    {
        // Clears only the local flag and the saved value; no store call is made.
        PlayerPrefs.SetInt("HaveFullVersion", 0);
        HaveFullVersion = false;
    }

    void Start()
    {
        // Is the full version already paid for?
        int savedFullVersion = PlayerPrefs.GetInt("HaveFullVersion");
        // Any other saved value, including 0 for a missing key, leaves HaveFullVersion as set in
        // the inspector.
        if (savedFullVersion == 1)
        {
            HaveFullVersion = true;
        }

        Reign.InAppPurchaseID[] IDs = new Reign.InAppPurchaseID[]
        {
            new Reign.InAppPurchaseID("YOUR_FULL_VERSION_IAP_ID", Reign.InAppPurchaseTypes.NonConsumable)
        };

        Reign.InAppPurchaseID[] AppleStoreIDs = new Reign.InAppPurchaseID[]
        {
            new Reign.InAppPurchaseID("YOUR_FULL_VERSION_IAP_ID", Reign.InAppPurchaseTypes.NonConsumable)
        };

        // One slot per purchase ID, looked up by the index the store API returns in
        // restoreAppsCallback.
        restoreInAppStatusText = new string[IDs.Length];

        Reign.InAppPurchaseDesc Desc = new Reign.InAppPurchaseDesc();
        Desc.Testing = true;

        Desc.Editor_InAppIDs = IDs;
        // Windows 8 store
        Desc.Win8_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.MicrosoftStore;
        Desc.Win8_MicrosoftStore_InAppIDs = IDs;
        // Windows Phone 8 store
        Desc.WP8_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.MicrosoftStore;
        Desc.WP8_MicrosoftStore_InAppIDs = IDs;
        // BlackBerry store
        Desc.BB10_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.BlackBerryWorld;
        Desc.BB10_BlackBerryWorld_InAppIDs = IDs;
        // Apple's iOS Store
        Desc.iOS_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.AppleStore;
        Desc.iOS_AppleStore_InAppIDs = AppleStoreIDs;
        // Android's Google Play
        Desc.Android_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.GooglePlay;
        Desc.Android_GooglePlay_InAppIDs = IDs;
        Desc.Android_GooglePlay_Base64Key = "YOUR_GOOGLE_PLAY_BASE64_PUBLIC_KEY";
        Desc.Android_Amazon_InAppIDs = IDs;

        Reign.InAppPurchaseManager.Init(Desc, createdCallback);
    }

    void createdCallback(bool succeeded)
    {

    }

    public void BuyTheInApp()
    {
        // Trace: the first call sets restoringBeforeBuying and restores. If that restore fails,
        // restoreAppsCallback sets restoreReturnedFalseOnce and calls back here, and this time the
        // Buy branch runs. Once a restore has failed, later calls buy directly.
        if (!restoreReturnedFalseOnce)
        {
            Debug.Log("Attempting to restore before buying");
            restoringBeforeBuying = true;
            AttemptRestoreTheInApp();
        }
        else
        {
            Reign.InAppPurchaseManager.MainInAppAPI.Buy("YOUR_FULL_VERSION_IAP_ID", buyAppCallback);
        }
    }



    public void AttemptRestoreTheInApp()
    {
        Reign.InAppPurchaseManager.MainInAppAPI.Restore(restoreAppsCallback);
    }


    /// <summary>
    /// Set after the first failed restore and never cleared, so from then on BuyTheInApp skips the
    /// restore.
    /// </summary>
    bool restoreReturnedFalseOnce = false;

    /// <summary>
    /// Marks a restore started by BuyTheInApp, so that a failure falls through to buying.
    /// </summary>
    bool restoringBeforeBuying = false;

    void buyAppCallback(string inAppID, bool succeeded)
    {
        waiting = false;
        int index = Reign.InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
        if (succeeded)
        {
            Debug.Log("buy was successful");
            JustGotTheFullVersion();
        }
        else
        {
            Debug.Log("buy was failure");
            // A failed buy only sets shouldDisplay; the full-version flag is left unchanged.
            shouldDisplay = true;
        }
    }

    void restoreAppsCallback(string inAppID, bool succeeded)
    {
        waiting = false;
        int index = Reign.InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
        // A failed restore and an unknown ID (index -1) both take the failure branch.
        if (index != -1 && succeeded)
        {
            Debug.Log("restore was success");
            Debug.Log(restoreInAppStatusText[index]);
            JustGotTheFullVersion();

            if (restoringBeforeBuying)
            {
                restoringBeforeBuying = false;
            }
        }
        else
        {
            Debug.Log("restore was failure");

            // Only the first failure triggers the fallback purchase; later failures are only
            // logged.
            if (!restoreReturnedFalseOnce)
            {
                restoreReturnedFalseOnce = true;
                if (restoringBeforeBuying)
                {
                    BuyTheInApp();
                    // Cleared after BuyTheInApp returns; BuyTheInApp reads
                    // restoreReturnedFalseOnce, not this flag, so it goes straight to Buy.
                    restoringBeforeBuying = false;
                }
            }
        }
    }

    void OnGUI()
    {

    }

    void Update()
    {
        // Unity maps the Android back key to Escape, so releasing it quits the app.
        if (Input.GetKeyUp(KeyCode.Escape))
            ApplicationEx.Quit();
    }
}
