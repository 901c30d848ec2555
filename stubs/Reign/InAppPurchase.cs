// Stand-in for the Reign plug-in's in-app purchases: a billing stand-in that always answers unpaid.
// FOR TESTS ONLY: a test may set InAppAPI.TestAnswerPaid = true itself (and reset it) to get paid
// answers; nothing else (no setting, file or desc.Testing) changes the answer.
namespace Reign
{
	public enum InAppPurchaseAPIs
	{
		MicrosoftStore,
		BlackBerryWorld,
		AppleStore,
		GooglePlay
	}

	public enum InAppPurchaseTypes
	{
		NonConsumable
	}

	public class InAppPurchaseID
	{
		public string ID;
		public InAppPurchaseTypes Type;

		public InAppPurchaseID(string id, InAppPurchaseTypes type)
		{
			ID = id;
			Type = type;
		}
	}

	// The older Reign field names (Win8_*). Only Editor_InAppIDs is read: this runs as the editor.
	public class InAppPurchaseDesc
	{
		public bool Testing;
		public InAppPurchaseID[] Editor_InAppIDs;
		public InAppPurchaseAPIs Win8_InAppPurchaseAPI;
		public InAppPurchaseID[] Win8_MicrosoftStore_InAppIDs;
		public InAppPurchaseAPIs WP8_InAppPurchaseAPI;
		public InAppPurchaseID[] WP8_MicrosoftStore_InAppIDs;
		public InAppPurchaseAPIs BB10_InAppPurchaseAPI;
		public InAppPurchaseID[] BB10_BlackBerryWorld_InAppIDs;
		public InAppPurchaseAPIs iOS_InAppPurchaseAPI;
		public InAppPurchaseID[] iOS_AppleStore_InAppIDs;
		public InAppPurchaseAPIs Android_InAppPurchaseAPI;
		public InAppPurchaseID[] Android_GooglePlay_InAppIDs;
		public string Android_GooglePlay_Base64Key;
		public InAppPurchaseID[] Android_Amazon_InAppIDs;
	}

	public delegate void InAppPurchaseCreatedCallbackMethod(bool succeeded);
	public delegate void InAppPurchaseBuyCallbackMethod(string inAppID, bool succeeded);
	public delegate void InAppPurchaseRestoreCallbackMethod(string inAppID, bool succeeded);

	// Answers at once, within the call (InAppPurchaseHandler copes with that).
	public class InAppAPI
	{
		// For tests only: while true, buying a known ID and restoring answer paid.
		public static bool TestAnswerPaid;

		readonly InAppPurchaseID[] ids;

		public InAppAPI(InAppPurchaseDesc desc)
		{
			ids = desc.Editor_InAppIDs;
		}

		public void Buy(string inAppID, InAppPurchaseBuyCallbackMethod buyCallback)
		{
			buyCallback(inAppID, TestAnswerPaid && GetAppIndexForAppID(inAppID) != -1);
		}

		// One answer per known ID.
		public void Restore(InAppPurchaseRestoreCallbackMethod restoreCallback)
		{
			foreach (var id in ids) restoreCallback(id.ID, TestAnswerPaid);
		}

		public int GetAppIndexForAppID(string inAppID)
		{
			for (int i = 0; i < ids.Length; i++)
				if (ids[i].ID == inAppID) return i;
			return -1;
		}
	}

	public static class InAppPurchaseManager
	{
		public static InAppAPI MainInAppAPI { get; private set; }

		public static InAppAPI Init(InAppPurchaseDesc desc, InAppPurchaseCreatedCallbackMethod createdCallback)
		{
			MainInAppAPI = new InAppAPI(desc);
			createdCallback(true);
			return MainInAppAPI;
		}
	}
}
