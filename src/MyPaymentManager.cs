/*
 * Handles Android in-app purchases of hunters and restoring them, and passes the results to a
 * HunterSwitcher set from outside. init registers the purchase and billing-setup listeners and
 * loads the store, once per process. buyHunter starts a purchase by product index, and a
 * successful purchase increments a saved count before notifying the switcher.
 * RestoreInAppPurchases adds a one-shot listener and requests product details; on success the
 * number of owned purchases goes to the switcher. Switcher notifications are skipped while it is
 * null.
 */
using UnityEngine;

public class MyPaymentManager
{
    private const string PURCHASE_COUNT_KEY = "PurchaseCount";

    private static bool IsInitialized = false;

	private static HunterSwitcher hunterSwitcher = null;
	public static HunterSwitcher HunterSwitcher {
		get {
			return hunterSwitcher;}
		set {
			hunterSwitcher = value;}
	}

    /// <summary>
    /// -1 means not yet read: the first get loads the value from PlayerPrefs and caches it, and
    /// every set writes through and saves.
    /// </summary>
    private static int purchaseCount = -1;
    public static int PurchaseCount
    {
        get
        {
            if (purchaseCount < 0)
            {
                purchaseCount = PlayerPrefs.GetInt(PURCHASE_COUNT_KEY, 0);
            }

            return purchaseCount;
        }
        private set
        {
            purchaseCount = value;
            PlayerPrefs.SetInt(PURCHASE_COUNT_KEY, purchaseCount);
            PlayerPrefs.Save();
        }
    }

	/// <summary>
	/// Indexed by hunter index; entry 0 is empty and the other entries cover indices 1 to 9.
	/// </summary>
	private static string[] productsList = {
		string.Empty, "com.pelvetro.game.dogandchicken.2nddog",
		"com.pelvetro.game.dogandchicken.3rddog", "com.pelvetro.game.dogandchicken.4thdog", "com.pelvetro.game.dogandchicken.5thdog",
		"com.pelvetro.game.dogandchicken.6thdog", "com.pelvetro.game.dogandchicken.7thdog", "com.pelvetro.game.dogandchicken.8thdog",
		"com.pelvetro.game.dogandchicken.9thdog", "com.pelvetro.game.dogandchicken.10thdog"};

    public static void init()
    {
        if (!IsInitialized)
        {
            AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnAndroidProductPurchased);
            AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
            AndroidInAppPurchaseManager.instance.loadStore();
            IsInitialized = true;
        }
    }

    private static void OnBillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        

        // Removed on the first setup result, so later setup events are not handled.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
        if (result.isSuccess)
        {
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnRetrieveProductsFinished(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        // One-shot: removed when it fires, so each restore request handles exactly one result.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinished);

        if (hunterSwitcher == null)
        {
            return;
        }

        if (result.isSuccess)
        {
			// Passes the number of purchases in the store inventory.
			hunterSwitcher.RestoreComplete(AndroidInAppPurchaseManager.instance.inventory.purchases.Count);
			hunterSwitcher.RestoreCompleteAll();
        }
        else
        {
            hunterSwitcher.RestoreFailed();
        }
    }

    private static void OnAndroidProductPurchased(CEvent e)
    {
        BillingResult result = e.data as BillingResult;


        if (result.isSuccess)
        {
            // The property setter saves the new count to PlayerPrefs.
            PurchaseCount++;

            if (hunterSwitcher != null)
            {
				hunterSwitcher.PurchaseComplete(true);
            }
        }
        else
        {
            if (hunterSwitcher != null)
            {
				hunterSwitcher.PurchaseComplete(false);
            }
        }

        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }

	public static void buyHunter(int hunterIndex)
    {
		AndroidInAppPurchaseManager.instance.purchase(productsList[hunterIndex]);
    }

	public static void RestoreInAppPurchases(){
		AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinished);
        AndroidInAppPurchaseManager.instance.retrieveProducDetails();
	}
}
