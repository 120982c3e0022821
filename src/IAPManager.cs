/*
 * Sets up in-app purchasing and credits bought coins. Awake registers five consumable coin packs
 * and one non-consumable product, each mapped to Google Play and Mac App Store IDs, then starts
 * initialization with this object as the listener. The purchasing system later calls back
 * OnInitialized, which keeps the store controller, or OnInitializeFailed. OnPurchaseClicked starts
 * a purchase through that controller, so it only works after OnInitialized has run, and
 * ProcessPurchase adds the pack size to a running coin total kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public const string googlePlayID=null;

    /// <summary>
    /// Null until OnInitialized stores it.
    /// </summary>
    private IStoreController controller;

    public void Awake()
    {
        ConfigurationBuilder builder=ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(googlePlayID);
        // The first argument is the product ID used in code and in ProcessPurchase; the IDs table
        // gives the store-specific ID for each named store.
        builder.AddProduct("100_gold_coins", ProductType.Consumable, new IDs {
            {"100_gold_coins_google",GooglePlay.Name },
            { "100_gold_coins_mac", MacAppStore.Name} });
        builder.AddProduct("500_gold_coins", ProductType.Consumable, new IDs {
            {"500_gold_coins_google",GooglePlay.Name },
            { "500_gold_coins_mac", MacAppStore.Name} });
        builder.AddProduct("1000_gold_coins", ProductType.Consumable, new IDs {
            {"1000_gold_coins_google",GooglePlay.Name },
            { "1000_gold_coins_mac", MacAppStore.Name} });
        builder.AddProduct("2500_gold_coins", ProductType.Consumable, new IDs {
            {"2500_gold_coins_google",GooglePlay.Name },
            { "2500_gold_coins_mac", MacAppStore.Name} });
        builder.AddProduct("10000_gold_coins", ProductType.Consumable, new IDs {
            {"10000_gold_coins_google",GooglePlay.Name },
            { "10000_gold_coins_mac", MacAppStore.Name} });

        // Non-consumable, so the stores treat it as bought once rather than as a repeatable
        // purchase.
        builder.AddProduct("Free_Ads", ProductType.NonConsumable, new IDs {
            {"Free_Ads_google",GooglePlay.Name },
            { "Free_Ads_mac", MacAppStore.Name} });

        // Initialization finishes later through the listener callbacks, not before this call
        // returns.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)//They are the thigs made at initialize   
    {
        this.controller = controller;
        Debug.Log("Available items:");
        // Only products the store reports as available are logged; the rest are skipped silently.
        foreach(var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",new[] {
                    item.metadata.localizedTitle,
                    item.metadata.localizedDescription,
                    item.metadata.isoCurrencyCode}));
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Reasons not listed here produce only the generic message above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }
    //When product is bought
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)//returns a flag when the process is successful
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);


        // Ordinal comparison, so IDs must match case exactly; a missing key reads as 0 from
        // GetFloat, so a first 500 pack leaves the total at 500.
        if (string.Equals(e.purchasedProduct.definition.id, "100_gold_coins", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
            PlayerPrefs.SetFloat("Coins_Bought_From_Market", PlayerPrefs.GetFloat("Coins_Bought_From_Market") + 100);
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "500_gold_coins", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
            PlayerPrefs.SetFloat("Coins_Bought_From_Market", PlayerPrefs.GetFloat("Coins_Bought_From_Market") + 500);
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "1000_gold_coins", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
            PlayerPrefs.SetFloat("Coins_Bought_From_Market", PlayerPrefs.GetFloat("Coins_Bought_From_Market") + 1000);
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "2500_gold_coins", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
            PlayerPrefs.SetFloat("Coins_Bought_From_Market", PlayerPrefs.GetFloat("Coins_Bought_From_Market") + 2500);
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "10000_gold_coins", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
            PlayerPrefs.SetFloat("Coins_Bought_From_Market", PlayerPrefs.GetFloat("Coins_Bought_From_Market")+ 10000);
        }
        // A separate if rather than else-if; this product only logs and adds no coins.
        if (string.Equals(e.purchasedProduct.definition.id, "Free_Ads", System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
        }
        // Complete is returned for every ID, including unknown ones, which tells the purchasing
        // system the transaction is finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item,PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(reason);
    }
    /// <summary>
    /// The purchasing system looks productId up among the products registered in Awake.
    /// </summary>
    public void OnPurchaseClicked(string productId)//Function to use at buy button
    {
        controller.InitiatePurchase(productId);
    }
    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }
}
